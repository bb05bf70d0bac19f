/*
 * Base for messages that belong to a loop. It adds a loop number, an inlining flag and the
 * position of the caller site. String loop ids are mapped to numbers through a static table shared
 * by every instance. The other constructor takes the number as given.
 */
using System.Collections.Generic;

namespace Intel.CommonTools
{
    class LoopBasedMessage : CategorizedMessage
    {
        /// <summary>
        /// Maps each string loop id to a number starting at 1; static, so the same string gets the
        /// same number in every message.
        /// </summary>
        private static Dictionary<string, int> dictIds = new Dictionary<string, int>();
        private static int nextID = 1;

        internal LoopBasedMessage(uint reportId, string loopId, string message, 
                                  Misc.Utilities.OutputCategory category, string messageId,
                                  string project, string file, int line, int column, OptReportPhase component,
                                  bool isInlined, string inlinedFile, int inlinedLine, int inlinedColumn, 
                                  int number) :
            base(reportId, message, category, messageId, project, file, line, column, component, number)
        {
            this.IsInlined = isInlined;
            LoopId = UniqueID(loopId);
            // projectDirectory was already set by the OptReportMessage constructor, which runs
            // first. It is null when no DTE project matched. inlinedFile must not be null, because
            // Position compares it with the marker.
            this.CallerSitePosition = new Position(inlinedFile, inlinedLine, inlinedColumn, projectDirectory);
        }

        internal LoopBasedMessage(uint reportId, int loopId, string message,
                                  Misc.Utilities.OutputCategory category, string messageId,
                                  string project, string file, int line, int column, OptReportPhase component,
                                  bool isInlined, string inlinedFile, int inlinedLine, int inlinedColumn, 
                                  int number) :
            base(reportId, message, category, messageId, project, file, line, column, component, number)
        {
            this.IsInlined = isInlined;
            LoopId = loopId;
            this.CallerSitePosition = new Position(inlinedFile, inlinedLine, inlinedColumn, projectDirectory);
        }

        public int LoopId { get; private set; }
       
        public Position CallerSitePosition { get; protected set; }

        public bool IsInlined { get; private set; }

        /// <summary>
        /// Same scheme as in InliningData but with its own counter: the first unseen string gets
        /// nextID, which then grows by one.
        /// </summary>
        private static int UniqueID(string guid)
        {
            if (!dictIds.ContainsKey(guid))
            {
                dictIds[guid] = nextID;
                nextID++;
            }

            return dictIds[guid];
        }
    }
}
