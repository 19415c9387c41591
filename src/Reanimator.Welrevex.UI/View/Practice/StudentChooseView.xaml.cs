/*
 * Code-behind for the student choice view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class StudentChooseView : UserControl
    {
        public StudentChooseView()
        {
            InitializeComponent();
        }
    }
}
