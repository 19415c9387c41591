/*
 * Code-behind for the learning preparation view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class LearningPrepareView : UserControl
    {
        public LearningPrepareView()
        {
            InitializeComponent();
        }
    }
}
