using System.Windows.Controls;

namespace Reanimator.Welrevex.UI.View.Practice
{
    public partial class VideoView : UserControl
    {
        public VideoView()
        {
            InitializeComponent();
        }
    }
}
