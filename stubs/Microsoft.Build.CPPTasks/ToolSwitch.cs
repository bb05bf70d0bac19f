// Stand-in for Microsoft.Build.CPPTasks (Visual Studio's C++ build-task library, not served):
// the switch description that each task property builds, its types and argument relations.
using System.Collections;
using System.Collections.Generic;
using Microsoft.Build.Framework;

namespace Microsoft.Build.CPPTasks
{
    /// <summary>How a switch writes its value on the command line.</summary>
    public enum ToolSwitchType
    {
        Boolean,
        Integer,
        String,
        StringArray,
        File,
        Directory,
        ITaskItem,
        ITaskItemArray,
        AlwaysAppend,
        StringPathRef
    }

    /// <summary>
    /// Appends the switch named by Argument after the owning switch when the owner's value is Value
    /// ("" matches any value, "true" a set boolean), joined by Separator.
    /// </summary>
    public class ArgumentRelation
    {
        public ArgumentRelation(string argument, string value, bool required, string separator)
        {
            Argument = argument;
            Value = value;
            Required = required;
            Separator = separator;
        }

        public string Argument { get; set; }

        public string Value { get; set; }

        public bool Required { get; set; }

        public string Separator { get; set; }
    }

    /// <summary>One command-line switch built from a task property.</summary>
    public class ToolSwitch
    {
        public ToolSwitch(ToolSwitchType toolType)
        {
            Type = toolType;
        }

        public ToolSwitchType Type { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string SwitchValue { get; set; } = string.Empty;

        public string ReverseSwitchValue { get; set; } = string.Empty;

        public string Value { get; set; }

        public string Separator { get; set; } = string.Empty;

        public bool BooleanValue { get; set; } = true;

        public bool MultipleValues { get; set; }

        public bool Required { get; set; }

        public bool IsValid { get; set; } = true;

        public int Number { get; set; }

        public string[] StringList { get; set; }

        public ITaskItem[] TaskItemArray { get; set; }

        public ArrayList ArgumentRelationList { get; set; } = new ArrayList();

        public LinkedList<string> Parents { get; } = new LinkedList<string>();

        /// <summary>Pairs (this switch's text, text that overrides it), both without the leading '/'.</summary>
        public LinkedList<KeyValuePair<string, string>> Overrides { get; } = new LinkedList<KeyValuePair<string, string>>();
    }

    public static class Helpers
    {
        /// <summary>
        /// The output file for a source: outputFileOrDirectory itself when it names a file, else the
        /// source's file name with outputExtension in that directory (or beside the current directory
        /// when it is empty).
        /// </summary>
        public static string GetOutputFileName(string sourceFile, string outputFileOrDirectory, string outputExtension)
        {
            string fileName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(sourceFile), outputExtension);
            if (string.IsNullOrEmpty(outputFileOrDirectory))
            {
                return fileName;
            }
            if (outputFileOrDirectory.EndsWith("/") || outputFileOrDirectory.EndsWith("\\") || System.IO.Directory.Exists(outputFileOrDirectory))
            {
                return System.IO.Path.Combine(outputFileOrDirectory, fileName);
            }
            return System.IO.Path.ChangeExtension(outputFileOrDirectory, outputExtension);
        }
    }
}
