/*
 * Code-behind for the dummy state view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class DummyStateView : UserControl
    {
        public DummyStateView()
        {
            InitializeComponent();
        }
    }
}
