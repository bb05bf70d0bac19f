using System.Windows.Forms;

namespace Intel.Misc.Utilities.ToolsOptions
{
	/// <summary>
	/// Property grid control
	/// </summary>
	public class PropertyGridControl : UserControlEx
	{
		/// <summary>
		/// The grid
		/// </summary>
		private PropertyGrid grid;
		/// <summary>
		/// Sets the object.
		/// </summary>
		/// <value>
		/// The object.
		/// </value>
		public object Object
		{
			set
			{
				grid.SelectedObject = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyGridControl"/> class.
		/// </summary>
		/// <param name="automationObject">The automation object.</param>
		public PropertyGridControl(object automationObject)
		{
			grid = new PropertyGrid();
			// Layout is suspended during setup so docking and location apply in one pass. The
			// resume calls pass false to skip an immediate relayout.
			grid.SuspendLayout();
			SuspendLayout();

			this.Controls.Add(grid);
			// The grid must be added before the object is assigned because the Object setter
			// dereferences grid.
			Object = automationObject;
			Location = new System.Drawing.Point(0, 0);
			grid.Dock = System.Windows.Forms.DockStyle.Fill;
			grid.ToolbarVisible = false;

			grid.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
