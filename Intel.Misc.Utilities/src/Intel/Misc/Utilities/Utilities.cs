#region Using Directives

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Linq;

#endregion Using Directives

namespace Intel.Misc.Utilities
{
	/// <summary>
	/// Helpers for platform names, environment blocks, dialogs and installed Visual Studio instances.
	/// </summary>
	public static class Utilities
	{
		/// <summary>
		/// Filled on the first call to GetVs2017Instances and reused for the life of the process.
		/// Instances installed later are not seen.
		/// </summary>
		static List<Vs2017InstanceInfo> _vs2017InstancesInfo = null;

		/// <summary>
		/// Built once from ProgramFiles. On a 32-bit process under 64-bit Windows this points into
		/// the x86 Program Files folder.
		/// </summary>
		private static readonly string MSBUILDProgFilesPath = Environment.GetEnvironmentVariable("ProgramFiles") + @"\MSBuild\Microsoft.Cpp\v4.0\";
		private static readonly IList<string> MSBUILDPROGFILES_SUFFIX_AVAIL = new List<string> { @"v120" };

		/// <summary>
		/// Return the platform name for the given configuration
		/// </summary>
		/// <param name="fullConfigurationName">The configuration in the form "Configuration|Platform"</param>
		/// <returns>The platform name</returns>
		public static string GetPlatformName(string fullConfigurationName)
		{
			if (fullConfigurationName == null)
				throw new ArgumentNullException("fullConfigurationName");

			// When there is no "|", IndexOf gives -1 and the whole string is returned. For
			// example, "Debug|x64" gives "x64".
			return fullConfigurationName.Substring(1 + fullConfigurationName.IndexOf("|", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns the Android application type revision.
		/// E.g. "1.0" or "2.0"
		/// </summary>
		/// <returns></returns>
		public static string GetAndroidApplicationTypeRevision()
		{
			// Only the presence of the 2.0 folder is tested. Any other state, including a missing
			// v140 folder, reports "1.0".
			if (new DirectoryInfo(System.IO.Path.Combine(MSBUILDProgFilesPath, @"v140\Application Type\Android\2.0\")).Exists == false)
			{
				return "1.0";
			}
			return "2.0";
		}

		/// <summary>
		/// Returns true if at least one MSBuild(2013) prog files available
		/// </summary>
		/// <param name="toolsetPath"></param>
		/// <returns></returns>
		public static bool ExistsFolderInMsBuildProgFiles(string toolsetPath)
		{
			// An empty or blank suffix would test toolsetPath directly under the v4.0 folder. With
			// "v120", "Foo" is tested as v4.0\v120\Foo.
			return MSBUILDPROGFILES_SUFFIX_AVAIL.Any(suffix => {
				string path = toolsetPath;
				if (!String.IsNullOrWhiteSpace(suffix))
				{
					path = suffix + @"\" + toolsetPath;
				}
				return new DirectoryInfo(System.IO.Path.Combine(MSBUILDProgFilesPath, path)).Exists;
			});
		}

		/// <summary>
		/// Returns true if it exists for VC Targets extension path
		/// </summary>
		/// <param name="toolsetPath"></param>
		/// <returns></returns>
		public static bool ExistsFolderInVCTargetsVs2017(string toolsetPath)
		{
			// Enumerates and caches instances on first use, so it can throw if the setup
			// configuration cannot be obtained.
			return GetVs2017Instances().Any(vs2017Info => new DirectoryInfo(System.IO.Path.Combine(vs2017Info.VCTargetsPath, toolsetPath)).Exists);
		}

		/// <summary>
		/// Given a valid Platform name, makes sure to pass the C++ projects a valid platform name
		/// </summary>
		/// <param name="platformName"></param>
		/// <returns></returns>
		public static string GetVCPlatformName(this string platformName)
		{
			// Input is matched case-insensitively. Anything other than x86, IA32, Win32, EM64T or
			// x64 throws.
			if (string.IsNullOrEmpty(platformName))
				throw new ArgumentNullException("platformName");

			var name = platformName.ToUpperInvariant();
			switch (name)
			{
				// make sure the platform name is valid for the C++ project system
				case "X86":
					// X86 maps to "x86" while IA32 and Win32 map to "Win32". The two are kept as
					// distinct C++ platform names.
					name = "x86";
					break;

				case "IA32":
				case "WIN32":
					name = "Win32";
					break;

				case "EM64T":
				case "X64":
					name = "x64";
					break;

				default:
					throw new ArgumentOutOfRangeException("Unsupported platform: " + platformName);
			}
			return name;
		}

		// now obsolete.  this is not needed.
		public static string GetICPlatformName(string platformName, bool androidTarget)
		{
			return GetICPlatformName(platformName);
		}

		/// <summary>
		/// Returns platform name. Accepts argument in any case
		/// </summary>
		/// <param name="platformName"></param>
		/// <returns></returns>
		public static string GetICPlatformName(this string platformName)
		{
			if (string.IsNullOrEmpty(platformName))
				throw new ArgumentNullException(@"platformName");

			// X86, Win32 and IA32 all collapse to IA32, and X64 and EM64T collapse to EM64T.
			var name = platformName.ToUpperInvariant();
			switch (name)
			{
				case "X86":
				case "WIN32":
				case "IA32":
					name = "IA32";
					break;

				case "X64":
				case "EM64T":
					name = "EM64T";
					break;

				default:
					throw new ArgumentOutOfRangeException("Unsupported platform: " + platformName);
			}
			return name;
		}

		/// <summary>
		/// Returns the display name of the given platform. Accepts argument in any case
		/// </summary>
		/// <param name="platformName"></param>
		/// <returns></returns>
		public static string GetICPlatformDisplayName(string platformName)
		{
			if (String.IsNullOrEmpty(platformName))
				throw new ArgumentNullException("platformName");

			var name = platformName.ToUpperInvariant();
			switch (name)
			{
				case "X86":
					name = "X86";
					break;

				case "IA32":
				case "WIN32":
					name = "IA-32";
					break;

				// The _NATIVE and _EM64T variants are accepted here only for display. The other
				// mappers reject them.
				case "X64":
				case "EM64T":
				case "EM64T_NATIVE":
				case "EM64T_EM64T":
					name = "Intel(R) 64";
					break;

				case "ITANIUM":
					name = "IA-64";
					break;

				default:
					throw new ArgumentOutOfRangeException("Unsupported platform: " + platformName);
			}
			return name;
		}

		/// <summary>
		/// Returns null for any name that has no valid form on the target. An empty target is
		/// treated as "Windows", and the comparison with "Windows" is case-sensitive.
		/// </summary>
		public static string GetValidPlatform(string platformName, string targetPlatform)
		{
			if (string.IsNullOrEmpty(platformName))
				throw new ArgumentNullException(@"platformName");
			if (string.IsNullOrEmpty(targetPlatform))
				targetPlatform = @"Windows";

			string name = platformName.ToUpperInvariant();

			if (targetPlatform.Equals(@"Windows"))
			{
				switch (name)
				{
					case "EM64T_NATIVE":
						return "EM64T";
					case "IA32":
					case "EM64T":
						return name;
				}
			}
			else
			{
				switch (name)
				{
					case "IA32":
						// On a non-Windows target only IA32 is valid and becomes "X86".
						return "X86";
					case "EM64T":
					case "ITANIUM":
						return null;
				}
			}
			return null;
		}

		public static string VSRegistryPath
		{
			get { return String.Format(@"Software\Microsoft\VisualStudio\18.0\"); }
		}

		public static StringDictionary PopulateEnvironment(string userEnvironment, bool environmentMerge)
		{
			StringDictionary userEnvironmentDictionary = GetUserEnvironment(userEnvironment);
			StringDictionary environment = new StringDictionary();

			// Populate environment based on the env file and already existing env. properties if any.
			if (environmentMerge)
			{
				// The order matters: user entries are copied last, so they override variables
				// inherited from the process.
				environment.CopyFrom(Environment.GetEnvironmentVariables());
				environment.CopyFrom(userEnvironmentDictionary);
			}
			else
			{
				// Without merging, the process environment is discarded, so SystemRoot is carried
				// over unless the user set it.
				if (!userEnvironmentDictionary.ContainsKey("SystemRoot"))
				{
					// Required to avoid VS Exceptions, such as when debugging is turned off.
					string systemRootValue = Environment.GetEnvironmentVariable("SystemRoot");
					userEnvironmentDictionary["SystemRoot"] = systemRootValue;
				}
				environment = userEnvironmentDictionary;
			}

			// Add OneApi redist path into the Path env.
			if (environment.ContainsKey("Path"))
			{
				string pathValue = environment["Path"];
				string redistPath = DteUtilities.GetRedistPath();
				// The redist path is prepended with no separator added, so it must end with ';'
				// itself. A block with no Path gets no redist entry.
				environment["Path"] = redistPath + pathValue;
			}

			return environment;
		}

		private static StringDictionary GetUserEnvironment(string userEnvironment)
		{
			// Throws NullReferenceException on null input. An empty or blank string yields an
			// empty dictionary.
			userEnvironment = userEnvironment.Trim();
			StringDictionary environment = new StringDictionary();

			if (!string.IsNullOrEmpty(userEnvironment))
			{
				// Capture the environment variables.
				foreach (string line in userEnvironment.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
				{
					if (line != null && line.Length != 0 && line.Contains("="))
					{
						string value = line;

						// Expand any environment variables that may have been used.
						int start = 0;
						int percent;
						// Each %NAME% pair found in the original line is replaced in value. An
						// unmatched trailing % is left as is, and an undefined variable is
						// replaced by an empty string.
						while ((percent = line.IndexOf('%', start)) != -1)
						{
							int nextpercent = line.IndexOf('%', percent + 1);
							if (nextpercent == -1)
							{
								break;
							}

							string envvar = line.Substring(percent, nextpercent - percent + 1);
							string envval = Environment.GetEnvironmentVariable(envvar.Substring(1, envvar.Length - 2));
							start = nextpercent + 1;
							value = value.Replace(envvar, envval);
						}

						// Store the name and value in the environment
						int equals = value.IndexOf('=');
						string name = value.Substring(0, equals);
						string val = value.Substring(equals + 1);
						environment[name] = val;
					}
				}
			}
			return environment;
		}

		/// <summary>
		/// Displays the given window modally with its owner set to the IDE
		/// window because Window.ShowDialog is unreliable: it can hide the dialog
		/// box behind the active Visual Studio instance if there are other Visual
		/// Studio instances running, or because WPF messes up its own window
		/// hierarchy when VS windows are closed.
		/// </summary>
		/// <param name="shell">IVsUIShell interface for the current instance of Visual Studio</param>
		/// <param name="window">Window instance that was previously hosted inside IVsWindowFrame</param>
		public static void ShowModalDialog(IVsUIShell shell, Window window)
		{
			if (shell == null)
				throw new ArgumentNullException("shell");
			if (window == null)
				throw new ArgumentNullException("window");
			IntPtr hwnd = IntPtr.Zero;
			// The owner HWND must be set before ShowDialog, or the dialog can appear behind the
			// IDE.
			ErrorHandler.ThrowOnFailure(shell.GetDialogOwnerHwnd(out hwnd));
			WindowInteropHelper oInteropHelper = new WindowInteropHelper(window);
			oInteropHelper.Owner = hwnd;
			window.ShowDialog();

		}

		/// <summary>
		/// Compares two paths case insensitively, ignoring a leading ".\" on either of them.
		/// </summary>
		/// <param name="path1">The first path.</param>
		/// <param name="path2">The second path.</param>
		public static bool ComparePaths(string path1, string path2)
		{
			if (path1 == null)
				throw new ArgumentNullException("path1");
			if (path2 == null)
				throw new ArgumentNullException("path2");

			// Only one leading ".\" is stripped. "./" and "..\" are compared as written.
			if (path1.StartsWith(@".\", StringComparison.OrdinalIgnoreCase))
				path1 = path1.Substring(2);
			if (path2.StartsWith(@".\", StringComparison.OrdinalIgnoreCase))
				path2 = path2.Substring(2);

			return path1.Equals(path2, StringComparison.OrdinalIgnoreCase);
		}

		public static void AutoSizeListViewColumns(NotifyCollectionChangedEventArgs e, ListView table)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			// The Move check happens before the table null check, so a Move with a null table does
			// not throw.
			if (e.Action == NotifyCollectionChangedAction.Move)
			{
				// ignore move, since that is just setting a different column as the sort key
				return;
			}
			if (table == null)
				throw new ArgumentNullException("table");

			var gridView = table.View as GridView;
			if (gridView != null)
			{
				foreach (var column in gridView.Columns)
				{
					if (double.IsNaN(column.Width))
					{
						// Setting the actual width and then NaN forces WPF to re-measure an
						// auto-sized column. Columns with a fixed width are left untouched.
						column.Width = column.ActualWidth;
						column.Width = double.NaN;
					}
				}
			}
		}

		private static Microsoft.VisualStudio.Setup.Configuration.ISetupConfiguration GetVs2017SetupConfigurationObject()
		{
			try
			{
				// Falls back to the native export when the COM class is not registered. Other COM
				// errors propagate.
				return new Microsoft.VisualStudio.Setup.Configuration.SetupConfiguration();
			}
			catch (COMException ex) when (ex.HResult == REGDB_E_CLASSNOTREG)
			{
				Microsoft.VisualStudio.Setup.Configuration.ISetupConfiguration query;
				var rslt = GetSetupConfiguration(out query, IntPtr.Zero);
				if (rslt < 0)
					throw new COMException("Failed to get query", rslt);
				return query;
			}
		}

		private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

		[DllImport("Microsoft.VisualStudio.Setup.Configuration.Native.dll", ExactSpelling = true, PreserveSig = true)]
		private static extern int GetSetupConfiguration(
			[MarshalAs(UnmanagedType.Interface), Out] out Microsoft.VisualStudio.Setup.Configuration.ISetupConfiguration configuration,
			IntPtr reserved);

		public static IEnumerable<Vs2017InstanceInfo> GetVs2017Instances()
		{
			if (_vs2017InstancesInfo != null)
				return _vs2017InstancesInfo;
			_vs2017InstancesInfo = new List<Vs2017InstanceInfo>();

			// The cast needs ISetupConfiguration2 for EnumAllInstances and throws
			// InvalidCastException if the object lacks it.
			var query = (Microsoft.VisualStudio.Setup.Configuration.ISetupConfiguration2)GetVs2017SetupConfigurationObject();
			var enumInstances = query.EnumAllInstances();
			var instances = new Microsoft.VisualStudio.Setup.Configuration.ISetupInstance[1];
			int fetched;
			do
			{
				// Fetches one instance at a time and stops at the first call that returns none.
				enumInstances.Next(1, instances, out fetched);
				if (fetched > 0)
				{
					var instance = instances[0];
					Vs2017InstanceInfo vs2017InstanceInfo = new Vs2017InstanceInfo
					{
						DisplayName = instance.GetDisplayName(0),
						InstallPath = instance.GetInstallationPath(),
						VCTargetsPath = instance.GetInstallationPath() + (instance.GetInstallationVersion().StartsWith("17.") ? @"\MSBuild\Microsoft\VC\v170" : @"\MSBuild\Microsoft\VC\v180")
					};
					_vs2017InstancesInfo.Add(vs2017InstanceInfo);
				}
			} while (fetched > 0);
			return _vs2017InstancesInfo;
		}

		public static string GetInstallationPathForCurrentVisualStudioProcess()
		{
			// Throws when the current process is not a recognised installed instance.
			return GetVs2017SetupConfigurationObject().GetInstanceForCurrentProcess().GetInstallationPath();
		}
	}
}
