/*
 * Defines the in-memory message records and the OptReportsDataBase container that holds them in
 * one collection per kind of table. Every message carries an id, report file id, kind and text.
 * Positioned messages add a file, line and column. Loop messages add a loop id and a call-site
 * position, and inline messages link into a tree through parent and children ids.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Intel.Compiler.IDE.OptReports.DB
{
	class Position
	{
		internal string file;
		internal uint line;
		internal uint column;
	}

	class OptReportMessage
	{
		internal string id; // GUID
		internal uint reportFileId;
		internal OptReportElementKind kind;
		internal string text;
	}

	class PositionedMessage : OptReportMessage
	{
		/// <summary>
		/// Created together with the message, so its fields can be set without a null check.
		/// </summary>
		internal Position position = new Position();
	}

	sealed class LoopBasedMessage : CategorizedMessage
	{
		internal string loopId;
		internal bool isInlined;
		internal Position callerSitePosition = new Position();
	}

	sealed class InlineMessage : PositionedMessage
	{
		internal IList<string> childrenIds;
		internal string parentId;

		internal InlineMessageKind inlineMessageKind;
		internal string  inlineMessageKindStr; // db
		internal uint level;
		internal string functionName;
		internal string clonedFunctionName;
		internal uint size;
		internal uint inlineSize;
		internal string reason;
		internal string comment;

		internal uint footnoteId;

		internal bool isCloned()
		{
			// A message counts as cloned only when it has a non-empty cloned function name.
			return !string.IsNullOrEmpty(clonedFunctionName);
		}
		internal bool isExternal()
		{
			return inlineMessageKind == InlineMessageKind.Extern;
		}
		internal bool isInlined()
		{
			return inlineMessageKind == InlineMessageKind.Inline;
		}
	}

	sealed class Footnote : OptReportMessage
	{
		internal uint footnoteId;
	}

	sealed class OptReportsDataBase
	{
		internal Collection<OptReportMessage> inlineOptionsBlock = new Collection<OptReportMessage>();
		internal Collection<LoopBasedMessage> loopBasedHeadersTable = new Collection<LoopBasedMessage>();
		internal Collection<LoopBasedMessage> loopBasedMessagesTable = new Collection<LoopBasedMessage>();
		/// <summary>
		/// Holds one inner collection of inline messages per entry, unlike the flat collections
		/// beside it.
		/// </summary>
		internal Collection<ICollection<InlineMessage>> inlineReportTable = new Collection<ICollection<InlineMessage>>();
		internal Collection<Footnote> footnotesTable = new Collection<Footnote>();
		internal Collection<CategorizedMessage> oneLineDiagnosticsTable = new Collection<CategorizedMessage>();
	}

}
