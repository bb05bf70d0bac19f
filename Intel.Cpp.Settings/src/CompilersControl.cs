/*
 * A settings control lets the user choose, for each platform and each toolset, which compiler
 * revision is used and edit that compiler's default options and, for some suites, its environment
 * variables. On Load it asks RegLoader for platforms; if there are none it hides everything except
 * a notice, otherwise it sets up the grid, binds a sorted platform list to the combo box and fills
 * the grid. FillControls rebuilds the rows from Page.MapPlatforms: each row holds a CICSuite in a
 * read-only cell and a combo cell of its CICCompiler objects. Grid and combo events send the
 * chosen compiler to onCompilerChanged, which fills the text boxes; edits in those boxes are
 * written back to the compiler objects, and each suite's SelectedRevision records the choice. The
 * CODE_ANALYSIS symbol keeps the SuppressMessage attribute on FillControls, since that attribute
 * is conditional on it.
 */
#define CODE_ANALYSIS


using System;
using Microsoft.VisualStudio.Shell;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Intel.Misc.Utilities.ToolsOptions;
using Intel.Misc.Utilities;
using System.Resources;
using SYCLToolsets.ToolOptions;
using SYCLToolsets.ToolOptions.Pages;


namespace Intel.Cpp.Settings
{
  public class CompilersControl : UserControlEx
  {
    /// <summary>
    /// Holds the environment tooltip so that Dispose releases it.
    /// </summary>
    private IContainer components = null;
    private GroupBox groupBox;
    private Button btnResetToDef;
    private TextBox txtCompInfo;
    private Label lblCompInfo;
    private TextBox txtDefOpts;
    private Label lblDefOpts;
    private Label lblEnvironment;
    private TextBox txtEnvironment;
    private Panel panel1;
    private Label lblPlatform;
    private DataGridViewEx dataGridView;
    private ComboBox comboPlatform;
    private Label labelNoCompilers;
    /// <summary>
    /// This flag is per instance, so the one-time setup in Load runs once for each instance of
    /// this control.
    /// </summary>
    private bool isInitialized {get; set; }
  
    private Button btnEnv;
    private ToolTip txtEnvToolTip;

    /// <summary>
    /// Page is set before InitializeComponent, and the Load and fill code read it later.
    /// </summary>
    public CompilersControl( CompilersPage page )
    {
       Page = page;
       InitializeComponent();
    }
    public CompilersPage Page {get; set;}

    /// <summary>
    /// Maps the text shown in comboPlatform to its PlatformInfo; the combo is bound to it, so
    /// SelectedItem is a KeyValuePair of these two types.
    /// </summary>
    private IDictionary<string, PlatformInfo> ComboBoxItems {get; set;}

    private void CompilerSelectionControl_Load( object sender, EventArgs e )
    {
       // The guard stops columns and event handlers from being added twice if Load is raised
       // again.
       if ( !isInitialized )
       {
          isInitialized = true;
          string[] platforms = RegLoader.GetPlatforms();
          // With no platforms, every input is disabled and hidden, labelNoCompilers is shown, and
          // no grid columns or handlers are set up.
          if ( platforms == null || platforms.Length == 0 )
          {
              dataGridView.Enabled = false; dataGridView.Visible = false;
              comboPlatform.Enabled = false; comboPlatform.Visible = false;
              btnResetToDef.Enabled = false; btnResetToDef.Visible = false;
              btnEnv.Enabled = false; btnEnv.Visible = false;
              txtDefOpts.Enabled = false; txtDefOpts.Visible = false;
              txtEnvironment.Enabled = false; txtEnvironment.Visible = false;
              groupBox.Visible = false;
              lblPlatform.Visible = false; lblDefOpts.Visible = false;
              lblCompInfo.Visible = false; lblEnvironment.Visible = false;
              txtCompInfo.Enabled = false; txtCompInfo.Visible = false;
              labelNoCompilers.Visible = true;
              return;
          }

          // The code relies on the column order: column 0 holds the CICSuite and column 1 holds
          // the selected CICCompiler.
          dataGridView.Columns.Add( "Toolset", IntelCppOptPkg.GetResourceString("PlatformToolset"));
          dataGridView.Columns.Add( "Compiler", IntelCppOptPkg.GetResourceString("SelectedCompiler"));
          dataGridView.BorderStyle = BorderStyle.Fixed3D;
          dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
          dataGridView.AutoGenerateColumns = false;
          dataGridView.Columns[0].ReadOnly = true;
          dataGridView.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
          dataGridView.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
          dataGridView.CellValueChanged += new DataGridViewCellEventHandler(dataGridView_CellValueChanged);
          dataGridView.SelectionChanged += new EventHandler(dataGridView_SelectionChanged);
          dataGridView.EditingControlShowing +=
             new DataGridViewEditingControlShowingEventHandler(dataGridView_EditingControlShowing);
          // Default options are saved to the compiler when the box loses focus, not on each
          // keystroke.
          txtDefOpts.LostFocus += new EventHandler(DefOpts_LostFocus);

          ComboBoxItems = GetComboBoxItems();
          comboPlatform.DataSource = new BindingSource( ComboBoxItems, null );
          comboPlatform.DisplayMember = "Key";
          comboPlatform.ValueMember = "Value";
          // FillControls clears the rows first, so it is safe to call it below even if this index
          // change has already filled the grid.
          if ( comboPlatform.Items.Count > 0 )
          {
             comboPlatform.SelectedIndex = 0;
          }

          FillControls();
       }
    }

#region Controls Filling

