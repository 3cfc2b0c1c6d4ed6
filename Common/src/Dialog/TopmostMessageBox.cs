/*
 * Shows an OK-only message box, with the error icon when the type has the MB_ICONERROR flag and no
 * icon otherwise. Without an owner handle, a topmost form that is never shown owns the box, so it
 * opens above other windows; with a handle, that window owns it instead. Show_Logged wraps Show in
 * two log lines, the second giving the result.
 */
using Logging.Api;
using System;
using System.Reflection;
using System.Windows.Forms;
using static Pinvoke.User32Dll.NativeTypes;

namespace Common.Dialog
{
    /// <summary>
    /// A message box that stays above other windows; it belongs to owner when one is given.
    /// </summary>
    public class TopmostMessageBox
    {
        public DialogResult Show(IntPtr owner, string text, string caption, MessageBoxType messageBoxType)
        {
            var icon = messageBoxType.HasFlag(MessageBoxType.MB_ICONERROR) ? MessageBoxIcon.Error : MessageBoxIcon.None;
            // using disposes the form once the box has closed, whichever owner was chosen.
            using (var topmostForm = new Form() { TopMost = true, ShowInTaskbar = false })
            {
                IWin32Window ownerWindow = topmostForm;
                if (owner != IntPtr.Zero)
                {
                    // NativeWindow turns the raw handle into the IWin32Window that MessageBox.Show
                    // takes.
                    var nativeWindow = new NativeWindow();
                    nativeWindow.AssignHandle(owner);
                    ownerWindow = nativeWindow;
                }
                return MessageBox.Show(ownerWindow, text, caption, MessageBoxButtons.OK, icon);
            }
        }

        public DialogResult Show_Logged(IntPtr owner, string text, string caption, MessageBoxType messageBoxType)
        {
            Logger.Information("Showing message box '" + text + "'.");
            var result = Show(owner, text, caption, messageBoxType);
            Logger.Information("<< " + result);
            return result;
        }

        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
