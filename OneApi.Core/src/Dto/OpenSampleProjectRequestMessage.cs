/*
 * Describes which sample project to open and how: a path, a project kind, target directory and
 * location, the toolchains and builders it lists, and whether to open it as a folder view. Every
 * value is set once in the constructor and is read-only afterwards.
 */
#region using
using OneApi.Core.Constants.Builders;
using static OneApi.Core.Constants.Samples;
using OneApi.Core.Contracts;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
    public class OpenSampleProjectRequestMessage : IRequest<OpenSampleProjectResponseMessage>
    {
        #region Properties
        public string Path { get; private set; }
        /// <summary>
        /// This Type comes from the static import of Samples, not from System, because System is
        /// not imported here; SolutionFactory switches on the same enum to choose a solution class.
        /// </summary>
        public Type ProjectType { get; private set; }
        public string ProjectDirectory { get; private set; }
        public string ProjectLocation { get; private set; }
        public List<string> Toolchains { get; private set; }
        public List<string> Builders { get; private set; }
        public bool OpenFolderView { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The parameter order puts openFolderView before builders, which differs from the property
        /// order, so positional callers must follow this signature.
        /// </summary>
        public OpenSampleProjectRequestMessage(string path, Type projectType, string projectDirectory, string projectLocation, List<string> toolchains, bool openFolderView,List<string> builders)
        {
            Path = path;
            ProjectType = projectType;
            ProjectDirectory = projectDirectory;
            ProjectLocation = projectLocation;
            Toolchains = toolchains;
            OpenFolderView = openFolderView;
            Builders = builders;
        }
        #endregion
    }
}
