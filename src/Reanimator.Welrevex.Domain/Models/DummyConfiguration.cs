/*
 * Stores how to reach one dummy and which dummy it is; Newtonsoft.Json writes each property under
 * its Russian key.
 */
using Newtonsoft.Json;
using Reanimator.Welrevex.Domain.Enums;
using System;

namespace Reanimator.Welrevex.Domain.Models
{
    public class DummyConfiguration  //Конфигурационный файл, где хранится вся информация о манекене
    {
        [JsonProperty("Тип подключения")]
        public EConnectionType ConnectionType { get; set; }

        [JsonProperty("COM - порт")]
        public String Com { get; set; } //COM - порт

        [JsonProperty("Bluetooth устройство")]
        public BluetoothDevice BluetoothDevice { get; set; }

        [JsonProperty("ID")]
        public int Id { get; set; }

        [JsonProperty("Имя")]
        public string Name { get; set; }

        [JsonProperty("Возрастная категория: 0 - взрослый, 1 - подросток")]
        public EAgeCathegory AgeCathegory { get; set; }

        /// <summary>
        /// Builds a COM-port setup: the connection type is fixed to Comport and the age to Adult,
        /// and BluetoothDevice is left null, so using Bluetooth needs both properties set
        /// afterwards.
        /// </summary>
        public DummyConfiguration(String com, int id, string name)
        {
            ConnectionType = EConnectionType.Comport;
            Com = com;
            Id = id;
            Name = name;
            AgeCathegory = EAgeCathegory.Adult;
        }
    }
}
