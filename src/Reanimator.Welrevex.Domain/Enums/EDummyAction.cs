namespace Reanimator.Welrevex.Domain.Enums
{
    /// <summary>
    /// Действие с манекеном для его состояния и обработки
    /// </summary>
    public enum EDummyAction
    {
        /// <summary>
        /// Увеличить звук
        /// </summary>
        VolumeUp = 0,
        /// <summary>
        /// Уменьшить звук
        /// </summary>
        VolumeDown = 1,
        /// <summary>
        /// Установить подростка
        /// </summary>
        SetTeenager = 2,
        /// <summary>
        /// Установить взрослого
        /// </summary>
        SetAdult = 3,
        /// <summary>
        /// Нажатие кнопки "Ввод"
        /// </summary>
        Enter = 4,
        /// <summary>
        /// Сброс
        /// </summary>
        Reset = 5,
        /// <summary>
        /// Начать процедуру калибровки
        /// </summary>
        CalibrationStart = 6,
        /// <summary>
        /// Первый шаг калибровки
        /// </summary>
        CalibrationStep1 = 7,
        /// <summary>
        /// Второй шаг калибровки
        /// </summary>
        CalibrationStep2 = 8,
        /// <summary>
        /// Завершить процедуру калибровки
        /// </summary>
        CalibrationStop = 9,
        /// <summary>
        /// Режим ввода в действие
        /// </summary>
        Expert = 10,

        /// <summary>
        /// Для получения новых параметров с манекена
        /// </summary>
        ConfigurationRequest = 11
    }
}
