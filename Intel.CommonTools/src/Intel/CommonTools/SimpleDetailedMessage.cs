/*
 * Builds a plain categorized message that is not tied to a loop. It has no inlining link. Its
 * annotation is the id prefix plus the message and, for real source positions, the line and
 * column. Changing IsVisible raises this class's PropertyChanged override. IsTreeExpanded is
 * stored without notification.
 */
using System;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{    
    sealed class SimpleDetailedMessage : CategorizedMessage
    {
        internal SimpleDetailedMessage(uint reportId, string message, OutputCategory category, 
                                       string messageId, string project, string file, int line, int column,
                                       OptReportPhase component, int number) :
            base(reportId, message, category, messageId, project, file, line, column, component, number)
        {
            // Marks the kind so consumers can tell it from loop-based messages.
            this.MessageKind = OptReportMessageKind.CategorizedMessage;
        }

        /// <summary>
        /// Always empty: a simple message never carries an inlining link.
        /// </summary>
        public override string InlinedLink
        {
            get
            {
                return string.Empty;
            }
        }

        public override string AnnotationMessage
        {
            get
            {
                // Unlike LoopBasedDetailedMessage, no id is suppressed here; "15300" gives "15300:
                // ", and only a blank id gives no prefix.
                string messageId = (string.IsNullOrWhiteSpace(this.MessageId) ? "" : this.MessageId + ": ");
                if (this.Position.CompilerGenerated)
                {
                    return String.Format("{0}{1}", messageId, this.Message);
                }
                return String.Format("{0}{1}", messageId, String.Format(Resources.AnnotationMessageFormat, this.Message, this.Position.Line, this.Position.Column));
            }
        }

        private bool isVisible = false;

        /// <summary>
        /// Notifies only when the value actually changes.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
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
                isTreeExpanded = value;
            }
        }

        /// <summary>
        /// Raises the overriding event with this object as sender.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Overrides the virtual event of CategorizedMessage, so handlers added through a
        /// base-typed reference reach NotifyPropertyChanged.
        /// </summary>
        public override event PropertyChangedEventHandler PropertyChanged;
    }
}
