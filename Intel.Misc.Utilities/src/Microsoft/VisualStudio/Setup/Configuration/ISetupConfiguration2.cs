using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Setup.Configuration
{
    /// <summary>
    /// Derives from ISetupConfiguration, so the base method stays first in the vtable.
    /// </summary>
    [ComImport, Guid("26AAB78C-4A60-49D6-AF3B-3C35BC93365D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface ISetupConfiguration2 : ISetupConfiguration
    {
        /// <summary>
        /// Returns an enumerator over every installed instance, not only the current process.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumSetupInstances EnumAllInstances();
    }
}
