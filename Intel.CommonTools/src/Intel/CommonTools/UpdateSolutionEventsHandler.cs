using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools
{
    /// <summary>
    /// Listens to the solution build that a phase starts, and hands its result to the provider
    /// when it ends, which moves the workflow on.
    /// </summary>
    internal class UpdateSolutionEventsHandler : IVsUpdateSolutionEvents
    {
        private readonly IDataProvider provider;
        private IVsSolutionBuildManager buildManager;
        private uint cookie;

        internal UpdateSolutionEventsHandler(IDataProvider provider)
        {
            this.provider = provider;
        }

        internal void AdviseUpdateSolutionEvents()
        {
            buildManager = (IVsSolutionBuildManager)Package.GetGlobalService(typeof(SVsSolutionBuildManager));
            ErrorHandler.ThrowOnFailure(buildManager.AdviseUpdateSolutionEvents(this, out cookie));
        }

        internal void UnadviseUpdateSolutionEvents()
        {
            if (buildManager != null && cookie != 0)
            {
                buildManager.UnadviseUpdateSolutionEvents(cookie);
            }
            cookie = 0;
        }

        public int UpdateSolution_Begin(ref int pfCancelUpdate)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The build has ended: this handler is let go first, as the next phase may start
        /// another build with a handler of its own.
        /// </summary>
        public int UpdateSolution_Done(int fSucceeded, int fModified, int fCancelCommand)
        {
            UnadviseUpdateSolutionEvents();
            SolutionBuildResult result = fCancelCommand != 0 ? SolutionBuildResult.Canceled
                : fSucceeded != 0 ? SolutionBuildResult.Succeeded : SolutionBuildResult.Failed;
            provider.OnSolutionBuildFinished(result);
            return VSConstants.S_OK;
        }

        public int UpdateSolution_StartUpdate(ref int pfCancelUpdate)
        {
            return VSConstants.S_OK;
        }

        public int UpdateSolution_Cancel()
        {
            return VSConstants.S_OK;
        }

        public int OnActiveProjectCfgChange(IVsHierarchy pIVsHierarchy)
        {
            return VSConstants.S_OK;
        }
    }
}
