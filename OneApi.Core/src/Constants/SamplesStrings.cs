/*
 * Builds sample-feed manifest addresses from Program's URL prefixes, either on request for any
 * version and feed name or from a fixed table of version labels.
 */
using System;
using System.Collections.Generic;

namespace OneApi.Core.Constants
{
    public static class SamplesStrings
    {
        /// <summary>
        /// Returns prefix/version/feedName.json. For example, version "latest" and feed "cpp" give
        /// the production prefix followed by /latest/cpp.json. A null argument interpolates as an
        /// empty string and leaves an empty path segment. The Uri constructor throws
        /// UriFormatException if the result is not a valid absolute URI.
        /// </summary>
        public static Uri ConstructManifestUri(string version, string feedName)
        {
            return new Uri($"{Program.SamplesUrlPrefix}/{version}/{feedName}.json");
        }

        /// <summary>
        /// Maps each version label to a table with the single language key "C++" and its manifest
        /// URL. Most entries use the production prefix, with the label as the path segment. The
        /// last three use the staging prefix and a path segment that differs from their key. The
        /// attribute raises a warning wherever this property is used.
        /// </summary>
        [Obsolete("This structure will soon be deprecated. Use ConstructManifestUri function instead. ")]
        public static Dictionary<string, Dictionary<string, string>> OnlineFeeds { get; } = new Dictionary<string, Dictionary<string, string>>
        {
            { "latest", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/latest/cpp.json" } } },
            { "2021.1-beta06", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta06/cpp.json" } } },
            { "2021.1-beta05", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta05/cpp.json" } } },
            { "2021.1-beta04", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta04/cpp.json" } } },
            { "2021.1-beta03", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta03/cpp.json" } } },
            { "2021.1-beta02", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta02/cpp.json" } } },
            { "2021.1-beta01", new Dictionary<string, string> { { "C++", $"{Program.SamplesUrlPrefix}/2021.1-beta01/cpp.json" } } },
            { "beta-staging", new Dictionary<string, string> { { "C++", $"{Program.SamplesStagingUrlPrefix}/2021.1-beta01/cpp.json" } } },
            { "alpha", new Dictionary<string, string> { { "C++", $"{Program.SamplesStagingUrlPrefix}/2021.1-alpha02/cpp.json" } } },
            { "dev", new Dictionary<string, string> { { "C++", $"{Program.SamplesStagingUrlPrefix}/development/cpp.json" } } }
        };
    }
}
