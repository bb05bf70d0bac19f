using System;
using System.Diagnostics;

namespace OneApi.Gateways
{
    /// <summary>
    /// The host's solution service. So far it holds the host version that the oneAPI environment
    /// setup chooses its setvars argument by; opening solutions comes with the package.
    /// </summary>
    public class SolutionService
    {
        /// <summary>
        /// The version of the host program this process runs, e.g. 16.11 in Visual Studio 2019.
        /// </summary>
        public static Version Version { get; } = GetHostVersion();

        private static Version GetHostVersion()
        {
            var host = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
            return new Version(host.FileMajorPart, host.FileMinorPart);
        }
    }
}
