/*
 * Compile-time string constants for the product's display names, installer identifiers, installer
 * file names, bootstrapper component ID and support address. Because they are const, each value is
 * copied into every assembly that uses it at build time, so a change reaches another assembly only
 * after that assembly is rebuilt.
 */
namespace BrandingNS
{
    internal class Branding
    {
        #region Company, Product, Version, etc.

        public const string CompanyName = "QuadaVia";
        public const string CompanyName_Long = "QuadaVia, Inc.";
        public const string ProductName_WithoutCompany = "BreachSim";
        public const string ProductName_Normal = "QuadaVia BreachSim";
        public const string ProductName_TwoLetterShort = "bsim";
        public const string ProductName_WithoutCompany_WithoutSpaces = "BreachSim";
        public const string MessageBoxTitle = "QuadaVia BreachSim";
        #endregion

        #region Guids/GUIDs

        /// <summary>
        /// Stored as a bare GUID string without braces; convert it wherever a braced or Guid form
        /// is needed.
        /// </summary>
        public const string MsiProductId = "E1691654-94EA-4569-831F-25F02AE36E82";

        public const string MsiUpgradeCode = "D00E0DF5-EB97-45C5-BAC2-2A50984E6F0E";
        #endregion

        #region Installer Names

        public const string InstallerExeShortFileName = "BreachSimSetup.exe";

        public const string InstallerMsiShortFileName = "BreachSimSetup.msi";
        #endregion

        #region Trademarks,copyright, etc.

        public const string EmailAddress = "support@vendor.example";
        #endregion

        public const string SetupBootstrapper_ComponentID_MainInstaller = "MainInstaller";

        public const string ProductOfPreviousGeneration_WixBundleUpgradeCode = "";
    }
}
