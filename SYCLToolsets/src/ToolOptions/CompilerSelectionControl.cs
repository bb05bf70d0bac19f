/*
 * Lets the user pick which compiler each DPCPPSuite uses and edit that compiler's default options
 * and environment variables. Every change is written straight into the suite objects held by Page.
 * The Load handler builds a two-column grid from Page.DPCPPSuites, with the toolset name in the
 * first column and a compiler combo box in the second, and wires the grid and text-box events.
 * FillControls rebuilds the rows, both on load and after a reset. Selecting a row or a combo item
 * copies that compiler's options, environment and info into the text boxes. Editing those boxes
 * writes the values back to the compiler resolved from the current row. When the page has no
 * suites, Load hides the editing controls and shows only the no-compiler label.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SYCLToolsets.ToolOptions
{
    public partial class CompilerSelectionControl : Intel.Misc.Utilities.ToolsOptions.UserControlEx
    {
        /// <summary>
        /// Supplies DPCPPSuites, whose suite and compiler objects this control reads and mutates in
        /// place; writing them to the registry or restoring them is done by the page.
        /// </summary>
        public CompilerSelectionPage Page { get; set; }

        /// <summary>
        /// Per instance, so each instance of the control builds its grid once in the Load handler.
        /// </summary>
        private bool isInitialized
        {
            get;
            set;
        }

        public CompilerSelectionControl(CompilerSelectionPage page)
        {
            // Page must be set before Load runs, because the Load handler dereferences
            // Page.DPCPPSuites.
            Page = page;
            InitializeComponent();
        }

        private void CompilerSelectionControl_Load(object sender, EventArgs e)
        {
            // Without this flag, a second Load would add two more columns and subscribe every grid
            // handler again, so each edit would be applied twice.
            if (!isInitialized)
            {
                isInitialized = true;

                // A null suite collection means no compilers were found. The controls are hidden
                // and disabled, and the method returns before the handlers that index
                // Page.DPCPPSuites are attached.
                if (Page.DPCPPSuites == null)
                {
                    dataGridView.Enabled = false;
                    dataGridView.Visible = false;

                    btnResetToDefault.Enabled = false;
                    btnResetToDefault.Visible = false;

                    btnEnv.Enabled = false;
                    btnEnv.Visible = false;

                    txtCTInfo.Enabled = false;
                    txtCTInfo.Visible = false;

                    txtDefaultOpts.Enabled = false;
                    txtDefaultOpts.Visible = false;

                    txtEnvironment.Enabled = false;
                    txtEnvironment.Visible = false;

                    groupBox.Visible = false;
                    lblCTInfo.Visible = false;
                    lblDefaultOpts.Visible = false;
                    lblEnvironment.Visible = false;

                    // labelNoCT sits directly on the control rather than inside groupBox, so it
                    // stays visible while groupBox is hidden.
                    labelNoCT.Visible = true;

                    return;
                }

                // Column 0 holds the toolset name and is the key used to look a suite up in
                // Page.DPCPPSuites; column 1 holds the compiler. Every handler addresses the
                // columns by these indexes, so their order must not change.
                dataGridView.Columns.Add("Toolset", "PlatformToolset");
                dataGridView.Columns.Add("Compiler", "SelectedCompiler");

                dataGridView.BorderStyle = BorderStyle.Fixed3D;
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                dataGridView.AutoGenerateColumns = false;

                dataGridView.Columns[0].ReadOnly = true;
                dataGridView.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
                dataGridView.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;

                dataGridView.CellValueChanged += dataGridView_CellValueChanged;
                dataGridView.SelectionChanged += dataGridView_SelectionChanged;
                dataGridView.EditingControlShowing += dataGridView_EditingControlShowing;

                // Default options are written back only when this box loses focus, whereas the
                // environment box writes on every TextChanged.
                txtDefaultOpts.LostFocus += DefaultOpts_LostFocus;

                this.FillControls();
            }
        }

        /// <summary>
        /// This method will subscribe to a combobox control.
        /// </summary>
        /// <param name="sender">DataGridView</param>
        /// <param name="e">EditingControlShowingEventArgs</param>
        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Attaches GotFocus to the first combo editing control shown and then unsubscribes
            // itself, so later edits add no further GotFocus handlers. This relies on the grid
            // handing the same editing control to later combo cells.
            if (e.Control is DataGridViewComboBoxEditingControl cb)
            {
                cb.GotFocus += comboControl_GotFocus;
                dataGridView.EditingControlShowing -= dataGridView_EditingControlShowing;
            }
        }

        /// <summary>
        /// This method will subscribe and unsubscribe to the comboControl's events.
        /// </summary>
        /// <param name="sender">DataGridView</param>
        /// <param name="e">EventArgs</param>
        private void comboControl_GotFocus(object sender, EventArgs e)
        {
            if (dataGridView.EditingControl is DataGridViewComboBoxEditingControl cb)
            {
                // Each focus attaches this pair of handlers and comboControl_LostFocus removes
                // both, so a focus-and-blur cycle leaves the subscription count where it started.
                cb.SelectedIndexChanged += comboControl_SelectedIndexChanged;
                cb.LostFocus += comboControl_LostFocus;
            }
        }

        /// <summary>
        /// LostFocus unsubscription method.
        /// </summary>
        /// <param name="sender">DataGridView</param>
        /// <param name="e">EventArgs</param>
        private void comboControl_LostFocus(object sender, EventArgs e)
        {
            if (dataGridView.EditingControl is DataGridViewComboBoxEditingControl cb)
            {
                cb.SelectedIndexChanged -= comboControl_SelectedIndexChanged;
                cb.LostFocus -= comboControl_LostFocus;
            }
        }
        /// <summary>
        /// This event is triggered when the user selects a new value in a combobox.
        /// It changes the selected compiler of the current suite and updates the text boxes.
        /// </summary>
        /// <param name="sender">DataGridViewComboBoxEditingControl</param>
        /// <param name="e">EventArgs</param>
        private void comboControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is DataGridViewComboBoxEditingControl cb)
            {
                // The toolset name in column 0 of the current row is the key into
                // Page.DPCPPSuites, so this requires a current row while a combo is being edited.
                DPCPPSuite suite = this.Page.DPCPPSuites[dataGridView.Rows[dataGridView.CurrentRow.Index].Cells[0].Value as string];
                Compiler currentCompiler = cb.SelectedItem as Compiler;
                // GetKeyByValue maps the chosen Compiler back to its CompilerKey. Only a compiler
                // found in this suite changes SelectedCompiler, and SaveSettingsToStorage later
                // compares that key with the last saved one.
                if (currentCompiler != null && suite.GetKeyByValue(currentCompiler) != null)
                {
                    suite.SelectedCompiler = suite.GetKeyByValue(currentCompiler);

                    this.txtDefaultOpts.Text = currentCompiler.DefaultOptions;
                    // Assigning this text raises txtEnvironment_TextChanged, which writes the same
                    // value back to the active compiler and refreshes the tooltip.
                    this.txtEnvironment.Text = currentCompiler.EnvVariables;
                    this.txtCTInfo.Text = currentCompiler.CompilerInfo;
                }
            }
        }

        /// <summary>
        /// This event updates the info in the corresponding text boxes.
        /// </summary>
        /// <param name="sender">DataGridView</param>
        /// <param name="e">EventArgs</param>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Column 1 can still hold a display-name string rather than a Compiler. In that case
            // the pattern match below fails and the boxes keep their previous text.
            if (dataGridView.CurrentCell?.Value != null && dataGridView.CurrentRow.Cells[1].Value != null)
            {
                if (dataGridView.CurrentRow.Cells[1].Value is Compiler currentCompiler)
                {
                    this.txtDefaultOpts.Text = currentCompiler.DefaultOptions;
                    this.txtEnvironment.Text = currentCompiler.EnvVariables;
                    this.txtCTInfo.Text = currentCompiler.CompilerInfo;
                }
            }
        }

        /// <summary>
        /// This event manages the change of values in combobox cells (2-Cell index). 
        /// It has to use its own if conditions to check for null values due to GridView's particularities.
        /// </summary>
        /// <param name="sender">DataGridView</param>
        /// <param name="e">DataGridViewCellEventArgs</param>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // After a combo commit, column 1 can hold a display-name string. This handler swaps
            // the string for the matching Compiler object from the row's suite, so the handlers
            // that read Cells[1].Value as Compiler can find it.
            if (e.ColumnIndex == 1 && dataGridView.CurrentCell?.Value != null)
            {
                object cellValue = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (cellValue is String)
                {
                    String toolsetName = dataGridView.Rows[e.RowIndex].Cells[0].Value as string;
                    if (toolsetName != null)
                    {
                        Compiler compiler = Page.DPCPPSuites[toolsetName].GetCompilerByDisplayName(cellValue.ToString());
                        if (compiler != null)
                        {
                            // The handler is detached around the assignment because setting the
                            // value would raise CellValueChanged again and re-enter this method.
                            dataGridView.CellValueChanged -= dataGridView_CellValueChanged;
                            dataGridView.CurrentCell.Value = compiler;
                            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row for each suite with at least one compiler in MapGuids and skips suites
        /// whose map is empty. Example: with three suites and an empty map in the second, the grid
        /// has two rows and row 1 is suite 2. Lookups therefore go by the toolset name in column 0,
        /// not by row index.
        /// </summary>
        public void FillControls()
        {
            dataGridView.Rows.Clear();

            for (int i = 0; i < Page.DPCPPSuites.Count; i++)
            {
                DPCPPSuite suite = Page.DPCPPSuites[i];

                if (suite.MapGuids.Count > 0)
                {
                    DataGridViewTextBoxCell txtCell;
                    DataGridViewRow row = new DataGridViewRow();

                    txtCell = new DataGridViewTextBoxCell();
                    txtCell.Value = suite.PlatformToolset;

                    row.Cells.Add(txtCell);

                    var cboCompiler = new DataGridViewComboBoxCell();
                    // The combo items are the Compiler objects themselves, in MapGuids.Values
                    // order. The starting value is the compiler stored under SelectedCompiler, so
                    // that key must be present in MapGuids.
                    suite.MapGuids.Values.ToList().ForEach(value => cboCompiler.Items.Add(value));
                    cboCompiler.Value = suite.MapGuids[suite.SelectedCompiler];
                    cboCompiler.ReadOnly = false;

                    row.Cells.Add(cboCompiler);
                    dataGridView.Rows.Add(row);
                    // A cell has an OwningColumn only once its row is in the grid, so this runs
                    // after Rows.Add. Fill overrides the grid-wide AllCells sizing for the
                    // compiler column.
                    cboCompiler.OwningColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
        }

        /// <summary>
        /// This event will set the DefaultOption text based on the current compiler values.
        /// </summary>
        /// <param name="sender">DefaultOptions Text</param>
        /// <param name="e">EventArgs</param>
        private void DefaultOpts_LostFocus(object sender, EventArgs e)
        {
            // Modified becomes true only through user typing, so the text assigned by the
            // selection handlers never triggers a write. Resetting it at the end makes a later
            // blur without edits do nothing.
            if (dataGridView.CurrentCell?.Value != null && dataGridView.CurrentRow.Cells[1].Value != null && txtDefaultOpts.Modified)
            {
                Compiler currentCompiler = null;
                LatestCompiler currentLatestCompiler = null;
                // While the combo is still in edit mode, the cell's Value is the last committed
                // compiler and EditedFormattedValue is the name now shown. The compiler is
                // therefore looked up by that name.
                if (dataGridView.CurrentCell.IsInEditMode)
                {
                    String compilerName = dataGridView.CurrentCell.EditedFormattedValue as string;
                    DPCPPSuite suite = Page.DPCPPSuites[dataGridView.Rows[dataGridView.CurrentRow.Index].Cells[0].Value as string];
                    if (suite != null)
                    {
                        currentCompiler = suite.GetCompilerByDisplayName(compilerName);
                        currentLatestCompiler = currentCompiler as LatestCompiler;
                    }
                }
                else
                {
                    var cellValue = dataGridView.CurrentRow.Cells[1].Value;
                    currentCompiler = cellValue as Compiler;
                    currentLatestCompiler = cellValue as LatestCompiler;
                }

                if (currentCompiler != null)
                {
                    // Options chosen on a LatestCompiler entry go to its Parent.
                    // SaveSettingsToStorage skips LatestCompiler entries, so only the parent's
                    // value is saved.
                    if (currentLatestCompiler != null)
                    {
                        currentLatestCompiler.Parent.DefaultOptions = txtDefaultOpts.Text;
                    }
                    else
                    {
                        currentCompiler.DefaultOptions = txtDefaultOpts.Text;
                    }
                }

                txtDefaultOpts.Modified = false;
            }
        }

        /// <summary>
        /// Resolves the compiler to edit in the same way as DefaultOpts_LostFocus: the edited
        /// display name while the cell is in edit mode, otherwise the committed cell value. A
        /// LatestCompiler is replaced by its Parent, and the result is null when no current cell or
        /// compiler value exists or the name is not found in the suite.
        /// </summary>
        private Compiler GetActiveCompiler()
        {
            Compiler selectedCompiler = null;
            if (dataGridView.CurrentCell?.Value != null && dataGridView.CurrentRow.Cells[1].Value != null)
            {
                if (dataGridView.CurrentCell.IsInEditMode)
                {
                    var compilerName = dataGridView.CurrentCell.EditedFormattedValue as string;
                    DPCPPSuite suite = Page.DPCPPSuites[dataGridView.Rows[dataGridView.CurrentRow.Index].Cells[0].Value as string];
                    if (suite != null)
                        selectedCompiler = suite.GetCompilerByDisplayName(compilerName);
                }
                else
                    selectedCompiler = dataGridView.CurrentRow.Cells[1].Value as Compiler;

                if (selectedCompiler != null)
                {
                    LatestCompiler latestCompiler = selectedCompiler as LatestCompiler;
                    if (latestCompiler != null)
                        selectedCompiler = latestCompiler.Parent;
                }
            }

            return selectedCompiler;
        }

        /// <summary>
        /// This event will reset the Suites to a default (latest installed compilers).
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">EventArgs</param>
        private void btnResetToDef_Click(object sender, EventArgs e)
        {
            // Each suite returns to its latest-compiler key, and every compiler in its map,
            // LatestCompiler entries included, loses its default options and environment. The grid
            // is then rebuilt from the reset suites. SaveSettingsToStorage later writes whichever
            // of these values differ from the last saved copy.
            for (int i = 0; i < Page.DPCPPSuites.Count; i++)
            {
                DPCPPSuite suite = Page.DPCPPSuites[i];
                suite.SelectedCompiler = suite.GetLatestCompilerKey();
                suite.MapGuids.Values.ToList().ForEach(compiler =>
                {
                    compiler.DefaultOptions = "";
                    compiler.EnvVariables = "";
                });
            }

            this.FillControls();
            Page.ResetSettings();
        }

        private void btnEnv_Click(object sender, EventArgs e)
        {
            // The modal editor starts from the current text, and only OK copies its result back.
            // That assignment fires txtEnvironment_TextChanged, which stores the result on the
            // active compiler. The using block disposes the dialog after it closes.
            using (var editor = new Pages.EnvironmentEditor())
            {
                editor.Variables = txtEnvironment.Text;
                if (editor.ShowDialog(editor.Owner) == System.Windows.Forms.DialogResult.OK)
                {
                    txtEnvironment.Text = editor.Variables;
                }
            }
        }

        private void txtEnvironment_TextChanged(object sender, EventArgs e)
        {
            // The text is stored on the active compiler only while a current cell and a compiler
            // value exist. The tooltip is refreshed in every case, so long variable lists can be
            // read in full.
            if (dataGridView.CurrentCell?.Value != null && dataGridView.CurrentRow.Cells[1].Value != null)
            {
                var activeCompiler = this.GetActiveCompiler();
                if (activeCompiler != null)
                {
                    activeCompiler.EnvVariables = txtEnvironment.Text;
                }
            }

            txtEnvToolTip.SetToolTip(txtEnvironment, txtEnvironment.Text);
        }
    }
}
