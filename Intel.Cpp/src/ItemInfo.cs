using Intel.Misc.Utilities.Cpp;

namespace Intel.Cpp
{
    /// <summary>Kind of the selected node that HierUtils.GetItemInfo describes.</summary>
    internal enum ENodeType
    {
        Project,
        File,
        InActiveDoc
    }

    /// <summary>
    /// What HierUtils.GetItemInfo finds about the selected project or C++ file: the project's
    /// kind, platform and toolset and, for a file, its compiler settings in the active configuration.
    /// </summary>
    internal class ItemInfo
    {
        public bool AppOrLib { get; set; }
        public string ProjectName { get; set; }
        public string ActivePlatform { get; set; }
        public Toolsets.EToolsetType ToolsetType { get; set; }

        /// <summary>Whether the project's platform toolset is an Intel one.</summary>
        public bool IsIntelToolset
        {
            get { return Toolsets.IsIntelToolset(ToolsetType); }
        }

        public ENodeType NodeType { get; set; }
        public bool OptimizationOn { get; set; }
        public string FileName { get; set; }
        public string RelativePath { get; set; }
        public bool UseFileIpo { get; set; }
        public bool UseMSVC { get; set; }
        public bool UsePrecompiledHeader { get; set; }
    }
}
