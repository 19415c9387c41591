// Стенд-ин для MVVM-библиотеки Shuriken: команды, см. ObservableObject.cs
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Shuriken
{
    public class Command : ICommand
    {
        private readonly Action action;

        public Command(Action action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => action();
    }

    public class Command<T> : ICommand
    {
        private readonly Action<T> action;

        public Command(Action<T> action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            // параметр из разметки приходит строкой ("True"): приводим его к T
            action(parameter is T value ? value : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(parameter));
        }
    }
}
