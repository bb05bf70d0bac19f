using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// Edits a value that may hold project macros, showing what it evaluates to for the startup
    /// project.
    /// </summary>
    public partial class MacroEditor : HostedUserControl
    {
        internal MacroEditorViewModel ViewModel { get; private set; }

        internal MacroEditor(IDataProvider provider, string title, string text) : base(provider, null)
        {
            InitializeComponent();
            Title = title;
            ViewModel = new MacroEditorViewModel { InputText = text };
            DataContext = ViewModel;
        }
    }

    /// <summary>
    /// The text of <see cref="MacroEditor"/> and its value for the startup project.
    /// </summary>
    public class MacroEditorViewModel : BaseViewModel
    {
        private string inputText;

        public string InputText
        {
            get { return inputText; }
            set
            {
                inputText = value;
                NotifyPropertyChanged("InputText");
                NotifyPropertyChanged("EvaluatedText");
            }
        }

        public string EvaluatedText
        {
            get { return RefProject.Evaluate(DataProvider.StartupProject, InputText); }
        }
    }
}
