/*
 * Holds the plugin's release version as a compile-time string constant.
 */
namespace OneApi
{
	struct PluginVersion
	{
		public const string releaseVersionString = "10.10.392.9731";
	}
}
