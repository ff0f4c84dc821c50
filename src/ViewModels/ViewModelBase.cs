/*
 * Base class for the view models. Commands is a name-keyed command table that each subclass fills
 * in its own constructor. SetProperty assigns a value and raises PropertyChanged only when the new
 * value differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using BrivaFen.Services;

namespace BrivaFen.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public Dictionary<string, ICommand> Commands { get; protected set; }

        public ViewModelBase()
        {
            Commands = new Dictionary<string, ICommand>();
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = "")
        {
            // An equal value returns false and raises nothing. For reference types without an
            // Equals override, such as the collections here, "equal" means the same instance.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
