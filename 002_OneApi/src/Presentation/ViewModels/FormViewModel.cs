namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// Where the chosen sample is created: the location and the project folder name under it.
    /// </summary>
    public class FormViewModel : ViewModelBase
    {
        private string projectLocation;
        private string projectDirectory;

        public string ProjectLocation
        {
            get => projectLocation;
            set => Set(ref projectLocation, value);
        }

        public string ProjectDirectory
        {
            get => projectDirectory;
            set => Set(ref projectDirectory, value);
        }
    }
}
