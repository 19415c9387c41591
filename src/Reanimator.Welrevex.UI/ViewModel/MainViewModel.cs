/*
 * Main screen view model that swaps the page shown in the "Content" fragment region between
 * learning, practice and archive. The constructor picks the first page from the student
 * repository. The window's menu commands and its settings save hook call into this class while it
 * is the current view. On destroy, the content fragment is removed before the base cleanup runs.
 */
namespace Reanimator.Welrevex.UI.ViewModel
{
    using System.Windows;

    using InTheHand.Net.Sockets;

    using Reanimator.Welrevex.Core.Abstractions;
    using Reanimator.Welrevex.Core.Configurations;
    using Reanimator.Welrevex.Domain.Enums;
    using Reanimator.Welrevex.Domain.Models;
    using Reanimator.Welrevex.DataAccess;
    using Reanimator.Welrevex.UI.Utils;
    using Reanimator.Welrevex.UI.Utils.Messages;
    using Reanimator.Welrevex.UI.ViewModel.Archive;
    using Reanimator.Welrevex.UI.ViewModel.Practice;

    using Drabevex.SWP;
    using Drabevex.SWP.Shuriken;

    using Application = System.Windows.Application;



    [View(typeof(View.MainView))]
    internal class MainViewModel : ObservableViewModel
    {
        private readonly IMessenger messenger;

        public IFragmentService FragmentService { get; }

        public MainViewModel(
            IFragmentService fragmentService,
            IRepo repo,
            IMessenger messenger)
        {
            this.messenger = messenger;
            this.FragmentService = fragmentService;

            // A null list gives a null comparison, which is false. So a repository with no student
            // list opens the archive, just as an empty one does, and one or more students opens
            // learning.
            if (repo.GetStudents()?.Count > 0)
            {
                OnLearning();
            }
            else
            {
                OnArchive();
            }
        }

        public void OnLearning()
        {
            // Each On* method creates its view model in the same "Content" region, so they share
            // that one slot.
            this.FragmentService.CreateFragment<LearningViewModel>("Content");
        }

        public void OnPractice()
        {
            this.FragmentService.CreateFragment<PracticeViewModel>("Content");
        }

        public void OnArchive()
        {
            this.FragmentService.CreateFragment<ArchiveViewModel>("Content");
        }

        public void HandleConfigurationUpdateAction()
        {
            // The message carries no data; subscribers only learn that the dummy settings were
            // saved.
            this.messenger.Publish(new DummyConfigurationChangedMessage());
        }

        public override void OnDestroy()
        {
            // Removes the content fragment first so the current page is torn down before the base
            // cleanup.
            this.FragmentService.RemoveFragment("Content");
            base.OnDestroy();
        }
    }
}
