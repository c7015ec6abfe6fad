/*
 * Code-behind for a second XAML-compiled resource dictionary, built the same way as the one above.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FenronixTheme : ResourceDictionary
    {
        public FenronixTheme()
        {
            // Adds the entries declared in the paired XAML to this dictionary.
            InitializeComponent();
        }
    }
}
