/*
 * Maps a project type to a new solution object and sets its Location to the given directory.
 */
#region using
using static OneApi.Core.Constants.Samples;
using OneApi.Core.Interfaces;
using System.IO;
#endregion

namespace OneApi.Core.Entities
{
    public static class SolutionFactory
    {
        #region Public Methods
        public static ISolution GetSolution(Type type, DirectoryInfo projectDirectory)
        {
            ISolution solution = null;

            switch (type)
            {
                case Type.CMake:
                    solution = new CMakeSolution();
                    break;
                case Type.Makefile:
                    // Makefile types throw here instead of returning null, so callers get an
                    // exception rather than an empty result.
                    throw new System.Exception("Makefile samples not currently supported.");
                case Type.sln:
                    solution = new Solution();
                    break;
                case Type.Folder:
                    solution = new FolderSolution();
                    break;
                // Any other enum value falls through to a null result with no Location set, so
                // callers must check for null.
                default:
                    break;
            }

            if (solution != null)
            {
                solution.Location = projectDirectory;
            }

            return solution;
        }
        #endregion
    }
}
