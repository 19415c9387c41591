/*
 * Holds minimum and maximum thresholds for compression depth and frequency and for ventilation
 * speed and volume, with separate depth and volume limits for adults and teenagers, plus one
 * chest-rise ceiling. As with DummysConfiguration, Default loads one process-wide instance from a
 * JSON file under the relative Configs folder. If the file is absent, Default writes it with the
 * built-in values. Save only rewrites the file and notifies no one.
 */
using System.IO;
using Newtonsoft.Json;
using Reanimator.Welrevex.Domain.Models;

namespace Reanimator.Welrevex.Core.Configurations
{
    public class ReanimationQualityParamsConfiguration
    {
        private const string ConfigName = "Configs/ReanimationQualityParamsConfiguration.conf";

        private static readonly object SyncObj = new object();

        private static ReanimationQualityParamsConfiguration instance;

        /// <summary>
        /// Each value is taken from the file as written. Nothing here checks that a minimum stays
        /// below its maximum, so a file with a minimum of 6 and a maximum of 5 loads as is.
        /// </summary>
        [JsonProperty("Минимальный порог глубины компрессии для взрослого")]
        public double MinAdultCompressionDepth { get; set; } = 4.5;

        [JsonProperty("Максимальный порог глубины компрессии для взрослого")]
        public double MaxAdultCompressionDepth { get; set; } = 5.5;

        [JsonProperty("Минимальный порог глубины компрессии для подростка")]
        public double MinTeenagerCompressionDepth { get; set; } = 4.0;

        [JsonProperty("Максимальный порог глубины компрессии для подростка")]
        public double MaxTeenagerCompressionDepth { get; set; } = 5.0;

        [JsonProperty("Минимальный порог частота компрессий")]
        public double MinCompressionFrequency { get; set; } = 100;

        [JsonProperty("Максимальный порог частоты компрессий")]
        public double MaxCompressionFrequency { get; set; } = 120;

        [JsonProperty("Минимальный порог скорости вдоха")]
        public double MinVentilationSpeed { get; set; } = 1.0;

        [JsonProperty("Максимальный порог скорости вдоха")]
        public double MaxVentilationSpeed { get; set; } = 1.5;

        [JsonProperty("Минимальный порог объем вдоха для подростка")]
        public double MinTeenagerVentilationVolume { get; set; } = 300;

        [JsonProperty("Максимальный порог объем вдоха для подростка")]
        public double MaxTeenagerVentilationVolume { get; set; } = 500;

        [JsonProperty("Минимальный порог объем вдоха для взрослого")]
        public double MinAdultVentilationVolume { get; set; } = 400;

        [JsonProperty("Максимальный порог объем вдоха для взрослого")]
        public double MaxAdultVentilationVolume { get; set; } = 700;

        /// <summary>
        /// Its key gives this value in millimetres. It is a single ceiling with no paired minimum.
        /// </summary>
        [JsonProperty("Максимальное значение подъема грудной клетки манекена (мм)")]
        public double MaxHardwareVentilationValue { get; set; } = 30;

        public static ReanimationQualityParamsConfiguration Default
        {
            get
            {
                // After the first load, calls return the cached object, so edits made to the file
                // while the program runs are not picked up.
                if (instance != null)
                    return instance;
                lock (SyncObj)
                {
                    if (!Directory.Exists("Configs"))
                        Directory.CreateDirectory("Configs");

                    if (File.Exists(ConfigName))
                    {
                        instance =
                            JsonConvert.DeserializeObject<ReanimationQualityParamsConfiguration>(
                                File.ReadAllText(ConfigName));
                        return instance;
                    }
                    else
                    {
                        instance = new ReanimationQualityParamsConfiguration();
                        instance.Save();
                        return instance;
                    }
                }
            }
        }

        /// <summary>
        /// Property changes made in memory are seen at once by every holder of Default. Save is
        /// needed only to keep them in the file.
        /// </summary>
        public void Save()
        {
            File.WriteAllText(ConfigName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
