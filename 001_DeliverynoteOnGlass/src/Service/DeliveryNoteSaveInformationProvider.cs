/*
 * Tracks two save timestamps for the current delivery note, one named with App and one without,
 * and turns them into a display time and a flag for data-bound views. One shared instance is
 * reached through Instance. Writing either timestamp raises PropertyChanged for both derived
 * properties, so bindings on LastSavedTimeAsString and OnlyLocalSaved refresh without further
 * calls.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class DeliveryNoteSaveInformationProvider : INotifyPropertyChanged
    {
        private static DeliveryNoteSaveInformationProvider _Instance;
        private DateTime _LastSavedTimeFromActualDeliveryNote;
        private DateTime _LastSavedTimeFromActualDeliveryNoteApp;

        private DeliveryNoteSaveInformationProvider()
        {
        }

        /// <summary>
        /// Created on first read and reused afterwards; the constructor is private, so this is the
        /// only way to obtain an instance.
        /// </summary>
        public static DeliveryNoteSaveInformationProvider Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DeliveryNoteSaveInformationProvider();
                }
                return _Instance;
            }
        }

        public DateTime LastSavedTimeFromActualDeliveryNote
        {
            get => _LastSavedTimeFromActualDeliveryNote;
            // Only the derived properties are announced, not this property itself, so a binding to
            // the raw timestamp is not refreshed by this setter.
            set
            {
                _LastSavedTimeFromActualDeliveryNote = value;

                RaisePropertyChanged(nameof(LastSavedTimeAsString));
                RaisePropertyChanged(nameof(OnlyLocalSaved));
            }
        }

        public DateTime LastSavedTimeFromActualDeliveryNoteApp
        {
            get => _LastSavedTimeFromActualDeliveryNoteApp;
            set
            {
                _LastSavedTimeFromActualDeliveryNoteApp = value;

                RaisePropertyChanged(nameof(LastSavedTimeAsString));
                RaisePropertyChanged(nameof(OnlyLocalSaved));
            }
        }

        public string LastSavedTimeAsString
        {
            get
            {
                // Shows whichever timestamp is later, and on a tie the App value wins. Example:
                // note at 10:05 and App at 10:07 gives the short-time form of 10:07 for the
                // current culture.
                if (LastSavedTimeFromActualDeliveryNoteApp < LastSavedTimeFromActualDeliveryNote)
                    return LastSavedTimeFromActualDeliveryNote.ToShortTimeString() ?? "";
                else
                    return LastSavedTimeFromActualDeliveryNoteApp.ToShortTimeString() ?? "";
            }
        }

        public bool OnlyLocalSaved
        {
            // True only when the App timestamp is strictly later; when both are equal, including
            // both still at DateTime.MinValue, it is false.
            get => LastSavedTimeFromActualDeliveryNoteApp > LastSavedTimeFromActualDeliveryNote;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
