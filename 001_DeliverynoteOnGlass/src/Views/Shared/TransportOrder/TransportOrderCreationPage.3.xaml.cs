/*
 * Xamarin.Forms content page with XAML compiled at build time; its constructor only builds the
 * markup's layout.
 */
using DeliverynoteOnGlass.Commons;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Models;
using DeliverynoteOnGlass.Views.Shared.TransportOrder.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransportOrderCreationPage : ContentPage
	{
		public TransportOrderCreationPage()
		{
			// Named controls from the XAML stay null until this call has run.
			InitializeComponent();
		}
	}
}
