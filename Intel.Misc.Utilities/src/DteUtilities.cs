/*
 * Static helpers that connect three Visual Studio object models: the DTE automation objects
 * (Project, ProjectItem, Properties), the shell's hierarchy and selection services (IVsHierarchy,
 * IVsSolution, IVsMonitorSelection) and the VC project engine (VCProject, VCConfiguration,
 * VCFile). A hierarchy becomes a Project through its root item's VSHPROPID_ExtObject property, and
 * a Project becomes a hierarchy again through its unique name. The selection helpers read the
 * current selection and split it three ways: one selected hierarchy, no hierarchy (treated as the
 * solution), or a multi-item selection. The file helpers walk ProjectItems trees to list, find or
 * map source and object files. All members share the static Dte field and the SolutionProjects
 * cache; that cache stays until ResetSolutionSelectionCache clears it, and calls either switch to
 * the main thread through JoinableTaskFactory.Run or require it through ThrowIfNotOnUIThread.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using Microsoft.VisualStudio.VCProjectEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
#pragma warning disable 618
namespace Intel.Misc.Utilities
{
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dte")]
  public static class DteUtilities
  {
    /// <summary>
    /// Kind identifiers matched as strings: the project and item kinds against Project.Kind or
    /// ProjectItem.Kind, and the output window one as the key passed to Dte.Windows.Item.
    /// </summary>
    private const string VCProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
    private const string PhysicalFileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
    private const string PhysicalFolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
    private const string SolutionItemsKind = "{66A26722-8FB5-11D2-AA7E-00C04F688DDE}";
    private const string OutputWindowKind = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}";

    /// <summary>
    /// Set once, by the type initializer, from the global DTE service; every member that uses Dte
    /// shares this instance.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dte")]
    public static DTE2 Dte = (DTE2)Package.GetGlobalService(typeof(DTE));
    /// <summary>
    /// Cache filled by the first SolutionProjects read and returned as is until
    /// ResetSolutionSelectionCache sets it back to null.
    /// </summary>
    private static IList<ProjectEx> solutionProjects = null;

    /// <summary>
    /// Joins the active configuration and platform with '|', e.g. "Debug" and "x64" give
    /// "Debug|x64". GetVCConfiguration expects this form as its key, and GetConfigurationName and
    /// GetPlatformName split it.
    /// </summary>
    public static string GetActiveConfigurationName(Project project)
    {
      if (project is null)
      {
        throw new ArgumentNullException("project");
      }
      return ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        // The ConfigurationManager and Configuration objects are DTE COM objects, so they are read
        // only after the switch to the main thread.
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        Configuration config = project.ConfigurationManager.ActiveConfiguration;
        return config.ConfigurationName + "|" + config.PlatformName;
      });
    }

    /// <summary>
    /// Returns the VC configuration named like "Release|Win32"; when the name is null or empty, the
    /// project's active configuration name is used. Returns null for a project whose Object is not
    /// a VCProject or that has no configurations collection.
    /// </summary>
    public static VCConfiguration GetVCConfiguration(Project project, string fullConfigurationName = null)
    {
      if (project is null)
      {
        throw new ArgumentNullException("project");
      }
      var vcProject = ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        return project.Object as VCProject;
      });
      if (vcProject is null)
      {
        return null;
      }
      IVCCollection configs = (IVCCollection)vcProject.Configurations;
      if (configs is null)
      {
        return null;
      }
      if (string.IsNullOrEmpty(fullConfigurationName))
      {
        fullConfigurationName = GetActiveConfigurationName(project);
      }
      // The configuration is looked up by its full "configuration|platform" key, so a bare
      // "Release" is not the same key as "Release|Win32".
      return (VCConfiguration)configs.Item(fullConfigurationName);
    }

    /// <summary>
    /// Resolves a project by the unique name that IVsSolution knows it by. A missing solution
    /// service or an unknown name throws InvalidOperationException instead of returning null, which
    /// callers such as GetProjectFileRelativePath and GetFullFilePath pass on.
    /// </summary>
    public static Project GetProjectByName(string projectName)
    {
      if (string.IsNullOrEmpty(projectName))
      {
        throw new ArgumentNullException("projectName");
      }
      return ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        IVsSolution shellService = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
        if (shellService is null)
        {
          throw new InvalidOperationException("Can't get project.");
        }
        IVsHierarchy hierarchy;
        // A failing HRESULT and a success that hands back no hierarchy both count as "not found".
        if ((shellService.GetProjectOfUniqueName(projectName, out hierarchy) != VSConstants.S_OK) || (hierarchy is null))
        {
          throw new InvalidOperationException("Can't get hierarchy of Unique name: " + projectName);
        }
        return IVsHierarchyToProject(hierarchy);
      });
    }

    public static Project GetDteProject(this IVsHierarchy hierarchy)
    {
      return IVsHierarchyToProject(hierarchy);
    }

    /// <summary>
    /// Reads the extension object of the hierarchy's root item, which for a DTE-backed project is
    /// its EnvDTE.Project. Returns null when the hierarchy reports the property as not implemented
    /// or invalid, or gives no object; any other failing HRESULT is thrown.
    /// </summary>
    public static Project IVsHierarchyToProject(IVsHierarchy hierarchy)
    {
      if (hierarchy is null)
      {
        throw new ArgumentNullException("hierarchy");
      }
      object objProj = null;
      int result = ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        return hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out objProj);
      });
      // E_NOTIMPL and E_INVALIDARG are the two results treated as "this hierarchy has no project"
      // rather than as errors.
      if ((result == VSConstants.E_NOTIMPL) || (result == VSConstants.E_INVALIDARG))
      {
        return null;
      }
      else
      {
        // ThrowOnFailure raises a COMException for every remaining failure code, so beyond this
        // point result is a success code.
        ErrorHandler.ThrowOnFailure(result);
        if (objProj is null)
        {
          return null;
        }
        var proj = ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          // A hard cast: an extension object that is not an EnvDTE.Project throws
          // InvalidCastException here instead of yielding null.
          return (Project)objProj;
        });
        if (proj is null)
        {
          return null;
        }
        else
        {
          return proj;
        }
      }
    }

    /// <summary>
    /// Passes on the SolutionBuild's StartupProjects value unchanged; StartupProject reads it as an
    /// array of project unique names.
    /// </summary>
    public static object StartupProjects
    {
      get
      {
        return ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          return ((SolutionBuild2)((_Solution)Dte.Solution).SolutionBuild).StartupProjects;
        });
      }
    }

    public static Project StartupProject
    {
      get
      {
        // Every entry is appended with no separator; with one startup project, e.g.
        // {"App\\App.vcxproj"}, the name looked up is "App\\App.vcxproj", and GetProjectByName
        // throws if that name is not found.
        Array startupProjects = (Array)StartupProjects;
        string startupProjectName = "";
        foreach (string startupProject in startupProjects)
        {
          startupProjectName += startupProject;
        }
        return GetProjectByName(startupProjectName);
      }
    }

    /// <summary>
    /// Fetches the shell selection service on the main thread; the selection members below all go
    /// through it or through a direct GetGlobalService call.
    /// </summary>
    public static IVsMonitorSelection MonitorSelection
    {
      get
      {
        return ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          return (IVsMonitorSelection)Package.GetGlobalService(typeof(SVsShellMonitorSelection));
        });
      }
    }

    public static ISelectionContainer SelectionContainer
    {
      get
      {
        // Throws when called off the UI thread instead of switching threads, so callers must
        // already be on it.
        ThreadHelper.ThrowIfNotOnUIThread(nameof(SelectionContainer));
        IntPtr hierarchyPtr, selectionContainerPtr;
        uint itemid;
        IVsMultiItemSelect mis;

        // Only the selection container pointer is used; a zero pointer means the current selection
        // has no container, and null is returned.
        ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out hierarchyPtr, out itemid, out mis, out selectionContainerPtr));
        if (selectionContainerPtr != IntPtr.Zero)
        {
          return Marshal.GetTypedObjectForIUnknown(selectionContainerPtr, typeof(ISelectionContainer)) as ISelectionContainer;
        }
        return null;
      }
    }

    /// <summary>
    /// Returns the hierarchy of a single selected item, with its item id in pitemid. Returns null
    /// for a multi-item selection (mis set), for no selected hierarchy, and for the
    /// VSITEMID_SELECTION id.
    /// </summary>
    public static IVsHierarchy GetSelectedHierarchy(out uint pitemid)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetSelectedHierarchy));
      IntPtr hierarchyPtr, selectionContainerPtr;
      IVsMultiItemSelect mis;
      ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out hierarchyPtr, out pitemid, out mis, out selectionContainerPtr));
      if ((mis != null) || (hierarchyPtr == IntPtr.Zero) || (uint)VSConstants.VSITEMID.Selection == pitemid)
      {
        return null;
      }

      IVsHierarchy ivsHierarchy = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
      return ivsHierarchy;
    }

    /// <summary>
    /// True for applications, dynamic libraries and static libraries; every other configuration
    /// type returns false.
    /// </summary>
    public static bool IsApplicationOrLibrary(VCConfiguration vcConfig)
    {
      if (vcConfig is null)
      {
        throw new ArgumentNullException("vcConfig");
      }
      return (vcConfig.ConfigurationType == ConfigurationTypes.typeApplication) ||
          (vcConfig.ConfigurationType == ConfigurationTypes.typeDynamicLibrary) ||
          (vcConfig.ConfigurationType == ConfigurationTypes.typeStaticLibrary);
    }

    /// <summary>
    /// Like IsApplicationOrLibrary but without static libraries, so only application and dynamic
    /// library configurations count.
    /// </summary>
    public static bool IsExecutable(VCConfiguration vcConfig)
    {
      if (vcConfig is null)
      {
        throw new ArgumentNullException("vcConfig");
      }
      return (vcConfig.ConfigurationType == ConfigurationTypes.typeApplication) ||
          (vcConfig.ConfigurationType == ConfigurationTypes.typeDynamicLibrary);
    }

    /// <summary>
    /// Takes the part before the first '|': "Debug|x64" gives "Debug". A string with no '|' gives
    /// an IndexOf of -1, and Substring(0, -1) throws ArgumentOutOfRangeException.
    /// </summary>
    public static string GetConfigurationName(string fullConfigurationName)
    {
      return fullConfigurationName.Substring(0, fullConfigurationName.IndexOf("|", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Takes the part after the first '|': "Debug|x64" gives "x64". With no '|', IndexOf + 1 is 0,
    /// so the whole string is returned.
    /// </summary>
    public static string GetPlatformName(string fullConfigurationName)
    {
      return fullConfigurationName.Substring(fullConfigurationName.IndexOf("|", StringComparison.OrdinalIgnoreCase) + 1);
    }

    /// <summary>
    /// Returns the Properties of the project's active configuration. Null at the first missing
    /// link: a failed ExtObject read, an object that is not a Project, no ConfigurationManager, or
    /// no active configuration.
    /// </summary>
    public static Properties GetDteProperties(IVsHierarchy hierarchy)
    {
      return ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        object propertyValue;
        if (ErrorHandler.Failed(hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out propertyValue)))
        {
          return null;
        }

        var proj = propertyValue as Project;
        if (proj is null)
        {
          return null;
        }

        var manager = proj.ConfigurationManager;
        if (manager is null)
        {
          return null;
        }

        var config = manager.ActiveConfiguration;
        if (config is null)
        {
          return null;
        }
        return config.Properties;
      });
    }

    /// <summary>
    /// Maps each hierarchy to its root extension object. Null hierarchies, failed reads and null
    /// objects are skipped, and the result keeps the input order.
    /// </summary>
    public static Collection<Project> GetProjects(Collection<IVsHierarchy> hierarchies)
    {
      if (hierarchies is null)
      {
        throw new ArgumentNullException("hierarchies");
      }
      Collection<Project> projects = new Collection<Project>();
      ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        foreach (IVsHierarchy hierarchy in hierarchies)
        {
          object objProj;
          if ((hierarchy != null) && (hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out objProj) == VSConstants.S_OK) && (objProj != null))
          {
            // An extension object that is not a Project becomes null through "as" and is still
            // added, so the collection can hold null entries.
            Project proj = objProj as Project;
            projects.Add(proj);
          }
        }
      });
      return projects;
    }

    /// <summary>
    /// Lists the loaded projects of the solution, keeping only those that ProjectEx reports as C++
    /// or Fortran. Returns null when the solution service is missing and an empty collection when
    /// the solution holds no projects.
    /// </summary>
    public static Collection<IVsHierarchy> SolutionHierarchies
    {
      get
      {
        var solution = ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          return (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
        });
        if (solution is null)
        {
          return null;
        }

        // An empty GUID is enough because EPF_MATCHTYPE is not among the flags, so the enumerator
        // yields every loaded project.
        var vcProjectGuid = new Guid();
        IEnumHierarchies ppEnumHierarchies = null;
        object pvar = null;

        ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref vcProjectGuid, out ppEnumHierarchies));
          ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out pvar));
        });
        // The array is sized from the solution's ProjectCount; Next may fill fewer slots than
        // that, and the unfilled ones stay null.
        int projCount = (int)pvar;
        if (projCount == 0)
        {
          return new Collection<IVsHierarchy>();
        }

        IVsHierarchy[] hierarchies = new IVsHierarchy[projCount];
        uint actualCount;
        ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          ErrorHandler.ThrowOnFailure(ppEnumHierarchies.Next((uint)projCount, hierarchies, out actualCount));
        });

        // Null slots are dropped first; each remaining hierarchy is mapped to its Project and
        // wrapped in ProjectEx to test its kind.
        return new Collection<IVsHierarchy>(hierarchies.Where((hier) =>
        {
          if (hier == null)
          {
            return false;
          }
          ProjectEx project = new ProjectEx(IVsHierarchyToProject(hier));
          return project != null && project.IsCppOrFortranProject;
        }).ToList());
      }
    }

    /// <summary>
    /// Finds a DTE property by exact, case-sensitive name through a linear scan and returns its
    /// Value. Returns null for null properties, an empty name, no match, or any exception thrown
    /// along the way.
    /// </summary>
    public static object GetProperty(Properties properties, string name)
    {
      if (properties is null || string.IsNullOrEmpty(name))
      {
        return null;
      }

      try
      {
        return ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          // Name comparison uses ==, so "OutputPath" and "outputpath" are different properties.
          var property = properties.Cast<EnvDTE.Property>().FirstOrDefault(p => ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              return p.Name == name;
            }));
          if (property is null)
          {
            return null;
          }
          return property.Value;
        });
      }
      catch
      {
        // Every exception is turned into null, so a failed read looks the same to callers as a
        // missing property.
        return null;
      }
    }

    /// <summary>
    /// The write counterpart of GetProperty: same case-sensitive lookup, and it does nothing on
    /// null properties, an empty name, no match or any exception.
    /// </summary>
    public static void SetProperty(Properties properties, string name, object value)
    {
      if (properties is null || string.IsNullOrEmpty(name))
      {
        return;
      }

      try
      {
        ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          var property = properties.Cast<Property>().FirstOrDefault(p => ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              return p.Name == name;
            }));
          if (property is null)
          {
            return;
          }
          property.Value = value;
        });
      }
      catch
      {
      }
    }

    /// <summary>
    /// Returns the Output window pane with the given name, creating it when it doesn't exist. An
    /// existing pane is cleared first; show also makes the Output window visible.
    /// </summary>
    public static OutputWindowPane GetOutputWindowPane(string name, bool show)
    {
      OutputWindowPane pane = null;
      ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        Window window = Dte.Windows.Item(OutputWindowKind);
        if (show)
        {
          window.Visible = true;
        }

        OutputWindow outputWindow = Dte.ToolWindows.OutputWindow;
        try
        {
          // Item throws for a pane name that doesn't exist yet, and that exception is the signal
          // to add the pane in the catch block.
          pane = outputWindow.OutputWindowPanes.Item(name);
          pane.Clear();
        }
        catch (Exception)
        {
          pane = outputWindow.OutputWindowPanes.Add(name);
        }
        // Activates the pane, whether it already existed or was just added.
        pane.Activate();
      });
      return pane;
    }

    /// <summary>
    /// Hands back the events object of the VC project engine, reached through the given project or,
    /// when none is given, through the first VC project of the solution; false when there is none.
    /// </summary>
    public static bool AdviseVCProjectEngineEvents(Project project, out object events)
    {
      ThreadHelper.ThrowIfNotOnUIThread();
      // With no project given, this takes the first top-level entry of Dte.Solution.Projects whose
      // Object is a VCProject; if that entry is not a VCProject, the "as" yields null and the
      // method returns false.
      var vcProject = (project != null ? project.Object : Dte.Solution.Projects.Cast<Project>().Select(p => p.Object).FirstOrDefault(o => o is VCProject)) as VCProject;
      events = (vcProject?.VCProjectEngine as VCProjectEngine)?.Events;
      return events != null;
    }

    /// <summary>
    /// Writes text into a native OLECMDTEXT block at value, as used for command text queries. At
    /// most cwBuf - 1 characters are copied so that a terminating zero always fits, and cwActual is
    /// set to the copied count plus one.
    /// </summary>
    public static void SetText(IntPtr value, string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        throw new ArgumentNullException("text");
      }

      // Marshal.OffsetOf on this struct type gives the byte offsets of the rgwz text buffer and
      // the cwActual field inside the native block.
      Type info = typeof(Microsoft.VisualStudio.OLE.Interop.OLECMDTEXT);
      var vsText = (Microsoft.VisualStudio.OLE.Interop.OLECMDTEXT)Marshal.PtrToStructure(value, info);
      var ctext = text.ToCharArray();
      IntPtr contentPtr = Marshal.OffsetOf(info, "rgwz");
      IntPtr readBytePtr = Marshal.OffsetOf(info, "cwActual");
      // Example: cwBuf 10 and a 24-character text give count 9. Nine chars are copied, a zero char
      // goes at byte 18 of rgwz (9 chars of 2 bytes) and cwActual becomes 10. If cwBuf is 0, count
      // is -1 and Marshal.Copy throws.
      int count = Math.Min((int)(vsText.cwBuf - 1), ctext.Length);
      Marshal.Copy(ctext, 0, (IntPtr)((long)value + (long)contentPtr), count);
      Marshal.WriteInt16((IntPtr)((long)value + (long)contentPtr + (count * 2)), 0);
      Marshal.WriteInt32((IntPtr)((long)value + (long)readBytePtr), count + 1);
    }

    /// <summary>
    /// Lists the solution's C++ and Fortran projects, including those nested in solution folders.
    /// The list is built once and then served from solutionProjects until
    /// ResetSolutionSelectionCache is called.
    /// </summary>
    public static IList<ProjectEx> SolutionProjects
    {
      get
      {
        if (solutionProjects != null)
        {
          return solutionProjects;
        }

        return ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          solutionProjects = new List<ProjectEx>();
          var projects = ((_Solution)Dte.Solution).Projects;
          // DTE collections are 1-based, hence the loop from 1 to Count.
          for (int i = 1; i <= projects.Count; ++i)
          {
            try
            {
              Project project = ((_Solution)Dte.Solution).Projects.Item(i);

              // Entries whose Object is null are skipped before ProcessProject sees them.
              if (project.Object is null)
              {
                continue;
              }

              ProcessProject(project, ref solutionProjects);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
              // A COMException from one project only drops that project from the list and is
              // written to the debug output; the loop goes on with the next index.
              System.Diagnostics.Debug.WriteLine("The error occured while processing the project with index " + i +
                ". No information about the project will be included in the solution project list.");
            }
          }
          return solutionProjects;
        });
      }
    }

    /// <summary>
    /// Scans the top-level solution entries and stops at the first one whose ProjectEx kind is VF.
    /// Unlike SolutionProjects, it does not descend into solution folders and does not use the
    /// cache.
    /// </summary>
    public static bool SolutionHasFortranProjects
    {
      get
      {
        ThreadHelper.ThrowIfNotOnUIThread(nameof(SolutionHasFortranProjects));
        var projects = ((_Solution)Dte.Solution).Projects;
        for (int i = 1; i <= projects.Count; ++i)
        {
          try
          {
            Project project = ((_Solution)Dte.Solution).Projects.Item(i);
            if (project.Object is null)
            {
              continue;
            }
            ProjectEx prj = new ProjectEx(project);
            if (prj.Kind == ProjectKind.VF)
            {
              return true;
            }
          }
          catch (System.Runtime.InteropServices.COMException)
          {
            System.Diagnostics.Debug.WriteLine("The error occured while processing the project with index " + i +
              ". No information about the project will be included in the solution project list.");
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Clears the cached list so the next SolutionProjects read rebuilds it; call this after
    /// projects are added, removed or reloaded.
    /// </summary>
    public static void ResetSolutionSelectionCache()
    {
      solutionProjects = null;
    }

    /// <summary>
    /// Adds VC and VF projects to allProjects and recurses into solution folders; every other kind
    /// is ignored.
    /// </summary>
    private static void ProcessProject(Project project, ref IList<ProjectEx> allProjects)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(ProcessProject));
      ProjectEx currentProject = new ProjectEx(project);
      ProjectKind kind = currentProject.Kind;
      switch (kind)
      {
        case ProjectKind.VC:
        case ProjectKind.VF:
          {
            allProjects.Add(currentProject);
            return;
          }
        case ProjectKind.SolutionFolder:
          {
            foreach (ProjectItem item in project.ProjectItems)
            {
              // Only folder children of the solution-items kind whose Object is a Project are
              // followed; other items in the folder, such as loose files, are skipped.
              if (item.Kind == SolutionItemsKind)
              {
                Project subProject = item.Object as Project;
                if (subProject != null)
                {
                  ProcessProject(subProject, ref allProjects);
                }
              }
            }
            return;
          }
      }
    }

    /// <summary>
    /// Returns the selected C++ or Fortran projects as ProjectEx, and sets solutionSelected when
    /// the selection holds no hierarchy. Null is returned when the selection can't be read, or when
    /// several items are selected and checkMultipleSelection is false.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
    public static IList<ProjectEx> GetSelectedProjects(bool checkMultipleSelection, out bool solutionSelected)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetSelectedProjects));
      var selectedProjects = new List<ProjectEx>();
      solutionSelected = false;
      uint pitemid;
      var monitorSelection = Package.GetGlobalService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
      IntPtr ppHier, ppSC;

      // A failing GetCurrentSelection HRESULT gives null here rather than an exception, unlike the
      // other selection helpers.
      if (monitorSelection.GetCurrentSelection(out ppHier, out pitemid, out IVsMultiItemSelect mis, out ppSC) != VSConstants.S_OK)
      {
        return null;
      }

      if (mis is null)
      {
        // Single selection inside a project: the list holds that project only if it is C++ or
        // Fortran, otherwise it is empty.
        if (ppHier != IntPtr.Zero && (uint)VSConstants.VSITEMID.Selection != pitemid)
        {
          IVsHierarchy ivsHierarchy = Marshal.GetTypedObjectForIUnknown(ppHier, typeof(IVsHierarchy)) as IVsHierarchy;
          if ((ivsHierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out object prjObj) == VSConstants.S_OK) && prjObj != null)
          {
            var proj = new ProjectEx(prjObj as Project);
            if (proj.IsCppOrFortranProject)
            {
              selectedProjects.Add(proj);
            }
          }
          return selectedProjects;
        }
        else
        {
          // No hierarchy or the VSITEMID_SELECTION id is treated as the solution being selected.
          // With checkMultipleSelection the whole cached SolutionProjects list is returned, so
          // callers must not modify it.
          solutionSelected = true;
          if (!checkMultipleSelection)
          {
            return selectedProjects;
          }
          return SolutionProjects;
        }
      }

      if (!checkMultipleSelection)
      {
        return null;
      }

      // singleHierarchy > 0 means every selected item is in one hierarchy. GSI_fOmitHierPtrs then
      // leaves pSel[i].pHier unset, and the hierarchy from GetCurrentSelection is used for every
      // item instead.
      mis.GetSelectionInfo(out uint itemsSelected, out int singleHierarchy);
      __VSGSIFLAGS flags = singleHierarchy > 0 ? __VSGSIFLAGS.GSI_fOmitHierPtrs : 0;

      VSITEMSELECTION[] pSel = new VSITEMSELECTION[itemsSelected];
      ErrorHandler.ThrowOnFailure(mis.GetSelectedItems((uint)flags, itemsSelected, pSel));
      IVsHierarchy singleIH = null;
      if (ppHier != IntPtr.Zero)
      {
        singleIH = Marshal.GetTypedObjectForIUnknown(ppHier, typeof(IVsHierarchy)) as IVsHierarchy;
      }

      for (uint i = 0; i < itemsSelected; i++)
      {
        // Several items selected in the same project each add that project again, so the result
        // can hold duplicates.
        IVsHierarchy ivsHierarchy = (singleHierarchy > 0) ? singleIH : pSel[i].pHier;
        if ((ivsHierarchy != null) && (ivsHierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ExtObject, out object prjObj) == VSConstants.S_OK) && prjObj != null)
        {
          var prj = new ProjectEx(prjObj as Project);
          if (prj.IsCppOrFortranProject)
          {
            selectedProjects.Add(prj);
          }
        }
      }
      return selectedProjects;
    }

    /// <summary>
    /// Looks the project up again in IVsSolution by its UniqueName; an unknown name throws through
    /// ThrowOnFailure.
    /// </summary>
    public static IVsHierarchy ProjectToIVsHierarchy(Project project)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(ProjectToIVsHierarchy));
      if (project is null)
      {
        throw new ArgumentNullException("project");
      }
      var solution = Package.GetGlobalService(typeof(IVsSolution)) as IVsSolution;
      var pName = project.UniqueName;
      IVsHierarchy projectToReload = null;
      ErrorHandler.ThrowOnFailure(solution.GetProjectOfUniqueName(pName, out projectToReload));
      return projectToReload;
    }

    /// <summary>
    /// Synchronous wrapper that runs GetSelectedHierarchiesAsync to completion on the main thread.
    /// </summary>
    public static Collection<IVsHierarchy> SelectedHierarchies
    {
      get
      {
        return ThreadHelper.JoinableTaskFactory.Run(GetSelectedHierarchiesAsync);
      }
    }

    /// <summary>
    /// Returns the hierarchies in the current selection whose Project.Kind equals VCProjectKind
    /// (compared case-insensitively), so Fortran projects are not included here. With no hierarchy
    /// selected, every loaded project of that type in the solution is returned.
    /// </summary>
    public static async Task<Collection<IVsHierarchy>> GetSelectedHierarchiesAsync()
    {
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

      ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out IntPtr hierarchyPtr, out uint pitemid, out IVsMultiItemSelect mis, out IntPtr selectionContainerPtr));

      if (mis is null)
      {
        if ((hierarchyPtr != IntPtr.Zero) && ((uint)VSConstants.VSITEMID.Selection != pitemid))
        {
          var selectedProjects = new Collection<IVsHierarchy>();
          IVsHierarchy ppHierarchy = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
          if (ppHierarchy != null)
          {
            Project prj = IVsHierarchyToProject(ppHierarchy);
            if (prj != null && prj.Kind.Equals(VCProjectKind, StringComparison.OrdinalIgnoreCase))
            {
              selectedProjects.Add(ppHierarchy);
            }
          }
          return selectedProjects;
        }
        else
        {
          // EPF_MATCHTYPE with this GUID limits the enumeration to projects of that type, while
          // the array below is still sized by the solution's total project count.
          var guid = VSConstants.UICONTEXT.VCProject_guid;
          var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
          ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guid, out IEnumHierarchies ppenum));
          ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out object pvar));
          int projCount = (int)pvar;
          if (projCount == 0)
          {
            // An empty solution gives null here, whereas SolutionHierarchies gives an empty
            // collection in the same case.
            return null;
          }
          IVsHierarchy[] hierarchies = new IVsHierarchy[projCount];
          ErrorHandler.ThrowOnFailure(ppenum.Next((uint)projCount, hierarchies, out uint fetched));

          // Slots left empty by Next are null and are filtered out together with hierarchies whose
          // Project kind is not VCProjectKind.
          return new Collection<IVsHierarchy>(hierarchies.Where((hier) =>
          {
            return ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              if (hier == null)
              {
                return false;
              }
              Project project = IVsHierarchyToProject(hier);
              return project != null && project.Kind.Equals(VCProjectKind, StringComparison.OrdinalIgnoreCase);
            });
          }).ToList());
        }
      }

      // Multi-item selection: each item's hierarchy is checked with the same kind test, and items
      // from one project can add that hierarchy more than once.
      ErrorHandler.ThrowOnFailure(mis.GetSelectionInfo(out uint itemsSelected, out int singleHierarchy));

      __VSGSIFLAGS flags = singleHierarchy > 0 ? __VSGSIFLAGS.GSI_fOmitHierPtrs : 0;
      VSITEMSELECTION[] pSel = new VSITEMSELECTION[itemsSelected];
      ErrorHandler.ThrowOnFailure(mis.GetSelectedItems((uint)flags, itemsSelected, pSel));
      var selProjects = new Collection<IVsHierarchy>();
      IVsHierarchy singleH = null;
      if (hierarchyPtr != IntPtr.Zero)
      {
        singleH = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
      }
      for (uint i = 0; i < itemsSelected; i++)
      {
        IVsHierarchy ivsHierarchy = (singleHierarchy > 0) ? singleH : pSel[i].pHier;
        if (ivsHierarchy != null)
        {
          Project project = IVsHierarchyToProject(ivsHierarchy);
          if (project != null && project.Kind.Equals(VCProjectKind, StringComparison.OrdinalIgnoreCase))
          {
            selProjects.Add(ivsHierarchy);
          }
        }
      }
      return selProjects;
    }


    /// <summary>
    /// Like GetSelectedHierarchiesAsync but without any project-kind filter for selected items, and
    /// it must be called on the UI thread. solutionSelected is set when no hierarchy is selected
    /// and the solution's loaded projects of the VCProject type are returned instead.
    /// </summary>
    public static Collection<IVsHierarchy> GetSelectedHierarchies(out bool solutionSelected)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetSelectedHierarchies));
      ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out IntPtr hierarchyPtr, out uint pitemid, out IVsMultiItemSelect mis, out IntPtr selectionContainerPtr));
      solutionSelected = false;

      if (mis is null)
      {
        if ((hierarchyPtr != IntPtr.Zero) && ((uint)VSConstants.VSITEMID.Selection != pitemid))
        {
          // Single selection: the selected hierarchy is returned whatever kind of project it is.
          return new Collection<IVsHierarchy>
          {
            Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy
          };
        }
        else
        {
          solutionSelected = true;
          var guid = VSConstants.UICONTEXT.VCProject_guid;
          var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
          ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guid, out IEnumHierarchies ppenum));
          ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out object pvar));
          int projCount = (int)pvar;
          if (projCount == 0)
          {
            return null;
          }

          IVsHierarchy[] hierarchies = new IVsHierarchy[projCount];
          ErrorHandler.ThrowOnFailure(ppenum.Next((uint)projCount, hierarchies, out uint fetched));
          // The array is copied as is, so slots that Next did not fill stay null in the returned
          // collection.
          return new Collection<IVsHierarchy>(new List<IVsHierarchy>(hierarchies));
        }
      }

      ErrorHandler.ThrowOnFailure(mis.GetSelectionInfo(out uint itemsSelected, out int singleHierarchy));

      __VSGSIFLAGS flags = singleHierarchy > 0 ? __VSGSIFLAGS.GSI_fOmitHierPtrs : 0;
      VSITEMSELECTION[] pSel = new VSITEMSELECTION[itemsSelected];
      ErrorHandler.ThrowOnFailure(mis.GetSelectedItems((uint)flags, itemsSelected, pSel));
      Collection<IVsHierarchy> sProjects = new Collection<IVsHierarchy>();
      IVsHierarchy singleH = null;
      if (hierarchyPtr != IntPtr.Zero)
      {
        singleH = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
      }
      for (uint i = 0; i < itemsSelected; i++)
      {
        // Null hierarchies are skipped, but one hierarchy selected through several items is added
        // once per item.
        IVsHierarchy ivsHierarchy = (singleHierarchy > 0) ? singleH : pSel[i].pHier;
        if (ivsHierarchy != null)
        {
          sProjects.Add(ivsHierarchy);
        }
      }
      return sProjects;
    }

    /// <summary>
    /// Reads a property of the file's tool in the given file configuration as written, without
    /// evaluating macros; GetObjectFileNamesAsync evaluates it afterwards.
    /// </summary>
    public static string GetPropertyValue(VCFile vcFile, string configuration, string propertyName)
    {
      return ((IVCRulePropertyStorage)((VCFileConfiguration)vcFile.FileConfigurations.Item(configuration)).Tool).GetUnevaluatedPropertyValue(propertyName);
    }

    /// <summary>
    /// Writes a rule property only when its evaluated value differs, ignoring case. Example:
    /// evaluated "Disabled" and new "disabled" means no write and a return of true. Returns false
    /// when the evaluated value can't be read.
    /// </summary>
    public static bool SetPropertyValue(VCConfiguration vcConfig, string propertyTool, string propertyName, string propertyValue)
    {
      if (vcConfig is null)
      {
        throw new ArgumentNullException("vcConfig");
      }

      var vcCollection = vcConfig.Rules;
      var prop = (IVCRulePropertyStorage)vcCollection.Item(propertyTool);
      string evaluatedPropertyValue;
      try
      {
        // A ProjectException from reading the evaluated value is the one failure reported as
        // false; other exceptions propagate.
        evaluatedPropertyValue = prop.GetEvaluatedPropertyValue(propertyName);
      }
      catch (ProjectException)
      {
        return false;
      }
      if (string.Compare(evaluatedPropertyValue, propertyValue, StringComparison.OrdinalIgnoreCase) != 0)
      {
        prop.SetPropertyValue(propertyName, propertyValue);
      }
      return true;
    }

    /// <summary>
    /// Determines whether the project's active configuration uses Intel's toolset.
    /// </summary>
    /// <param name="project">The project to check.</param>
    /// <returns>True if the project's active configuration uses Intel's toolset.</returns>
    public static bool IsIntelActiveConfiguration(Project project)
    {
      var vcConfig = GetVCConfiguration(project, null);
      if (vcConfig is null)
      {
        return false;
      }

      // The evaluated PlatformToolset of the ConfigurationGeneral rule is mapped to a toolset type
      // by name, and Cpp.Toolsets decides whether that type counts.
      return Cpp.Toolsets.IsIntelToolset(Cpp.Toolsets.GetToolsetTypeByName(((IVCRulePropertyStorage)vcConfig.Rules.Item("ConfigurationGeneral")).GetEvaluatedPropertyValue("PlatformToolset")));
    }

    /// <summary>
    /// Synchronous wrapper that runs GetRedistPathAsync to completion on the main thread.
    /// </summary>
    public static string GetRedistPath()
    {
      return ThreadHelper.JoinableTaskFactory.Run(GetRedistPathAsync);
    }

    /// <summary>
    /// Picks a redistributable folder by evaluating a redist macro in the solution's C++ and
    /// Fortran projects. It keeps the result from the project with the highest compiler version
    /// seen so far, and returns an empty string when there is no active solution configuration or
    /// no project qualifies.
    /// </summary>
    public static async Task<string> GetRedistPathAsync()
    {
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
      var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
      string folder = string.Empty;
      int maxMajorCompilerVersion = 0;
      int maxMinorCompilerVersion = 0;
      var solutionConfig = dte.Solution.SolutionBuild.ActiveConfiguration as SolutionConfiguration2;
      if (solutionConfig == null)
      {
        return folder;
      }
      string solutionPlatformName = solutionConfig.PlatformName;

      var solution = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
      foreach (var proj in GetProjects(SolutionHierarchies))
      {
        ProjectEx projectEx = new ProjectEx(proj);
        if (projectEx.IsCppOrFortranProject)
        {
          // Fortran projects always qualify; C++ projects qualify only when the toolset check in
          // IsIntelActiveConfiguration accepts their active configuration.
          if (!projectEx.IsCppProject || IsIntelActiveConfiguration(proj))
          {
            string redistPath = (projectEx.IsCppProject) ? "$(ICRedistPaths)" : "$(IFortRedistPaths)";
            if (projectEx.IsCppProject)
            {
              var toolset = Cpp.Toolsets.GetPlatformToolsetPropertyValue(ProjectToIVsHierarchy(proj), GetActiveConfigurationName(proj));
              var compiler = Cpp.CppOptionsHelper.GetSelectedCompiler(solutionPlatformName, toolset);
              if (compiler != null)
              {
                // A compiler marked IsLatest always takes the folder but leaves the stored maximum
                // as it was. Example with versions 19.0, 19.2, 19.1 in order: 19.0 sets max 19.0,
                // 19.2 raises it to 19.2, and 19.1 loses, so the folder comes from the 19.2
                // project.
                if (compiler.IsLatest)
                {
                  folder = RefProject.Evaluate(projectEx, redistPath);
                }
                else if (compiler.MajorVersion > maxMajorCompilerVersion)
                {
                  // A higher major version wins regardless of minor; the minor version is compared
                  // only when the major versions are equal.
                  maxMajorCompilerVersion = compiler.MajorVersion;
                  maxMinorCompilerVersion = compiler.MinorVersion;
                  folder = RefProject.Evaluate(projectEx, redistPath);
                }
                else if ((compiler.MajorVersion == maxMajorCompilerVersion) && (compiler.MinorVersion > maxMinorCompilerVersion))
                {
                  maxMajorCompilerVersion = compiler.MajorVersion;
                  maxMinorCompilerVersion = compiler.MinorVersion;
                  folder = RefProject.Evaluate(projectEx, redistPath);
                }
              }
            }
            else
            {
              // Fortran projects are ranked the same way, using the compiler version reported by
              // RefProject.
              var fProj = new RefProject(projectEx);
              if (fProj.MajorCompilerVersion > maxMajorCompilerVersion)
              {
                maxMajorCompilerVersion = fProj.MajorCompilerVersion;
                maxMinorCompilerVersion = fProj.MinorCompilerVersion;
                folder = RefProject.Evaluate(projectEx, redistPath);
              }
              else if (fProj.MajorCompilerVersion == maxMajorCompilerVersion && fProj.MinorCompilerVersion > maxMinorCompilerVersion)
              {
                maxMajorCompilerVersion = fProj.MajorCompilerVersion;
                maxMinorCompilerVersion = fProj.MinorCompilerVersion;
                folder = RefProject.Evaluate(projectEx, redistPath);
              }
            }
          }
        }
      }
      // Whichever project last won the comparison decides the folder; ties on both major and minor
      // keep the earlier project's folder.
      return folder;
    }

    /// <summary>
    /// Synchronous wrapper that runs GetFileNamesAsync to completion on the main thread.
    /// </summary>
    public static Collection<string> GetFileNames(Project project)
    {
      return ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        return await GetFileNamesAsync(project);
      });
    }

    /// <summary>
    /// Lists full paths of the project's physical files: C++ code and header files for C++
    /// projects, and every physical file for Fortran projects. Other projects give an empty
    /// collection.
    /// </summary>
    public static async Task<Collection<string>> GetFileNamesAsync(Project project)
    {
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

      if (project is null)
      {
        throw new ArgumentNullException("project");
      }
      Collection<string> fileNames = new Collection<string>();

      var projEx = new ProjectEx(project);
      if (!projEx.IsCppOrFortranProject)
      {
        return fileNames;
      }

      // The queue walks the item tree breadth-first, so files in folders come after the top-level
      // items, in the order the folders are reached.
      Queue<ProjectItem> projectItemsQueue = new Queue<ProjectItem>();

      foreach (ProjectItem projectItem in project.ProjectItems)
      {
        projectItemsQueue.Enqueue(projectItem);
      }

      while (projectItemsQueue.Count != 0)
      {
        ProjectItem projectItem = projectItemsQueue.Dequeue();

        // Every dequeued item's children are queued, whether it is a file or a folder.
        if (projectItem.ProjectItems != null)
        {
          foreach (ProjectItem subItem in projectItem.ProjectItems)
          {
            projectItemsQueue.Enqueue(subItem);
          }
        }

        if (projectItem.Kind == PhysicalFileKind)
        {
          if (projEx.IsCppProject)
          {
            // In a C++ project a physical file's Object is cast directly to VCFile; only the code
            // and header file types are kept.
            VCFile file = (VCFile)projectItem.Object;
            if (file != null && ((file.FileType == eFileType.eFileTypeCppCode) || (file.FileType == eFileType.eFileTypeCppHeader)))
            {
              fileNames.Add(file.FullPath);
            }
          }
          else
          {
            // Fortran files take their path from RefVFFile built on the item, with no file-type
            // filter.
            RefVFFile fortranFile = new RefVFFile(new RefProject(projEx), projectItem);
            fileNames.Add(fortranFile.FullPath);
          }
        }
      }
      return fileNames;
    }

    /// <summary>
    /// Synchronous wrapper that runs GetObjectFileNamesAsync to completion on the main thread.
    /// </summary>
    public static Collection<string> GetObjectFileNames(Project project)
    {
      return ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        return await GetObjectFileNamesAsync(project);
      });
    }

    /// <summary>
    /// Lists the evaluated ObjectFileName of every C++ code file in the project, breadth-first, for
    /// the active solution configuration; headers and other file types are skipped.
    /// </summary>
    public static async Task<Collection<string>> GetObjectFileNamesAsync(Project project)
    {
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

      // The configuration key comes from the active solution configuration's Name and is used for
      // each file's FileConfigurations lookup.
      var cfgName = ((_Solution)(Package.GetGlobalService(typeof(DTE)) as DTE).Solution).SolutionBuild.ActiveConfiguration.Name;
      string objectFilenameProp = "ObjectFileName";
      if (project is null)
      {
        throw new ArgumentNullException("project");
      }
      Collection<string> objectFiles = new Collection<string>();
      Queue<ProjectItem> projectItemsQueue = new Queue<ProjectItem>();

      foreach (ProjectItem projectItem in project.ProjectItems)
      {
        projectItemsQueue.Enqueue(projectItem);
      }

      while (projectItemsQueue.Count != 0)
      {
        ProjectItem projectItem = projectItemsQueue.Dequeue();

        if (projectItem.ProjectItems != null)
        {
          foreach (ProjectItem subItem in projectItem.ProjectItems)
          {
            projectItemsQueue.Enqueue(subItem);
          }
        }

        if (projectItem.Kind == PhysicalFileKind)
        {
          VCFile file = (VCFile)projectItem.Object;
          if (file != null && (file.FileType == eFileType.eFileTypeCppCode))
          {
            // The raw ObjectFileName value can hold macros, so the file configuration's Evaluate
            // expands them into the final object file path.
            var prop = DteUtilities.GetPropertyValue(file, cfgName, objectFilenameProp);
            string objFile = ((VCFileConfiguration)file.FileConfigurations.Item(cfgName)).Evaluate(prop);
            objectFiles.Add(objFile);
          }
        }
      }
      return objectFiles;
    }

    /// <summary>
    /// Depth-first, pre-order search for the first item whose first file name, upper-cased, equals
    /// filePath. filePath must already be upper-cased by the caller, as every caller here does.
    /// </summary>
    private static ProjectItem GetFileMatch(ProjectItems items, string filePath)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetFileMatch));
      foreach (ProjectItem projectItem in items)
      {
        // DTE FileNames is 1-based, so index 1 is the item's own full path.
        if (projectItem.FileNames[1].ToUpperInvariant() == filePath)
        {
          return projectItem;
        }

        ProjectItem subItem = GetFileMatch(projectItem.ProjectItems, filePath);
        if (subItem != null)
        {
          return subItem;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the RelativePath() of the item matching filePath, ignoring case. The named project
    /// is searched first; if it has no match, or no name is given, the C++ and Fortran projects
    /// from SolutionHierarchies are searched. Returns null when nothing matches.
    /// </summary>
    public static string GetProjectFileRelativePath(string filePath, string projectName = null)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetProjectFileRelativePath));
      if (!string.IsNullOrWhiteSpace(projectName))
      {
        // GetProjectByName throws for a name it can't resolve, so an unknown projectName raises an
        // exception instead of falling through to the solution-wide search.
        Project project = GetProjectByName(projectName);
        if (project != null)
        {
          ProjectItem fileItem = GetFileMatch(project.ProjectItems, filePath.ToUpperInvariant());
          if (fileItem != null)
          {
            return fileItem.RelativePath();
          }
        }
      }

      var solution = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
      var projects = GetProjects(SolutionHierarchies);
      if (projects == null)
      {
        return null;
      }

      foreach (Project project in projects)
      {
        // Projects are searched in SolutionHierarchies order, and the first one holding the file
        // decides the result.
        ProjectItem fileItem = GetFileMatch(project.ProjectItems, filePath.ToUpperInvariant());
        if (fileItem != null)
        {
          return fileItem.RelativePath();
        }
      }
      return null;
    }

    /// <summary>
    /// Turns a path relative to the named project back into the item's full path. Returns an empty
    /// string for an empty name and throws ArgumentException when no item of that project matches.
    /// </summary>
    public static string GetFullFilePath(string relativePath, string projectName)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetFullFilePath));
      if (string.IsNullOrEmpty(projectName))
      {
        return string.Empty;
      }

      var project = GetProjectByName(projectName);
      if (project is null)
      {
        return string.Empty;
      }

      ProjectItem item = FindFileByRelativePath(relativePath, project.ProjectItems);
      if (item is null)
      {
        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Path \"{0}\" is not relevant to the project \"{1}\"", relativePath, projectName));
      }

      return item.FileNames[1];
    }

    /// <summary>
    /// Depth-first search for the first physical file or folder whose RelativePath() matches
    /// relativePath according to Utilities.ComparePaths.
    /// </summary>
    public static ProjectItem FindFileByRelativePath(string relativePath, ProjectItems items)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(FindFileByRelativePath));
      if (items is null)
      {
        throw new ArgumentNullException("items");
      }
      ProjectItem res = null;
      foreach (ProjectItem projectItem in items)
      {
        // Only physical files and folders are compared, but the search still descends into the
        // children of every kind of item.
        if (projectItem.Kind == PhysicalFileKind ||
            projectItem.Kind == PhysicalFolderKind)
        {
          if (Utilities.ComparePaths(projectItem.RelativePath(), relativePath))
          {
            return projectItem;
          }
        }
        // res is overwritten for each item, so a child's match must break out of the loop at once
        // to be returned.
        res = projectItem.ProjectItems != null ? FindFileByRelativePath(relativePath, projectItem.ProjectItems) : null;
        if (res != null)
        {
          break;
        }
      }
      return res;
    }

    /// <summary>
    /// Returns the first C++ or Fortran project from SolutionHierarchies whose item tree holds
    /// filePath, compared ignoring case through upper-casing. Returns null when no project holds
    /// it.
    /// </summary>
    public static Project GetProjectByFilePath(string filePath)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetProjectByFilePath));
      var solution = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
      var projects = GetProjects(SolutionHierarchies);
      if (projects == null)
      {
        return null;
      }

      if (filePath is null)
      {
        throw new ArgumentNullException("filePath");
      }

      foreach (Project project in projects)
      {
        var item = GetFileMatch(project.ProjectItems, filePath.ToUpperInvariant());
        if (item != null)
        {
          return project;
        }
      }
      return null;
    }
  }
}
