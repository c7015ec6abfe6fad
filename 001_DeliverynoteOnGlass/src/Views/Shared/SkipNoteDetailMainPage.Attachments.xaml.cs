/*
 * Shows an alert that the attachment limit has been reached, filling a translated message with the
 * app-wide maximum and raising it through the page's view model.
 */
using DeliverynoteOnGlass.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class SkipNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
    {

        private void ShowMaximumAttachmentsReachedDialog()
        {
            var vm = (DetailPageViewModel)BindingContext;
            // With no view model bound, no dialog is shown and the method just returns.
            if (vm == null)
            {
                return;
            }
            // The translated text serves as the format string, so its {0} placeholder receives the
            // maximum attachment count.
            var message = string.Format(vm.LocalizationManager.GetTranslation("MaxNumberOfAttachmentsReachedMessage"),
                DeliverynoteOnGlass.Service.AppManager.Instance.MaxNumberOfAttachments);
            vm.RaiseDisplayAlert(vm.LocalizationManager.GetTranslation("Attention"), message, vm.LocalizationManager.GetTranslation("OK"));
        }
    }
}
