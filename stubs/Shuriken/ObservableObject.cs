// Стенд-ин для MVVM-библиотеки Shuriken, которой нет в доступных реестрах: только то, что вызывает проект.
// Модели представлений лишь присваивают автосвойства или вычисляют их, поэтому ObservableObject сам
// замечает изменения свойств с [Observable]: по короткому таймеру сравнивает их с последними значениями
// и поднимает PropertyChanged в SynchronizationContext потока, создавшего объект (или в потоке таймера).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Shuriken
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ObservableAttribute : Attribute
    {
    }

    public class ObservableObject : INotifyPropertyChanged
    {
        private const int CheckPeriodMilliseconds = 50;

        private static readonly List<WeakReference<ObservableObject>> Objects = new List<WeakReference<ObservableObject>>();
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> ObservableProperties =
            new ConcurrentDictionary<Type, PropertyInfo[]>();
        private static readonly Timer CheckTimer = new Timer(_ => CheckAll(), null, CheckPeriodMilliseconds, CheckPeriodMilliseconds);
        private static int checking;

        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly Dictionary<string, object> lastValues = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableObject()
        {
            lock (Objects)
            {
                Objects.Add(new WeakReference<ObservableObject>(this));
            }
        }

        public void NotifyPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static void CheckAll()
        {
            if (Interlocked.Exchange(ref checking, 1) == 1)
                return;

            try
            {
                List<ObservableObject> alive;
                lock (Objects)
                {
                    Objects.RemoveAll(reference => !reference.TryGetTarget(out _));
                    alive = Objects.Select(reference => reference.TryGetTarget(out var target) ? target : null)
                        .Where(target => target != null).ToList();
                }

                foreach (var group in alive.GroupBy(target => target.context))
                {
                    var targets = group.ToList();
                    if (group.Key == null)
                        targets.ForEach(target => target.CheckChanges());
                    else
                        group.Key.Post(_ => targets.ForEach(target => target.CheckChanges()), null);
                }
            }
            finally
            {
                Volatile.Write(ref checking, 0);
            }
        }

        private void CheckChanges()
        {
            var properties = ObservableProperties.GetOrAdd(GetType(), type => type
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0 &&
                                   property.IsDefined(typeof(ObservableAttribute), true))
                .ToArray());

            foreach (var property in properties)
            {
                object value;
                try
                {
                    value = property.GetValue(this);
                }
                catch
                {
                    continue;
                }

                lock (lastValues)
                {
                    if (lastValues.TryGetValue(property.Name, out var last) && Equals(last, value))
                        continue;
                    lastValues[property.Name] = value;
                }

                NotifyPropertyChange(property.Name);
            }
        }
    }
}
