/*
 * Holds one launchable program's settings (application, arguments, working directory, environment
 * text and a merge flag) for data binding and XML serialization, together with a list of programs
 * run after it. The raw properties may hold environment variable references and raise change
 * notifications. The Expanded counterparts are set from outside, since nothing in this class
 * assigns them, are skipped by XmlSerializer, and notify nothing. ToStatusMessage turns the
 * expanded values of this program and its post-run programs into status text, and Clone produces
 * an independent copy of the whole tree.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System;
using System.Xml.Serialization;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// ICloneable is implemented as a deep copy of the post-run list, so changes to a copy's
    /// post-run apps do not reach the original.
    /// </summary>
    public class AppDataViewModel : BaseViewModel, ICloneable
    {
        #region DataMembers

        /// <summary>
        /// Application, with possible environment vars
        /// </summary>
        private string application = null;

        /// <summary>
        /// Application, without any environment vars
        /// </summary>
        private string applicationExpanded = null;

        /// <summary>
        /// Application Arguments, with possible environment vars
        /// </summary>
        private string arguments = null;

        /// <summary>
        /// Application Arguments, without any environment vars
        /// </summary>
        private string argumentsExpanded = null;

        /// <summary>
        /// Application Directory, with possible environment vars
        /// </summary>
        private string directory = null;

        /// <summary>
        /// Application Directory, without any environment vars
        /// </summary>
        private string directoryExpanded = null;

        /// <summary>
        /// Application Environment, not yet supported
        /// </summary>
        private string environment = null;

        /// <summary>
        /// boolean value indicating if the application environment should be merged with current environment
        /// </summary>
        private bool mergeEnvironment = false;

        /// <summary>
        /// Apps to be run after the main app
        /// </summary>
        private ObservableCollection<AppDataViewModel> postRunApps = new ObservableCollection<AppDataViewModel>();

        #endregion

        #region Properties

        /// <summary>
        /// The setter raises NotifyPropertyChanged on every assignment, even when the value is
        /// unchanged; Arguments, Directory, Environment and MergeEnvironment follow the same
        /// pattern.
        /// </summary>
        public string Application
        {
            get { return application; }
            set
            {
                if (value != this.application)
                {
                    application = value;
                }
                NotifyPropertyChanged("Application");
            }
        }

        /// <summary>
        /// Excluded from XML serialization and raises no change notification, so bound views are
        /// not told when it changes; the other Expanded properties follow the same rule.
        /// </summary>
        [XmlIgnore()]
        public string ApplicationExpanded
        {
            get { return applicationExpanded; }
            set
            {
                if (value != this.applicationExpanded)
                {
                    applicationExpanded = value;
                }
            }
        }

        public string Arguments
        {
            get { return arguments; }
            set
            {
                if (value != this.arguments)
                {
                    arguments = value;
                }
                NotifyPropertyChanged("Arguments");
            }
        }

        [XmlIgnore()]
        public string ArgumentsExpanded
        {
            get { return argumentsExpanded; }
            set
            {
                if (value != this.argumentsExpanded)
                {
                    argumentsExpanded = value;
                }
            }
        }

        public string Directory
        {
            get { return directory; }
            set
            {
                if (value != this.directory)
                {
                    directory = value;
                }
                NotifyPropertyChanged("Directory");
            }
        }

        [XmlIgnore()]
        public string DirectoryExpanded
        {
            get { return directoryExpanded; }
            set
            {
                if (value != this.directoryExpanded)
                {
                    directoryExpanded = value;
                }
            }
        }

        /// <summary>
        /// Stored, serialized and notified like the other settings, but nothing in this class reads
        /// it.
        /// </summary>
        public string Environment
        {
            get { return environment; }
            set
            {
                if (value != this.environment)
                {
                    environment = value;
                }
                NotifyPropertyChanged("Environment");
            }
        }

        public bool MergeEnvironment
        {
            get { return mergeEnvironment; }
            set
            {
                if (value != this.mergeEnvironment)
                {
                    mergeEnvironment = value;
                }
                NotifyPropertyChanged("MergeEnvironment");
            }
        }

        /// <summary>
        /// The getter recreates an empty collection if the field was set to null, so
        /// ToStatusMessage and Clone never enumerate null; the setter replaces the collection
        /// without any notification.
        /// </summary>
        public ObservableCollection<AppDataViewModel> PostRunApps
        {
            get
            {
                return postRunApps ?? (postRunApps = new ObservableCollection<AppDataViewModel>());
            }
            set
            {
                postRunApps = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Builds one line per program, main app first, then each post-run app in list order. The
        /// format is chosen once, by whether this app's ArgumentsExpanded is null or empty: empty
        /// uses EXECUTING with only the application, otherwise EXECUTING1 with application,
        /// arguments and directory. The same choice applies to post-run apps whatever their own
        /// arguments, so a main app with arguments and two post-run apps gives three EXECUTING1
        /// lines.
        /// </summary>
        public string ToStatusMessage()
        {
            StringBuilder Message = new StringBuilder();
            if (string.IsNullOrEmpty(ArgumentsExpanded))
            {
                Message.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.EXECUTING, ApplicationExpanded));
                foreach (var postApp in PostRunApps)
                {
                    Message.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.EXECUTING, postApp.ApplicationExpanded));
                }
            }
            else
            {
                Message.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.EXECUTING1,
                    ApplicationExpanded, ArgumentsExpanded, DirectoryExpanded));
                foreach (var postApp in PostRunApps)
                {
                    Message.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.EXECUTING1,
                        postApp.ApplicationExpanded, postApp.ArgumentsExpanded, postApp.DirectoryExpanded));
                }
            }
            return Message.ToString();

        }

        /// <summary>
        /// deep copies the object including its post loaded apps
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every field, including the reference to the same post-run
            // collection, so the copy must get its own collection before children are added.
            var copy = (AppDataViewModel)MemberwiseClone();
            copy.PostRunApps = new ObservableCollection<AppDataViewModel>();
            foreach (var postRunApp in PostRunApps)
            {
                // Each child is cloned recursively, so nested post-run lists are copied to any
                // depth.
                copy.PostRunApps.Add((AppDataViewModel)postRunApp.Clone());
            }
            return copy;
        }

        #endregion
    }
}
