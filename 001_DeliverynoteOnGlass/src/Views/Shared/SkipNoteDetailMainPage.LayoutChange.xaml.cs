using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class SkipNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
    }
}
