using System;
using System.Diagnostics;

namespace mid
{
   internal class Program
   {
       /// <summary>
       /// mid.exe [main-screen program]: hands every character of standard input to
       /// GestureAction.run, in order, until the input ends.
       /// </summary>
       static void Main(string[] args)
       {
           GestureAction gestureAction = new GestureAction(Process.GetCurrentProcess().MainWindowHandle);
           if (args.Length > 0)
           {
               GlobalUtil.UI_PROCESS = Process.Start(args[0]);
           }

           String line;
           while ((line = Console.ReadLine()) != null)
           {
               foreach (char ch in line)
               {
                   gestureAction.run(ch);
               }
           }
       }
   }
}
