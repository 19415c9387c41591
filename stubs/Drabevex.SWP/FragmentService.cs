// Стенд-ин для фреймворка Drabevex.SWP (собственный фреймворк автора, его нет в реестрах):
// фрагменты (модели представлений в именованных областях), навигация и базовые модели представлений.
// Только то, что вызывает проект.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autofac;
using Shuriken;

namespace Drabevex.SWP
{
    /// <summary>
    /// Какое представление показывает модель представления
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewAttribute : Attribute
    {
        public ViewAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; }
    }

    internal interface IDestroyable
    {
        void OnDestroy();
    }

    public class ObservableFragment : ObservableObject, IDestroyable
    {
        public virtual void OnDestroy()
        {
        }
    }

    /// <summary>
    /// Модели представлений по именованным областям; представления привязаны к Fragments[Key]
    /// </summary>
    public class FragmentCollection : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> fragments = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public object this[string key]
        {
            get
            {
                lock (fragments)
                    return fragments.TryGetValue(key, out var fragment) ? fragment : null;
            }
            internal set
            {
                lock (fragments)
                    fragments[key] = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
        }

        public bool ContainsKey(string key)
        {
            lock (fragments)
                return fragments.ContainsKey(key);
        }

        public void Add(string key, object fragment)
        {
            lock (fragments)
                fragments.Add(key, fragment);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }

    public interface IFragmentService
    {
        FragmentCollection Fragments { get; }

        T CreateFragment<T>(string key);

        void RemoveFragment(string key);
    }

    public class FragmentService : IFragmentService
    {
        private readonly ILifetimeScope scope;

        public FragmentService(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        public FragmentCollection Fragments { get; } = new FragmentCollection();

        public T CreateFragment<T>(string key)
        {
            var fragment = scope.Resolve<T>();
            (Fragments[key] as IDestroyable)?.OnDestroy();
            Fragments[key] = fragment;
            return fragment;
        }

        public void RemoveFragment(string key)
        {
            (Fragments[key] as IDestroyable)?.OnDestroy();
            Fragments[key] = null;
        }
    }

    public interface INavigationService
    {
        void NavigateTo<T>(bool keepPrevious);
    }

    public class NavigationService : INavigationService
    {
        private readonly ILifetimeScope scope;

        public NavigationService(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        internal Shuriken.WindowViewModel Window { get; set; }

        public void NavigateTo<T>(bool keepPrevious)
        {
            var next = scope.Resolve<T>();
            var previous = Window.Current;
            Window.Current = next;
            if (!keepPrevious)
                (previous as IDestroyable)?.OnDestroy();
        }
    }
}

namespace Drabevex.SWP.Shuriken
{
    using global::Shuriken;

    public class ObservableViewModel : ObservableObject, IDestroyable
    {
        public virtual void OnDestroy()
        {
        }
    }

    public class WindowViewModel : ObservableObject, IDestroyable
    {
        private object current;

        public WindowViewModel(INavigationService navigationService)
        {
            if (navigationService is NavigationService service)
                service.Window = this;
        }

        public object Current
        {
            get => current;
            set
            {
                current = value;
                NotifyPropertyChange(nameof(Current));
            }
        }

        public virtual void OnDestroy()
        {
        }
    }
}
