// Stand-in for Microsoft.Build.CPPTasks (Visual Studio's C++ build-task library, not served):
// the tool task that turns the active switches into a command line, in SwitchOrderList order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace Microsoft.Build.CPPTasks
{
    public abstract class VCToolTask : ToolTask
    {
        public enum CommandLineFormat
        {
            ForBuildLogging,
            ForTracking
        }

        public enum EscapeFormat
        {
            Default,
            EscapeTrailingSlash
        }

        private readonly Dictionary<string, ToolSwitch> activeToolSwitches = new Dictionary<string, ToolSwitch>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, ToolSwitch> activeToolSwitchesValues = new Dictionary<string, ToolSwitch>(StringComparer.OrdinalIgnoreCase);

        protected VCToolTask(ResourceManager taskResources)
            : base(taskResources)
        {
        }

        protected Dictionary<string, ToolSwitch> ActiveToolSwitches => activeToolSwitches;

        public string AdditionalOptions { get; set; }

        protected virtual string AlwaysAppend => string.Empty;

        protected virtual ArrayList SwitchOrderList => null;

        public static string EnsureTrailingSlash(string directoryName)
        {
            if (!string.IsNullOrEmpty(directoryName) && !directoryName.EndsWith("/") && !directoryName.EndsWith("\\"))
            {
                directoryName += System.IO.Path.DirectorySeparatorChar;
            }
            return directoryName;
        }

        protected bool IsPropertySet(string propertyName)
            => !string.IsNullOrEmpty(propertyName) && activeToolSwitches.ContainsKey(propertyName);

        /// <summary>Records the text a switch writes, so that Overrides can find it.</summary>
        protected void AddActiveSwitchToolValue(ToolSwitch switchToAdd)
        {
            string text = SwitchText(switchToAdd);
            if (!string.IsNullOrEmpty(text))
            {
                activeToolSwitchesValues[text] = switchToAdd;
            }
        }

        protected string ReadSwitchMap(string propertyName, string[][] switchMap, string value)
        {
            foreach (string[] pair in switchMap ?? new string[0][])
            {
                if (string.Equals(pair[0], value, StringComparison.OrdinalIgnoreCase))
                {
                    return pair[1];
                }
            }
            Log.LogErrorFromResources("ArgumentOutOfRange", propertyName, value);
            return string.Empty;
        }

        protected bool ValidateInteger(string switchName, int min, int max, int value)
        {
            if (value < min || value > max)
            {
                Log.LogErrorFromResources("ArgumentOutOfRange", switchName, value);
                return false;
            }
            return true;
        }

        /// <summary>The tool found on PATH, or its bare name.</summary>
        protected override string GenerateFullPathToTool()
            => (Environment.GetEnvironmentVariable("PATH") ?? "").Split(System.IO.Path.PathSeparator)
                .Where(directory => directory.Length > 0).Select(directory => System.IO.Path.Combine(directory, ToolName))
                .FirstOrDefault(System.IO.File.Exists) ?? ToolName;

        /// <summary>The command text as written, backslashes included, as the Windows tools that these tasks run take it.</summary>
        protected override string AdjustCommandsForOperatingSystem(string input) => input;

        protected virtual bool UseUnicodeOutput => false;

        protected override Encoding ResponseFileEncoding => UseUnicodeOutput ? Encoding.Unicode : new UTF8Encoding(false);

        protected override Encoding StandardOutputEncoding => UseUnicodeOutput ? Encoding.Unicode : base.StandardOutputEncoding;

        /// <summary>
        /// Drops a switch that one of its Overrides names as overridden by text that AdditionalOptions
        /// or another switch writes.
        /// </summary>
        protected virtual void PostProcessSwitchList()
        {
            string[] options = (AdditionalOptions ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (ToolSwitch toolSwitch in activeToolSwitches.Values.ToList())
            {
                string text = SwitchText(toolSwitch).TrimStart('/', '-');
                foreach (KeyValuePair<string, string> pair in toolSwitch.Overrides)
                {
                    bool overridden = options.Any(option => option.Length > 1 && string.Equals(option.Substring(1), pair.Value, StringComparison.OrdinalIgnoreCase))
                        || activeToolSwitchesValues.Any(active => active.Value != toolSwitch && activeToolSwitches.ContainsValue(active.Value)
                            && string.Equals(active.Key.TrimStart('/', '-'), pair.Value, StringComparison.OrdinalIgnoreCase));
                    if (string.Equals(text, pair.Key, StringComparison.OrdinalIgnoreCase) && overridden)
                    {
                        activeToolSwitches.Remove(toolSwitch.Name);
                        break;
                    }
                }
            }
        }

        public virtual string ApplyPrecompareCommandFilter(string commandLine)
            => System.Text.RegularExpressions.Regex.Replace(commandLine ?? "", @"\s+", " ").Trim();

        protected override string GenerateResponseFileCommands()
            => GenerateCommandLineExceptSwitches(new string[0], CommandLineFormat.ForBuildLogging, EscapeFormat.Default);

        public string GenerateCommandLine(CommandLineFormat format = CommandLineFormat.ForBuildLogging, EscapeFormat escapeFormat = EscapeFormat.Default)
            => GenerateCommandLineExceptSwitches(new string[0], format, escapeFormat);

        /// <summary>
        /// AlwaysAppend and AdditionalOptions at their places in SwitchOrderList (AdditionalOptions at
        /// the end when the list does not name it), and each other named switch that is set, except
        /// those given and those written only as a parent's argument.
        /// </summary>
        public string GenerateCommandLineExceptSwitches(string[] switchesToRemove, CommandLineFormat format = CommandLineFormat.ForBuildLogging, EscapeFormat escapeFormat = EscapeFormat.Default)
        {
            PostProcessSwitchList();
            Builder builder = new Builder();
            bool additionalOptionsWritten = false;
            foreach (string name in SwitchOrderList ?? new ArrayList())
            {
                if (switchesToRemove.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (name == "AlwaysAppend")
                {
                    builder.AppendText(AlwaysAppend);
                }
                else if (name == "AdditionalOptions")
                {
                    builder.AppendText(AdditionalOptions);
                    additionalOptionsWritten = true;
                }
                else if (IsPropertySet(name) && activeToolSwitches[name].Parents.Count == 0)
                {
                    GenerateCommandsAccordingToType(builder, activeToolSwitches[name], false, format, escapeFormat);
                }
            }
            if (!additionalOptionsWritten)
            {
                builder.AppendText(AdditionalOptions);
            }
            return builder.ToString().Trim();
        }

        protected virtual void GenerateCommandsAccordingToType(CommandLineBuilder builder, ToolSwitch toolSwitch, bool recursive, CommandLineFormat format, EscapeFormat escapeFormat)
        {
            string switchText = toolSwitch.SwitchValue ?? "";
            switch (toolSwitch.Type)
            {
                case ToolSwitchType.Boolean:
                    AppendBare(builder, toolSwitch.BooleanValue ? switchText : toolSwitch.ReverseSwitchValue);
                    break;
                case ToolSwitchType.Integer:
                    if (toolSwitch.IsValid)
                    {
                        builder.AppendSwitch(switchText + toolSwitch.Separator + toolSwitch.Number);
                    }
                    break;
                case ToolSwitchType.String:
                    if (toolSwitch.MultipleValues)
                    {
                        AppendBare(builder, switchText);
                    }
                    else if (!string.IsNullOrEmpty(toolSwitch.Value))
                    {
                        builder.AppendSwitchIfNotNull(switchText + toolSwitch.Separator, toolSwitch.Value);
                    }
                    break;
                case ToolSwitchType.StringArray:
                    foreach (string value in toolSwitch.StringList ?? new string[0])
                    {
                        builder.AppendSwitchIfNotNull(switchText + toolSwitch.Separator, value);
                    }
                    break;
                case ToolSwitchType.File:
                case ToolSwitchType.StringPathRef:
                case ToolSwitchType.Directory:
                    if (!string.IsNullOrEmpty(toolSwitch.Value) && (toolSwitch.Type != ToolSwitchType.Directory || switchText.Length > 0))
                    {
                        builder.AppendSwitchIfNotNull(switchText + toolSwitch.Separator, toolSwitch.Value);
                    }
                    break;
                case ToolSwitchType.ITaskItem:
                case ToolSwitchType.ITaskItemArray:
                    if (toolSwitch.TaskItemArray != null && toolSwitch.TaskItemArray.Length > 0)
                    {
                        AppendBare(builder, switchText);
                        builder.AppendFileNamesIfNotNull(toolSwitch.TaskItemArray, string.IsNullOrEmpty(toolSwitch.Separator) ? " " : toolSwitch.Separator);
                    }
                    break;
            }
            if (toolSwitch.Type != ToolSwitchType.Boolean || toolSwitch.BooleanValue)
            {
                GenerateArguments(builder, toolSwitch, format, escapeFormat);
            }
        }

        /// <summary>Writes the switches that the relations of a written switch name, joined by their separators.</summary>
        private void GenerateArguments(CommandLineBuilder builder, ToolSwitch owner, CommandLineFormat format, EscapeFormat escapeFormat)
        {
            foreach (ArgumentRelation relation in owner.ArgumentRelationList ?? new ArrayList())
            {
                bool matches = relation.Value == "" || (owner.Type == ToolSwitchType.Boolean
                    ? string.Equals(relation.Value, "true", StringComparison.OrdinalIgnoreCase)
                    : string.Equals(relation.Value, owner.Value, StringComparison.OrdinalIgnoreCase));
                if (!matches || !IsPropertySet(relation.Argument))
                {
                    continue;
                }
                int length = builder.ToString().Length;
                GenerateCommandsAccordingToType(builder, activeToolSwitches[relation.Argument], true, format, escapeFormat);
                ((Builder)builder).Join(length, relation.Separator);
            }
        }

        private static void AppendBare(CommandLineBuilder builder, string switchText)
        {
            if (!string.IsNullOrEmpty(switchText))
            {
                builder.AppendSwitch(switchText);
            }
        }

        private static string SwitchText(ToolSwitch toolSwitch)
            => (toolSwitch.Type == ToolSwitchType.Boolean && !toolSwitch.BooleanValue ? toolSwitch.ReverseSwitchValue : toolSwitch.SwitchValue) ?? "";

        /// <summary>A command-line builder whose text can be joined where an argument begins.</summary>
        private sealed class Builder : CommandLineBuilder
        {
            public void AppendText(string text)
            {
                if (!string.IsNullOrWhiteSpace(text))
                {
                    AppendSpaceIfNotEmpty();
                    AppendTextUnquoted(text.Trim());
                }
            }

            /// <summary>Puts the separator in place of the space written at position start.</summary>
            public void Join(int start, string separator)
            {
                if (CommandLine.Length > start && CommandLine[start] == ' ')
                {
                    CommandLine.Remove(start, 1).Insert(start, separator ?? "");
                }
            }
        }
    }
}
