/*
 * Drives one training dummy's practice screen. It owns four child fragments (state, logger, video
 * and quality parameters), registers a session callback with the session service in Init, and
 * receives each dummy packet through UpdateDummyState. Each packet decides whether a session
 * starts, restarts on a new task, ends or enters expert mode. The packet then feeds the child
 * fragments and the compression and ventilation totals. Commands only send Enter, Expert and Reset
 * actions to the dummy, and the session is marked started when a later packet arrives. Ending a
 * started non-learning session stores a session entity through the repository and shows a
 * confirmation dialog.
 */
using Autofac;
using Reanimator.Welrevex.UI.Messages;
using Reanimator.Welrevex.UI.Model;
using Reanimator.Welrevex.UI.Utils;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Shuriken;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.DummyView))]
    class DummyViewModel : ObservableFragment
    {
        private readonly IMessenger messenger;

        private readonly Core.Abstractions.ISessionService sessionService;
        private readonly DataAccess.IRepo repo;

        private readonly DummyStateViewModel dummyStateViewModel;
        private readonly LoggerViewModel loggerViewModel;
        private readonly VideoViewModel videoViewModel;
        private readonly ReanimationQualityParamsViewModel reanimationQualityParamsViewModel;

        /// <summary>
        /// Built by RestartSession, then filled in and stored by SaveSession. It is only assigned
        /// when a session starts outside learning mode.
        /// </summary>
        private Common.Entity.Session session;

        /// <summary>
        /// Loaded from configuration in Init and replaced whenever a packet reports a different
        /// category.
        /// </summary>
        private Domain.Enums.EAgeCathegory ageCathegory;

        /// <summary>
        /// A packet with this task number never starts or restarts a session. It ends a started
        /// session unless an Enter is still pending.
        /// </summary>
        private const int TestData = 10;

        /// <summary>
        /// Set by StartSession and cleared by RestartSession. While it is set, a TestData packet
        /// does not end a started session.
        /// </summary>
        private bool waitingStartSession;

        private Domain.Models.FromDummy.DummyState currentDummyState;

        public IFragmentService FragmentService { get; }

        [Observable]
        public bool IsStartedSession { get; set; }

        [Observable]
        public bool CanStartExpertMode { get; set; }

        [Observable]
        public bool IsExpertMode { get; set; }

        [Observable]
        public int TaskNumber { get; set; }

        public string DummyName { get; set; }

        public Command EnterCommand { get; set; }
        public Command ResetCommand { get; set; }
        public Command NextTaskCommand { get; set; }
        public Command PrevTaskCommand { get; set; }
        public Command ExpertModeCommand { get; set; }

        [Observable]
        public int TotalCompressionCount { get; private set; }

        [Observable]
        public int TotalVentilationCount { get; private set; }

        [Observable]
        public bool IsDeviceConnected { get; set; }

        /// <summary>
        /// No student passed to Init means learning mode. In that mode the session starts at once
        /// and is never saved.
        /// </summary>
        [Observable]
        public bool IsLearningMode => Student == null;

        /// <summary>
        /// Totals are shown in learning mode, or during a started session on task 2 or higher.
        /// </summary>
        [Observable]
        public bool IsTotalParamsShown => (IsStartedSession && TaskNumber > 1) || IsLearningMode;

        public Common.Entity.Student Student { get; private set; }

        /// <summary>
        /// The child fragments get fixed keys, and OnDestroy removes them by the same keys. The
        /// connection event and dialog message subscriptions made here are also undone there.
        /// </summary>
        public DummyViewModel(ILifetimeScope scope, IMessenger messenger, Core.Abstractions.ISessionService sessionService, DataAccess.IRepo repo)
        {
            this.messenger = messenger;
            this.sessionService = sessionService;
            this.repo = repo;
            FragmentService = new FragmentService(scope);
            dummyStateViewModel = FragmentService.CreateFragment<DummyStateViewModel>("DummyState");
            loggerViewModel = FragmentService.CreateFragment<LoggerViewModel>("Logger");
            videoViewModel = FragmentService.CreateFragment<VideoViewModel>("Video");
            reanimationQualityParamsViewModel = FragmentService.CreateFragment<ReanimationQualityParamsViewModel>("ReanimationQualityParams");
            EnterCommand = new Command(StartSession);
            ResetCommand = new Command(SendReset);
            NextTaskCommand = new Command(NextTask);
            PrevTaskCommand = new Command(PrevTask);
            ExpertModeCommand = new Command(OnExpertMode);

            sessionService.ConnectionStateChanged += OnConnectionStateChanged;

            messenger.Subscribe<DialogResultMessage>(CloseDialog);
        }

        /// <summary>
        /// Events carry a dummy id, so only the id stored by Init updates IsDeviceConnected.
        /// </summary>
        private void OnConnectionStateChanged(int dummyId, bool connectionState)
        {
            if (dummyId == this.dummyId)
            {
                IsDeviceConnected = connectionState;
            }
        }

        /// <summary>
        /// Selection only works before a session starts, and wraps within 1 to 5. From 1 it goes to
        /// 5, and from the 0 left by Reset it also goes to 5.
        /// </summary>
        private void PrevTask()
        {
            if (!IsStartedSession)
            {
                TaskNumber--;
                if (TaskNumber < 1)
                {
                    TaskNumber = 5;
                }
            }
        }

        /// <summary>
        /// Past 5 it wraps to 1, and from the 0 left by Reset it goes to 1.
        /// </summary>
        private void NextTask()
        {
            if (!IsStartedSession)
            {
                TaskNumber++;
                if (TaskNumber > 5)
                {
                    TaskNumber = 1;
                }
            }
        }

        /// <summary>
        /// Set by Init. Used to filter connection events and to write an age category change back
        /// to configuration.
        /// </summary>
        private int dummyId;

        /// <summary>
        /// Passed by ref to CreateSession so the session service can assign it. It is invoked after
        /// an age category change.
        /// </summary>
        private Action RequestConfigurationAction;

        /// <summary>
        /// The state fragment is initialised first because CreateSession reads its DummyId. In
        /// learning mode the session is marked started and quality tracking is enabled without any
        /// Enter exchange.
        /// </summary>
        public void Init(int id, string title, Common.Entity.Student selectedStudent)
        {
            DummyName = title;
            NotifyPropertyChange(nameof(DummyName));
            Student = selectedStudent;
            dummyStateViewModel.Init(id);
            dummyId = id;
            reanimationQualityParamsViewModel.Init(id);
            // Registers UpdateDummyState as the receiver of this dummy's packets.
            sessionService.CreateSession(dummyStateViewModel.DummyId, UpdateDummyState, ref RequestConfigurationAction);
            ageCathegory = Core.Configurations.DummysConfiguration.Default.GetClientById(id).AgeCathegory;
            if (IsLearningMode)
            {
                currentDummyState = new Domain.Models.FromDummy.DummyState();
                IsStartedSession = true;
                reanimationQualityParamsViewModel.Enable();
            }
        }

        /// <summary>
        /// Only sends Enter with the selected task. IsStartedSession becomes true later, when
        /// UpdateDummyState passes a task number to RestartSession.
        /// </summary>
        public void StartSession()
        {
            if (IsStartedSession)
            {
                return;
            }

            waitingStartSession = true;
            sessionService.ExchangeData(dummyStateViewModel.DummyId, Domain.Enums.EDummyAction.Enter, TaskNumber);
        }

        /// <summary>
        /// Only asks the dummy for expert mode. IsExpertMode changes when a packet reports Expert.
        /// </summary>
        public void OnExpertMode()
        {
            if (!IsStartedSession)
            {
                return;
            }

            sessionService.ExchangeData(dummyStateViewModel.DummyId, Domain.Enums.EDummyAction.Expert, -1);
        }

        public void SendReset()
        {
            sessionService.ExchangeData(dummyStateViewModel.DummyId, Domain.Enums.EDummyAction.Reset, -1);
        }

        public void StopSession()
        {
            sessionService.StopSession(dummyStateViewModel.DummyId);
        }

        /// <summary>
        /// Saves only a started session, then clears everything. On an idle dummy it just resets
        /// the fragments and counters.
        /// </summary>
        public void ResetSession()
        {
            if (IsStartedSession)
            {
                SaveSession();
            }
            Reset();
        }

        /// <summary>
        /// The logger actions and quality samples are copied into new lists. Because of this, the
        /// Clear in LoggerViewModel.Reset, which runs right after, does not empty the session's own
        /// lists.
        /// </summary>
        private void SaveSession()
        {
            if (IsLearningMode)
            {
                return;
            }
            session.EndTime = DateTime.Now;
            // Elapsed time is stored as a DateTime counted from the minimum date. For example, 3
            // min 20 s becomes time of day 00:03:20.
            session.Duration = new DateTime().Add(session.EndTime - session.StartTime);
            session.TotalCompressionCount = TotalCompressionCount;
            session.TotalVentilationCount = TotalVentilationCount;
            session.Actions = new List<Common.Entity.Action>();
            foreach (var action in loggerViewModel.Actions)
            {
                session.Actions.Add(action);
            }
            session.Compressions = new List<Common.Entity.SessionModels.Compression>();
            reanimationQualityParamsViewModel.Compressions.ForEach(x =>
            {
                session.Compressions.Add(x);
            });
            session.Ventilations = new List<Common.Entity.SessionModels.Ventilation>();
            reanimationQualityParamsViewModel.Ventilations.ForEach(x =>
            {
                session.Ventilations.Add(x);
            });
            repo.CreateSession(session);

            // The popup lives under the key "Dialog". It is removed either by its own CloseAction
            // or by a DialogResultMessage through CloseDialog.
            var dialog = FragmentService.CreateFragment<PopupDialogViewModel>("Dialog");
            dialog.CloseAction += () =>
            {
                FragmentService.RemoveFragment("Dialog");
            };
            dialog.Title = "Сессия успешно сохранена. Результаты прохождения можно увидеть в разделе Архив";
        }

        /// <summary>
        /// Child fragments are reset on the UI dispatcher. TaskNumber returns to 0, so neither
        /// command keeps the previous task.
        /// </summary>
        private void Reset()
        {
            IsStartedSession = false;
            CanStartExpertMode = false;
            SetExpertMode(false);
            Application.Current.Dispatcher?.Invoke(() =>
            {
                dummyStateViewModel.Reset();
                loggerViewModel.Reset();
                videoViewModel.Reset();
                reanimationQualityParamsViewModel.Disable();
                reanimationQualityParamsViewModel.Reset();
            });
            TotalCompressionCount = 0;
            TotalVentilationCount = 0;
            TaskNumber = 0;
        }

        private void CloseDialog(DialogResultMessage message)
        {
            FragmentService.RemoveFragment("Dialog");
        }

        /// <summary>
        /// Packets for other dummies are dropped. An age category change is handled alone. Outside
        /// learning mode the reported task number then drives the session. Finally, and only while
        /// a session is started, the state is forwarded and compressions and ventilations are
        /// counted.
        /// </summary>
        private void UpdateDummyState(Domain.Models.FromDummy.DummyParams dummyParams)
        {
            if (dummyParams.Id != dummyStateViewModel.DummyId)
            {
                return;
            }
            // The new category is written back to the shared configuration and passed to the
            // quality fragment, then a configuration request follows. The rest of the packet is
            // ignored.
            if (dummyParams.DummyState.AgeCathegory != ageCathegory)
            {
                Core.Configurations.DummysConfiguration.Default.GetClientById(dummyId).AgeCathegory = dummyParams.DummyState.AgeCathegory;
                ageCathegory = dummyParams.DummyState.AgeCathegory;
                reanimationQualityParamsViewModel.UpdateAgeCathegory(ageCathegory);
                RequestConfigurationAction?.Invoke();
                return;
            }
            if (!IsLearningMode)
            {
                // For a started session, task 0 ends it and a different non-zero task ends it and
                // starts the new one. For example, running task 2 and receiving 3 saves task 2 and
                // restarts on 3.
                if (dummyParams.TaskNumber != TestData)
                {
                    if (IsStartedSession)
                    {
                        if (dummyParams.TaskNumber == 0)
                        {
                            ResetSession();
                        }
                        else if (dummyParams.TaskNumber != TaskNumber)
                        {
                            ResetSession();
                            RestartSession(dummyParams.TaskNumber);
                        }
                        // Packets can only switch expert mode on here. It is switched off through
                        // Reset.
                        if (dummyParams.TaskNumber != 0 && dummyParams.DummyState.Expert && dummyParams.DummyState.Expert != IsExpertMode)
                        {
                            SetExpertMode(dummyParams.DummyState.Expert);
                        }
                    }
                    else
                    {
                        // An idle dummy starts on any reported task, but RestartSession stops
                        // early for 0, so the dummy stays idle.
                        RestartSession(dummyParams.TaskNumber);
                    }
                }
                else if (IsStartedSession && !waitingStartSession)
                {
                    ResetSession();
                }
            }
            if (!IsStartedSession)
            {
                return;
            }
            // In expert mode the state and video fragments keep the reset values set by
            // SetExpertMode, while the logger still records every packet.
            if (!IsExpertMode)
            {
                dummyStateViewModel.Update(dummyParams.DummyState);
                videoViewModel.Update(dummyParams.DummyState);
            }
            loggerViewModel.Update(dummyParams.DummyState);


            // A compression adds to the total only with massage flagged, positive depth and
            // frequency, correct hands and intact ribs. Depth alone still gives the quality
            // fragment an incorrect sample.
            if (dummyParams.DummyState.HeartMassage && dummyParams.DummyState.CompressionDepth > 0 && dummyParams.DummyState.CompressionFrequency > 0)
            {
                var isCorrect = dummyParams.DummyState.HandPosition && !dummyParams.DummyState.BrokenRibs;
                TotalCompressionCount += isCorrect ? 1 : 0;
                reanimationQualityParamsViewModel.UpdateCompression(isCorrect, dummyParams.DummyState.CompressionDepth, dummyParams.DummyState.CompressionFrequency, dummyParams.DummyState.HandPosition);
            }
            else if (dummyParams.DummyState.CompressionDepth > 0)
            {
                reanimationQualityParamsViewModel.UpdateCompression(false, dummyParams.DummyState.CompressionDepth, dummyParams.DummyState.CompressionFrequency, dummyParams.DummyState.HandPosition);
            }

            // Every full breath is counted regardless of head position. Head position only decides
            // whether the sample is marked correct.
            if (dummyParams.DummyState.Breath && dummyParams.DummyState.VentilationSpeed > 0 && dummyParams.DummyState.VentilationVolume > 0)
            {
                TotalVentilationCount++;
                var isCorrect = dummyParams.DummyState.Head;
                reanimationQualityParamsViewModel.UpdateVentilation(isCorrect, dummyParams.DummyState.VentilationVolume, dummyParams.DummyState.VentilationSpeed);
            }
            else if (dummyParams.DummyState.VentilationVolume > 0)
            {
                reanimationQualityParamsViewModel.UpdateVentilation(false, dummyParams.DummyState.VentilationVolume, dummyParams.DummyState.VentilationSpeed);
            }
            currentDummyState = dummyParams.DummyState;
        }

        /// <summary>
        /// Task 0 only sets TaskNumber. Any other task creates a fresh session entity, clears the
        /// pending start, marks the session started and allows expert mode from task 2 up.
        /// </summary>
        private void RestartSession(int newTask)
        {
            TaskNumber = newTask;
            if (newTask == 0)
            {
                return;
            }
            currentDummyState = new Domain.Models.FromDummy.DummyState();
            session = new Common.Entity.Session()
            {
                StartTime = DateTime.Now,
                Student = Student,
                TaskNumber = TaskNumber,
                Name = new CultureInfo("ru-RU", false).TextInfo.ToTitleCase(MessagesStorage.GetModeTitle(TaskNumber)),
                AgeCathegory = (int)ageCathegory,
            };
            waitingStartSession = false;
            IsStartedSession = true;
            CanStartExpertMode = TaskNumber > 1;
            Application.Current.Dispatcher?.Invoke(() =>
            {
                loggerViewModel.UpdateMode(TaskNumber);
                reanimationQualityParamsViewModel.Enable();
            });
        }

        /// <summary>
        /// Switching in either direction resets the state and video fragments and disables quality
        /// tracking on the UI dispatcher.
        /// </summary>
        private void SetExpertMode(bool isExpert)
        {
            IsExpertMode = isExpert;
            Application.Current.Dispatcher.Invoke(() =>
            {
                loggerViewModel.UpdateExpertMode(IsExpertMode);
                dummyStateViewModel.Reset();
                videoViewModel.Reset();
                reanimationQualityParamsViewModel.Disable();
            });
        }

        /// <summary>
        /// Reset is sent to the dummy first. Then subscriptions are undone, child fragments and any
        /// open dialog are removed, and the session is stopped last.
        /// </summary>
        public override void OnDestroy()
        {
            SendReset();
            messenger.Unsubscribe<DialogResultMessage>(CloseDialog);
            sessionService.ConnectionStateChanged -= OnConnectionStateChanged;
            FragmentService.RemoveFragment("DummyState");
            FragmentService.RemoveFragment("Logger");
            FragmentService.RemoveFragment("Video");
            FragmentService.RemoveFragment("ReanimationQualityParams");
            if (FragmentService.Fragments.ContainsKey("Dialog") && FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }
            StopSession();
            base.OnDestroy();
        }
    }
}
