/*
 * Options control bound to a view model over the shared settings repository. Its browse button
 * lets the user pick the offline samples folder and writes the chosen path into that view model.
 */
using OneApi.Core.Contracts;
using OneApi.Gateways;
using OneApi.Presentation.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;

namespace OneApi.Views.Options
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : UserControl
    {
        private OptionsViewModel optionsViewModel;

        public OptionsWindow()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            InitializeComponent();
            optionsViewModel = new OptionsViewModel(SettingsRepository.Instance);
            DataContext = optionsViewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The WinForms dialog is disposed when the using block ends, and a cancelled dialog
            // leaves the current setting unchanged.
            using (System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    optionsViewModel.OfflineSamplesDirectory = folderBrowser.SelectedPath;
                }
            }
        }
    }
}
