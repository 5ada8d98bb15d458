using System;
using System.Diagnostics;

namespace mid
{
   internal static class GlobalUtil
   {
       // This program's button and draw windows; this start creates neither, so they stay IntPtr.Zero.
       public static IntPtr BUTTON_HANDLE = IntPtr.Zero;
       public static IntPtr DRAW_HANDLE = IntPtr.Zero;
       // The main screen's process, started by Program from its argument.
       public static Process UI_PROCESS = null;

       /// <summary>
       /// Returns the top-level window of hwnd, following GetParent until there is none.
       /// </summary>
       public static IntPtr getMainWindowHandle(IntPtr hwnd)
       {
           IntPtr parent = hwnd;
           while (parent != IntPtr.Zero)
           {
               hwnd = parent;
               parent = DllImporter.GetParent(hwnd);
           }
           return hwnd;
       }

       /// <summary>
       /// Attaches this thread's input to the thread of hwnd, or detaches it.
       /// </summary>
       public static void AttachWindows(IntPtr hwnd, bool attach)
       {
           uint windowThread = DllImporter.GetWindowThreadProcessId(hwnd, IntPtr.Zero);
           DllImporter.AttachThreadInput(DllImporter.GetCurrentThreadId(), windowThread, attach);
       }

       /// <summary>
       /// The default wave-out device's volume on a 0-255 scale: the high byte of the left channel.
       /// </summary>
       public static int GetVolume()
       {
           uint volume;
           DllImporter.waveOutGetVolume(IntPtr.Zero, out volume);
           return (int)((volume & 0xFFFF) >> 8);
       }

       /// <summary>
       /// Sets both channels of the default wave-out device to value (kept within 0-255) x 257.
       /// </summary>
       public static void SetVolume(int value)
       {
           uint level = (uint)Math.Max(0, Math.Min(255, value)) * 257;
           DllImporter.waveOutSetVolume(IntPtr.Zero, level | (level << 16));
       }
   }
}
