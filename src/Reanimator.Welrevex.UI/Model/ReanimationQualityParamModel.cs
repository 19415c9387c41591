/*
 * Holds one quality parameter's bounds, norm band, units and current values. IsEnabled gates
 * writes to the values, and two computed flags compare the norm and the value.
 */
using System;
using Shuriken;

namespace Reanimator.Welrevex.UI.Model
{
    public class ReanimationQualityParamModel : ObservableObject
    {
        double value;
        double efficiencyValue;

        [Observable]
        public string Name { get; set; }

        [Observable]
        public double MinValue { get; set; }

        [Observable]
        public double MaxValue { get; set; }

        [Observable]
        public double MinNormaValue { get; set; }

        [Observable]
        public double MaxNormaValue { get; set; }

        [Observable]
        public double Value
        {
            get => value;
            // While IsEnabled is false, writes are silently ignored, so enable the parameter
            // before assigning.
            set
            {
                if (IsEnabled)
                    this.value = value;
            }
        }

        [Observable]
        public double EfficiencyValue
        {
            get => efficiencyValue;
            set
            {
                if (IsEnabled)
                    efficiencyValue = value;
            }
        }

        [Observable]
        public bool IsEnabled { get; set; }

        [Observable]
        public bool HasEfficiency { get; set; }

        /// <summary>
        /// This is true when the norm bounds differ by more than 0.000001; equal bounds such as 5
        /// and 5 count as a single target value.
        /// </summary>
        [Observable]
        public bool NormaIsRange => Math.Abs(MinNormaValue - MaxNormaValue) > 0.000001;

        /// <summary>
        /// Both bounds are inclusive: with a norm of 5 to 6, a Value of 6 is in range and 6.01 is
        /// not.
        /// </summary>
        [Observable]
        public bool ValueIsInRange => Value >= MinNormaValue && Value <= MaxNormaValue;

        [Observable]
        public string ValueUnits { get; set; }
    }
}
