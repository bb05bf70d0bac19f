/*
 * Names two installation layouts as enum values, V1 and V2.
 */
namespace Intel.Build.ICXTasks
{
    public enum InstallationLayout
    {
        V1,
        V2
    }
}
