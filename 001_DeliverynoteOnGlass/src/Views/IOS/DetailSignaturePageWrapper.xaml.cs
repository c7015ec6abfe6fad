/*
 * Page code-behind that loads its compiled XAML and exposes a title looked up from the bound view
 * model's resource table under the key "Overview".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DeliveryNoteWebService.Models;

using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailSignaturePageWrapper : BaseDetailPage, ILayoutChange
    {
        public DetailSignaturePageWrapper()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires BindingContext to be a DetailPageViewModel; any other type makes the cast
        /// throw, and a null context fails when reading Resources.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];                      
    }
}
