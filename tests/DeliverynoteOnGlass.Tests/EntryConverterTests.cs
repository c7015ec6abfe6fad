/*
 * Builds the surcharge entry page and the time button control on the UI thread, then checks how
 * the entry shows and reads a quantity and which part of the time control is visible. The page is
 * constructed under a German culture that is switched on only for the constructor call.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Views.Shared.Controls;
using DeliverynoteOnGlass.Views.Shared.PriceSupplement;
using DeviceHost;
using Xamarin.Forms;
using Xunit;

namespace DeliverynoteOnGlass.Tests
{
    [Collection(AppCollection.Name)]
    public class EntryConverterTests
    {
        /// <summary>
        /// Opens the surcharge entry page for a saved surcharge on a device with a German culture.
        /// </summary>
        private static PriceSupplementEntryPage OpenGerman(ArticleUnit unit)
        {
            // Both cultures are saved so that the finally block restores them; otherwise de-DE
            // would stay in force for whatever runs next on this thread.
            var culture = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                // Only the constructor runs under de-DE; text typed later is read under whatever
                // culture is current at that point.
                return new PriceSupplementEntryPage(new LocalNotePriceSupplement { Quantity = 2.5, Unit = unit }, null, null);
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = culture;
            }
        }

        [Theory]
        [InlineData(ArticleUnit.Tons, "t")]
        public async Task EntryPageShowsQuantityWithPointAndUnitTranslated(ArticleUnit unit, string unitText)
        {
            var page = await Host.InvokeAsync(() => OpenGerman(unit));

            var entry = page.FindByName<Entry>("_inputValue");
            // A German culture would write 2,5, yet the entry shows "2.5", so the displayed
            // quantity uses a point regardless of culture.
            Assert.Equal("2.5", entry.Text);
            // The unit label sits next to the entry in the same StackLayout, e.g. "t" for tons.
            Assert.Contains(((StackLayout)entry.Parent).Children, v => v is Label { Text: var t } && t == unitText);
        }

        /// <summary>
        /// "1,25" reads as 1.25, an empty entry as 0, and "1,2x" is no number, so the quantity
        /// keeps the 2.5 it was created with.
        /// </summary>
        [Theory]
        [InlineData("1,25", 1.25)]
        [InlineData("", 0)]
        [InlineData("1,2x", 2.5)]
        public async Task TypedQuantityTakesCommaAsPointEmptyAsZeroAndIgnoresNoNumber(string typed, double quantity)
        {
            var page = await Host.InvokeAsync(() => OpenGerman(ArticleUnit.Tons));

            await Host.InvokeAsync(() => page.FindByName<Entry>("_inputValue").Text = typed);

            Assert.Equal(quantity, page.Model.Quantity);
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("00:00", true)]
        [InlineData("08:30", false)]
        public async Task TimeButtonShowsButtonUntilATimeIsSetThenThePicker(string time, bool buttonShown)
        {
            var (button, picker) = await Host.InvokeAsync(() =>
            {
                // A null value leaves the time unset, and "00:00" parses to TimeSpan.Zero, which
                // still counts as unset; only "08:30" brings up the picker.
                var control = new TimeButtonControl { ButtonValue = time == null ? null : (object)TimeSpan.Parse(time) };
                var grid = (Grid)control.Content;
                // Grid child 0 is the button and child 1 the frame holding the picker; exactly one
                // of the two should be visible.
                return (((CustomButton)grid.Children[0]).IsVisible, ((Frame)grid.Children[1]).IsVisible);
            });

            Assert.Equal(buttonShown, button);
            Assert.Equal(!buttonShown, picker);
        }
    }
}
