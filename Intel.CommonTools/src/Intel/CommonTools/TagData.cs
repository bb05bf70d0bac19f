/*
 * Groups the categorized messages shown at one location and reports whether any of them is
 * visible. It also holds an enabled flag that starts true and has nothing to do with visibility.
 */
using Microsoft.VisualStudio.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Intel.CommonTools
{
    public sealed class TagData
    {
        // Holds a categorized messageData that is will visualized within the given line
        internal Collection<CategorizedMessage> CategorizedMessages { get; private set; }

        // Identifies a location of the messages
        public KeyValuePair<string, int> Location { get; private set; }

        internal TagData(KeyValuePair<string, int> location, Collection<CategorizedMessage> messages)
        {
            Location = location;
            CategorizedMessages = messages;
            isEnabled = true;
        }

        private bool isEnabled;

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// True when at least one message is visible; an empty collection gives false, and a null
        /// collection would throw.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.CategorizedMessages.Any((annotation) => annotation.IsVisible); 
            }
        }
    }
}
