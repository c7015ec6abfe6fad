/*
 * Exposes translations through an indexer and tells bound views to reread it whenever the
 * manager's language changes.
 */
using DeliverynoteOnGlass.Localization.Interfaces;
using System.ComponentModel;
using System.Resources;

namespace DeliverynoteOnGlass.Localization.Models
{
    /// <summary>
    /// This class helps us with getting translated word from manager. Needed for binding.
    /// </summary>
    public class LocalizedResources : INotifyPropertyChanged
    {
        private readonly ResourceManager _resourceManager;
        private readonly ILocalizationManager _localizationManager;

        public LocalizedResources(ResourceManager resourceManager, ILocalizationManager localizationManager)
        {
            _resourceManager = resourceManager;
            _localizationManager = localizationManager;
            // The manager holds a reference to this instance through this handler.
            localizationManager.LanguageChanged += (s, e) => { FirePropertyChanged(); };
        }

        public virtual string this[string key]
        {
            get
            {
                // Uses the manager's CurrentCulture, not the thread culture; unlike
                // GetTranslation, a missing key yields null, not the key.
                if (_resourceManager != null)
                    return _resourceManager.GetString(key, _localizationManager.CurrentCulture);

                return string.Empty;
            }
        }

        public void FirePropertyChanged()
        {
            // "Item" is the default name of an indexer, so the notice targets bindings that read
            // through the indexer rather than a named property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
