/*
 * Reads fixed 8-byte frames from a Bluetooth device found by name, in a background loop that Start
 * launches. While unconnected, each pass of the loop searches for the device and connects to it.
 * Once connected, a pass pulls one frame when at least 8 bytes are buffered. Every pass then
 * reports the connection state and waits about 10 ms. Stop and Dispose end the loop through
 * isStopped.
 */
using InTheHand.Net.Sockets;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

using Reanimator.Welrevex.Core.Abstractions;
using Reanimator.Welrevex.Core.Extensions;

namespace Reanimator.Welrevex.Core.DataProvider.Adapters
{
    public class BlueToothAdapter : IAdapter
    {
        private BluetoothClient bluetoothClient;
        private readonly string deviceName;
        private Task receiveTask;
        /// <summary>
        /// Set by Stop and Dispose and read by the loop on another thread. The loop finishes its
        /// current pass before it sees the flag.
        /// </summary>
        private bool isStopped;

        public event Action<byte[]> OnDataReceived;
        public event Action<bool> OnConnectionStateChanged;

        public BlueToothAdapter(string deviceName)
        {
            bluetoothClient = new BluetoothClient();
            this.deviceName = deviceName;
        }

        private void Receive()
        {
            while (!isStopped)
            {
                try
                {
                    if (!bluetoothClient.Connected)
                    {
                        // Discovery runs again on every pass while unconnected. The connection
                        // uses the first service the matching device reports, and a device that
                        // reports none is skipped.
                        var peers = bluetoothClient.DiscoverDevices();
                        var deviceForConnect = peers.FirstOrDefault(b => b.DeviceName.Equals(deviceName));
                        if (deviceForConnect != null && deviceForConnect.InstalledServices.Length > 0)
                        {
                            bluetoothClient.Connect(deviceForConnect.DeviceAddress,
                                deviceForConnect.InstalledServices[0]);
                        }
                    }
                    else
                    {
                        if (bluetoothClient.Client.Available >= 8)
                        {
                            var receive = new byte[8];
                            var buffer = new byte[1];
                            // Bytes are dropped one at a time until GetHighNibble returns 10, so
                            // each frame starts with such a byte.
                            do
                            {
                                bluetoothClient.Client.Receive(buffer, 0, buffer.Length, SocketFlags.None);
                            } while (buffer[0].GetHighNibble() != 10);

                            receive[0] = buffer[0];

                            var count = 1;
                            int read;
                            // Receive can return fewer bytes than requested, so this loops until
                            // all 8 are in hand. A zero-byte read ends the loop early, and the
                            // partial frame is dropped.
                            do
                            {
                                read = bluetoothClient.Client.Receive(receive, count, receive.Length - count, SocketFlags.None);
                                count += read;
                            } while (read > 0 && count < receive.Length);

                            if (count == receive.Length)
                                OnDataReceived?.Invoke(receive);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                // Raised on every pass, about every 10 ms, even when the state has not changed.
                OnConnectionStateChanged?.Invoke(bluetoothClient.Connected);

                Task.Delay(10).Wait();
            }

            bluetoothClient.Client?.Disconnect(false);
        }

        public void Dispose()
        {
            isStopped = true;
            receiveTask?.Wait();
            receiveTask?.Dispose();
            bluetoothClient.Dispose();
        }

        public void Start()
        {
            receiveTask = Task.Run(Receive);
        }

        public void Stop()
        {
            isStopped = true;
            bluetoothClient.Close();
        }

        public void Send(byte[] bytes)
        {
            if (bluetoothClient.Connected)
            {
                bluetoothClient.Client.Send(bytes);
            }
        }
    }
}
