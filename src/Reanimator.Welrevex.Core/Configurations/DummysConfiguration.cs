/*
 * Holds the settings for two clients and a flag for whether the second one is present. Default
 * loads them once, as a process-wide instance, from a JSON file whose keys are the Russian labels
 * in the JsonProperty attributes. Save writes the object back and then calls
 * ConfigurationChangedAction. The lookups check the first client before the second.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Reanimator.Welrevex.Domain.Models;

namespace Reanimator.Welrevex.Core.Configurations
{
    public class DummysConfiguration
    {
        private const string ConfigName = "Configs/DummysConfiguration.conf";

        private static readonly object SyncObj = new object();

        private static DummysConfiguration instance;

        /// <summary>
        /// Kept out of the JSON, and invoked only after Save, so changes made without Save notify
        /// no one.
        /// </summary>
        [JsonIgnore]
        public Action ConfigurationChangedAction;

        [JsonProperty("Клиент 1")]
        public DummyConfiguration FirstClient { get; set; } = new DummyConfiguration("COM3", 1, "Мужской");

        [JsonProperty("Клиент 2")]
        public DummyConfiguration SecondClient { get; set; } = new DummyConfiguration("COM10", 2, "Женский");

        [JsonProperty("Наличие второго клиента (true - да, false - нет)")]
        public bool IsHaveSecondClient { get; set; }

        public static DummysConfiguration Default
        {
            get
            {
                if (instance != null)
                    return instance;
                lock (SyncObj)
                {
                    // The path is relative, so the folder and the file are resolved against the
                    // current working directory.
                    if (!Directory.Exists("Configs"))
                        Directory.CreateDirectory("Configs");

                    if (File.Exists(ConfigName))
                    {
                        // Keys missing from the file keep the values from the property
                        // initializers, because those run before deserialization sets the
                        // properties that are present.
                        instance =
                            JsonConvert.DeserializeObject<DummysConfiguration>(
                                File.ReadAllText(ConfigName));
                        return instance;
                    }
                    else
                    {
                        instance = new DummysConfiguration();
                        instance.Save();
                        return instance;
                    }
                }
            }
        }

        public void Save()
        {
            File.WriteAllText(ConfigName, JsonConvert.SerializeObject(this, Formatting.Indented));
            ConfigurationChangedAction?.Invoke();
        }

        public string GetComById(int id)
        {
            if (FirstClient.Id.Equals(id))
            {
                return FirstClient.Com;
            }

            // If both clients share an id, the first one wins. With the defaults, id 2 gives
            // "COM10" and id 3 gives an empty string, where GetClientById gives null.
            return SecondClient.Id.Equals(id) ? SecondClient.Com : string.Empty;
        }

        public DummyConfiguration GetClientById(int id)
        {
            if (FirstClient.Id.Equals(id))
            {
                return FirstClient;
            }

            return SecondClient.Id.Equals(id) ? SecondClient : null;
        }
    }
}
