using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Setup.Configuration
{
    /// <summary>
    /// Derives from ISetupConfiguration, but COM interop lays out only the methods declared here,
    /// so the gap reserves the base's three slots ahead of EnumAllInstances.
    /// </summary>
    [ComImport, Guid("26AAB78C-4A60-49D6-AF3B-3C35BC93365D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface ISetupConfiguration2 : ISetupConfiguration
    {
        void _VtblGap1_3();

        /// <summary>
        /// Returns an enumerator over every installed instance, not only the current process.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumSetupInstances EnumAllInstances();
    }
}
