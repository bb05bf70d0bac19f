using System.Collections.Generic;

namespace OneApi.Core.Interfaces
{
    /// <summary>
    /// The node that will be used for the trie structure
    /// </summary>
    public interface ITrieNode
    {
        /// <summary>
        /// Children are keyed by one character each, so a path from the root spells a key.
        /// </summary>
        Dictionary<char, ITrieNode> Children { get; set; }

        /// <summary>
        /// A sorted set ordered by ISample's IComparable, so samples that compare equal are stored
        /// once.
        /// </summary>
        SortedSet<ISample> Samples { get; set; }
    }
}
