/*
 * Keeps four on-screen quality gauges for a resuscitation session: ventilation volume and speed,
 * and compression depth and frequency. Init must run first, because it builds the gauges with norm
 * ranges chosen by the client's age category, and Enable, Disable and the update methods
 * dereference them. Each UpdateCompression or UpdateVentilation call converts the raw reading,
 * appends a timestamped record and sets the gauge value and the percentage of correct records so
 * far. Reset clears only the records and leaves gauge values as they are.
 */
using System.Collections.Generic;
using System.Linq;
using Reanimator.Welrevex.Common.Entity.SessionModels;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.UI.Model;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{

    [View(typeof(View.Practice.ReanimationQualityParamsView))]
    class ReanimationQualityParamsViewModel : ObservableFragment
    {
        [Observable]
        public ReanimationQualityParamModel VentilationVolumeParam { get; set; }

        [Observable]
        public ReanimationQualityParamModel VentilationSpeedParam { get; set; }

        [Observable]
        public ReanimationQualityParamModel CompressionDepthParam { get; set; }

        [Observable]
        public ReanimationQualityParamModel CompressionFrequencyParam { get; set; }

        /// <summary>
        /// These hold every recorded compression and ventilation since the last Reset and are the
        /// basis of the efficiency percentages.
        /// </summary>
        public List<Compression> Compressions;
        public List<Ventilation> Ventilations;

        private EAgeCathegory ageCathegory;

        public ReanimationQualityParamsViewModel()
        {
            Compressions = new List<Compression>();
            Ventilations = new List<Ventilation>();
        }

        public void Enable()
        {
            VentilationVolumeParam.IsEnabled = true;
            VentilationSpeedParam.IsEnabled = true;
            CompressionDepthParam.IsEnabled = true;
            CompressionFrequencyParam.IsEnabled = true;
        }

        /// <summary>
        /// Each value is zeroed before disabling, so a disabled gauge does not keep showing the
        /// last reading; efficiency values are left as they were.
        /// </summary>
        public void Disable()
        {
            VentilationVolumeParam.Value = 0;
            VentilationVolumeParam.IsEnabled = false;

            VentilationSpeedParam.Value = 0;
            VentilationSpeedParam.IsEnabled = false;


            CompressionDepthParam.Value = 0;
            CompressionDepthParam.IsEnabled = false;

            CompressionFrequencyParam.Value = 0;
            CompressionFrequencyParam.IsEnabled = false;
        }

        public void Reset()
        {
            Compressions.Clear();
            Ventilations.Clear();
        }

        public void Init(int id)
        {
            // The age category picks the norm ranges below. Ventilation volume uses adult norms
            // only for Adult and teenager norms otherwise, while compression depth uses teenager
            // norms only for Teenager and adult norms otherwise.
            ageCathegory = DummysConfiguration.Default.GetClientById(id).AgeCathegory;


            // MinValue and MaxValue set the gauge scale, separate from the MinNormaValue to
            // MaxNormaValue band taken from configuration.
            VentilationVolumeParam = new ReanimationQualityParamModel()
            {
                Name = "Объем вдоха", MinNormaValue = ageCathegory == EAgeCathegory.Adult ? ReanimationQualityParamsConfiguration.Default.MinAdultVentilationVolume : ReanimationQualityParamsConfiguration.Default.MinTeenagerVentilationVolume,
                MaxNormaValue = ageCathegory == EAgeCathegory.Adult ? ReanimationQualityParamsConfiguration.Default.MaxAdultVentilationVolume : ReanimationQualityParamsConfiguration.Default.MaxTeenagerVentilationVolume, MinValue = 0, MaxValue = 800, HasEfficiency = true, ValueUnits = "мл"
            };

            VentilationSpeedParam = new ReanimationQualityParamModel()
            {
                Name = "Скорость вдоха", MinNormaValue = ReanimationQualityParamsConfiguration.Default.MinVentilationSpeed, MaxNormaValue = ReanimationQualityParamsConfiguration.Default.MaxVentilationSpeed,
                MinValue = 0, MaxValue = 3, HasEfficiency = true, ValueUnits = "сек"
            };

            CompressionDepthParam = new ReanimationQualityParamModel()
            {
                Name = "Глубина компрессии", MinNormaValue = ageCathegory == EAgeCathegory.Teenager ? ReanimationQualityParamsConfiguration.Default.MinTeenagerCompressionDepth : ReanimationQualityParamsConfiguration.Default.MinAdultCompressionDepth,
                MaxNormaValue = ageCathegory == EAgeCathegory.Teenager ? ReanimationQualityParamsConfiguration.Default.MaxTeenagerCompressionDepth : ReanimationQualityParamsConfiguration.Default.MaxAdultCompressionDepth,
                HasEfficiency = true, MinValue = 0, MaxValue = 7, ValueUnits = "см"
            };

            // Frequency has no HasEfficiency flag, and the update methods never set an efficiency
            // for it.
            CompressionFrequencyParam = new ReanimationQualityParamModel()
            {
                Name = "Частота компрессий", MinNormaValue = ReanimationQualityParamsConfiguration.Default.MinCompressionFrequency, MaxNormaValue = ReanimationQualityParamsConfiguration.Default.MaxCompressionFrequency,
                MinValue = 0, MaxValue = 120, ValueUnits = "к/мин"
            };
        }

        public void UpdateCompression(bool isCorrect, double depth, int frequency, bool isHandsTrue)
        {
            // Example: a reading of 55 becomes 5.5 and is checked against the compression depth
            // norms.
            depth /= 10; //в миллиметрах, переводим в сантиметры

            Compressions.Add(new Compression { IsCorrect = isCorrect, CompressionForce = depth, CompressionFrequency = frequency, IsHandsTrue = isHandsTrue, DateTime = System.DateTime.Now});
            // Casting to double keeps the fraction, so 1 correct out of 3 gives 33.33 rather than
            // 33. The divisor is at least one because a record was just added.
            var efficiency = (double)Compressions.Count(x => x.IsCorrect) * 100 / Compressions.Count;

            // The compression gauges are updated whether or not they are enabled, unlike the
            // ventilation gauges below.
            CompressionDepthParam.Value = depth; 
            CompressionDepthParam.EfficiencyValue = efficiency;
            CompressionFrequencyParam.Value = frequency;
        }

        public void UpdateVentilation(bool isCorrect, double volume, double speed)
        {
            volume *= 10; //в литрах, переводим в миллилитры
            // Example: 50 packets times 0.02 gives 1.0 second; a volume reading of 45 becomes 450
            // and is stored truncated to an int.
            speed *= 0.02; //переводим из пакетов в секунды

            Ventilations.Add(new Ventilation { IsCorrect = isCorrect, VentilationValue = (int)volume, VentilationSpeed = speed, DateTime = System.DateTime.Now});
            // Both percentages count the same IsCorrect flag over the same list, so volume and
            // speed always show equal efficiency.
            var ventilationVolumeEfficiency = (double)Ventilations.Count(x => x.IsCorrect) * 100 / Ventilations.Count;
            var ventilationSpeedEfficiency = (double)Ventilations.Count(x => x.IsCorrect) * 100 / Ventilations.Count;

            // The record is stored even when a gauge is disabled; only the displayed value and
            // efficiency are skipped.
            if (VentilationVolumeParam.IsEnabled)
            {
                VentilationVolumeParam.Value = volume;
                VentilationVolumeParam.EfficiencyValue = ventilationVolumeEfficiency;
            }

            if (VentilationSpeedParam.IsEnabled)
            {
                VentilationSpeedParam.Value = speed;
                VentilationSpeedParam.EfficiencyValue = ventilationSpeedEfficiency;
            }
        }

        public void UpdateAgeCathegory(EAgeCathegory newAgeCategory)
        {
            ageCathegory = newAgeCategory;

            // Init creates all four gauges together, so checking one for null tells whether Init
            // has run. Before that, only the stored category changes, and Init then overwrites it
            // from configuration.
            if (VentilationVolumeParam != null)
            {
                VentilationVolumeParam.MinNormaValue = ageCathegory == EAgeCathegory.Adult ? ReanimationQualityParamsConfiguration.Default.MinAdultVentilationVolume : ReanimationQualityParamsConfiguration.Default.MinTeenagerVentilationVolume;
                VentilationVolumeParam.MaxNormaValue = ageCathegory == EAgeCathegory.Adult ? ReanimationQualityParamsConfiguration.Default.MaxAdultVentilationVolume : ReanimationQualityParamsConfiguration.Default.MaxTeenagerVentilationVolume;

                CompressionDepthParam.MinNormaValue = ageCathegory == EAgeCathegory.Teenager ? ReanimationQualityParamsConfiguration.Default.MinTeenagerCompressionDepth : ReanimationQualityParamsConfiguration.Default.MinAdultCompressionDepth;
                CompressionDepthParam.MaxNormaValue = ageCathegory == EAgeCathegory.Teenager ? ReanimationQualityParamsConfiguration.Default.MaxTeenagerCompressionDepth : ReanimationQualityParamsConfiguration.Default.MaxAdultCompressionDepth;
            }
        }
    }
}
