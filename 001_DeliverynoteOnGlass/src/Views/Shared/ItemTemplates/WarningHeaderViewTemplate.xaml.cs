/*
 * Code-behind for a partial view class whose XAML markup is compiled at build time.
 */
namespace DeliverynoteOnGlass.Views.Shared.ItemTemplates
{
    using Xamarin.Forms.Xaml;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningHeaderViewTemplate
    {
        public WarningHeaderViewTemplate()
        {
            // Builds the elements declared in the paired XAML; without it the view would be empty.
            InitializeComponent();
        }
    }
}
