using OneApi.Core.Constants;
using OneApi.Core.Contracts;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// The samples options page: its values are read from and written to the settings store.
    /// </summary>
    public class OptionsViewModel : ViewModelBase
    {
        private readonly ISettingsRepository settings;

        public OptionsViewModel(ISettingsRepository settingsRepository)
        {
            settings = settingsRepository;
        }

        public bool OfflineSamplesActive
        {
            get => (bool)settings.GetSetting(SamplesSettings.OfflineSamplesActive.Collection, SamplesSettings.OfflineSamplesActive.Property);
            set
            {
                settings.SetProperty(SamplesSettings.OfflineSamplesActive.Collection, SamplesSettings.OfflineSamplesActive.Property, value);
                OnPropertyChanged(nameof(OfflineSamplesActive));
            }
        }

        public string OfflineSamplesDirectory
        {
            get => (string)settings.GetSetting(SamplesSettings.OfflineSamplesDirectory.Collection, SamplesSettings.OfflineSamplesDirectory.Property);
            set
            {
                settings.SetProperty(SamplesSettings.OfflineSamplesDirectory.Collection, SamplesSettings.OfflineSamplesDirectory.Property, value);
                OnPropertyChanged(nameof(OfflineSamplesDirectory));
            }
        }
    }
}
