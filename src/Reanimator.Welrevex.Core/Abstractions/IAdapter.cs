using System;

namespace Reanimator.Welrevex.Core.Abstractions
{
    /// <summary>
    /// Интерфейс адаптера входных данных
    /// </summary>
    public interface IAdapter : IDisposable
    {
        /// <summary>
        /// Событие получения данных
        /// </summary>
        event Action<byte[]> OnDataReceived;

        /// <summary>
        /// Событие смены подключения
        /// </summary>
        event Action<bool> OnConnectionStateChanged;

        /// <summary>
        /// Метод запуска источника входных данных
        /// </summary>
        void Start();

        /// <summary>
        /// Метод остановки источника входных данных
        /// </summary>
        void Stop();

        /// <summary>
        /// Метод отправки данных
        /// </summary>
        /// <param name="bytes">Данные для отправки</param>
        void Send(byte[] bytes);
    }
}
