/*
 * WPF validation rules for path text. `ValidDirectoryRule` trims the input and rejects empty text
 * and any invalid path characters. `ValidPathRule` runs those checks first, then requires a
 * non-empty file-name part. Before taking that part, it may rewrite the path through the startup
 * project's evaluation.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.IO;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    #region ValidPathRule

    public class ValidPathRule : ValidDirectoryRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The base checks run on the trimmed text, not the evaluated text.
            ValidationResult vr = base.Validate(value, cultureInfo);

            var path = value as string;
            if (vr.IsValid && path != null)
            {
                // With `evaluate` true, `RefProject.Evaluate` may rewrite the path before the file
                // name is taken.
                path = ValidDirectoryRule.GetTrimmedPath(path, true);
                string fileName = string.Empty;
                try
                {
                    // An `ArgumentException` from `GetFileName` is turned into a failed result
                    // carrying its message.
                    fileName = Path.GetFileName(path);
                }
                catch (ArgumentException ex)
                {
                    return new ValidationResult(false, ex.Message);
                }

                // For example, "C:\out\" yields an empty file name and is rejected, while
                // "C:\out\app.exe" yields "app.exe" and passes.
                if (string.IsNullOrEmpty(fileName))
                {
                    return new ValidationResult(false, Resources.FileNameShouldNotBeEmpty);
                }
                    return new ValidationResult(true, null);
            }
            return (vr);
        }
    }


    #endregion

    #region ValidDirectoryRule

    /// <summary>
    /// expecting object to be a string;
    /// </summary>
    public class ValidDirectoryRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string path = GetTrimmedPath(value as string, false);

            // A non-string value becomes null through the `as` cast, and whitespace-only text
            // trims to an empty string; both are rejected here.
            if (string.IsNullOrEmpty(path))
            {
                return new ValidationResult(false, Resources.PathShouldNotBeEmpty);
            }
            char[] invalidChars = Path.GetInvalidPathChars();
            // Any single character from `GetInvalidPathChars` fails the rule.
            if (path != null && path.IndexOfAny(invalidChars) != -1)
            {
                return new ValidationResult(false, Resources.IllegalCharactersInPath);
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Evaluation happens only when a startup project exists and is C++ or Fortran. Otherwise
        /// the path is just trimmed, and null stays null.
        /// </summary>
        protected static string GetTrimmedPath(string path, bool evaluate)
        {
            if (evaluate && DataProvider.StartupProject != null && DataProvider.StartupProject.IsCppOrFortranProject)
            {
                return RefProject.Evaluate(DataProvider.StartupProject, path.Trim());
            }
            return path?.Trim();
        }
    }

    #endregion
}
