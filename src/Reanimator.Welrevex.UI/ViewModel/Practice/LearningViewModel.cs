/*
 * Hosts learning mode for one or two dummies under the keys FirstDummy and SecondDummy. Each key
 * first holds a prepare screen. Its start action creates a DummyViewModel under that key and
 * initialises it from configuration with no student, so the dummy runs in learning mode. A
 * configuration change rebuilds the prepare screens. A DummyConfigurationChangedMessage instead
 * resets and re-initialises any live dummy fragments in place. OnDestroy unhooks both handlers and
 * removes whatever each key holds.
 */
using Reanimator.Welrevex.UI.Utils.Messages;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.PracticeView))]
    class LearningViewModel : ObservableFragment
    {
        private readonly IMessenger messenger;
        
        [Observable]
        public bool HasSecondDummy { get; set; }

        public IFragmentService FragmentService { get; }

        [Observable]
        public bool FirstDummyInited => false;

        [Observable]
        public bool SecondDummyInited => false;

        public LearningViewModel(IFragmentService fragmentService, IMessenger messenger)
        {
            this.messenger = messenger;
            messenger.Subscribe<DummyConfigurationChangedMessage>(UpdateDummyStateByConfiguration);
            FragmentService = fragmentService;
            Core.Configurations.DummysConfiguration.Default.ConfigurationChangedAction += InitLearningPrepareViews;
            // Read once at construction, and InitLearningPrepareViews relies on this value on
            // every configuration change.
            HasSecondDummy = Core.Configurations.DummysConfiguration.Default.IsHaveSecondClient;
            InitLearningPrepareViews();
        }

        /// <summary>
        /// Only keys holding a live DummyViewModel are touched, because prepare screens fail the
        /// type test. Each live dummy resets the device, stops and saves or clears its session, is
        /// marked disconnected and is initialised again with the current configuration's id and
        /// name.
        /// </summary>
        private void UpdateDummyStateByConfiguration(DummyConfigurationChangedMessage message)
        {
            if (FragmentService.Fragments["FirstDummy"] is DummyViewModel firstDummy)
            {
                // The old session is reset and stopped before Init registers a new one for the
                // possibly changed id.
                firstDummy.SendReset();
                firstDummy.StopSession();
                firstDummy.ResetSession();
                firstDummy.IsDeviceConnected = false;
                firstDummy.Init(Core.Configurations.DummysConfiguration.Default.FirstClient.Id, Core.Configurations.DummysConfiguration.Default.FirstClient.Name, null);
            }
            if (HasSecondDummy)
            {
                if (FragmentService.Fragments["SecondDummy"] is DummyViewModel secondDummy)
                {
                    secondDummy.SendReset();
                    secondDummy.StopSession();
                    secondDummy.ResetSession();
                    secondDummy.IsDeviceConnected = false;
                    secondDummy.Init(Core.Configurations.DummysConfiguration.Default.SecondClient.Id, Core.Configurations.DummysConfiguration.Default.SecondClient.Name, null);
                }
            }
        }

        /// <summary>
        /// Runs at construction and on each configuration change, so any live dummy fragment is
        /// replaced by a fresh prepare screen.
        /// </summary>
        private void InitLearningPrepareViews()
        {
            var firstDummyPrepare = FragmentService.CreateFragment<LearningPrepareViewModel>("FirstDummy");
            firstDummyPrepare.LearningStartedAction += InitFirstDummy;
            if (HasSecondDummy)
            {
                var secondDummyPrepare = FragmentService.CreateFragment<LearningPrepareViewModel>("SecondDummy");
                secondDummyPrepare.LearningStartedAction += InitSecondDummy;
            }
        }

        /// <summary>
        /// A null student puts the dummy into learning mode, where its session starts at once.
        /// </summary>
        private void InitFirstDummy()
        {
            var firstDummy = FragmentService.CreateFragment<DummyViewModel>("FirstDummy");
            firstDummy.Init(Core.Configurations.DummysConfiguration.Default.FirstClient.Id, Core.Configurations.DummysConfiguration.Default.FirstClient.Name, null);
        }

        private void InitSecondDummy()
        {
            var secondDummy = FragmentService.CreateFragment<DummyViewModel>("SecondDummy");
            secondDummy.Init(Core.Configurations.DummysConfiguration.Default.SecondClient.Id, Core.Configurations.DummysConfiguration.Default.SecondClient.Name, null);
        }

        public override void OnDestroy()
        {
            Core.Configurations.DummysConfiguration.Default.ConfigurationChangedAction -= InitLearningPrepareViews;
            messenger.Unsubscribe<DummyConfigurationChangedMessage>(UpdateDummyStateByConfiguration);
            // Keys are checked first because SecondDummy exists only when a second dummy is
            // configured.
            if (FragmentService.Fragments.ContainsKey("FirstDummy") && FragmentService.Fragments["FirstDummy"] != null)
            {
                FragmentService.RemoveFragment("FirstDummy");
            }
            if (FragmentService.Fragments.ContainsKey("SecondDummy") && FragmentService.Fragments["SecondDummy"] != null)
            {
                FragmentService.RemoveFragment("SecondDummy");
            }
        }
    }
}
