/*
 * Immutable event data carrying one CultureInfo, fixed when the constructor runs.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Args
{
    public class LanguageChangedEventArgs:EventArgs
    {
        public LanguageChangedEventArgs(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }
    }
}
