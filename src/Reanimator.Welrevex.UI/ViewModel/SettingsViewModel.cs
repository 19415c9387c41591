/*
 * Edits and saves the settings of up to two dummies, and sends volume, age and calibration
 * commands to them through the session service. The constructor builds the commands and fills the
 * choice lists and selections from the saved DummysConfiguration. Bluetooth discovery then
 * continues on a worker task. Commands go out by dummy id over ISessionService, which opens a
 * session when needed and stops it afterwards. Both dummies share one CalibrationStep, and the two
 * CanCalibrate flags lock one dummy out while the other calibrates. Save writes every selection
 * back to the configuration and raises DummyConfigurationChangedAction.
 */
namespace Reanimator.Welrevex.UI.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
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

    using System.Threading;
    using System.Threading.Tasks;

    using Domain.Models.FromDummy;
    using System.IO.Ports;


    using System.Windows.Threading;

    [View(typeof(View.SettingsView))]
    class SettingsViewModel : ObservableFragment
    {
        private readonly ISessionService sessionService;

        private readonly IMessenger messenger;

        /// <summary>
        /// Invoked as the last step of Save, after the configuration is stored; the main window
        /// subscribes to it.
        /// </summary>
        public Action DummyConfigurationChangedAction;

        public ObservableCollection<EConnectionType> ConnectionTypeCollection { get; set; }

        [Observable]
        public EConnectionType SelectedFirstDummyConnectionType { get; set; }

        [Observable]
        public EConnectionType SelectedSecondDummyConnectionType { get; set; }

        /// <summary>
        /// Filled once from SerialPort.GetPortNames during construction. Ports attached later do
        /// not appear until a new instance is built.
        /// </summary>
        public ObservableCollection<string> AvailableComPortCollection { get; set; }

        /// <summary>
        /// Holds ids 1 through 14, built by InitIdParams.
        /// </summary>
        public ObservableCollection<int> AvailableIdCollection { get; set; }

        /// <summary>
        /// InitComPortParams writes this field directly, so loading the saved port does not start
        /// an id check.
        /// </summary>
        string selectedFirstDummyComPort;
        [Observable]
        public string SelectedFirstDummyComPort
        {
            get
            {
                return selectedFirstDummyComPort;
            }
            set
            {
                this.selectedFirstDummyComPort = value;
                // Every assignment, even of the same value, asks the session service to read the
                // dummy id on this port. The callback then overwrites SelectedFirstDummyId, so
                // choosing a port can change the selected id.
                sessionService.CheckIdFromComport(
                       value,
                       (@params) =>
                       {
                           SelectedFirstDummyId = @params.Id;
                       });
            }
        }

        [Observable]
        public bool IsLoading { get; set; }

        /// <summary>
        /// Replaced with a new collection on the discovery worker task, so the property itself is
        /// observable.
        /// </summary>
        [Observable]
        public ObservableCollection<BluetoothDevice> BluetoothDeviceCollection { get; set; }

        [Observable]
        public BluetoothDevice SelectedFirstDummyBluetoothDevice { get; set; }

        [Observable]
        public BluetoothDevice SelectedSecondDummyBluetoothDevice { get; set; }

        [Observable]
        public int SelectedFirstDummyId { get; set; }

        [Observable]
        public string FirstDummyName { get; set; }

        [Observable]
        public bool HasSecondDummy { get; set; }

        string selectedSecondDummyComPort;
        [Observable]
        public string SelectedSecondDummyComPort
        {
            get
            {
                return selectedSecondDummyComPort;
            }
            set
            {
                selectedSecondDummyComPort = value;
                // Same as the first dummy's port: the id reported for this port replaces
                // SelectedSecondDummyId.
                sessionService.CheckIdFromComport(
                       value,
                       (@params) =>
                       {
                           SelectedSecondDummyId = @params.Id;
                       });
            }
        }

        [Observable]
        public int SelectedSecondDummyId { get; set; }

        [Observable]
        public string SecondDummyName { get; set; }

        public ObservableCollection<EAgeCathegory> AgeCathegories { get; set; }

        /// <summary>
        /// Read straight from the saved configuration and has no setter, so Save writes back the
        /// value already stored.
        /// </summary>
        [Observable]
        public EAgeCathegory FirstDummyAgeCathegory => DummysConfiguration.Default.FirstClient.AgeCathegory;

        [Observable]
        public EAgeCathegory SecondDummyAgeCathegory => DummysConfiguration.Default.SecondClient.AgeCathegory;

        public Shuriken.Command SaveCommand { get; set; }

        public Shuriken.Command CalibrationFirstDummyCommand { get; set; }

        public Shuriken.Command ResetCalibrationFirstDummyCommand { get; set; }


        public Shuriken.Command CalibrationSecondDummyCommand { get; set; }

        public Shuriken.Command ResetCalibrationSecondDummyCommand { get; set; }


        /// <summary>
        /// Member order matters: calibration advances with ++ from Stop through Start, Step1 and
        /// Step2, then wraps back to Stop.
        /// </summary>
        public enum ECalibrateStep
        {
            Stop,
            Start,
            Step1,
            Step2,
        }

        /// <summary>
        /// Shared by both dummies, so only one can be partway through calibration at a time.
        /// </summary>
        [Observable]
        public ECalibrateStep CalibrationStep { get; set; }

        /// <summary>
        /// Cleared while the second dummy calibrates. OnDestroy relies on it to tell which dummy to
        /// reset.
        /// </summary>
        [Observable]
        public bool CanCalibrateFirstDummy { get; set; }

        [Observable]
        public bool CanCalibrateSecondDummy { get; set; }

        public Shuriken.Command<bool> FirstDummyVolumeManageCommand { get; set; }

        public Shuriken.Command<bool> SecondDummyVolumeManageCommand { get; set; }


        public Shuriken.Command<bool> FirstDummyAgeManageCommand { get; set; }

        public Shuriken.Command<bool> SecondDummyAgeManageCommand { get; set; }

        public SettingsViewModel(ISessionService sessionService, IMessenger messenger)
        {
            this.sessionService = sessionService;
            this.messenger = messenger;

            SaveCommand = new Shuriken.Command(action: Save);

            this.CalibrationFirstDummyCommand = new Shuriken.Command(action: CalibrateFirstDummy);
            this.ResetCalibrationFirstDummyCommand = new Shuriken.Command(action: ResetFirstDummyCalibration);

            this.CalibrationSecondDummyCommand = new Shuriken.Command(action: CalibrateSecondDummy);
            this.ResetCalibrationSecondDummyCommand = new Shuriken.Command(action: ResetSecondDummyCalibration);

            // The lambdas read the selected id when the command runs, not when it is built, so a
            // later change of selection is honored.
            this.FirstDummyVolumeManageCommand = new Shuriken.Command<bool>(isIncreased => ManageVolume(SelectedFirstDummyId, isIncreased));
            this.SecondDummyVolumeManageCommand = new Shuriken.Command<bool>(isIncreased => ManageVolume(SelectedSecondDummyId, isIncreased));

            this.FirstDummyAgeManageCommand = new Shuriken.Command<bool>(isTeenager => ManageAge(SelectedFirstDummyId, isTeenager));
            this.SecondDummyAgeManageCommand = new Shuriken.Command<bool>(isTeenager => ManageAge(SelectedSecondDummyId, isTeenager));

            // Ids come before ports, and the port step writes backing fields only, so construction
            // starts no port id check.
            InitIdParams();
            InitConnectionType();
            InitComPortParams();
            InitBluetoothDevices();
            InitDummiesNames();
            InitAgeCathegories();

            CanCalibrateFirstDummy = true;
            CanCalibrateSecondDummy = true;

            HasSecondDummy = DummysConfiguration.Default.IsHaveSecondClient;
        }

        /// <summary>
        /// With no open session for the id, a temporary one is opened with an empty callback. The
        /// command is sent, and after a 10 ms pause that session is stopped. An already open
        /// session is used and left open.
        /// </summary>
        private void ManageVolume(int id, bool isIncreased)
        {
            bool hasSession = sessionService.HasSession(id);

            if (!hasSession)
            {
                sessionService.CreateSession(id, @params => { });
            }

            sessionService.ExchangeData(
              id,
              isIncreased ? EDummyAction.VolumeUp : EDummyAction.VolumeDown);

            if (!hasSession)
            {
                Thread.Sleep(10);
                sessionService.StopSession(id);
            }
        }

        /// <summary>
        /// Same open, send and close pattern as ManageVolume, sending SetTeenager or SetAdult
        /// instead.
        /// </summary>
        private void ManageAge(int id, bool isTeenager)
        {
            bool hasSession = sessionService.HasSession(id);

            if (!hasSession)
            {
                sessionService.CreateSession(id, @params => { });
            }

            sessionService.ExchangeData(
              id,
              isTeenager ? EDummyAction.SetTeenager : EDummyAction.SetAdult);

            if (!hasSession)
            {
                Thread.Sleep(10);
                sessionService.StopSession(id);
            }
        }

        private void InitConnectionType()
        {
            this.ConnectionTypeCollection = new ObservableCollection<EConnectionType>
            {
                EConnectionType.Comport, EConnectionType.Bluetooth
            };

            this.SelectedFirstDummyConnectionType = DummysConfiguration.Default.FirstClient.ConnectionType;
            this.SelectedSecondDummyConnectionType = DummysConfiguration.Default.SecondClient.ConnectionType;
        }

        private void InitBluetoothDevices()
        {
            // Discovery blocks, so it runs on a worker task. The collection is replaced before
            // discovery starts, so the list is empty while IsLoading is true.
            Task.Factory.StartNew(() =>
            {
                IsLoading = true;

                this.BluetoothDeviceCollection = new ObservableCollection<BluetoothDevice>();

                try
                {
                    using var client = new BluetoothClient();

                    var devices = client.DiscoverDevices();

                    // The bound collection is filled through the WPF dispatcher because UI-bound
                    // collections must be changed on the UI thread.
                    Application.Current.Dispatcher?.Invoke(() =>
                    {
                        foreach (var device in devices)
                        {
                            // Only the name of each discovered device is kept, and saved
                            // selections are matched by that name.
                            this.BluetoothDeviceCollection.Add(
                                  new BluetoothDevice
                                  {
                                      Name = device.DeviceName
                                  });
                        }

                        var firstClient = DummysConfiguration.Default.FirstClient;
                        var secondClient = DummysConfiguration.Default.SecondClient;
                        // Saved selections are restored only when at least one device was found
                        // and both saved client records exist.
                        if (BluetoothDeviceCollection.Count > 0 && firstClient != null && secondClient != null)
                        {
                            if (firstClient.BluetoothDevice != null)
                            {
                                // A saved name not among the found devices falls back to the first
                                // device found.
                                SelectedFirstDummyBluetoothDevice =
                                     BluetoothDeviceCollection.FirstOrDefault(e => e.Name.Equals(firstClient.BluetoothDevice.Name)) ??
                                     BluetoothDeviceCollection[0];
                            }

                            if (secondClient.BluetoothDevice != null)
                            {
                                // Falls back to the first device that is not equal to the first
                                // dummy's selection. With a single device found, this can leave it
                                // null.
                                SelectedSecondDummyBluetoothDevice =
                                    BluetoothDeviceCollection.FirstOrDefault(e => e.Name.Equals(secondClient.BluetoothDevice.Name)) ??
                                    BluetoothDeviceCollection.FirstOrDefault(x => !x.Equals(SelectedFirstDummyBluetoothDevice));
                            }
                        }

                        IsLoading = false;
                    });
                }
                catch
                {
                    // Any discovery failure leaves the list as it was and only clears the loading
                    // flag.
                    IsLoading = false;
                    // skip exception here
                }
            });
        }

        private void InitAgeCathegories()
        {
            this.AgeCathegories = new ObservableCollection<EAgeCathegory>
            {
                EAgeCathegory.Teenager, EAgeCathegory.Adult
            };
        }

        private void InitDummiesNames()
        {
            this.FirstDummyName = DummysConfiguration.Default.FirstClient.Name;
            this.SecondDummyName = DummysConfiguration.Default.SecondClient.Name;
        }

        private void InitIdParams()
        {
            this.AvailableIdCollection = new ObservableCollection<int>();

            // The loop runs i from 1 to 14, giving 14 ids.
            for (int i = 1; i < 15; i++)
            {
                this.AvailableIdCollection.Add(i);
            }

            if (this.AvailableIdCollection.Contains(DummysConfiguration.Default.FirstClient.Id))
            {
                this.SelectedFirstDummyId = DummysConfiguration.Default.FirstClient.Id;
            }
            else
            {
                // A saved id outside 1..14, such as 0, falls back to 1.
                this.SelectedFirstDummyId = this.AvailableIdCollection[0];
            }

            if (this.AvailableIdCollection.Contains(DummysConfiguration.Default.SecondClient.Id))
            {
                this.SelectedSecondDummyId = DummysConfiguration.Default.SecondClient.Id;
            }
            else
            {
                // The fallback is the lowest id that differs from the first dummy's: if the first
                // dummy has id 1, the second gets 2.
                this.SelectedSecondDummyId = this.AvailableIdCollection.FirstOrDefault(x => !x.Equals(this.SelectedFirstDummyId));
            }
        }

        private void InitComPortParams()
        {
            this.AvailableComPortCollection = new ObservableCollection<string>(SerialPort.GetPortNames());

            if (this.AvailableComPortCollection.Contains(DummysConfiguration.Default.FirstClient.Com))
            {
                selectedFirstDummyComPort = DummysConfiguration.Default.FirstClient.Com;
            }
            else
            {
                // With no ports found, the first dummy's port becomes an empty string.
                selectedFirstDummyComPort = this.AvailableComPortCollection.Any() ? this.AvailableComPortCollection[0] : "";
            }

            if (this.AvailableComPortCollection.Contains(DummysConfiguration.Default.SecondClient.Com))
            {
                selectedSecondDummyComPort = DummysConfiguration.Default.SecondClient.Com;
            }
            else
            {
                // Uses the first listed port that differs from the first dummy's. With one port it
                // becomes null, and with no ports it is also null, while the first port is an
                // empty string.
                selectedSecondDummyComPort = this.AvailableComPortCollection.FirstOrDefault(x => !x.Equals(this.SelectedFirstDummyComPort));
            }
        }

        /// <summary>
        /// Each press advances the shared step by one. Press one goes to Start, opens a session,
        /// locks the second dummy and sends CalibrationStart. Presses two and three send Step1 and
        /// Step2. Press four wraps to Stop, sends CalibrationStop and closes the session.
        /// </summary>
        private void CalibrateFirstDummy()
        {
            if (CalibrationStep == ECalibrateStep.Step2)
            {
                CalibrationStep = ECalibrateStep.Stop;
            }
            else
            {
                CalibrationStep++;
            }

            if (CalibrationStep == ECalibrateStep.Start)
            {
                CanCalibrateSecondDummy = false;
                // The session callback is empty; it is opened only so the calibration commands can
                // be sent.
                sessionService.CreateSession(SelectedFirstDummyId, @params => { });
            }

            Calibration(SelectedFirstDummyId);

            // The stop command has already gone out in Calibration above. This step only pauses,
            // unlocks the other dummy and closes the session.
            if (CalibrationStep == ECalibrateStep.Stop)
            {
                StopFirstDummyCalibration();
            }
        }

        /// <summary>
        /// Also reached from a reset at any step. It forces the step back to Stop and stops the
        /// session for the currently selected first id.
        /// </summary>
        private void StopFirstDummyCalibration()
        {
            Thread.Sleep(10);
            CanCalibrateSecondDummy = true;
            sessionService.StopSession(SelectedFirstDummyId);
            CalibrationStep = ECalibrateStep.Stop;
        }

        /// <summary>
        /// Mirror of CalibrateFirstDummy with the roles of the two dummies swapped.
        /// </summary>
        private void CalibrateSecondDummy()
        {
            if (CalibrationStep == ECalibrateStep.Step2)
            {
                CalibrationStep = ECalibrateStep.Stop;
            }
            else
            {
                CalibrationStep++;
            }

            if (CalibrationStep == ECalibrateStep.Start)
            {
                CanCalibrateFirstDummy = false;
                sessionService.CreateSession(SelectedSecondDummyId, @params => { });
            }

            Calibration(SelectedSecondDummyId);

            if (CalibrationStep == ECalibrateStep.Stop)
            {
                StopSecondDummyCalibration();
            }
        }

        private void StopSecondDummyCalibration()
        {
            Thread.Sleep(10);
            CanCalibrateFirstDummy = true;
            sessionService.StopSession(SelectedSecondDummyId);
            CalibrationStep = ECalibrateStep.Stop;
        }

        /// <summary>
        /// Maps the current step to a command. Stop has no case and keeps the CalibrationStop
        /// default.
        /// </summary>
        private void Calibration(int id)
        {
            var action = EDummyAction.CalibrationStop;
            switch (CalibrationStep)
            {
                case ECalibrateStep.Start:
                    action = EDummyAction.CalibrationStart;
                    break;
                case ECalibrateStep.Step1:
                    action = EDummyAction.CalibrationStep1;
                    break;
                case ECalibrateStep.Step2:
                    action = EDummyAction.CalibrationStep2;
                    break;
            }

            sessionService.ExchangeData(
                id,
                action);
        }

        /// <summary>
        /// Sends CalibrationStop and then runs the normal stop path, whatever step calibration was
        /// at.
        /// </summary>
        private void ResetFirstDummyCalibration()
        {
            ResetCalibration(SelectedFirstDummyId);
            this.StopFirstDummyCalibration();
        }

        private void ResetSecondDummyCalibration()
        {
            ResetCalibration(SelectedSecondDummyId);
            this.StopSecondDummyCalibration();
        }

        private void ResetCalibration(int id)
        {
            sessionService.ExchangeData(
                 id,
                 EDummyAction.CalibrationStop);
        }

        /// <summary>
        /// Overwrites both client records. The second client's values are written even when
        /// HasSecondDummy is false.
        /// </summary>
        private void Save()
        {
            DummysConfiguration.Default.FirstClient.Id = SelectedFirstDummyId;
            DummysConfiguration.Default.FirstClient.ConnectionType = SelectedFirstDummyConnectionType;
            DummysConfiguration.Default.FirstClient.Com = SelectedFirstDummyComPort;
            DummysConfiguration.Default.FirstClient.BluetoothDevice = SelectedFirstDummyBluetoothDevice;
            DummysConfiguration.Default.FirstClient.Name = FirstDummyName;
            DummysConfiguration.Default.FirstClient.AgeCathegory = FirstDummyAgeCathegory;

            DummysConfiguration.Default.IsHaveSecondClient = HasSecondDummy;

            DummysConfiguration.Default.SecondClient.Id = SelectedSecondDummyId;
            DummysConfiguration.Default.SecondClient.ConnectionType = SelectedSecondDummyConnectionType;
            DummysConfiguration.Default.SecondClient.Com = SelectedSecondDummyComPort;
            DummysConfiguration.Default.SecondClient.BluetoothDevice = SelectedSecondDummyBluetoothDevice;
            DummysConfiguration.Default.SecondClient.Name = SecondDummyName;
            DummysConfiguration.Default.SecondClient.AgeCathegory = SecondDummyAgeCathegory;

            // Persists the configuration before anyone is told of the change.
            DummysConfiguration.Default.Save();

            // Ends any id checks started by choosing a COM port.
            sessionService.StopCheckingId();

            DummyConfigurationChangedAction?.Invoke();
        }

        public override void OnDestroy()
        {
            // An unfinished calibration is reset before the fragment goes away.
            // CanCalibrateFirstDummy is false only while the second dummy calibrates, so true
            // means the first dummy is in progress.
            if (CalibrationStep != ECalibrateStep.Stop)
            {
                if (CanCalibrateFirstDummy)
                {
                    ResetFirstDummyCalibration();
                }
                else
                {
                    ResetSecondDummyCalibration();
                }
            }

            base.OnDestroy();
        }
    }
}
