using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// Base of the lazily built tab contents: DataContext becomes the binding context of the view built in LoadView.
    /// </summary>
    public abstract class ALazyView : ContentView, ILazyView
    {
        public static readonly BindableProperty DataContextProperty = BindableProperty.Create(nameof(DataContext), typeof(object), typeof(ALazyView), null);
        public static readonly BindableProperty AccentColorProperty = BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(ALazyView), Color.Default);

        public object DataContext
        {
            get => GetValue(DataContextProperty);
            set => SetValue(DataContextProperty, value);
        }

        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }

        public bool IsLoaded { get; protected set; }

        public abstract void LoadView();
    }
}
