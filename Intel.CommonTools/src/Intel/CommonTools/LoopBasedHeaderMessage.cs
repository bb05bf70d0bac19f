/*
 * Builds the header line of a loop block. Its category is always Remark, its id is "00000" and its
 * component is Undefined, whatever is passed in. Site decides which end of an inlining the link
 * names and which wording the annotation uses. Changing IsVisible raises PropertyChanged. Changing
 * IsTreeExpanded does not.
 */
using System.ComponentModel;
using Microsoft.VisualStudio.Text.Tagging;

namespace Intel.CommonTools
{
    sealed class LoopBasedHeaderMessage : LoopBasedMessage
    {
        /// <summary>
        /// The component argument is ignored; OptReportPhase.Undefined is passed to the base
        /// instead.
        /// </summary>
        internal LoopBasedHeaderMessage(uint reportId, string loopId, string message, string project,
                                        string file, int line, int column, OptReportPhase component,
                                        bool isInlined, string inlinedFile, int inlinedLine,
                                        int inlinedColumn, int number) :
            base(reportId, loopId, message, Misc.Utilities.OutputCategory.Remark, "00000", project, file, line, column,
                 OptReportPhase.Undefined, isInlined, inlinedFile, inlinedLine, inlinedColumn, number)
        {
            this.MessageKind = OptReportMessageKind.LoopBasedHeader;
        }

        internal LoopBasedHeaderMessage(uint reportId, int loopId, string message, string project,
                                        string file, int line, int column, OptReportPhase component,
                                        bool isInlined, string inlinedFile, int inlinedLine,
                                        int inlinedColumn, int number) :
            base(reportId, loopId, message, Misc.Utilities.OutputCategory.Remark, "00000", project, file, line, column,
                 OptReportPhase.Undefined, isInlined, inlinedFile, inlinedLine, inlinedColumn, number)
        {
            this.MessageKind = OptReportMessageKind.LoopBasedHeader;
        }

        /// <summary>
        /// Callee makes the link point at the caller site and the annotation use InlinedIntoPart;
        /// any other value uses the loop's own position and InlinedFromPart.
        /// </summary>
        public MessageSite Site { get; set; }

        /// <summary>
        /// Its setter is private and never called in this class, so it reads false.
        /// </summary>
        public bool IsEnabled { get; private set; }

        private bool isVisible = false;

        /// <summary>
        /// Notifies only on a real change, so assigning the same value twice raises the event once.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.NotifyPropertyChanged("IsVisible");
                }
            }
        }

        private bool isTreeExpanded = false;

        public bool IsTreeExpanded
        {
            get
            {
                return this.isTreeExpanded;
            }
            set
            {
                // Do not allow trigger the PropertyChanged event to avoid of the renumbering of the LoopBased blocks.
                // Do not allow to visualize collapsed LoopBased block maximized because in this case the inner LoopBasedMessages
                // are placed outside of the surrounding AdornmentElement.
                this.isTreeExpanded = value;
            }
        }

        /// <summary>
        /// Raises this class's own override of PropertyChanged with this object as sender.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Overrides the virtual event of CategorizedMessage, so handlers added through a
        /// base-typed reference are stored here and reach NotifyPropertyChanged.
        /// </summary>
        public override event PropertyChangedEventHandler PropertyChanged;

        public override string InlinedLink
        {
            get
            {
                if (this.IsInlined)
                {
                    string inlineFile = string.Empty;
                    // The link names the other end of the inlining: the caller site for a note at
                    // the callee, the loop's own position for a note at the caller site.
                    int inlineLine = this.CallerSitePosition.Line;
                    int inlineColumn = this.CallerSitePosition.Column;
                    bool isCompilerGenerated = this.CallerSitePosition.CompilerGenerated;
                    // Example: for Site Callee with caller site loop.cpp at 10, 4, the link is
                    // InlinedLinkFormat filled with "loop.cpp", 10 and 4.
                    if (this.Site == MessageSite.Callee)
                    {
                        inlineFile = this.CallerSitePosition.ShortFilePath;
                        isCompilerGenerated = this.CallerSitePosition.CompilerGenerated;
                    }
                    else
                    {
                        inlineFile = this.Position.ShortFilePath;
                        inlineLine = this.Position.Line;
                        inlineColumn = this.Position.Column;
                        isCompilerGenerated = this.Position.CompilerGenerated;
                    }
                    // A compiler-generated end has no line or column, so only its marker name is
                    // returned.
                    if (isCompilerGenerated)
                    {
                        return inlineFile;
                    }

                    return string.Format(Resources.InlinedLinkFormat, inlineFile, inlineLine, inlineColumn);
                }

                // A loop that is not inlined has no link.
                return string.Empty;
            }
        }

        public override string AnnotationMessage
        {
            get
            {
                // An inlined header gets " -  " and the Site-dependent phrase appended, ending
                // with a space; otherwise the message is returned unchanged.
                if (this.IsInlined)
                {
                    return (this.Message + " -  " + (this.Site == MessageSite.Callee ? (Resources.InlinedIntoPart) : (Resources.InlinedFromPart)) + " ");
                }
                return this.Message;
            }
        }
    }
}
