/*
 * Code-behind for the dummy view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class DummyView : UserControl
    {
        public DummyView()
        {
            InitializeComponent();
        }
    }
}
