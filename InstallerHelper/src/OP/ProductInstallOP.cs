/*
 * Runs the install-time license step: it picks a license key, validates it with
 * CallHomeCaller.GetToken, and on success stores it and sends a product-installed call-home. The
 * key comes from the command line first and otherwise from the data backup directory, and the user
 * is asked to confirm or correct it unless the run is silent. After validation fails, the user
 * gets up to two more prompts; upgrades and runs with AllowOffline proceed even without a valid
 * key. The return value tells the caller whether the install may go on, and the backup directory
 * is deleted only on success.
 */
using BrandingNS;
using CallHome;
using CallHome.Enums;
using Common.Console;
using Common.Dialog;
using Common.FileSystem;
using Common.String;
using Configuration;
using InstallerHelperUI;
using Logging.Api;
using Logging.OP;
using Shared;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace InstallerHelper.OP
{
    class ProductInstallOP
    {
        public bool ActionForCommandLineInstall()
        {
            bool result = false;

            Logger.Debug(">>");

            CommandLineOfProgram commandLineOfProgram = new CommandLineOfProgram(Environment.CommandLine);

            // 0. Read license key from command line
            string licenseKey_FromCommandLine = commandLineOfProgram.GetLicenseKey();

            // 1
            string licenseKey_FromDataBackupDir = (new DataDirAndState()).GetLicenseKeyFromDataBakDir();

            Logger.Debug(string.Format(
                 "License key from command line '{0}'. License key from <DataDir>.bak '{1}'.",
                (new StringForLoggingComputer()).GetLicenseKeyOrTokenForLogging(licenseKey_FromCommandLine),
                (new StringForLoggingComputer()).GetLicenseKeyOrTokenForLogging( licenseKey_FromDataBackupDir )));

            string licenseKey_ToUse = null;
            bool isLegalCancel = false;

            // An empty command-line key, including --LicenseKey "_", falls back to the backup key;
            // in interactive mode that key only prefills the prompt, and the user's entry replaces
            // it.
            if (false == string.IsNullOrEmpty(licenseKey_FromCommandLine))
            {
                licenseKey_ToUse = licenseKey_FromCommandLine;
            }
            else
            {
                // The license key from the command line is not there.
                licenseKey_ToUse = licenseKey_FromDataBackupDir;


                bool isUnattendedMode = commandLineOfProgram.IsSilent();
                if (isUnattendedMode == false)
                {
                    string boxText = "Please enter your license key.";
                    LicenseKeyInputBox licenseKeyInputBox = new LicenseKeyInputBox();
                    LicenseKeyInputBoxResult licenseKeyInputBoxResult = licenseKeyInputBox.ShowDialog(boxText, string.Empty, "QuadaVia BreachSim", licenseKey_ToUse);
                    
                    // Dialog input is cut to at most 100 characters before use, and whatever the
                    // dialog returns replaces the backup key even when the user cancels.
                    licenseKey_ToUse = ShortenLicenseKeyIfNeeded(licenseKeyInputBoxResult.LicenseKey);
                    
                    // A non-OK dialog result is recorded so the final message can say the
                    // installation was canceled instead of reporting a validation error.
                    isLegalCancel = (licenseKeyInputBoxResult.DialogResult != DialogResult.OK);
                }
            }

            bool isValidLicenseKey = false;
            string token_OutReport = string.Empty;

            if (false == string.IsNullOrEmpty(licenseKey_ToUse))
            {
                // GetToken reports validity and fills token_OutReport, which is later passed to
                // the installed call-home; an empty key skips validation entirely and leaves the
                // key invalid.
                isValidLicenseKey = (new CallHomeCaller()).GetToken(licenseKey_ToUse, true, ref token_OutReport);

                // The origin license key is not valid.
                bool isUnattendedMode = commandLineOfProgram.IsSilent();
                if (false == isValidLicenseKey && false == isUnattendedMode)
                {
            
                    // At most two retries: each shows an empty prompt, a non-OK result stops
                    // retrying, an empty entry uses up a try without validation, and a valid key
                    // ends the loop early. For example, an invalid first key followed by an
                    // invalid entry and then a valid one validates three times and ends valid.
                    for (int i=0;i<2;i++)
                    {
                        string boxText = "Could not validate the license key '" + licenseKey_ToUse + "'." + System.Environment.NewLine + System.Environment.NewLine +
                           "Please enter your license key.";
                        string boxCaption = (new StringForLoggingComputer()).GetStringForLogging( boxText,  licenseKey_ToUse);

                        LicenseKeyInputBox licenseKeyInputBox = new LicenseKeyInputBox();
                        LicenseKeyInputBoxResult licenseKeyInputBoxResult = licenseKeyInputBox.ShowDialog(boxText, 
                            boxCaption, 
                            "QuadaVia BreachSim",
                            string.Empty);

                        licenseKey_ToUse = ShortenLicenseKeyIfNeeded(licenseKeyInputBoxResult.LicenseKey);

                        isLegalCancel = (licenseKeyInputBoxResult.DialogResult != DialogResult.OK);
                        if (licenseKeyInputBoxResult.DialogResult != DialogResult.OK)
                        {
                            break;
                        }

                        if (false == string.IsNullOrEmpty(licenseKey_ToUse))
                        {
                            isValidLicenseKey = (new CallHomeCaller()).GetToken(licenseKey_ToUse, true, ref token_OutReport);
                            if (isValidLicenseKey)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (false == isValidLicenseKey)
            {
                // Upgrades and runs with AllowOffline go through without a valid key;
                // token_OutReport may then still be empty when passed to the call-home below, and
                // the stored key may be empty.
                if (commandLineOfProgram.Is_ProductUpgrade() || commandLineOfProgram.Is_AllowOffline())
                {
                    isValidLicenseKey = true;

                    Logger.Debug("isValidLicenseKey is false but is product upgrade is true or is allow offline is true. So we allow the product to be installed.");
                }
            }

            if (false == isValidLicenseKey)
            {
                string boxText = string.Empty;

                if ( isLegalCancel )
                {
                    boxText = "The installation was canceled.";
                }
                else
                {
                    boxText = "Error! Could not validate the license key '" + licenseKey_ToUse + "'." + Environment.NewLine + Environment.NewLine +
                        "Possible reasons: The license key is not correct or could not connect to the QuadaVia server." + Environment.NewLine + Environment.NewLine +
                        "Possible solution: Make sure you are connected to the internet. Run the installer again and provide a correct license key.";
                }

                bool isUnattendedMode = commandLineOfProgram.IsSilent();
                // Interactive runs get an error message box with no owner window; silent runs
                // bring the console back into view and print the text to standard error, pausing
                // three seconds.
                if (false == isUnattendedMode)
                {
                    TopmostMessageBox topmostMessageBox = new TopmostMessageBox();
                    topmostMessageBox.Show(
                        IntPtr.Zero,
                        boxText,
                        "QuadaVia BreachSim",
                        Pinvoke.User32Dll.NativeTypes.MessageBoxType.MB_OK | Pinvoke.User32Dll.NativeTypes.MessageBoxType.MB_ICONERROR);
                }
                else
                {
                    ConsoleWindowHider consoleWindowHider = new ConsoleWindowHider();
                    consoleWindowHider.ShowConsoleWindow();

                    (new ConsoleQuoteMessageBoxQuote()).ShowError_DoNotWait(boxText);
                }

                Logger.Error("Showed message box '" + (new StringForLoggingComputer()).GetStringForLogging(boxText, licenseKey_ToUse) + "'.");
            }

            if (isValidLicenseKey)
            {
                // Yes, valid license key!

                // Store the license key.
                StoreInDataDir storeInDataDir = new StoreInDataDir(ProductPathSymbolicName.DATADIR_licenseDOTtxt);
                // The key written here is the one that passed validation, or the fallback key in
                // an upgrade or offline run.
                storeInDataDir.WriteString(licenseKey_ToUse);

                // Send a call-home and get the jobs.
                CallHomeCaller callHomeCaller = new CallHomeCaller(); 
                callHomeCaller.Call(token_OutReport, CallType.PRODUCT_INSTALLED, string.Empty);
            }

            (new DataDirAndState()).CopyFromDataBackupDirToDataDir();

            // Backup files are restored whatever the outcome, but the backup directory is removed
            // only after success, so a failed install keeps the saved license key for the next
            // attempt.
            if (isValidLicenseKey)
            {
                // delete <DataDir>.bak
                (new DataDirAndState()).DeleteDataBakDir();

                // success!
                result = true;
            }

            Logger.Debug(string.Format("<< '{0}'", result));
            return result;
        }

        string ShortenLicenseKeyIfNeeded(string licenseKey)
        {
            ExtractorFromString extract = new ExtractorFromString();
            // Keeps at most the first 100 characters of the entered key.
            return extract.GetBeginning_Nothrow(licenseKey, 100);
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
