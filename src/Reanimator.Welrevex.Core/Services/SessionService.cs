/*
 * Keeps one DataProvider per dummy id, together with the callback that receives its parsed
 * messages. It forwards provider connection changes as (id, available) events. Sessions are built
 * from the dummy configuration, which chooses between a COM port and a Bluetooth adapter, and are
 * torn down with StopSession. Key 0 of the provider map is used by the id-check methods for a
 * temporary provider that closes itself after its first parsed message.
 */
using System;
using System.Collections.Generic;
using Reanimator.Welrevex.Core.Abstractions;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Core.DataProvider;
using Reanimator.Welrevex.Core.DataProvider.Adapters;
using Reanimator.Welrevex.Core.DataProvider.Commands;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models.FromDummy;
using Serilog;

namespace Reanimator.Welrevex.Core.Services
{
    public class SessionService : ISessionService
    {
        private readonly ILogger logger;
        
        /// <summary>
        /// Both maps are keyed by dummy id: sessions holds the callbacks and providers holds the
        /// live connections. Key 0 in providers may hold the id-check provider.
        /// </summary>
        private readonly Dictionary<int, Action<DummyParams>> sessions = 
            new Dictionary<int, Action<DummyParams>>();
        private readonly Dictionary<int, IDataProvider> providers = new Dictionary<int, IDataProvider>();

        public SessionService(ILogger logger)
        {
            this.logger = logger;
        }
        
        public bool HasSession(int id)
        {
            return sessions.ContainsKey(id);
        }

        /// <summary>
        /// Does nothing when the configured port or device name is empty or the id already has an
        /// entry. The id is expected to exist in the configuration, since its ConnectionType is
        /// read without a null check. On success, configureAction receives
        /// SetDummyConfigurationParams so the caller can resend the limits later.
        /// </summary>
        public void CreateSession(int id, Action<DummyParams> callbackMethod, ref Action configureAction)
        {
            var dummyParams = DummysConfiguration.Default.GetClientById(id);
            
            IAdapter adapter = null;
            if (dummyParams.ConnectionType == EConnectionType.Comport)
            {
                var comPortName = DummysConfiguration.Default.GetComById(id);
                if (comPortName.Equals(string.Empty) ||  sessions.ContainsKey(id) || providers.ContainsKey(id)) 
                    return;
                
                adapter = new ComPortAdapter(comPortName);
            }
            else
            {
                var deviceName = DummysConfiguration.Default.GetClientById(id).BluetoothDevice.Name;
                if (deviceName.Equals(string.Empty) || sessions.ContainsKey(id) || providers.ContainsKey(id)) 
                    return;
                
                adapter = new BlueToothAdapter(deviceName);
            }

            sessions.Add(id, callbackMethod);

            var provider = new DataProvider.DataProvider(adapter, logger, id);
            provider.OnIncomingMessageReceived += callbackMethod;
            provider.ConnectionStateChanged += OnConnectionStateChanged;
            configureAction = provider.SetDummyConfigurationParams;
            providers.Add(id, provider);
        }
        
        /// <summary>
        /// Same as the overload above, but without handing back the configure action.
        /// </summary>
        public void CreateSession(int id, Action<DummyParams> callbackMethod)
        {
            var dummyParams = DummysConfiguration.Default.GetClientById(id);

            IAdapter adapter = null;
            if (dummyParams.ConnectionType == EConnectionType.Comport)
            {
                var comPortName = DummysConfiguration.Default.GetComById(id);
                if (comPortName.Equals(string.Empty) ||  sessions.ContainsKey(id) || providers.ContainsKey(id))
                    return;
                
                adapter = new ComPortAdapter(comPortName);
            }
            else
            {
                var deviceName = DummysConfiguration.Default.GetClientById(id).BluetoothDevice.Name;
                if (deviceName.Equals(string.Empty) || sessions.ContainsKey(id) || providers.ContainsKey(id)) 
                    return;
                
                adapter = new BlueToothAdapter(deviceName);
            }

            sessions.Add(id, callbackMethod);

            var provider = new DataProvider.DataProvider(adapter, logger, id);
            provider.OnIncomingMessageReceived += callbackMethod;
            provider.ConnectionStateChanged += OnConnectionStateChanged;
            providers.Add(id, provider);
        }

        /// <summary>
        /// Removes whatever entries exist and ignores missing ones. The provider is closed before
        /// its connection handler is detached.
        /// </summary>
        public void StopSession(int id)
        {
            if (sessions.ContainsKey(id))
                sessions.Remove(id);

            if (!providers.ContainsKey(id)) 
                return;
            
            providers[id].Close();
            providers[id].ConnectionStateChanged -= OnConnectionStateChanged;
            providers.Remove(id);
        }

        private void OnConnectionStateChanged(int dummyId)
        {
            // Reads the provider's current IsPortAvailable, because DataProvider passes only the
            // id.
            if (providers.ContainsKey(dummyId))
                ConnectionStateChanged?.Invoke(dummyId, providers[dummyId].IsPortAvailable);
        }
        
        public event Action<int, bool> ConnectionStateChanged;

        /// <summary>
        /// Ids without a provider are ignored. The command bytes come from CommandCreator, with the
        /// id cast to a byte.
        /// </summary>
        public void ExchangeData(int id, EDummyAction action, int param)
        {
            if (providers.ContainsKey(id))
                providers[id].SendCommand(CommandCreator.Create((byte)id, action, param));
        }
        
        /// <summary>
        /// Replaces any provider under key 0 with a provider for dummy id 0 on the given port. On
        /// its first parsed message, that provider closes its adapter and hands the parameters to
        /// the callback. The closed provider stays in the map until StopCheckingId or the next
        /// check.
        /// </summary>
        public void CheckIdFromComport(string comPort, Action<DummyParams> callbackMethod)
        {
            if(comPort.Equals(string.Empty))
                return;
            
            if (providers.ContainsKey(0))
            {
                providers[0].Close();
                providers.Remove(0);
            }
            
            var provider = new DataProvider.DataProvider(new ComPortAdapter(comPort), logger, 0);
            provider.OnIncomingMessageReceived += @params =>
            {
                provider.Close();
                callbackMethod.Invoke(@params);
            };
            
            providers.Add(0, provider);
        }
        
        /// <summary>
        /// Bluetooth counterpart of CheckIdFromComport, with the same handling of key 0.
        /// </summary>
        public void CheckIdFromBlueTooth(string deviceName, Action<DummyParams> callbackMethod)
        {
            if(deviceName.Equals(string.Empty))
                return;
            
            if (providers.ContainsKey(0))
            {
                providers[0].Close();
                providers.Remove(0);
            }
            
            var provider = new DataProvider.DataProvider(new BlueToothAdapter(deviceName), logger, 0);
            provider.OnIncomingMessageReceived += @params =>
            {
                provider.Close();
                callbackMethod.Invoke(@params);
            };
            
            providers.Add(0, provider);
        }

        /// <summary>
        /// Closes and removes the key 0 provider if there is one.
        /// </summary>
        public void StopCheckingId()
        {
            if (providers.ContainsKey(0))
            {
                providers[0].Close();
                providers.Remove(0);
            }
        }
    }
}
