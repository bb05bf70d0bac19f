/*
 * Gathers Visual Studio shell theme resource keys behind one static class, so callers use a single
 * type for every shell color they bind to. Each read-only property returns the shell key of the
 * same name, taken from EnvironmentColors except for three search keys from SearchControlColors
 * and four selected-item keys from TreeViewColors. The class holds no state and needs no setup;
 * every read returns the shell's own key, so the brush it resolves to comes from the theme active
 * when the lookup happens.
 */
#region Using Directives

using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;

#endregion Using Directives

namespace Intel.Misc.Utilities
{
	/// <summary>
	///  Defines keys and values for build-in colors defined in shell.
	/// </summary>
	public static class IntelColors
	{
		/// <summary>
		/// Every property name matches the shell member it returns; to add a color, add another
		/// getter the same way and keep the name unchanged, so callers can tell where it comes
		/// from.
		/// </summary>
		public static ThemeResourceKey ToolWindowBackgroundBrushKey
		{
			get { return EnvironmentColors.ToolWindowBackgroundBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTabSelectedTabBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabSelectedTabBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTabSelectedTextBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabSelectedTextBrushKey; }
		}

		/// <summary>
		/// Only the end color of the tab mouse-over gradient is exposed here; callers wanting a
		/// gradient must take the begin key from the shell class directly.
		/// </summary>
		public static ThemeResourceKey ToolWindowTabMouseOverBackgroundEndBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabMouseOverBackgroundEndBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTabMouseOverTextBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabMouseOverTextBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTabGradientEndBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabGradientEndBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTabTextBrushKey
		{
			get { return EnvironmentColors.ToolWindowTabTextBrushKey; }
		}

		public static ThemeResourceKey CommandBarTextActiveBrushKey
		{
			get { return EnvironmentColors.CommandBarTextActiveBrushKey; }
		}

		public static ThemeResourceKey CommandBarTextHoverBrushKey
		{
			get { return EnvironmentColors.CommandBarTextHoverBrushKey; }
		}

		public static ThemeResourceKey CommandBarTextSelectedBrushKey
		{
			get { return EnvironmentColors.CommandBarTextSelectedBrushKey; }
		}

		public static ThemeResourceKey CommandBarTextInactiveBrushKey
		{
			get { return EnvironmentColors.CommandBarTextInactiveBrushKey; }
		}

