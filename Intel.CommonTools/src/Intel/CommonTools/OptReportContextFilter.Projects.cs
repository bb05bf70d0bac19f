using System.Collections.ObjectModel;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    public partial class OptReportContextFilter
    {
        /// <summary>
        /// The C++ and Fortran projects selected in Solution Explorer, whose files the
        /// "current project" scope shows.
        /// </summary>
        public Collection<ProjectEx> SelectedProjects { get; private set; }
    }
}
