/*
 * Error dialog that reuses DialogViewModel's title subscription and OK/Cancel commands unchanged,
 * bound to its own view.
 */
using Drabevex.SWP;

namespace Reanimator.Welrevex.UI.ViewModel.Dialogs
{
    [View(typeof(View.Dialogs.ErrorDialogView))]
    class ErrorDialogViewModel : DialogViewModel
    {
        public ErrorDialogViewModel(IMessenger messenger) : base(messenger)
        {
        }
    }
}
