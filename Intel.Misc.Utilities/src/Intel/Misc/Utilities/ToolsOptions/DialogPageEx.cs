using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace Intel.Misc.Utilities.ToolsOptions
{
	/// <summary>
	/// Provides the base functionality for pages in the Options dialog box. A page can set its help keyword with
	/// <see cref="HelpKeywordAttribute"/>.
	/// </summary>
	[ComVisible(true)]
	public class DialogPageEx : DialogPage
	{
		/// <summary>
		/// The control
		/// </summary>
		private UserControlEx control;

		/// <summary>
		/// Set until the page is first shown after the Options dialog opens.
		/// </summary>
		private bool reloadOnActivate = true;

		/// <summary>
		/// Gets or sets the window.
		/// </summary>
		/// <value>
		/// The window.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override IWin32Window Window
		{
			get
			{
				// The grid is created lazily and only once an automation object exists. Until then
				// Window returns null.
				if (control == null && AutomationObject!=null)
				{
					control = new PropertyGridControl(AutomationObject);
				}
				return control;
			}
		}

		/// <summary>
		/// Called when the page is activated.
		/// </summary>
		/// <param name="e">The <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
		protected override void OnActivate(CancelEventArgs e)
		{
			base.OnActivate(e);

			//Check if the page has custom HelpKeyword
			Attribute helpKeyword = Attribute.GetCustomAttribute(GetType(), typeof (HelpKeywordAttribute));
			if (helpKeyword != null)
			{
				// The keyword is stored in static state shared by all pages, so only the active
				// page's value holds.
				UserControlEx.HelpKeyword = ((HelpKeywordAttribute) helpKeyword).Value();
				UserControlEx.IsCustomHelp = true;
			}
		}

		/// <summary>
		/// Reloads the stored values when the page is first shown after the Options dialog opens,
		/// so edits left in a cancelled dialog go; later visits in the same dialog keep the edits.
		/// </summary>
		protected void LoadSettingsOnFirstActivation()
		{
			if (reloadOnActivate)
			{
				LoadSettingsFromStorage();
				reloadOnActivate = false;
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			reloadOnActivate = true;
			base.OnClosed(e);
		}

		/// <summary>
		/// Called when the page is deactivated. Calls the base class and sets CustomHelp back to false to use the
		/// default help topic.
		/// </summary>
		protected override void OnDeactivate(CancelEventArgs e)
		{
			base.OnDeactivate(e);
			// Only the flag is reset here. The keyword remains stored until another page sets it.
			UserControlEx.IsCustomHelp = false;
		}
	}
}
