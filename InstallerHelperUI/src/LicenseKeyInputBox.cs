/*
 * Shows a modal license-key form, returns its button result with the trimmed key, and logs both at
 * debug level.
 */
using Logging.Api;
using Logging.OP;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace InstallerHelperUI
{
	public class LicenseKeyInputBox
	{
		public LicenseKeyInputBoxResult ShowDialog(string text, string textForLogging, string caption, string defaultResponse)
		{
			var result = new LicenseKeyInputBoxResult();
			var form = new LicenseKeyInputForm(text, caption, defaultResponse);
			result.DialogResult = form.ShowDialog();
			if (result.DialogResult == DialogResult.OK)
			{
				// Null or empty text gives an empty string; LicenseKey stays unset unless OK was
				// pressed.
				result.LicenseKey = string.IsNullOrEmpty(form.textBoxLicenseKey.Text) ? string.Empty : form.textBoxLicenseKey.Text.Trim();
			}
			// A non-empty textForLogging replaces the prompt text in this log line.
			Logger.Debug($"<< text '{(string.IsNullOrEmpty(textForLogging) ? text : textForLogging)}' result '{result.ToStringForLogging()}'");
			return result;
		}

		private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
