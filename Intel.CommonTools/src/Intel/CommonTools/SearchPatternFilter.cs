using System;
using System.ComponentModel;

namespace Intel.CommonTools
{
    /// <summary>
    /// The text of a report window's search box. The first text it is given is the prompt shown
    /// while nothing is typed, and it searches for nothing; "SearchPattern" is raised only when
    /// the pattern searched for changes.
    /// </summary>
    public class SearchPatternFilter : INotifyPropertyChanged
    {
        private string searchString;

        public SearchPatternFilter(string name)
        {
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; private set; }

        /// <summary>
        /// The text shown while nothing is typed.
        /// </summary>
        public string Prompt { get; private set; }

        public string SearchString
        {
            get { return searchString; }
            set
            {
                if (Prompt == null)
                    Prompt = value;
                if (searchString == value)
                    return;
                string pattern = SearchPattern;
                searchString = value;
                NotifyPropertyChanged("SearchString");
                if (pattern != SearchPattern)
                    NotifyPropertyChanged("SearchPattern");
            }
        }

        /// <summary>
        /// The typed text without surrounding blanks; empty while the box shows its prompt.
        /// </summary>
        public string SearchPattern
        {
            get
            {
                if (String.IsNullOrWhiteSpace(searchString) || searchString == Prompt)
                    return string.Empty;
                return searchString.Trim();
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
