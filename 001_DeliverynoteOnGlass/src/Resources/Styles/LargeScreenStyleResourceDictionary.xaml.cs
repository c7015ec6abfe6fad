using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Resources.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LargeScreenStyleResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// The styles and converters that the pages use and App.xaml merges; theme colours are
        /// dynamic because the themes are merged after this dictionary.
        /// </summary>
        public LargeScreenStyleResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