    /// <summary>
    /// Only x64 keys include the target platform, so several x64 mappings with different targets
    /// stay distinct; for example x64 with target T shows as "x64 (T)". Other platforms use the VC
    /// name alone, and Add throws if two mappings give the same key. The SortedDictionary orders
    /// the combo items by key.
    /// </summary>
    private IDictionary<string /* Visual Studio, e.g. Win32 */, PlatformInfo> GetComboBoxItems()
    {
       IDictionary<string, PlatformInfo> dict = new SortedDictionary<string, PlatformInfo>();
       for ( int i = 0; i < RegLoader.MapPlatforms.Count; i++ )
       {
          string vcPlatform = (RegLoader.MapPlatforms[i].PlatformName).GetVCPlatformName();
          if ( vcPlatform == "x64" )
          {
             dict.Add( vcPlatform + " (" + RegLoader.MapPlatforms[i].TargetPlatformName + ")",
                new PlatformInfo( vcPlatform, RegLoader.MapPlatforms[i].TargetPlatformName ) );
          }
          else
          {
             dict.Add( vcPlatform,
                new PlatformInfo( vcPlatform, RegLoader.MapPlatforms[i].TargetPlatformName ) );
          }
       }
       return dict;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
       Justification=
          "Everithing is disposed in Dispose()" )]
    public void FillControls()
    {
       // With no platform selected, the grid is left as it is.
       if ( comboPlatform.SelectedItem == null )
          return;

       dataGridView.Rows.Clear();
       // The VC name stored in PlatformInfo is turned back into the IC name, which is the key of
       // Page.MapPlatforms.
       string platform = ( ( (KeyValuePair<string, PlatformInfo>) comboPlatform.SelectedItem ).Value.Platform ).GetICPlatformName();

       try
       {
          // If Page has no entry for this platform, the KeyNotFoundException is caught below and
          // the grid stays empty after the clear.
          SortedDictionary<string /* toolset, keys */, CICSuite> suites =
             Page.MapPlatforms[platform].MapSuites;

          if ( suites.Count > 0 )
          {
             foreach ( KeyValuePair<string, CICSuite> suitPair in suites )
             {
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewCell[] cells = new DataGridViewCell[2];
                DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
                // The cell value is the CICSuite object itself; later handlers read it back from
                // Cells[0].Value.
                textCell.Value = suitPair.Value;
                row.Cells.Add( textCell );
                DataGridViewComboBoxCell cboCompiler = new DataGridViewComboBoxCell();

                // Fill the items
                suites[ suitPair.Value.Name ].MapCompilers.ForEach( delegate( KeyValuePair<int, CICCompiler> compPair )
                {
                   cboCompiler.Items.Add( compPair.Value );
                } );

                // Set selected compiler
                if ( suitPair.Value.SelectedRevision != CICCompiler.Latest )
                {
                   cboCompiler.Value = suitPair.Value.GetCompiler( suitPair.Value.SelectedRevision );
                }
                else
                {
                   cboCompiler.Value = (CICCompiler) cboCompiler.Items[cboCompiler.Items.Count - 1];
                }
                cboCompiler.ReadOnly = false;
                row.Cells.Add( cboCompiler );

                dataGridView.Rows.Add( row );

                // OwningColumn exists only once the cell belongs to a grid, so this step must come
                // after Rows.Add.
                cboCompiler.OwningColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
             }
          }
       }
       catch ( KeyNotFoundException ) {}
    }

#endregion

#region Interface stuff

