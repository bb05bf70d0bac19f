/*
 * Base solution that holds only a target directory; SolutionFactory returns it as is for Type.sln.
 */
#region using
using OneApi.Core.Interfaces;
using System.IO;
#endregion

namespace OneApi.Core.Entities
{
    public class Solution : ISolution
    {
        #region Properties
        public DirectoryInfo Location { get; set; }
        #endregion
    }
}
