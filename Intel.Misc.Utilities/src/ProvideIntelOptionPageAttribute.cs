/*
 * Registers a Tools Options page under its own root node, optionally nested in a category, as a
 * class attribute that the registration step processes. The constructor stores the root, category
 * and page names and their resource ids. It passes the page type and a "#"-prefixed page name
 * resource id to the base attribute. Register writes ToolsOptionsPages\root, then either the page
 * key directly under it or a category key that holds the page key. When automation is supported,
 * it also writes an AutomationProperties entry. Unregister deletes the root key and the automation
 * page key, and deletes the automation category key only if it is left empty.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Intel.Misc.Utilities
{
  [ComVisible(false)]
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class ProvideIntelOptionPageAttribute : ProvideOptionDialogPageAttribute
  {
    private string _rootName;
    private string _categoryName;
    private string _pageName;
    /// <summary>
    /// Written as "#id" display names. A root id of -1 means the root key gets neither a name nor a
    /// Package value.
    /// </summary>
    private short _rootResourceId;
    private short _categoryResourceId;
    /// <summary>
    /// Only positive values are written. They go on the category key when there is a category, and
    /// on the page key otherwise.
    /// </summary>
    private short _sort;
    private bool _supportsAutomation;
    private bool _noShowAllView;
    private bool _supportsProfiles;
    private ProfileMigrationType _migrationType;

    /// <summary>
    /// Empty names pass these checks, and an empty category puts the page directly under the root.
    /// The page name resource id reaches only the base, and CreateSubKey reads it back from there.
    /// </summary>
    public ProvideIntelOptionPageAttribute(
            Type pageType,
            string rootName,
            string categoryName,
            string pageName,
            short rootResourceId,
            short categoryResourceId,
            short pageNameResourceId,
            bool supportsAutomation,
            short sort)
      : base(pageType, "#" + pageNameResourceId.ToString(System.Globalization.CultureInfo.InvariantCulture))
    {
      if (rootName == null)
      {
        throw new ArgumentNullException("rootName");
      }

      if (categoryName == null)
      {
        throw new ArgumentNullException("categoryName");
      }

      if (pageName == null)
      {
        throw new ArgumentNullException("pageName");
      }

      this._rootName = rootName;
      this._categoryName = categoryName;
      this._pageName = pageName;
      this._rootResourceId = rootResourceId;
      this._categoryResourceId = categoryResourceId;
      this._supportsAutomation = supportsAutomation;
      this._sort = sort;
    }

    public bool NoShowAllView
    {
      get
      {
        return _noShowAllView;
      }
      set
      {
        _noShowAllView = value;
      }
    }

    /// <summary>
    /// Returning the instance itself gives each applied attribute its own identity, so several can
    /// sit on one class as AllowMultiple allows.
    /// </summary>
    public override object TypeId
    {
      get
      {
        return this;
      }
    }

    public string RootName
    {
      get
      {
        return _rootName;
      }
    }

    public string CategoryName
    {
      get
      {
        return _categoryName;
      }
    }

    public short RootResourceId
    {
      get
      {
        return _rootResourceId;
      }
    }

    public short CategoryResourceId
    {
      get
      {
        return _categoryResourceId;
      }
    }

    public short Sort
    {
      get
      {
        return _sort;
      }
    }

    public string PageName
    {
      get
      {
        return _pageName;
      }
    }

    public bool SupportsAutomation
    {
      get
      {
        return _supportsAutomation;
      }
    }

    public bool SupportsProfiles
    {
      get
      {
        return _supportsProfiles;
      }
      set
      {
        _supportsProfiles = value;
      }
    }

    public ProfileMigrationType ProfileMigrationType
    {
      get
      {
        return _migrationType;
      }
      set
      {
        _migrationType = value;
      }
    }

    private string ToolsOptionsPagesRegKey
    {
      get
      {
        // For example, root "RootA" gives ToolsOptionsPages\RootA.
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "ToolsOptionsPages\\{0}", RootName);
      }
    }

    private string AutomationCategoryRegKey
    {
      get
      {
        if (string.IsNullOrEmpty(CategoryName))
        {
          return "AutomationProperties";
        }
        else
        {
          // With category "Cat" this gives AutomationProperties\Cat, and with an empty category
          // just AutomationProperties.
          return string.Format(System.Globalization.CultureInfo.CurrentCulture, "AutomationProperties\\{0}", CategoryName);
        }
      }
    }

    private string AutomationRegKey
    {
      get
      {
        // For example, category "Cat" and page "Page" give AutomationProperties\Cat\Page, while an
        // empty category gives AutomationProperties\Page.
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\\{1}", AutomationCategoryRegKey, PageName);
      }
    }

    public override void Register(RegistrationContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }
      // Creates the key \Root\ToolsOptionsPages\rootName\
      using (Key toolsOptionsPagesKey = context.CreateKey(ToolsOptionsPagesRegKey))
      {
        if (RootResourceId != -1)
        {
          toolsOptionsPagesKey.SetValue(String.Empty, string.Format(System.Globalization.CultureInfo.CurrentCulture, @"#{0}", RootResourceId));
          // Package values hold the registering package's GUID in braces format.
          toolsOptionsPagesKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));
        }

        // Creates the key \Root\ToolsOptionsPages\rootName\categoryName\        
        // If no category, then create the tools options page directly under the root
        if (string.IsNullOrEmpty(CategoryName))
        {
          CreateSubKey(context, toolsOptionsPagesKey, false /*notSort*/);
        }
        else
        {
          using (Key categoryKey = toolsOptionsPagesKey.CreateSubkey(CategoryName))
          {
            categoryKey.SetValue(String.Empty, string.Format(System.Globalization.CultureInfo.CurrentCulture, @"#{0}", CategoryResourceId));
            categoryKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));

            // Sort is written on the category key here, so CreateSubKey is told not to repeat it
            // on the page key.
            if (Sort > 0)
            {
              categoryKey.SetValue("Sort", Sort);
            }

            // Creates the key \Root\ToolsOptionsPages\rootName\categoryName\pageName\        
            CreateSubKey(context, categoryKey, true /*noSort*/);
          } //categoryKey
        } //else            
      } //toolsOptionsKey   

      if (SupportsAutomation)
      {
        // Creates the key \Root\Automation                   
        // Creates the key \Root\Automation\categoryName      
        // Creates the key \Root\Automation\categoryName\pageName   
        using (Key automationKey = context.CreateKey(AutomationRegKey))
        {
          // Joins category and page with a dot, as in Cat.Page. With an empty category the name
          // starts with the dot.
          automationKey.SetValue("Name", string.Format(System.Globalization.CultureInfo.CurrentCulture, @"{0}.{1}", CategoryName, PageName));
          automationKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));

          if (SupportsProfiles)
          {
            automationKey.SetValue("ProfileSave", 1);
            // The migration type enum is stored as its integer value, and only when profiles are
            // supported.
            automationKey.SetValue("VSSettingsMigration", (int)ProfileMigrationType);
          }
        }
      }
    }

    private void CreateSubKey(RegistrationContext context, Key toolsOptionsKey, bool noSort)
    {
      // Creates the key \Root\ToolsOptionsPages\rootName\(categoryName\)pageName\        
      using (Key pageKey = toolsOptionsKey.CreateSubkey(PageName))
      {
        // The default value is the base page name resource string, which is "#" followed by the
        // id.
        pageKey.SetValue(String.Empty, base.PageNameResourceId);
        pageKey.SetValue("Package", context.ComponentType.GUID.ToString("B"));
        // Page holds the GUID of the dialog page type, and Package holds the GUID of the
        // registering package.
        pageKey.SetValue("Page", this.PageType.GUID.ToString("B"));
        if (NoShowAllView)
        {
          pageKey.SetValue("NoShowAllView", 1);
        }
        // noSort is true under a category, because that key already carries Sort.
        if (!noSort && Sort > 0)
        {
          pageKey.SetValue("Sort", Sort);
        }
      }
    }

    public override void Unregister(RegistrationContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      // To remove a page entry delete the page name sub key from the categoryName parent. 
      context.RemoveKey(ToolsOptionsPagesRegKey);

      if (SupportsAutomation)
      {
        // cleanup automation registry entry. remove the pageName entry from the categoryName parent. 
        context.RemoveKey(AutomationRegKey);
        // The category key goes only once no other page entries remain under it.
        context.RemoveKeyIfEmpty(AutomationCategoryRegKey);
      }
    }
  }
}
