/*
 * Groups the compilers that share one platform toolset in a map ordered newest first by
 * CompilerKey. AddLatestCompiler adds a LatestCompiler under a fixed key whose maximal version
 * sorts ahead of every real key, wrapping whichever compiler was first before it. Lookups scan the
 * map by display name, instance or GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYCLToolsets.ToolOptions
{
    public sealed class DPCPPSuite
    {
        public SortedDictionary<CompilerKey, Compiler> MapGuids { get; set; }
        public string PlatformToolset { get; set; }
        public string SuiteName { get; set; }
        public CompilerKey SelectedCompiler { get; set; }

        /// <summary>
        /// Shared by every suite, and its maximal version keeps it at the front of each map.
        /// </summary>
        public static CompilerKey LatestCompilerKey = new CompilerKey("", new Version(int.MaxValue, int.MaxValue, int.MaxValue, ""));

        public DPCPPSuite(string platformToolset, string suiteName)
        {
            this.PlatformToolset = platformToolset;
            this.SuiteName = suiteName;
            this.MapGuids = new SortedDictionary<CompilerKey, Compiler>();
        }

        public CompilerKey GetLatestCompilerKey()
        {
            // Throws InvalidOperationException on an empty map, and after AddLatestCompiler it
            // returns LatestCompilerKey itself.
            return MapGuids.Keys.First();
        }

        public void AddLatestCompiler()
        {
            var latest = new LatestCompiler(MapGuids[GetLatestCompilerKey()]);
            // Calling this a second time throws, since LatestCompilerKey is already present.
            MapGuids.Add(LatestCompilerKey, latest);
        }

        public Compiler GetCompilerByDisplayName(string displayName)
        {
            Compiler result = null;
            foreach (var entry in MapGuids)
            {
                // There is no break, so with duplicate labels the last and oldest match wins; the
                // result is null when none matches.
                if (entry.Value.DisplayStringUI.Equals(displayName))
                {
                    result = entry.Value;
                }
            }
            return result;
        }

        public CompilerKey GetKeyByValue(Compiler compiler)
        {
            CompilerKey result = null;
            foreach (var entry in MapGuids)
            {
                if (entry.Value == compiler)
                {
                    result = entry.Key;
                }
            }
            return result;
        }

        public CompilerKey GetKeyByGuid(string guid)
        {
            CompilerKey result = null;
            foreach (var entry in MapGuids)
            {
                // Ignore the special "latest" entry.
                if (!(entry.Value is LatestCompiler))
                {
                    if (entry.Key.Guid.Equals(guid))
                    {
                        result = entry.Key;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
