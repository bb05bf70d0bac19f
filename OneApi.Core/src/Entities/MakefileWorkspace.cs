#region using
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using OneApi.Core.Entities.Filters;
using System.IO;
using System;
#endregion

namespace OneApi.Core.Entities
{
    /// <summary>
    /// This class serves no purpose right now. In the future, we may choose to support 
    /// Makefiles as a way to host samples. If that becomes the case, we can add more logic here.
    /// </summary>
    public class MakefileWorkspace : IWorkspace, ISolution
    {
        #region Properties
        public DirectoryInfo Location { get; set; }
        #endregion

        #region Constructor

        #endregion

        #region Public Methods
        /// <summary>
        /// Always throws, because Makefile workspaces cannot be opened.
        /// </summary>
        public void Open(ISolutionService appInterface)
        {
            throw new NotImplementedException("Makefile workspace open is not implemented.");
        }

        /// <summary>
        /// Defaults to true. Open never reads it.
        /// </summary>
        public bool OpenFolderView { get; set; } = true;
        #endregion
    }
}
