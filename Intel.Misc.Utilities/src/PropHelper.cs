/*
 * Reads and writes Visual C++ project properties through a configuration's rule property storages,
 * either for a named tool or in the ConfigurationGeneral rule. The readers return null when the
 * configuration, tool, platform or property is missing, while the writers return VSConstants
 * HRESULT codes. After a write, the tool writer and the shared ConfigurationGeneral writer call
 * WorkaroundForMSConnectIssue541108, which sets ConfigurationType to another value and back. Two
 * mappers turn the integers 1 to 3 into static analysis setting names, with None for anything
 * else.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.VCProjectEngine;

namespace Intel.Misc.Utilities
{
  public static class PropHelper
  {
    /// <summary>
    /// Returns null, if
    ///  - tool doesn't exist for the given configuration,
    ///  - property doesn't exist for the given tool
    /// </summary>
    public static string TryGetProperty(
      VCConfiguration configuration,
      string tool,
      string propertyName,
      bool evaluated)
    {
      string result = null;

      if (configuration == null)
      {
        return null;
      }

      IVCRulePropertyStorage propertyStorage = configuration.Tools.Item(tool);

      if (propertyStorage == null)
      {
        return null;
      }

      try
      {
        // Evaluated values have MSBuild macros and imports resolved, while unevaluated ones are
        // the raw text stored in the project.
        result = evaluated
          ? propertyStorage.GetEvaluatedPropertyValue(propertyName)
          : propertyStorage.GetUnevaluatedPropertyValue(propertyName);
      }
      // returns null, when property doesn't exist
      catch (ProjectException)
      {
        return null;
      }

      return result;
    }

    /// <summary>
    /// Writes a property of the named tool; a null value deletes it. It returns E_FAIL when the
    /// tool doesn't exist for the given configuration. The reload workaround runs even when nothing changed.
    /// </summary>
    public static int SetProperty(VCConfiguration configuration, string tool, string name, string value)
    {
      if (configuration == null)
      {
        return VSConstants.E_FAIL;
      }

      IVCRulePropertyStorage temp = configuration.Tools.Item(tool);

      if (temp == null)
      {
        return VSConstants.E_FAIL;
      }

      if (value == null)
      {
        // Deleting still runs the workaround below, even if the property was never set.
        temp.DeleteProperty(name);
      }
      else
      {
        // The compare uses the evaluated value and ignores case. For example, if the raw value
        // "$(X)" evaluates to "abc", passing "ABC" writes nothing.
        if (!temp.GetEvaluatedPropertyValue(name).Equals(value, StringComparison.OrdinalIgnoreCase))
        {
          temp.SetPropertyValue(name, value);
        }
      }

      PropHelper.WorkaroundForMSConnectIssue541108(configuration);

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Targets the ConfigurationGeneral rule rather than a tool, and treats the property as shared,
    /// so a change also runs the workaround.
    /// </summary>
    public static int SetProperty(VCConfiguration configuration, string name, string value)
    {
      // setting shared property by default
      return SetProperty(configuration, name, value, false);
    }

    public static int SetProperty(VCConfiguration configuration, string name, string value, bool isUserFileProperty)
    {
      if (configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }

      // A configuration with no platform gives E_FAIL without reading or writing anything.
      if (configuration.Platform == null)
      {
        return VSConstants.E_FAIL;
      }

      IVCRulePropertyStorage temp = configuration.Rules.Item("ConfigurationGeneral");

      // The compare uses the unevaluated text and ignores case. An equal value skips both the
      // write and the workaround, so "Debug" over "debug" changes nothing.
      if (!temp.GetUnevaluatedPropertyValue(name).Equals(value, StringComparison.OrdinalIgnoreCase))
      {
        if (value == null)
        {
          temp.DeleteProperty(name);
        }
        else
        {
          temp.SetPropertyValue(name, value);
        }

        // User-file properties skip the ConfigurationType round trip.
        if (!isUserFileProperty)
        {
          PropHelper.WorkaroundForMSConnectIssue541108(configuration);
        }
      }

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Unlike the setters, a null configuration throws here, but a missing platform returns null.
    /// By default the raw stored text is returned.
    /// </summary>
    public static string GetRuleProperty(VCConfiguration configuration, string name, bool evaluated = false)
    {
      if (configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }

      string result = null;

      if (configuration.Platform == null)
      {
        return null;
      }

      IVCRulePropertyStorage temp = configuration.Rules.Item("ConfigurationGeneral");

      try
      {
        result = evaluated
          ? temp.GetEvaluatedPropertyValue(name)
          : temp.GetUnevaluatedPropertyValue(name);
      }
      // returns null, if property missing
      catch (ProjectException)
      {
        return null;
      }
      catch (System.Runtime.InteropServices.COMException)
      {
        return null;
      }

      return result;
    }

    // Switching ConfigurationType away and back makes the project engine take up the changes to
    // the project file immediately, as it has no call to refresh a project from its file.
    public static void WorkaroundForMSConnectIssue541108(
      VCConfiguration configuration)
    {
      if (configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }

      IVCRulePropertyStorage temp = configuration.Rules.Item("ConfigurationGeneral");

      string configType = temp.GetUnevaluatedPropertyValue("ConfigurationType");

      // The temporary type always differs from the current one. Application and DynamicLibrary
      // switch to StaticLibrary, and any other value, StaticLibrary included, switches to
      // Application.
      if (configType == "Application" || configType == "DynamicLibrary")
      {
        temp.SetPropertyValue("ConfigurationType", "StaticLibrary");
      }
      else
      {
        temp.SetPropertyValue("ConfigurationType", "Application");
      }

      temp = configuration.Rules.Item("ConfigurationGeneral");
      // Restoring the saved unevaluated text leaves ConfigurationType as it was before the call,
      // even when it held a macro.
      temp.SetPropertyValue("ConfigurationType", configType);
    }

    /// <summary>
    /// Maps 1, 2 and 3 to Brief, Medium and Verbose. Zero, negative values and values above 3 all
    /// give None.
    /// </summary>
    public static string GetStaticAnalysisLevelValue(int value)
    {
      switch (value)
      {
        case 1:
          {
            return "Brief";
          }
        case 2:
          {
            return "Medium";
          }
        case 3:
          {
            return "Verbose";
          }
        default:
          {
            return "None";
          }
      }
    }

    /// <summary>
    /// Maps 1, 2 and 3 to Full, Concise and Precise. Any other value gives None.
    /// </summary>
    public static string GetStaticAnalysisModeValue(int value)
    {
      switch (value)
      {
        case 1:
          {
            return "Full";
          }
        case 2:
          {
            return "Concise";
          }
        case 3:
          {
            return "Precise";
          }
        default:
          {
            return "None";
          }
      }
    }
  }
}
