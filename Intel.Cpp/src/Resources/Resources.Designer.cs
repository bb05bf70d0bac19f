namespace Intel.Cpp.Resources {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Intel.Cpp.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No valid Intel C++ compiler is installed for the configuration {0}: the platform {1} has no Intel platform toolset..
        /// </summary>
        internal static string IDS_CMPLR_NOT_INST {
            get {
                return ResourceManager.GetString("IDS_CMPLR_NOT_INST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Use Intel C++.
        /// </summary>
        internal static string IDS_CMPL_CONVERSION_TO_INTEL_TITLE {
            get {
                return ResourceManager.GetString("IDS_CMPL_CONVERSION_TO_INTEL_TITLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Use Visual C++.
        /// </summary>
        internal static string IDS_CMPL_CONVERSION_TO_MSVC_TITLE {
            get {
                return ResourceManager.GetString("IDS_CMPL_CONVERSION_TO_MSVC_TITLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected projects will use the platform toolset &quot;{0}&quot;. Continue?.
        /// </summary>
        internal static string UseIntel {
            get {
                return ResourceManager.GetString("UseIntel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected projects will use the Visual C++ platform toolset. Continue?.
        /// </summary>
        internal static string UseMSVC {
            get {
                return ResourceManager.GetString("UseMSVC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Intel C++.
        /// </summary>
        internal static string OutputWindowPaneTitle {
            get {
                return ResourceManager.GetString("OutputWindowPaneTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project {0}:.
        /// </summary>
        internal static string Gap_Project {
            get {
                return ResourceManager.GetString("Gap_Project", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to     {0}: now uses the Intel C++ compiler..
        /// </summary>
        internal static string PlatformUpdateToIntelSuccessful {
            get {
                return ResourceManager.GetString("PlatformUpdateToIntelSuccessful", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to     {0}: now uses the Visual C++ compiler..
        /// </summary>
        internal static string PlatformUpdateToMSSuccessful {
            get {
                return ResourceManager.GetString("PlatformUpdateToMSSuccessful", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to     {0}: the platform toolset could not be changed..
        /// </summary>
        internal static string PlatformUpdateFailed {
            get {
                return ResourceManager.GetString("PlatformUpdateFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Done.
        /// </summary>
        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Files of project {0}:.
        /// </summary>
        internal static string Files_From_Project {
            get {
                return ResourceManager.GetString("Files_From_Project", resourceCulture);
            }
        }
    }
}
