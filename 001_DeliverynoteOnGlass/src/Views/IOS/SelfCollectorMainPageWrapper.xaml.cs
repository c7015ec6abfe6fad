/*
 * A compiled-XAML detail page that builds its view from markup and supplies a title taken from its
 * view model's resource lookup.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfCollectorMainPageWrapper : BaseDetailPage, ILayoutChange
    {
        public SelfCollectorMainPageWrapper()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws unless BindingContext is a DetailPageViewModel, so assign the context
        /// before reading this title.
        /// </summary>
        public string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["Overview"];
    }
}
