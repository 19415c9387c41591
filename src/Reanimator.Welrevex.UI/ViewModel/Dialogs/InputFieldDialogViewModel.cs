/*
 * Text-input dialog that reuses the base title and command wiring but overrides OK to publish the
 * entered Value with the result, while Cancel publishes without a value.
 */
using Reanimator.Welrevex.UI.Messages;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Dialogs
{
    [View(typeof(View.Dialogs.InputFieldDialogView))]
    public class InputFieldDialogViewModel : DialogViewModel
    {
        private readonly IMessenger messenger;
        [Observable]
        public string Value { get; set; } = string.Empty;

        public InputFieldDialogViewModel(IMessenger messenger) : base(messenger)
        {
            this.messenger = messenger;
        }

        public override void OnOkCommand()
        {
            messenger.Publish(new DialogResultMessage(false, Value));
        }

        public override void OnCancelCommand()
        {
            messenger.Publish(new DialogResultMessage(true));
        }
    }
}
