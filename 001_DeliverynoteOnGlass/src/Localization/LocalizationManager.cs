/*
 * Loads the app's translated strings and keeps the current UI language. The constructor builds a
 * case-insensitive ResourceManager, narrows the available cultures to those the device passes in,
 * then applies the saved language or a fallback. Setting CurrentLanguage stores its DisplayCulture
 * and reruns that same selection, which sets the thread and process cultures and raises
 * LanguageChanged. Lookups go either through the thread UI culture (the indexer) or through
 * CurrentCulture (GetTranslation).
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Enums;
using DeliverynoteOnGlass.Localization.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Localization.Models;
using DeliverynoteOnGlass.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;

namespace DeliverynoteOnGlass.Localization
{
    public class LocalizationManager : ILocalizationManager
    {
        private LocalizedLanguage _currentLanguage;
        private readonly ILanguageStorage _languageStorage;
        private readonly List<LanguageType> _supportedLanguagesFromDevice;
        private List<Language> _supportedLanguages;

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        public LocalizationManager(ILanguageStorage languageStorage, List<LanguageType> supportedLanguagesFromDevice, Type typeOfResourcesFromDevice)
        {
            _languageStorage = languageStorage;
            _supportedLanguagesFromDevice = supportedLanguagesFromDevice;
            ResourceManager = new ResourceManager(typeOfResourcesFromDevice);
            // Lets keys match resource names regardless of case.
            ResourceManager.IgnoreCase = true;

            // Order matters: the selection searches _supportedLanguages, so it has to be filled
            // first.
            FillSupportedLanguages();
            InitializeSelectedLanguage();
        }

        public ResourceManager ResourceManager { get; }

        public string this[string key]
        {
            get
            {
                // Reads with the thread UI culture rather than CurrentCulture and gives null for
                // an unknown key.
                return ResourceManager.GetString(key, Thread.CurrentThread.CurrentUICulture);
            }
        }

        public string GetTranslation(string key)
        {
            string retVal = ResourceManager.GetString(key, CurrentCulture);
            // An unknown or empty entry yields the key itself, e.g. GetTranslation("Save") returns
            // "Save" when no resource has that name.
            return string.IsNullOrEmpty(retVal)
                ? key
                : retVal;
        }

        public CultureInfo CurrentCulture { get; private set; }

        public ObservableCollection<LocalizedLanguage> Languages
        {
            get
            {
                // Builds a new collection on every read, with names shown in the current UI
                // culture and sorted by DisplayName; an earlier copy is not updated.
                return new ObservableCollection<LocalizedLanguage>(Thread.CurrentThread.CurrentUICulture.GetDisplayNamesForActualCulture(_supportedLanguages).OrderBy(x => x.DisplayName));
            }
        }

        public LocalizedLanguage CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (value == null)
                    return;

                // LocalizedLanguage does not override equality, so this skips only the very same
                // instance.
                if (_currentLanguage == value)
                    return;

                _currentLanguage = value;

                // Saved first because InitializeSelectedLanguage reads the choice back from
                // storage to decide which culture to apply.
                _languageStorage.SetSetting(value.DisplayCulture);
                InitializeSelectedLanguage();
            }
        }

        private void FillSupportedLanguages()
        {
            try
            {
                // Keeps only cultures whose LanguageType is in the device's list; errors are
                // logged and rethrown, so the constructor fails.
                _supportedLanguages = LocalizationExtension.GetAvailableCultures(LanguageType.Undifined).Where(x => _supportedLanguagesFromDevice.Contains(x.LanguageType)).ToList();
            }
            catch (Exception ex)
            {
                ex.LogError("FillSupportedLanguages");
                throw;
            }
        }

        private void InitializeSelectedLanguage()
        {
            try
            {
                // With nothing saved, the two-letter code of the installed UI culture is used.
                var savedLanguage = _languageStorage.GetSetting(CultureInfo.InstalledUICulture.TwoLetterISOLanguageName);
                // Substring test on lowercased names, e.g. saved "de" matches "de-DE"; with no
                // match the English fallback is applied.
                if (!_supportedLanguages.Any(x => x.Culture.Name.ToLower().Contains(savedLanguage.ToLower())))
                {
                    SetBackupLanguage();
                }
                else
                {
                    //set to last saved language
                    SetDefaultLanguageIfPossible(savedLanguage);
                }
            }
            catch (Exception ex)
            {
                ex.LogError("InitializeSelectedLanguage");
                throw;
            }
        }

        private void SetBackupLanguage()
        {
            // Relies on the supported list holding a culture whose name starts with "en".
            var language = _supportedLanguages.FirstOrDefault(x => x.Culture.Name.ToLower().StartsWith("en"));
            SetLanguage(language.Culture);
            // Picks the localized name whose DisplayCulture starts with the culture's two-letter
            // code, e.g. "en-US" for culture en.
            _currentLanguage = language.LocalizedNames.FirstOrDefault(x => x.DisplayCulture.ToLower().StartsWith(language.Culture.TwoLetterISOLanguageName.ToLower()));
        }

        private void SetDefaultLanguageIfPossible(string twoLetterIso)
        {
            try
            {
                var language = _supportedLanguages.FirstOrDefault(x => x.Culture.Name.ToLower().Contains(twoLetterIso.ToLower()));
                // With no name containing the code, falls back to the culture named by the first
                // entry whose attribute is flagged as parent culture; any exception ends in
                // SetBackupLanguage.
                var languageCi = language?.Culture ?? new CultureInfo(_supportedLanguages.FirstOrDefault(x => x.CultureAttribute.IsParentCulture)?.CultureAttribute.Culture);
                SetLanguage(languageCi);
                _currentLanguage = (language ?? _supportedLanguages.FirstOrDefault(x => x.CultureAttribute.IsParentCulture)).LocalizedNames.FirstOrDefault(x => x.DisplayCulture.ToLower().StartsWith(languageCi.TwoLetterISOLanguageName.ToLower()));
            }
            catch (Exception ex)
            {
                ex.LogError("SetDefaultLanguageIfPossible");
                SetBackupLanguage();
            }
        }

        private void SetLanguage(CultureInfo cultureInfo)
        {
            try
            {
                // Applies the culture to this thread, the generated AppResources, the process
                // current and UI cultures and the default for new threads, so formatting and
                // lookups agree.
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                AppResources.Culture = cultureInfo;
                CultureInfo.CurrentCulture = cultureInfo;
                CultureInfo.CurrentUICulture = cultureInfo;
                CultureInfo.DefaultThreadCurrentCulture = cultureInfo;

                CurrentCulture = cultureInfo;
            }
            catch (Exception)
            {
                SetBackupLanguage();
            }

            // Raised even after a caught exception; LocalizedResources instances listen to it to
            // refresh bindings.
            LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(cultureInfo));
        }

        public virtual LocalizedResources GetLocalizedResource()
        {
            // Each call creates a new wrapper that subscribes to LanguageChanged.
            return new LocalizedResources(ResourceManager, this);
        }
    }
}
