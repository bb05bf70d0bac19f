/*
 * Orders compiler keys for a SortedDictionary by version, newest first, and the Guid plays no part
 * in the comparison, so keys with equal versions count as the same key.
 */
using System;

namespace SYCLToolsets.ToolOptions
{
    public sealed class CompilerKey : IComparable
    {
        public Version Version { get; set; }
        public string Guid { get; set; }

        public CompilerKey(string guid, Version version)
        {
            Version = version;
            Guid = guid;
        }

        int IComparable.CompareTo(object obj)
        {
            CompilerKey keyObj = obj as CompilerKey;
            if (Version.MajorVersion != keyObj.Version.MajorVersion)
            {
                // Subtracting this key from the other sorts in descending order: major 2024
                // against 2025 returns 1, so 2025 comes first.
                return keyObj.Version.MajorVersion - Version.MajorVersion;
            }
            if (Version.MinorVersion != keyObj.Version.MinorVersion)
            {
                return keyObj.Version.MinorVersion - Version.MinorVersion;
            }
            if (Version.Revision != keyObj.Version.Revision)
            {
                return keyObj.Version.Revision - Version.Revision;
            }
            if (Version.Suffix == null && keyObj.Version.Suffix == null)
            {
                return 0;
            }
            // When the numbers are equal, a key with no suffix sorts before any suffixed key, and
            // suffixes otherwise sort in reverse string order.
            if (Version.Suffix == null)
            {
                return -1;
            }
            if (keyObj.Version.Suffix == null)
            {
                return 1;
            }
            return String.Compare(keyObj.Version.Suffix, Version.Suffix);
        }
    }
}
