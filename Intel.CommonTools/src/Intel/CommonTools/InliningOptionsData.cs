/*
 * Holds the inlining options text of one report together with the project's display name. The
 * constructor resolves that name from the DTE project, blocking while it switches to the UI thread
 * to read it. ProjectName stays empty when project is null or not found.
 */
using System;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    sealed class InliningOptionsData
    {
        internal InliningOptionsData(uint reportId, string project, string options)
        {
            this.ReportID = reportId;
            this.Options = options;
            this.ProjectName = string.Empty;
            if (project != null)
            {
                var dteProject = Misc.Utilities.DteUtilities.GetProjectByName(project);
                if (dteProject != null)
                {
                    ThreadHelper.JoinableTaskFactory.Run(async () =>
                    {
                        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                        this.ProjectName = dteProject.Name;
                    }
                                                        );
                }
            }
        }

        public uint ReportID { get; private set; }

        public string ProjectName { get; private set; }

        public string Options { get; private set; }
    }
}
