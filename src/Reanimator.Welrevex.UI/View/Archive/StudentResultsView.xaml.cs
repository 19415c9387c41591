/*
 * Code-behind for the student results view; it only loads the view's XAML content.
 */
namespace Reanimator.Welrevex.UI.View.Archive
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for StudentResultsView.xaml
    /// </summary>
    public partial class StudentResultsView : UserControl
    {
        public StudentResultsView()
        {
            this.InitializeComponent();
        }
    }
}
