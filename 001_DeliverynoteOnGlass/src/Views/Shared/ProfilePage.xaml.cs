/*
 * Shows the user's profile through a view model built from the shared connection, login, theme and
 * localization managers. Logout writes an info log entry, waits for the login manager to sign out,
 * then puts the login page at the root of the app. Any exception is logged rather than thrown.
 * Ready pops this page on the main thread.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            this.InitializeComponent();

            Model = new ProfilePageViewModel(ConnectionManager.Instance, App.LoginManager, ThemeManager.Instance, App.LocalizationManager);
            this.BindingContext = Model;
        }

        private ProfilePageViewModel Model { get; }

        private void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            OnLogOut();
        }

        private async System.Threading.Tasks.Task OnLogOut()
        {
            try
            {
                // The log call is not awaited, so logout does not wait for logging.
                MagicLogger.Instance.LogInfo("LogOut", "OnLogOut").SafeFireAndForget();
                await App.LoginManager.Logout();
                // Replacing MainPage drops the old navigation stack, so Back cannot return to the
                // profile.
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PopAsync());
            }
            catch (Exception exception)
            {
                exception.LogError("OnLogOut");
            }
        }

        private void OnReadyTabbed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => Navigation.PopAsync());
        }
    }
}
