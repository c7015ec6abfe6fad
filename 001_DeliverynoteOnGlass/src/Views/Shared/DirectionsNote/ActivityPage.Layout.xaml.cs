/*
 * Builds the whole activity page in code and wires it to the binding context by property name.
 * ImmediateSave.ImmediateSave chooses between the detail menu and the go-back header. IsBusy swaps
 * the loading indicator for the activity frame. When AllowEditing is false, a tinted overlay
 * covers the activity frame. The frame holds three activity buttons and a list of activity rows,
 * built from LoadDataTemplate, that can be swiped. Taps on the buttons, signatures and rows go to
 * handlers defined elsewhere in the partial class.
 */
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Interfaces;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    public partial class ActivityPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Holds the page itself so the localization bindings can use it as their source and read
        /// BindingContext.* from the page, whatever context the overview view gets.
        /// </summary>
        private ActivityPage _page;

        #region ctor
        public ActivityPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigns _page before building any binding that uses it. The Resources.Add calls throw on
        /// duplicate keys, so this can run only once per instance.
        /// </summary>
        private void InitializeComponent()
        {
            _page = this;
            var boolToInvertBoolConverter = new BoolToInvertBoolConverter();

            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainPageTemplate"];
            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            Resources.Add("_ActivityTypeToVisibilityConverter", new ActivityTypeToVisibilityConverter());
            Resources.Add("BoolToInvertBoolConverter", boolToInvertBoolConverter);

            var detailMenu = new DetailMenuControl { ShowCompleteItem = true };
            detailMenu.SetBinding(IsVisibleProperty, new Binding("ImmediateSave.ImmediateSave", converter: boolToInvertBoolConverter));

            var goBackHeader = new GoBackHeaderControl();
            goBackHeader.SetBinding(IsVisibleProperty, new Binding("ImmediateSave.ImmediateSave"));
            goBackHeader.GoBackTabbed += OnCancelTabbed;

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "AccentColor");
            loadingIndicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            var localNote = new LocalNoteOverviewContentView
            {
                Padding = new Thickness(0),
                GridRowSpacing = 6,
                ShowSignatures = true,
                ShowPumpDetails = true,
                RouteTappedCommands = true
            };
            localNote.SetBinding(LocalNoteOverviewContentView.DeliveryNoteProperty, new Binding("SelectedLocalNote"));
            localNote.SignatureDriverTappedEvent += OnSignatureDriverTapped;
            localNote.SignatureRecipientTappedEvent += OnSignatureRecipientTapped;
            localNote.SignatureFactoryTappedEvent += OnSignatureFactoryTapped;
            localNote.SetBinding(LocalNoteOverviewContentView.DriverLocalizationProperty, new Binding("BindingContext.DriverLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.FactoryLocalizationProperty, new Binding("BindingContext.FactoryLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.RecipientLocalizationProperty, new Binding("BindingContext.RecipientLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.SignaturesLocalizationProperty, new Binding("BindingContext.SignaturesLocalization", source: _page));

            var grid = new Grid()
            {
                Padding = new Thickness(6, 10, 6, 10),
                ColumnSpacing = 6
            };
            grid.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            var activityButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityButtonControl, 0);
            Grid.SetColumn(activityButtonControl, 0);
            activityButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[ActivityCaption]"));
            activityButtonControl.ActivityTabbed += OnActivityTabbed;
            activityButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M12 2c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2zm9 7h-6v13h-2v-6h-2v6H9V9H3V7h18v2z"));
            grid.Children.Add(activityButtonControl);

            var activityWaitButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityWaitButtonControl, 0);
            Grid.SetColumn(activityWaitButtonControl, 1);
            activityWaitButtonControl.SetBinding(IsVisibleProperty, new Binding("WaitingTaskExists"));
            activityWaitButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[WaitingCaption]"));
            activityWaitButtonControl.ActivityTabbed += OnActivityWaitTabbed;
            activityWaitButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonValueProperty, new Binding("WaitingActivitiesSumText"));
            activityWaitButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityWaitButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M12 0c6.623 0 12 5.377 12 12s-5.377 12-12 12-12-5.377-12-12 5.377-12 12-12zm0 1c6.071 0 11 4.929 11 11s-4.929 11-11 11-11-4.929-11-11 4.929-11 11-11zm0 11h6v1h-7v-9h1v8z"));
            grid.Children.Add(activityWaitButtonControl);

            var activityPauseButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityPauseButtonControl, 0);
            Grid.SetColumn(activityPauseButtonControl, 2);
            activityPauseButtonControl.SetBinding(IsVisibleProperty, new Binding("BreakTaskExists"));
            activityPauseButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[BreakCaption]"));
            activityPauseButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonValueProperty, new Binding("PauseActivitiesSumText"));
            activityPauseButtonControl.ActivityTabbed += OnActivityPauseTabbed;
            activityPauseButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityPauseButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M19.5,10H19V9a3,3,0,0,0-3-3H4A3,3,0,0,0,1,9V19a5.006,5.006,0,0,0,5,5h8a5.009,5.009,0,0,0,4.9-4A3.6,3.6,0,0,0,23,16.5v-3A3.5,3.5,0,0,0,19.5,10ZM14,22H6a3,3,0,0,1-3-3V9A1,1,0,0,1,4,8H16a1,1,0,0,1,1,1V19A3,3,0,0,1,14,22Zm7-5.5A1.621,1.621,0,0,1,19,18V12a1.621,1.621,0,0,1,2,1.5ZM9,3V1a1,1,0,0,1,2,0V3A1,1,0,0,1,9,3Zm4,0V1a1,1,0,0,1,2,0V3A1,1,0,0,1,13,3ZM5,3V1A1,1,0,0,1,7,1V3A1,1,0,0,1,5,3Z"));
            grid.Children.Add(activityPauseButtonControl);

            var activitiesLayout = new StackLayout()
            {
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 0
            };
            activitiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Activities"));
            activitiesLayout.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            BindableLayout.SetItemTemplate(activitiesLayout, new DataTemplate(LoadDataTemplate));

            var frame = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["LightFrameStyle"],
                Content = new StackLayout()
                {
                    Spacing = 0,
                    Children =
                    {
                        grid,
                        activitiesLayout
                    }
                }
            };
            frame.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: boolToInvertBoolConverter));

            var readOnlyOverlay = new ContentView
            {
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(readOnlyOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(readOnlyOverlay, AbsoluteLayoutFlags.All);
            readOnlyOverlay.SetBinding(IsVisibleProperty, new Binding("AllowEditing", converter: boolToInvertBoolConverter));
            readOnlyOverlay.SetDynamicResource(BackgroundColorProperty, "ReadOnlyTransparentColor");

            var mainLayout = new StackLayout()
            {
                Spacing = 0,
                Children =
                {
                    detailMenu,
                    goBackHeader,
                    new ScrollView()
                    {
                        Content = new StackLayout()
                        {
                            Spacing = 0,
                            Children =
                            {
                                loadingIndicator,
                                localNote,
                                new AbsoluteLayout()
                                {
                                    Children =
                                    {
                                        frame,
                                        readOnlyOverlay
                                    }
                                }
                            }
                        }
                    }
                }
            };
            mainLayout.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            Content = mainLayout;
        }
        #endregion

        #region methods
        /// <summary>
        /// Builds one row of the activity list: activity, quantity with unit and the time it was
        /// recorded. A tap or a swipe shows delete and edit, which get the row's activity.
        /// </summary>
        private object LoadDataTemplate()
        {
            // One SwipeView per activity item; its binding context is the item, which the labels
            // and swipe tiles inherit.
            var swipeView = new SwipeView();
            swipeView.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            swipeView.RightItems = new SwipeItems
            {
                CreateSwipeItem("ActionDeleteColor", "M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z", OnSwipeViewDeleteItem),
                CreateSwipeItem("ActionEditColor", "M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z", OnSwipeViewEditItem)
            };
            var rowTap = new TapGestureRecognizer();
            rowTap.Tapped += OnSwipeViewTabbed;
            swipeView.GestureRecognizers.Add(rowTap);

            var activityLabel = new Label { Margin = new Thickness(10, 5) };
            activityLabel.SetBinding(Label.TextProperty, "Activity");
            var quantityLabel = new Label { Margin = new Thickness(10, 5) };
            // Quantity has at most two decimals, and trailing zeros are dropped: 2.5 with unit
            // "m³" shows "2.5 m³", 3.0 shows "3 m³" and 1.256 shows "1.26 m³".
            quantityLabel.SetBinding(Label.TextProperty, new MultiBinding { StringFormat = "{0:0.##} {1}", Bindings = { new Binding("Quantity"), new Binding("LocalizedUnit") } });
            var timeLabel = new Label { Margin = new Thickness(10, 5) };
            // 24-hour clock, so a timestamp of 2:05 pm shows "14:05".
            timeLabel.SetBinding(Label.TextProperty, "Timestamp", stringFormat: "{0:HH:mm}");

            // The activity column takes the remaining width, and the quantity and time columns are
            // only as wide as their text.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(activityLabel, 0, 0);
            grid.Children.Add(quantityLabel, 1, 0);
            grid.Children.Add(timeLabel, 2, 0);
            swipeView.Content = grid;
            return swipeView;
        }

        /// <summary>
        /// One swipe action: a coloured tile with a white icon; a tap raises the handler with the
        /// row's activity as parameter.
        /// </summary>
        private static SwipeItemView CreateSwipeItem(string colorKey, string iconData, System.EventHandler tapped)
        {
            // Each call creates its own recognizer, so every tile binds its parameter to its own
            // row.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            var icon = new Xamarin.Forms.Shapes.Path
            {
                Fill = new SolidColorBrush(Color.White),
                WidthRequest = 24,
                HeightRequest = 24,
                Aspect = Stretch.Uniform,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Data = (Xamarin.Forms.Shapes.Geometry)new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString(iconData)
            };
            // The background is a dynamic resource, so a theme change recolours the tiles that
            // already exist.
            var tile = new StackLayout { WidthRequest = 64, Children = { icon } };
            tile.SetDynamicResource(BackgroundColorProperty, colorKey);
            tile.GestureRecognizers.Add(tap);
            return new SwipeItemView { Content = tile };
        }

        /// <summary>
        /// The ILayoutChange mode methods leave the layout unchanged in every mode.
        /// </summary>
        public void SetUIForViewMode() { }

        public void SetUIForModifyMode() { }

        public void SetUIForAddNewMode() { }
        #endregion
    }
}
