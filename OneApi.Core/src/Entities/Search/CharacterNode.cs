/*
 * A trie node: the samples whose indexed text passes through it, sorted and deduplicated by path,
 * plus children keyed by the next character. Children is created only when the first child is
 * added.
 */
#region using
using OneApi.Core.Interfaces;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Entities.Search
{
    public class CharacterNode : ITrieNode
    {
        #region Properties
        public SortedSet<ISample> Samples { get; set; } = new SortedSet<ISample>();
        public Dictionary<char, ITrieNode> Children { get; set; }
        #endregion
    }
}
