using System;
using System.IO;
using Xunit;

namespace mid.Tests
{
   public class GestureTableTests
   {
       [Fact]
       public void MissingTableIsWrittenWithTheSixDefaultsAndReadBack()
       {
           MidRun mid = new MidRun().Run("", "q");

           String[] records = File.ReadAllText(mid.FilePath("action.txt")).Split(';');
           Assert.Equal(6, records.Length);
           Assert.Equal("h¢default¢home@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1", records[0]);
           Assert.StartsWith("t¢#32770 (대화 상자)¢C:\\WINDOWS\\system32\\taskmgr.exe@", records[5]);
       }

       [Theory]
       [InlineData(";")]
       [InlineData("")]
       public void ExistingTableIsReadAsItIsAndARecordStartsItsPathButHNever(String end)
       {
           MidRun mid = new MidRun();
           String table = "h¢default¢" + mid.Script("h.sh", "touch h") + "@↙￥2;"
               + "a¢Edit¢" + mid.Script("a.sh", "touch a") + "@↙￥2¢x￥1" + end;
           File.WriteAllText(mid.FilePath("action.txt"), table);

           mid.Run("", "ha");

           Assert.True(mid.WaitFor("a"));
           Assert.False(File.Exists(mid.FilePath("h")));
           Assert.Equal(table, File.ReadAllText(mid.FilePath("action.txt")));
       }
   }
}