    /// <summary>
    /// A pending grid edit is committed, or dropped when cancel is true. Moving the current cell to
    /// column 0 of the same row then ends edit mode on the compiler combo. A null CurrentCell is
    /// ignored through the caught NullReferenceException.
    /// </summary>
    public void BeforeCommit( bool cancel )
    {
       if ( dataGridView.IsCurrentCellInEditMode )
       {
          if ( cancel )
          {
             dataGridView.CancelEdit();
          }
          else
          {
             dataGridView.CommitEdit( DataGridViewDataErrorContexts.Commit );
          }

          try
          {
             dataGridView.CurrentCell = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[0];
          }
          catch ( NullReferenceException ) {}
       }
    }
    /// <summary>
    /// The overload without arguments commits the pending edit.
    /// </summary>
    public void BeforeCommit()
    {
       BeforeCommit( false );
    }

    private void comboPlatform_SelectedIndexChanged( object sender, EventArgs e )
    {
       // The pending edit must be committed into its suite before FillControls clears the rows for
       // the new platform.
       BeforeCommit();

       FillControls();
    }


    /// <summary>
    /// Pending edits are dropped. Then, for every platform in the combo, each suite is set back to
    /// Latest, and each compiler gets its HKLMDefaultOptions back and empty environment variables.
    /// The grid is then rebuilt and Page is told to reset.
    /// </summary>
    private void btnResetToDef_Click( object sender, EventArgs e )
    {
       BeforeCommit( true );

       foreach ( KeyValuePair<string, PlatformInfo> pair in comboPlatform.Items )
       {
          string icPlatform = pair.Value.Platform.GetICPlatformName();
          SortedDictionary<string /* toolset, keys */, CICSuite> suites =
             Page.MapPlatforms[icPlatform].MapSuites;
          if ( suites.Count > 0 )
          {
             foreach ( KeyValuePair<string, CICSuite> suitePair in suites )
             {
                suitePair.Value.SelectedRevision = CICCompiler.Latest;
                suites[suitePair.Value.Name].MapCompilers.ForEach( delegate( KeyValuePair<int, CICCompiler> compPair )
                {
                   compPair.Value.DefaultOptions = compPair.Value.HKLMDefaultOptions;
                   compPair.Value.EnvVariables = "";
                } );
             }
          }
       }
       FillControls();
       Page.ResetSettings();
    }

    // Maintain the compiler setting for a selected row.
    private void DefOpts_LostFocus( object sender, EventArgs e )
    {
       // Modified is true only after the user edits the text, and it is cleared at the end, so a
       // later loss of focus with no edit writes nothing.
       if ( dataGridView.CurrentCell.Value != null && dataGridView.CurrentRow.Cells[1].Value != null &&
          txtDefOpts.Modified )
       {
          CICCompiler compiler = null;
          CICLatestCompiler latestCompiler = null;
          // While the combo is being edited, the cell Value still holds the old compiler, so the
          // compiler is looked up from the text shown in the editor.
          if ( dataGridView.CurrentCell.IsInEditMode )
          {
             string compName = dataGridView.CurrentCell.EditedFormattedValue as string;
             CICSuite suit = dataGridView.Rows[dataGridView.CurrentRow.Index].Cells[0].Value as CICSuite;
             if ( suit != null )
             {
                compiler = suit.GetCompilerByDisplayName( compName );
                latestCompiler = compiler as CICLatestCompiler;
             }
          }
          else
          {
             object comp = dataGridView.CurrentRow.Cells[1].Value;
             compiler = comp as CICCompiler;
             latestCompiler = comp as CICLatestCompiler;
          }

          if ( compiler != null )
          {
             // A CICLatestCompiler entry keeps no options of its own; they are stored on its
             // Parent compiler.
             if ( latestCompiler != null )
             {
                latestCompiler.Parent.DefaultOptions = txtDefOpts.Text;
             }
             else
             {
                compiler.DefaultOptions = txtDefOpts.Text;
             }
          }
          txtDefOpts.Modified = false;
       }
    }

