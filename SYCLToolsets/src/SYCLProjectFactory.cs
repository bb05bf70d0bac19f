using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Flavor;
using System;
using System.Runtime.InteropServices;

namespace SYCLToolsets
{
    [Guid("7B92E3E6-E7A3-415F-A3B0-9100DFF9E38A")]
#pragma warning disable VSTHRD010, VSSDK007
    internal class SYCLProjectFactory : FlavoredProjectFactoryBase
    {
        private IServiceProvider site;

        public SYCLProjectFactory(IServiceProvider site)
        {
            this.site = site;
        }

        /// <summary>
        /// Called before the outer project is aggregated; each call returns a fresh flavor sharing
        /// the factory's service provider.
        /// </summary>
        protected override object PreCreateForOuter(IntPtr outerProjectIUnknown)
        {
            // We don't need to do any special handling here, so we just return a new instance of our flavored project.
            return new SYCLFlavor(site);
        }
    }
#pragma warning restore VSTHRD010, VSSDK007
}
