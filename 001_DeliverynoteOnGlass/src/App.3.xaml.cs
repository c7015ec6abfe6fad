/*
 * Sets up the app's start page and builds, in code, a header-and-content layout for the app shell.
 * LoadHeaderMenuTemplate stacks a header over a ContentPresenter. The header shows a pair of
 * backend-connection dots, a title and a pair of save icons, with a line giving the last save
 * time. Each indicator's visibility and text are bound to shared singletons (AvailabilityHelper,
 * DeliveryNoteSaveInformationProvider, BackendProvider), so the header updates on its own as their
 * properties change. The helper methods build the indicators and their vector icons.
 */
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DeliverynoteOnGlass
{
    public partial class App : Application
    {
        public App()
        {
            // InitializeComponent loads the XAML resources, including the converters, styles and
            // colours that the template code reads from Current.Resources. Those lookups would
            // fail without it.
            InitializeComponent();

            MainPage = new SplashPage();
        }

        /// <summary>
        /// Returns a two-row Grid: an auto-height header in row 0 and a ContentPresenter in the
        /// star row 1, which takes the remaining height for whatever content the template is
        /// applied to.
        /// </summary>
        private static View LoadHeaderMenuTemplate()
        {
            var root = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                RowSpacing = 0
            };
            // The root margin comes from BackendProvider.Instance's BackGroundColor value passed
            // through the DeviceTypeToMarginConverter resource, so it changes whenever that
            // property changes.
            root.SetBinding(View.MarginProperty, new Binding("BackGroundColor", BindingMode.OneWay,
                (IValueConverter)Current.Resources["DeviceTypeToMarginConverter"], source: BackendProvider.Instance));
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerMenu = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                StyleId = "_headerMenu"
            };
            // Gives the root its own name scope and registers the header StackLayout in it, so
            // FindByName("_headerMenu") on the root returns it.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(root, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("_headerMenu", headerMenu);
            headerMenu.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("BackGroundColor", BindingMode.OneWay, source: BackendProvider.Instance));
            Grid.SetColumn(headerMenu, 0);
            Grid.SetRow(headerMenu, 0);
            // Only iOS and Android get extra padding. Other platforms keep the StackLayout
            // default.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    headerMenu.Padding = new Thickness(10, 25, 10, 10);
                    break;
                case Device.Android:
                    headerMenu.Padding = new Thickness(10, 5);
                    break;
            }

            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(0)
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var statusRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            Grid.SetRow(statusRow, 0);
            // The two dots bind the same IsConnectedToTheBackend flag. The first runs it through
            // BoolToInvertBoolConverter and the second uses it as is, so each dot follows the flag
            // in its own way.
            statusRow.Children.Add(CreateConnectionIndicator("#CC0D0D",
                (IValueConverter)Current.Resources["BoolToInvertBoolConverter"]));
            statusRow.Children.Add(CreateConnectionIndicator("#08984E", null));

            // The negative top padding of -4 nudges the title up to line it up with the indicator
            // dots beside it.
            var titleLabel = new Label
            {
                Padding = new Thickness(0, -4, 0, 0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            var brandSpan = new Span
            {
                Style = (Style)Current.Resources["SpanStyle"],
                Text = StaticAppLocalization.FenronixText,
                FontAttributes = FontAttributes.Bold
            };
            // A dynamic resource, so the title colour follows later changes to PrimaryTextColor. A
            // static lookup would not.
            brandSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");
            var appSpan = new Span
            {
                Style = (Style)Current.Resources["SpanStyle"],
                Text = StaticAppLocalization.AppText
            };
            appSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");
            var title = new FormattedString();
            title.Spans.Add(brandSpan);
            title.Spans.Add(appSpan);
            titleLabel.FormattedText = title;
            statusRow.Children.Add(titleLabel);
            headerGrid.Children.Add(statusRow);

            var saveRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(saveRow, 1);
            // Same pattern as the connection dots, driven by the OnlyLocalSaved flag: one icon
            // uses the inverting converter and the other the raw value.
            saveRow.Children.Add(CreateSaveIndicator("#ffcc00",
                (IValueConverter)Current.Resources["BoolToInvertBoolConverter"]));
            saveRow.Children.Add(CreateSaveIndicator("#707070", null));

            var savedLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Current.Resources["LoginTabTextColor"]
            };
            // iOS and Android get size 14 and UWP gets 18. Any other platform keeps the label's
            // default size.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    savedLabel.FontSize = 14;
                    break;
                case Device.UWP:
                    savedLabel.FontSize = 18;
                    break;
            }
            var savedText = new FormattedString();
            savedText.Spans.Add(new Span { Text = AppResources.Saved });
            savedText.Spans.Add(new Span { Text = " " });
            var lastSavedSpan = new Span();
            // The text reads as the localized Saved word, a space, then LastSavedTimeAsString.
            // Only this last span is bound, so only it updates.
            lastSavedSpan.SetBinding(Span.TextProperty, new Binding("LastSavedTimeAsString", BindingMode.OneWay,
                source: DeliveryNoteSaveInformationProvider.Instance));
            savedText.Spans.Add(lastSavedSpan);
            savedLabel.FormattedText = savedText;
            saveRow.Children.Add(savedLabel);
            headerGrid.Children.Add(saveRow);

            headerMenu.Children.Add(headerGrid);
            root.Children.Add(headerMenu);

            var presenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(presenter, 0);
            Grid.SetRow(presenter, 1);
            root.Children.Add(presenter);

            return root;
        }

        /// <summary>
        /// Builds a 16×16 ellipse filled with the given hex colour. A null converter binds
        /// IsConnectedToTheBackend to IsVisible unchanged.
        /// </summary>
        private static Ellipse CreateConnectionIndicator(string fill, IValueConverter converter)
        {
            var indicator = new Ellipse
            {
                Fill = new SolidColorBrush(Color.FromHex(fill)),
                Margin = new Thickness(0),
                StrokeThickness = 4,
                WidthRequest = 16,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            indicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConnectedToTheBackend", BindingMode.OneWay,
                converter, source: AvailabilityHelper.Instance));
            return indicator;
        }

        /// <summary>
        /// Wraps two vector paths in a Grid with a single fixed 24-unit row. Neither path sets a
        /// row or column, so both fall into cell 0,0 and overlap into one icon.
        /// </summary>
        private static Grid CreateSaveIndicator(string fill, IValueConverter converter)
        {
            var indicator = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            indicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("OnlyLocalSaved", BindingMode.OneWay,
                converter, source: DeliveryNoteSaveInformationProvider.Instance));
            indicator.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            indicator.Children.Add(CreateIconPath("M15 7l-5-6-5 6h4v8h2V7h4z", fill));
            indicator.Children.Add(CreateIconPath("M17 12v5H3v-5H1v5a2 2 0 0 0 2 2h14a2 2 0 0 0 2-2v-5z", fill));
            return indicator;
        }

        /// <summary>
        /// PathGeometryConverter parses SVG-style path markup into a Geometry. A malformed string
        /// would fail here at build time. StrokeThickness 0 means only the fill is drawn.
        /// </summary>
        private static Path CreateIconPath(string data, string fill)
        {
            return new Path
            {
                Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString(data),
                Fill = new SolidColorBrush(Color.FromHex(fill)),
                StrokeThickness = 0,
                Margin = new Thickness(0)
            };
        }
    }
}
