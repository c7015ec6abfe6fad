/*
 * Builds in code the row layout for one surcharge item: a SwipeView showing a description, a
 * quantity with a translated unit and a thin separator, plus two right-side swipe actions. The two
 * actions and a tap on the row call the page's handlers OnSwipeViewDeleteItem, OnSwipeViewEditItem
 * and OnSwipeViewTabbed. Every binding path is resolved against the row's data context, and each
 * tap recognizer hands that whole context to its handler as the command parameter. Converters,
 * colours and styles come through FindResource, which checks the page's resources before the
 * application's.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class DetailMainPage : BaseDetailTabPage
    {
        /// <summary>
        /// Creates a new tree of controls on every call, so no view or gesture recognizer is shared
        /// between rows.
        /// </summary>
        private object LoadDataTemplate()
        {
            var swipeView = new SwipeView
            {
                StyleId = "_swipeView",
            };
            // The inverting converter turns ExistsInOptimize true into IsEnabled false, so a row
            // already in optimize cannot be swiped or tapped.
            swipeView.SetBinding(VisualElement.IsEnabledProperty, "ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter"));
            swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
            // TwoWay lets a change to the view's visibility be written back to the item's
            // IsVisible property as well as read from it.
            swipeView.SetBinding(VisualElement.IsVisibleProperty, "IsVisible", mode: BindingMode.TwoWay);

            var rightItems = new SwipeItems();

            // Delete
            var deleteTap = new TapGestureRecognizer();
            deleteTap.Tapped += OnSwipeViewDeleteItem;
            // The "." path binds the whole row item, so the handler gets the item itself as the
            // tap parameter rather than one of its properties.
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var deleteButton = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                WidthRequest = 64,
                BackgroundColor = (Color)FindResource("ActionDeleteColor"),
                GestureRecognizers = { deleteTap },
                Children =
                {
                    new StackLayout
                    {
                        // Centers the icon vertically inside the 64-wide coloured column.
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new Path
                            {
                                // Converting "White" through BrushTypeConverter yields the same
                                // solid brush that the string would give in XAML.
                                Fill = (Brush)new BrushTypeConverter().ConvertFromInvariantString("White"),
                                StrokeThickness = 0,
                                HorizontalOptions = LayoutOptions.Center,
                                HeightRequest = 24,
                                WidthRequest = 24,
                                Aspect = Stretch.Uniform,
                                Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z"),
                            }
                        }
                    }
                }
            };
            // Row 0 is the star row and takes all the height the 2-unit separator row leaves.
            Grid.SetRow(deleteButton, 0);

            var deleteSeparator = new BoxView
            {
                BackgroundColor = Color.White,
                HeightRequest = 1,
            };
            Grid.SetRow(deleteSeparator, 1);

            var deleteItem = new SwipeItemView
            {
                Content = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, 2"),
                    RowSpacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Children = { deleteButton, deleteSeparator }
                },
            };
            // Hidden under the same rule that disables the whole swipe view, so optimized rows
            // show no delete action.
            deleteItem.SetBinding(VisualElement.IsVisibleProperty, "ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter"));
            rightItems.Add(deleteItem);

            // Edit Logic
            var editTap = new TapGestureRecognizer();
            editTap.Tapped += OnSwipeViewEditItem;
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var editButton = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                WidthRequest = 64,
                BackgroundColor = (Color)FindResource("ActionEditColor"),
                GestureRecognizers = { editTap },
                Children =
                {
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new Path
                            {
                                // This icon is drawn at 16 by 16, smaller than the 24 by 24 delete
                                // icon.
                                Fill = (Brush)new BrushTypeConverter().ConvertFromInvariantString("White"),
                                StrokeThickness = 0,
                                WidthRequest = 16,
                                HeightRequest = 16,
                                HorizontalOptions = LayoutOptions.Center,
                                Aspect = Stretch.Uniform,
                                Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z"),
                            }
                        }
                    }
                }
            };
            Grid.SetRow(editButton, 0);

            var editSeparator = new BoxView
            {
                BackgroundColor = Color.White,
                HeightRequest = 1,
            };
            Grid.SetRow(editSeparator, 1);

            var editItem = new SwipeItemView
            {
                Content = new Grid
                {
                    RowSpacing = 0,
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, 2"),
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Children = { editButton, editSeparator }
                },
            };
            editItem.SetBinding(VisualElement.IsVisibleProperty, "ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter"));
            rightItems.Add(editItem);

            // Both actions reveal on the right, delete first and edit second, in the order they
            // were added.
            swipeView.RightItems = rightItems;

            var swipeViewTap = new TapGestureRecognizer();
            // A tap on the row body goes to OnSwipeViewTabbed with the same row item as parameter.
            swipeViewTap.Tapped += OnSwipeViewTabbed;
            swipeViewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            swipeView.GestureRecognizers.Add(swipeViewTap);

            var descriptionLabel = new Label
            {
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                FontSize = 16,
                Margin = new Thickness(10, 0),
            };
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetRow(descriptionLabel, 0);
            descriptionLabel.SetBinding(Label.TextProperty, "PriceSupplementDescription");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var quantityLabel = new Label
            {
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                FontSize = 16,
            };
            // The format "0.##" keeps at most two decimals and drops trailing zeros: 3.5 shows
            // "3.5", 2.0 shows "2", 1.257 shows "1.26".
            quantityLabel.SetBinding(Label.TextProperty, "PriceSupplementTotalQuantity", stringFormat: "{0:0.##}");
            quantityLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var unitLabel = new Label
            {
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                FontSize = 16,
            };
            // The Unit value is shown through whatever converter is registered under the key
            // enumTranslationConverter.
            unitLabel.SetBinding(Label.TextProperty, "Unit", converter: (IValueConverter)FindResource("enumTranslationConverter"));
            unitLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var quantityLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 0),
                Children = { quantityLabel, unitLabel }
            };
            Grid.SetRow(quantityLayout, 0);
            Grid.SetColumn(quantityLayout, 1);

            var separator = new BoxView
            {
                BackgroundColor = Color.White,
                HeightRequest = 1
            };
            Grid.SetColumn(separator, 0);
            // Spanning both columns makes the separator run under the description and the quantity
            // alike.
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 1);

            // The star column gives the description all width not used by the auto-sized quantity,
            // and the 5-unit bottom margin spaces the rows apart.
            swipeView.Content = new Grid
            {
                Margin = new Thickness(0, 0, 0, 5),
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = new GridLength(1) } },
                Children = { descriptionLabel, quantityLayout, separator }
            };

            return swipeView;
        }

        private object FindResource(string key)
        {
            // Page-level resources win over application ones when both hold the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application lookup uses the indexer instead of TryGetValue, and returns null
            // when there is no current application; the callers cast the result directly, for
            // example to Color or IValueConverter.
            return Application.Current?.Resources[key];
        }
    }
}
