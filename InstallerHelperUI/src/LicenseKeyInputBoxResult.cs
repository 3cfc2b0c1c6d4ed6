/*
 * Holds a dialog outcome and entered key, and builds a log string from the converted object plus
 * the key.
 */
using Logging.OP;
using System.Windows.Forms;

namespace InstallerHelperUI
{
	public class LicenseKeyInputBoxResult
	{
		public DialogResult DialogResult;
		public string LicenseKey;

		public string ToStringForLogging()
		{
			return new StringForLoggingComputer().GetStringForLogging(
				ToStringConverter.ToStringForLogging<LicenseKeyInputBoxResult>(this),
				LicenseKey);
		}
	}
}
