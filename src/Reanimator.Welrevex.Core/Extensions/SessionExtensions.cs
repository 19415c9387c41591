/*
 * Summarises a recorded session into a SessionReport: counts, averages, and the share of
 * compressions and ventilations that fall inside the configured quality limits for the session's
 * age category. Each kind of record is only evaluated when it has at least one entry. A kind with
 * no records leaves its report fields at zero, and no division by zero occurs.
 */
using System.Linq;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Core.Models;

namespace Reanimator.Welrevex.Core.Extensions
{
    public static class SessionExtensions
    {
        /// <summary>
        /// Captured from Default when the class is first used. The ventilation limits below read
        /// this field, while the compression limits read Default directly on each call.
        /// </summary>
        public static ReanimationQualityParamsConfiguration config = ReanimationQualityParamsConfiguration.Default;
        
        public static SessionReport CreateReport(this Session session)
        {
            var result = new SessionReport
            {
                CompressionCount = session.Compressions.Count,
                VentilationCount = session.Ventilations.Count
            };

            if (result.CompressionCount != 0)
            {
                var handsTrueCount = session.Compressions.Where(b => b.IsHandsTrue).ToList().Count;

                // Percentage of compressions with correct hand position; for example, 8 of 10
                // gives 80.
                result.HandsPercent = handsTrueCount / (double)session.Compressions.Count * 100;
                result.AverageCompressionFrequency = 
                    session.Compressions.Sum(b => b.CompressionFrequency) / session.Compressions.Count;
                result.AverageCompressionForce = 
                    session.Compressions.Sum(b => b.CompressionForce) / session.Compressions.Count;
                
                // Here an age category of 1 selects the teenager depth limits, and any other value
                // selects the adult ones.
                var minCompressionDepth = session.AgeCathegory == 1
                    ? ReanimationQualityParamsConfiguration.Default.MinTeenagerCompressionDepth
                    : ReanimationQualityParamsConfiguration.Default.MinAdultCompressionDepth;
                var maxCompressionDepth = session.AgeCathegory == 1
                    ? ReanimationQualityParamsConfiguration.Default.MaxTeenagerCompressionDepth
                    : ReanimationQualityParamsConfiguration.Default.MaxAdultCompressionDepth;
                
                // A compression counts as efficient only with correct hands and a force inside the
                // inclusive depth bounds.
                var efficientCount = session.Compressions.Where(b => b.IsHandsTrue &&
                                                                     b.CompressionForce >= minCompressionDepth &&
                                                                     b.CompressionForce <= maxCompressionDepth).ToList().Count;

                // For example, 7 efficient out of 10 compressions gives 70.
                result.CompressionEfficiency = (efficientCount * 100) / (double)session.Compressions.Count;
            }
            
            if (result.VentilationCount != 0)
            {
                result.AverageVentilationValue = session.Ventilations.Count > 0
                    ? session.Ventilations.Sum(b => b.VentilationValue) / session.Ventilations.Count
                    : 0;

                result.AverageVentilationSpeed = session.Ventilations.Count > 0
                    ? session.Ventilations.Sum(b => b.VentilationSpeed) / session.Ventilations.Count
                    : 0;

                // Here 0 selects the adult volume limits, and any other value selects the teenager
                // ones. The speed limits are the same for both categories, and all bounds are
                // inclusive.
                var efficientCount = session.Ventilations.Count > 0
                    ? session.Ventilations.Where(b =>
                        (b.VentilationValue >= (session.AgeCathegory == 0
                            ? config.MinAdultVentilationVolume
                            : config.MinTeenagerVentilationVolume)) &&
                        (b.VentilationValue <= (session.AgeCathegory == 0
                            ? config.MaxAdultVentilationVolume
                            : config.MaxTeenagerVentilationVolume)) &&
                        (b.VentilationSpeed >= config.MinVentilationSpeed) &&
                        (b.VentilationSpeed <= config.MaxVentilationSpeed)).ToList().Count : 0;


                // For example, 3 efficient out of 4 ventilations gives 75.
                result.VentilationEfficiency = session.Ventilations.Count > 0
                    ? (double)(efficientCount * 100) / session.Ventilations.Count
                    : 0;
            }

            return result;
        }
    }
}
