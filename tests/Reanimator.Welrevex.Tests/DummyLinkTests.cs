/*
 * Runs SessionService and BlueToothAdapter against a local TCP listener that plays the dummy.
 * ListenAsDummy maps a device name to the listener's port through an environment variable, Accept
 * waits for the code under test to connect, and Read collects an exact number of bytes. The tests
 * check the bytes sent to the dummy, the frames parsed from it, and that the connection closes on
 * stop or dispose. Test parallelization is off for the assembly because these tests change the
 * process environment, the default configuration's first client and the thread pool minimum.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using InTheHand.Net.Sockets;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Core.DataProvider.Adapters;
using Reanimator.Welrevex.Core.Services;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models;
using Reanimator.Welrevex.Domain.Models.FromDummy;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reanimator.Welrevex.Tests
{
    public class DummyLinkTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private static TcpListener ListenAsDummy(string deviceName)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint
            // below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Environment.SetEnvironmentVariable(BluetoothClient.DevicesVariable,
                $"{deviceName}=127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
            return listener;
        }

        private static TcpClient Accept(TcpListener listener)
        {
            var accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(Wait), "манекен не дождался подключения");
            return accept.Result;
        }

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than asked, so this loops until count bytes
        /// have arrived. A zero return means the peer closed, and the test fails.
        /// </summary>
        private static byte[] Read(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                Assert.True(n > 0, "соединение закрыто");
                read += n;
            }
            return buffer;
        }

        [Fact]
        public void BluetoothDummyGetsConfigurationAndSendsState()
        {
            using var listener = ListenAsDummy("Манекен-1");
            // Sets the default configuration's first client to id 3, Bluetooth, the device name
            // the listener answers to, and the adult age category.
            var client = DummysConfiguration.Default.FirstClient;
            client.Id = 3;
            client.ConnectionType = EConnectionType.Bluetooth;
            client.BluetoothDevice = new BluetoothDevice { Name = "Манекен-1" };
            client.AgeCathegory = EAgeCathegory.Adult;

            var received = new BlockingCollection<DummyParams>();
            var connected = new BlockingCollection<(int, bool)>();
            var service = new SessionService(new LoggerConfiguration().CreateLogger());
            service.ConnectionStateChanged += (id, state) => connected.Add((id, state));
            service.CreateSession(3, received.Add);

            using var dummy = Accept(listener);
            var stream = dummy.GetStream();
            stream.ReadTimeout = (int)Wait.TotalMilliseconds;

            // конфигурация: 0xB0 | id, взрослый, пороги глубины (см * 10) и объема (мл / 10), контрольная сумма
            Assert.Equal(new byte[] { 0xB3, 0xAA, 45, 55, 40, 70, 47 }, Read(stream, 7));
            // The configuration frame's checksum is the low byte of its sum: 179+170+45+55+40+70 =
            // 559, which wraps to 47. A command with code 11 and checksum 177+11 = 188 follows
            // before the connection is reported as (3, true).
            Assert.Equal(new byte[] { 177, 11, 188 }, Read(stream, 3));
            Assert.True(connected.TryTake(out var state, Wait));
            Assert.Equal((3, true), state);

            // посторонние байты перед кадром, конец кадра приходит позже
            // (цикл приема ждет Task.Delay на пуле потоков: без запаса потоков круг длится около секунды)
            ThreadPool.SetMinThreads(8, 8);
            // The two zero bytes must be skipped until 0xA3 (high nibble 0xA, id 3). The
            // eight-byte frame 0xA3, 0x02, 0x00, 50, 60, 12, 110, 0 is split over two writes 300
            // ms apart, so the receiver has to keep the partial frame until the rest arrives.
            stream.Write(new byte[] { 0x00, 0x00, 0xA3, 0x02, 0x00, 50, 60, 12 });
            Thread.Sleep(300);
            stream.Write(new byte[] { 110, 0 });
            Assert.True(received.TryTake(out var dummyParams, Wait));
            // The second byte gives task 2, and the fourth to seventh bytes give depth 50, volume
            // 60, speed 12 and frequency 110.
            Assert.Equal(3, dummyParams.Id);
            Assert.Equal(2, dummyParams.TaskNumber);
            Assert.Equal(50, dummyParams.DummyState.CompressionDepth);
            Assert.Equal(110, dummyParams.DummyState.CompressionFrequency);
            Assert.Equal(60, dummyParams.DummyState.VentilationVolume);
            Assert.Equal(12, dummyParams.DummyState.VentilationSpeed);

            service.ExchangeData(3, EDummyAction.Enter, 3);
            // Enter with task 3 goes out as 177, 4, 3 and the checksum 177+4+3 = 184.
            Assert.Equal(new byte[] { 177, 4, 3, 184 }, Read(stream, 4));

            service.StopSession(3);
            Assert.False(service.HasSession(3));
            // A zero-byte read shows that stopping the session closed the connection from the
            // service side.
            Assert.Equal(0, stream.Read(new byte[1], 0, 1));
        }

        [Fact]
        public void BluetoothAdapterDisposesBeforeStartAndWhileReceiving()
        {
            // Disposing an adapter that was never started must not throw.
            new BlueToothAdapter("Манекен-2").Dispose();

            using var listener = ListenAsDummy("Манекен-2");
            var adapter = new BlueToothAdapter("Манекен-2");
            adapter.Start();
            using var dummy = Accept(listener);

            adapter.Dispose();
            dummy.GetStream().ReadTimeout = (int)Wait.TotalMilliseconds;
            // Disposing while the receive loop runs closes the socket, so the dummy's read returns
            // 0 instead of timing out.
            Assert.Equal(0, dummy.GetStream().Read(new byte[1], 0, 1));
        }

        [Fact]
        public void CheckIdFromBlueToothCallsBackWithDummyId()
        {
            using var listener = ListenAsDummy("Основание");
            var received = new BlockingCollection<DummyParams>();
            var service = new SessionService(new LoggerConfiguration().CreateLogger());

            // Connects to the named device and passes back the id taken from the low nibble of the
            // first byte received, so 0xA2 gives 2.
            service.CheckIdFromBlueTooth("Основание", received.Add);
            using var dummy = Accept(listener);
            dummy.GetStream().Write(new byte[] { 0xA2, 0x00, 0x00, 0, 0, 0, 0, 0 });

            Assert.True(received.TryTake(out var dummyParams, Wait));
            Assert.Equal(2, dummyParams.Id);
        }

        [Fact]
        public void AbsentComPortLeavesDummyNotConnected()
        {
            var client = DummysConfiguration.Default.FirstClient;
            client.Id = 1;
            client.ConnectionType = EConnectionType.Comport;
            // The port path does not exist, so opening it fails.
            client.Com = "/dev/welrevex-absent";
            var connected = false;
            var service = new SessionService(new LoggerConfiguration().CreateLogger());
            // The |= keeps connected true once any true state has been reported.
            service.ConnectionStateChanged += (_, state) => connected |= state;

            Action configure = null;
            // This overload hands back a configure action through ref. Calling it, sending a
            // command and stopping must all complete without an exception, and no connected state
            // may ever be reported.
            service.CreateSession(1, _ => { }, ref configure);
            configure();
            service.ExchangeData(1, EDummyAction.Reset, 0);
            service.StopSession(1);

            Assert.False(connected);
        }
    }
}
