/*
 * Code-behind for the practice view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class PracticeView : UserControl
    {
        public PracticeView()
        {
            InitializeComponent();
        }
    }
}
