/*
 * Base content page whose header handlers close the page. Finish runs the bound view model's save
 * command and then pops the page, while cancel pops without saving; both queue the pop on the main
 * thread.
 */
using DeliverynoteOnGlass.ViewModels;
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{

    public class BaseDetailPage : ContentPage
    {
        public EventHandler<int> OnSignatureClicked;

        public async void OnHeaderLabelFinishedTabbed(object sender, EventArgs e)
        {
            // A BindingContext of another type makes this cast throw; a null context skips saving
            // and leaves the page open.
            DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;
            if (viewState != null)
            {
                // Awaited so the page is popped only after the save completes.
                await ((DetailPageViewModel)viewState).SaveCommand.ExecuteAsync();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                });
            }
        }

        public async void OnHeaderLabelCancelTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }
    }
}
