/*
 * Imports the setup-configuration COM interface for GetInstanceForCurrentProcess. TypeIdentifier
 * together with the Guid lets this local declaration be treated as equivalent to the interop type.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Setup.Configuration
{
    [ComImport, Guid("42843719-DB4C-46C2-8E7C-64F1816EFD5B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface ISetupConfiguration
    {
        /// <summary>
        /// Reserves the first vtable slot, which precedes GetInstanceForCurrentProcess.
        /// </summary>
        void _VtblGap1_1();

        [return: MarshalAs(UnmanagedType.Interface)]
        ISetupInstance GetInstanceForCurrentProcess();
    }
}
