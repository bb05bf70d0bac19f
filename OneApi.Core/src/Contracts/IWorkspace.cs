namespace OneApi.Core.Contracts
{
    /// <summary>
    /// A sample hosted as a workspace that the IDE opens itself, rather than as a solution file.
    /// </summary>
    public interface IWorkspace
    {
        void Open(ISolutionService appInterface);

        bool OpenFolderView { get; set; }
    }
}
