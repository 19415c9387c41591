/*
 * Code-behind for the popup dialog: it loads its XAML and passes the close event on to the view
 * model's close action.
 */
using System.Windows;
using System.Windows.Controls;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;

namespace Reanimator.Welrevex.UI.View.Dialogs
{
    public partial class PopupDialogView : UserControl
    {
        public PopupDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the data context is not a PopupDialogViewModel or has no close action.
        /// </summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            (DataContext as PopupDialogViewModel)?.CloseAction?.Invoke();
        }
    }
}
