/*
 * Code-behind for the dialog view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Dialogs
{
    public partial class DialogView : UserControl
    {
        public DialogView()
        {
            InitializeComponent();
        }
    }
}
