/*
 * Declares COM-visible dual interfaces for reading a compiler's version and display data, and for
 * reading or changing the compiler and toolset chosen per platform. IIntelCppSettings returns
 * IIntelCompiler objects from GetSelectedCompiler, keyed by platform and toolset. It also carries
 * settings for warnings, remarks and dialogs.
 */
using Microsoft.VisualStudio.VCProjectEngine;
using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities.Cpp
{
    //---- Abstract Intel Compiler ---- //
    [Guid("F96D4CBD-E5E6-4E7C-989E-EF6C51D244E5"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIntelCompiler
    {
        // Intel::Compiler API
        int MajorVersion { get; }
        /// <summary>
        /// In a dual interface, member order fixes the vtable that COM clients bind to, so members
        /// must not be reordered or inserted in the middle.
        /// </summary>
        int MinorVersion { get; }
        int Revision { get; }
        string BuildGuid { get; }
        string DisplayStringUI { get; }
        string DisplayString { get; }
        string DefaultOptions { get; }
        string CompilerInfo { get; }
        bool IsLatest { get; }
        IIntelSuite Suite { get; }
    }

    //---- Abstract Intel C++ Settings ---- //
    [Guid("7E5E7DBD-8BF1-49B6-B069-4725B36022EA")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIntelCppSettings
    {
        string[] GetPlatforms();
        string GetLatestPlatformToolset(string platform);
        string[] GetIntelToolsets(string platform);
        IIntelCompiler GetSelectedCompiler(string platform, string toolset);
        /// <summary>
        /// The getter returns an IIntelCompiler, but the setter takes the compiler by name.
        /// </summary>
        void SetSelectedCompiler(string platform, string toolset, string name);
        string GetConverterDefaultPlatformToolset(string platform);
        void SetConverterDefaultPlatformToolset(string platform, string toolset);
        string GetGapLevel();
        /// <summary>
        /// The gap level is read as a string but written as an int.
        /// </summary>
        void SetGapLevel(int level);

        // Compilation Settings
        bool SuppressCompilerWarnings { get; set; }
        string SuppressRemarkIds { get; set; }
        bool SendRemarksToFile { get; set; }
        string RemarksFile { get; set; }
        bool ShowGapDialog { get; set; }
        bool ShowGapIpoDialog { get; set; }
        bool ShowGapEndDialog { get; set; }
    }
}
