/*
 * Holds one installed compiler's toolset, build GUID, version, default options, environment
 * variables and descriptive text. Compiler stores its own values, set in one call through Init,
 * while LatestCompiler forwards every getter to a wrapped Parent compiler and only shows a fixed
 * "latest" label. Display and info text fall back to generated or resource strings when no value
 * was supplied.
 */
namespace SYCLToolsets.ToolOptions
{
    public class Compiler
    {
        public virtual string DefaultOptions { get; set; }
        public virtual string EnvVariables { get; set; }
        public virtual string PlatformToolset { get; private set; }
        public virtual string BuildGuid { get; private set; }
        public virtual Version Version { get; private set; }

        private string _displayString;
        /// <summary>
        /// Alias for DisplayStringUI, so with no stored name it returns the generated one.
        /// </summary>
        public virtual string DisplayString
        {
            get { return DisplayStringUI; }
        }

        private string _compilerInfo;
        public virtual string CompilerInfo
        {
            get
            {
                if (string.IsNullOrEmpty(_compilerInfo))
                {
                    return Resources.CommonResources.NO_COMPILER_INFORMATION;
                }
                return _compilerInfo;
            }
        }

        public virtual string DisplayStringUI
        {
            get
            {
                if (string.IsNullOrEmpty(_displayString))
                {
                    // The fallback name is built from the version, so version 2025.1.0 gives the
                    // prefix followed by "2025.1.0"; Version must be set before this is read.
                    return "Intel(R) oneAPI DPC++ Compiler " + Version.ToString();
                }
                return _displayString;
            }
        }

        public override string ToString()
        {
            return DisplayStringUI;
        }

        public Compiler()
        {
        }

        public Compiler(Compiler clone)
        {
            Init(clone);
        }

        public void Init(string platformToolset, string buildGuid, Version version, string displayString, string defaultOptions, string envVariables, string compilerInfo)
        {
            PlatformToolset = platformToolset;
            BuildGuid = buildGuid;
            Version = version;
            _displayString = displayString;
            DefaultOptions = defaultOptions;
            EnvVariables = envVariables;
            _compilerInfo = compilerInfo;
        }

        /// <summary>
        /// Copies through the virtual getters, so empty display or info text arrives as the
        /// fallback string, and copying a LatestCompiler captures its Parent's values.
        /// </summary>
        public void Init(Compiler compiler)
        {
            PlatformToolset = compiler.PlatformToolset;
            BuildGuid = compiler.BuildGuid;
            Version = compiler.Version;
            _displayString = compiler.DisplayString;
            DefaultOptions = compiler.DefaultOptions;
            EnvVariables = compiler.EnvVariables;
            _compilerInfo = compiler.CompilerInfo;
        }
    }

    /// <summary>
    /// Stands for whichever compiler is newest: it keeps no data of its own and reflects Parent at
    /// every read, so changing Parent retargets it.
    /// </summary>
    public sealed class LatestCompiler : Compiler
    {
        public Compiler Parent { get; set; }

        public LatestCompiler(Compiler compiler)
        {
            Parent = compiler;
        }

        public override string DisplayString
        {
            get { return Parent.DisplayStringUI; }
        }

        public override string PlatformToolset
        {
            get { return Parent.PlatformToolset; }
        }

        public override Version Version
        {
            get { return Parent.Version; }
        }

        public override string CompilerInfo
        {
            get { return Parent.CompilerInfo; }
        }

        public override string BuildGuid
        {
            get { return Parent.BuildGuid; }
        }

        public override string DefaultOptions
        {
            get { return Parent.DefaultOptions; }
        }

        public override string EnvVariables
        {
            get { return Parent.EnvVariables; }
        }

        /// <summary>
        /// Only the list label differs from Parent; DisplayString still returns Parent's name,
        /// which is what Init(Compiler) copies.
        /// </summary>
        public override string DisplayStringUI
        {
            get
            {
                return Resources.CommonResources.LATEST;
            }
        }
    }
}
