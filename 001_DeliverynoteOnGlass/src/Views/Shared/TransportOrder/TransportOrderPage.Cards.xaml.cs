/*
 * Builds, in code, the card that shows one transport order: a tappable frame around a 15-row grid
 * with time window, customer, construction site, duration and vehicle, plus icon buttons wired to
 * the page's handlers. Item values bind to the card's own binding context, while captions bind
 * through _page to the Resources of the page's binding context. Static helpers create labels,
 * bound spans, platform-specific icon buttons and grid placements. FindStaticResource supplies the
 * converters, searching the page's resources first and the application's second.
 */
using System;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.ViewModels;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder
{
    public partial class TransportOrderPage : ContentPage
    {
        public TransportOrderPage()
        {
            // Loads the XAML-declared part of the page, so it has to run before any code uses
            // elements or resources declared there.
            InitializeComponent();
        }

        /// <summary>
        /// Returns a fresh element tree on each call, with no data of its own: every item binding
        /// has no source and so resolves against whatever binding context the returned view
        /// inherits.
        /// </summary>
        private View CreateTransportOrderView()
        {
            var frame = new Frame
            {
                CornerRadius = 3f,
                Padding = new Thickness(20),
                Margin = new Thickness(2)
            };
            // SetDynamicResource keeps the border tied to the resource key, so replacing that
            // resource at runtime recolours existing cards.
            frame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryBackgroundColor");
            // The background follows IsFirst through a converter, so the first order can look
            // different from the others.
            frame.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("IsFirst", BindingMode.OneWay, (IValueConverter)FindStaticResource("BoolToOrderBackgroundColorConverter")));
            // Tapping anywhere on the frame that no inner control handles raises
            // TransportOrderTabbed.
            var frameTap = new TapGestureRecognizer();
            frameTap.Tapped += TransportOrderTabbed;
            frame.GestureRecognizers.Add(frameTap);

            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Index 2, 9 and 12 are fixed 20-unit spacers between the sections; all other rows
            // size to their content, and the indexes passed to AddToGrid below refer to this list.
            var rowHeights = new[]
            {
                GridLength.Auto, GridLength.Auto, new GridLength(20), GridLength.Auto, GridLength.Auto,
                GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto, new GridLength(20),
                GridLength.Auto, GridLength.Auto, new GridLength(20), GridLength.Auto, GridLength.Auto
            };
            foreach (var height in rowHeights)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            }

            // Order overview: number of ordered transport orders and truck icon
            var overview = new StackLayout
            {
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(overview, 1);
            Grid.SetRow(overview, 0);
            // The overview sits in column 1 across rows 0 and 1, sharing those rows with the
            // from-to caption and times in column 0.
            Grid.SetRowSpan(overview, 2);
            var overviewTap = new TapGestureRecognizer();
            overviewTap.Tapped += TransportOrderOverViewTabbed;
            overview.GestureRecognizers.Add(overviewTap);

            var orderedLabel = CreateLabel(NamedSize.Large, "PrimaryTextColor");
            orderedLabel.SetBinding(Label.TextProperty, new Binding("OrderedTransportOrders"));
            orderedLabel.HorizontalTextAlignment = TextAlignment.Center;
            orderedLabel.HorizontalOptions = LayoutOptions.Center;
            overview.Children.Add(orderedLabel);

            // The truck button and a tap on the overview stack both call
            // TransportOrderOverViewTabbed, so either target opens the same view.
            var truckButton = CreateIconButton("truck.png", "truck", TransportOrderOverViewTabbed);
            truckButton.VerticalOptions = LayoutOptions.Start;
            truckButton.SetDynamicResource(IconTintColorEffect.TintColorProperty, "PrimaryTextColor");
            overview.Children.Add(truckButton);
            grid.Children.Add(overview);

            var fromToCaption = CreateLabel(NamedSize.Body, "TertiaryTextFont");
            fromToCaption.VerticalTextAlignment = TextAlignment.Center;
            // With _page as source, the path reads the localized caption from the page's binding
            // context rather than from the order bound to this card.
            fromToCaption.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[TransportOrders_from_to]", source: _page));
            AddToGrid(grid, fromToCaption, 0);

            // FindStaticResource returns null for a missing key, and that null becomes a binding
            // with no converter instead of an exception.
            var timeConverter = (IValueConverter)FindStaticResource("DateTimeToTimeConverter");
            var fromToLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            var fromTo = new FormattedString();
            fromTo.Spans.Add(CreateBoundSpan("OrderFrom", timeConverter));
            fromTo.Spans.Add(new Span { Text = "-" });
            // The spans render as "from-til", e.g. "08:00-12:30", with each time formatted by the
            // converter.
            fromTo.Spans.Add(CreateBoundSpan("OrderTil", timeConverter));
            fromToLabel.FormattedText = fromTo;
            AddToGrid(grid, fromToLabel, 1);

            var customerCaption = CreateLabel(NamedSize.Body, "TertiaryTextFont");
            var customerCaptionText = new FormattedString();
            customerCaptionText.Spans.Add(CreateBoundSpan("BindingContext.Resources[Customer]", source: _page));
            customerCaption.FormattedText = customerCaptionText;
            AddToGrid(grid, customerCaption, 3);

            var nullToBool = (IValueConverter)FindStaticResource("NullToBoolConvertor");
            var customerLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            // Visibility is derived from CustomerNo through the converter, so the whole "number -
            // address" line is shown or hidden as a unit.
            customerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerNo", converter: nullToBool));
            var customer = new FormattedString();
            customer.Spans.Add(CreateBoundSpan("CustomerNo"));
            customer.Spans.Add(new Span { Text = " - " });
            customer.Spans.Add(CreateBoundSpan("CustomerAddressLine1"));
            customerLabel.FormattedText = customer;
            AddToGrid(grid, customerLabel, 4);

            var siteCaption = CreateLabel(NamedSize.Body, "TertiaryTextFont");
            // The top margin adds extra space between the customer and construction-site blocks,
            // since no spacer row separates them.
            siteCaption.Margin = new Thickness(0, 20, 0, 0);
            var siteCaptionText = new FormattedString();
            siteCaptionText.Spans.Add(CreateBoundSpan("BindingContext.Resources[ConstructionSiteDetail]", source: _page));
            siteCaption.FormattedText = siteCaptionText;
            AddToGrid(grid, siteCaption, 5);

            var siteAddressLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            siteAddressLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ConstructionSiteAddressLine1", converter: nullToBool));
            siteAddressLabel.SetBinding(Label.TextProperty, new Binding("ConstructionSiteAddressLine1"));
            AddToGrid(grid, siteAddressLabel, 6);

            var siteStreetLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            siteStreetLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ConstructionSiteStreet", converter: nullToBool));
            siteStreetLabel.SetBinding(Label.TextProperty, new Binding("ConstructionSiteStreet"));
            AddToGrid(grid, siteStreetLabel, 7);

            var siteLocationLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            // Unlike the address and street lines, this label has no visibility binding and is
            // always laid out.
            var siteLocation = new FormattedString();
            siteLocation.Spans.Add(CreateBoundSpan("ConstructionSitePostalCode"));
            siteLocation.Spans.Add(new Span { Text = " " });
            siteLocation.Spans.Add(CreateBoundSpan("ConstructionSiteLocation"));
            siteLocationLabel.FormattedText = siteLocation;
            AddToGrid(grid, siteLocationLabel, 8);

            var durationCaption = CreateLabel(NamedSize.Body, "TertiaryTextFont");
            durationCaption.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[TransportOrders_Duration]", source: _page));
            AddToGrid(grid, durationCaption, 10);

            var durationLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            var duration = new FormattedString();
            // The escaped colon is literal; a TimeSpan of 1 h 30 min gives "01:30", and the label
            // reads "01:30 h".
            duration.Spans.Add(CreateBoundSpan("OrderDuration", stringFormat: "{0:hh\\:mm}"));
            duration.Spans.Add(new Span { Text = " h" });
            durationLabel.FormattedText = duration;
            AddToGrid(grid, durationLabel, 11);

            // Vehicle details with phone and navigation buttons
            var vehicleGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            vehicleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            vehicleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(vehicleGrid, 13);
            Grid.SetColumn(vehicleGrid, 0);
            Grid.SetColumnSpan(vehicleGrid, 2);
            // The nested grid covers rows 13 and 14 across both outer columns, with vehicle
            // details on the left and actions on the right.
            Grid.SetRowSpan(vehicleGrid, 2);

            var vehicleInfo = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(vehicleInfo, 0);

            var vehicleCaption = CreateLabel(NamedSize.Body, "TertiaryTextFont");
            vehicleCaption.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[VehicleDetail]", source: _page));
            vehicleCaption.VerticalTextAlignment = TextAlignment.Start;
            vehicleCaption.VerticalOptions = LayoutOptions.Start;
            vehicleInfo.Children.Add(vehicleCaption);

            var signPlateLabel = CreateLabel(NamedSize.Medium, "PrimaryTextColor");
            signPlateLabel.SetBinding(Label.TextProperty, new Binding("VehicleSignPlate"));
            vehicleInfo.Children.Add(signPlateLabel);
            vehicleGrid.Children.Add(vehicleInfo);

            var actions = new StackLayout
            {
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(actions, 1);

            var dialButton = CreateIconButton("call.png", "call", OnDialClicked);
            dialButton.Margin = new Thickness(10);
            // The dial button only appears when the order reports a phone number.
            dialButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HavePhoneNumber"));
            actions.Children.Add(dialButton);

            var navigateButton = CreateIconButton("map_marker.png", "map-marker", OnNavigateToClicked);
            navigateButton.Margin = new Thickness(10);
            actions.Children.Add(navigateButton);

            // The sender's inherited binding context is cast to TransportOrderModel; the action
            // factory is called with it and the returned delegate is invoked at once.
            var createButton = CreateIconButton("AddDN.png", "AddDN", (s, e) => CreateOpenTransportOrderCreationAction((TransportOrderModel)((BindableObject)s).BindingContext)());
            createButton.Margin = new Thickness(10);
            actions.Children.Add(createButton);
            vehicleGrid.Children.Add(actions);
            grid.Children.Add(vehicleGrid);

            frame.Content = grid;

            // The frame is returned wrapped in a StackLayout rather than on its own.
            var root = new StackLayout();
            root.Children.Add(frame);
            return root;
        }

        /// <summary>
        /// Places a view in column 0 at the given row of the outer grid.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, 0);
            grid.Children.Add(view);
        }

        /// <summary>
        /// Resolves the platform's named font size once and ties the text colour to a resource key,
        /// so colour changes follow resource updates.
        /// </summary>
        private static Label CreateLabel(NamedSize fontSize, string textColorKey)
        {
            var label = new Label { FontSize = Device.GetNamedSize(fontSize, typeof(Label)) };
            label.SetDynamicResource(Label.TextColorProperty, textColorKey);
            return label;
        }

        /// <summary>
        /// All optional arguments default to null, which gives a plain binding to the inherited
        /// binding context; pass source to bind elsewhere, as the page captions do.
        /// </summary>
        private static Span CreateBoundSpan(string path, IValueConverter converter = null, string stringFormat = null, object source = null)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, new Binding(path, converter: converter, stringFormat: stringFormat, source: source));
            return span;
        }

        /// <summary>
        /// Each button is a transparent 36x36 aspect-fit image, and the click handler is attached
        /// directly.
        /// </summary>
        private static ImageButton CreateIconButton(string androidIcon, string iosIcon, EventHandler clicked)
        {
            var button = new ImageButton
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 36,
                WidthRequest = 36,
                BackgroundColor = Color.Transparent,
                Source = PlatformIcon(androidIcon, iosIcon)
            };
            button.Clicked += clicked;
            return button;
        }

        private static ImageSource PlatformIcon(string androidIcon, string iosIcon)
        {
            // Android uses the file name with extension, and iOS uses the bare asset name; the
            // string converts implicitly to a file image source.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return androidIcon;
                case Device.iOS:
                    return iosIcon;
                // On any other platform the button has no image.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Searches the page's own resources first, so a page entry overrides an application entry
        /// with the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application dictionary is the fallback; when neither dictionary has the key, the
            // result is null.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
