/*
 * Code-behind for the students editor view; it only loads the view's XAML content.
 */
namespace Reanimator.Welrevex.UI.View.Archive
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for StudentEditorView.xaml
    /// </summary>
    public partial class StudentsEditorView : UserControl
    {
        public StudentsEditorView()
        {
            this.InitializeComponent();
        }
    }
}
