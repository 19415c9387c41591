/*
 * Code-behind for a user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;
using Reanimator.Welrevex.UI.Model;

namespace Reanimator.Welrevex.UI.Controls
{
    public partial class ReanimationQualityParamView : UserControl
    {
        public ReanimationQualityParamView()
        {
            InitializeComponent();
        }
    }
}
