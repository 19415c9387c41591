/*
 * Holds the fixed Russian texts for the panel and builds messages from dummy parameters and
 * training mode numbers. The constants are compile-time strings that other code, such as
 * CalibrationStepConverter, returns directly, while the methods pick text by switching on their
 * argument. Error texts and success texts are separate lookups, and both throw
 * ArgumentOutOfRangeException for a parameter they have no text for; the mode lookups instead fall
 * back to null.
 */
using System;
using Reanimator.Welrevex.UI.Model;

namespace Reanimator.Welrevex.UI.Utils
{
    /// <summary>
    /// Класс-хранилище сообщений, выводимых в middleware-панель
    /// </summary>
    public static class MessagesStorage
    {
        public const string Calibration  = "Калибровка";
        public const string WrongPort    = "Неверно указан порт приемника.";
        public const string Success      = "Готово";                        
        public const string Step1        = "Шаг 1";                         
        public const string Step2        = "Шаг 2";                         
        public const string ExpertOn     = "Включен режим эксперта.";       
        public const string ExpertOff    = "Выключен режим эксперта.";      
        public const string ScenarioError = "Ошибка реанимации.";
        
        public static string GetErrorByDummyParam(EDummyParam dummyParam, bool isCriticalError)
        {
            switch (dummyParam)
            {
                case EDummyParam.Head:
                    return "Неверное положение головы.";

                case EDummyParam.Hands:
                    return "Неверное положение рук.";

                case EDummyParam.HeartMassage:
                    return "Выполнена неэффективная компрессия.";

                case EDummyParam.Breath:
                    return "Выполнена неэффективная вентиляция легких.";

                // Ribs is the only parameter whose text depends on isCriticalError: the critical
                // text reports that the allowed number of rib fractures was exceeded, and the
                // other reports a single fracture.
                case EDummyParam.Ribs:
                    return isCriticalError 
                               ? "Превышено допустимое количество переломов ребер."
                               : "Перелом ребер.";

                default:
                    throw new ArgumentOutOfRangeException(nameof(dummyParam), dummyParam, null);
            }
        }
        
        /// <summary>
        /// Covers only Head, HeartMassage and Breath; asking for a success text for any other
        /// parameter, such as Hands or Ribs, throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMessageByDummyParam(EDummyParam dummyParam)
        {
            switch (dummyParam)
            {
                case EDummyParam.Head:
                    return "Голова запрокинута.";

                case EDummyParam.HeartMassage:
                    return "Выполнена успешная компрессия.";

                case EDummyParam.Breath:
                    return "Выполнена успешная вентиляция легких.";

                default:
                    throw new ArgumentOutOfRangeException(nameof(dummyParam), dummyParam, null);
            }
        }
        
        public static string GetMessageByMode(int mode)
        {
            // For mode 2 this gives "Запущен режим 1:5". For an unknown mode, the null title
            // concatenates as empty, leaving only the prefix.
            return "Запущен " + GetModeTitle(mode);
        }

        public static string GetModeTitle(int mode)
        {
            var title = "режим ";

            switch (mode)
            {
                case 1:
                    return title + "имитации пульса";
                case 2:
                    return title + "1:5";
                case 3:
                    return title + "2:15";
                case 4:
                    return title + "2:30";
                case 5:
                    return title + "30:2";
            }

            return null;
        }
    }
}
