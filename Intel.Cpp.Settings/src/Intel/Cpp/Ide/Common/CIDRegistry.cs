using Microsoft.Win32;

namespace Intel.Cpp.Ide.Common {

    /// <summary>
    /// Always opens the 32-bit registry view of HKLM, even from a 64-bit process, so reads see the
    /// same keys either way. Each access opens a new key the caller must dispose.
    /// </summary>
    public static class CIDRegistry {
        /// <summary>
        /// Functions to open Registry keys
        /// </summary>
        public static RegistryKey LocalMachine { get { return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32); } }
    }
}
