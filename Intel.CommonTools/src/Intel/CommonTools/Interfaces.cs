/*
 * Interfaces for data providers that run on request and react to a finished solution build, and
 * COM interfaces through which the Fortran build manager reports build begin and end to subscribed
 * sinks.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Composition;

namespace Intel.CommonTools
{
    public interface IDataProvider
    {
        void Run();
        void Run(Intel.Misc.Utilities.ProfilerPhases phases);
        void OnSolutionBuildFinished(SolutionBuildResult result);
    }

    #region VF interop

    // GUID Definition - these need to match what's there for Fortran plugin to be able 
    // to communicate with c#
    [Guid("11CCFD5F-C2B1-49CB-8E07-5D8F685AA03C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVFBuildManager
    {
        /// <summary>
        /// Registers a sink; the cookie returned through pdwCookie is what
        /// UnadviseFortranBuildEvents takes to remove it.
        /// </summary>
        int AdviseFortranBuildEvents(IVFBuildEvents pSink, out uint pdwCookie);
        int UnadviseFortranBuildEvents(uint pdwCookie);
    }

    [Guid("A2A2ED7A-CA1F-4850-816A-D5FD3ABA4CD4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVFBuildEvents
    {
        void OnFortranBuildBegin(string project, int action);
        void OnFortranBuildDone(string project, int action);
    }

    #endregion
}