    /// <summary>
    /// A committed combo edit can leave a display string in the cell. It is replaced with the
    /// matching CICCompiler, and the handler is detached meanwhile so that the assignment does not
    /// run this method again. The suite then stores Latest for the latest entry, or else the
    /// compiler's Revision.
    /// </summary>
    private void dataGridView_CellValueChanged( object sender, DataGridViewCellEventArgs e )
    {
       if ( e.ColumnIndex == 1 && dataGridView.CurrentCell.Value != null )
       {
          object val = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

          if ( val is string )
          {
             CICSuite suite = dataGridView.Rows[e.RowIndex].Cells[0].Value as CICSuite;
             if ( suite != null )
             {
                CICCompiler compiler = suite.GetCompilerByDisplayName( (string)val );
                if ( compiler != null )
                {
                   dataGridView.CellValueChanged -= new DataGridViewCellEventHandler( dataGridView_CellValueChanged );
                   dataGridView.CurrentCell.Value = compiler;
                   dataGridView.CellValueChanged += new DataGridViewCellEventHandler( dataGridView_CellValueChanged );
                   suite.SelectedRevision = (compiler as CICLatestCompiler) != null ? CICCompiler.Latest : compiler.Revision;
                }
             }
          }
       }
    }
    private void dataGridView_SelectionChanged( object sender, EventArgs e )
    {
       // Refreshes the detail boxes from the compiler in the newly current row.
       if ( dataGridView.CurrentCell.Value != null && dataGridView.CurrentRow.Cells[1].Value != null )
       {
          CICCompiler compiler = dataGridView.CurrentRow.Cells[1].Value as CICCompiler;
          onCompilerChanged( compiler );
       }
    }

    void dataGridView_EditingControlShowing( object sender, DataGridViewEditingControlShowingEventArgs e )
    {
       // The grid reuses its editing control, so the handlers added here are removed in
       // comboControl_Leave to stop them from stacking up. Removing a new delegate works because
       // delegates built from the same method on the same object are equal.
       DataGridViewComboBoxEditingControl combo = e.Control as DataGridViewComboBoxEditingControl;
       if ( combo != null )
       {
          combo.SelectedIndexChanged += new EventHandler( comboControl_SelectedIndexChanged );
          combo.Leave += new EventHandler( comboControl_Leave );
       }
    }

    private void comboControl_Leave( object sender, EventArgs e )
    {
       DataGridViewComboBoxEditingControl combo = dataGridView.EditingControl as DataGridViewComboBoxEditingControl;
       if ( combo != null )
       {
          combo.SelectedIndexChanged -= new EventHandler( comboControl_SelectedIndexChanged );
          combo.Leave -= new EventHandler( comboControl_Leave );
       }
    }

    /// <summary>
    /// Updates the detail boxes while the user changes the dropdown, before the cell value is
    /// committed.
    /// </summary>
    private void comboControl_SelectedIndexChanged( object sender, EventArgs e )
    {
       DataGridViewComboBoxEditingControl combo = sender as DataGridViewComboBoxEditingControl;

       if ( combo != null )
       {
          CICCompiler compiler = combo.SelectedItem as CICCompiler;
          if ( compiler != null )
          {
             onCompilerChanged( compiler );
          }
       }
    }

    #region Environment Variables processing

    private void btnEnv_Click( object sender, EventArgs e )
    {
      using ( EnvironmentEditor edt = new EnvironmentEditor() )
      {
        edt.Variables = txtEnvironment.Text;
        // Only OK copies the edited text back; the TextChanged that follows stores it on the
        // active compiler.
        if ( edt.ShowDialog( edt.Owner ) == DialogResult.OK )
        {
          txtEnvironment.Text = edt.Variables;
        }
      }
      
    }

    private void txtEnvironment_TextChanged( object sender, EventArgs e )
    {
       if ( dataGridView.CurrentCell.Value != null && dataGridView.CurrentRow.Cells[1].Value != null )
       {
          CICCompiler compiler = GetActiveCompiler();
          if ( compiler != null )
          {
             compiler.EnvVariables = txtEnvironment.Text;
          }
       }
       // The tooltip shows the full variable text, even when no compiler is active.
       txtEnvToolTip.SetToolTip( txtEnvironment, txtEnvironment.Text );
    }

