/*
 * A Queue<T> that raises CollectionChanged after Enqueue, Dequeue and Clear so that bindings can
 * follow its contents. Each mutator runs the base operation first and then sends the event through
 * the overridable OnCollectionChanged. PropertyChanged is reachable only through the explicit
 * interface implementation, which forwards to a protected event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Reanimator.Welrevex.UI.Model
{
    public class ObservableQueue<T> : Queue<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public ObservableQueue()
        { }

        /// <summary>
        /// Items are added with base.Enqueue, so construction raises no events, and the order is
        /// kept: the first item enumerated is the first one dequeued.
        /// </summary>
        public ObservableQueue(IEnumerable<T> collection)
        {
            foreach (var item in collection)
                base.Enqueue(item);
        }

        public ObservableQueue(List<T> list)
        {
            foreach (var item in list)
                base.Enqueue(item);
        }

        /// <summary>
        /// These members hide the Queue&lt;T&gt; methods with new instead of overriding them, so a
        /// call made through a Queue&lt;T&gt;-typed reference reaches the base method and raises no
        /// event.
        /// </summary>
        public new virtual void Clear()
        {
            base.Clear();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public new virtual T Dequeue()
        {
            var item = base.Dequeue();

            // The Remove event carries the dequeued item but no index. Dequeue on an empty queue
            // throws from the base call before any event is raised.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));

            return item;
        }

        public new virtual void Enqueue(T item)
        {
            base.Enqueue(item);

            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            RaiseCollectionChanged(e);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e);
        }

        protected virtual event PropertyChangedEventHandler PropertyChanged;

        void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
    }
}
