/*
 * Turns dummy state updates into a queue of instructional video URIs. Each Update compares the new
 * state with the last one and enqueues a clip only for flags that have just become true, then
 * keeps the new state as the baseline. Reset empties the queue and restores a fresh baseline.
 */
using System;
using Reanimator.Welrevex.Domain.Models.FromDummy;
using Reanimator.Welrevex.UI.Model;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.VideoView))]
    class VideoViewModel : ObservableFragment
    {
        [Observable]
        public Uri SelectedPath { get; set; }

        public readonly ObservableQueue<Uri> VideoList;
        private DummyState currentDummyState;

        public VideoViewModel()
        {
            VideoList = new ObservableQueue<Uri>();
            currentDummyState = new DummyState();
        }

        public void Update(DummyState dummyState)
        {
            // The queue and baseline are changed on the application's dispatcher thread, so Update
            // may be called from another thread.
            System.Windows.Application.Current.Dispatcher?.Invoke(() =>
            {
                // Only a rising edge enqueues: Head going from false to true adds head.avi once,
                // staying true adds nothing, and going from true to false adds nothing. Several
                // flags rising in one update enqueue in the order written here.
                if (currentDummyState.Head != dummyState.Head && dummyState.Head)
                {
                    VideoList.Enqueue(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources/head.avi", UriKind.Absolute));
                }
                if (currentDummyState.Breath != dummyState.Breath && dummyState.Breath)
                {
                    VideoList.Enqueue(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources/breath.avi", UriKind.Absolute));
                }
                if (currentDummyState.HeartMassage != dummyState.HeartMassage && dummyState.HeartMassage)
                {
                    VideoList.Enqueue(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources/heartMassage.avi", UriKind.Absolute));
                }
                if (currentDummyState.BrokenRibs != dummyState.BrokenRibs && dummyState.BrokenRibs)
                {
                    VideoList.Enqueue(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources/brokenRibs.avi", UriKind.Absolute));
                }
                if (currentDummyState.Pulse != dummyState.Pulse && dummyState.Pulse)
                {
                    VideoList.Enqueue(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources/pulse.avi", UriKind.Absolute));
                }

                currentDummyState = dummyState;
            });
        }

        public void Reset()
        {
            VideoList.Clear();
            currentDummyState = new DummyState();
        }
    }
}
