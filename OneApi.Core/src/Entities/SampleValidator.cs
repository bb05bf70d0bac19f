/*
 * Checks a list of samples, changing them along the way: it sets each one's language, turns each
 * ".." in its path and readme URI into ".", and then reports the samples whose values are still
 * malformed.
 */
#region using
using OneApi.Core.ExtensionMethods;
using OneApi.Core.Interfaces;
using System;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Entities
{
    public class SampleValidator : ISampleValidator
    {
        #region Public Methods
        /// <summary>
        /// A null list gives an empty failures list. Failed samples are also left in the input
        /// list, and all samples, valid or not, keep the changes made here.
        /// </summary>
        public void Validate(List<ISample> samples, out List<ISample> failures)
        {
            failures = new List<ISample>();

            if (samples == null)
            {
                return;
            }

            foreach (var sample in samples)
            {
                sample.AssignLanguage();

                sample.path = RemoveParentRelativePathSymbols(sample.path);
                sample.example.sample_readme_uri = RemoveParentRelativePathSymbols(sample.example.sample_readme_uri);

                // The path must be a well-formed relative URI and the readme an absolute one, so
                // "samples/a" passes as a path but a readme of "readme.md" fails. A null value
                // fails either test.
                var validPath = Uri.IsWellFormedUriString(sample.path, UriKind.Relative);
                var validReadmeUri = Uri.IsWellFormedUriString(sample.example.sample_readme_uri, UriKind.Absolute);

                if (!validPath ||
                    !validReadmeUri)
                {
                    failures.Add(sample);
                }
            }
        }

        /// <summary>
        /// Each ".." becomes ".", repeated until none remain, for example "../a/../b" becomes "./a/./b". Null and empty values
        /// are returned unchanged.
        /// </summary>
        public string RemoveParentRelativePathSymbols(string path)
        {
            if (path == null ||
                path == string.Empty)
            {
                return path;
            }

            while (path.Contains(".."))
            {
                path = path.Replace("..", ".");
            }

            return path;
        }
        #endregion
    }
}
