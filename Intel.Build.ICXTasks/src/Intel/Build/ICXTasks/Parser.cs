using System;
using System.Text.RegularExpressions;
using Microsoft.Build.Utilities;
using System.Resources;

namespace Intel.Build.ICXTasks
{
    /// <summary>
    /// Splits compiler output lines into category, code, file, line and text, and forwards them to
    /// the MSBuild logger.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Anything unparsable or negative becomes 0, so "" or "-3" both give 0.
        /// </summary>
        private static int ConvertToIntWithDefault(string value)
        {
            int intValue;
            if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intValue) && intValue >= 0)
            {
                return intValue;
            }
            else
            {
                return 0;
            }
        }

        internal sealed class Parts
        {
            internal enum Category
            {
                Remark,
                Warning,
                Error,
                Unknown
            }

            internal Category category;
            internal string subcategory;
            internal string code;

            // location
            internal int column;
            internal int endColumn;
            internal int line;
            internal int endLine;

            // filename
            internal string file;

            internal string text;
        }

        /// <summary>
        /// Returns null when the line has no error, warning or remark category; otherwise Parts
        /// with file, code and text set.
        /// </summary>
        internal static Parts Parse(ResourceManager resourceManager, string message)
        {
            Parts parts = new Parts();

            // The regex is built once, on the first call, with the localized category words from
            // the first resource manager passed in; later calls reuse it.
            if (originCategoryCodeTextExpression == null)
            {
                // Origin section:
                //
                // This is what's left of the string after the category, code and message are removed.
                // It can take the following forms:
                // <program>
                //            This is a version message
                //            Syntax error
                // (cmd line) Warning: Command lines must not contain leading spaces.
                // <file name>(<line#>)
                //            For a syntax error
                // <file name>(<line#>: <line#>)
                //            For a semantic error
                // <file name>(<line#>: <line#>: <reference#>)
                //            For a cross-reference error
                //
                // Category section:
                // This contains error, warning or remark and is localized!
                //
                // Code Section:
                // Presently, this is just used for error and warning codes,
                // but it also currently contains product information that we don't display.
                //
                // Text section:
                // This is the text of the message and can be multi-line
                //
                // The origin section is everything up to the category.
                // From the assembly, this originOption matches everything up to the first colon.
                //
                // The other options with the leading colons are used to handle more specific scenarios in the future, or, if
                // we encounter an invalid message.
                originCategoryCodeTextExpression = new Regex(
                    // origin
                    @"^\s*" +
                    @"((?<ORIGIN>(([a-zA-Z]:)?[^:]*:\s*(\(\D+\d+\))?)))" +
                    @"[^:]*" +
                    // category
                    @"((?<CATEGORY>(error|warning|remark" +
                    @"|" + resourceManager.GetString("Log.Error") +
                    @"|" + resourceManager.GetString("Log.Warning") +
                    @"|" + resourceManager.GetString("Log.Remark") +
                    @"))(\s+(?<CODE>[^: ]*))?\s*:)" +
                    // text
                    @"(?<TEXT>.*)$", RegexOptions.IgnoreCase);
            }

            // The ignore-case match lets "Error" and "ERROR" both count as a category.
            Match match = originCategoryCodeTextExpression.Match(message);

            if (match.Success == false)
            {
                return null;
            }

            String origin = match.Groups["ORIGIN"].Value.Trim();
            String category = match.Groups["CATEGORY"].Value.Trim();

            parts.code = match.Groups["CODE"].Value.Trim();
            parts.text = match.Groups["TEXT"].Value.Trim();

            // English words are compared ordinally; the localized word is compared with the
            // current culture, since it matched the output in that form.
            if (string.Compare(category, "error", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(category, resourceManager.GetString("Log.Error"), StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                parts.category = Parts.Category.Error;
            }
            else if (string.Compare(category, "warning", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(category, resourceManager.GetString("Log.Warning"), StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                parts.category = Parts.Category.Warning;
            }
            else if (string.Compare(category, "remark", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(category, resourceManager.GetString("Log.Remark"), StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                parts.category = Parts.Category.Remark;
            }
            else
            {
                parts.category = Parts.Category.Unknown;
            }

            // Subcategory is always empty, but the logger overloads below still need a value.
            parts.subcategory = "";

            // Origin such as "a.cpp(12,5):" gives file "a.cpp", line 12, column 5; "a.cpp(12):"
            // leaves the column at 0.
            match = filenameLocationFromOrigin.Match(origin);

            if (match.Success)
            {
                // The origin contains the filename and location of the error/warning/remark.
                parts.file = match.Groups["FILENAME"].Value.Trim();
                parts.line = ConvertToIntWithDefault(match.Groups["LINE"].Value.Trim());
                parts.column = ConvertToIntWithDefault(match.Groups["COLUMN"].Value.Trim());
                return parts;
            }

            //
            // The origin only contains the filename.
            //
            parts.file = origin.TrimEnd(':');

            return parts;
        }

        /// <summary>
        /// Maps each category to its log call; end line and end column stay 0 because Parse never
        /// sets them.
        /// </summary>
        internal static void LogEvents(Parts parts, TaskLoggingHelper log, string projectFilePath, string solutionPath)
        {
            if (parts.category == Parts.Category.Remark)
            {
                // Remarks are logged as critical messages so that they show at every verbosity
                // without counting as warnings.
                log.LogCriticalMessage(parts.subcategory, parts.code, null, parts.file, parts.line, parts.column, parts.endLine, parts.endColumn, parts.text, Array.Empty<object>());
            }
            else if (parts.category == Parts.Category.Warning)
            {
                log.LogWarning(parts.subcategory, parts.code, null, parts.file, parts.line, parts.column, parts.endLine, parts.endColumn, parts.text);
            }
            else if (parts.category == Parts.Category.Error)
            {
                log.LogError(parts.subcategory, parts.code, null, parts.file, parts.line, parts.column, parts.endLine, parts.endColumn, parts.text);
            }
            else
            {
                // An unknown category loses file and location and is logged as a plain warning.
                log.LogWarning(parts.text);
            }
        }

        //---- REGEX to pull off the pieces -----

        // Origin portion of the match includes everything: tool name, version and compile information we don't show.
        // e.g., (The ) Intel(R) C Intel(R) 460 Compiler for 32-bit applications, Version 13.0.0.79 Beta Build 20111115
        private static Regex originCategoryCodeTextExpression = null;
        /// <summary>
        /// LINE and COLUMN may match empty digits, which ConvertToIntWithDefault turns into 0.
        /// </summary>
        private static Regex filenameLocationFromOrigin = new Regex(@"^(?<FILENAME>.*)(\((?<LINE>[0-9]*)(,(?<COLUMN>[0-9]*))?\))[:]\s*$", RegexOptions.IgnoreCase);
    }
}
