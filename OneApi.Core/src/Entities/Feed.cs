/*
 * A sample feed: its language and the URI it is read from. Only Location can change after
 * construction.
 */
#region using
using System;
using OneApi.Core.Interfaces;
#endregion

namespace OneApi.Core.Entities
{
    public class Feed : IFeed
    {
        #region Properties
        public string Language { get; private set; }
        public Uri Location { get; private set; }
        #endregion

        #region Constructor
        public Feed(string language, Uri location)
        {
            Language = language;
            Location = location;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This is the only way to change Location; the new URI replaces the old one as given,
        /// including null.
        /// </summary>
        public void UpdateUri(Uri newUri)
        {
            Location = newUri;
        }
        #endregion
    }
}
