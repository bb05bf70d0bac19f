using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    /// <summary>
    /// One routine of the inline report tree: a routine's report at the root, its calls below,
    /// each marked inlined, not inlined (with the reason) or external.
    /// </summary>
    internal sealed class FunctionTreeNode
    {
        internal FunctionTreeNode(InliningData data, string footnote)
        {
            Data = data;
            Footnote = footnote;
            Children = new ObservableCollection<FunctionTreeNode>();
            if (!data.IsExternal && !data.Position.CompilerGenerated)
                GotoSourceLineCommand = new RelayCommand(obj =>
                {
                    ThreadHelper.ThrowIfNotOnUIThread();
                    BaseOptReportPane.GotoSourceLine(Data.Position.FullFilePath, Data.Position.Line, Data.Position.Column);
                });
        }

        internal InliningData Data { get; private set; }

        public ObservableCollection<FunctionTreeNode> Children { get; private set; }

        /// <summary>
        /// The row text, for example "-> INLINE: foo(int) (isz = 7) (sz = 12) a.cpp - (7, 3)".
        /// </summary>
        public string Text
        {
            get
            {
                var parts = new[] { Data.Prefix, Data.Name, Data.Comment, string.IsNullOrEmpty(Data.Reason) ? null : "[" + Data.Reason + "]", Data.Location };
                return string.Join(" ", parts.Where(part => !string.IsNullOrEmpty(part)));
            }
        }

        /// <summary>
        /// The footnote that explains the reason, if the report gives one.
        /// </summary>
        public string Footnote { get; private set; }

        public ICommand GotoSourceLineCommand { get; private set; }
    }
}
