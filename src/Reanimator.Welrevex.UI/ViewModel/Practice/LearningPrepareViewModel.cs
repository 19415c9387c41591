/*
 * A prepare screen whose start command only raises LearningStartedAction, so that its owner can
 * put a live dummy fragment under the same key.
 */
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.LearningPrepareView))]
    class LearningPrepareViewModel : ObservableFragment
    {
        public System.Action LearningStartedAction;

        public Command StartCommand { get; set; }

        public LearningPrepareViewModel()
        {
            StartCommand = new Command(() =>
            {
                LearningStartedAction?.Invoke();
            });
        }
    }
}
