// A tiny app for trying the host before the real app builds (--demo).
using Xamarin.Forms;

namespace DeviceHost
{
    internal class DemoApp : Application
    {
        public DemoApp()
        {
            var greeting = new Label { Text = "Hello" };
            var name = new Entry { Placeholder = "name" };
            var greet = new Button { Text = "Greet" };
            greet.Clicked += async (s, e) =>
            {
                if (await MainPage.DisplayAlert("Greet", $"Greet {name.Text}?", "Yes", "No"))
                {
                    greeting.Text = $"Hello {name.Text}";
                }
            };
            MainPage = new NavigationPage(new ContentPage { Title = "Demo", Content = new StackLayout { Children = { greeting, name, greet } } });
        }
    }
}
