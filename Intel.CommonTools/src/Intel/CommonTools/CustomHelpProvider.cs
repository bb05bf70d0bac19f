/*
 * Answers F1 help requests in Visual Studio by looking keywords up in product documentation index
 * files and launching the matching page; other requests go to the built-in help provider fetched
 * from the service provider at construction. A static list of installed products is built once
 * from several registry branches, sorted, and kept for the life of the process. DisplayTopic,
 * IsDocumentationInstalled and ShouldShowIntelHelpMenu each call ScanInstalledProducts before
 * reading that list. Each product maps documentation component IDs to index files; DisplayTopic
 * narrows the IDs by language, loads each index as XML, searches it with XPath, and opens the
 * target with the program the shell associates with it. When nothing is found for a product
 * keyword, a notification dialog or message box replaces the built-in help.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Intel.Cpp.Ide.Common;
using Intel.Misc.Utilities;
using Microsoft;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace Intel.CommonTools
{
    // this class implements the default help F1 action
    [Guid("7FDF0E66-1E32-4734-8BA0-758BD1A2B385")]
    public class CustomHelpProvider : IVsHelpProvider
    {
        /// <summary>
        /// Built-in help provider; each request this class does not handle is passed to it with the
        /// original keywords and attributes.
        /// </summary>
        private IVsHelpProvider msHelpProvider;
        /// <summary>
        /// CLSID used in the constructor to request the built-in provider from the service
        /// provider.
        /// </summary>
        private const string guidMSHelpProvider = "C99BDC23-FF29-46bf-9658-ADD634CCAED8";

        /// <summary>
        /// Process-wide cache; null means no scan has run yet, and once built it is never
        /// rescanned, so products installed later are not seen by this process.
        /// </summary>
        private static List<InstalledProduct> installedProducts = null;

        /// <summary>
        /// Registry roots opened through CIDRegistry.LocalMachine whose product and version subkeys
        /// are scanned; products under the second root are flagged as 1A.
        /// </summary>
        private const string cnlProductSubKey = "Software\\Intel\\Products";
        private const string oneAPIProductSubKey = "Software\\Intel\\1AProducts";
        private static string strSamplesFile = "https://samples.example/en-us/product-code-samples";
        /// <summary>
        /// Keywords that DisplayTopic treats as getting-started topics: they select their own list
        /// of component IDs and, when no index matches, lead to a message box instead of the
        /// notification dialog.
        /// </summary>
        private static readonly List<string> _startingGuideKeywords = new List<string>
        {
            "intel.cpp.compiler_get_start",
            "intel.for.compiler_get_start",
            "intel.common.mkl_get_start",
            "intel.cpp.ipp_get_start",
            "intel.cpp.ipp_crypto_get_start",
            "intel.cpp.tbb_get_start",
            "intel.cpp.daal_get_start",
            "intel.psxe_get_start_comp",
            "intel.psxe_get_start_prof",
            "intel.psxe_get_start_clus"
        };

        private readonly GeneralPage _generalPage;

        /// <summary>
        /// Win32 call that writes the executable associated with a file into lpResult; a return
        /// value above 32 means success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr FindExecutableW([MarshalAs(UnmanagedType.LPWStr)] string lpFile,
            [MarshalAs(UnmanagedType.LPWStr)] string lpDirectory,
            StringBuilder lpResult);

        /// <summary>
        /// Must run on the UI thread; Assumes.Present throws if the built-in provider service is
        /// unavailable, so construction fails instead of leaving a null provider.
        /// </summary>
        public CustomHelpProvider(System.IServiceProvider site, GeneralPage generalPageOptions)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            Type tyVSProvider = Type.GetTypeFromCLSID(new Guid(guidMSHelpProvider));

            msHelpProvider = (IVsHelpProvider)site.GetService(tyVSProvider);
            Assumes.Present(msHelpProvider);

            _generalPage = generalPageOptions;
        }

        /// <summary>
        /// Returns true when any scanned product has index files under the given component ID; the
        /// backward loop does not change the result, only the order of checks.
        /// </summary>
        public static bool IsDocumentationInstalled(string component)
        {
            ScanInstalledProducts();

            if (installedProducts.Count > 0)
            {
                for (int i = installedProducts.Count - 1; i >= 0; i--)
                {
                    if (installedProducts[i].InterchangeFiles.ContainsKey(component))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks product, then version subkeys of both roots, passing each version to
        /// ExtractProduct, then adds standalone products and sorts. The cache is assigned before
        /// scanning starts, so any later call returns at once.
        /// </summary>
        private static void ScanInstalledProducts()
        {
            if (installedProducts != null)
            {
                return;
            }
            installedProducts = new List<InstalledProduct>();

            string[] keys = { cnlProductSubKey, oneAPIProductSubKey };
            foreach (string key in keys)
            {
                RegistryKey intelProductKey = CIDRegistry.LocalMachine.OpenSubKey(key, false);
                if (intelProductKey != null)
                {
                    // Only the second root ends with this text, so only its products are flagged
                    // as 1A.
                    bool is1AProduct = key.EndsWith("1AProducts");
                    foreach (string sProductKey in intelProductKey.GetSubKeyNames())
                    {
                        RegistryKey productKey = intelProductKey.OpenSubKey(sProductKey, false);
                        if (productKey != null)
                        {
                            foreach (string sVersionKey in productKey.GetSubKeyNames())
                            {
                                RegistryKey versionKey = productKey.OpenSubKey(sVersionKey, false);
                                // versionKey can be null here; ExtractProduct returns early in
                                // that case.
                                ExtractProduct(versionKey, is1AProduct, sProductKey);
                            }
                        }
                    }
                }
            }

            ScanInstalledProductsFromRegKey();
            // Lookups walk the list from the end, so entries that ProductComparer places last are
            // tried first.
            installedProducts.Sort(new ProductComparer());
        }

        // The next two methods are here to add support for standalone products which 
        // do not write to the the "Products" registry key.
        private static void ScanInstalledProductsFromRegKey()
        {
            // scan for standalone products
            string standalonesKeyName = "Software\\Intel\\Compilers";
            RegistryKey key = CIDRegistry.LocalMachine.OpenSubKey(standalonesKeyName, false);
            if (key != null)
            {
                foreach (string sSubKeyName in key.GetSubKeyNames())
                {
                    // Only subkeys ending in "Fortran" are taken; those ending in "1AFortran" are
                    // flagged 1A, and every version gets the compiler_f doc folder.
                    if (sSubKeyName.EndsWith("Fortran"))
                    {
                        bool is1AProduct = sSubKeyName.EndsWith("1AFortran");
                        RegistryKey productKey = key.OpenSubKey(sSubKeyName, false);
                        if (productKey != null)
                        {
                            foreach (string sVersionKey in productKey.GetSubKeyNames())
                            {
                                RegistryKey versionKey = productKey.OpenSubKey(sVersionKey, false);
                                ExtractProduct(versionKey, is1AProduct, sSubKeyName, @"compiler_f");
                            }
                        }
                    }
                }
            }

            // scan for suites, this is how the C++ Compiler comes over in Composer (non-1A)
            string standalones1AKeyName = "Software\\Intel\\1ASuites";
            // Under the suites root, each suite and version is searched for component subkeys
            // ending in "C++"; these are always flagged 1A and given the compiler_c doc folder.
            key = CIDRegistry.LocalMachine.OpenSubKey(standalones1AKeyName, false);
            if (key != null)
            {
                foreach (string sSubKeyName in key.GetSubKeyNames())
                {
                    RegistryKey productKey = key.OpenSubKey(sSubKeyName, false);
                    if (productKey != null)
                    {
                        foreach (string sVersionKey in productKey.GetSubKeyNames())
                        {
                            RegistryKey versionKey = productKey.OpenSubKey(sVersionKey, false);
                            if (versionKey != null)
                            {
                                foreach (string sComponentName in versionKey.GetSubKeyNames())
                                {
                                    if (sComponentName.EndsWith("C++"))
                                    {
                                        ExtractProduct(versionKey.OpenSubKey(sComponentName, false), true, sComponentName, @"compiler_c");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one version key into an InstalledProduct and appends it to the cache. Any
        /// exception, such as a path value that is not a string, drops this version silently.
        /// </summary>
        private static void ExtractProduct(RegistryKey productKey, bool is1AProduct, string productKeyName, string docFolder = null)
        {
            if (productKey == null)
            {
                return;
            }
            try
            {
                string sProductDir = (string)productKey.GetValue("ProductDir");
                string sDocDir = (string)productKey.GetValue("DocumentationDir");
                string sSampleDir = (string)productKey.GetValue("SamplesDir");
                int nMajorVersion = 0;
                int nMinorVersion = 0;
                int nPackageNumber = 0;
                try
                {
                    // A missing value comes back as null and the cast throws, which sends control
                    // to the older value names; if those also fail, numbers already read are kept
                    // and the rest stay 0.
                    nMajorVersion = (int)productKey.GetValue("MajorVersion");
                    nMinorVersion = (int)productKey.GetValue("MinorVersion");
                    nPackageNumber = (int)productKey.GetValue("PackageNumber");
                }
                catch
                {
                    try
                    {
                        // fallback to old keys
                        nMajorVersion = (int)productKey.GetValue("Major Version");
                        nMinorVersion = (int)productKey.GetValue("Minor Version");
                        nPackageNumber = (int)productKey.GetValue("Revision");
                    }
                    catch
                    {
                        // skip if version keys are not found
                    }
                }

                // For standalones, the path built is
                // ProductDir\share\documentation\en\<docFolder>. It replaces DocumentationDir only
                // when that directory exists, and the index files in it belong to <docFolder>.
                string sDocComponent = string.Empty;
                if (docFolder != null && sProductDir != null)
                {
                    string docPath = Path.Combine(sProductDir, "share", "documentation", "en", docFolder);
                    if (Directory.Exists(docPath))
                    {
                        sDocDir = docPath;
                        sDocComponent = docFolder;
                    }
                }

                // A missing or empty directory, or the literal text "null", means the version has
                // no documentation, so it is left out of the cache entirely.
                if (String.IsNullOrEmpty(sDocDir) || sDocDir.Equals("null"))
                {
                    return;
                }
                InstalledProduct installedProduct = new InstalledProduct(
                    productKeyName, nMajorVersion, nMinorVersion, nPackageNumber,
                    sProductDir, sDocDir, sSampleDir, sDocComponent)
                {
                    Is1AProduct = is1AProduct
                };

                installedProducts.Add(installedProduct);
            }
            catch (Exception)
            {
                //skip this version
            }
        }

        /// <summary>
        /// Returns the text after the third colon when the input starts with three colon-free
        /// segments; for example "a:b:c:intel.cpp.x" gives "intel.cpp.x". Any other input is
        /// returned unchanged. The regex is built on each call.
        /// </summary>
        private static string ExtractKeyword(string input)
        {
            Regex regex = new Regex("^([^:]+):([^:]+):([^:]+):(?<keyword>(.+))$");
            Match match = regex.Match(input);
            if (match.Success)
            {
                Group keywordGroup = match.Groups["keyword"];
                if (keywordGroup != null)
                {
                    return keywordGroup.Value;
                }
            }
            return input;
        }

        /// <summary>
        /// Returns an HRESULT. Keywords must have at least one element, and a first element that is
        /// not a string ends the call with E_FAIL.
        /// </summary>
        public int DisplayTopic(Array Keywords, Array Attributes)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // because Composer RT will have the Keywords array be the same, but appended with "_CPP",
            // pass this off to the default F1 help response
            if (Keywords.Length == 2)
            {
                string keyword0 = Keywords.GetValue(0) as string;
                string keyword1 = Keywords.GetValue(1) as string;
                if ((keyword0 + "_CPP").Equals(keyword1))
                {
                    return msHelpProvider.DisplayTopic(Keywords, Attributes);
                }
            }

            string rawKeyword = Keywords.GetValue(0) as string;
            if (null == rawKeyword)
                return VSConstants.E_FAIL;

            // extract keyword
            string keyword = ExtractKeyword(rawKeyword);

            // Product keywords select internal index entries, the wide component list and the
            // notification dialog when nothing matches.
            bool isCppKeyword = keyword.StartsWith("intel.", StringComparison.OrdinalIgnoreCase) || keyword.Contains("Intel_Composer_XE"); // Intel.Composer.XE.0092.ProdId.1033: Reference Manual.C Preprocessor Directives.Predefined Macros
            bool isStartingGuideTopic = _startingGuideKeywords.Contains(keyword);
            bool isFortranOptKeyword = false;
            bool isOptRepKeyword = keyword.StartsWith("intel.optreport.cpp.", StringComparison.OrdinalIgnoreCase);

            // isFortranOptKeyword becomes true whenever the C++ report prefix is absent, but it
            // matters only when the Fortran prefix then matches.
            if (!isOptRepKeyword)
            {
                isOptRepKeyword = keyword.StartsWith("intel.optreport.for.", StringComparison.OrdinalIgnoreCase);
                isFortranOptKeyword = true;
            }

            // Both report prefixes are 20 characters long, so the Substring works for either;
            // "intel.optreport.for.15300" yields "15300" and the f variant of the page.
            if (isOptRepKeyword)
            {
                // Extract the OptReports message ID                   
                string sMsgID = keyword.Substring("intel.optreport.cpp.".Length);
                // Open the url for the message
                String sSearchUrl = String.Format("http://docs.example/en-us/articles/{0}diag{1}",
                        isFortranOptKeyword ? "f" : "c", sMsgID);
                // Process.Start hands the URL to the shell's default handler; exceptions from it
                // are not caught here.
                Process.Start(sSearchUrl);
                return VSConstants.S_OK;
            }

            // Check for fortran attributes
            bool isCppAttribute = false;
            bool isFortranAtribute = false;
            // Each DevLang attribute resets both flags, so the last DevLang entry decides the
            // language; other attributes are ignored.
            if (Attributes != null)
            {
                foreach (string attribute in Attributes)
                {
                    if (attribute.StartsWith("DevLang=", StringComparison.OrdinalIgnoreCase))
                    {
                        string devLang = attribute.Substring("DevLang=".Length);
                        isFortranAtribute = devLang.Equals("intelfortran", StringComparison.OrdinalIgnoreCase);
                        isCppAttribute = devLang.Equals("C++", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }

            // Non Intel keyword
            if (!isCppKeyword && !isFortranAtribute && !isCppAttribute)
            {
                // With no product keyword and no C++ or Fortran DevLang, the built-in provider
                // handles the request.
                return msHelpProvider.DisplayTopic(Keywords, Attributes);
            }
            else if (!isCppKeyword && isCppAttribute && Keywords.Length > 1)
            {
                // Keywords may be e.g. "C++_Bundle", "_Toplevel_Bundle", "OpenCL", "SYCL", "OpenMP", "Processor_Dispatch",
                // "Cilk_Plusl", "Cilk_Plus_for", "Literal", "restrict", "_Comprehensive_Bundle".
                // "Literal" happens if you select the text and hit F1.
                // Choose the keyword that's most likely to matter.
                // Hopefully we won't need to rebuild Composer to touch this again.

                string bestKeyword = rawKeyword;
                // Picks the shortest keyword, the earliest on ties; from "C++_Bundle" and
                // "restrict" the latter wins (8 characters against 10). The choice is then
                // stripped by ExtractKeyword.
                foreach (string ck in Keywords)
                {
                    if (ck.Length < bestKeyword.Length)
                    {
                        bestKeyword = ck;
                    }
                }
                keyword = ExtractKeyword(bestKeyword);
            }

            ScanInstalledProducts();  // no-op unless the list is null, so cheap.
            // Without any documented product there is nothing to search, so the built-in provider
            // answers.
            if (installedProducts.Count == 0)
            {
                return msHelpProvider.DisplayTopic(Keywords, Attributes);
            }

            // Speed up lookup by limiting the scope based on the language
            string[] supportedDocsIDs = new string[] { };
            // Starting-guide topics are checked first, so they use their own list even though
            // their keywords also count as product keywords; a C++ DevLang without a product
            // keyword uses the last list.
            if (isStartingGuideTopic)
            {
                supportedDocsIDs = new string[] { "compiler_c", "compiler_f", "mkl", "ipp", "ipp_crypto",
                    "tbb", "daal", "psxe_comp", "psxe_prof", "psxe_clus"};
            }
            else if (isCppKeyword)
            {
                supportedDocsIDs = new string[] { "compiler_f", "compiler_c", "compiler_c_inde", "compiler_c_iss",
                    "mkl", "mkl_c", "mkl_f", "ipp", "ipp_crypto", "tbb", "daal", "" };
            }
            else if (isFortranAtribute)
            {
                supportedDocsIDs = new string[] { "compiler_f", "mkl", "mkl_f", "" };
            }
            else
            {
                supportedDocsIDs = new string[] { "compiler_c", "compiler_c_inde", "compiler_c_iss",
                    "mkl", "mkl_c", "ipp", "ipp_crypto", "tbb", "daal" };
            }

            // Products and their component IDs are searched from the end of the list; the first
            // index entry whose file association resolves ends the search with S_OK.
            for (int i = installedProducts.Count - 1; i >= 0; i--)
            {
                InstalledProduct product = installedProducts[i];
                if (product != null)
                {
                    foreach (string id in supportedDocsIDs)
                    {
                        if (product.InterchangeFiles.ContainsKey(id))
                        {
                            foreach (InterchangeFile ixf in product.InterchangeFiles[id])
                            {
                                string ixfFile = ixf.FileName;
                                // Missing index files and files that fail to parse as XML are
                                // skipped rather than failing the request.
                                if (File.Exists(ixfFile))
                                {
                                    XmlDocument doc = new XmlDocument();
                                    try
                                    {
                                        doc.Load(ixfFile);
                                    }
                                    catch (Exception)
                                    {
                                        continue;
                                    }

                                    XmlNode node = doc.DocumentElement;

                                    if (node != null)
                                    {
                                        // Search index attribute for the topic keyword
                                        string endNodeName = (isCppKeyword ? "in" : "ex") + "ternal/keyword";
                                        // translate upper-cases the term attribute and the keyword
                                        // is upper-cased in C#, making the match case-insensitive;
                                        // product keywords look under internal/keyword, others
                                        // under external/keyword.
                                        string xpaths = endNodeName + "[translate(@term,'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')='" + keyword.ToUpper() + "']";
                                        XmlNode endNode = node.SelectSingleNode(xpaths);
                                        if (endNode != null)
                                        {
                                            // index="true" indicates that the target must be displayed in a new browser window
                                            // index="false" indicates that the target must be displayed in the Document Viewer window

                                            bool isNewWindow = true;
                                            // Without an index attribute the entry opens through
                                            // index.htm in a new window.
                                            XmlAttribute indexAttr = (XmlAttribute)endNode.Attributes.GetNamedItem("index");
                                            if (indexAttr != null)
                                            {
                                                isNewWindow = Convert.ToBoolean(indexAttr.Value);
                                            }

                                            XmlAttribute targetAttr = (XmlAttribute)endNode.Attributes.GetNamedItem("target");
                                            if (targetAttr != null)
                                            {
                                                string targetPath = targetAttr.Value;
                                                FileInfo ixfInfo = new FileInfo(ixfFile);
                                                string endPoint = isNewWindow ? Path.Combine(ixfInfo.DirectoryName, "index.htm") :
                                                    Path.Combine(ixfInfo.DirectoryName, targetPath);
                                                StringBuilder outBuff = new StringBuilder(1024);
                                                IntPtr res = FindExecutableW(endPoint, string.Empty, outBuff);

                                                // When the association lookup fails, this entry is
                                                // skipped and the search moves on to the next index
                                                // file.
                                                if (res.ToInt32() > 32)
                                                {
                                                    string sExec = outBuff.ToString();

                                                    // special treatment for .chm files
                                                    if (sExec.Contains("LaunchWinApp") & isNewWindow)
                                                    {
                                                        // When the associated program is LaunchWinApp and a
                                                        // new window was requested, the target file itself
                                                        // is opened instead of index.htm.
                                                        endPoint = Path.Combine(ixfInfo.DirectoryName, targetPath);
                                                        isNewWindow = false; // will be opened in existent window
                                                    }

                                                    Uri link = new Uri(endPoint);
                                                    string sParam = "\"" + link + (isNewWindow ? "#" + targetPath : "") + "\"";
                                                    Process.Start(sExec, sParam);
                                                    return VSConstants.S_OK;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Nothing matched: product keywords and Fortran DevLang get the notification dialog,
            // or a message box with E_FAIL for starting-guide topics; a C++ DevLang alone falls
            // through to the built-in provider.
            if (isCppKeyword || isFortranAtribute)
            {
                if (!isStartingGuideTopic)
                {
                    return ShowNoF1HelpNotificationDialog(keyword);
                }
                else
                {
                    Messages.ShowExclamationMessage(String.Format(Resources.HelpNotFoundMessage, keyword),
                    Resources.HelpNotFoundHeader);
                    return VSConstants.E_FAIL;
                }
            }

            return msHelpProvider.DisplayTopic(Keywords, Attributes);

        }

        /// <summary>
        /// User Click handler for F1 when Intel doc is not present in the system
        /// </summary>
        /// <param name="keyword">F1 keyword being handled</param>
        /// <returns></returns>
        public int ShowNoF1HelpNotificationDialog(string keyword)
        {
            // The dialog is shown only when its ShowF1Dialog is true; S_OK is returned either way,
            // so DisplayTopic does not fall back to built-in help.
            NoF1HelpNotificationDialog f1NotificationDialog = new NoF1HelpNotificationDialog(_generalPage, keyword);
            if (f1NotificationDialog.ShowF1Dialog)
            {
                f1NotificationDialog.ShowModal();
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Opens the samples string through the shell; every exception is swallowed, so a failure
        /// shows nothing to the user.
        /// </summary>
        public static void ShowSamplesDoc()
        {
            try
            {
                Process.Start(strSamplesFile);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                int nErrCode = ex.ErrorCode;
            }
            catch (Exception)
            {
                // should never happen
            }
        }

        public static bool SamplesInstalled()
        {
            // Only checks that the samples string is non-blank; nothing on disk is examined.
            return !String.IsNullOrWhiteSpace(strSamplesFile);
        }

        /// <summary>
        /// True when at least one scanned product is not 1A and has at least one interchange entry,
        /// so installations with only 1A products hide the menu.
        /// </summary>
        public static bool ShouldShowIntelHelpMenu()
        {
            ScanInstalledProducts();
            if (installedProducts == null || installedProducts.Count == 0)
            {
                return false;
            }
            return installedProducts.Any(prod => !prod.Is1AProduct && prod.InterchangeFiles.Count > 0);
        }
    }

    /// <summary>
    /// Pairs an index file path with the doc component ID it belongs to; DisplayTopic loads and
    /// searches the file named by FileName.
    /// </summary>
    class InterchangeFile
    {
        public string FileName { get; internal set; }
        public string Component { get; internal set; }

        public InterchangeFile(string fileName, string component)
        {
            this.FileName = fileName;
            this.Component = component;
        }

    }

}
