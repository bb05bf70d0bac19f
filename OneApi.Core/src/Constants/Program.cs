/*
 * Process-wide constants: the production and staging prefixes for sample feeds, two help pages,
 * and a per-user configuration root.
 */
using System;
using System.IO;

namespace OneApi.Core.Constants
{
    public class Program
    {
        public static string SamplesUrlPrefix { get; } = "https://samples.example/samples-iss";
        public static string SamplesStagingUrlPrefix { get; } = "http://samples-staging.example/samples-staging";

        public static Uri LandingPage { get; } = new Uri("https://www.toolkit.example/developer/tools/overview.html");
        public static Uri Documentation { get; } = new Uri("https://www.toolkit.example/docs/base-toolkit/get-started-guide-windows");

        /// <summary>
        /// This is evaluated once, when the type initializes. If LOCALAPPDATA is unset,
        /// Path.Combine receives null and throws, which shows up as a TypeInitializationException
        /// on first use of any member.
        /// </summary>
        public static string RootConfigDirectory { get; } = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "Intel\\oneapi");
    }
}
