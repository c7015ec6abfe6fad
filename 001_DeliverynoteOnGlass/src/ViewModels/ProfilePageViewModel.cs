/*
 * Exposes the profile page's bindable values: the logged-in mail, version and build from
 * Xamarin.Essentials version tracking, backend information, and the theme and language choices.
 * Theme and language reads and writes pass straight through to the theme and localization
 * managers. It listens to the backend provider's change notifications and re-raises the one for
 * BackendInfo so the page refreshes that value.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Localization;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Service;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.ViewModels
{
    public class ProfilePageViewModel : BaseViewModel
    {
        #region Fields
        private readonly ILoginManager _loginManager;
        private ThemeManager _themeManager;
        private ILocalizationManager _localizationManager;
        #endregion

        #region Properties
        public string ProfileImage => "../User_Ich.png";

        /// <summary>
        /// Read on each access from the login manager's current user; no change notification is
        /// raised when that user changes.
        /// </summary>
        public string Email => _loginManager.LogedInUser.Email;

        public string VersionNumber => VersionTracking.CurrentVersion;

        public string BuildInVersion => VersionTracking.CurrentBuild;

        public string VersionInformation => $"version: {VersionNumber} - build: {BuildInVersion}";

        /// <summary>
        /// Read from a static member of BackendProvider, while its change notifications come from
        /// BackendProvider.Instance.
        /// </summary>
        public string BackendInfo => BackendProvider.BackendInfo;

        public ObservableCollection<ThemeType> Themes => _themeManager.Themes;

        public ThemeType CurrentTheme
        {
            get => _themeManager.CurrentTheme;
            set => _themeManager.CurrentTheme = value;
        }

        public ObservableCollection<LocalizedLanguage> Languages => _localizationManager.Languages;

        public LocalizedLanguage CurrentLanguage
        {
            get => _localizationManager.CurrentLanguage;
            set => _localizationManager.CurrentLanguage = value;
        }

        #endregion

        #region Constructors
        public ProfilePageViewModel(IConnectionManager connectionManager, ILoginManager loginManager, ThemeManager themeManager, ILocalizationManager localizationManager) : base(connectionManager, localizationManager)
        {
            _loginManager = loginManager;
            _themeManager = themeManager;
            _localizationManager = localizationManager;

            BackendProvider.Instance.PropertyChanged += Instance_PropertyChanged;
        }
        #endregion

        #region Methods

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a provider property named exactly BackendInfo is forwarded; other provider
            // changes are ignored.
            if (e.PropertyName == nameof(BackendInfo))
            {
                OnPropertyChanged(nameof(BackendInfo));
            }
        }
        #endregion
    }
}
