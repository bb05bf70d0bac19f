/*
 * Code-behind for a panel that shows the provider's profile directory and lets the user edit it
 * with macros or pick a folder. Init binds the panel to a DataProvider and must run before the
 * click handlers, because they all use that provider. IsValid lets the owner check the directory
 * text before accepting it.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.Misc.Utilities;
using Intel.CommonTools;

namespace Intel.CommonTools
{
    public partial class ProfileDataControl : StackPanel
    {
        /// <summary>
        /// Stays null until Init runs, and also when Init receives a provider that is not a
        /// DataProvider.
        /// </summary>
        DataProvider provider = null;

        public ProfileDataControl()
        {
            this.InitializeComponent();
        }

        internal void Init(IDataProvider dataProvider)
        {
            provider = dataProvider as DataProvider;
            DataContext = provider;
        }

        internal bool IsValid()
        {
            // Pushes the current text to the source first, so validation runs on what is typed
            // rather than on the last committed value.
            profileDirTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            if (Validation.GetHasError(profileDirTextBox))
            {
                // Only the first validation error is shown. The caption names PGO for a
                // PGOProvider and code coverage for any other provider.
                Messages.ShowExclamationMessage(Intel.CommonTools.Resources.ProfileDirectoryIsNotValid + (string)(Validation.GetErrors(profileDirTextBox)[0].ErrorContent),
                                                provider is PGOProvider ? Intel.CommonTools.Resources.PGO : Intel.CommonTools.Resources.CODE_COVERAGE);
                return false;
            }
            return true;
        }

        #region event handlers

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var dlg = new MacroEditor(provider, Intel.CommonTools.Resources.PROFILE_DIRECTORY, provider.ProfileDirectory);
            if (Utils.ShowModalForm(dlg, true, ResizeMode.NoResize) == System.Windows.Forms.DialogResult.OK)
            {
                provider.ProfileDirectory = dlg.ViewModel.InputText;
            }
        }

        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.Description = string.Format(System.Globalization.CultureInfo.CurrentCulture, Intel.CommonTools.Resources.LOCATION_OF, Intel.CommonTools.Resources.PROFILE_DIRECTORY);
                // The browser opens at the current directory after macro evaluation for the first
                // selected project, resolved relative to that project's directory.
                // SelectedProjects must therefore hold at least one project.
                fbd.SelectedPath = Utils.GetFullPath(RefProject.Evaluate(provider.SelectedProjects[0], provider.ProfileDirectory),
                                                     RefProject.GetProjectDirectory(provider.SelectedProjects[0]), false);

                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen folder replaces ProfileDirectory as the absolute path the browser
                    // returns.
                    provider.ProfileDirectory = fbd.SelectedPath;
                }
            }
        }
        #endregion       
    }
}
