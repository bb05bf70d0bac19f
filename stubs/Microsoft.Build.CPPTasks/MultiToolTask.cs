// Stand-in for Microsoft.Build.CPPTasks (Visual Studio's C++ build-task library, not served):
// the tracked task that runs one tool (ToolExe) over its out-of-date Sources, with
// AdditionalOptions before the file names; its tlogs are named after the tool.
using System.Collections;
using System.IO;
using System.Resources;
using Microsoft.Build.Framework;

namespace Microsoft.Build.CPPTasks
{
    public class MultiToolTask : TrackedVCToolTask
    {
        private readonly ArrayList switchOrderList = new ArrayList { "AdditionalOptions", "Sources" };

        /// <summary>
        /// Given no resources, ReadSwitchMap and ValidateInteger throw here on a bad value instead
        /// of logging their error.
        /// </summary>
        public MultiToolTask()
            : base((ResourceManager)null)
        {
        }

        [Required]
        public ITaskItem[] Sources
        {
            get => IsPropertySet("Sources") ? ActiveToolSwitches["Sources"].TaskItemArray : null;
            set
            {
                ActiveToolSwitches.Remove("Sources");
                ActiveToolSwitches.Add("Sources", new ToolSwitch(ToolSwitchType.ITaskItemArray) { Name = "Sources", TaskItemArray = value, Separator = " " });
            }
        }

        public string TrackerLogDirectory { get; set; }

        protected override string ToolName => ToolExe;

        private string ToolBaseName => Path.GetFileNameWithoutExtension(ToolName ?? "");

        protected override ArrayList SwitchOrderList => switchOrderList;

        protected override string[] ReadTLogNames => new[] { ToolBaseName + ".read.*.tlog" };

        protected override string[] WriteTLogNames => new[] { ToolBaseName + ".write.*.tlog" };

        protected override string CommandTLogName => ToolBaseName + ".command.1.tlog";

        protected override string TrackerIntermediateDirectory => TrackerLogDirectory ?? string.Empty;

        protected override ITaskItem[] TrackedInputFiles => Sources;

        protected override ITaskItem[] AssignOutOfDateSources(ITaskItem[] sources)
        {
            ActiveToolSwitches["Sources"].TaskItemArray = sources;
            return sources;
        }
    }
}
