/*
 * Code-behind for the input-field dialog view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Dialogs
{
    public partial class InputFieldDialogView : UserControl
    {
        public InputFieldDialogView()
        {
            InitializeComponent();
        }
    }
}
