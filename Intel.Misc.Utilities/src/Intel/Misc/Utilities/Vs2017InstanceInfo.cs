/*
 * Plain struct holding an instance's display name, install path and VC targets path.
 */
namespace Intel.Misc.Utilities
{
    public struct Vs2017InstanceInfo
    {
        public string DisplayName;
        public string InstallPath;
        public string VCTargetsPath;
    }
}
