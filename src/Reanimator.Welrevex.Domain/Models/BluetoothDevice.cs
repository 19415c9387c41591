/*
 * Bluetooth device record of plain strings; its JSON keys include trailing colons that stored data
 * must match.
 */
using Newtonsoft.Json;
using System;

namespace Reanimator.Welrevex.Domain.Models
{
    public class BluetoothDevice
    {
        [JsonProperty("Guid:")] 
        public string Guid { get; set; }

        [JsonProperty("Имя:")]
        public string Name { get; set; }

        [JsonProperty("Состояние:")]
        public string State { get; set; }
    }
}
