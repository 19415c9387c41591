using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Reanimator.Welrevex.UI.ViewModel.Practice;

namespace Reanimator.Welrevex.UI.View.Practice
{
    /// <summary>
    /// Проигрывает ролики из очереди VideoViewModel один за другим
    /// </summary>
    public partial class VideoView : UserControl
    {
        private VideoViewModel viewModel;

        public VideoView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Moves the CollectionChanged subscription to the new view model, so the old queue no
        /// longer drives this view. Playback then starts if nothing is selected.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.VideoList.CollectionChanged -= OnVideoListChanged;
            }

            viewModel = e.NewValue as VideoViewModel;

            if (viewModel != null)
            {
                viewModel.VideoList.CollectionChanged += OnVideoListChanged;
                if (viewModel.SelectedPath == null)
                {
                    PlayNext();
                }
            }
        }

        /// <summary>
        /// Only additions matter, and only while idle. A clip that is playing dequeues the next
        /// item itself when it ends.
        /// </summary>
        private void OnVideoListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && viewModel.SelectedPath == null)
            {
                PlayNext();
            }
        }

        /// <summary>
        /// Resetting to null before dequeuing leaves the view idle when the queue is empty, so a
        /// later Add restarts playback.
        /// </summary>
        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            Play(null);
            PlayNext();
        }

        /// <summary>
        /// A failed clip is skipped like a finished one, so one bad file does not stall the queue.
        /// </summary>
        private void OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            OnMediaEnded(sender, e);
        }

        private void PlayNext()
        {
            if (viewModel?.VideoList.Count > 0)
            {
                Play(viewModel.VideoList.Dequeue());
            }
        }

        private void Play(Uri path)
        {
            if (viewModel == null)
            {
                return;
            }

            // сразу, а не по таймеру: тот же ролик подряд должен начаться заново
            viewModel.SelectedPath = path;
            viewModel.NotifyPropertyChange(nameof(VideoViewModel.SelectedPath));
        }
    }
}
