/*
 * A WPF base control for profiler dialogs hosted in Visual Studio, wrapping a `DataProvider`. The
 * constructors store the provider and derive a help keyword from its type. The one-argument
 * constructor also builds the title and binds `DataContext` to the provider's view model. Button
 * handlers forward to the provider: Save persists the options page and then the provider settings,
 * and Run saves before it runs. OK, Cancel and Run raise `ButtonClick` so the host can react, and
 * the F1 command shows help by keyword.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using System.Windows.Input;

namespace Intel.CommonTools
{
    #region ButtonEventArgs
    /// <summary>
    /// Tells `ButtonClick` subscribers which button was pressed.
    /// </summary>
    public class ButtonEventArgs : EventArgs
    {
        public ButtonAction ButtonAction { get; set; }
        public ButtonEventArgs(ButtonAction buttonAction)
        {
            this.ButtonAction = buttonAction;
        }
    }
    #endregion

    #region HostedUserControl
    public class HostedUserControl : UserControl
    {
        internal string Title { get; set; }
        internal DataProvider Provider { get; set; }
        /// <summary>
        /// Stays empty when the provider type matches none of the three types checked in
        /// `SetHelpKeyword`.
        /// </summary>
        internal string HelpKeyword { get; private set; } = string.Empty;

        #region Constructor

        /// <summary>
        /// This constructor is required for the XAML designer. Do not use it in your
        /// own code.
        /// </summary>
        public HostedUserControl()
        {

        }

        public HostedUserControl(IDataProvider provider, string helpKeyword)
        {
            // The `as` cast leaves `Provider` null if the argument is not a `DataProvider`, and
            // the button handlers below dereference `Provider` without checking.
            this.Provider = provider as DataProvider;
            // A non-empty keyword wins and returns early. This constructor never sets `Title` or
            // `DataContext`.
            if (!string.IsNullOrEmpty(helpKeyword))
            {
                this.HelpKeyword = helpKeyword;
                return;
            }

            SetHelpKeyword(provider.GetType());
        }
        public HostedUserControl(IDataProvider provider)
        {
            this.Provider = provider as DataProvider;

            if (Provider != null)
            {
                // `Run` blocks until the delegate finishes, and the delegate reads the selected
                // projects on the main thread. For example, one selected project named App gives
                // "<Title> - App"; zero or several give just the provider title.
                ThreadHelper.JoinableTaskFactory.Run(async delegate 
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                    Title = Provider.Title + (Provider.SelectedProjects.Count == 1 ? " - " + Provider.SelectedProjects[0].Project.Name : string.Empty);
                });

                SetHelpKeyword(provider.GetType());

                // Lets the XAML bindings resolve against the provider's view model.
                this.DataContext = Provider.ViewModel;
            }
        }

        #endregion

        private void SetHelpKeyword(Type providerType)
        {
            // Exact type equality is used, so a subclass of these providers gets no keyword.
            if (providerType == typeof(CodeCoverageProvider))
            {
                HelpKeyword = "intel.common.ccov_main_dialog";
                return;
            }
            if (providerType == typeof(PGOProvider))
            {
                HelpKeyword = "intel.common.pgo_main_dialog";
                return;
            }
            if (providerType == typeof(HWPGOProvider))
                HelpKeyword = "intel.common.hwpgo_main_dialog";
        }

        #region Actions of buttons

        /// <summary>
        /// Allow inherit class to save options
        /// </summary>
        protected virtual void SaveShowNextTimeOption()
        {
            Provider.OptionsPage.SaveSettingsToStorage();
        }


        /// <summary>
        /// Run profiling
        /// </summary>
        private void Run()
        {
            // Null arguments are passed because `OnSaveClick` does not use them. Saving first
            // means the run sees the current settings.
            OnSaveClick(null, null);
            Provider.Run();
        }

        protected virtual void OnRunClick(object sender, RoutedEventArgs e)
        {
            // `ButtonClick` is raised before profiling starts.
            OnButtonClick(ButtonAction.OK);
            Run();
        }

        protected virtual void OnOkClick(object sender, RoutedEventArgs e)
        {
            OnButtonClick(ButtonAction.OK);
        }


        protected void OnCancelClick(object sender, RoutedEventArgs e)
        {
            OnButtonClick(ButtonAction.Cancel);
        }

        protected virtual void OnSaveClick(object sender, RoutedEventArgs e)
        {
            // Saves the options page before the provider's own settings.
            SaveShowNextTimeOption();
            Provider.SaveSettings();
        }

        protected void OnShowNextTimeCheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Marks the provider dirty so the checkbox change counts as unsaved.
            Provider.SetDirty(true);
        }

        internal void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Messages.ShowHelpByF1Keyword(HelpKeyword);
            }
            catch (Exception)
            {
                // Any exception from F1 help falls back to the `CustomHelpProvider` service's
                // notification dialog for the same keyword.
                var helpProvider = Package.GetGlobalService(typeof(CustomHelpProvider)) as CustomHelpProvider;
                helpProvider.ShowNoF1HelpNotificationDialog(this.HelpKeyword);
            }
        }

        #endregion

        #region OnButtonClick event
        public event EventHandler<ButtonEventArgs> ButtonClick;
        public void OnButtonClick(ButtonAction action)
        {
            // Does nothing when there are no subscribers.
            if (ButtonClick != null) ButtonClick(this, new ButtonEventArgs(action));
        }
        #endregion

        protected void OnAppSettingsClick(object sender, RoutedEventArgs e)
        {
            Phase2Dialog dialog = new Phase2Dialog(Provider, Provider.ViewModel.AppCollection);
            // Exposes the dialog's working collection while it is open. On OK it replaces
            // `AppCollection` and marks the provider dirty; on any result the editing reference is
            // cleared afterwards.
            Provider.ViewModel.AppCollectionPhase2InEditing = dialog.AppCollection;
            if (Utils.ShowModalForm(dialog, true, ResizeMode.NoResize) == System.Windows.Forms.DialogResult.OK)
            {
                Provider.ViewModel.AppCollection = dialog.AppCollection;
                Provider.SetDirty(true);
            }

            Provider.ViewModel.AppCollectionPhase2InEditing = null;
        }
    }
    #endregion
}
