/*
 * Code-behind for the logger view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class LoggerView : UserControl
    {
        public LoggerView()
        {
            InitializeComponent();
        }
    }
}
