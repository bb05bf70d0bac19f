using System.Collections.ObjectModel;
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
    }
}
