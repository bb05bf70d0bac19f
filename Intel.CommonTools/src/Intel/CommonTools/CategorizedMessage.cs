/*
 * Adds a category, a message id and a number to a positioned optimization report message, all set
 * once in the constructor. The change event and the inlining link are virtual, so derived message
 * kinds supply their own.
 */
using System.ComponentModel;

namespace Intel.CommonTools
{
    internal class CategorizedMessage : PositionedMessage, INotifyPropertyChanged
    {
        internal CategorizedMessage(uint reportId, string message, Intel.Misc.Utilities.OutputCategory category,
                                    string messageId, string project, string file, int line, int column,
                                    OptReportPhase component, int number) :
            base(reportId, message, project, file, line, column, component)
        {
            MessageId = messageId;
            Category = category;
            Number = number;
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        public Intel.Misc.Utilities.OutputCategory Category{ get; private set; }
        public string MessageId { get; private set; }
        public int Number { get; private set; }

        /// <summary>
        /// Nothing in this class assigns it, so it reads null here; derived classes override the
        /// getter instead.
        /// </summary>
        public virtual string InlinedLink { get; private set; }
    }
}
