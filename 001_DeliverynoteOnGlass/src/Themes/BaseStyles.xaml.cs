/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaseStyles : ResourceDictionary
	{
		public BaseStyles()
		{
			// Loads the paired XAML's entries; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
