/*
 * Supplies the shared header data for detail pages: five localized label strings and the selected
 * delivery note, each raising a change notification for binding. The labels are filled from the
 * resource lookup once at construction, and again whenever the localization manager reports a
 * language change.
 */
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Service;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels
{
    public class HeaderBaseViewModel : BaseViewModel
    {
        private string _RecipientLocalization;
        public string RecipientLocalization
        {
            get
            {
                return _RecipientLocalization;
            }
            set
            {
                SetProperty(ref _RecipientLocalization, value);
            }
        }

        private string _DriverLocalization;
        public string DriverLocalization
        {
            get
            {
                return _DriverLocalization;
            }
            set
            {
                SetProperty(ref _DriverLocalization, value);
            }
        }

        private string _FactoryLocalization;
        public string FactoryLocalization
        {
            get
            {
                return _FactoryLocalization;
            }
            set
            {
                SetProperty(ref _FactoryLocalization, value);
            }
        }

        private string _SignaturesLocalization;
        public string SignaturesLocalization
        {
            get
            {
                return _SignaturesLocalization;
            }
            set
            {
                SetProperty(ref _SignaturesLocalization, value);
            }
        }

        private string _headerLocalization;
        public string HeaderLocalization
        {
            get
            {
                return _headerLocalization;
            }
            set
            {
                SetProperty(ref _headerLocalization, value);
            }
        }

        /// <summary>
        /// Unlike the label properties, this setter assigns and notifies directly, raising
        /// PropertyChanged on every assignment.
        /// </summary>
        private DeliveryNoteDetailDto _selectedDeliveryNote;
        public DeliveryNoteDetailDto SelectedDeliveryNote
        {
            get
            {
                return _selectedDeliveryNote;
            }
            set
            {
                _selectedDeliveryNote = value;
                OnPropertyChanged(nameof(SelectedDeliveryNote));
            }
        }

        public HeaderBaseViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager)
            : base(connectionManager, localizationManager)
        {
            // Runs once right away so the labels are filled before any language change, then the
            // handler keeps them in step with later switches.
            UpdateLocalizedTexts();

            localizationManager.LanguageChanged += (s, e) =>
            {
                UpdateLocalizedTexts();
            };
        }

        void UpdateLocalizedTexts()
        {
            // On an unknown platform the labels are left as they are, which is null if they were
            // never set.
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
                return;

            // Keys are looked up by exact string; the header label takes the SkipTransports entry.
            HeaderLocalization = this.Resources["SkipTransports"];
            SignaturesLocalization = this.Resources["Signatures"];
            FactoryLocalization = this.Resources["Factory"];
            DriverLocalization = this.Resources["Driver"];
            RecipientLocalization = this.Resources["Recipient"];
        }
    }
}
