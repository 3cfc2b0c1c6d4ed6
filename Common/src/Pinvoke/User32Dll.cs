/*
 * Declares user32 entry points for enumerating windows, checking visibility, reading titles, and
 * restoring and focusing windows, plus the constants passed to them. Wraps GetWindowText into a
 * method that returns a string.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pinvoke
{
    public class User32Dll
    {
        public string GetWindowText(IntPtr hWnd)
        {
            // The buffer holds the reported length plus one for the terminating null. A length of
            // 0 still gives capacity 1, so an untitled window yields an empty string.
            var text = new StringBuilder(NativeMethods.GetWindowTextLength(hWnd) + 1);
            NativeMethods.GetWindowText(hWnd, text, text.Capacity);
            return text.ToString();
        }

        public static class NativeMethods
        {
            public delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);

            [DllImport("user32.dll")]
            public static extern bool EnumWindows(EnumWindowsProc enumFunc, int lParam);

            [DllImport("user32.dll")]
            public static extern bool IsWindowVisible(IntPtr hWnd);

            /// <summary>
            /// CharSet.Unicode binds the UTF-16 variants, which match StringBuilder's characters.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern int GetWindowTextLength(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

            [DllImport("user32.dll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);
        }

        public static class NativeTypes
        {
            /// <summary>
            /// The show command that ShowWindowAsync takes to restore a minimized window.
            /// </summary>
            public const int SW_RESTORE = 9;

            [Flags]
            public enum MessageBoxType : uint
            {
                MB_OK = 0x0,
                MB_ICONERROR = 0x10,
            }
        }
    }
}
