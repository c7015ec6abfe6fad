/*
 * Gives view models one change-notification path: a property setter passes its backing field to
 * SetProperty, which stores a differing value and raises PropertyChanged under the calling
 * member's name, as IsBusy does. Connectivity is read through the injected connection manager on
 * each access, and alerts leave the view model only through the OnDisplayAlert event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Localization.Models;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.ViewModels
{
    /// <summary>
    /// Base of the view models: localized resources, change notification, busy state and alerts.
    /// </summary>
    public abstract class BaseViewModel : LocalizedBaseViewModel, INotifyPropertyChanged
    {
        private readonly IConnectionManager _connectionManager;
        private bool _isBusy;

        protected BaseViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager)
            : base(localizationManager)
        {
            _connectionManager = connectionManager;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DisplayAlertEventArgs> OnDisplayAlert;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// This class raises no PropertyChanged for this value, so a binding to it is not refreshed
        /// when connectivity changes. A null connection manager gives false.
        /// </summary>
        public bool IsConnectedToInternet => _connectionManager?.IsConnectedToInternet ?? false;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns false and raises nothing, so setting IsBusy to its current
            // value notifies no one.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void FireDisplayAlert(DisplayAlertEventArgs args)
        {
            OnDisplayAlert?.Invoke(this, args);
        }
    }
}
