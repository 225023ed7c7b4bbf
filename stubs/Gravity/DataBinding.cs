// Small working replacement for the maker's data-binding framework (Gravity.DataBinding): view
// models register here by name, raise property changes and expose commands that views execute.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Gravity.DataBinding
{
    public interface ICommand
    {
        void Execute();
        bool CanExecute();
    }

    public interface ICollectionView
    {
    }

    /// <summary>
    /// Execute does nothing while CanExecute is false.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public void Execute()
        {
            if (CanExecute()) execute();
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only on a change; says whether there was one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            NotifyPropertyChanged(name);
            return true;
        }

        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    public class BindableMonoBehaviour : MonoBehaviour, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only on a change; says whether there was one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            NotifyPropertyChanged(name);
            return true;
        }

        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// The registry that views find their sources in, by bind name.
    /// </summary>
    public class BindingManager
    {
        public static readonly BindingManager Instance = new BindingManager();

        readonly Dictionary<string, object> sources = new Dictionary<string, object>();

        public void AddSource(object source, string name)
        {
            sources[name] = source;
        }

        public void RemoveSource(object source)
        {
            foreach (KeyValuePair<string, object> pair in new List<KeyValuePair<string, object>>(sources))
            {
                if (pair.Value == source) sources.Remove(pair.Key);
            }
        }

        public object GetSource(string name)
        {
            object source;
            return sources.TryGetValue(name, out source) ? source : null;
        }
    }

    public class ObservableList<T> : ObservableCollection<T>
    {
    }

    public class BooleanEvent
    {
        event Action<bool> listeners;

        public void AddListener(Action<bool> listener)
        {
            listeners += listener;
        }

        public void Invoke(bool value)
        {
            if (listeners != null) listeners(value);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BindableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CommandAttribute : Attribute
    {
    }
}
