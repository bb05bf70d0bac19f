using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Intel.CommonTools
{
    /// <summary>
    /// Report messages grouped by source file and line: one TagData per annotated line, in the
    /// order the lines were first met.
    /// </summary>
    internal sealed class TagsCollection : IEnumerable<TagData>
    {
        private readonly Dictionary<KeyValuePair<string, int>, TagData> tags =
            new Dictionary<KeyValuePair<string, int>, TagData>(new LocationComparer());
        private readonly List<TagData> order = new List<TagData>();

        /// <summary>
        /// Number of annotated lines.
        /// </summary>
        public int Count
        {
            get { return order.Count; }
        }

        /// <summary>
        /// Adds the message at its own position.
        /// </summary>
        public void Add(CategorizedMessage message)
        {
            Add(message, message.Position);
        }

        /// <summary>
        /// Adds a message for the editor notes. A loop inlined into another routine is noted where
        /// the options place it: at its own code (Caller, the note links to the call site), at the
        /// call site (Callee, shown as "Callsite"; the note links to the loop's code), or at both.
        /// </summary>
        public void AddAnnotation(CategorizedMessage message, OPTREPLOC location)
        {
            var header = message as LoopBasedHeaderMessage;
            if (header == null || !header.IsInlined)
            {
                Add(message);
                return;
            }

            if (location == OPTREPLOC.Callee)
            {
                header.Site = MessageSite.Caller;
                Add(header, header.CallerSitePosition);
                return;
            }

            header.Site = MessageSite.Callee;
            Add(header);
            if (location == OPTREPLOC.All)
            {
                var callSite = new LoopBasedHeaderMessage(header.ReportFileId, header.LoopId, header.Message, header.ProjectFilePath,
                                                          header.Position.RelativeFilePath, header.Position.Line, header.Position.Column,
                                                          header.Component, header.IsInlined, header.CallerSitePosition.RelativeFilePath,
                                                          header.CallerSitePosition.Line, header.CallerSitePosition.Column, header.Number);
                callSite.Site = MessageSite.Caller;
                Add(callSite, callSite.CallerSitePosition);
            }
        }

        public void Clear()
        {
            tags.Clear();
            order.Clear();
        }

        public IEnumerator<TagData> GetEnumerator()
        {
            return order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Add(CategorizedMessage message, Position position)
        {
            var location = new KeyValuePair<string, int>(position.FullFilePath, position.Line);
            TagData tagData;
            if (!tags.TryGetValue(location, out tagData))
            {
                tagData = new TagData(location, new Collection<CategorizedMessage>());
                tags.Add(location, tagData);
                order.Add(tagData);
            }
            tagData.CategorizedMessages.Add(message);
        }

        /// <summary>
        /// File names compare without case, as the editor compares them.
        /// </summary>
        private sealed class LocationComparer : IEqualityComparer<KeyValuePair<string, int>>
        {
            public bool Equals(KeyValuePair<string, int> x, KeyValuePair<string, int> y)
            {
                return x.Value == y.Value && String.Equals(x.Key, y.Key, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(KeyValuePair<string, int> obj)
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Key ?? string.Empty) ^ obj.Value;
            }
        }
    }
}
