// Stand-in for Microsoft.VisualStudio.ProjectSystem (Visual Studio's project system, not served):
// only ProjectException, which the utilities catch around project property reads and writes.
using System;

namespace Microsoft.VisualStudio.ProjectSystem
{
    /// <summary>Raised by the project system when a project operation fails.</summary>
    public class ProjectException : Exception
    {
        public ProjectException() { }

        public ProjectException(string message) : base(message) { }

        public ProjectException(string message, Exception innerException) : base(message, innerException) { }
    }
}
