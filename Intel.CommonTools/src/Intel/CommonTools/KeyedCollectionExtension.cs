using System;
using System.Collections.ObjectModel;

namespace Intel.CommonTools
{
    /// <summary>
    /// A keyed collection whose key is taken from each item by the given function.
    /// </summary>
    internal class KeyedCollectionExtension<TKey, TItem> : KeyedCollection<TKey, TItem>
    {
        private readonly Func<TItem, TKey> getKey;

        public KeyedCollectionExtension(Func<TItem, TKey> getKey)
        {
            this.getKey = getKey;
        }

        protected override TKey GetKeyForItem(TItem item)
        {
            return getKey(item);
        }
    }
}
