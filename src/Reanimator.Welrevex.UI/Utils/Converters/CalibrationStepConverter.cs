/*
 * Maps a calibration step to the caption shown in the UI, so each value displays the message for
 * the step that comes next rather than its own name. For example, Start shows the Step1 text and
 * Step2 shows the Success text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Reanimator.Welrevex.UI.ViewModel;
using static Reanimator.Welrevex.UI.ViewModel.SettingsViewModel;

namespace Reanimator.Welrevex.UI.Utils.Converters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class CalibrationStepConverter : IValueConverter
    {
        public object Convert(object          value,
                              Type            targetType,
                              object          parameter,
                              CultureInfo     culture)
        {
            // Anything that is not an ECalibrateStep, including null, falls through to the
            // Calibration caption below, as does any step value without a case.
            if (value is ECalibrateStep step)
            {
                switch (step)
                {
                    case ECalibrateStep.Stop:
                        return MessagesStorage.Calibration;

                    case ECalibrateStep.Start:
                        return MessagesStorage.Step1;

                    case ECalibrateStep.Step1:
                        return MessagesStorage.Step2;

                    case ECalibrateStep.Step2:
                        return MessagesStorage.Success;
                }
            }

            return MessagesStorage.Calibration;
        }

        public object ConvertBack(object          value,
                                  Type            targetType,
                                  object          parameter,
                                  CultureInfo     culture)
        {
            return value;
        }
    }
}
