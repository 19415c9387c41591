/*
 * Turns an indicator state into an image brush by loading one of the indicator pictures from the
 * Style/Images folder under the application's base directory. Red and RedBlink share one picture,
 * as do Yellow and YellowBlink, so the image alone does not distinguish blinking from steady.
 */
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
            // The path is built from the base directory rather than from a pack URI, so the PNG
            // files have to be on disk in that folder next to the executable.
            var path = AppDomain.CurrentDomain.BaseDirectory + @"Style/Images/";
            switch (value)
            {
                case EIndicatorState state:
                    switch (state)
                    {
                        case EIndicatorState.Off:
                            path += "NonActiveIndicator_res.png";
                            break;

                        case EIndicatorState.Red:
                        case EIndicatorState.RedBlink:
                            path += "RedIndicator_res.png";
                            break;

                        case EIndicatorState.Yellow:
                        case EIndicatorState.YellowBlink:
                            path += "YellowIndicator_res.png";
                            break;
                        
                        default:
                            return new BitmapImage();
                    }
                    break;
            }


            // The file path is turned into a Uri, loaded as a BitmapImage and then wrapped in an
            // ImageBrush.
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
