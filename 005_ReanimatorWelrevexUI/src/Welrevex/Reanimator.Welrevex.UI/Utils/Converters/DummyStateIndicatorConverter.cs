using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Reanimator.Welrevex.Domain.Enums;

namespace Reanimator.Welrevex.UI.Utils.Converters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DummyStateIndicatorConverter : IValueConverter
    {
        public object Convert(object          value,    
                              Type            targetType, 
                              object          parameter,
                              CultureInfo     culture)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + @"Style/Images/";
            switch (value)
            {
                case EIndicatorState state:
                    switch (state)
                    {
                        case EIndicatorState.Deactivate:
                        case EIndicatorState.Blink:
                            path += "NonActiveIndicator_res.png";
                            break;

                        case EIndicatorState.Warning:
                        case EIndicatorState.Error:
                            path += "RedIndicator_res.png";
                            break;

                        case EIndicatorState.HeartMassage:
                        case EIndicatorState.BreathMassage:
                            path += "YellowIndicator_res.png";
                            break;
                        
                        default:
                            return new BitmapImage();
                    }
                    break;
            }


            return new ImageBrush(new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute)));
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
