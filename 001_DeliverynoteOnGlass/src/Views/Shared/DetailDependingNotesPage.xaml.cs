using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// The notes that depend on a summary note, to sign them together; DetailPageViewModel.DependentNotes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailDependingNotesPage : BaseDetailTabPage
    {
        public DetailDependingNotesPage()
        {
            InitializeComponent();
        }

        public override string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["DependingNotes"];
    }
}
