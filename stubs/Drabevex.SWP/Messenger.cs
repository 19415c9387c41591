// Стенд-ин для фреймворка Drabevex.SWP (собственный фреймворк автора, его нет в реестрах):
// обмен сообщениями между моделями представлений. Только то, что вызывает проект.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabevex.SWP
{
    public interface IMessenger
    {
        void Subscribe<T>(Action<T> handler);

        void Unsubscribe<T>(Action<T> handler);

        void Publish<T>(T message);
    }

    public class Messenger : IMessenger
    {
        private readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

        public void Subscribe<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(typeof(T), out var list))
                    handlers[typeof(T)] = list = new List<Delegate>();
                list.Add(handler);
            }
        }

        public void Unsubscribe<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue(typeof(T), out var list))
                {
                    var index = list.LastIndexOf(handler);
                    if (index >= 0)
                        list.RemoveAt(index);
                }
            }
        }

        public void Publish<T>(T message)
        {
            // обработчики, подписанные на момент начала: они отписываются и подписывают других по ходу
            Action<T>[] current;
            lock (handlers)
            {
                current = handlers.TryGetValue(typeof(T), out var list)
                    ? list.Cast<Action<T>>().ToArray()
                    : Array.Empty<Action<T>>();
            }

            foreach (var handler in current)
                handler(message);
        }
    }
}
