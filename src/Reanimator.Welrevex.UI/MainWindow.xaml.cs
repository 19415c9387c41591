/*
 * Code-behind for the main window; it only loads its XAML.
 */
using System.Windows;

namespace Reanimator.Welrevex.UI
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
