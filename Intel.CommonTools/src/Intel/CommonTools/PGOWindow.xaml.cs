using System;
using System.Windows;

namespace Intel.CommonTools
{
    /// <summary>
    /// The PGO and hardware PGO dialog: the phases to run, the method, the applications and the
    /// profile directory. Run saves the settings and starts the workflow.
    /// </summary>
    public partial class PGOWindow : HostedUserControl
    {
        internal PGOWindow(IDataProvider provider) : base(provider)
        {
            InitializeComponent();
            phase1CheckBox.Content = Provider.Phase1;
            phase1CheckBox.ToolTip = Provider.RunPhase1Tooltip;
            phase2CheckBox.Content = Provider.Phase2;
            phase3CheckBox.ToolTip = Provider.RunPhase3Tooltip;
            methodPanel.DataContext = Provider;
            if (Provider is HWPGOProvider)
            {
                profileTypeComboBox.ItemsSource = Enum.GetValues(typeof(HWProfileType));
                profileTypeComboBox.Visibility = Visibility.Visible;
            }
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
