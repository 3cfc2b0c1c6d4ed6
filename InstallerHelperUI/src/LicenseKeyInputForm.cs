/*
 * A fixed-size, topmost dialog laid out by hand: the prompt, a box holding the key, and OK and
 * Cancel buttons. The buttons' DialogResult closes the form when it is shown with ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace InstallerHelperUI
{
	/// <summary>
	/// Asks for the licence key: the text above a box prefilled with the default response, and OK
	/// and Cancel buttons.
	/// </summary>
	public class LicenseKeyInputForm : Form
	{
		/// <summary>
		/// Internal, so code in this assembly can read the entered key from the box.
		/// </summary>
		internal readonly TextBox textBoxLicenseKey;

		public LicenseKeyInputForm(string text, string caption, string defaultResponse)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = false;
			TopMost = true;
			ClientSize = new Size(420, 150);

			var label = new Label() { Text = text, Location = new Point(12, 12), Size = new Size(396, 60) };
			textBoxLicenseKey = new TextBox() { Text = defaultResponse, Location = new Point(12, 78), Size = new Size(396, 20) };
			var buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 112), Size = new Size(75, 25) };
			var buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 112), Size = new Size(75, 25) };
			Controls.AddRange(new Control[] { label, textBoxLicenseKey, buttonOK, buttonCancel });
			// Enter presses OK and Escape presses Cancel.
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}
	}
}
