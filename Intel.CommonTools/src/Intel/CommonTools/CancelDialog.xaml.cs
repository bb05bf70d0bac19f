/*
 * Code-behind for the progress dialog, which AppRunHelper shows modally while processes run.
 */
using System.Windows.Controls;

using Microsoft.VisualStudio.Shell;
using System.Windows;

namespace Intel.CommonTools {
   /// <summary>
   /// Interaction logic for CancelDialog.xaml
   /// </summary>
   public partial class CancelDialog : HostedUserControl {
      public CancelDialog() {
         InitializeComponent();
      }

   }
}
