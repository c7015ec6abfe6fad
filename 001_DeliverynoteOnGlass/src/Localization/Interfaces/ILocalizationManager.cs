/*
 * Contract for localization: current culture and language, an observable list of languages,
 * translated text looked up by key, a resource object, and a LanguageChanged event.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Localization.Models;

namespace DeliverynoteOnGlass.Localization.Interfaces
{
    public interface ILocalizationManager
    {
        event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        CultureInfo CurrentCulture { get; }

        LocalizedLanguage CurrentLanguage { get; set; }

        ObservableCollection<LocalizedLanguage> Languages { get; }

        LocalizedResources GetLocalizedResource();

        string GetTranslation(string key);

    }
}
