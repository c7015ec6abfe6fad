/*
 * Page whose title comes from the bound view model's "DetailView" resource. Its binding context
 * must be a DetailPageViewModel, or reading CustomTitle throws.
 */
using DeliverynoteOnGlass.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using DeliverynoteOnGlass.Interfaces;
namespace DeliverynoteOnGlass.Views.IOS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPageWrapper : BaseDetailPage, ILayoutChange
    {
        public DetailPageWrapper()
        {
            InitializeComponent();
        }

        public string CustomTitle
        {
            get { return ((ViewModels.DetailPageViewModel)BindingContext).Resources["DetailView"]; }
        }

    }
}
