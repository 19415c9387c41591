/*
 * Code-behind for the operations list dialog view; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Dialogs
{
    public partial class OperationsListDialogView : UserControl
    {
        public OperationsListDialogView()
        {
            InitializeComponent();
        }
    }
}
