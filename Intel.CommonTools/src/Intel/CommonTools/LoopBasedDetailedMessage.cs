/*
 * Builds a detailed note inside a loop block of the report and formats its annotation text. The id
 * prefix is dropped when the id is blank or equals 16000. The position is appended through the
 * resource format unless it is compiler-generated.
 */
using System;

namespace Intel.CommonTools
{
    sealed class LoopBasedDetailedMessage : LoopBasedMessage
    {
        internal LoopBasedDetailedMessage(uint reportId, string loopId, string message, Misc.Utilities.OutputCategory category,
                                          string messageId, string project, string file, int line, int column,
                                          OptReportPhase component, int number, bool isInlined, string inlinedFile,
                                          int inlinedLine, int inlinedColumn) :
            base(reportId, loopId, message, category, messageId, project, file, line, column, component, isInlined, inlinedFile,
                 inlinedLine, inlinedColumn, number)
        {
            this.MessageKind = OptReportMessageKind.LoopBasedMessage;
        }

        /// <summary>
        /// Takes an already numeric loop id, which the base class stores as is instead of mapping a
        /// string.
        /// </summary>
        internal LoopBasedDetailedMessage(uint reportId, int loopId, string message, Misc.Utilities.OutputCategory category,
                          string messageId, string project, string file, int line, int column,
                          OptReportPhase component, int number, bool isInlined, string inlinedFile,
                          int inlinedLine, int inlinedColumn) :
            base(reportId, loopId, message, category, messageId, project, file, line, column, component, isInlined, inlinedFile,
                 inlinedLine, inlinedColumn, number)
        {
            this.MessageKind = OptReportMessageKind.LoopBasedMessage;
        }

        public override string AnnotationMessage
        {
            get
            {
                // For id "15300" the prefix is "15300: "; for a blank id or "16000" it is empty.
                string messageId = (string.IsNullOrWhiteSpace(this.MessageId) || 16000.ToString().Equals(MessageId) ? "" : this.MessageId + ": ");
                // A compiler-generated position has no meaningful line or column, so only the
                // prefixed message is shown.
                if (this.Position.CompilerGenerated)
                {
                    return String.Format("{0}{1}", messageId, this.Message);
                }
                return String.Format("{0}{1}", messageId, String.Format(Resources.AnnotationMessageFormat, this.Message, this.Position.Line, this.Position.Column));
            }
        }
    }
}
