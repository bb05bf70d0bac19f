/*
 * Holds suites keyed by platform toolset, with a copy constructor that builds new compiler objects
 * for each suite.
 */
using System;
using System.Collections.ObjectModel;

namespace SYCLToolsets.ToolOptions
{
    public sealed class DPCPPSuites : KeyedCollection<string, DPCPPSuite>
    {
        public DPCPPSuites()
            : base()
        {
        }

        public DPCPPSuites(DPCPPSuites clone)
            : base()
        {
            for (int i = 0; i < clone.Count; i++)
            {
                var newSuite = new DPCPPSuite(clone[i].PlatformToolset, clone[i].SuiteName);
                var sortedDictEnumerator = clone[i].MapGuids.GetEnumerator();
                while (sortedDictEnumerator.MoveNext())
                {
                    // The old latest entry is skipped and rebuilt below so it wraps the new copy
                    // rather than the source's compiler; keys and SelectedCompiler stay shared
                    // with the source, and a suite with no real compiler makes AddLatestCompiler
                    // throw.
                    if (!(sortedDictEnumerator.Current.Value is LatestCompiler))
                    {
                        newSuite.MapGuids.Add(sortedDictEnumerator.Current.Key, new Compiler(sortedDictEnumerator.Current.Value));
                    }
                }
                newSuite.AddLatestCompiler();
                newSuite.SelectedCompiler = clone[i].SelectedCompiler;
                Add(newSuite);
            }
        }

        protected override string GetKeyForItem(DPCPPSuite item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Adding a second suite with the same toolset throws ArgumentException.
            return item.PlatformToolset;
        }
    }
}
