using System;
using EnvDTE;

namespace Intel.Misc.Utilities
{
    /// <summary>
    /// Utility class to provide utilities that use the PGO Helper component
    /// </summary>
    public static class PGOHelper
    {
        /// <summary>
        /// Method to run the PGO Helper COM object and return results
        /// </summary>
        public static ProfilerErrorResult RunPGO(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment, out string errorMessage)
        {
            try
            {

                // The helper is fetched by name from the DTE on every call, and its integer return
                // code is cast straight to ProfilerErrorResult.
                var pgoHelper = (IProfilerHelper)DteUtilities.Dte.GetObject("PGOHelper");
                int result = pgoHelper.Run(projectNames, command, arguments, directory, environment, mergeEnvironment, out errorMessage);
                return (ProfilerErrorResult)result;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return ProfilerErrorResult.UnspecifiedError;
            }
        }
    }
}
