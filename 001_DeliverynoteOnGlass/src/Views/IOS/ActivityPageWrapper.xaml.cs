/*
 * iOS detail page that takes its title from the bound view model's ActivityCaption resource.
 */
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.IOS {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityPageWrapper : BaseDetailPage, ILayoutChange {
        public ActivityPageWrapper() {
            InitializeComponent();
        }

        public string CustomTitle {
            get {
                // The binding context must be a DetailPageViewModel, since a null context or any
                // other type throws here.
                return ((DetailPageViewModel)this.BindingContext).Resources["ActivityCaption"];
            }
        }
    }
}
