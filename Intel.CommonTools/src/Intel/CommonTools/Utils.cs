using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools
{
    /// <summary>
    /// Helpers shared by the package, the report provider and the PGO/coverage workflows.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Tells whether Visual Studio has the package with the given GUID installed.
        /// </summary>
        public static bool IsPkgInstalled(string guid)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            IVsShell shell = ServiceProvider.GlobalProvider.GetService(typeof(SVsShell)) as IVsShell;
            if (shell == null)
            {
                return false;
            }
            Guid pkgGuid = new Guid(guid);
            shell.IsPackageInstalled(ref pkgGuid, out int installed);
            return installed != 0;
        }

        /// <summary>
        /// Resolves a path against a base directory when it is relative. When
        /// <paramref name="throwOnInvalid"/> is false, a path that cannot be normalized is returned
        /// as combined.
        /// </summary>
        public static string GetFullPath(string path, string baseDirectory, bool throwOnInvalid)
        {
            if (string.IsNullOrEmpty(path))
            {
                return baseDirectory;
            }
            string combined = path;
            try
            {
                if (!Path.IsPathRooted(path) && !string.IsNullOrEmpty(baseDirectory))
                {
                    combined = Path.Combine(baseDirectory, path);
                }
                return Path.GetFullPath(combined);
            }
            catch (Exception) when (!throwOnInvalid)
            {
                return combined;
            }
        }

        /// <summary>
        /// The folders of every physical file among the items and their sub-items.
        /// </summary>
        public static IEnumerable<string> GetSourceFileFoldersRecursively(ProjectItems items)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (items == null)
            {
                yield break;
            }
            foreach (ProjectItem item in items)
            {
                if (item.Kind == EnvDTE.Constants.vsProjectItemKindPhysicalFile && item.FileCount > 0)
                {
                    string folder = Path.GetDirectoryName(item.FileNames[1]);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        yield return folder;
                    }
                }
                foreach (string folder in GetSourceFileFoldersRecursively(item.ProjectItems))
                {
                    yield return folder;
                }
            }
        }

        /// <summary>
        /// Shows a hosted dialog modally in a Visual Studio dialog window with the control's
        /// title. Its OK and Cancel buttons close the window with their result.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowModalForm(object form, bool showInTaskbar, ResizeMode resizeMode)
        {
            var control = (HostedUserControl)form;
            var window = new DialogWindow
            {
                Title = control.Title,
                Content = control,
                ShowInTaskbar = showInTaskbar,
                ResizeMode = resizeMode,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            EventHandler<ButtonEventArgs> onButtonClick = (sender, e) =>
            {
                window.DialogResult = e.ButtonAction == ButtonAction.OK;
            };
            control.ButtonClick += onButtonClick;
            try
            {
                return window.ShowModal() == true ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            }
            finally
            {
                control.ButtonClick -= onButtonClick;
                window.Content = null;
            }
        }
    }
}
