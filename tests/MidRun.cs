using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace mid.Tests
{
   /// <summary>
   /// Runs mid.exe under mono the way the README starts it, in a fresh working folder, with the
   /// stand-in in stubs/ and a desktop file of the test's own; keeps what the run printed.
   /// </summary>
   internal class MidRun
   {
       public readonly String folder = Path.Combine(Path.GetTempPath(), "mid-" + Guid.NewGuid());
       public String stderr;

       public MidRun()
       {
           Directory.CreateDirectory(folder);
       }

       public String FilePath(String name)
       {
           return Path.Combine(folder, name);
       }

       /// <summary>
       /// Writes an executable shell script into the working folder and returns its path.
       /// </summary>
       public String Script(String name, String body)
       {
           File.WriteAllText(FilePath(name), "#!/bin/sh\n" + body + "\n");
           Process.Start("chmod", "+x " + FilePath(name)).WaitForExit();
           return FilePath(name);
       }

       public bool WaitFor(String name)
       {
           for (int i = 0; i < 100 && !File.Exists(FilePath(name)); i++) Thread.Sleep(100);
           return File.Exists(FilePath(name));
       }

       public MidRun Run(String desktop, String input, String argument = "")
       {
           String bin = AppDomain.CurrentDomain.BaseDirectory;
           File.WriteAllText(FilePath("desktop.txt"), desktop);
           ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "mid.exe") + "\" " + argument);
           info.WorkingDirectory = folder;
           info.UseShellExecute = false;
           info.RedirectStandardInput = true;
           info.RedirectStandardError = true;
           info.StandardErrorEncoding = Encoding.UTF8;
           info.EnvironmentVariables["LANG"] = "C.UTF-8";
           info.EnvironmentVariables["MONO_IOMAP"] = "all";
           info.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.GetFullPath(Path.Combine(bin, "../../../../stubs"));
           info.EnvironmentVariables["USER32_DESKTOP"] = FilePath("desktop.txt");
           using (Process process = Process.Start(info))
           {
               byte[] bytes = Encoding.UTF8.GetBytes(input + "\n");
               process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
               process.StandardInput.Close();
               stderr = process.StandardError.ReadToEnd();
               process.WaitForExit();
               Assert.True(process.ExitCode == 0, stderr);
           }
           return this;
       }
   }
}
