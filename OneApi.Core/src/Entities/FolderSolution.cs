/*
 * A Solution subtype with no added members; SolutionFactory returns it for Type.Folder, so only
 * its runtime type sets it apart from an sln result.
 */
#region using
using static OneApi.Core.Constants.Samples;
using OneApi.Core.Interfaces;
#endregion

namespace OneApi.Core.Entities
{
    public class FolderSolution : Solution
    {
        #region Constructor
        public FolderSolution()
            : base() { }
        #endregion
    }
}
