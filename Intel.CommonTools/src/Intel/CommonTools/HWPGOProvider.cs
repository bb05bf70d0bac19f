using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    /// <summary>
    /// Hardware PGO: the PGO workflow offering the sampling methods (<c>/fprofile-sample-generate</c>
    /// and its fidelity, <c>/fprofile-sample-use</c>) and the hardware profile to collect.
    /// </summary>
    class HWPGOProvider : PGOProvider
    {
        private readonly ObservableCollection<PGOMethod> hwpgoMethods = new ObservableCollection<PGOMethod>()
        {
            PGOMethod.HWPGODefault,
            PGOMethod.HWPGOKeepAllOpt,
            PGOMethod.HWPGOMedFidelity,
            PGOMethod.HWPGOMaxFidelity
        };
        private HWProfileType selectedHWProfileType;

        /// <summary>
        /// Initializes a new instance of the <see cref="HWPGOProvider" /> class in VS context.
        /// </summary>
        internal HWPGOProvider(DialogPage optionsPage) : base(optionsPage)
        {
            _selectedPGOMethod = PGOMethod.HWPGODefault;
        }

        public override ObservableCollection<PGOMethod> PGOMethods
        {
            get
            {
                return hwpgoMethods;
            }
        }

        public HWProfileType SelectedHWProfileType
        {
            get
            {
                return selectedHWProfileType;
            }
            set
            {
                if (value != selectedHWProfileType)
                {
                    selectedHWProfileType = value;
                    SetDirty(true);
                }
                NotifyPropertyChanged("SelectedHWProfileType");
            }
        }

        /// <summary>
        /// Sampling takes the place of instrumentation: the build's PGO phase stays off, and the
        /// hardware PGO properties carry the phase.
        /// </summary>
        protected override string PGOPhaseToString(PGOOption pgoOptions)
        {
            return "Disabled";
        }

        /// <summary>
        /// The instrument build takes the sampling switch of the chosen method (the ICX task's
        /// HWPGOProfile value is the method's name after "HWPGO"); the optimize build drops it and
        /// uses the merged profile in the profile directory.
        /// </summary>
        protected override void RunBuildAction(PGOOption pgoPhase)
        {
            bool instrument = pgoPhase == PGOOption.Instrument;
            foreach (ProjectEx project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    try
                    {
                        PropHelper.SetProperty(project.ActiveVCConfiguration, "IclHWPGOProfile", instrument ? SelectedPGOMethod.ToString().Substring("HWPGO".Length) : null);
                        PropHelper.SetProperty(project.ActiveVCConfiguration, "IclHWPGOOptimize", instrument ? null : SelectedOptimizeOption + "=" + Path.Combine(ProfileDirectoryExpanded, PGOProfileDataFile));
                    }
                    catch (COMException)
                    {
                    }
                }
            }
            base.RunBuildAction(pgoPhase);
        }

        /// <summary>
        /// Clears the hardware PGO properties, then those of PGO.
        /// </summary>
        protected override void ResetOptions()
        {
            foreach (ProjectEx project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclHWPGOProfile", null, true);
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclHWPGOOptimize", null, true);
                }
            }
            base.ResetOptions();
        }
    }
}
