/*
 * Code-behind for the reanimation quality parameters view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class ReanimationQualityParamsView : UserControl
    {
        public ReanimationQualityParamsView()
        {
            InitializeComponent();
        }
    }
}
