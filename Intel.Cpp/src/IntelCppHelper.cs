using System.Runtime.InteropServices;
using Microsoft.VisualStudio.VCProjectEngine;

namespace Intel.Cpp
{
    /// <summary>
    /// The package's automation object, served by DTE.GetObject("IntelCppHelper").
    /// </summary>
    [ComVisible(true)]
    public class IntelCppHelper
    {
        /// <summary>
        /// Builds the active configuration of the one selected project with the property set;
        /// E_FAIL unless exactly one project is selected.
        /// </summary>
        public int BuildWithProperty(bldActionTypes actionType, string propertyName, string propertyValue, IVCBuildCompleteCallback callback)
        {
            return HierUtils.BuildWithProperty(actionType, propertyName, propertyValue, callback);
        }
    }
}
