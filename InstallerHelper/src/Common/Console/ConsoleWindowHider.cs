using System;
using System.Runtime.InteropServices;

namespace Common.Console
{
    /// <summary>
    /// Hides or shows the console window of this process, if it has one. Kept out of Common.dll:
    /// there a namespace Common.Console would hide System.Console from Common.Process.
    /// </summary>
    public class ConsoleWindowHider
    {
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;

        public void HideConsoleWindow()
        {
            ShowConsoleWindow(SW_HIDE);
        }

        public void ShowConsoleWindow()
        {
            ShowConsoleWindow(SW_SHOW);
        }

        void ShowConsoleWindow(int nCmdShow)
        {
            var hWnd = GetConsoleWindow();
            if (hWnd != IntPtr.Zero)
                ShowWindow(hWnd, nCmdShow);
        }

        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
