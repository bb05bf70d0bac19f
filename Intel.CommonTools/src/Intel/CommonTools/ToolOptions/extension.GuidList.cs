/*
 * GUID strings for packages: the first identifies the options package itself, and the next two are
 * looked up as installed packages to decide whether extra options are added to some pages.
 */
namespace Intel.CommonTools.ToolOptions
{
    public static class GuidList
    {
        public const string guidIntCommonToolsOptPkgString     = "769E6842-B0AF-4C53-A1E0-F09C6F7699FF";
        /// <summary>
        /// Parsed by Guid.Parse, which accepts either letter case.
        /// </summary>
        public const string guidPSXEIntCommonToolsOptPkgString = "ccd8b67c-5d99-40ae-a136-eb652b9f0a5c";
        public const string guidHPCIntCommonToolsOptPkgString  = "989AF97D-0261-4FEF-89B0-031CDCBB491E";
        public const string guidHPCIntOptReportPageString      = "4D42F3F0-6194-4DE8-95EA-8371516A6238";
        public const string guidHPCOrPSXEIntelCommonPkgPkgString = "397e715c-bfae-47ab-8f49-1538ddd77757";
        public const string guidICLIntelCppPkg = "8e5a44da-6b19-4803-8018-716c51016b52";
    };
}
