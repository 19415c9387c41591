/*
 * Connects one dummy, identified by dummyId, to an adapter. Connection events from the adapter
 * drive IsPortAvailable, and each switch to available pushes the age-dependent quality limits to
 * the dummy. Incoming frames with a valid start byte are parsed and raised as DummyParams. The
 * constructor starts the adapter, so the provider is live once built and stays so until Close
 * stops the adapter.
 */
using System;
using System.Collections.Generic;
using Reanimator.Welrevex.Core.Abstractions;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Core.DataProvider.Commands;
using Reanimator.Welrevex.Core.Extensions;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models;
using Reanimator.Welrevex.Domain.Models.FromDummy;
using Serilog;

namespace Reanimator.Welrevex.Core.DataProvider
{
    public class DataProvider : IDataProvider
    {
        private readonly IAdapter adapter;
        private readonly ILogger logger;

        private bool isPortAvailable;
        
        private readonly int dummyId;

        public bool IsPortAvailable
        {
            get => isPortAvailable;
            set
            {
                // Only real changes go further, so repeated reports of the same state neither
                // resend the configuration nor raise ConnectionStateChanged.
                if (isPortAvailable.Equals(value))
                    return;
                
                isPortAvailable = value;

                // The field is assigned before this call because SetDummyConfigurationParams only
                // sends its frame while IsPortAvailable is already true.
                if (isPortAvailable)
                    SetDummyConfigurationParams();
                
                ConnectionStateChanged?.Invoke(dummyId);
                
                logger.Information($"Connection state has been changed to {isPortAvailable}");
            }
        }

        public event Action<DummyParams> OnIncomingMessageReceived;

        public DataProvider(IAdapter adapter, ILogger logger, int dummyId)
        {
            this.adapter = adapter;
            this.logger = logger;
            this.dummyId = dummyId;
            
            // Handlers are attached before Start so that events raised by the running adapter
            // reach this provider.
            adapter.OnDataReceived += AdapterOnOnDataReceived;
            adapter.OnConnectionStateChanged += AdapterOnOnConnectionStateChanged;
            
            adapter.Start();
        }

        private void AdapterOnOnConnectionStateChanged(bool isValue)
        {
            IsPortAvailable = isValue;
        }

        public void SetDummyConfigurationParams()
        {
            // Builds a frame of header byte, age byte, compression min and max, and ventilation
            // min and max, followed by a checksum. If the id has no configured dummy, nothing is
            // sent, not even the limits request.
            var config = ReanimationQualityParamsConfiguration.Default;
            var dummyParams = DummysConfiguration.Default.GetClientById(dummyId);

            if (dummyParams == null) 
                return;
            
            var ageCathegory = dummyParams.AgeCathegory;

            // The id fills the low bits of the first byte, so dummyId 3 gives 0xB3. Depths are
            // multiplied by 10 and volumes divided by 10 to fit a byte: for example, depth 5 gives
            // 50 and volume 600 gives 60.
            var result = new List<byte>
            {
                // message header
                (byte)(0xB0 | dummyId),
                ageCathegory == EAgeCathegory.Teenager ? (byte)0x99 : (byte)0xAA,
                
                // compression positive range (map value to 255)
                (byte)((ageCathegory == EAgeCathegory.Teenager
                    ? config.MinTeenagerCompressionDepth
                    : config.MinAdultCompressionDepth) * 10),
                (byte)((ageCathegory == EAgeCathegory.Teenager
                    ? config.MaxTeenagerCompressionDepth
                    : config.MaxAdultCompressionDepth) * 10),
                
                // ventilation positive range (map value to 255)
                (byte)((ageCathegory == EAgeCathegory.Teenager
                    ? config.MinTeenagerVentilationVolume
                    : config.MinAdultVentilationVolume) / 10d),
                (byte)((ageCathegory == EAgeCathegory.Teenager
                    ? config.MaxTeenagerVentilationVolume
                    : config.MaxAdultVentilationVolume) / 10d),
            };

            // The checksum is computed over the six bytes added so far and appended as the
            // seventh.
            result.Add(result.ToArray().ComputeChecksum());
            
            if (IsPortAvailable)
            {
                adapter.Send(result.ToArray());
                
                logger.Information("__OUTPUT__ => " + BitConverter.ToString(result.ToArray()) + 
                                   ", dummy configuration setted");
            }
            
            // This runs whether or not the frame was sent, so the configuration request goes to
            // the adapter even while the port is down.
            SendLimitsRequest();
        }

        private void SendLimitsRequest()
        {
            adapter.Send(CommandCreator.Create((byte)dummyId, EDummyAction.ConfigurationRequest, 0));
        }
        
        public void SendCommand(byte[] message)
        {
            adapter.Send(message);
        }

        public void Close()
        {
            adapter.Stop();
        }

        public event Action<int> ConnectionStateChanged;
        
        private static bool parsingLocked = false;
        
        /// <summary>
        /// Expects at least one byte. Any message whose first byte does not have 0xA in its high
        /// nibble is logged and dropped before parsing, and a null parse result raises nothing.
        /// </summary>
        private void AdapterOnOnDataReceived(byte[] message)
        {
            if (message[0].GetHighNibble() != 10)
            {
                logger.Information($"Checksum or started byte is incorrect: {BitConverter.ToString(message)}");
                return;
            }

            logger.Information("_INPUT_ <= " + BitConverter.ToString(message));
            
            var parsed = CommandParser.Parse(message);
            if (parsed != null)
                OnIncomingMessageReceived?.Invoke(parsed);
        }
    }
}
