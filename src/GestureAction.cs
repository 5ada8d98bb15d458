/*
 * Maps single-character gesture codes to desktop actions. The constructor reads a record file from
 * the working directory, writing a default one first if it is absent. It parses each record into a
 * launch character, a window class name, an executable path and a list of character-number pairs.
 * run then either starts the executable of the record whose character matches, or acts on the
 * current foreground window: closing, minimizing, maximizing, scrolling, showing the taskbar,
 * refocusing the UI process or changing volume. isMainUI keeps several of those actions off this
 * program's own windows.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace mid
{
   internal class GestureAction
   {

       /// <summary>
       /// One parsed record: character is matched against run's input, path is passed to
       /// Process.Start, and execute holds the record's pairs in file order.
       /// </summary>
       private struct CodeStruct
       {
           public char character;
           public String path;
           public String className;
           public ExecuteStruct[] execute;
       }
       /// <summary>
       /// One pair from a record's action list: run is the character before '￥' and operation is
       /// the integer after it.
       /// </summary>
       private struct ExecuteStruct
       {
           public char run;
           public int operation;
       }
       private String filePath = "";
       /// <summary>
       /// Overwritten by init with the number of records read; the loops in run use it as the bound
       /// of codeStruct.
       /// </summary>
       private int processCnt = 30;
       /// <summary>
       /// Delimiter characters by position: index 0 splits header from actions, 1 splits fields, 2
       /// splits a pair, 3 ends a record. init indexes the array this way, so reordering the string
       /// changes the file format.
       /// </summary>
       private String delemeter = "@¢￥;";
       private int operationCnt = 6;
       private enum operation {run, close, minimize, maximize, scrolldown, scrollup, scrollleft, scrollright, volumeup, volumedown};
       private const int CLOSE = 0;
       private const int HOME = 1;
       /// <summary>
       /// Set to the last process started by run.
       /// </summary>
       private Process m_currentProcess;
       private String[] processList;
       /// <summary>
       /// Window handle supplied by the constructor; isMainUI treats it as one of this program's
       /// own windows.
       /// </summary>
       private IntPtr m_mid;
       private CodeStruct[] codeStruct;
       public GestureAction(IntPtr mid)
       {
           m_mid = mid;
           init();
       }

       private void init()
       {     
           // Relative to the current working directory, so a different working directory reads or
           // creates a different file.
           filePath = Environment.CurrentDirectory + "\\action.txt";
           // Only a missing file gets the defaults; an existing file is read as is, even if empty.
           if (!File.Exists(filePath))
           {
               TextWriter writer = new StreamWriter(filePath);
               String data = "";
               data += "h¢default¢home@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1;";
               data += "e¢IEFrame¢C:\\Program Files\\Internet Explorer\\iexplore.exe@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1;";
               data += "o¢Outlook Express Browser Class¢C:\\Program Files\\Outlook Express\\msimn.exe@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1;";
               data += "w¢WMPlayerApp¢C:\\Program Files\\Windows Media Player\\wmplayer.exe@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1;";
               data += "n¢Notepad¢C:\\WINDOWS\\system32\\notepad.exe@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1;";
               data += "t¢#32770 (대화 상자)¢C:\\WINDOWS\\system32\\taskmgr.exe@↙￥2¢↗￥3¢←￥6¢→￥7¢↑￥5¢↓￥4¢︿￥8¢﹀￥9¢x￥1";
               writer.Write(data, 0, data.Length);
               writer.Close();
           }

           StreamReader reader = new StreamReader(filePath);
           String content = reader.ReadToEnd();
           reader.Close();

           char[] charDelemeter = delemeter.ToCharArray();

           // Records are split on ';'. The default text has six records and no trailing ';',
           // giving six non-empty entries.
           String[] records = content.Split(charDelemeter[charDelemeter.Length - 1]);
           // A trailing ';' leaves an empty last entry, which is dropped: "a;b;" splits into three
           // entries and yields 2. An empty file yields one empty entry and so 0 records.
           processCnt = String.IsNullOrEmpty(records[records.Length-1]) ? records.Length - 1 : records.Length;

           processList = new String[processCnt];
           codeStruct = new CodeStruct[processCnt];

           for (int i = 0; i < processCnt; i++)
           {
               // '@' splits a record into a header and an action list; a record without '@' throws
               // IndexOutOfRange on recordParts[1].
               String[] recordParts = records[i].Split(charDelemeter[0]);

               // Header fields in order: character, class name, path; fewer than three fields
               // throws IndexOutOfRange.
               String[] header = recordParts[0].Split(charDelemeter[1]);

               // Convert.ToChar needs a one-character string and throws otherwise, aborting the
               // constructor.
               codeStruct[i].character = Convert.ToChar(header[0]);
               codeStruct[i].className = header[1];
               codeStruct[i].path = header[2];

               String[] actions = recordParts[1].Split(charDelemeter[1]);
               codeStruct[i].execute = new ExecuteStruct[actions.Length];
               for (int g=0; g<actions.Length; g++)
               {                 
                   String[] actionParts = actions[g].Split(charDelemeter[2]);
                   codeStruct[i].execute[g].run = Convert.ToChar(actionParts[0]);
                   // A non-numeric operation makes Convert.ToInt32 throw FormatException, aborting
                   // the constructor.
                   codeStruct[i].execute[g].operation = Convert.ToInt32(actionParts[1]);
               }
           }
       }
       /// <summary>
       /// Returns the process running this code; the last process started by run is kept separately
       /// in m_currentProcess.
       /// </summary>
       public Process getCurrentProcess()
       {
           return Process.GetCurrentProcess();
       }

       public void run(char ch)
       {
           // Launch records win over the gesture switch: a record whose character is 'x' would
           // start its path instead of closing a window. 'h' is excluded so it always reaches the
           // switch; its default record has the path "home".
           for (int i = 0; i < processCnt; i++)
           {
               if (codeStruct[i].character == ch && ch != 'h')
               {
                   // A path that cannot be started makes Process.Start throw out of run.
                   m_currentProcess = Process.Start(codeStruct[i].path);
                   return;
               }
           }

           // Every switch branch acts relative to the window that has the foreground at the moment
           // of the call.
           IntPtr focusedWindow = DllImporter.GetForegroundWindow();

           IntPtr hwnd = IntPtr.Zero;

           // Each scroll gesture sends its message this many times, so one gesture scrolls 12
           // steps.
           int cycle = 12;
           int id = 0;
           switch (ch)
           {
               case 'X':
               case 'x':
                   // Closes the top-level window owning the focused one; PostMessage queues the
                   // close without waiting, and a zero handle from the lookup means nothing is
                   // closed.
                   if (isMainUI(focusedWindow)) break;
                   IntPtr topLevelWindow = GlobalUtil.getMainWindowHandle(focusedWindow);
                   if (topLevelWindow == IntPtr.Zero) break;
                   DllImporter.PostMessage((int)topLevelWindow, DllImporter.WM_CLOSE, 0, 0);
                   break;
               case '↙':
                   if (isMainUI(focusedWindow) || focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   // AttachWindows(…, true) and the matching false call bracket each window
                   // operation below and must stay paired on every path that reaches the first.
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   DllImporter.ShowWindowAsync(focusedWindow, 2);
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '↗':
                   if (isMainUI(focusedWindow) || focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   DllImporter.ShowWindowAsync(focusedWindow, DllImporter.SW_MAXIMIZE);
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '←':
                   if (isMainUI(focusedWindow)) break;
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   // The target of the scroll messages is the control with keyboard focus, looked
                   // up while attached, not the foreground window itself.
                   hwnd = DllImporter.GetFocus();

                   for (int i = 0; i < cycle; i++)
                   {
                       DllImporter.SendMessage((int)hwnd, 276, 0, 0);
                   }
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '→':
                   if (isMainUI(focusedWindow) || focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   hwnd = DllImporter.GetFocus();

                   for (int i = 0; i < cycle; i++)
                   {
                       // Same message as the left gesture with wParam 1 instead of 0, so the two
                       // scroll in opposite directions; up and down pair the same way.
                       DllImporter.SendMessage((int)hwnd, 276, 1, 0);
                   }
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '↑':
                   if (isMainUI(focusedWindow) || focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   hwnd = DllImporter.GetFocus();

                   for (int i = 0; i < cycle; i++)
                   {
                       DllImporter.SendMessage((int)hwnd, 277, 0, 0);
                   }
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '↓':
                   if (isMainUI(focusedWindow) || focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.AttachWindows(focusedWindow, true);
                   hwnd = DllImporter.GetFocus();

                   for (int i = 0; i < cycle; i++)
                   {
                       DllImporter.SendMessage((int)hwnd, 277, 1, 0);
                   }
                   GlobalUtil.AttachWindows(focusedWindow, false);
                   break;
               case '↘':
                   break;
               case '↖':
                   break;
               case '↕':
                   break;
               case '↔':
                   break;
               case '︿':
                   // Looks up the taskbar by class name; a result of zero or below means it was
                   // not found and nothing is done.
                   id = DllImporter.FindWindowA("Shell_traywnd", "");
                   if (id <= 0) break;
                   if (focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.AttachWindows((IntPtr)id, true);
                   DllImporter.SetWindowPos((IntPtr)id, IntPtr.Zero, 0, 0, 0, 0, DllImporter.SWP_SHOWWINDOW);
                   DllImporter.SetWindowPos((IntPtr)id, IntPtr.Zero, 0, 0, 0, 0, DllImporter.SWP_SHOWWINDOW);
                   GlobalUtil.AttachWindows((IntPtr)id, false);
                   break;
               case '﹀':
                   if(focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   break;
               case 'h':
                   // Brings the UI process's main window to the front, only when it is running and
                   // the foreground is not already one of this program's windows.
                   if (isMainUI(focusedWindow) || GlobalUtil.UI_PROCESS == null || GlobalUtil.UI_PROCESS.HasExited) break;
                   DllImporter.SetForegroundWindow(GlobalUtil.UI_PROCESS.MainWindowHandle);
                   break;
               case '>':
                   if (focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   // Volume moves in steps of 16 from the value GetVolume reports; no clamping is
                   // done here.
                   GlobalUtil.SetVolume(GlobalUtil.GetVolume() + 16);
                   break;
               case '<':
                   if (focusedWindow == GlobalUtil.BUTTON_HANDLE) break;
                   GlobalUtil.SetVolume(GlobalUtil.GetVolume() - 16);
                   break;
               default:
                   break;
           }
       }
       /// <summary>
       /// True when fg is the constructor's handle, the button or draw handle, or the running UI
       /// process's main window; callers use it to skip actions that would hit this program's own
       /// windows.
       /// </summary>
       private bool isMainUI(IntPtr fg)
       {
           if ((fg == m_mid) || (fg == GlobalUtil.BUTTON_HANDLE) ||
               (fg == GlobalUtil.DRAW_HANDLE))
               return true;

           // 범퍼에서 호출되었는데 메인이 호출되는 경우
           if (GlobalUtil.UI_PROCESS != null && !GlobalUtil.UI_PROCESS.HasExited)
               if(fg == GlobalUtil.UI_PROCESS.MainWindowHandle) return true;
           
           return false;
       }
   }
}
