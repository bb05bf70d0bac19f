/*
 * Returns a new key for the 32-bit view of HKEY_LOCAL_MACHINE on each read; the caller owns and
 * disposes it.
 */
using Microsoft.Win32;

namespace Intel.Cpp.Ide.Common
{
    static class CIDRegistry
    {
        public static RegistryKey LocalMachine
        {
            get
            {
                return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            }
        }
    }
}
