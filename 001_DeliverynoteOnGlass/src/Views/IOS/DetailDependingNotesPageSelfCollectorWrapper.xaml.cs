/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
namespace DeliverynoteOnGlass.Views.IOS
{
    using System.CodeDom.Compiler;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DetailDependingNotesPageSelfCollectorWrapper : Xamarin.Forms.ContentPage
    {
        public DetailDependingNotesPageSelfCollectorWrapper()
        {
            // Builds the controls declared in the XAML; they stay unset until this runs.
            InitializeComponent();
        }
    }
}
