/*
 * Finds the top-level window of the setup UI by enumerating all top-level windows and matching the
 * visible one whose title equals a fixed setup caption. The static callback writes what it finds
 * into a static field, which GetHwndOfOwnerWindowForMessagebox clears before EnumWindows and reads
 * after it, so calls must not overlap. The result is a nonzero handle only when exactly one window
 * matches.
 */
using System;
using Logging.Api;
using System.Reflection;
using Pinvoke;

namespace InstallerHelper.OP
{
    internal class ParentMsiexecMainWindowHwndGetter
    {
        public IntPtr GetHwndOfOwnerWindowForMessagebox()
        {
            IntPtr result = IntPtr.Zero;

            // https://stackoverflow.com/questions/6042560/win32-enumwindows-question-how-to-play-with-hwnd
            // https://stackoverflow.com/questions/9515673/enumwindows-how-do-i-pass-a-parameter-to-the-callback-function

            hwndReturnedByEnumWindowsCallback = IntPtr.Zero;
            // EnumWindows runs the callback synchronously for each window, so the field holds the
            // final answer when it returns.
            User32Dll.NativeMethods.EnumWindows(EnumWindowsCallback, 0);

            result = hwndReturnedByEnumWindowsCallback;

            Logger.Debug(string.Format("<< result {0}", result));

            return result;
        }

        public static bool EnumWindowsCallback(IntPtr handle, int lParam)
        {
            bool result = true;

            if (User32Dll.NativeMethods.IsWindowVisible(handle))
            {
                User32Dll user32Dll = new User32Dll();

                // This program knows the windowtitle created by the installer.
                // The window title created by the installer is also known in Program.cs of the Installer.
                string windowTitle = user32Dll.GetWindowText(handle);
                if (windowTitle == "QuadaVia BreachSim Setup")
                {
                    if (hwndReturnedByEnumWindowsCallback == IntPtr.Zero)
                    {
                        hwndReturnedByEnumWindowsCallback = handle;
                    }
                    else
                    {
                        Logger.Warning("More than one window matches the condition.");
                        // A second match makes the owner ambiguous, so the handle is reset to zero
                        // and returning false stops enumeration; the caller then gets IntPtr.Zero.
                        hwndReturnedByEnumWindowsCallback = IntPtr.Zero;

                        // We break the EnumWindowsCallbacks here early;
                        result = false; 
                    }
                }
            }

            return result;
        }

        static IntPtr hwndReturnedByEnumWindowsCallback = IntPtr.Zero;
        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
