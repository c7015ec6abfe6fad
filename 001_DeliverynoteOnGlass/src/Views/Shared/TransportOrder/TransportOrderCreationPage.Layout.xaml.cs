/*
 * Builds the order page's layout in code: a header, a busy indicator, vehicle type labels, column
 * captions, and an order list overlaid by add buttons. Order data binds to the BindingContext;
 * captions bind to its Resources indexer.
 */
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Enums;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.TransportOrder {
    public partial class TransportOrderCreationPage : ContentPage {
        private TransportOrderCreationPage _page;
        private CollectionView galleryCollection;

        #region Methods

        private void InitializeComponent() {
            var dateTimeToTimeConverter = new DateTimeToTimeConverter();
            var boolToInvertBoolConverter = new BoolToInvertBoolConverter();
            var euqalsOrOneNullConverter = new EuqalsOrOneNullConverter();
            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double mediumFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            _page = this;
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainPageTemplate"];
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);
            Resources.Add("DateTimeToTimeConverter", dateTimeToTimeConverter);
            Resources.Add("BoolToOrderMaterialBackgroundColorConverter", new BoolToOrderMaterialBackgroundColorConverter());
            Resources.Add("BoolToInvertBoolConverter", boolToInvertBoolConverter);
            Resources.Add("NullToBoolConvertor", new NullToBoolConvertor());
            Resources.Add("EuqalsOrOneNullConverter", euqalsOrOneNullConverter);
            Resources.Add("enumTranslationConverter", new EnumTranslationConverter());

            // Header
            var headerGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto }
                },
                Margin = new Thickness(5)
            };

            var backTapGesture = new TapGestureRecognizer();
            backTapGesture.Tapped += OnHeaderGoBackTabbed;
            var backFrame = new Frame {
                Padding = new Thickness(10, 0),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Image {
                    Source = GetPlatformImage("arrow_back.png", "arrow_back"),
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 14,
                    HeightRequest = 14
                }
            };
            backFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            backFrame.GestureRecognizers.Add(backTapGesture);
            headerGrid.Children.Add(backFrame);

            var customerAddressLabel = new Label {
                FontSize = mediumFontSize,
                Style = (Style)Application.Current.Resources["LabelDetail"]
            };
            customerAddressLabel.SetBinding(Label.TextProperty, "SelectedTransportOrder.CustomerAddressLine1");
            customerAddressLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var orderFromSpan = new Span();
            orderFromSpan.SetBinding(Span.TextProperty, new Binding("SelectedTransportOrder.OrderFrom", converter: dateTimeToTimeConverter));
            var orderTilSpan = new Span();
            orderTilSpan.SetBinding(Span.TextProperty, new Binding("SelectedTransportOrder.OrderTil", converter: dateTimeToTimeConverter));
            var orderTimeLabel = new Label {
                FontSize = mediumFontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString {
                    Spans = { orderFromSpan, new Span { Text = "-" }, orderTilSpan }
                }
            };
            orderTimeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var orderInfoLayout = new StackLayout {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children = { customerAddressLabel, orderTimeLabel }
            };
            Grid.SetColumn(orderInfoLayout, 1);
            headerGrid.Children.Add(orderInfoLayout);

            var orderDurationSpan = new Span();
            orderDurationSpan.SetBinding(Span.TextProperty, new Binding("SelectedTransportOrder.OrderDuration", stringFormat: "{0:hh\\:mm}"));
            var orderDurationLabel = new Label {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = mediumFontSize,
                FormattedText = new FormattedString {
                    Spans = { orderDurationSpan, new Span { Text = " h" } }
                }
            };
            orderDurationLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var signPlateLabel = new Label {
                FontSize = mediumFontSize,
                HorizontalTextAlignment = TextAlignment.End
            };
            signPlateLabel.SetBinding(Label.TextProperty, "SelectedTransportOrder.VehicleSignPlate");
            signPlateLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");

            var vehicleInfoLayout = new StackLayout {
                Margin = new Thickness(0, 0, 15, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children = { orderDurationLabel, signPlateLabel }
            };
            Grid.SetColumn(vehicleInfoLayout, 2);
            headerGrid.Children.Add(vehicleInfoLayout);

            // Busy indicator
            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "AccentColor");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            // Vehicle types
            var vehicleTypeLabel = new Label {
                FontSize = smallFontSize
            };
            vehicleTypeLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");
            vehicleTypeLabel.SetBinding(Label.TextProperty, new MultiBinding {
                Converter = euqalsOrOneNullConverter,
                Bindings = {
                    new Binding("SelectedTransportOrder.VehicleType"),
                    new Binding("SelectedTransportOrder.OrderVehicleType"),
                    new Binding("BindingContext.Resources[VehicleTypeNo]", source: this),
                    new MultiBinding {
                        StringFormat = "{0} / {1}",
                        Bindings = {
                            new Binding("BindingContext.Resources[VehicleTypeNo]", source: this),
                            new Binding("BindingContext.Resources[TransportOrders_Ordered_Vehicle_type]", source: this)
                        }
                    }
                }
            });

            var mergedVehicleTypeLabel = new Label {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label))
            };
            mergedVehicleTypeLabel.SetBinding(Label.TextProperty, "SelectedTransportOrder.MergedVehicleType");
            mergedVehicleTypeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var vehicleTypeLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 20, 20, 30),
                Children = { vehicleTypeLabel, mergedVehicleTypeLabel }
            };

            // Column captions
            var captionGrid = new Grid {
                RowSpacing = 0,
                ColumnSpacing = 5,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) }
                },
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var materialSpan = new Span();
            materialSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.Resources[Material]", source: this));
            var unloadingPointSpan = new Span();
            unloadingPointSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.Resources[TransportOrders_UnloadingPoint]", source: this));
            var materialCaptionLabel = new Label {
                FontSize = smallFontSize,
                HorizontalTextAlignment = TextAlignment.Start,
                FormattedText = new FormattedString {
                    Spans = { materialSpan, new Span { Text = " / " }, unloadingPointSpan }
                }
            };
            materialCaptionLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");
            Grid.SetRow(materialCaptionLabel, 0);
            Grid.SetColumn(materialCaptionLabel, 0);
            captionGrid.Children.Add(materialCaptionLabel);

            var transportsCaptionLabel = new Label {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = smallFontSize
            };
            transportsCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[TransportOrders_Transports]", source: this));
            transportsCaptionLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");
            Grid.SetRow(transportsCaptionLabel, 0);
            Grid.SetColumn(transportsCaptionLabel, 1);
            captionGrid.Children.Add(transportsCaptionLabel);

            var totalWeightSmallCaptionLabel = new Label {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = smallFontSize
            };
            totalWeightSmallCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSmallDevice", BindingMode.OneWay, source: DeviceManager.Instance));
            totalWeightSmallCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[TransportOrders_TotalWeightForSmall]", source: this));
            totalWeightSmallCaptionLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");
            Grid.SetRow(totalWeightSmallCaptionLabel, 0);
            Grid.SetColumn(totalWeightSmallCaptionLabel, 2);
            captionGrid.Children.Add(totalWeightSmallCaptionLabel);

            var totalWeightCaptionLabel = new Label {
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = smallFontSize
            };
            totalWeightCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSmallDevice", BindingMode.OneWay, boolToInvertBoolConverter, source: DeviceManager.Instance));
            totalWeightCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[TransportOrders_TotalWeight]", source: this));
            totalWeightCaptionLabel.SetDynamicResource(Label.TextColorProperty, "TertiaryTextFont");
            Grid.SetRow(totalWeightCaptionLabel, 0);
            Grid.SetColumn(totalWeightCaptionLabel, 2);
            captionGrid.Children.Add(totalWeightCaptionLabel);

            var captionLayout = new StackLayout {
                Margin = new Thickness(30, 0, 20, 0),
                Children = { captionGrid }
            };

            // Transport order list and add buttons
            galleryCollection = new CollectionView {
                VerticalOptions = LayoutOptions.StartAndExpand,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(new TransportOrderItemTemplate { root = this }.LoadDataTemplate)
            };
            galleryCollection.SetBinding(ItemsView.ItemsSourceProperty, "TransportOrders");
            galleryCollection.SelectionChanged += OnSelectionChanged;
            galleryCollection.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var addButton = new ImageButton {
                Aspect = Aspect.AspectFill,
                Source = GetPlatformImage("AddDN.png", "AddDN")
            };
            addButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            addButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HaveMaterialSelected", BindingMode.OneWay, boolToInvertBoolConverter));
            addButton.Clicked += OnAddButtonClicked;

            var addActiveButton = new ImageButton {
                Aspect = Aspect.AspectFill,
                Source = GetPlatformImage("AddDN_active.png", "AddDN_active")
            };
            addActiveButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            addActiveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HaveMaterialSelected", BindingMode.OneWay));
            addActiveButton.Clicked += OnAddButtonClicked;

            var addButtonLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Children = { addButton, addActiveButton }
            };
            addButtonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.HaveOrders", source: this));
            AbsoluteLayout.SetLayoutFlags(addButtonLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(addButtonLayout, new Rectangle(1, 1, 60, 60));

            var listLayout = new AbsoluteLayout {
                Margin = new Thickness(20, 0, 20, 0)
            };
            listLayout.Children.Add(galleryCollection);
            listLayout.Children.Add(addButtonLayout);

            Content = new StackLayout {
                Children = {
                    headerGrid,
                    busyIndicator,
                    vehicleTypeLayout,
                    captionLayout,
                    listLayout
                }
            };
        }

        /// <summary>
        /// Converts the chosen file name to an ImageSource implicitly; other platforms get null and
        /// show no image.
        /// </summary>
        private static ImageSource GetPlatformImage(string androidFile, string iosFile) {
            switch (Device.RuntimePlatform) {
                case Device.Android:
                    return androidFile;
                case Device.iOS:
                    return iosFile;
                default:
                    return null;
            }
        }

        #endregion
    }
}
