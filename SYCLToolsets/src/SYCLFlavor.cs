/*
 * Acts as a project flavor that answers the Add Item template lookup with the project factory's
 * GUID and passes every other property request to the base flavor.
 */
using Microsoft.VisualStudio.Shell.Flavor;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;

namespace SYCLToolsets
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12B16DE6-FF5C-479C-87EA-BF1FA710286F")]
    public class SYCLFlavor : FlavoredProjectBase
    {
        public SYCLFlavor(IServiceProvider site)
        {
            this.serviceProvider = site;
        }

        protected override Guid GetGuidProperty(uint itemId, int propId)
        {
            // Add Item dialogs ask for VSHPROPID_AddItemTemplatesGuid, and answering with
            // SYCLProjectFactory's Guid attribute makes them use templates under that factory.
            if (propId == (int)__VSHPROPID2.VSHPROPID_AddItemTemplatesGuid)
            {
                return typeof(SYCLProjectFactory).GUID;
            }
            return base.GetGuidProperty(itemId, propId);
        }

        protected override int GetProperty(uint itemId, int propId, out object property)
        {
            return base.GetProperty(itemId, propId, out property);
        }
    }
}
