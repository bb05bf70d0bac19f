/*
 * Declares a dual COM interface that runs a command for named projects, either plainly or for a
 * ProfilerPhases flag set. It returns an int code and an error message.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities
{
    [Guid("B949F1DA-A9E5-46CD-82E0-1E898CA14DCD")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IProfilerHelper
    {
        int Run(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage);
        int RunPhase(ProfilerPhases phases, string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage);
    }
}
