/*
 * Checks the sample search tree and the sample filter against small hand-built samples. The search
 * test clears the shared tree, feeds each sample under its ID and its description, and merges
 * substrings before querying, then expects AND matching across terms, case-insensitive. The filter
 * test chains an OS predicate and a builder predicate and expects a sample kept only when every
 * enabled predicate keeps it.
 */
using System.Collections.Generic;
using System.Linq;
using OneApi.Core.Constants.Filters;
using OneApi.Core.Entities;
using OneApi.Core.Entities.Filters;
using OneApi.Core.Entities.Search;
using OneApi.Core.Interfaces;
using OneApi.Core.Interfaces.Filters;
using Xunit;

namespace OneApi.Core.Tests
{
    public class SamplesSearchAndFilterTests
    {
        /// <summary>
        /// The example fields are assigned directly, so this relies on Sample creating its example
        /// object itself.
        /// </summary>
        internal static Sample MakeSample(string name, string description, string[] os, string[] builder)
        {
            var sample = new Sample { path = "Samples/" + name };
            sample.example.name = name;
            sample.example.description = description;
            sample.example.os = os.ToList();
            sample.example.builder = builder.ToList();
            return sample;
        }

        [Fact]
        public void SearchIsCaseInsensitiveAndOfTermsWithPhraseAsOneTerm()
        {
            // The tree is a shared instance, so it is cleared first to keep content from other
            // tests out of the results.
            var tree = SearchTree.Instance;
            tree.Clear();
            var vector = MakeSample("Vector-Add", "Adds two vectors on a GPU device", new[] { "windows" }, new[] { "ide" });
            var matrix = MakeSample("Matrix-Mul", "Multiplies matrices on the GPU", new[] { "windows" }, new[] { "cmake" });
            foreach (var s in new[] { vector, matrix })
            {
                tree.FeedTree(s.ID, s);
                tree.FeedTree(s.example.description, s);
            }
            // The merge is awaited before any lookup so queries see the finished tree.
            tree.MergeSubStrings().Wait();

            Assert.Equal(new[] { "Matrix-Mul", "Vector-Add" }, tree.RetrieveSamplesAND(new List<string> { "GPU" }).Select(s => s.ID));
            Assert.Equal(new[] { "Vector-Add" }, tree.RetrieveSamplesAND(new List<string> { "gpu", "VECTORS" }).Select(s => s.ID));
            // A phrase is one term: the words must stand together in that order.
            Assert.Equal(new[] { "Matrix-Mul" }, tree.RetrieveSamplesAND(new List<string> { "the gpu" }).Select(s => s.ID));
            // Fortran occurs in neither sample, so the AND of both terms is empty.
            Assert.Empty(tree.RetrieveSamplesAND(new List<string> { "gpu", "fortran" }));
            // The two words never stand next to each other in that order, so the phrase matches
            // nothing.
            Assert.Empty(tree.RetrieveSamplesAND(new List<string> { "gpu vectors" }));
        }

        [Fact]
        public void FilterKeepsWindowsIdeOrCMakeSamplesOnly()
        {
            var filter = new SamplesFilter(new List<IPredicate> { new OSPredicate("windows"), new BuilderPredicate() });

            // Upper-case Windows still matches the lower-case OS argument.
            Assert.Equal(PredicateResult.Keep, filter.Process(MakeSample("a", "", new[] { "Linux", "Windows" }, new[] { "IDE" })));
            Assert.Equal(PredicateResult.Keep, filter.Process(MakeSample("b", "", new[] { "windows" }, new[] { "cmake" })));
            Assert.Equal(PredicateResult.Remove, filter.Process(MakeSample("c", "", new[] { "linux" }, new[] { "ide" })));
            // An extra cli builder alongside ide is enough to remove the sample.
            Assert.Equal(PredicateResult.Remove, filter.Process(MakeSample("d", "", new[] { "windows" }, new[] { "ide", "cli" })));
            Assert.Equal(PredicateResult.Remove, filter.Process(MakeSample("e", "", new[] { "windows" }, new[] { "make" })));
            // A disabled predicate removes nothing.
            ((OSPredicate)filter.Filters.First()).Enabled = false;
            Assert.Equal(PredicateResult.Keep, filter.Process(MakeSample("c", "", new[] { "linux" }, new[] { "ide" })));
        }
    }
}
