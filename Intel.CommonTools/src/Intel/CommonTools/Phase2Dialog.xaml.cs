/*
 * Code-behind for a dialog that edits a list of application runs, each with a command, arguments,
 * a working directory, an environment and post-run commands. Buttons and context menu items share
 * OnClick, which dispatches on the control's Name. It can add or edit an entry through a modal
 * EditDialog, or it can duplicate, delete or append the default settings. Each action changes
 * AppCollection and then moves the list selection. The list's selection and focus handlers re-run
 * OnSelectionChanged so that only the actions that fit the current selection are enabled. Stored
 * values keep macros as typed, and the matching *Expanded values hold them evaluated against the
 * startup project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    public partial class Phase2Dialog : HostedUserControl
    {
        public ObservableCollection<AppDataViewModel> AppCollection { get; set; }
        public string DialogTitle { get => PGOXamlResources.ApplicationInvocations; }
        public string DialogTip { get => PGOXamlResources.SPECIFY_APPLICATION_SETTINGS; }

        private Phase2Dialog() { }

        public Phase2Dialog(IDataProvider dataProvider,
                            ObservableCollection<AppDataViewModel> appCollection) : base(dataProvider, null)
        {
            InitializeComponent();

            // The dialog binds to and edits the collection returned by Clone, not the argument
            // itself.
            AppCollection = appCollection.Clone();

            // Makes this instance the source for the bindings declared in the XAML.
            DataContext = this;
            Title = DialogTitle;
            // Sets the initial enabled state of edit, duplicate and delete before any selection
            // event has fired.
            OnSelectionChanged();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // A sender that is not a Control has no Name to dispatch on, so it is ignored.
            var control = sender as Control;
            if (control == null)
            {
                return;
            }
            // Dispatch goes by the control's Name, so renaming a button or menu item disconnects
            // it from its action.
            string action = control.Name;
            // This index is captured before the modal dialog opens, and the edit branch writes
            // back to it afterwards.
            int selectedIndex = ApplicationsList.SelectedIndex;
            if (action == "addButton" || action == "editButton"
                || action == "addMenuItem" || action == "editMenuItem")
            {
                bool isEdit = action == "editButton" || action == "editMenuItem";
                // The same dialog serves add and edit; for edit it is prefilled from the selected
                // entry.
                var appDialog = new EditDialog(Provider, isEdit);
                if (isEdit)
                {
                    // Edit with nothing selected, for example from a double-click or the Edit
                    // action, does nothing.
                    if (selectedIndex < 0)
                    {
                        return;
                    }

                    appDialog.ViewModel.Command = AppCollection[selectedIndex].Application;
                    appDialog.ViewModel.CommandArgs = AppCollection[selectedIndex].Arguments;
                    appDialog.ViewModel.WorkingDirectory = AppCollection[selectedIndex].Directory;
                    appDialog.environmentTextBox.Text = AppCollection[selectedIndex].Environment;
                    appDialog.mergeEnvironmentCheckBox.IsChecked = AppCollection[selectedIndex].MergeEnvironment;
                    // The dialog gets the Clone of the post-run list, and the entry receives a new
                    // list back only on OK.
                    appDialog.ViewModel.PostRunApps = AppCollection[selectedIndex].PostRunApps.Clone();
                }
                // Only OK applies changes; cancelling leaves AppCollection as it was.
                if (Utils.ShowModalForm(appDialog, true, ResizeMode.CanResize) == System.Windows.Forms.DialogResult.OK)
                {
                    // Post-run entries with empty arguments are dropped, and the rest are cloned
                    // and then filled in below.
                    var postApps = appDialog.ViewModel.PostRunApps.Where(app => !string.IsNullOrEmpty(app.Arguments)).ToObservableCollection().Clone();
                    foreach (AppDataViewModel app in postApps)
                    {
                        app.ArgumentsExpanded = RefProject.Evaluate(DataProvider.StartupProject, app.Arguments);
                        // Each remaining post-run entry gets the provider's expanded profile
                        // directory as DirectoryExpanded. It also takes the environment text and
                        // merge flag of the entry being edited or added.
                        app.DirectoryExpanded = Provider.ProfileDirectoryExpanded;
                        app.Environment = appDialog.environmentTextBox.Text;
                        app.MergeEnvironment = appDialog.mergeEnvironmentCheckBox.IsChecked == true;
                    }

                    if (isEdit)
                    {
                        AppCollection[selectedIndex].Application = appDialog.ViewModel.Command;
                        // The application text is expanded and then made absolute with
                        // Path.GetFullPath, which resolves a relative result against the process's
                        // current directory.
                        AppCollection[selectedIndex].ApplicationExpanded = Path.GetFullPath(RefProject.Evaluate(DataProvider.StartupProject, appDialog.applicationTextBox.Text));
                        AppCollection[selectedIndex].Arguments = appDialog.ViewModel.CommandArgs;
                        AppCollection[selectedIndex].ArgumentsExpanded = RefProject.Evaluate(DataProvider.StartupProject, appDialog.ViewModel.CommandArgs);
                        AppCollection[selectedIndex].Directory = appDialog.ViewModel.WorkingDirectory;
                        AppCollection[selectedIndex].DirectoryExpanded = RefProject.Evaluate(DataProvider.StartupProject, appDialog.ViewModel.WorkingDirectory);
                        AppCollection[selectedIndex].Environment = appDialog.environmentTextBox.Text;
                        AppCollection[selectedIndex].MergeEnvironment = appDialog.mergeEnvironmentCheckBox.IsChecked == true;
                        AppCollection[selectedIndex].PostRunApps = postApps;
                    }
                    else
                    {
                        // A new entry goes to the end of the list with the same raw and expanded
                        // values as in the edit branch, except that ApplicationExpanded is not
                        // passed through Path.GetFullPath.
                        AppCollection.Add(new AppDataViewModel()
                        {
                            Application = appDialog.ViewModel.Command,
                            ApplicationExpanded = RefProject.Evaluate(DataProvider.StartupProject, appDialog.applicationTextBox.Text),
                            Arguments = appDialog.ViewModel.CommandArgs,
                            ArgumentsExpanded = RefProject.Evaluate(DataProvider.StartupProject, appDialog.ViewModel.CommandArgs),
                            Directory = appDialog.ViewModel.WorkingDirectory,
                            DirectoryExpanded = RefProject.Evaluate(DataProvider.StartupProject, appDialog.ViewModel.WorkingDirectory),
                            Environment = appDialog.environmentTextBox.Text,
                            MergeEnvironment = appDialog.mergeEnvironmentCheckBox.IsChecked == true,
                            PostRunApps = postApps
                        });
                        // Selects the entry just added at the end and scrolls to it.
                        ApplicationsList.SelectedIndex = ApplicationsList.Items.Count - 1;
                        ApplicationsList.ScrollIntoView(ApplicationsList.SelectedItem);
                    }
                }
            }
            else if (action == "duplicateButton" || action == "duplicateMenuItem")
            {
                DuplicateApplication();
            }
            else if (action == "deleteButton" || action == "deleteMenuItem")
            {
                DeleteApplication();
            }
            else if (action == "addDefaultMenuItem")
            {
                AddApplicationFromDefaultSettings();
            }
        }

        /// <summary>
        /// Inserts a field-by-field copy of the selected entry directly below it, with its own
        /// cloned post-run list. Inserting after the original does not move its index, so the
        /// selection stays on the original.
        /// </summary>
        private void DuplicateApplication()
        {
            int selectedIndex = ApplicationsList.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }
            AppCollection.Insert(selectedIndex + 1,
                new AppDataViewModel()
                {
                    Application = AppCollection[selectedIndex].Application,
                    ApplicationExpanded = AppCollection[selectedIndex].ApplicationExpanded,
                    Arguments = AppCollection[selectedIndex].Arguments,
                    ArgumentsExpanded = AppCollection[selectedIndex].ArgumentsExpanded,
                    Directory = AppCollection[selectedIndex].Directory,
                    DirectoryExpanded = AppCollection[selectedIndex].DirectoryExpanded,
                    Environment = AppCollection[selectedIndex].Environment,
                    MergeEnvironment = AppCollection[selectedIndex].MergeEnvironment,
                    PostRunApps = AppCollection[selectedIndex].PostRunApps.Clone()
                });
            ApplicationsList.ScrollIntoView(ApplicationsList.SelectedItem);
        }

        /// <summary>
        /// Removes every selected entry and then picks a nearby row, so the list keeps a selection
        /// while entries remain.
        /// </summary>
        private void DeleteApplication()
        {
            if (ApplicationsList.SelectedIndex < 0)
            {
                return;
            }
            int selectedItemsCount = ApplicationsList.SelectedItems.Count;
            int firstIndex = -1;
            // Walks SelectedItems backwards, because removing an entry from AppCollection also
            // drops it from the list's selection and would shift the positions not yet visited.
            for (int i = selectedItemsCount - 1; i >= 0; i--)
            {
                var app = ApplicationsList.SelectedItems[i] as AppDataViewModel;
                // firstIndex is the collection position of the entry handled first in this loop,
                // which is the last one in SelectedItems; it is read before that entry is removed.
                if (firstIndex == -1)
                {
                    firstIndex = AppCollection.IndexOf(app);
                }
                // Entries not found in the collection, including a null from the cast, are
                // skipped.
                if (AppCollection.IndexOf(app) >= 0)
                {
                    AppCollection.Remove(app);
                }
            }
            // Items.Count is the count after removal here. When several entries were deleted or
            // one row is left, the selection goes to the top row.
            if (ApplicationsList.Items.Count == 1 || selectedItemsCount > 1)
            {
                ApplicationsList.SelectedIndex = 0;
            }
            else
            {
                // For a single deletion, the row that moved into the deleted position is selected.
                // If that position no longer exists and the list reports -1, the row above is
                // tried instead. Example: deleting index 2 of 3 tries index 2, then index 1. An
                // emptied list ends with no selection.
                ApplicationsList.SelectedIndex = firstIndex;
                if (ApplicationsList.SelectedIndex == -1)
                {
                    ApplicationsList.SelectedIndex = firstIndex - 1;
                }
            }
        }

        /// <summary>
        /// Appends Provider.DefaultAppRunSettings as given, then selects it and scrolls to it.
        /// </summary>
        private void AddApplicationFromDefaultSettings()
        {
            AppCollection.Add(Provider.DefaultAppRunSettings);
            ApplicationsList.SelectedIndex = ApplicationsList.Items.Count - 1;
            ApplicationsList.ScrollIntoView(ApplicationsList.SelectedItem);
        }

        /// <summary>
        /// Edit and duplicate need exactly one selected entry, while delete accepts one or more.
        /// Each button and its menu item always get the same state.
        /// </summary>
        private void OnSelectionChanged()
        {
            int selectedItemsCount = ApplicationsList.SelectedItems.Count;
            int selectedIndex = ApplicationsList.SelectedIndex;
            editButton.IsEnabled = (selectedItemsCount == 1 && selectedIndex >= 0);
            editMenuItem.IsEnabled = (selectedItemsCount == 1 && selectedIndex >= 0);
            duplicateButton.IsEnabled = (selectedItemsCount == 1);
            duplicateMenuItem.IsEnabled = (selectedItemsCount == 1);
            deleteButton.IsEnabled = (selectedItemsCount > 1 || (selectedItemsCount == 1 && selectedIndex >= 0));
            deleteMenuItem.IsEnabled = (selectedItemsCount > 1 || (selectedItemsCount == 1 && selectedIndex >= 0));
        }

        private void ApplicationsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged();
        }

        private void ApplicationsList_GotFocus(object sender, RoutedEventArgs e)
        {
            OnSelectionChanged();
        }

        private void ApplicationsList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Passes the delete button as sender so that its Name selects the delete branch;
                // DeleteApplication itself returns when nothing is selected.
                OnClick(deleteButton, null);
            }
        }

        private void ApplicationsList_LostFocus(object sender, RoutedEventArgs e)
        {
            OnSelectionChanged();
        }

        private void ApplicationsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click takes the edit path, which returns when nothing is selected.
            OnClick(editButton, null);
        }
    }
}
