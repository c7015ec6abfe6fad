/*
 * Keeps one app-wide theme choice, stores it as an integer preference, and applies it by merging
 * the matching theme dictionary into the application resources. The colours read from that
 * dictionary go to the status bar and the accent colour. Setting CurrentTheme stores the value,
 * applies it through InitializeSelectedTheme and only then raises OnThemeChanged. The constructor
 * only fills the list of choices, so InitializeSelectedTheme is what applies the stored theme at
 * start.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using DeliverynoteOnGlass.Enums;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Themes;

namespace DeliverynoteOnGlass.Service
{
    using System.Collections.ObjectModel;

    public class ThemeManager
    {
        /// <summary>
        /// Lazy defers construction until Instance is first read and, in its default mode, builds a
        /// single instance even when threads race.
        /// </summary>
        private static readonly Lazy<ThemeManager> _instance = new Lazy<ThemeManager>(() => new ThemeManager());

        public static ThemeManager Instance { get { return _instance.Value; } }

        private const string PREFERENCE_THEME = "SelectedTheme";
        private const string THEME_STATUS_BAR_COLOR = "StatusBarColor";
        private const string THEME_ACCENT_COLOR = "AccentColor";

        public event EventHandler OnThemeChanged;

        public ObservableCollection<ThemeType> Themes { get; private set; }

        private ThemeType _currentTheme;
        public ThemeType CurrentTheme
        {
            get
            {
                return _currentTheme;
            }
            set
            {
                // An equal value returns early, so a repeated assignment writes no preference,
                // merges no dictionary and raises no event.
                if (_currentTheme == value)
                {
                    return;
                }

                _currentTheme = value;

                Preferences.Set(PREFERENCE_THEME, (int)value);
                // Reads the value back from preferences, so what is applied is exactly what was
                // stored.
                InitializeSelectedTheme();

                OnThemeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private ThemeManager()
        {
            SetAvailableThemes();
        }

        private void SetAvailableThemes()
        {
            Themes = new ObservableCollection<ThemeType>
            {
                ThemeType.Fenronix,
                ThemeType.Light
            };
        }

        public void InitializeSelectedTheme()
        {
            // With no stored preference, 0 is cast to ThemeType; the default branch of the colour
            // lookup also falls back to Fenronix.
            var selected = (ThemeType)Preferences.Get(PREFERENCE_THEME, 0);
            SetTheme(selected);

            // Sets the field rather than the property, so loading at start neither writes the
            // preference again nor raises OnThemeChanged.
            _currentTheme = selected;
        }

        public void SetStatusBarColor()
        {
            SetTheme(_currentTheme);
        }

        /// <summary>
        /// Returns the status bar colour as Item1 and the accent colour as Item2, or null when
        /// there are no merged dictionaries; otherwise it adds a new theme dictionary to the merged
        /// set before reading from it.
        /// </summary>
        private Tuple<Color, Color> GetStatusBasColors(ThemeType themeType)
        {
            var dictionaries = Application.Current.Resources.MergedDictionaries;

            if (dictionaries == null)
            {
                return null;
            }
            
            Color itemStatusBarColor;
            Color itemAccentColor;

            switch (themeType)
            {
                case ThemeType.Fenronix:
                    var fenronix = new FenronixTheme();
                    dictionaries.Add(fenronix);
                    // Both keys must exist in the theme and hold Color values, or the indexer or
                    // the cast throws.
                    itemStatusBarColor = (Color)fenronix[THEME_STATUS_BAR_COLOR];
                    itemAccentColor = (Color)fenronix[THEME_ACCENT_COLOR];
                    break;
                case ThemeType.Light:
                    var light = new LightTheme();
                    dictionaries.Add(light);
                    itemStatusBarColor = (Color)light[THEME_STATUS_BAR_COLOR];
                    itemAccentColor = (Color)light[THEME_ACCENT_COLOR];
                    break;
                default:
                    var t = new FenronixTheme();
                    dictionaries.Add(t);
                    itemStatusBarColor = (Color)t[THEME_STATUS_BAR_COLOR];
                    itemAccentColor = (Color)t[THEME_ACCENT_COLOR];
                    break;
            }

            return Tuple.Create(itemStatusBarColor, itemAccentColor);
        }
        
        private void SetTheme(ThemeType themeType)
        {
            var itemColors = GetStatusBasColors(themeType);

            // Without merged dictionaries nothing is applied, not even the accent colour.
            if (itemColors == null)
            {
                return;
            }

            var statusBar = DependencyService.Get<IStatusBarPlatformSpecific>();

            // A productive backend shows the theme's status bar colour, while any other backend
            // shows the accent colour in the status bar, so Light on a test backend gets Light's
            // AccentColor there.
            if (BackendProvider.Instance.IsProductive)
            {
                if (statusBar != null)
                {
                    statusBar.SetStatusBarColor(itemColors.Item1);
                }
            }
            else
            {
                if (statusBar != null)
                {
                    statusBar.SetStatusBarColor(itemColors.Item2);
                }
            }

            // Runs whether or not the platform status bar service was found.
            Color.SetAccent(itemColors.Item2);
        }
    }
}
