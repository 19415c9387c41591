/*
 * Minimal popup view model holding a title that raises a change notification when set, plus a
 * public CloseAction the owner can assign.
 */
using System;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Dialogs
{
    [View(typeof(View.Dialogs.PopupDialogView))]
    class PopupDialogViewModel : ObservableFragment
    {
        public Action CloseAction;

        private string title;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                NotifyPropertyChange("Title");
            }
        }
    }
}
