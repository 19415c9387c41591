/*
 * Declares an internal contract for a link to a dummy that raises parsed DummyParams messages and
 * integer connection-state changes, sends raw command bytes and can be closed.
 */
using System;

using Reanimator.Welrevex.Domain.Models.FromDummy;

namespace Reanimator.Welrevex.Core.Abstractions
{
    internal interface IDataProvider
    {
        event Action<DummyParams> OnIncomingMessageReceived;

        void SetDummyConfigurationParams();

        bool IsPortAvailable { get; set; }

        void SendCommand(byte[] message);

        void Close();

        event Action<int> ConnectionStateChanged;
    }
}
