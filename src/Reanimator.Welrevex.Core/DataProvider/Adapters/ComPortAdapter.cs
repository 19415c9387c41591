/*
 * Reads 8-byte frames from a named serial port in a background loop and writes raw bytes to it.
 * The constructor builds the SerialPort only when the name appears in SerialPort.GetPortNames.
 * Otherwise serialPort stays null, and Start, Send and Stop leave the port alone. Start opens the
 * port and runs Receive with the token from tokenSource, and Stop cancels that token before it
 * closes the port.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reanimator.Welrevex.Core.Abstractions;

namespace Reanimator.Welrevex.Core.DataProvider.Adapters
{
    public class ComPortAdapter : IAdapter
    {
        private readonly SerialPort serialPort;
        private readonly string portName;
        private CancellationTokenSource tokenSource;

        public event Action<byte[]> OnDataReceived;
        public event Action<bool> OnConnectionStateChanged;

        public ComPortAdapter(string portName)
        {
            this.portName = portName;

            if (CheckPortName(portName))
            {
                // 115200 baud, 8 data bits, no parity and one stop bit. Reads and writes that wait
                // longer than 50 ms throw TimeoutException.
                serialPort = new SerialPort
                {
                    PortName = portName,
                    BaudRate = 115200,
                    Parity = Parity.None,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Handshake = Handshake.None,
                    ReadTimeout = 50,
                    ReadBufferSize = 10,
                    WriteBufferSize = 10,
                    WriteTimeout = 50
                };

                tokenSource = new CancellationTokenSource();
            }
            else
            {
                OnConnectionStateChanged?.Invoke(false);
            }
        }

        public void Start()
        {
            if (serialPort == null || serialPort.IsOpen)
            {
                return;
            }

            try
            {
                serialPort.Open();

                // The returned task is discarded, so exceptions that escape Receive are not
                // observed here.
                _ = Task.Factory.StartNew(async () => await Receive(), tokenSource.Token);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                OnConnectionStateChanged?.Invoke(false);
            }
        }

        public void Stop()
        {
            tokenSource?.Cancel();

            if (serialPort == null || !serialPort.IsOpen)
            {
                return;
            }

            serialPort.Close();

            OnConnectionStateChanged?.Invoke(false);
        }

        public void Send(byte[] bytes)
        {
            if (serialPort == null || !serialPort.IsOpen)
            {
                return;
            }

            try
            {
                // A write that times out is dropped without notice, while other exceptions reach
                // the caller.
                serialPort.Write(bytes, 0, bytes.Length);
            }
            catch (TimeoutException)
            {
                // ignore
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task Receive()
        {
            // The same array is reused for every frame, so a subscriber that keeps it sees it
            // overwritten by the next frame.
            var message = new byte[8];

            while (!tokenSource.Token.IsCancellationRequested)
            {
                try
                {
                    // Each cycle discards five bytes and takes the next eight as the frame.
                    // ReadExisting then drops whatever else is buffered, so frames are aligned by
                    // this fixed skip rather than by a marker byte.
                    foreach (var i in Enumerable.Range(0, 5))
                    {
                        serialPort.ReadByte();
                    }
                    message[0] = (byte) serialPort.ReadByte();
                    message[1] = (byte) serialPort.ReadByte();
                    message[2] = (byte) serialPort.ReadByte();
                    message[3] = (byte) serialPort.ReadByte();
                    message[4] = (byte) serialPort.ReadByte();
                    message[5] = (byte) serialPort.ReadByte();
                    message[6] = (byte) serialPort.ReadByte();
                    message[7] = (byte) serialPort.ReadByte();

                    serialPort.ReadExisting();

                    OnDataReceived?.Invoke(message);
                    OnConnectionStateChanged?.Invoke(true);
                }
                catch (Exception e)
                {
                    // A timeout, such as no byte within 50 ms, restarts the cycle at once and
                    // skips the delay. Any other error reports the link as down, and the loop
                    // keeps going.
                    if (e is TimeoutException)
                    {
                        continue;
                    }
                    OnConnectionStateChanged?.Invoke(false);
                }

                await Task.Delay(10, tokenSource.Token);
            }
        }

        private bool CheckPortName(string checkPortName)
        {
            return SerialPort.GetPortNames().Any(existingPortName =>
                existingPortName.Equals(checkPortName));

        }
    }
}
