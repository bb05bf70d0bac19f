/*
 * Builds a URI one path level up by cutting the text after the last slash.
 */
#region using
using System;
using System.Linq;
#endregion

namespace OneApi.Core.ExtensionMethods
{
    public static class UriExtensions
    {
        public static Uri Parent(this Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("URI cannot be null.");
            }

            var segments = uri.AbsoluteUri.Split('/').ToList();
            segments.RemoveAt(segments.Count - 1);

            return new Uri(string.Join("/", segments) + "/");
        }
    }
}
