/*
 * Saves and loads the current provider's settings in an XML file beside the startup project. The
 * file holds one CommonSettings object with separate sections for code coverage, PGO and hardware
 * PGO. SaveToStorage fills only the section that matches the provider's exact type and rewrites
 * the whole file. The other sections therefore survive only if LoadFromStorage ran first on the
 * same Storage and read them into commonSettings. LoadFromStorage copies the matching section back
 * into the provider and leaves the provider unchanged when the file or that section is missing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    internal class Storage
    {
        DataProvider provider;
        /// <summary>
        /// Starts empty. LoadFromStorage replaces it with the file contents, and SaveToStorage
        /// writes it out whole.
        /// </summary>
        CommonSettings commonSettings;
        private Storage() { }

        public Storage(IDataProvider provider)
        {
            commonSettings = new CommonSettings();
            this.provider = provider as DataProvider;
        }

        internal static string SettingsFileName
        {
            get
            {
                // The project path is read on the main thread, so the getter switches to it and
                // blocks until it is done. Only the last extension changes: C:\src\App\App.vcxproj
                // gives C:\src\App\App.common.settings.
                return ThreadHelper.JoinableTaskFactory.Run(async () =>
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    return Path.ChangeExtension(DataProvider.StartupProject.Project.FullName, ".common.settings");
                });
            }
        }

        public static bool SettingFileExists
        {
            get
            {
                // The file name is recomputed from the startup project on every call.
                return File.Exists(SettingsFileName);
            }
        }

        public void SaveToStorage()
        {
            XmlSerializer ser = new XmlSerializer(typeof(CommonSettings));

            // Types are compared exactly, so a subclass of one of these providers matches no
            // branch, and the file is written with no section changed.
            if (provider.GetType() == typeof(CodeCoverageProvider))
            {
                var codeProvider = provider as CodeCoverageProvider;
                var ccov = new CodeCoverageSettings();
                ccov.ViewModel = provider.ViewModel;
                ccov.InstrumentThreadSafe = codeProvider.InstrumentThreadSafe;
                ccov.Dictionary = codeProvider.PropertiesMap;
                commonSettings.CCov = ccov;
            }
            else if (provider.GetType() == typeof(PGOProvider))
            {
                var pgoProvider = provider as PGOProvider;
                var pgo = new PGOSettings();
                pgo.InstrumentDataLayout = pgoProvider.InstrumentDataLayout;
                pgo.InstrumentFuncOrder = pgoProvider.InstrumentFuncOrder;
                pgo.InstrumentThreadSafe = pgoProvider.InstrumentThreadSafe;
                pgo.SelectedInstrumentOption = pgoProvider.SelectedPGOMethod;
                pgo.ViewModel = provider.ViewModel;
                commonSettings.Pgo = pgo;
            }
            else if (provider.GetType() == typeof(HWPGOProvider))
            {
                var hwpgoProvider = provider as HWPGOProvider;
                var hwpgo = new HWPGOSettings();
                hwpgo.SelectedInstrumentOption = hwpgoProvider.SelectedPGOMethod;
                hwpgo.SelectedHWProfileType = hwpgoProvider.SelectedHWProfileType;
                hwpgo.ViewModel = provider.ViewModel;
                commonSettings.HWPgo = hwpgo;
            }

            // FileMode.Create truncates an existing file, so its previous contents are replaced
            // entirely.
            using (FileStream fs = new FileStream(SettingsFileName, FileMode.Create))
            {
                ser.Serialize(fs, commonSettings);
            }
        }

        public void LoadFromStorage()
        {
            // Only a missing file counts as having no saved settings; other I/O or XML errors
            // reach the caller.
            try
            {
                using (FileStream fs = new FileStream(SettingsFileName, FileMode.Open))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(CommonSettings));
                    commonSettings = (CommonSettings)ser.Deserialize(fs);
                    // A section is applied only when the file contains it. Within a section, the
                    // view model is replaced only when one was saved, while the other values are
                    // copied as read. A missing Dictionary element therefore sets PropertiesMap to
                    // null.
                    if (provider.GetType() == typeof(CodeCoverageProvider) && commonSettings.CCov != null)
                    {
                        var codeProvider = provider as CodeCoverageProvider;
                        if (commonSettings.CCov.ViewModel != null)
                        {
                            provider.ViewModel = commonSettings.CCov.ViewModel;
                        }
                        codeProvider.InstrumentThreadSafe = commonSettings.CCov.InstrumentThreadSafe;
                        codeProvider.PropertiesMap = commonSettings.CCov.Dictionary;
                    }
                    else if (provider.GetType() == typeof(PGOProvider) && commonSettings.Pgo != null)
                    {
                        var pgoProvider = provider as PGOProvider;
                        pgoProvider.InstrumentDataLayout = commonSettings.Pgo.InstrumentDataLayout;
                        pgoProvider.InstrumentFuncOrder = commonSettings.Pgo.InstrumentFuncOrder;
                        pgoProvider.InstrumentThreadSafe = commonSettings.Pgo.InstrumentThreadSafe;
                        pgoProvider.SelectedPGOMethod = commonSettings.Pgo.SelectedInstrumentOption;
                        if (commonSettings.Pgo.ViewModel != null)
                        {
                            provider.ViewModel = commonSettings.Pgo.ViewModel;
                        }
                    }
                    else if (provider.GetType() == typeof(HWPGOProvider) && commonSettings.HWPgo != null)
                    {
                        var hwpgoProvider = provider as HWPGOProvider;
                        hwpgoProvider.SelectedPGOMethod = commonSettings.HWPgo.SelectedInstrumentOption;
                        hwpgoProvider.SelectedHWProfileType = commonSettings.HWPgo.SelectedHWProfileType;
                        if (commonSettings.HWPgo.ViewModel != null)
                        {
                            provider.ViewModel = commonSettings.HWPgo.ViewModel;
                        }
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The root and element names here are the XML names in the file, so changing them stops
    /// existing files from loading into the matching section.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CommonSettings", IsNullable = false)]
    public class CommonSettings
    {
        /// <summary>CodeCoverage settings.</summary>
        [System.Xml.Serialization.XmlElementAttribute("CodeCoverage")]
        public CodeCoverageSettings CCov { get; set; }

        /// <summary>PGO settings.</summary>
        [System.Xml.Serialization.XmlElementAttribute("PGO")]
        public PGOSettings Pgo { get; set; }

        /// <summary>HWPGO settings.</summary>
        [System.Xml.Serialization.XmlElementAttribute("HWPGO")]
        public HWPGOSettings HWPgo { get; set; }
    }

    /// <summary>
    /// Holds the fields every section shares. SaveToStorage sets InstrumentThreadSafe for the code
    /// coverage and PGO sections but not for hardware PGO.
    /// </summary>
    public class DataSettings
    {
        public DataViewModel ViewModel { get; set; }
        public bool InstrumentThreadSafe { get; set; }
    }

    public class CodeCoverageSettings : DataSettings
    {
        /// <summary>
        /// Holds the code coverage provider's PropertiesMap, which is saved and restored as a
        /// whole.
        /// </summary>
        public Intel.Misc.Utilities.SerializableDictionary<string, object> Dictionary { get; set; }
    }

    public class PGOSettings : DataSettings
    {
        public bool InstrumentFuncOrder { get; set; }
        public bool InstrumentDataLayout { get; set; }
        public PGOMethod SelectedInstrumentOption { get; set; }
    }

    public class HWPGOSettings : DataSettings
    {
        public PGOMethod SelectedInstrumentOption { get; set; }
        public HWProfileType SelectedHWProfileType { get; set; }
    }
}
