namespace OneApi.Core.Constants.Builders
{
    /// <summary>
    /// Builder names a feed lists for a sample.
    /// </summary>
    public static class BuilderNames
    {
        public const string Cli = "cli";
        public const string Ide = "ide";
        public const string CMake = "cmake";
    }
}
