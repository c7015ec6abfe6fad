/*
 * Holds the landing page's bindable state: the detail view model it shows and two indexes, one for
 * the selected view model and one for the current tab, which notify bindings through SetProperty.
 */
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.ViewModels
{
    public class LandingPageViewModel : BaseViewModel
    {
        #region Fields
        private int _selectedViewModelIndex;
        private int _currentTabIndex;
        #endregion

        #region Properties
        /// <summary>
        /// Plain auto-property, so assigning it raises no change notification.
        /// </summary>
        public DetailPageViewModel DataModel { get; set; }

        public int SelectedViewModelIndex
        {
            get => this._selectedViewModelIndex;
            set => SetProperty(ref this._selectedViewModelIndex, value);
        }

        public int CurrentTabIndex
        {
            get => this._currentTabIndex;
            set => SetProperty(ref this._currentTabIndex, value);
        }
        #endregion
        public LandingPageViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager) : base(connectionManager, localizationManager)
        {

        }
    }
}
