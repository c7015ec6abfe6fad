/*
 * Base for view models showing translated text: keeps the localization manager and, once at
 * construction, takes a LocalizedResources wrapper from it for bindings to index into.
 */
using DeliverynoteOnGlass.Localization.Interfaces;

namespace DeliverynoteOnGlass.Localization.Models
{
    public abstract class LocalizedBaseViewModel
    {
        private readonly ILocalizationManager _localizationManager;

        protected LocalizedBaseViewModel(ILocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;
            Resources = localizationManager.GetLocalizedResource();
        }

        public ILocalizationManager LocalizationManager => _localizationManager;

        public LocalizedResources Resources { get; private set; }
    }
}
