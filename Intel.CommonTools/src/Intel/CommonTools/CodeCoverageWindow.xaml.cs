using System.Windows;

namespace Intel.CommonTools
{
    /// <summary>
    /// The code coverage dialog: the phases to run, the applications, the llvm-profdata and
    /// llvm-cov options and the profile directory. Run saves the settings and starts the workflow.
    /// </summary>
    public partial class CodeCoverageWindow : HostedUserControl
    {
        internal CodeCoverageWindow(IDataProvider provider) : base(provider)
        {
            InitializeComponent();
            phase1CheckBox.Content = Provider.Phase1;
            phase2CheckBox.Content = Provider.Phase2;
            var coverage = (CodeCoverageProvider)Provider;
            optionsGrid.SelectedObject = coverage.CodeCovOptions;
            // An option changed: the tools' command lines and the saved map follow it.
            optionsGrid.PropertyValueChanged += (sender, e) =>
            {
                coverage.UpdateCommandLines();
                Provider.SetDirty(true);
            };
            profileData.Init(Provider);
        }

        protected override void OnRunClick(object sender, RoutedEventArgs e)
        {
            if (profileData.IsValid())
            {
                base.OnRunClick(sender, e);
            }
        }
    }
}
