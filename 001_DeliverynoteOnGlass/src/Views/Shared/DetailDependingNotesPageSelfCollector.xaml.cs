/*
 * Tab page of the self-collector notes; its title is the "DependingNotes" resource text of the
 * DetailPageViewModel it is bound to.
 */
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// The self-collector notes that can be signed together; DetailPageViewModel.SelfCollectorNotesMultiSignature.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailDependingNotesPageSelfCollector : BaseDetailTabPage
    {
        public DetailDependingNotesPageSelfCollector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading the title needs BindingContext to be a DetailPageViewModel; any other object
        /// fails the cast, and null makes the Resources access throw.
        /// </summary>
        public override string CustomTitle => ((DetailPageViewModel)BindingContext).Resources["DependingNotes"];
    }
}
