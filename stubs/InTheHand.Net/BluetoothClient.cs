// Стенд-ин для 32feet.NET (InTheHand.Net.Sockets), которого нет в доступных реестрах.
// Только то, что вызывает проект. Радиомодуля Bluetooth здесь нет, поэтому канал идет по TCP:
// устройства задаются переменной окружения WELREVEX_BLUETOOTH_DEVICES в виде "name=host:port;name=host:port".
using System;
using System.Linq;
using System.Net.Sockets;

namespace InTheHand.Net
{
    /// <summary>
    /// Адрес устройства: здесь это точка подключения TCP
    /// </summary>
    public class BluetoothAddress
    {
        internal BluetoothAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }

        internal string Host { get; }

        internal int Port { get; }
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public string DeviceName { get; internal set; }

        public BluetoothAddress DeviceAddress { get; internal set; }

        public Guid[] InstalledServices { get; internal set; }
    }

    public class BluetoothClient : IDisposable
    {
        public const string DevicesVariable = "WELREVEX_BLUETOOTH_DEVICES";

        // Serial Port Profile: единственная служба каждого устройства
        private static readonly Guid SerialPortService = new Guid("00001101-0000-1000-8000-00805F9B34FB");

        public Socket Client { get; private set; }

        public bool Connected => Client?.Connected ?? false;

        /// <summary>
        /// Unlike the library, which searches by radio, devices come only from the environment
        /// variable, and each reports just the Serial Port service. A port that is not an integer
        /// makes int.Parse throw.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            var setting = Environment.GetEnvironmentVariable(DevicesVariable) ?? string.Empty;
            return setting.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(device => device.Split('=', 2))
                .Where(parts => parts.Length == 2 && parts[1].LastIndexOf(':') > 0)
                .Select(parts =>
                {
                    var separator = parts[1].LastIndexOf(':');
                    return new BluetoothDeviceInfo
                    {
                        DeviceName = parts[0],
                        DeviceAddress = new BluetoothAddress(parts[1].Substring(0, separator),
                            int.Parse(parts[1].Substring(separator + 1))),
                        InstalledServices = new[] { SerialPortService }
                    };
                })
                .ToArray();
        }

        /// <summary>
        /// The service argument is ignored: a TCP socket is opened to the host and port, whereas
        /// the library connects over Bluetooth RFCOMM to that service.
        /// </summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            Close();
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(address.Host, address.Port);
            }
            catch
            {
                socket.Dispose();
                throw;
            }

            Client = socket;
        }

        public void Close()
        {
            Client?.Close();
            Client = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
