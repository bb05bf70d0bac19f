using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// What the PGO and code coverage dialogs edit and the settings file keeps: the phases to run,
    /// the applications to run in phase 2 and the profile directory.
    /// </summary>
    public class DataViewModel : BaseViewModel
    {
        private bool runPhase1 = true;
        private bool runPhase2 = true;
        private bool runPhase3 = true;
        private string profileDirectory = "$(ProjectDir)";
        private ObservableCollection<AppDataViewModel> appCollection = new ObservableCollection<AppDataViewModel>();

        public bool RunPhase1
        {
            get { return runPhase1; }
            set { runPhase1 = value; NotifyPropertyChanged("RunPhase1"); }
        }

        public bool RunPhase2
        {
            get { return runPhase2; }
            set { runPhase2 = value; NotifyPropertyChanged("RunPhase2"); }
        }

        public bool RunPhase3
        {
            get { return runPhase3; }
            set { runPhase3 = value; NotifyPropertyChanged("RunPhase3"); }
        }

        /// <summary>
        /// The profile directory as the user wrote it, macros included; relative to the project
        /// directory.
        /// </summary>
        public string ProfileDirectory
        {
            get { return profileDirectory; }
            set { profileDirectory = value; NotifyPropertyChanged("ProfileDirectory"); }
        }

        /// <summary>
        /// The applications run in phase 2, in order.
        /// </summary>
        public ObservableCollection<AppDataViewModel> AppCollection
        {
            get { return appCollection; }
            set { appCollection = value; NotifyPropertyChanged("AppCollection"); }
        }

        /// <summary>
        /// The list the application dialog is editing while it is open; null otherwise.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<AppDataViewModel> AppCollectionPhase2InEditing { get; set; }
    }
}
