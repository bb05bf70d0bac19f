/*
 * A single process-wide character trie over lower-cased sample text, used to find samples by
 * prefix and by substring. FeedTree inserts each full text and records every suffix that does not
 * start with whitespace in SubStrings. MergeSubStrings then inserts those suffixes on a background
 * task and raises BuildCompleted when done, so matches in the middle of the text only work after
 * the merge. Each node holds every sample whose text passes through it, so a query returns the set
 * found at the node for its last character. Feed all samples first, then merge, then query; Clear
 * resets the trie and the suffixes.
 */
#region using
using OneApi.Core.ExtensionMethods;
using OneApi.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace OneApi.Core.Entities.Search
{
    public class SearchTree
    {
        #region Fields 
        private static SearchTree instance;
        private static readonly object lockObject = new object();
        #endregion

        #region Properties
        /// <summary>
        /// Each get takes the lock, and the first get creates the tree, so every caller shares one
        /// tree and one SubStrings map.
        /// </summary>
        public static SearchTree Instance
        {
            get
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new SearchTree();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// This event is raised on the thread-pool thread that runs the merge, not on the caller's
        /// thread.
        /// </summary>
        public event Action BuildCompleted;

        private ITrieNode Root { get; set; } = new CharacterNode();
        #endregion

        #region Fields
        /// <summary>
        /// FeedTree writes to this map without a lock, while MergeSubStrings reads it from several
        /// threads, so feeding must finish before the merge starts.
        /// </summary>
        public Dictionary<string, SortedSet<ISample>> SubStrings = new Dictionary<string, SortedSet<ISample>>();
        #endregion

        #region Constructor
        private SearchTree()
        { }
        #endregion

        #region Public Methods
        public void FeedTree(string text, ISample sample)
        {
            // Null or blank text becomes empty, and GrowTree then only adds the sample to the
            // root.
            var cleanText = Clean(text);

            GrowTree(this.Root, cleanText, sample, StoreSubTree);
        }

        public Task MergeSubStrings()
        {
            return Task.Run(() =>
            {
                // Suffixes are inserted in parallel; GrowTree locks each node's sample set and
                // child map. No action is passed, so no new suffixes are recorded during the
                // merge.
                Parallel.ForEach(this.SubStrings.Keys, key => 
                {
                    foreach (var sample in this.SubStrings[key])
                    {
                        GrowTree(this.Root, key, sample);
                    }
                });

                RaiseBuildCompleteEvent();
            });
        }

        public List<ISample> RetrieveSamples(string text)
        {
            var samples = new List<ISample>();

            // A trailing space ends the walk early, so "vec " returns the same samples as "vec". A
            // null or blank query returns an empty list.
            if (!text.IsNullOrWhiteSpace())
            {
                text = text.ToLower();

                return GetSamples(Root, text).OrderBy(x => x.ID).ToList();
            }

            return samples;
        }

        public List<ISample> RetrieveSamplesOR(List<string> parameters)
        {
            // A null list throws. An empty list skips this branch and returns an empty result
            // below.
            if (parameters.Count == 1)
            {
                return RetrieveSamples(parameters.First());
            }

            var samplesList = new List<List<ISample>>();

            Parallel.ForEach(parameters, x => 
            {
                if (!x.IsNullOrWhiteSpace())
                {
                    x = x.ToLower();

                    lock (samplesList)
                    {
						samplesList.Add(
							GetSamples(Root, x).ToList());
                    }
                }
            });

            // Left fold: each slot becomes the union of everything before it. With lists A, B and
            // C, slot 1 becomes A∪B and slot 2 becomes A∪B∪C. The parallel loop adds lists in no
            // fixed order, but a union does not depend on order. Duplicates are found by path.
            for (int i = 0; i < samplesList.Count - 1; ++i)
            {
                samplesList[i + 1] = samplesList[i].Union(samplesList[i + 1]).ToList();
            }

            if (samplesList.Count == 0)
            {
                return new List<ISample>();
            }

            return samplesList.Last().OrderBy(x => x.ID).ToList();
        }

        public List<ISample> RetrieveSamplesAND(List<string> parameters)
        {
            if (parameters.Count == 1)
            {
                return RetrieveSamples(parameters.First());
            }

            var samplesList = new List<List<ISample>>();

            Parallel.ForEach(parameters, x =>
            {
                if (!x.IsNullOrWhiteSpace())
                {
                    x = x.ToLower();

                    lock (samplesList)
                    {
                        samplesList.Add(
                        GetSamples(Root, x).ToList());
                    }
                }
            });

            // Same fold with intersection, so the last slot holds the samples found by every term.
            // A blank term is skipped rather than counted as matching nothing.
            for (int i = 0; i < samplesList.Count - 1; ++i)
            {
                samplesList[i + 1] = samplesList[i].Intersect(samplesList[i + 1]).ToList();             
            }

            if (samplesList.Count == 0)
            {
                return new List<ISample>();
            }

            return samplesList.Last().OrderBy(x => x.ID).ToList();
        }


        public void Clear()
        {
            // A new root drops every node. A merge already running keeps adding suffixes to the
            // old root, so its results are lost.
            this.Root = new CharacterNode();

            this.SubStrings.Clear();
        }
        #endregion

        #region Private Methods


        private void GrowTree(ITrieNode node, string text, ISample sample, Action<string, ISample> action = null)
        {
            // The sample is added before the text is checked, so the root and every prefix node
            // along the path collect it.
            lock(node.Samples)
            {
                node.Samples.Add(sample);
            }
            
            if (text.IsNullOrWhiteSpace() || node == null)
            {
                return;
            }

            if (node.Children == null)
            {
                node.Children = new Dictionary<char, ITrieNode>();
            }

            var character = text.First();
            var remnant = text.Substring(1);

            // The child map stays locked during the recursion below it, and locks are always taken
            // from parent to child, so parallel merges wait rather than deadlock.
            lock (node.Children)
            {
                node.Children.TryGetValue(character, out ITrieNode nextNode);

                if (nextNode != null)
                {
                    GrowTree(nextNode, remnant, sample, action);
                }
                else
                {
                    nextNode = new CharacterNode();

                    node.Children.Add(character, nextNode);

                    GrowTree(nextNode, remnant, sample, action);
                }
            }
            
            // This runs after the recursion, so each level reports its remaining text. For "abc",
            // the level below reports "c", then the root reports "bc", and the empty tail reports
            // nothing. For "ab cd", the suffix " cd" is skipped, but "cd" is still stored.
            if(remnant != string.Empty &&
                !Char.IsWhiteSpace(remnant.First()) &&
                action != null)
            {
                action(remnant, sample);
            }
        }

        private SortedSet<ISample> GetSamples(ITrieNode trie, string text)
        {

            // One character is taken per call. When the rest is empty or only whitespace, the
            // samples of the node just reached are returned.
            if (text.IsNullOrWhiteSpace())
            {
                return new SortedSet<ISample>();
            }

            var character = text.First();
            var remnant = text.Remove(0, 1);

            if (trie.Children == null)
            {
                return new SortedSet<ISample>();
            }

            if (!trie.Children.TryGetValue(character, out ITrieNode nextNode))
            {
                return new SortedSet<ISample>();
            }

            if (remnant.IsNullOrWhiteSpace())
            {
                // This returns the node's own set, not a copy. The callers in this class copy it
                // with ToList or OrderBy before handing it out.
                return nextNode.Samples;
            }

            return GetSamples(nextNode, text.Remove(0, 1));
        }

        private string Clean(string text)
        {
            if (text.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }

            return text.ToLower();
        }

        private void StoreSubTree(string remnant, ISample sample)
        {
            if (remnant.Length > 0)
            {
                if (!SubStrings.ContainsKey(remnant))
                {
                    // The set compares by path, so feeding the same sample with the same suffix
                    // more than once stores it only once.
                    SubStrings[remnant] = new SortedSet<ISample>() { sample };
                }

                SubStrings[remnant].Add(sample);
            }
        }

        private void RaiseBuildCompleteEvent()
        {
            this.BuildCompleted?.Invoke();
        }
        #endregion
    }
}
