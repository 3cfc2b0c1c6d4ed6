/*
 * Names that ProductPaths parses by their text. The part before the first underscore is a root
 * member, further underscore-separated parts are folders, and DOT in the last part marks a file
 * and stands for its dot.
 */
namespace BrandingNS
{
    public enum ProductPathSymbolicName
    {
        INSTALLDIR,
        DATADIR,
        INSTALLDIRINPROGRAMFILES,

        #region DATADIR
        DATADIR_Cache,
        DATADIR_DebugLogs,
        DATADIR_Dictionaries,
        DATADIR_General,
        DATADIR_Recurrences,
        DATADIR_Storage,
        DATADIR_kb4ucconfigDOTxml,
        /// <summary>
        /// Only the last underscore splits the file from its folder, so this is
        /// scheduledScanRecurrencev1.json inside the Recurrences folder; that prefix must itself be
        /// a member.
        /// </summary>
        DATADIR_Recurrences_scheduledScanRecurrencev1DOTjson,
        DATADIR_Recurrences_scheduledScanRecurrencev1DOTcron,
        DATADIR_scanResultDOTjson,
        DATADIR_proxyDOTtxt,
        DATADIR_apitokenDOTtxt,
        DATADIR_custompwdsDOTtxt,
        DATADIR_lastScanTimestampDOTtxt,
        DATADIR_scheduledScanDOTjson,
        DATADIR_licenseDOTtxt,
        DATADIR_General_domainControllerDOTtxt,
        #endregion

        #region INSTALLDIR
        INSTALLDIR_TestFiles,
        INSTALLDIR_dataDOTbin,
        INSTALLDIR_passwordiqDOTexe,
        INSTALLDIR_bsimtroubleshooterDOTexe,
        #endregion

        DATADIR_scanSummaryv1DOTjson,
        DATADIR_customaddomaincontrollerDOTtxt,
        DATADIR_customouDOTjson,
        DATADIR_ignorevulnerabilitiesDOTtxt,
        DATADIR_supportedprotocolsDOTjson,
        DATADIR_tokenDOTdat,
    }
}
