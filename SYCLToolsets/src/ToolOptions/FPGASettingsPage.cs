/*
 * Backs a Tools > Options page that lists FPGA board packages, and declares an attribute that
 * writes option-page registration keys. When the page activates, a background task looks up the
 * newest compiler's ProductDir in the machine registry and searches it for aoc.exe. It runs that
 * executable with -list-board-packages and hands the captured output to the control, switching to
 * the control's thread when needed. The executable path and the two compiler version numbers are
 * kept in static fields, so the registry lookup and directory search repeat only until a path that
 * still exists is found. The attribute's Register and Unregister write and remove a
 * ToolsOptionsPages tree and, when automation is on, an AutomationProperties entry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using Utilities = SYCLToolsets.Utilities;
using Process = System.Diagnostics.Process;
using System.IO;
using System.Linq;
using Intel.Cpp.Ide.Common;
using System.Threading.Tasks;
using Intel.Misc.Utilities.ToolsOptions;

namespace SYCLToolsets.ToolOptions
{
    /// <summary>
    /// Handle the initial (pro) settings page for a Visual Studio Integration
    /// </summary>
    public sealed class FPGASettingsPage : DialogPageEx
    {
        /// <summary>
        /// File name searched for under the product directory, in every subdirectory.
        /// </summary>
        private const string AocExecutableFileName = "aoc.exe";
        private const string AocExecutableArguments = "-list-board-packages";
        /// <summary>
        /// Environment variable set for the aoc process only when the compiler version is above
        /// 2025.3.
        /// </summary>
        private const string INTELFPGAOCLSDKROOT = "INTELFPGAOCLSDKROOT";

        /// <summary>
        /// Created lazily by Window, so it is null until the host first asks for the window;
        /// Refresh checks for that.
        /// </summary>
        private FPGASettingsControl control;
        /// <summary>
        /// Filled through out arguments by GetBoardPackages on each registry lookup, and reused for
        /// later runs while the cached executable path still exists.
        /// </summary>
        private static int latestCompilerMajorVersion = 0;
        private static int latestCompilerMinorVersion = 0;
        /// <summary>
        /// First aoc.exe found by the search; empty until a search succeeds, and searched for again
        /// if the file no longer exists.
        /// </summary>
        private static string AocExecutableFilePath = "";
        /// <summary>
        /// Matches the signature of SetBoardPackagesTextSafe, so the method can re-invoke itself
        /// through Control.Invoke.
        /// </summary>
        private delegate void SafeCallDelegate(string text);
        /// <summary>
        /// Together with the minor value below, this sets the threshold in RunAoc: the SDK root
        /// variable is set only for versions strictly above 2025.3.
        /// </summary>
        private const int lastCompIndepEnvMajor = 2025;
        private const int lastCompIndepEnvMinor = 3;

        protected override IWin32Window Window
        {
            get
            {
                if (control == null)
                    control = new FPGASettingsControl(this);
                return control;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            // Listing board packages starts a process and can block, so it runs on a thread-pool
            // task; base activation goes on without waiting, and the text arrives later.
            Task.Run(() => Refresh());
            base.OnActivate(e);
        }

        /// <summary>
        /// Runs on the background task and does nothing if the control was never created. An empty
        /// listing is still passed on to the control.
        /// </summary>
        void Refresh()
        {
            string boardPackages = GetBoardPackages();
            if (control == null)
                return;
            if (boardPackages == null)
                return;
            SetBoardPackagesTextSafe(boardPackages);
        }

        /// <summary>
        /// Called from the thread-pool task; when the control belongs to another thread, this
        /// method re-enters itself through Invoke, which blocks until the UI thread has set the
        /// text.
        /// </summary>
        private void SetBoardPackagesTextSafe(string text)
        {
            if (control.InvokeRequired)
            {
                var d = new SafeCallDelegate(SetBoardPackagesTextSafe);
                control.Invoke(d, new object[] { text });
            }
            else
            {
                // Already on the control's thread, so the text is set directly.
                control.SetBoardPackagesText(text);
            }
        }

        /// <summary>
        /// Takes the last suite subkey in name order (the newest suite), follows its
        /// Defaults\DPC++ "SubKey" value to that build's DPC++ key, and returns ProductDir. Any
        /// missing step returns "" with both versions left at 0.
        /// </summary>
        public static string GetLatestProductDirFromReg(out int latestCompilerMajorVersion, out int latestCompilerMinorVersion)
        {
            latestCompilerMajorVersion = 0;
            latestCompilerMinorVersion = 0;
            RegistryKey regKeySuites = CIDRegistry.LocalMachine.OpenSubKey(RegEntries.KEY_SUITES);
            if (regKeySuites == null)
                return "";

            var subKeyNames = regKeySuites.GetSubKeyNames();
            if (subKeyNames.Count() == 0)
                return "";

            // Names are sorted as case-insensitive ordinal text, so "2025.0" sorts after "2024.1",
            // but "9" would also sort after "10".
            string latestSuiteName = subKeyNames.OrderBy(name => name, StringComparer.OrdinalIgnoreCase).Last();
            RegistryKey regKeySuite = regKeySuites.OpenSubKey(latestSuiteName);
            if (regKeySuite == null)
                return "";

            // The SubKey value under Defaults\DPC++ names the build key that this suite treats as
            // its default.
            RegistryKey regKey = regKeySuite.OpenSubKey("Defaults\\DPC++");
            if (regKey == null)
                return "";

            string buildGuid = regKey.GetValue("SubKey") as string;
            if (string.IsNullOrEmpty(buildGuid))
                return "";

            // Opened relative to the suite key, so the full path is <suite>\<build>\DPC++.
            regKey = regKeySuite.OpenSubKey(buildGuid + @"\DPC++");
            if (regKey == null)
                return "";

            string  productDir = regKey.GetValue("ProductDir") as string;
            // These versions are passed back out and decide in RunAoc whether the SDK root
            // variable is set.
            latestCompilerMajorVersion = (int)regKey.GetValue("Major Version");
            latestCompilerMinorVersion = (int)regKey.GetValue("Minor Version");
            return productDir;
        }

        /// <summary>
        /// Returns every aoc.exe under latestDir at any depth, in the order Directory.GetFiles
        /// gives them. Returns an empty array when the directory does not exist, including the
        /// empty path that a failed registry lookup produces.
        /// </summary>
        public static string[] GetAocExecutable(string latestDir)
        {
            var executablePathArray = new string[0];
            if (!Directory.Exists(latestDir))
                return executablePathArray;

            return Directory.GetFiles(latestDir, AocExecutableFileName, SearchOption.AllDirectories);
        }

        /// <summary>
        /// Runs aocPath with no shell and no window, and returns all of its standard output.
        /// Returns an empty string when the file is missing or when starting or reading the process
        /// throws. Standard error is not captured.
        /// </summary>
        public static string RunAoc(string aocPath, string arguments,
                                    int latestCompilerMajorVersion, int latestCompilerMinorVersion)
        {
            string output = "";
            if (!File.Exists(aocPath))
                return @"";

            var si = new ProcessStartInfo()
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                FileName = aocPath,
                Arguments = arguments,
                CreateNoWindow = true
            };

            // Need to setup sdk root variable for aoc.exe to prevent AOCL-Util Error 5078
            // fblparseconfig.py: error: Cannot find sdk_root: C:\Program Files (x86)\Common Files\Intel\Shared Files\fpga\config\fpgaconfig.xml does not exist
            if (latestCompilerMajorVersion > lastCompIndepEnvMajor ||
                                    (latestCompilerMajorVersion == lastCompIndepEnvMajor && latestCompilerMinorVersion > lastCompIndepEnvMinor))
            {
                // Goes two directories up from the executable path, so "C:\x\bin\aoc.exe"
                // gives "C:\x".
                var aocParentDir = Path.GetDirectoryName(Path.GetDirectoryName(aocPath));
                // ProcessStartInfo.Environment starts as a copy of this process's environment, so
                // only this one variable is added or replaced for the child. For example, versions
                // 2025.4 and 2026.0 reach this line, while 2025.3 does not.
                si.Environment[INTELFPGAOCLSDKROOT] = aocParentDir;
            }

            // The using block disposes the Process object once the output has been read.
            using (var process = new Process())
            {
                process.StartInfo = si;
                try
                {
                    process.Start();
                    // Output is read to the end before WaitForExit, so the child cannot stall on a
                    // full output pipe while this thread waits.
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }
                catch
                {
                    process.Kill();
                    // Any exception while starting or reading ends in an empty listing.
                    return "";
                }
            }
            return output;
        }

        /// <summary>
        /// Resolves the aoc path and caches it, then runs it to get the board list. The out
        /// arguments write straight into the static version fields, so the versions always belong
        /// to the cached path. When several aoc.exe files exist, the first one returned by the
        /// search is used.
        /// </summary>
        public static string GetBoardPackages()
        {
            if (string.IsNullOrEmpty(AocExecutableFilePath) || !File.Exists(AocExecutableFilePath))
            {
                string[] aocpath = GetAocExecutable(GetLatestProductDirFromReg(out latestCompilerMajorVersion, out latestCompilerMinorVersion));
                // When no executable is found, the cache stays empty, so the next call searches
                // again.
                if (aocpath != null && aocpath.Count() == 0)
                    return "";
                AocExecutableFilePath = aocpath[0];
            }

            return RunAoc(AocExecutableFilePath, AocExecutableArguments, latestCompilerMajorVersion, latestCompilerMinorVersion);
        }
    }


    /// <summary>
    /// Registers an option page under a named root and category, with its own resource ids and sort
    /// order; AllowMultiple lets one package carry several of these attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [ComVisible(false)]
    public sealed class ProvideIntelOptionPageAttribute : ProvideOptionDialogPageAttribute
    {
        string _rootName;
        string _categoryName;
        string _pageName;
        short _rootResourceId;
        short _categoryResourceId;
        short _sort;
        bool _supportsAutomation;
        bool _noShowAllView = false;
        bool _supportsProfiles = false;
        ProfileMigrationType _migrationType = ProfileMigrationType.None;

        /// <summary>
        /// The page-name resource id goes to the base class as "#&lt;id&gt;", so 114 becomes
        /// "#114", and CreateSubKey later reads it back through PageNameResourceId. The three names
        /// must not be null, but CategoryName may be empty.
        /// </summary>
        public ProvideIntelOptionPageAttribute(Type pageType, string rootName, string categoryName, string pageName, short rootResourceId, short categoryResourceId, short pageNameResourceId, bool supportsAutomation, short sort)
            : base(pageType, "#" + pageNameResourceId.ToString(CultureInfo.InvariantCulture))
        {
            if (rootName == null)
            {
                throw new ArgumentNullException("rootName");
            }
            if (categoryName == null)
            {
                throw new ArgumentNullException("categoryName");
            }
            if (pageName == null)
            {
                throw new ArgumentNullException("pageName");
            }
            _rootName = rootName;
            _categoryName = categoryName;
            _pageName = pageName;
            _rootResourceId = rootResourceId;
            _categoryResourceId = categoryResourceId;
            _supportsAutomation = supportsAutomation;
            _sort = sort;
        }

        public bool NoShowAllView { get { return _noShowAllView; } set { _noShowAllView = value; } }

        /// <summary>
        /// Each instance is its own TypeId, so several of these attributes on one class stay
        /// distinct instead of being merged into one.
        /// </summary>
        public override Object TypeId { get { return this; } }

        public string RootName { get { return _rootName; } }
        public string CategoryName { get { return _categoryName; } }

        public short RootResourceId { get { return _rootResourceId; } }
        public short CategoryResourceId { get { return _categoryResourceId; } }
        public short Sort { get { return _sort; } }

        public string PageName { get { return _pageName; } }

        public bool SupportsAutomation { get { return _supportsAutomation; } }

        public bool SupportsProfiles { get { return _supportsProfiles; } set { _supportsProfiles = value; } }

        public ProfileMigrationType ProfileMigrationType { get { return _migrationType; } set { _migrationType = value; } }

        /// <summary>
        /// For example, root "R" gives ToolsOptionsPages\R.
        /// </summary>
        private string ToolsOptionsPagesRegKey
        {
            get { return string.Format(CultureInfo.CurrentCulture, "ToolsOptionsPages\\{0}", RootName); }
        }

        /// <summary>
        /// With an empty category, automation data goes directly under AutomationProperties.
        /// </summary>
        private string AutomationCategoryRegKey
        {
            get
            {
                if (string.IsNullOrEmpty(CategoryName))
                {
                    return "AutomationProperties";
                }
                return string.Format(CultureInfo.CurrentCulture, "AutomationProperties\\{0}", CategoryName);
            }
        }

        /// <summary>
        /// For example, category "DPC++" and page "Compilers" give
        /// AutomationProperties\DPC++\Compilers.
        /// </summary>
        private string AutomationRegKey
        {
            get { return string.Format(CultureInfo.CurrentCulture, "{0}\\{1}", AutomationCategoryRegKey, PageName); }
        }


        /// <summary>
        /// Called to register this attribute with the given context.  The context
        /// contains the location where the registration information should be placed.
        /// It also contains other information such as the type being registered and path information.
        /// </summary>
        public override void Register(RegistrationAttribute.RegistrationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            using (RegistrationAttribute.Key childKey = context.CreateKey(ToolsOptionsPagesRegKey))
            {
                // A root id of -1 leaves the root key's default and Package values unset.
                if (RootResourceId != -1)
                {
                    childKey.SetValue(string.Empty, string.Format(CultureInfo.CurrentCulture, "#{0}", RootResourceId));
                    childKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));
                }

                // Without a category, the page key sits directly under the root and may carry its
                // own Sort. With a category, Sort goes on the category key and the page key gets
                // none.
                if (string.IsNullOrEmpty(CategoryName))
                {
                    CreateSubKey(context, childKey, false);
                }
                else
                {
                    using (RegistrationAttribute.Key childKey2 = childKey.CreateSubkey(CategoryName))
                    {
                        childKey2.SetValue(string.Empty, string.Format(CultureInfo.CurrentCulture, "#{0}", CategoryResourceId));
                        childKey2.SetValue("Package", context.ComponentType.GUID.ToString("B"));
                        if (Sort > 0)
                        {
                            childKey2.SetValue("Sort", Sort);
                        }
                        CreateSubKey(context, childKey2, true);
                    }
                }
            }

            // Name is written as Category.Page, for example "DPC++.Compilers". The profile values
            // are added only when SupportsProfiles was set after construction.
            if (SupportsAutomation)
            {
                using (RegistrationAttribute.Key childKey2 = context.CreateKey(AutomationRegKey))
                {
                    childKey2.SetValue("Name", string.Format(CultureInfo.CurrentCulture, "{0}.{1}", CategoryName, PageName));
                    childKey2.SetValue("Package", context.ComponentType.GUID.ToString("B"));

                    if (SupportsProfiles)
                    {
                        childKey2.SetValue("ProfileSave", 1);
                        childKey2.SetValue("VSSettingsMigration", (int)ProfileMigrationType);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the page key under toolsOptionsKey: the name resource id, the package and page
        /// type GUIDs in braced form, and the optional NoShowAllView and Sort values. noSort stops
        /// Sort from being written a second time when the category key already holds it.
        /// </summary>
        private void CreateSubKey(RegistrationAttribute.RegistrationContext context, RegistrationAttribute.Key toolsOptionsKey, bool noSort)
        {
            using (RegistrationAttribute.Key childKey = toolsOptionsKey.CreateSubkey(PageName))
            {
                childKey.SetValue(string.Empty, PageNameResourceId);    // Resource Id for the name of this sub-page
                childKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));
                childKey.SetValue("Page", PageType.GUID.ToString("B"));

                if (NoShowAllView)
                {
                    childKey.SetValue("NoShowAllView", 1);
                }

                if (!noSort && Sort > 0)
                {
                    childKey.SetValue("Sort", Sort);
                }
            }
        }

        public override void Unregister(RegistrationAttribute.RegistrationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Removes the whole root tree under ToolsOptionsPages; the automation category key is
            // removed only if nothing else is left under it.
            context.RemoveKey(ToolsOptionsPagesRegKey);

            if (SupportsAutomation)
            {
                context.RemoveKey(AutomationRegKey);
                context.RemoveKeyIfEmpty(AutomationCategoryRegKey);
            }
        }
    }
}
