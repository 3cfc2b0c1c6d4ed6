/*
 * Compile-time string constants for product naming, installer identifiers, a setup component id
 * and a support contact. Some are concatenated from others, so editing a base constant changes
 * every constant built on it once callers recompile.
 */
using Logging.Shared;

namespace BrandingNS
{
    public class Branding
    {
        public const string CompanyName = "QuadaVia";
        public const string CompanyName_Long = "QuadaVia, Inc.";
        public const string ProductName_WithoutCompany = "BreachSim";
        /// <summary>
        /// Yields "QuadaVia BreachSim".
        /// </summary>
        public const string ProductName_Normal = CompanyName + " " + ProductName_WithoutCompany;
        public const string ProductName_TwoLetterShort = "bsim";
        public const string ProductName_WithoutCompany_WithoutSpaces = ProductName_WithoutCompany;
        /// <summary>
        /// Message box titles use the same text as the normal product name.
        /// </summary>
        public const string MessageBoxTitle = ProductName_Normal;
        public const string MsiProductId = "E1691654-94EA-4569-831F-25F02AE36E82";
        public const string MsiUpgradeCode = "D00E0DF5-EB97-45C5-BAC2-2A50984E6F0E";
        public const string InstallerExeShortFileName = "BreachSimSetup.exe";
        public const string InstallerMsiShortFileName = "BreachSimSetup.msi";
        public const string EmailAddress = "support@company.example";

        /// <summary>
        /// Identifier of the main installer component in the setup bootstrapper.
        /// </summary>
        public const string SetupBootstrapper_ComponentID_MainInstaller = "MainInstaller";

        // The following is the WixBundleUpgradeCode of the product of the previous generation of this software.
        public const string ProductOfPreviousGeneration_WixBundleUpgradeCode = "";

    }
}
