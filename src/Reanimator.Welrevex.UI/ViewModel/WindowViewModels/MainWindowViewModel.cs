/*
 * Window view model that shows MainViewModel, hosts the settings fragment and exposes the menu
 * commands. The learning, practice and archive commands act on the current view only when it is a
 * MainViewModel. Saving in the settings fragment is forwarded to the main view, which publishes a
 * configuration changed message.
 */
namespace Reanimator.Welrevex.UI.ViewModel
{
    using System.Windows;

    using InTheHand.Net.Sockets;

    using Reanimator.Welrevex.Domain.Enums;
    using Reanimator.Welrevex.Core.Abstractions;
    using Reanimator.Welrevex.Core.Configurations;
    using Reanimator.Welrevex.Domain.Models;
    using Reanimator.Welrevex.UI.ViewModel.Archive;
    using Reanimator.Welrevex.UI.ViewModel.Practice;

    using Drabevex.SWP;
    using Drabevex.SWP.Shuriken;

    using Application = System.Windows.Application;

    using Shuriken;


    using Domain.Models.FromDummy;

    using Reanimator.Welrevex.DataAccess;

    class MainWindowViewModel : WindowViewModel
    {
        public IFragmentService FragmentService { get; }

        [Observable]
        public bool IsMenuOpen { get; set; }

        public MainWindowViewModel(
            INavigationService navigationService,
            IFragmentService fragmentService
            )
            : base(navigationService)
        {
            this.FragmentService = fragmentService;

            // Exit ends the whole WPF application.
            this.ExitCommand = new Shuriken.Command(action: () => Application.Current.Shutdown());

            // The cast makes these commands do nothing while the current view is not a
            // MainViewModel.
            this.LearningCommand = new Shuriken.Command(action: () => (Current as MainViewModel)?.OnLearning());
            this.PracticeCommand = new Shuriken.Command(action: () => (Current as MainViewModel)?.OnPractice());
            this.ArchiveCommand = new Shuriken.Command(action: () => (Current as MainViewModel)?.OnArchive());

            // Navigation comes first, so Current holds the main view by the time settings are
            // wired below.
            navigationService.NavigateTo<MainViewModel>(false);

            var settingsViewModel = fragmentService.CreateFragment<SettingsViewModel>("Settings");
            // Hooks the settings Save notification so it reaches the main view.
            settingsViewModel.DummyConfigurationChangedAction += DummyConfigurationChangedAction;
        }

        /// <summary>
        /// Forwards a settings save to the current MainViewModel.
        /// </summary>
        private void DummyConfigurationChangedAction()
        {
            (this.Current as MainViewModel).HandleConfigurationUpdateAction();
        }

        public Shuriken.Command LearningCommand { get; set; }

        public Shuriken.Command PracticeCommand { get; set; }

        public Shuriken.Command ArchiveCommand { get; set; }

        public Shuriken.Command ExitCommand { get; set; }
    }
}
