/*
 * Describes a four-part compiler version with settable fields, whose ordering is defined in
 * CompilerKey.
 */
namespace SYCLToolsets.ToolOptions
{
    public sealed class Version
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int Revision { get; set; }
        public string Suffix { get; set; }

        public Version(int majorVersion, int minorVersion, int revision, string suffix)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            Revision = revision;
            Suffix = suffix;
        }

        public override string ToString()
        {
            // For example, (2025, 1, 0, "beta") gives "2025.1.0-beta", and an empty suffix gives
            // "2025.1.0" with no dash.
            return MajorVersion.ToString() + "." +
                   MinorVersion.ToString() + "." +
                   Revision.ToString() + (Suffix == "" ? "" : "-" + Suffix);
        }
    }
}
