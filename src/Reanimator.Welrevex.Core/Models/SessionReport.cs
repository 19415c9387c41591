/*
 * Plain result of CreateReport: counts, averages and percentages for the compressions and
 * ventilations of one session. Percentages run from 0 to 100, and the fields of a kind with no
 * records stay zero.
 */
namespace Reanimator.Welrevex.Core.Models
{
    public class SessionReport
    {
        public double HandsPercent { get; set; }
        
        public int AverageCompressionFrequency { get; set; }
        
        public double AverageCompressionForce { get; set; }
        
        public int CompressionCount { get; set; }
        
        public double CompressionEfficiency { get; set; }

        public double AverageVentilationValue { get; set; }
        
        public double AverageVentilationSpeed { get; set; }
        
        public int VentilationCount { get; set; }
        
        public double VentilationEfficiency { get; set; }
    }
}
