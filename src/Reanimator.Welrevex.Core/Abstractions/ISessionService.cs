using System;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models.FromDummy;

namespace Reanimator.Welrevex.Core.Abstractions
{
    /// <summary>
    /// Интерфейс сервиса сессий
    /// </summary>
    public interface ISessionService
    {
        /// <summary>
        /// Событие смены состояния подключения
        /// </summary>
        event Action<int, bool> ConnectionStateChanged;

        /// <summary>
        /// Проверка наличия сессии
        /// </summary>
        /// <param name="id">Идентификатор манекена</param>
        bool HasSession(int id);

        /// <summary>
        /// Создание сессии для манекена
        /// </summary>
        /// <param name="id">Идентификатор манекена</param>
        /// <param name="callbackMethod">Метод для вызова при получении сообщения</param>
        void CreateSession(int id, Action<DummyParams> callbackMethod, ref Action configureAction);

        /// <summary>
        /// Создание сессии для манекена
        /// </summary>
        /// <param name="id">Идентификатор манекена</param>
        /// <param name="callbackMethod">Метод для вызова при получении сообщения</param>
        void CreateSession(int id, Action<DummyParams> callbackMethod);

        /// <summary>
        /// Остановка сессии для манекена
        /// </summary>
        /// <param name="id">Идентификатор манекена</param>
        void StopSession(int id);

        /// <summary>
        /// Метод обмена информацией с манекеном
        /// </summary>
        /// <param name="id">Идентификатор манекена</param>
        /// <param name="action">Действие(команда) отправки</param>
        /// <param name="param">Доп параметры</param>
        void ExchangeData(int id, EDummyAction action, int param = 0);

        /// <summary>
        /// Метод проверки ID основания из COM порта
        /// </summary>
        /// <param name="comPort">Порт</param>
        /// <param name="callbackMethod">Метод выполняемый после получения сообщения от основания</param>
        void CheckIdFromComport(string comPort, Action<DummyParams> callbackMethod);

        /// <summary>
        /// Метод проверки ID основания по Bluetooth
        /// </summary>
        /// <param name="deviceName">Имя устройства</param>
        /// <param name="callbackMethod">Метод выполняемый после получения сообщения от основания</param>
        void CheckIdFromBlueTooth(string deviceName, Action<DummyParams> callbackMethod);

        /// <summary>
        /// Метод остановки проверки ID от COM порт или Bluetooth
        /// </summary>
        void StopCheckingId();
    }
}
