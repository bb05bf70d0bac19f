namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// Where the chosen sample is created: the location and the project folder name under it.
    /// </summary>
    public class FormViewModel : ViewModelBase
    {
        public string ProjectLocation
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ProjectDirectory
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
