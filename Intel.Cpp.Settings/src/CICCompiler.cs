/*
 * Models one Intel C++ compiler revision within a suite, plus a wrapper that stands for whichever
 * revision counts as the latest. A plain compiler gets its revision from the constructor and
 * everything else from one of the Init overloads. Its display and info strings fall back to
 * generated or fixed text when empty. The wrapper forwards almost every property to the compiler
 * it was built around, and reports the localized Latest text as its UI name.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;
using Microsoft.VisualStudio.Shell;

namespace Intel.Cpp.Settings
{
        /// <summary>
        /// Representation of Intel C++ Compiler.
        /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class CICCompiler : IIntelCompiler
    {
        private string _displayString;
        private string _compilerInfo;

        /// <summary>
        /// Serves both as the SelectedRevision marker for the latest compiler and as the
        /// MapCompilers key of the wrapper. As int.MaxValue, it sorts after every real revision.
        /// </summary>
        public const int Latest = int.MaxValue;
        public const string LatestEnglish = "<Latest>";


        #region Properties
        public virtual string DefaultOptions { get; set; }
        public virtual string EnvVariables { get; set; }
        public virtual string HKLMDefaultOptions { get; private set; }
        public virtual string BuildGuid { get; private set; }
        public virtual int MajorVersion { get; private set; }
        public virtual int MinorVersion { get; private set; }
        public virtual int Revision { get; private set; }
        public virtual IIntelSuite Suite { get; private set; }
        private string Platform { get; set; }
        private string TargetPlatform { get; set; }
        public virtual string DisplayStringUI
        {
            get
            {
                if (String.IsNullOrEmpty(_displayString))
                {
                    // Example: major 19, minor 2 and revision 5 give "Intel(R) C++ 19.2.5 [name]",
                    // where name comes from GetICPlatformDisplayName for the stored platform.
                    return "Intel(R) C++ " + MajorVersion.ToString() + "." +  MinorVersion.ToString()+ "." + Revision.ToString() + " [" + Utilities.GetICPlatformDisplayName(Platform) + "]";
                }
                else
                    return _displayString;
            }
        }
        public virtual string DisplayString { get { return DisplayStringUI; } }

        public virtual string CompilerInfo
        {
            get
            {
                if (String.IsNullOrEmpty(_compilerInfo))
                {
                    return "No Compiler information provided.";
                }
                else
                    return _compilerInfo;
            }
        }
        public bool IsLatest { 
            get => this is CICLatestCompiler;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Only the revision is set here; the other values stay at their defaults until Init runs.
        /// </summary>
        public CICCompiler(int revision)
        {
            this.Revision = revision;
        }

        protected CICCompiler() //allows synthesized class CICLatestCompiler to construct this base type without info (only a reference to set)
        {
        }


        /// <summary>
        /// Initializes the compiler's data to that of the given compiler. 
        /// </summary>
        /// <param name="compiler"></param>
        public void Init(IIntelSuite suite, string platform, string target, string displayName, string compInfo, int majorVersion, int minorVersion,
            string hkcuDefaultOptions, string hklmDefaultOptions, string envVariables, string buildGuid)
        {
            Suite = suite;
            Platform = platform;
            TargetPlatform = target;
            _displayString = displayName;
            _compilerInfo = compInfo;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            DefaultOptions = hkcuDefaultOptions; 
            HKLMDefaultOptions = hklmDefaultOptions;
            EnvVariables = envVariables;
            BuildGuid = buildGuid;
        }

        /// <summary>
        /// Copies everything except Revision, which the caller fixes through the constructor.
        /// DisplayStringUI is copied, so a source with no display name passes on its generated
        /// text, and the copy keeps that text even if its own versions change.
        /// </summary>
        public void Init(CICCompiler compiler)
        {
            if (compiler == null)
            {
                throw new ArgumentNullException("compiler");
            }

            Init(compiler.Suite, compiler.Platform, compiler.TargetPlatform, compiler.DisplayStringUI, compiler.CompilerInfo, compiler.MajorVersion, compiler.MinorVersion,
                        compiler.DefaultOptions, compiler.HKLMDefaultOptions, compiler.EnvVariables, compiler.BuildGuid);
        }


        /// <summary>
        /// Formats string representation of the compiler
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.DisplayStringUI;
        }
    }   
    #endregion

    [ClassInterface(ClassInterfaceType.AutoDual)]
    public sealed class CICLatestCompiler : CICCompiler
    {
        //The compiler, generic or specific, that was selected as the "Latest"
        public CICCompiler Parent { get; set; }

        public CICLatestCompiler(CICCompiler compiler):base(){
            Parent = compiler;
        }

        #region Overrides

        /// <summary>
        /// The protected constructor never fills the wrapper's own base fields, so each value comes
        /// from Parent. Parent must be non-null before any of these is read.
        /// </summary>
        public override IIntelSuite Suite => Parent.Suite;

        public override int MajorVersion => Parent.MajorVersion;

        public override int MinorVersion => Parent.MinorVersion;

        /// <summary>
        /// The wrapper reports its parent's real revision, even though it is stored under the
        /// Latest key.
        /// </summary>
        public override int Revision => Parent.Revision;

        // Rest of these are same as parent
        public override string CompilerInfo => Parent.CompilerInfo;

        /// <summary>
        /// Only the getter is overridden. A value written through the inherited setter lands in
        /// base storage that this getter never reads.
        /// </summary>
        public override string DefaultOptions => Parent.DefaultOptions;

        public override string HKLMDefaultOptions => Parent.HKLMDefaultOptions;

        public override string EnvVariables => Parent.EnvVariables;

        public override string BuildGuid => Parent.BuildGuid;

        /// <summary>
        /// DisplayString keeps the parent's name, while DisplayStringUI, and therefore ToString,
        /// shows the localized Latest text.
        /// </summary>
        public override string DisplayString => Parent.DisplayStringUI;

        public override string DisplayStringUI => IntelCppOptPkg.GetResourceString("Latest");


        #endregion
    }
    }
