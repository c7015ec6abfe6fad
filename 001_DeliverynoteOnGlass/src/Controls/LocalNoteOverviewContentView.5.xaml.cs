/*
 * Code-behind for a compiled-XAML content view of a LocalNote overview. The constructor only loads
 * the XAML; the other members are settable properties holding the note, localized label texts and
 * flags.
 */
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DeliveryNoteWebService.Common.Enums.Constants;

namespace DeliverynoteOnGlass.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalNoteOverviewContentView : ContentView
    {
        public LocalNoteOverviewContentView ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These are plain properties, not bindable ones, so setting them after load raises no
        /// change notification.
        /// </summary>
        public LocalNote DeliveryNote { get; set; }
        public bool CanTabAttachment { get; set; }

        public string FactoryLocalization { get; set; }
        public string DriverLocalization { get; set; }
        public string RecipientLocalization { get; set; }


        public bool HavePictures { get; set; }
      
    }


}
