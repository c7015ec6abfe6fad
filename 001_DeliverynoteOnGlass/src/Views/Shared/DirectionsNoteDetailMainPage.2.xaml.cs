/*
 * Code-behind for a detail tab page that creates its view model from the selection it is given and
 * from the base page's search bar. It then shows, hides or locks the notice, comment, overlay and
 * target-quantity controls. Each change depends either on the work mode and completion flag or on
 * an integer visibility code.
 */
using DeliveryNoteWebService.Common.DataModel.Select;
using DeliverynoteOnGlass.Framework;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionsNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
    {
        public DirectionsNoteDetailMainPage(dynamic idSelect) : base("ShowAll")
        {
            InitializeComponent();
            // The view model receives this page itself, the untyped selection and the search bar
            // built by the base constructor.
            var vm = new DirectionsNoteDetailMainViewModel(this, idSelect, base.SearchBar);
            BindingContext = vm;
          
            // SetBinds runs only after BindingContext holds the view model.
            vm.SetBinds();
        }
     
        public void SetModeWorkLayoutChanges(EModeWork modeWork, bool isComplete)
        {
            if (modeWork.Equals(EModeWork.Create))
                noticeImage.IsVisible = false;
            else if (modeWork.Equals(EModeWork.Edit))
            {
                oldNotice.IsVisible = true;
                // In Edit mode the notice button stays visible until the note is complete.
                if (isComplete)
                {
                    noticeButton.IsVisible = false;
                }

            }
            else
            {
                oldNotice.IsVisible = true;
                noticeButton.IsVisible = false;
                noticeEditor.IsReadOnly = true;
            }
        }
        public void SetLayoutChange(int visibilityId)
        {
            // A code that matches neither Show nor NotVisible leaves every control as it is.
            if (visibilityId == (int)LayoutVisibility.Show)
                ShowLayout();
            else if (visibilityId == (int)LayoutVisibility.NotVisible)
                SetLayoutNotVisible();
            
        }

        private void ShowLayout()
        {
            TargetQuantityFrame.IsVisible = true;
            noticeImage.IsVisible = true;
            TargetQuantityFrame.IsVisible = true;
            _comments.IsVisible = true;
            _overlayEditor.IsVisible = true;
        }
        private void SetLayoutNotVisible()
        {
            noticeImage.IsVisible = false;
            TargetQuantityFrame.IsVisible = false;
            _overlayEditor.IsVisible = false;
        }
    }
}
