/*
 * Runs the practice screen with two fragment slots, FirstDummy and SecondDummy. Each slot starts
 * as a student chooser; choosing a student creates a DummyViewModel under that key, initialized
 * with the slot's client id and name from DummysConfiguration. The back commands create a fresh
 * chooser there again. A messenger message re-initializes running dummies with the new client
 * settings and keeps their student. The configuration's change event updates whether a second
 * dummy exists and sends its slot back to a chooser when it no longer does.
 */
using System;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.UI.Utils.Messages;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.PracticeView))]
    class PracticeViewModel : ObservableFragment
    {
        [Observable]
        public bool HasSecondDummy { get; set; }

        public IFragmentService FragmentService { get; }
        private readonly IMessenger messenger;

        [Observable]
        public bool FirstDummyInited { get; set; }
        [Observable]
        public bool SecondDummyInited { get; set; }
        

        public Command BackFirstDummyCommand { get; set; }
        public Command BackSecondDummyCommand { get; set; }

        public PracticeViewModel(IFragmentService fragmentService, IMessenger messenger)
        {
            this.messenger = messenger;
            messenger.Subscribe<DummyConfigurationChangedMessage>(UpdateDummyStateByConfiguration);

            FragmentService = fragmentService;

            // The configuration is a static Default instance, so this handler is removed in
            // OnDestroy; otherwise the configuration would keep calling into a destroyed view
            // model.
            DummysConfiguration.Default.ConfigurationChangedAction += UpdateDummiesViews;

            BackFirstDummyCommand = new Command(BackFirstDummy);
            BackSecondDummyCommand = new Command(BackSecondDummy);

            InitStudentChooseViews();
        }

        private void UpdateDummyStateByConfiguration(DummyConfigurationChangedMessage message)
        {
            // The type test skips a slot that still holds a chooser; only a running dummy is
            // stopped, reset and re-initialized, keeping its current Student.
            if (FragmentService.Fragments["FirstDummy"] is DummyViewModel first)
            {
                first.SendReset();
                first.StopSession();
                first.ResetSession();
                first.IsDeviceConnected = false;
                first.Init(DummysConfiguration.Default.FirstClient.Id, DummysConfiguration.Default.FirstClient.Name, first.Student);
            }

            // The second slot is touched only while the configuration reports a second client.
            if (HasSecondDummy)
            {
                if (FragmentService.Fragments["SecondDummy"] is DummyViewModel second)
                {
                    second.SendReset();
                    second.StopSession();
                    second.ResetSession();
                    second.IsDeviceConnected = false;
                    second.Init(DummysConfiguration.Default.SecondClient.Id, DummysConfiguration.Default.SecondClient.Name, second.Student);
                }
            }
        }

        private void UpdateDummiesViews()
        {
            HasSecondDummy = DummysConfiguration.Default.IsHaveSecondClient;

            // When the second client is gone and its slot holds anything but a chooser, such as a
            // running dummy, the slot goes back to a chooser; an existing chooser is left as it
            // is.
            if (!HasSecondDummy && !(FragmentService.Fragments["SecondDummy"] is StudentChooseViewModel))
            {
                BackSecondDummy();
            }
        }

        private void BackFirstDummy()
        {
            var first = FragmentService.CreateFragment<StudentChooseViewModel>("FirstDummy");
            // Each new chooser needs its own subscription, because the handler was attached to the
            // previous chooser instance.
            first.StudentChosenAction += EnterFirstDummy;
            FirstDummyInited = false;
        }

        private void BackSecondDummy()
        {
            var second = FragmentService.CreateFragment<StudentChooseViewModel>("SecondDummy");
            second.StudentChosenAction += EnterSecondDummy;
            SecondDummyInited = false;
        }

        private void InitStudentChooseViews()
        {
            var first = FragmentService.CreateFragment<StudentChooseViewModel>("FirstDummy");
            first.StudentChosenAction += EnterFirstDummy;

            // Both choosers are created even without a second client; HasSecondDummy, set
            // afterwards, tells the view whether the second slot is in use.
            var second = FragmentService.CreateFragment<StudentChooseViewModel>("SecondDummy");
            second.StudentChosenAction += EnterSecondDummy;
            HasSecondDummy = DummysConfiguration.Default.IsHaveSecondClient;
        }

        private void EnterFirstDummy(Student student)
        {
            FragmentService.CreateFragment<DummyViewModel>("FirstDummy").Init(DummysConfiguration.Default.FirstClient.Id, DummysConfiguration.Default.FirstClient.Name, student);
            FirstDummyInited = true;
        }

        private void EnterSecondDummy(Student student)
        {
            FragmentService.CreateFragment<DummyViewModel>("SecondDummy").Init(DummysConfiguration.Default.SecondClient.Id, DummysConfiguration.Default.SecondClient.Name, student);
            SecondDummyInited = true;
        }


        public override void OnDestroy()
        {
            messenger.Unsubscribe<DummyConfigurationChangedMessage>(UpdateDummyStateByConfiguration);
            DummysConfiguration.Default.ConfigurationChangedAction -= UpdateDummiesViews;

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
