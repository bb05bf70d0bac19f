/*
 * Holds one footnote of an inlining report with its report and footnote ids. The project name
 * comes from the DTE project, and the constructor blocks while switching to the UI thread to read
 * it. ProjectName stays empty when project is null or no DTE project matches.
 */
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    sealed class InliningFootnotesData
    {
        internal InliningFootnotesData(uint reportId, uint footnoteId, string project, string footnote)
        {
            this.ReportID = reportId;
            this.FootnoteId = footnoteId;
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
                    });
                }
            }

            this.Footnote = footnote;
        }

        public uint ReportID { get; private set; }

        public uint FootnoteId { get; private set; }

        public string ProjectName { get; private set; }

        public string Footnote { get; private set; }
    }
}
