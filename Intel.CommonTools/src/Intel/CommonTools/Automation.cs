/*
 * COM-visible automation entry points that run profiler phases for a list of projects.
 * `AutomationObject.RunPhase` builds a fresh provider on each call, choosing PGO or code coverage
 * by its `isPgo` flag. It checks the provider's error code after construction and only runs the
 * requested phases if that code is `Ok`. The result comes back as the provider's error code cast
 * to `int`, with the message in an out parameter. The sealed PGO and code-coverage classes only
 * fix that flag, and their `Run` passes `ProfilerPhases.All`.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Intel.Misc.Utilities;


namespace Intel.CommonTools
{
    #region AutomationObject

    /// <summary>
    /// Holds no state, so nothing carries over between `RunPhase` calls.
    /// </summary>
    [ComVisible(true)]
    public class AutomationObject
    {
        /// <exclude />
        public int RunPhase(bool isPgo, ProfilerPhases phases, string[] projectNames,
                                    string command, string arguments, string directory,
                                    string environment, bool mergeEnvironment, out string errorMessage)
        {
            // Set first so the out parameter is assigned on the early `ProjectIsEmpty` return,
            // which leaves the message empty.
            errorMessage = string.Empty;

            // A null or zero-length project list is rejected before any provider is created.
            if (projectNames == null || projectNames.Length == 0)
                return (int)ProfilerErrorResult.ProjectIsEmpty;
            
            DataProvider provider;
            // False selects `CodeCoverageProvider` and true selects `PGOProvider`; both take the
            // same six arguments.
            if (!isPgo)
                provider = new CodeCoverageProvider(projectNames, command, arguments, directory, environment, mergeEnvironment);
            else
                provider = new PGOProvider(projectNames, command, arguments, directory, environment, mergeEnvironment);


            // Construction problems are read from `ErrorCode`; any value other than `Ok` skips
            // `Run` and returns that code and its message.
            if (provider.ErrorCode != ProfilerErrorResult.Ok)
            {
                errorMessage = provider.ErrorMessage;
                return (int)provider.ErrorCode;
            }

            // The outcome of the run is read back through the same `ErrorCode` and `ErrorMessage`
            // properties, so the returned int reflects the run rather than setup.
            provider.Run(phases);
            errorMessage = provider.ErrorMessage;
            return (int)provider.ErrorCode;
        }
    }
    #endregion

    #region AutomationObjectPGO

    /// <summary>
    /// Interface for Cpp-profier automation command line.  This is PGO version.
    /// </summary>
    [ComVisible(true)]
    public sealed class AutomationObjectPGO : AutomationObject, IProfilerHelper
    {
        /// <summary>
        /// Runs every phase; same as RunPhase with ProfilerPhases.All.
        /// </summary>
        public int Run(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            return RunPhase(true, ProfilerPhases.All, projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
        }

        public int RunPhase(ProfilerPhases phases, string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            // Passes `true`, so a `PGOProvider` is built.
            return RunPhase(true, phases, projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
        }
    }

    #endregion

    #region AutomationObjectCodeCoverage

    /// <summary>
    /// Interface for Cpp-profier automation command line.  This is code coverage version.
    /// </summary>
    [ComVisible(true)]
    public sealed class AutomationObjectCodeCoverage : AutomationObject, IProfilerHelper
    {
        public int Run(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            return RunPhase(false, ProfilerPhases.All, projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
        }

        public int RunPhase(ProfilerPhases phases, string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            // Passes `false`, so a `CodeCoverageProvider` is built.
            return RunPhase(false, phases, projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
        }
    }

    #endregion

    #region AutomationObjectOptReport
    /// <summary>
    /// Interface for Opt Report command line automation.
    /// </summary>
    [ComVisible(true)]
    public sealed class AutomationObjectOptReport : AutomationObject
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, and `Options()` then returns
        /// null.
        /// </summary>
        private Options options;
        public AutomationObjectOptReport() { }

        public AutomationObjectOptReport(Options opt)
        {
            options = opt;
        }
        /// <summary>
        /// Get the options object
        /// </summary>
        public Options Options()
        {
            return options;
        }
    }
    #endregion
}
