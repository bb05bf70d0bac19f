using System;
using System.ComponentModel.Design;

namespace Intel.Misc.Utilities.ToolsOptions
{
	/// <summary>
	/// Provides access to a control's HelpKeyword value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class HelpKeywordAttribute : Attribute
	{
		/// <summary>
		/// the help keyword string
		/// </summary>
		private string helpKeyword;

		/// <summary>
		/// Initializes a new instance of the <see cref="HelpKeywordAttribute"/> class.
		/// </summary>
		/// <param name="value">keyword string</param>
		public HelpKeywordAttribute(string value)
		{
			// The value is stored unchecked, so null is allowed and is returned unchanged.
			helpKeyword = value;
		}

		/// <summary>
		/// Gets the help keyword string.
		/// </summary>
		/// <returns>The help keyword string.</returns>
		public string Value()
		{
			return helpKeyword;
		}
	}
}
