/*
 * Drives the two dialogs from inside their own modal loops. Each test arms a WinForms timer
 * through WhenAFormOpens before the blocking ShowDialog or Show_Logged call. The timer callback
 * finds the visible form, reads or fills its controls and closes it, and the test then checks what
 * the call returned. The timer must be started before that call, since nothing after it runs until
 * the dialog closes.
 */
using Common.Dialog;
using InstallerHelperUI;
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Pinvoke.User32Dll.NativeTypes;

public class DialogTests
{
    /// <summary>Acts on the first form that opens, from inside its modal loop.</summary>
    static void WhenAFormOpens(Action<Form> act)
    {
        // The WinForms Timer ticks through the UI thread's message loop, which the modal dialog
        // keeps pumping, so the callback can touch the form directly.
        var timer = new Timer() { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // Stopped before act runs, so a later tick cannot act a second time, either while the
            // callback runs or on a form opened afterwards.
            timer.Stop();
            act(form);
        };
        timer.Start();
    }

    /// <summary>
    /// Depth-first search: direct children of type T come first, then the first match within each
    /// child in turn; the result is null when nothing matches at any depth.
    /// </summary>
    static T Find<T>(Control parent) where T : Control =>
        parent.Controls.OfType<T>().Concat(parent.Controls.Cast<Control>().Select(Find<T>)).FirstOrDefault(c => c != null);

    /// <summary>
    /// Single throws when no button carries that text, or more than one does, and that fails the
    /// test.
    /// </summary>
    static void Click(Form form, string buttonText) =>
        form.Controls.OfType<Button>().Single(b => b.Text == buttonText).PerformClick();

    [Fact]
    public void LicenseKeyInputBoxGivesTheTypedKeyOnOK()
    {
        string shownText = null, prefilled = null;
        WhenAFormOpens(form =>
        {
            shownText = Find<Label>(form).Text;
            prefilled = Find<TextBox>(form).Text;
            // The padding lets the assertion below show that the returned key comes back trimmed.
            Find<TextBox>(form).Text = "  TYPED-KEY ";
            Click(form, "OK");
        });

        var result = new LicenseKeyInputBox().ShowDialog("Please enter your license key.", string.Empty, "QuadaVia BreachSim", "DEFAULT-KEY");

        Assert.Equal(("Please enter your license key.", "DEFAULT-KEY"), (shownText, prefilled));
        Assert.Equal(DialogResult.OK, result.DialogResult);
        Assert.Equal("TYPED-KEY", result.LicenseKey);
    }

    [Fact]
    public void LicenseKeyInputBoxGivesNoKeyOnCancel()
    {
        WhenAFormOpens(form => Click(form, "Cancel"));

        var result = new LicenseKeyInputBox().ShowDialog("Please enter your license key.", string.Empty, "QuadaVia BreachSim", "DEFAULT-KEY");

        Assert.Equal(DialogResult.Cancel, result.DialogResult);
        Assert.Null(result.LicenseKey);
    }

    [Fact]
    public void TopmostMessageBoxShowsTheTextAboveOtherWindows()
    {
        string caption = null;
        bool? topMost = null;
        WhenAFormOpens(form =>
        {
            caption = form.Text;
            // Accepts the dialog as topmost if either the form itself or its owner window is
            // topmost.
            topMost = form.TopMost || (form.Owner?.TopMost ?? false);
            form.Close();
        });

        new TopmostMessageBox().Show_Logged(IntPtr.Zero, "The installation was canceled.", "QuadaVia BreachSim", MessageBoxType.MB_OK | MessageBoxType.MB_ICONERROR);

        Assert.Equal("QuadaVia BreachSim", caption);
        Assert.True(topMost);
    }
}
