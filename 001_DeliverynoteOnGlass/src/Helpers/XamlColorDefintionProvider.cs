namespace DeliverynoteOnGlass.Helpers
{
    /// <summary>
    /// Declared as an application resource in App.xaml; nothing reads colours from it yet.
    /// </summary>
    public class XamlColorDefintionProvider
    {
    }
}
