/*
 * A Stack<T> that raises CollectionChanged after each Push, Pop and Clear, sending every event
 * through the overridable OnCollectionChanged. PropertyChanged is reachable only through the
 * explicit INotifyPropertyChanged implementation, which forwards to a protected event.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Reanimator.Welrevex.UI.Model
{
    public class ObservableStack<T> : Stack<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public ObservableStack()
        { }

        /// <summary>
        /// Items are pushed with base.Push in enumeration order, so no events fire and the last
        /// item ends up on top. For example, built from 1, 2, 3, the first Pop returns 3.
        /// </summary>
        public ObservableStack(IEnumerable<T> collection)
        {
            foreach (var item in collection)
                base.Push(item);
        }

        public ObservableStack(List<T> list)
        {
            foreach (var item in list)
                base.Push(item);
        }

        /// <summary>
        /// Hiding with new means a call made through a Stack&lt;T&gt;-typed reference reaches the
        /// base method and raises no event.
        /// </summary>
        public new virtual void Clear()
        {
            base.Clear();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public new virtual T Pop()
        {
            var item = base.Pop();

            // Pop on an empty stack throws from the base call, so no Remove event is raised for
            // it.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));

            return item;
        }

        public new virtual void Push(T item)
        {
            base.Push(item);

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