		/// <summary>
		/// This key and the next one are the begin and end colors of the menu background gradient.
		/// </summary>
		public static ThemeResourceKey CommandBarMenuBackgroundGradientBeginBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuBackgroundGradientBeginBrushKey; }
		}

		public static ThemeResourceKey CommandBarMenuBackgroundGradientEndBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuBackgroundGradientEndBrushKey; }
		}

		public static ThemeResourceKey CommandBarMenuBorderBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuBorderBrushKey; }
		}

		public static ThemeResourceKey CommandBarMenuIconBackgroundBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuIconBackgroundBrushKey; }
		}

		public static ThemeResourceKey CommandBarMenuItemMouseOverBorderBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuItemMouseOverBorderBrushKey; }
		}

		public static ThemeResourceKey CommandBarMenuItemMouseOverBrushKey
		{
			get { return EnvironmentColors.CommandBarMenuItemMouseOverBrushKey; }
		}

		public static ThemeResourceKey ToolWindowTextBrushKey
		{
			get { return EnvironmentColors.ToolWindowTextBrushKey; }
		}

		public static ThemeResourceKey CommandBarCheckBoxBrushKey
		{
			get { return EnvironmentColors.CommandBarCheckBoxBrushKey; }
		}

		public static ThemeResourceKey CommandBarMouseDownBorderBrushKey
		{
			get { return EnvironmentColors.CommandBarMouseDownBorderBrushKey; }
		}

		public static ThemeResourceKey CommandBarHoverOverSelectedIconBrushKey
		{
			get { return EnvironmentColors.CommandBarHoverOverSelectedIconBrushKey; }
		}

		public static ThemeResourceKey CommandBarMouseDownBackgroundMiddleBrushKey
		{
			get { return EnvironmentColors.CommandBarMouseDownBackgroundMiddleBrushKey; }
		}

		public static ThemeResourceKey CommandBarMouseOverBackgroundBeginBrushKey
		{
			get { return EnvironmentColors.CommandBarMouseOverBackgroundBeginBrushKey; }
		}

		public static ThemeResourceKey CommandBarSelectedBrushKey
		{
			get { return EnvironmentColors.CommandBarSelectedBrushKey; }
		}

		/// <summary>
		/// No blank line separates this getter from the next, but it is a separate member like the
		/// others.
		/// </summary>
		public static ThemeResourceKey CommandBarBorderBrushKey
		{
			get { return EnvironmentColors.CommandBarBorderBrushKey; }
		}
		public static ThemeResourceKey CommandBarGradientBeginBrushKey
		{
			get { return EnvironmentColors.CommandBarGradientBeginBrushKey; }
		}

		public static ThemeResourceKey CommandBarSelectedBorderBrushKey
		{
			get { return EnvironmentColors.CommandBarSelectedBorderBrushKey; }
		}

		public static ThemeResourceKey CommandShelfBackgroundGradientBeginBrushKey
		{
			get { return EnvironmentColors.CommandShelfBackgroundGradientBeginBrushKey; }
		}

		public static ThemeResourceKey DropDownBackgroundBrushKey
		{
			get { return EnvironmentColors.DropDownBackgroundBrushKey; }
		}

		public static ThemeResourceKey DropDownBorderBrushKey
		{
			get { return EnvironmentColors.DropDownBorderBrushKey; }
		}

		public static ThemeResourceKey EditorExpansionFillBrushKey
		{
			get { return EnvironmentColors.EditorExpansionFillBrushKey; }
		}

		public static ThemeResourceKey TaskListGridLinesBrushKey
		{
			get { return EnvironmentColors.TaskListGridLinesBrushKey; }
		}

		public static ThemeResourceKey ComboBoxBackgroundBrushKey
		{
			get { return EnvironmentColors.ComboBoxBackgroundBrushKey; }
		}

		public static ThemeResourceKey ScreenTipBackgroundBrushKey
		{
			get { return EnvironmentColors.ScreenTipBackgroundBrushKey; }
		}

		public static ThemeResourceKey ScreenTipBorderBrushKey
		{
			get { return EnvironmentColors.ScreenTipBorderBrushKey; }
		}

		public static ThemeResourceKey ScreenTipTextBrushKey
		{
			get { return EnvironmentColors.ScreenTipTextBrushKey; }
		}

		/// <summary>
		/// These three getters read SearchControlColors rather than EnvironmentColors, so their
		/// keys belong to the search control's color category even though their names carry no
		/// search-control prefix.
		/// </summary>
		public static ThemeResourceKey SearchActiveBackgroundBrushKey
		{
			get { return SearchControlColors.SearchActiveBackgroundBrushKey; }
		}

		public static ThemeResourceKey SearchActiveBackgroundTextBrushKey
		{
			get { return SearchControlColors.SearchActiveBackgroundTextBrushKey; }
		}

		public static ThemeResourceKey MouseOverDropDownButtonBrushKey
		{
			get { return SearchControlColors.MouseOverDropDownButtonBrushKey; }
		}

		public static ThemeResourceKey GridHeadingBackgroundBrushKey
		{
			get { return EnvironmentColors.GridHeadingBackgroundBrushKey; }
		}

		public static ThemeResourceKey GridHeadingTextBrushKey
		{
			get { return EnvironmentColors.GridHeadingTextBrushKey; }
		}

		/// <summary>
		/// These four getters read TreeViewColors; the names here drop that prefix, so a caller
		/// sees plain SelectedItem keys that still resolve to tree view selection colors, in
		/// inactive and active pairs of background and text.
		/// </summary>
		public static ThemeResourceKey SelectedItemInactiveBrushKey
		{
			get { return TreeViewColors.SelectedItemInactiveBrushKey; }
		}

		public static ThemeResourceKey SelectedItemInactiveTextBrushKey
		{
			get { return TreeViewColors.SelectedItemInactiveTextBrushKey; }
		}

		public static ThemeResourceKey SelectedItemActiveBrushKey
		{
			get { return TreeViewColors.SelectedItemActiveBrushKey; }
		}

		public static ThemeResourceKey SelectedItemActiveTextBrushKey
		{
			get { return TreeViewColors.SelectedItemActiveTextBrushKey; }
		}

		/// <summary>
		/// From here on the keys again come from EnvironmentColors.
		/// </summary>
		public static ThemeResourceKey PanelBorderBrushKey
		{
			get { return EnvironmentColors.PanelBorderBrushKey; }
		}

		public static ThemeResourceKey CommandBarToolBarSeparatorBrushKey
		{
			get { return EnvironmentColors.CommandBarToolBarSeparatorBrushKey; }
		}
	}
}
