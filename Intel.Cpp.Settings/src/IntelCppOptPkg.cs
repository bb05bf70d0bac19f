using System;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;

namespace Intel.Cpp.Settings
{
    /// <summary>
    /// The C++ compiler settings package. It registers the Compilers and Converter pages under
    /// Tools|Options|Intel_Composer_XE|C++ (the root is the common package's) and serves
    /// AOIntelCppSettings under both names that the utilities ask DTE.GetObject for.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideIntelOptionPage(typeof(CompilersPage), "Intel_Composer_XE", "C++", "Compilers", -1, 110, 111, true, 10)]
    [ProvideIntelOptionPage(typeof(ConverterPage), "Intel_Composer_XE", "C++", "Converter", -1, 110, 112, true, 10)]
    [ProvideAutomationObject(AutomationObjectName)]
    [ProvideAutomationObject(IcxAutomationObjectName)]
    [ComVisible(true)]
    [Guid(GuidList.guidIntelOptPkgString)]
    public sealed class IntelCppOptPkg : AsyncPackage
    {
        public const string AutomationObjectName = "IntelCppOptions";
        public const string IcxAutomationObjectName = "IntelIcxCppOptions";

        /// <summary>
        /// The package's own string table (VSPackage.resx), the one the shell's resource manager
        /// serves for this package; read directly so that the pages and the automation object
        /// get their strings before, or without, the package being sited.
        /// </summary>
        private static readonly ResourceManager resources = new ResourceManager("VSPackage", typeof(IntelCppOptPkg).Assembly);

        private AOIntelCppSettings automationObject;

        public static string GetResourceString(string resourceName)
        {
            return resources.GetString(resourceName, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// One automation object, bound to this package's two pages, answers both names.
        /// </summary>
        protected override object GetAutomationObject(string name)
        {
            if (name == AutomationObjectName || name == IcxAutomationObjectName)
            {
                if (automationObject == null)
                {
                    automationObject = new AOIntelCppSettings();
                    automationObject.Init((CompilersPage)GetDialogPage(typeof(CompilersPage)), (ConverterPage)GetDialogPage(typeof(ConverterPage)));
                }
                return automationObject;
            }
            return base.GetAutomationObject(name);
        }
    }
}
