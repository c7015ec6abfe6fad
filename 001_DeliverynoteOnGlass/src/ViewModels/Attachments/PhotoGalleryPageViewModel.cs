/*
 * Gives the photo gallery page a view model that only hands the connection and localization
 * managers to BaseViewModel and adds no members.
 */
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.ViewModels.Attachments
{
    public class PhotoGalleryPageViewModel : BaseViewModel
    {
        public PhotoGalleryPageViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager)
                    : base(connectionManager, localizationManager)
        {
        }
    }
}
