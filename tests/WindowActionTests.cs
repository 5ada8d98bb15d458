using System;
using System.Linq;
using Xunit;

namespace mid.Tests
{
   /// <summary>
   /// Gestures with no record act on the stand-in's desktop; each asserts on the lines it prints.
   /// </summary>
   public class WindowActionTests
   {
       private const String DESKTOP = "100 0 Notepad foreground\n101 100 Edit focus\n300 0 Shell_TrayWnd hidden\n";

       [Fact]
       public void CloseTakesTheTopLevelWindowAndNothingWithoutAForeground()
       {
           MidRun mid = new MidRun().Run("100 0 Notepad\n101 100 Edit foreground focus\n", "xx");

           Assert.Equal("user32: PostMessage 100 Notepad: closed\n", mid.stderr);
       }

       [Fact]
       public void MinimiseAndMaximiseTheForegroundWindow()
       {
           MidRun mid = new MidRun().Run(DESKTOP, "↙↗");

           Assert.Equal("user32: ShowWindowAsync 100 Notepad: minimised\n"
               + "user32: ShowWindowAsync 100 Notepad: maximised\n", mid.stderr);
       }

       [Theory]
       [InlineData("←", "horizontal", -1)]
       [InlineData("→", "horizontal", 1)]
       [InlineData("↑", "vertical", -1)]
       [InlineData("↓", "vertical", 1)]
       public void ScrollMovesTheFocusedControlTwelveSteps(String symbol, String bar, int step)
       {
           MidRun mid = new MidRun().Run(DESKTOP, symbol);

           Assert.Equal(String.Concat(Enumerable.Range(1, 12).Select(i => "user32: SendMessage 101 Edit: " + bar + " " + i * step + "\n")), mid.stderr);
       }

       [Fact]
       public void TaskbarIsShownOnlyWhenThereIsOne()
       {
           Assert.Equal("user32: SetWindowPos 300 Shell_TrayWnd: shown\n"
               + "user32: SetWindowPos 300 Shell_TrayWnd: shown\n", new MidRun().Run(DESKTOP, "︿").stderr);
           Assert.Equal("", new MidRun().Run("100 0 Notepad foreground\n", "︿").stderr);
       }

       [Fact]
       public void HomeBringsTheRunningMainScreenForwardAndNothingWithoutOne()
       {
           MidRun mid = new MidRun();
           String mainScreen = mid.Script("main.sh", "sleep 2");

           Assert.Equal("user32: SetForegroundWindow 0: no such window\n", mid.Run(DESKTOP, "h", mainScreen).stderr);
           Assert.Equal("", new MidRun().Run(DESKTOP, "h").stderr);
       }

       [Theory]
       [InlineData("volume 0x80008000", ">", "0x90909090")]
       [InlineData("volume 0", "<", "0x00000000")]
       [InlineData("volume 0xffffffff", ">", "0xffffffff")]
       public void VolumeStepsBySixteenWithinTheScale(String volume, String symbol, String expected)
       {
           MidRun mid = new MidRun().Run(DESKTOP + volume + "\n", symbol);

           Assert.Equal("winmm: waveOutSetVolume " + expected + "\n", mid.stderr);
       }

       [Fact]
       public void SymbolsWithNoActionChangeNothing()
       {
           Assert.Equal("", new MidRun().Run(DESKTOP, "↘↖↕↔﹀q").stderr);
       }
   }
}
