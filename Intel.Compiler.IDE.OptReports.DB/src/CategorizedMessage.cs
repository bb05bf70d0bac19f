/*
 * Report message with a position, plus a message id and output category.
 */
using Intel.Misc.Utilities;

namespace Intel.Compiler.IDE.OptReports.DB
{
	class CategorizedMessage : PositionedMessage
	{
		internal string messageId;
		internal OutputCategory category;

	}
}
