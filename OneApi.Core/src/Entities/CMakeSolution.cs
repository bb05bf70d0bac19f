/*
 * A solution kind with a directory and a toolchain list. SolutionFactory creates it for Type.CMake
 * and sets only Location, so Toolchains stays null until a caller assigns it.
 */
#region using
using OneApi.Core.Constants.Filters;
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using OneApi.Core.Entities;
using OneApi.Core.Entities.Filters;
using static OneApi.Core.Constants.Samples;
using System.IO;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Entities
{
    public class CMakeSolution : ISolution, IConvertable
    {
        #region Properties
        public DirectoryInfo Location { get; set; }
        public List<string> Toolchains { get; set; }
        #endregion
    }
}
