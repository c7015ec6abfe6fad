using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Tab page for the activity of a directions note; layout changes reach it through
        /// ILayoutChange.
        /// </summary>
        public ActivityPage()
        {
            // Builds the XAML-declared controls, which must exist before anything touches them.
            InitializeComponent();
        }
    }
}
