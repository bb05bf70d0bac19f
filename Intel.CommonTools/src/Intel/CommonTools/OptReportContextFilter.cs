/*
 * Keeps the filter state of an optimization report tool window and turns it into LINQ expression
 * predicates over the provider's CategorizedMessage and LoopBasedDetailedMessage tables. Three
 * parts are combined: a location filter (current function, selection, file, project or open
 * documents, one at a time through CurrentFilter), a component filter built from seven show
 * toggles, and a search-pattern filter. SetFilterPredicate gives the provider one predicate
 * without the location part for adornments and one with it for the tool window. Settings are read
 * from the registry in the constructor, and the setters of persisted values write them back. Most
 * setters end in UpdateLocalFilter, which rebuilds the predicates, composes the pane caption and
 * raises OnUpdateCaption and OnUpdateFilter; UpdateInfo also recounts the totals per component for
 * the button captions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;

namespace Intel.CommonTools
{
  public partial class OptReportContextFilter : BaseViewModel
  {

    #region data_section
    /// <summary>
    /// The package's reports provider serves three roles here: it holds the message tables counted
    /// below, it supplies the registry path for persisted settings, and it receives the two
    /// combined predicates.
    /// </summary>
    CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;
    #endregion // data_section

    #region Class_internal_search_duplicated_section
    /// <summary>
    /// Search box model. Its PropertyChanged handler is attached in the constructor, so a change to
    /// SearchPattern reruns UpdateInfo and rebuilds every predicate.
    /// </summary>
    public SearchPatternFilter searchPatternFilter { get; private set; }
    #endregion // Class_internal_search_duplicated_section

    #region FilterForSourceLinesDescriptors
    // start -  filter for current function
    public int FilterTopLine;
    /// <summary>
    /// FilterTopLine and FilterBottomLine are the line range used by the current-function filter,
    /// with both bounds inclusive. SetFunctionSelectionAsync records them, and
    /// createFilterPredicateAsync reads them back for the active document.
    /// </summary>
    public int FilterBottomLine;
    /// <summary>
    /// Function name shown in the pane caption for the current-function filter. It is empty when no
    /// function was found.
    /// </summary>
    public string FilterFunctionName;

    /// <summary>
    /// Resets the range to the -1 sentinel. As a result, the comparison at the end of
    /// SetFunctionSelectionAsync sees a change against any real line number.
    /// </summary>
    private void ClearPreviousFunctionSelection()
    {
      FilterTopLine = -1; // define non-existing value
      FilterBottomLine = -1; // define non-existing value
      FilterFunctionName = string.Empty;
    }

    /// <summary>
    /// Updates current line selection. Returns true if it has been changed
    /// </summary>
    public bool SetFunctionSelection()
    {
      // Blocking wrapper. JoinableTaskFactory.Run waits on the calling thread until the async
      // version finishes, so callers such as the ShowForCurrentFunction setter get the result
      // synchronously.
      return ThreadHelper.JoinableTaskFactory.Run(async () => await SetFunctionSelectionAsync());
    }

    /// <summary>
    /// Updates current line selection asynchronously. Returns true if it has been changed
    /// </summary>
    public async Task<bool> SetFunctionSelectionAsync()
    {
      var doc = DteUtilities.Dte.ActiveDocument;
      if (doc == null)
      {
        ClearPreviousFunctionSelection();
        return false;
      }

      // TextSelection and code model objects are COM objects owned by the UI thread, so everything
      // below runs on the main thread.
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

      var selection = (TextSelection)doc.Selection;
      if (selection == null)
      {
        ClearPreviousFunctionSelection();
        return false;
      }
      var topCorrectedLine = selection.TopLine;
      var bottomCorrectedLine = selection.BottomLine;

      // Fortran documents take their bounds from the Fortran source service's current program
      // unit. Other languages use the Visual Studio code model.
      if (doc.Language == "Fortran")
      {
        var ivf = Package.GetGlobalService(typeof(IVFSource)) as IVFSource;
        if (ivf != null)
        {
          IVFProgramUnit pu = ivf.GetCurrentProgramUnit();
          topCorrectedLine = pu.TopLine;
          bottomCorrectedLine = pu.BottomLine;
          FilterFunctionName = pu.Name;
        }
        else
        {
          ClearPreviousFunctionSelection();
        }
      }
      else
      {
        // Asks the code model for the function element that encloses the caret. The Kind check
        // below makes sure only a real function narrows the range.
        var element = selection.ActivePoint.CodeElement[vsCMElement.vsCMElementFunction];

        if (element != null && element.Kind == vsCMElement.vsCMElementFunction)
        {
          topCorrectedLine = element.StartPoint.Line;
          bottomCorrectedLine = element.EndPoint.Line;
          FilterFunctionName = element.Name;
        }
        else
        {
          ClearPreviousFunctionSelection();
        }
      }

      // The stored range is replaced only when one of its bounds differs. For example, stored
      // 10–20 against new 10–25 returns true and stores 10–25, while an identical range returns
      // false and leaves it untouched.
      var res = (topCorrectedLine != FilterTopLine) || (bottomCorrectedLine != FilterBottomLine);
      if (res)
      {
        FilterTopLine = topCorrectedLine;
        FilterBottomLine = bottomCorrectedLine;
      }
      return res;
    }

    #endregion
        
    #region updatedApplyingFilterSection
    internal OptReportContextFilter()
    {
      // The constructor starts with the same sentinel state as ClearPreviousFunctionSelection and
      // empty file and project sets. Then it loads persisted settings and builds the first
      // predicates, so FilterPredicate and the others are non-null before any count is taken.
      FilterTopLine = -1; // define non-existing value
      FilterBottomLine = -1; // define non-existing value
      FilterFunctionName = string.Empty;
      SourceFiles = new Collection<string>();
      SelectedProjects = new Collection<ProjectEx>();
      needUpdateAdornments = true;
      searchPatternFilter = new SearchPatternFilter("optReportSearchFilter");
      // Only a SearchPattern change reacts here. It recounts and refilters with adornment refresh
      // requested (true).
      searchPatternFilter.PropertyChanged += (sender, args) =>
      {
        if (args.PropertyName.Equals("SearchPattern"))
        {
          this.UpdateInfo(true);
        }
      };
      // The handler is attached before this assignment, so any SearchPattern change the assignment
      // causes is already handled.
      searchPatternFilter.SearchString = Resources.SearchOptReport;  
      LoadSettings();
      
      // Predicates are built after LoadSettings because they depend on the loaded show flags and
      // IsFilterApplied.
      SetFilterPredicate();
    }

    /// <summary>
    /// LoadSettings assigns the backing fields directly rather than the properties. This avoids
    /// writing the values straight back to the registry and avoids running UpdateLocalFilter during
    /// load.
    /// </summary>
    internal void LoadSettings()
    {
      currentFilter = KindOfFilter.Undefined;
      // Registry.SetValue creates the key if it is missing. Registry.GetValue returns null for a
      // missing key but the given default for a missing value, so after this write the boolean
      // reads below get "True" or "False" instead of null.
      Registry.SetValue(provider.RegistryPath, "", "");
      object registryValue = Registry.GetValue(provider.RegistryPath, "currentFilter", null);
      if (registryValue != null)
      {
        // Names are matched case-insensitively. A stored name that is not a KindOfFilter member
        // makes Enum.Parse throw.
        var res = Enum.Parse(typeof(KindOfFilter), registryValue.ToString(), true);
        if (res != null)
          currentFilter = (KindOfFilter)res;
      }
      // Without a stored value, lastFilter defaults to CurrentProject. That is the filter restored
      // the first time the filter is switched on.
      lastFilter = KindOfFilter.CurrentProject;
      registryValue = Registry.GetValue(provider.RegistryPath, "lastFilter", null);
      if (registryValue != null)
      {
        var res = Enum.Parse(typeof(KindOfFilter), registryValue.ToString(), true);
        if (res != null)
          lastFilter = (KindOfFilter)res;
      }
      // Each show flag defaults to true, so a fresh install shows all seven components. Values are
      // stored with bool.ToString() and parsed back with Boolean.Parse.
      registryValue = Registry.GetValue(provider.RegistryPath, "showVECReport", true);
      this.showVECReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showPGOReport", true);
      this.showPGOReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showPARReport", true);
      this.showPARReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showOMPReport", true);
      this.showOMPReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showLoopReport", true);
      this.showLoopReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showOffloadReport", true);
      this.showOffloadReport = Boolean.Parse(registryValue.ToString());
      registryValue = Registry.GetValue(provider.RegistryPath, "showCGReport", true);
      this.showCGReport = Boolean.Parse(registryValue.ToString());
      // The filter starts off unless a previous session left it on.
      registryValue = Registry.GetValue(provider.RegistryPath, "isFilterApplied", false);
      this.isFilterApplied = Boolean.Parse(registryValue.ToString());
    }
    /// <summary>
    /// Rebuilds the location, pattern and component predicates from the current state and then
    /// composes two results. Adornments get component AND pattern, so they are not narrowed by
    /// location. The tool window additionally ANDs the location filter. Both start from true, so an
    /// all-permissive part leaves the others unchanged.
    /// </summary>
    internal void SetFilterPredicate()
    {
      createFilterPredicate();
      createPatternPredicate();
      createReportPredicate();
      var compoundDiagsPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
      compoundDiagsPredicate = PredicateConstructor.AND(compoundDiagsPredicate, DiagsReportPredicate);
      compoundDiagsPredicate = PredicateConstructor.AND(compoundDiagsPredicate, DiagsPatternPredicate);
      provider.AdornmentDetailsFilterPredicate = compoundDiagsPredicate;
      var tempDiagsPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, DiagsReportPredicate);
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, DiagsPatternPredicate);
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, DiagsFilterPredicate);
      provider.ToolWindowDetailsFilterPredicate = tempDiagsPredicate;
      // Tells bound listeners that the provider's predicates were replaced.
      NotifyPropertyChanged("FiltersUpdated");
    }

    #endregion // updatedApplyingFilterSection   
    
    #region oldFilterSection

    /// <summary>
    /// Occurs when need to refresh info about diagnostic apllication point
    /// </summary>
    public event EventHandler<TEventAtgs<string>> OnUpdateCaption; 

    /// <summary>
    /// Occurs when need to refresh info about diagnostic apllication point
    /// </summary>
    public event EventHandler<TEventAtgs<bool>> OnUpdateFilter;

    /// <summary>
    /// Full paths that the project and open-documents filters match against.
    /// createFilterPredicateAsync rebuilds the list for the project filter, SetOpenedFiles for open
    /// documents, and disabling the filter clears it.
    /// </summary>
    public Collection<string> SourceFiles { get; private set; }
    /// <summary>
    /// Flag initialised to true in the constructor; the methods below take their own
    /// needUpdateAdornments parameter instead.
    /// </summary>
    internal bool needUpdateAdornments { get; set; }

    KindOfFilter lastFilter;
    /// <summary>
    /// The filter kind that switching the filter back on restores. It is also named in the tooltip
    /// while the filter is off. The registry is written only when the value actually changes.
    /// </summary>
    internal KindOfFilter LastFilter 
    {
      get { return lastFilter; }
      set
      {
        if (value != lastFilter)
        {
          lastFilter = value;
          Registry.SetValue(provider.RegistryPath, "lastFilter", lastFilter.ToString());
        }
      }
    }
    KindOfFilter currentFilter;
    /// <summary>
    /// The active location filter kind. Undefined means no location filter. Each ShowFor property
    /// is derived from this single value, so at most one of them is true. It is persisted only on
    /// change.
    /// </summary>
    internal KindOfFilter CurrentFilter
    {
      get { return currentFilter; }
      set
      {
        if (value != currentFilter)
        {
          currentFilter = value;
          Registry.SetValue(provider.RegistryPath, "currentFilter", currentFilter.ToString());
        }
      }
    }
    /// <summary>
    /// Update middle line, data manager and localfilter.
    /// </summary>
    public void UpdateLocalFilter(bool needUpdateAdornments)
    {
      // The five ShowFor properties are all derived from CurrentFilter, so every one is
      // re-announced for bound toggles to refresh together.
      NotifyPropertyChanged("ShowForCurrentDocument");
      NotifyPropertyChanged("ShowForCurrentFunction");
      NotifyPropertyChanged("ShowForCurrentSelection");
      NotifyPropertyChanged("ShowForOpenedDocuments");
      NotifyPropertyChanged("ShowForCurrentProject");
      SetFilterPredicate();
      // The caption is built as base text, then " - " and the filter name, then a detail in
      // parentheses. For example, the current-function filter with FilterFunctionName "foo" gives
      // base + " - " + function filter text + "(foo)".
      var paneCaption = Resources.OptReportPaneCaption;
      if (IsFilterApplied && CurrentFilter != KindOfFilter.Undefined)
      {
        var doc = DteUtilities.Dte.ActiveDocument;
        paneCaption += " - " + ToString(CurrentFilter);
        FilterTooltip = string.Format(CultureInfo.CurrentCulture, Resources.FilterTooltip, ToString(this.CurrentFilter));
        if (ShowForCurrentFunction)
        {
          if ((FilterFunctionName != null) && (FilterFunctionName.Length > 0))
            paneCaption += "(" + FilterFunctionName + ")";
        }
        else if (ShowForCurrentDocument)
        {
          if (doc != null)
          {
            // Reading the document name touches DTE, so it is done on the main thread. Run blocks
            // until the caption has been appended.
            ThreadHelper.JoinableTaskFactory.Run(async ()=>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              paneCaption += "(" + doc.Name + ")";
            }
            );
          }
        }
        else if (ShowForCurrentProject)
        {
          // Project names are joined with ", " inside one pair of parentheses. Two selected
          // projects A and B give "(A, B)", and no selected projects gives "()".
          paneCaption += "(";
          var needSeparator = false;
          foreach (var projectEx in SelectedProjects)
          {
            if (needSeparator) paneCaption += ", ";
            ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              paneCaption += projectEx.Project.Name;
            }
            );
            needSeparator = true;
          }
          paneCaption += ")";
        }
        else if (ShowForCurrentSelection)
        {
          if (doc != null)
          {
            ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              var selection = (TextSelection)doc.Selection;
              if (selection != null)
              {
                var top = selection.TopPoint.Line;
                var bottom = selection.BottomPoint.Line;
                paneCaption += "(" + top + " - " + bottom + ")";
              }
            }
            );
          }

        }
      }
      else
      {
        // While the filter is off, the tooltip names lastFilter, the filter that
        // ApplyFilterCommand would switch on.
        FilterTooltip = string.Format(CultureInfo.CurrentCulture, Resources.FilterTooltip, ToString(this.lastFilter));
      }
      // The caption subscriber gets the final text. The filter subscriber gets only whether
      // adornments should be refreshed as well.
      if (OnUpdateCaption != null)
        OnUpdateCaption(this, new TEventAtgs<string>(paneCaption));
      if (OnUpdateFilter != null)
        OnUpdateFilter(this, new TEventAtgs<bool>(needUpdateAdornments));      
    }

    /// <summary>
    /// Builds a file-set filter as an OR chain that starts from false. An empty SourceFiles
    /// therefore yields a predicate that matches nothing, so a project or open-documents filter
    /// with no files hides every message.
    /// </summary>
    private void setFilterPredicateForSetOfFiles()
    {
      var tempFilterPredicate = PredicateConstructor.InitializeWithFalse<CategorizedMessage>();
      var tempDiagsPredicate = PredicateConstructor.InitializeWithFalse<LoopBasedDetailedMessage>();

      if (SourceFiles.Count != 0)
      {
        foreach (var filename in SourceFiles)
        {
          // Each iteration has its own filename, so each lambda captures its own file.
          // File paths are compared ignoring case.
          tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => String.Compare(data.Position.FullFilePath, filename, true) == 0));
          tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => String.Compare(data.Position.FullFilePath, filename, true) == 0));
        }
      }
      FilterPredicate = tempFilterPredicate;
      DiagsFilterPredicate = tempDiagsPredicate;
    }

    private void setFilterPredicateForSelection(string activeDocumentName, int topLine, int bottomLine)
    {
      var tempFilterPredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>();
      var tempDiagsPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
      tempFilterPredicate = PredicateConstructor.AND(tempFilterPredicate, (data => String.Compare(data.Position.FullFilePath, activeDocumentName, true) == 0));
      tempFilterPredicate = PredicateConstructor.AND(tempFilterPredicate, (data => data.Position.Line >= topLine));
      tempFilterPredicate = PredicateConstructor.AND(tempFilterPredicate, (data => data.Position.Line <= bottomLine));
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, (data => String.Compare(data.Position.FullFilePath, activeDocumentName, true) == 0));
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, (data => data.Position.Line >= topLine));
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, (data => data.Position.Line <= bottomLine));
      FilterPredicate = tempFilterPredicate;
      DiagsFilterPredicate = tempDiagsPredicate;
    }

    /// <summary>
    /// True predicates, so nothing is excluded by location. This is used when the filter is off or
    /// when its target, such as the active document, is missing.
    /// </summary>
    private void setFilterPredicateDefaults()
    {
      FilterPredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>();
      DiagsFilterPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
    }

    bool isFilterApplied;
    public bool IsFilterApplied
    {
      get { return isFilterApplied; }
      // The current kind is saved into LastFilter first, even when the value does not change, so
      // turning the filter off later can restore it.
      set
      {
        if (CurrentFilter != KindOfFilter.Undefined)
          LastFilter = CurrentFilter;
        // Returning early stops the reentrant call. The ShowFor setters reached from the switch
        // below assign IsFilterApplied = true again, and because isFilterApplied is already
        // updated by then, that nested call returns here.
        if (isFilterApplied == value)
          return;
        isFilterApplied = value;
        Registry.SetValue(provider.RegistryPath, "isFilterApplied", isFilterApplied.ToString());
        if (value)
        {
          // Switching on with no chosen kind restores the last one. The matching ShowFor setter
          // then runs its own preparation, such as collecting selected projects or the function
          // range, and refreshes the filter.
          if (CurrentFilter == KindOfFilter.Undefined)
            CurrentFilter = LastFilter;
          switch (CurrentFilter)
          {
            case KindOfFilter.CurrentFile:
              ShowForCurrentDocument = true;
              break;
            case KindOfFilter.CurrentFunction:
              ShowForCurrentFunction = true;
              break;
            case KindOfFilter.CurrentSelection:
              ShowForCurrentSelection = true;
              break;
            case KindOfFilter.OpenedDocuments:
              ShowForOpenedDocuments = true;
              break;
            case KindOfFilter.CurrentProject:
              ShowForCurrentProject = true;
              break;
            default:
              break;
          }
        }
        else
        {
          // Switching off drops the kind and the collected file and project sets. The next
          // activation recomputes them.
          CurrentFilter = KindOfFilter.Undefined;
          SourceFiles.Clear();
          SelectedProjects.Clear();
        }
        // Counts and captions are refreshed without requesting an adornment update, because
        // adornments are not narrowed by location.
        UpdateInfo(false);
        NotifyPropertyChanged("IsFilterApplied");
      }
    }
    /// <summary>
    /// True when at least one of the seven component toggles is off. createReportPredicate uses
    /// this to decide whether messages with an Undefined component stay visible.
    /// </summary>
    public bool IsReportFilterActivated
    {
      get
      {
        return !showLoopReport || !showOMPReport || !showPARReport || !showPGOReport || !showVECReport || !showOffloadReport || !showCGReport;
      }
    }
    bool showVECReport;
    public bool ShowVECReport
    {
      get { return showVECReport; }
      // Each component toggle setter persists the value and refilters with adornment refresh
      // requested, even when the value is unchanged. The six setters that follow work the same
      // way.
      set
      {
        showVECReport = value;
        Registry.SetValue(provider.RegistryPath, "showVECReport", showVECReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    /// <summary>
    /// Unfiltered total for this component, set by UpdateInfo. The button text compares it with the
    /// filtered count. The other *KindReportCount properties work the same way.
    /// </summary>
    internal int VECKindReportCount { get; private set; }
    public string VECFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.VEC);
      }
    }

    bool showPGOReport;
    public bool ShowPGOReport
    {
      get { return showPGOReport; }
      set
      {
        showPGOReport = value;
        Registry.SetValue(provider.RegistryPath, "showPGOReport", showPGOReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int PGOKindReportCount { get; private set; }
    public string PGOFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.PGO);
      }
    }

    bool showPARReport;
    public bool ShowPARReport
    {
      get { return showPARReport; }
      set
      {
        showPARReport = value;
        Registry.SetValue(provider.RegistryPath, "showPARReport", showPARReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int PARKindReportCount { get; private set; }
    public string PARFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.PAR);
      }
    }

    bool showOMPReport;
    public bool ShowOMPReport
    {
      get { return showOMPReport; }
      set
      {
        showOMPReport = value;
        Registry.SetValue(provider.RegistryPath, "showOMPReport", showOMPReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int OMPKindReportCount { get; private set; }
    public string OMPFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.OMP);
      }
    }

    bool showLoopReport;
    public bool ShowLoopReport
    {
      get { return showLoopReport; }
      set
      {
        showLoopReport = value;
        Registry.SetValue(provider.RegistryPath, "showLoopReport", showLoopReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int LoopKindReportCount { get; private set; }
    public string LoopFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.Loop);
      }
    }

    bool showOffloadReport;
    public bool ShowOffloadReport
    {
      get { return showOffloadReport; }
      set
      {
        showOffloadReport = value;
        Registry.SetValue(provider.RegistryPath, "showOffloadReport", showOffloadReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int OffloadKindReportCount { get; private set; }
    public string OffloadFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.Offload);
      }
    }

    bool showCGReport;
    public bool ShowCGReport
    {
      get { return showCGReport; }
      set
      {
        showCGReport = value;
        Registry.SetValue(provider.RegistryPath, "showCGReport", showCGReport.ToString());
        UpdateLocalFilter(true);
      }
    }
    internal int CGKindReportCount { get; private set; }
    public string CGFilterButtonText
    {
      get
      {
        return getFilterButtonText(OptReportPhase.CG);
      }
    }

    public bool ShowForCurrentProject
    {
      get
      {
        return CurrentFilter == KindOfFilter.CurrentProject;
      }
      set
      {
        // Project membership is gathered before CurrentFilter changes, so SelectedProjects is
        // ready when IsFilterApplied rebuilds the predicates. Assigning false to any ShowFor
        // property turns the whole location filter off, because IsFilterApplied = false resets
        // CurrentFilter to Undefined.
        if (value == true)
        {
          this.SetSelectedProjects();
          CurrentFilter = KindOfFilter.CurrentProject;
        }
        IsFilterApplied = value;
        UpdateLocalFilter(false);
      }
    }

    public bool ShowForCurrentSelection
    {
      get { return CurrentFilter==KindOfFilter.CurrentSelection; }
      set
      {
        if (value == true)
        {
          CurrentFilter = KindOfFilter.CurrentSelection;
        }
        IsFilterApplied = value;
        UpdateLocalFilter(false);
      }
    }

    public bool ShowForCurrentFunction
    {
      get
      {
        return CurrentFilter == KindOfFilter.CurrentFunction;
      }
      set
      {
        if (value == true)
        {
          CurrentFilter = KindOfFilter.CurrentFunction;
          // The function range is captured right after the kind is set. createFilterPredicateAsync
          // later reads FilterTopLine and FilterBottomLine instead of the live selection.
          SetFunctionSelection();
        }
        IsFilterApplied = value;
        UpdateLocalFilter(false);
      }
    }

    public bool ShowForCurrentDocument
    {
      get { return CurrentFilter == KindOfFilter.CurrentFile; }
      set
      {
        if (value == true)
        {
          CurrentFilter = KindOfFilter.CurrentFile;
        }
        IsFilterApplied = value;
        UpdateLocalFilter(false);
      }
    }

    public bool ShowForOpenedDocuments
    {
      get { return CurrentFilter == KindOfFilter.OpenedDocuments; }
      set
      {
        if (value == true)
        {
          CurrentFilter = KindOfFilter.OpenedDocuments;
        }
        IsFilterApplied = value;
        UpdateLocalFilter(false);
      }
    }

    public bool IsPatternEmpty
    {
      get
      {
        // A null or empty search pattern means no search filtering. createPatternPredicate then
        // yields true, and the button text skips filtered counts unless the location filter is on.
        return String.IsNullOrEmpty(this.searchPatternFilter.SearchPattern);
      }
    }

    string filterTooltip;
    public string FilterTooltip
    {
      get
      {
        return filterTooltip;
      }

      set
      {
        filterTooltip = value;
        NotifyPropertyChanged("FilterTooltip");
      }
    }
    /// <summary>
    /// Maps a filter kind to its display text for the caption and the tooltip. Undefined, or any
    /// other kind not listed, yields an empty string.
    /// </summary>
    public string ToString(KindOfFilter filter)
    {
      switch (filter)
      {
        case KindOfFilter.CurrentFile:
          return OptReportToolWindowXamlResources.ShowForCurrentDocument;
        case KindOfFilter.CurrentFunction:
          return OptReportToolWindowXamlResources.ShowForCurrentFunction;
        case KindOfFilter.CurrentProject:
          return OptReportToolWindowXamlResources.ShowForCurrentProject;
        case KindOfFilter.CurrentSelection:
          return OptReportToolWindowXamlResources.ShowForCurrentSelection;
        case KindOfFilter.OpenedDocuments:
          return OptReportToolWindowXamlResources.ShowForOpenDocuments;
        default:
          return "";
      }
    }

    /// <summary>
    /// Selects the table a component is counted in: VEC, PAR, OMP and Loop come from the loop-based
    /// table, and the rest from the simple table. This must agree with the table choice in
    /// UpdateInfo.
    /// </summary>
    private bool isLoopReport(OptReportPhase report)
    {
      if ((report == OptReportPhase.Loop) || (report == OptReportPhase.PAR) || (report == OptReportPhase.VEC) || (report == OptReportPhase.OMP))
        return true;
      return false;
    }

    /// <summary>
    /// Counts messages of one component that pass the location and search filters. The component
    /// toggles are deliberately left out, so a hidden component still shows how many messages it
    /// would contribute. The expression is compiled and evaluated over the in-memory table.
    /// </summary>
    private int messagesCount(OptReportPhase report)
    {
      if (!isLoopReport(report))
      {
        var predicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>();
        predicate = PredicateConstructor.AND(predicate, FilterPredicate);
        predicate = PredicateConstructor.AND(predicate, PatternPredicate);
        predicate = PredicateConstructor.AND(predicate, data => data.Component == report);
        return provider.SimpleMessagesTable.AsQueryable().Count(predicate.Compile());
      }
      else
      {
        var predicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
        predicate = PredicateConstructor.AND(predicate, DiagsFilterPredicate);
        predicate = PredicateConstructor.AND(predicate, DiagsPatternPredicate);
        predicate = PredicateConstructor.AND(predicate, data => data.Component == report);
        return provider.LoopBasedMessagesInToolWindowTable.AsQueryable().Count(predicate.Compile());
      }

    }
    /// <summary>
    /// Recomputes the unfiltered total of each component, tells the seven filter buttons to requery
    /// their text, and then runs UpdateLocalFilter. The button texts are read back through
    /// getFilterButtonText after the notifications.
    /// </summary>
    public void UpdateInfo(bool needUpdateAdornments)
    {
      // VEC, PAR, OMP and Loop are counted in the loop based table and PGO, Offload and CG in the
      // simple table; isLoopReport must agree.
      VECKindReportCount = provider.LoopBasedMessagesInToolWindowTable.Count(data => data.Component == OptReportPhase.VEC);
      PARKindReportCount = provider.LoopBasedMessagesInToolWindowTable.Count(data => data.Component == OptReportPhase.PAR);
      OMPKindReportCount = provider.LoopBasedMessagesInToolWindowTable.Count(data => data.Component == OptReportPhase.OMP);
      LoopKindReportCount = provider.LoopBasedMessagesInToolWindowTable.Count(data => data.Component == OptReportPhase.Loop);

      PGOKindReportCount = provider.SimpleMessagesTable.Count(data => data.Component == OptReportPhase.PGO);

      OffloadKindReportCount = provider.SimpleMessagesTable.Count(data => data.Component == OptReportPhase.Offload);
      CGKindReportCount = provider.SimpleMessagesTable.Count(data => data.Component == OptReportPhase.CG);

      NotifyPropertyChanged("PGOFilterButtonText");
      NotifyPropertyChanged("PARFilterButtonText");
      NotifyPropertyChanged("OMPFilterButtonText");
      NotifyPropertyChanged("VECFilterButtonText");
      NotifyPropertyChanged("LoopFilterButtonText");
      NotifyPropertyChanged("OffloadFilterButtonText");
      NotifyPropertyChanged("CGFilterButtonText");
      UpdateLocalFilter(needUpdateAdornments);
    }

    /// <summary>
    /// Builds the caption for one component button from its resource label and its unfiltered
    /// count. The switch covers all seven components; any other value leaves an empty label and a
    /// count of 0.
    /// </summary>
    private string getFilterButtonText(OptReportPhase report)
    {
      var kindReportText = string.Empty;
      int count = 0;
      switch (report)
      {
        case OptReportPhase.Loop:
          kindReportText = Resources.LoopFilter;
          count = LoopKindReportCount;
          break;
        case OptReportPhase.OMP:
          kindReportText = Resources.OMPFilter;
          count = OMPKindReportCount;
          break;
        case OptReportPhase.PAR:
          kindReportText = Resources.PARFilter;
          count = PARKindReportCount;
          break;
        case OptReportPhase.PGO:
          kindReportText = Resources.PGOFilter;
          count = PGOKindReportCount;
          break;
        case OptReportPhase.VEC:
          kindReportText = Resources.VECFilter;
          count = VECKindReportCount;
          break;
        case OptReportPhase.Offload:
          kindReportText = Resources.OffloadFilter;
          count = OffloadKindReportCount;
          break;
        case OptReportPhase.CG:
          kindReportText = Resources.CGFilter;
          count = CGKindReportCount;
          break;
      }

      // A filtered count is computed only when a search pattern or location filter could reduce
      // it. The longer caption is used only if the numbers differ. For example, 40 VEC messages
      // with 12 matching give ReportCaptureFiltered with 12 and 40, while 40 of 40 falls through
      // to the plain ReportCapture.
      if (!IsPatternEmpty || IsFilterApplied)
      {
        var reportCount = messagesCount(report);
        if (reportCount != count)
          return String.Format(CultureInfo.InvariantCulture, Resources.ReportCaptureFiltered, reportCount, count, kindReportText);
      }
      return String.Format(CultureInfo.InvariantCulture, Resources.ReportCapture, count, kindReportText);

    }

    /// <summary>
    /// FilterPredicate is the location filter, ReportPredicate the component toggles and
    /// PatternPredicate the search, all for simple messages. They are rebuilt as a set by
    /// SetFilterPredicate.
    /// </summary>
    internal Expression<System.Func<CategorizedMessage, Boolean>> FilterPredicate { get; private set; }
    internal Expression<System.Func<CategorizedMessage, Boolean>> ReportPredicate { get; private set; }
    internal Expression<System.Func<CategorizedMessage, Boolean>> PatternPredicate { get; private set; }

    /// <summary>
    /// Loop-based counterparts of the three predicates above. They are built in the same steps and
    /// ANDed into the provider's adornment and tool window predicates.
    /// </summary>
    internal Expression<System.Func<LoopBasedDetailedMessage, Boolean>> DiagsFilterPredicate { get; private set; }
    internal Expression<System.Func<LoopBasedDetailedMessage, Boolean>> DiagsReportPredicate { get; private set; }
    internal Expression<System.Func<LoopBasedDetailedMessage, Boolean>> DiagsPatternPredicate { get; private set; }

    private void createFilterPredicate()
    {
      // Blocking wrapper. The async version must finish before SetFilterPredicate composes the
      // results.
      ThreadHelper.JoinableTaskFactory.Run(createFilterPredicateAsync);
    }

    async Task createFilterPredicateAsync()
    {
      // When the filter is off, location filtering is skipped entirely.
      if (!IsFilterApplied)
      {
        setFilterPredicateDefaults();
        return;
      }
      var activeDocument = DteUtilities.Dte.ActiveDocument;

      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

      // The checks run in a fixed order, but only one can match, because every ShowFor getter
      // compares against the single CurrentFilter value. If none matches, the defaults at the end
      // apply.
      if (ShowForCurrentFunction)
      {
        if (activeDocument == null)
        {
          setFilterPredicateDefaults();
          return;
        }
        var name = activeDocument.FullName;
        // Uses the range stored by SetFunctionSelectionAsync rather than the live caret. The range
        // therefore stays fixed until SetFunctionSelection records a new one.
        setFilterPredicateForSelection(name, FilterTopLine, FilterBottomLine);
        return;
      }

      if (ShowForCurrentSelection)
      {
        if (activeDocument == null)
        {
          setFilterPredicateDefaults();
          return;
        }
        var name = activeDocument.FullName;
        var selection = (TextSelection)activeDocument.Selection;
        if (selection == null)
        {
          setFilterPredicateDefaults();
          return;
        }
        // Unlike the function filter, the selection filter reads the selection live on every
        // rebuild.
        var top = selection.TopPoint.Line;
        var bottom = selection.BottomPoint.Line;
        setFilterPredicateForSelection(name, top, bottom);
        return;
      }

      if (ShowForCurrentDocument)
      {
        if (activeDocument == null)
        {
          setFilterPredicateDefaults();
          return;
        }
        var name = activeDocument.FullName;
        // arrange string to be used in lambda expression 
        var tempFilterPredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>();
        var tempDiagsPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
        // Both predicates keep messages whose full path equals the active document's path,
        // ignoring case.
        FilterPredicate = PredicateConstructor.AND(tempFilterPredicate, data => String.Compare(data.Position.FullFilePath, name, true) == 0);
        DiagsFilterPredicate = PredicateConstructor.AND(tempDiagsPredicate, data => String.Compare(data.Position.FullFilePath, name, true) == 0 );
        return;
      }

      if (ShowForCurrentProject)
      {
        // SourceFiles is rebuilt from every selected project on each rebuild, so files added to a
        // project are picked up. Each GetFileNamesAsync call is awaited in turn.
        SourceFiles.Clear();

        foreach (var projectEx in SelectedProjects)
        {

          var sourceFiles = await DteUtilities.GetFileNamesAsync(projectEx.Project);

          // add distinct files 
          SourceFiles.AddRangeDistinct(sourceFiles);
        }
        setFilterPredicateForSetOfFiles();
        return;
      }

      if (ShowForOpenedDocuments)
      {
        // The file set is refreshed from the documents currently open and then turned into an
        // OR-of-files predicate.
        SetOpenedFiles();
        setFilterPredicateForSetOfFiles();
        return;
      }

      setFilterPredicateDefaults();
    }

    /// <summary>
    /// Builds the component filter as an OR chain starting from false, adding one equality test per
    /// enabled toggle. For example, only VEC and PGO on gives Component == VEC OR Component == PGO,
    /// and all toggles off matches nothing.
    /// </summary>
    private void createReportPredicate()
    {
      var tempFilterPredicate = PredicateConstructor.InitializeWithFalse<CategorizedMessage>();
      var tempDiagsPredicate = PredicateConstructor.InitializeWithFalse<LoopBasedDetailedMessage>();
      // Messages with an Undefined component pass only when all seven toggles are on and no search
      // pattern is set. Any narrowing therefore drops them.
      if (!IsReportFilterActivated && IsPatternEmpty)
      {
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.Undefined));
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.Undefined));
      }
      if (ShowVECReport)
      {
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.VEC));
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.VEC));
      }
      if (ShowPGOReport)
      {
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.PGO));
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.PGO));
      }

      if (ShowPARReport)
      {
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.PAR));
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.PAR));
      }

      if (ShowOMPReport)
      {
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.OMP));
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.OMP));
      }

      if (ShowLoopReport)
      {
        tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.Loop));
        tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.Loop));
      }
        if (ShowOffloadReport)
        {
          tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.Offload));
          tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.Offload));
        }
      
        if (ShowCGReport)
        {
          tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, (data => data.Component == OptReportPhase.CG));
          tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, (data => data.Component == OptReportPhase.CG));
        }
      

      ReportPredicate = tempFilterPredicate;
      DiagsReportPredicate = tempDiagsPredicate;
    }

    /// <summary>
    /// The search filter is true when the pattern is empty. Otherwise a message passes if any field
    /// contains the pattern: annotation text, project name or relative path (case-insensitive), or
    /// the line or column number as text. The leading AND with true leaves the first test
    /// unchanged, so the result is a plain OR of all tests.
    /// </summary>
    private void createPatternPredicate()
    {
      //compose a predicate for search 
      var tempFilterPredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>();
      var tempDiagsPredicate = PredicateConstructor.InitializeWithTrue<LoopBasedDetailedMessage>();
      if (IsPatternEmpty)
      {
        PatternPredicate = tempFilterPredicate;
        DiagsPatternPredicate = tempDiagsPredicate;
        return;
      }
      var pattern = this.searchPatternFilter.SearchPattern;
      tempFilterPredicate = PredicateConstructor.AND(tempFilterPredicate, data => data.AnnotationMessage.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, data => data.ProjectName.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, data => data.Position.RelativeFilePath.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, data => data.Position.Line.ToString().Contains(pattern));
      tempFilterPredicate = PredicateConstructor.OR(tempFilterPredicate, data => data.Position.Column.ToString().Contains(pattern));
      tempDiagsPredicate = PredicateConstructor.AND(tempDiagsPredicate, data => data.AnnotationMessage.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, data => data.ProjectName.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      // Only loop-based messages are also searched by MessageId, and this test uses the default
      // case-sensitive Contains.
      tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, data => data.MessageId.Contains(pattern));
      tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, data => data.Position.RelativeFilePath.Contains(pattern, StringComparison.OrdinalIgnoreCase));
      tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, data => data.Position.Line.ToString().Contains(pattern));
      tempDiagsPredicate = PredicateConstructor.OR(tempDiagsPredicate, data => data.Position.Column.ToString().Contains(pattern));
      PatternPredicate = tempFilterPredicate;
      DiagsPatternPredicate = tempDiagsPredicate;
    }

    private RelayCommand applyFilterCommand;
    /// <summary>
    /// The command is created on first access and reused. Executing it toggles IsFilterApplied,
    /// which restores LastFilter when switching on.
    /// </summary>
    public ICommand ApplyFilterCommand
    {
      get
      {
        if (applyFilterCommand == null)
        {
          applyFilterCommand = new RelayCommand(RunApplyFilterCommand);
        }

        return applyFilterCommand;
      }
    }

    void RunApplyFilterCommand(System.Object obj)
    {
      IsFilterApplied = !IsFilterApplied;
    }


    #region CPP2_internal

    /// <summary>
    /// Replaces SourceFiles with the full path of each open document. Each path is read on the main
    /// thread, inside a blocking Run per document.
    /// </summary>
    public void SetOpenedFiles()
    {
      SourceFiles.Clear();
      var openedDocList = DteUtilities.Dte.Documents;
      foreach (EnvDTE.Document doc in openedDocList)
      {
        ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          SourceFiles.Add(doc.FullName);
        });
      }
    }

    /// <summary>
    /// Replaces SelectedProjects with the selected projects this filter applies to: Fortran
    /// projects, and C++ projects whose active platform toolset Toolsets.IsIntelToolset accepts.
    /// Other selected projects are skipped.
    /// </summary>
    public void SetSelectedProjects()
    {
      SelectedProjects.Clear();
      bool solutionSelected = false;
      var selectedProjects = DteUtilities.GetSelectedProjects(true, out solutionSelected);
      selectedProjects.ForEach(project =>
      {
        if (project.IsFortranProject)
          SelectedProjects.Add(project);
        else if (project.IsCppProject && Toolsets.IsIntelToolset(Toolsets.GetActivePlatformToolset(project.Project)))
          SelectedProjects.Add(project);
      }
      );
    }
    #endregion // CPP2_internal
    #endregion oldFilterSection
  }

}