    #endregion

    private void onCompilerChanged( CICCompiler compiler )
    {
       if ( compiler != null )
       {
          txtDefOpts.Text = compiler.DefaultOptions;
          txtCompInfo.Text = compiler.CompilerInfo;
          CICSuite suite = compiler.Suite as CICSuite;
          // The environment controls are shown only for suites whose IsICXSuite returns true;
          // otherwise txtEnvironment keeps its previous text, hidden.
          if ( suite != null && suite.IsICXSuite() )
          {
            txtEnvironment.Visible = true;
            lblEnvironment.Visible = true;
			btnEnv.Visible = true;
            txtEnvironment.Text = compiler.EnvVariables;
          }
          else
          {
            txtEnvironment.Visible = false;
            lblEnvironment.Visible = false;
			btnEnv.Visible = false;
          }
       }
    }

    /// <summary>
    /// Resolves the compiler the same way as DefOpts_LostFocus, then swaps a CICLatestCompiler for
    /// its Parent, so edits go to the real compiler. Returns null when the row has no suite or no
    /// compiler.
    /// </summary>
    private CICCompiler GetActiveCompiler()
    {
       CICCompiler compiler = null;
       if ( dataGridView.CurrentCell.Value != null && dataGridView.CurrentRow.Cells[1].Value != null )
       {
          if ( dataGridView.CurrentCell.IsInEditMode )
          {
             string compName = dataGridView.CurrentCell.EditedFormattedValue as string;
             CICSuite suit = dataGridView.Rows[dataGridView.CurrentRow.Index].Cells[0].Value as CICSuite;
             if ( suit != null )
             {
                compiler = suit.GetCompilerByDisplayName( compName );
             }
          }
          else
          {
             compiler = dataGridView.CurrentRow.Cells[1].Value as CICCompiler;
          }

          if ( compiler != null )
          {
             CICLatestCompiler latest = compiler as CICLatestCompiler;
             if ( latest != null )
             {
                compiler = latest.Parent;
             }
          }
       }
       return compiler;
    }
#endregion

