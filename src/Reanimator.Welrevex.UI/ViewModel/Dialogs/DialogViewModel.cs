/*
 * Base dialog view model that takes its title from SetTitleMessage and turns the OK and Cancel
 * commands into a DialogResultMessage for any messenger subscriber to react to. Both command
 * handlers are virtual so derived dialogs can change what the result carries.
 */
using System;
using Reanimator.Welrevex.UI.Messages;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Dialogs
{
    [View(typeof(View.Dialogs.DialogView))]
    public class DialogViewModel : ObservableFragment
    {
        private readonly IMessenger messenger;

        [Observable]
        public string Title { get; set; }

        [Observable]
        public Command CancelCommand { get; set; }

        [Observable]
        public Command OkCommand { get; set; }
        

        public DialogViewModel(IMessenger messenger)
        {
            this.messenger = messenger;
            messenger.Subscribe<SetTitleMessage>(OnSetTitle);

            OkCommand = new Command(OnOkCommand);
            CancelCommand = new Command(OnCancelCommand);
        }

        public virtual void OnCancelCommand()
        {
            // Cancel publishes the flag as true; OkCommand below publishes it as false.
            messenger.Publish(new DialogResultMessage(true));
        }

        public virtual void OnOkCommand()
        {
            messenger.Publish(new DialogResultMessage(false));
        }


        private void OnSetTitle(SetTitleMessage setTitleMessage)
        {
            Title = setTitleMessage.Title;
        }

        public override void OnDestroy()
        {
            messenger.Unsubscribe<SetTitleMessage>(OnSetTitle);
            base.OnDestroy();
        }
    }
}
