/*
 * A Xamarin.Forms page with build-time XAML compilation and no code beyond loading its markup.
 */
namespace DeliverynoteOnGlass.Views.IOS
{
    using System.CodeDom.Compiler;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DetailDependingNotesPageWrapper : Xamarin.Forms.ContentPage
    {
        public DetailDependingNotesPageWrapper()
        {
            // Any constructor code that uses named elements must come after this call.
            InitializeComponent();
        }
    }
}
