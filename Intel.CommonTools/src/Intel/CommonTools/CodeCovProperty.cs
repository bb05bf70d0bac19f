/*
 * Describes one command-line option for Properties: the tool it goes to, its lookup key, display
 * texts, default value and switch.
 */
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// Properties reads T through GetGenericArguments to choose bool, string or int handling.
    /// </summary>
    public class CodeCovProperty<T>
    {
        public Tool Tool { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>
        /// The value follows this text directly, so any separator belongs here: "-format=" with
        /// html gives -format="html".
        /// </summary>
        public string Switch { get; set; }
        
       public CodeCovProperty(Tool tool, string name, object defaultValue, string propSwitch, string displayName, string description)
        {
            Name = name;
            DefaultValue = defaultValue;
            DisplayName = displayName;
            Description = description;
            Switch = propSwitch;
            Tool = tool;
        }
    }
}
