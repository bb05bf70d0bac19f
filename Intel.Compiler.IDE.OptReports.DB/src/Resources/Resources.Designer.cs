namespace Intel.Compiler.IDE.OptReports.DB.Resources {
    /// <summary>
    ///   A strongly-typed resource class for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() { }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Intel.Compiler.IDE.OptReports.DB.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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
        ///   Looks up a localized string similar to ARGS IN REGS.
        /// </summary>
        internal static string DataPrefixArgInRegs {
            get {
                return ResourceManager.GetString("DataPrefixArgInRegs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DEAD STATIC FUNCTION.
        /// </summary>
        internal static string DataPrefixDeadStaticFunction {
            get {
                return ResourceManager.GetString("DataPrefixDeadStaticFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DELETED.
        /// </summary>
        internal static string DataPrefixDeleted {
            get {
                return ResourceManager.GetString("DataPrefixDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EXTERN.
        /// </summary>
        internal static string DataPrefixExtern {
            get {
                return ResourceManager.GetString("DataPrefixExtern", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to INDERECT.
        /// </summary>
        internal static string DataPrefixInderect {
            get {
                return ResourceManager.GetString("DataPrefixInderect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to INLINE.
        /// </summary>
        internal static string DataPrefixInline {
            get {
                return ResourceManager.GetString("DataPrefixInline", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to NOFORCE.
        /// </summary>
        internal static string DataPrefixNoforce {
            get {
                return ResourceManager.GetString("DataPrefixNoforce", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to error.
        /// </summary>
        internal static string LogError {
            get {
                return ResourceManager.GetString("LogError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to message.
        /// </summary>
        internal static string LogMessage {
            get {
                return ResourceManager.GetString("LogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to remark.
        /// </summary>
        internal static string LogRemark {
            get {
                return ResourceManager.GetString("LogRemark", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to warning.
        /// </summary>
        internal static string LogWarning {
            get {
                return ResourceManager.GetString("LogWarning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MAIN LOOP.
        /// </summary>
        internal static string MainLoop {
            get {
                return ResourceManager.GetString("MainLoop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to cloned from.
        /// </summary>
        internal static string MarkerClonedFrom {
            get {
                return ResourceManager.GetString("MarkerClonedFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Compiler generated.
        /// </summary>
        internal static string MarkerCompilerGenerated {
            get {
                return ResourceManager.GetString("MarkerCompilerGenerated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to has unused static copy.
        /// </summary>
        internal static string MarkerDeadStaticFunction {
            get {
                return ResourceManager.GetString("MarkerDeadStaticFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (isz:.
        /// </summary>
        internal static string MarkerInlinedInto {
            get {
                return ResourceManager.GetString("MarkerInlinedInto", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to -&gt; INLINE: (&lt;file.path&gt;.
        /// </summary>
        internal static string MarkerInliningEnd {
            get {
                return ResourceManager.GetString("MarkerInliningEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (isz:.
        /// </summary>
        internal static string MarkerInliningFootnotes {
            get {
                return ResourceManager.GetString("MarkerInliningFootnotes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to INLINING OPTION VALUES:.
        /// </summary>
        internal static string MarkerInliningOptions {
            get {
                return ResourceManager.GetString("MarkerInliningOptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to INLINING REPORT:.
        /// </summary>
        internal static string MarkerInliningStart {
            get {
                return ResourceManager.GetString("MarkerInliningStart", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LOOP BEGIN.
        /// </summary>
        internal static string MarkerLoopBegin {
            get {
                return ResourceManager.GetString("MarkerLoopBegin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LOOP BEGIN.
        /// </summary>
        internal static string MarkerLoopBeginString {
            get {
                return ResourceManager.GetString("MarkerLoopBeginString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LOOP END.
        /// </summary>
        internal static string MarkerLoopEnd {
            get {
                return ResourceManager.GetString("MarkerLoopEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LOOP END.
        /// </summary>
        internal static string MarkerLoopEndString {
            get {
                return ResourceManager.GetString("MarkerLoopEndString", resourceCulture);
            }
        }
    }
}
