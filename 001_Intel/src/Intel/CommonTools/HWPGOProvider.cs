using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    /// <summary>
    /// Hardware PGO: the PGO workflow with the sampling methods, whose instrumenting switch
    /// (<c>/fprofile-sample-generate</c> and its fidelity) the selected method gives, and the
    /// hardware profile to collect.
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

        /// <summary>
        /// The switch that builds the instrumented application for the selected method.
        /// </summary>
        public string SelectedInstrumentOption
        {
            get
            {
                return PGOCompilerOptionConverter.GetProfileOption(this.SelectedPGOMethod);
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
    }
}
