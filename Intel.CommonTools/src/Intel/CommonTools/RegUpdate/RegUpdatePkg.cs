namespace Intel.CommonTools.RegUpdate
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Intel.Cpp.Settings;
    using Microsoft;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.Win32;
    using Intel.Misc.Utilities;


    //This callback needs to run when Indus Package is loaded. It is to check the version consistency of Tools Options pages
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)] //Need to load visual studio background
                                                                                                      //Indus Package will be loaded after a new solution is opened or an existing solution is opened.
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [Guid("2d9578c3-95bb-4b9c-8147-4a556f6001f5")]
    public sealed class RegUpdatePkg : AsyncPackage
    {
        /// <summary>
        /// Mnemonics for options command can be used in menu file, telemetry, etc.
        /// </summary>
        public const string PackageGuidString = "2d9578c3-95bb-4b9c-8147-4a556f6001f5";

        /// <summary>
        /// Base initialization runs first so package services are ready before the registry is
        /// touched; the switch to the main thread is needed because IVsShell and the registry
        /// update below assert they run on the UI thread.
        /// </summary>
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await base.InitializeAsync(cancellationToken, progress);

            await this.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

            UpdateOptionPageRegistry();
        }

        /// <summary>
        /// dev16projection related
        /// https://docs.microsoft.com/en-us/visualstudio/extensibility/migration/update-visual-studio-extension?view=vs-2017
        /// https://docs.microsoft.com/en-us/visualstudio/extensibility/migration/view-model-registration?view=vs-2017
        /// </summary>
        private void UpdateOptionPageRegistry()
        {
            //Update Tools Options Page Registration even when Indus package is not loaded and option pages are not exposed, to avoid inconsistency. Cannot call ShowOptionPage. which will load the packages and expose the option pages.


            string GetPageGUID(Type pageType)
            {
                // Throws if the page type has no GuidAttribute, since First has nothing to return;
                // "B" formats the id as braces around a hyphenated 32-digit value, which is the
                // form written into the registry.
                return Guid.Parse(TypeDescriptor.GetAttributes(pageType).OfType<GuidAttribute>().First().Value).ToString("B");
            }

            // A page subkey that does not exist is skipped silently, so only pages that are
            // already registered get new Package and Page values.
            void SetRegistryPageInfo(RegistryKey rootKey, string pageName, Type pageType, string pakcageGuidString)
            {
                using (var subKey = rootKey.OpenSubKey(pageName, true))
                {
                    if (null == subKey) return;
                    subKey.SetValue("Package", Guid.Parse(pakcageGuidString).ToString("B"));
                    subKey.SetValue("Page", GetPageGUID(pageType));
                }
            }

            // Yields "#" followed by the root resource id, for example "#110" for an id of 110, or
            // an empty string when ToolsOptionsPkg lacks the attribute, which then clears the
            // default value of the category key.
            string GetICXToolsOptionsRootCatagoryResourceID()
            {
                Type pkgType = typeof(ToolsOptionsPkg);
                var attr = TypeDescriptor.GetAttributes(pkgType).OfType<ProvideIntelOptionPageAttribute>().FirstOrDefault();
                return null == attr ? string.Empty : string.Format(CultureInfo.CurrentCulture, "#{0}", attr.RootResourceId);
            }

            //1. Determine Common Package is already loaded. Therefore, update Tools Options Page Registration to expose other related option pages
            ThreadHelper.ThrowIfNotOnUIThread(nameof(UpdateOptionPageRegistry));
            // installed is nonzero only when that package is registered; it gates the rewrite of
            // the general category below, but not the optimization-reports override.
            var shell = (IVsShell)ServiceProvider.GlobalProvider.GetService(typeof(IVsShell));
            Assumes.Present(shell);
            Guid commonPkgGuid = Guid.Parse("ccd8b67c-5d99-40ae-a136-eb652b9f0a5c");
            shell.IsPackageInstalled(ref commonPkgGuid, out int installed);


            //Update ICX General, Code Coverage, Optimization Reports Option Pages:
            using (var key = ApplicationRegistryRoot.OpenSubKey(@"ToolsOptionsPages\Intel_Composer_XE", true))
            {
                // With no category key there is nothing to repoint, and the return also skips the
                // C++ and report-window updates further down.
                if (key == null) return;

                string guidString = Guid.Parse("769E6842-B0AF-4C53-A1E0-F09C6F7699FF").ToString("B");
                string cat = GetICXToolsOptionsRootCatagoryResourceID();
                // GetValue returns null when the key has no "Package" value, and ToString would
                // then throw.
                string icxOptionPkgGuidString = key.GetValue("Package").ToString();
                // The compare ignores case because stored values may differ from the parsed value
                // in letter case alone; when the values match, nothing is rewritten.
                if (string.Compare(guidString, icxOptionPkgGuidString, StringComparison.OrdinalIgnoreCase) != 0 && installed != 0)
                {
                    key.SetValue("Package", guidString);
                    key.SetValue(string.Empty, cat);

                    SetRegistryPageInfo(key, "General", typeof(GeneralPage), guidString);
                    SetRegistryPageInfo(key, "Code Coverage", typeof(CodeCoveragePage), guidString);
                    SetRegistryPageInfo(key, "Optimization Reports", typeof(OptReportPage), guidString);
                    SetRegistryPageInfo(key, "Profile Guided Optimization", typeof(PGOPage), guidString);
                }

                //Update ICX Optimazaiton Reports Option Pages:
                Guid refactorOptReportPkgGuid = Guid.Parse("989AF97D-0261-4FEF-89B0-031CDCBB491E");
                // This runs after the category rewrite so that, when the second package is
                // present, its ids for the Optimization Reports subkey overwrite the ones just
                // written by SetRegistryPageInfo.
                shell.IsPackageInstalled(ref refactorOptReportPkgGuid, out int hasRefactorOptReportPkg);
                if (hasRefactorOptReportPkg != 0)
                {
                    using (var optkey = key.OpenSubKey("Optimization Reports", true))
                    {
                        if (optkey != null)
                        {
                            optkey.SetValue("Package", Guid.Parse("989AF97D-0261-4FEF-89B0-031CDCBB491E").ToString("B"));
                            optkey.SetValue("Page", Guid.Parse("4D42F3F0-6194-4DE8-95EA-8371516A6238").ToString("B"));
                        }
                    }
                }
            }
            //Update C++ Converter and Compilers  Option Page Registration
            using (var settingsKey = ApplicationRegistryRoot.OpenSubKey(@"ToolsOptionsPages\Intel_Composer_XE\C++", true))
            {
                if (settingsKey != null)
                {
                    string guidString = Guid.Parse("EFF3C3D2-ACCA-478C-ACC6-82B3061BD7F6").ToString("B");

                    // As above, a missing "Package" value throws here; the pages are rewritten
                    // only when the stored id differs.
                    if (string.Compare(guidString, settingsKey.GetValue("Package").ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        settingsKey.SetValue("Package", guidString);

                        SetRegistryPageInfo(settingsKey, "Compilers", typeof(CompilersPage), guidString);
                        SetRegistryPageInfo(settingsKey, "Converter", typeof(ConverterPage), guidString);
                    }
                }
            }

            //2. Information  for Reports window:update report hierarchy window package GUID to the new mnemonics. Although the report window are already switch to new package, but it is cashed in user hive of registry
            using (var tableKey = ApplicationRegistryRoot.OpenSubKey(@"ToolWindows\{271d5c74-3ac9-4328-910a-713e65f6ec25}", true))
            {
                if (tableKey != null)
                {
                    // The default value is rewritten on every load while the package is installed,
                    // which keeps a stale id in the user hive from surviving.
                    if (Utils.IsPkgInstalled("397e715c-bfae-47ab-8f49-1538ddd77757"))
                    {
                        string guidString = Guid.Parse("397e715c-bfae-47ab-8f49-1538ddd77757").ToString("B");
                        tableKey.SetValue(string.Empty, guidString);
                    }
                }
            }
        }
    }
}
