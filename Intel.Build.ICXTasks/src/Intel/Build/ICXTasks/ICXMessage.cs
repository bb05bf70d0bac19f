/*
 * An MSBuild task that logs one message, warning or error whose text comes from the task's message
 * resources. Type chooses the severity, Code names the resource, and Arguments holds the format
 * arguments separated by semicolons. Execute defaults Type to Message, splits the arguments and
 * picks the logging call. Errors and unknown types return false. An ArgumentException thrown while
 * logging is reported through the UnknownCode resource.
 */
using System;
using System.Globalization;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using System.Resources;

namespace Intel.Build.ICXTasks
{
    public sealed class ICXMessage : Task
    {
        /// <summary>
        /// The ResourceManager given to the base Task is the one the Log.*FromResources calls below
        /// use to look up Code.
        /// </summary>
        public ICXMessage() : base(new ResourceManager("Intel.Build.ICXTasks.Resources.Messages", System.Reflection.Assembly.GetExecutingAssembly()))
        {
        }

        public string Arguments { get; set; }

        [Required]
        public string Code { get; set; }

        public string Type { get; set; }

        public override bool Execute()
        {
            if (string.IsNullOrEmpty(Type))
            {
                Type = "Message";
            }

            try
            {
                string[] arguments = null;

                if (string.IsNullOrEmpty(Arguments) == false)
                {
                    // Empty entries are dropped, so "a;;b" becomes two arguments, "a" and "b".
                    arguments = Arguments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }

                // The invariant upper-casing makes matching case-insensitive, so "warning" and
                // "Warning" both reach the WARNING case.
                switch (Type.ToUpper(CultureInfo.InvariantCulture))
                {
                    case "MESSAGE":
                        Log.LogMessageFromResources(Code, arguments);
                        break;

                    case "WARNING":
                        Log.LogWarningFromResources(Code, arguments);
                        break;

                    case "ERROR":
                        Log.LogErrorWithCodeFromResources(Code, arguments);
                        return false;

                    default:
                        // The unrecognised Type is passed as the argument of the UnknownType
                        // resource.
                        Log.LogErrorWithCodeFromResources("UnknownType", Type);
                        return false;
                }

                return true;
            }
            catch (ArgumentException)
            {
                Log.LogErrorWithCodeFromResources("UnknownCode", Code);
                return false;
            }
        }
    }
}