    /// <summary>
    /// components owns the tooltip; the controls are disposed by the base class.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
       if ( disposing && ( components != null ) )
       {
          components.Dispose();
       }
       base.Dispose( disposing );
    }

    /// <summary>
    /// Layout and text come from the resource file through ApplyResources. This is also where the
    /// Load, reset, platform, environment text and environment button handlers are attached.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompilersControl));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
      this.btnResetToDef = new System.Windows.Forms.Button();
      this.comboPlatform = new System.Windows.Forms.ComboBox();
      this.groupBox = new System.Windows.Forms.GroupBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.lblPlatform = new System.Windows.Forms.Label();
      this.lblDefOpts = new System.Windows.Forms.Label();
      this.txtDefOpts = new System.Windows.Forms.TextBox();
      this.lblEnvironment = new System.Windows.Forms.Label();
      this.txtEnvironment = new System.Windows.Forms.TextBox();
      this.btnEnv = new System.Windows.Forms.Button();
      this.lblCompInfo = new System.Windows.Forms.Label();
      this.txtCompInfo = new System.Windows.Forms.TextBox();
      this.dataGridView = new DataGridViewEx();
      this.labelNoCompilers = new System.Windows.Forms.Label();
      this.txtEnvToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.groupBox.SuspendLayout();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
      this.SuspendLayout();
      // 
      // btnResetToDef
      // 
      resources.ApplyResources(this.btnResetToDef, "btnResetToDef");
      this.btnResetToDef.Name = "btnResetToDef";
      this.btnResetToDef.UseVisualStyleBackColor = true;
      this.btnResetToDef.Click += new System.EventHandler(this.btnResetToDef_Click);
      // 
      // comboPlatform
      // 
      this.comboPlatform.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboPlatform.FormattingEnabled = true;
      resources.ApplyResources(this.comboPlatform, "comboPlatform");
      this.comboPlatform.Name = "comboPlatform";
      this.comboPlatform.SelectedIndexChanged += new System.EventHandler(this.comboPlatform_SelectedIndexChanged);
      // 
      // groupBox
      // 
      resources.ApplyResources(this.groupBox, "groupBox");
      this.groupBox.Controls.Add(this.panel1);
      this.groupBox.Controls.Add(this.btnResetToDef);
      this.groupBox.Name = "groupBox";
      this.groupBox.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.lblPlatform);
      this.panel1.Controls.Add(this.comboPlatform);
      this.panel1.Controls.Add(this.lblDefOpts);
      this.panel1.Controls.Add(this.txtDefOpts);
      this.panel1.Controls.Add(this.lblEnvironment);
      this.panel1.Controls.Add(this.txtEnvironment);
      this.panel1.Controls.Add(this.btnEnv);
      this.panel1.Controls.Add(this.lblCompInfo);
      this.panel1.Controls.Add(this.txtCompInfo);
      this.panel1.Controls.Add(this.dataGridView);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // lblPlatform
      // 
      resources.ApplyResources(this.lblPlatform, "lblPlatform");
      this.lblPlatform.Name = "lblPlatform";
      // 
      // lblDefOpts
      // 
      resources.ApplyResources(this.lblDefOpts, "lblDefOpts");
      this.lblDefOpts.Name = "lblDefOpts";
      // 
      // txtDefOpts
      // 
      resources.ApplyResources(this.txtDefOpts, "txtDefOpts");
      this.txtDefOpts.Name = "txtDefOpts";
      // 
      // lblEnvironment
      // 
      resources.ApplyResources(this.lblEnvironment, "lblEnvironment");
      this.lblEnvironment.Name = "lblEnvironment";
      // 
      // txtEnvironment
      // 
      resources.ApplyResources(this.txtEnvironment, "txtEnvironment");
      this.txtEnvironment.Name = "txtEnvironment";
      this.txtEnvironment.TextChanged += new System.EventHandler(this.txtEnvironment_TextChanged);
      // 
      // btnEnv
      // 
      resources.ApplyResources(this.btnEnv, "btnEnv");
      this.btnEnv.Name = "btnEnv";
      this.btnEnv.UseVisualStyleBackColor = true;
      this.btnEnv.Click += new System.EventHandler(this.btnEnv_Click);
      // 
      // lblCompInfo
      // 
      resources.ApplyResources(this.lblCompInfo, "lblCompInfo");
      this.lblCompInfo.Name = "lblCompInfo";
      // 
      // txtCompInfo
      // 
      resources.ApplyResources(this.txtCompInfo, "txtCompInfo");
      this.txtCompInfo.Name = "txtCompInfo";
      this.txtCompInfo.ReadOnly = true;
      // 
      // dataGridView
      // 
      this.dataGridView.AllowUserToAddRows = false;
      this.dataGridView.AllowUserToDeleteRows = false;
      this.dataGridView.AllowUserToResizeRows = false;
      this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.dataGridView.CausesValidation = false;
      resources.ApplyResources(this.dataGridView, "dataGridView");
      dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Desktop;
      dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridView.DefaultCellStyle = dataGridViewCellStyle;
      this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
      this.dataGridView.GridColor = System.Drawing.SystemColors.MenuBar;
      this.dataGridView.MultiSelect = false;
      this.dataGridView.Name = "dataGridView";
      this.dataGridView.RowHeadersVisible = false;
      this.dataGridView.RowTemplate.Height = 28;
      this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dataGridView.ShowCellErrors = false;
      this.dataGridView.ShowEditingIcon = false;
      this.dataGridView.ShowRowErrors = false;
      // 
      // labelNoCompilers
      // 
      resources.ApplyResources(this.labelNoCompilers, "labelNoCompilers");
      this.labelNoCompilers.Name = "labelNoCompilers";
      // 
      // CompilersControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.Controls.Add(this.labelNoCompilers);
      this.Controls.Add(this.groupBox);
      this.Name = "CompilersControl";
      this.Load += new System.EventHandler(this.CompilerSelectionControl_Load);
      this.groupBox.ResumeLayout(false);
      this.groupBox.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }

  /// <summary>
  /// The value behind each platform combo item. Platform holds the VC name, which FillControls and
  /// the reset handler turn into the IC name used as the Page.MapPlatforms key.
  /// </summary>
  public class PlatformInfo
  {
     public string Platform { get; set; }
     public string TargetPlatform {get; set; }
     public PlatformInfo( string platform, string target )
     {
        this.Platform = platform;
        this.TargetPlatform = target;
     }
  }
}
