/*
 * Turns the option values held in a PropertyDescriptorCollection into two command-line fragments,
 * one for profmerge and one for codecov, plus a map of the values that are set. The constructor
 * walks the static option table once and reads each option's current value by its key. For each
 * non-empty value, it appends the option's switch and value to the command line of the option's
 * tool.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Intel.Misc.Utilities;

namespace Intel.CommonTools {
    /// <summary>
    /// Class Properties.
    /// Filters out empty properties and creates command line components for profmerge and codecov when present
    /// </summary>
    public class Properties {
        #region PropertyMap definition. 
        ///<summary>
        /// codecov properties definition. Add new properties in this dictionary.
        /// </summary>
        public static readonly Dictionary<string, object> PropertiesCollection = new Dictionary<string, object>() {
            {"pm_output_filename",  new CodeCovProperty<string>(Tool.Profmerge,        "pm_output_filename",         "codecov.profdata", "-o ",        Resources.OutputFileName,       Resources.OutputFileNameDesc) },
            {"cc_function",         new CodeCovProperty<string>(Tool.Codecoverage,     "cc_function",                null,               "-name=",     Resources.OneFunctionName,      Resources.OneFunctionNameDesc) },
            {"cc_format",           new CodeCovProperty<string>(Tool.Codecoverage,     "cc_format",                  "html",             "-format=",   Resources.OutputFormat,         Resources.OutputFormatDesc) },
            {"cc_expansions",       new CodeCovProperty<bool>(Tool.Codecoverage,       "cc_expansions",              false,              "-show-expansions",Resources.ExpandInclusions,  Resources.ExpandInclusionsDesc)}
        };
        #endregion

        public Properties(PropertyDescriptorCollection props) {
            propsAll = props;
            PropertyMap = new SerializableDictionary<string, object>();

            // The generic argument of each table entry picks the value type; any type other than
            // bool or string is read as int.
            foreach (var item in PropertiesCollection) {
                var type = item.Value.GetType().GetGenericArguments()[0];
                if(type == typeof(bool)) {
                    AddProperty<bool>(item);
                } else if(type == typeof(string)) {
                    AddProperty<string>(item);
                }else {
                    AddProperty<int>(item);
                }
            }
        }

        private PropertyDescriptorCollection propsAll;

        /// <summary>
        /// Adds the property to the map and appends its switch to the matching tool's command line.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        private void AddProperty<T>( KeyValuePair<string, object> prop) {
            // The descriptor under this key must be a GenericPropertyDescriptor of the same T, or
            // the cast throws. GetValue is called with no component.
            object val = ((GenericPropertyDescriptor<T>)propsAll[prop.Key]).GetValue(null);
            // Null or empty values are left out of both the map and the command lines. A false
            // bool is not empty, so it is stored in the map but contributes no switch.
            if(val == null || string.IsNullOrEmpty(val.ToString())) {
                return;
            }
            var codecovProperty = (CodeCovProperty<T>)prop.Value;
            PropertyMap.Add(codecovProperty.Name, val);
            var cmd = string.Empty;
            // Examples: cc_expansions true gives " -show-expansions", and cc_format html gives "
            // -format="html"". An int 3 after a switch S gives " S 3", and a false bool adds only
            // a space.
            if(typeof(T) == typeof(bool)) {
                if ((bool)val) {
                    cmd = codecovProperty.Switch;
                }    
            } else if(typeof(T) == typeof(int)) {
                cmd = $"{codecovProperty.Switch} {val}";
            } else if(typeof(T) == typeof(string)) {
                if (string.IsNullOrEmpty(codecovProperty.Switch)) {
                    cmd = val.ToString();
                } else {
                    cmd = $"{codecovProperty.Switch}\"{val}\"";
                }
            }

            if(codecovProperty.Tool == Tool.Codecoverage) {
                // Both command lines start as null, which concatenation treats as empty. Each
                // fragment therefore begins with a space, and a tool with no values keeps a null
                // command line.
                CodeCovCommandLine += " " + cmd;
            }else if(codecovProperty.Tool == Tool.Profmerge) {               
                ProfmergeCommandLine += " " + cmd;
                // The merged profile data file is also passed to codecov.
                if(codecovProperty.Name.Equals("pm_output_filename")) {
                    // The value is quoted, like the -o form. For example,
                    // "codecov.profdata" gives " -instr-profile="codecov.profdata"".
                    CodeCovCommandLine += " -instr-profile=\"" + val + "\"";
                }
            }
        }

        public string CodeCovCommandLine { get; private set; }

        public string ProfmergeCommandLine { get; private set; }

        public SerializableDictionary<string, object> PropertyMap { get; private set; }
    }
}
