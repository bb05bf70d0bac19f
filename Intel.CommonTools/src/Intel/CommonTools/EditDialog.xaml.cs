using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// Adds or edits one application invocation of the application list.
    /// </summary>
    public partial class EditDialog : HostedUserControl
    {
        internal EditDialogViewModel ViewModel { get; private set; } = new EditDialogViewModel();

        /// <summary>
        /// isEdit only picks the title. The view model starts empty and is filled by whoever opens
        /// the dialog.
        /// </summary>
        internal EditDialog(IDataProvider provider, bool isEdit) : base(provider, null)
        {
            InitializeComponent();
            Title = isEdit ? "Edit Application" : "Add Application";
            DataContext = ViewModel;
        }

        /// <summary>
        /// OK closes the dialog only with a valid application path; otherwise the rule's message
        /// is shown.
        /// </summary>
        protected override void OnOkClick(object sender, RoutedEventArgs e)
        {
            // This reads the binding's validation state, so only rules the binding has already
            // evaluated are seen.
            if (Validation.GetHasError(applicationTextBox))
            {
                // The first error's content is cast to string, so the validation rule must report
                // its message as a string or this cast throws.
                Messages.ShowExclamationMessage((string)Validation.GetErrors(applicationTextBox)[0].ErrorContent, Title);
                return;
            }
            // Returning before this call keeps the dialog open with what the user typed.
            base.OnOkClick(sender, e);
        }
    }

    /// <summary>
    /// The fields of <see cref="EditDialog"/>.
    /// </summary>
    public class EditDialogViewModel : BaseViewModel
    {
        private string command;
        private string commandArgs;
        private string workingDirectory;
        /// <summary>
        /// PostRunApps starts as an empty list, never null.
        /// </summary>
        private ObservableCollection<AppDataViewModel> postRunApps = new ObservableCollection<AppDataViewModel>();

        public string Command
        {
            get { return command; }
            set { command = value; NotifyPropertyChanged("Command"); }
        }

        public string CommandArgs
        {
            get { return commandArgs; }
            set { commandArgs = value; NotifyPropertyChanged("CommandArgs"); }
        }

        public string WorkingDirectory
        {
            get { return workingDirectory; }
            set { workingDirectory = value; NotifyPropertyChanged("WorkingDirectory"); }
        }

        public ObservableCollection<AppDataViewModel> PostRunApps
        {
            get { return postRunApps; }
            set { postRunApps = value; NotifyPropertyChanged("PostRunApps"); }
        }
    }
}
