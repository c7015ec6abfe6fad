/*
 * Builds, in code, the item template for a swipeable list of price supplements: each row shows a
 * description with a quantity and unit, and swiping left reveals two actions, one on a red-styled
 * panel and one on an edit-styled panel. Taps on either action or on the row itself raise the
 * page's OnSwipeViewDeleteItem, OnSwipeViewEditItem and OnSwipeViewTabbed handlers, and each
 * passes the row's bound item as the recognizer's CommandParameter. The ExistsInOptimize value,
 * run through the same converter, switches off both actions and the swipe view together.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class BulkMaterialDetailMainPage : BaseDetailTabPage, DeliverynoteOnGlass.Interfaces.ILayoutChange
    {
        /// <summary>
        /// Returns a template whose factory runs once per realized row, so every row gets its own
        /// views, gesture recognizers and handler subscriptions. Each row's binding context is its
        /// list item, so every path binding here reads a property of that item.
        /// </summary>
        DataTemplate LoadDataTemplate() =>
            new DataTemplate(() =>
            {
                // Looks in the page's own resources first and falls back to the application
                // dictionary, so a page-level entry overrides an app-wide one with the same key.
                // The lookup and the casts at the call sites happen while the row is built, unlike
                // the dynamic resources set further down.
                object FindStaticResource(string key) =>
                    Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

                // Action panel for the delete swipe item: a fixed 64-unit-wide column in the
                // ActionDeleteColor resource.
                var deleteButton = new StackLayout
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64,
                    BackgroundColor = (Color)FindStaticResource("ActionDeleteColor"),
                    Children =
                    {
                        new StackLayout
                        {
                            // CenterAndExpand keeps the 24x24 icon vertically centred however tall
                            // the row grows.
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                new Path
                                {
                                    // The string is parsed as a named color by the brush
                                    // converter. The path data below is drawn scaled to the
                                    // requested size by Stretch.Uniform.
                                    Fill = new BrushTypeConverter().ConvertFromInvariantString("White") as Brush,
                                    StrokeThickness = 0,
                                    HorizontalOptions = LayoutOptions.Center,
                                    HeightRequest = 24,
                                    WidthRequest = 24,
                                    Aspect = Stretch.Uniform,
                                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z")
                                }
                            }
                        }
                    }
                };
                // Row 0 of the two-row grid built below. That grid's star row takes the height,
                // and its 2-unit row holds the separator.
                Grid.SetRow(deleteButton, 0);
                var deleteTap = new TapGestureRecognizer();
                deleteTap.Tapped += OnSwipeViewDeleteItem;
                // Binding "." hands the whole row item to the handler, which can read it back from
                // the recognizer's CommandParameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteButton.GestureRecognizers.Add(deleteTap);

                var deleteSeparator = new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1
                };
                Grid.SetRow(deleteSeparator, 1);

                var deleteItem = new SwipeItemView
                {
                    Content = new Grid
                    {
                        RowDefinitions = { new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = new GridLength(2) } },
                        RowSpacing = 0,
                        Padding = new Thickness(0),
                        Margin = new Thickness(0),
                        Children =
                        {
                            deleteButton,
                            deleteSeparator
                        }
                    }
                };
                // Hides this action whenever the converted ExistsInOptimize value is false. The
                // edit item and the swipe view's IsEnabled use the same binding, so one flag locks
                // all row interaction together.
                deleteItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExistsInOptimize", converter: (IValueConverter)FindStaticResource("BoolToInvertBoolConverter")));

                // Same layout as the delete panel, but in ActionEditColor and with a smaller 16x16
                // icon.
                var editButton = new StackLayout
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64,
                    BackgroundColor = (Color)FindStaticResource("ActionEditColor"),
                    Children =
                    {
                        new StackLayout
                        {
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                new Path
                                {
                                    Fill = new BrushTypeConverter().ConvertFromInvariantString("White") as Brush,
                                    StrokeThickness = 0,
                                    WidthRequest = 16,
                                    HeightRequest = 16,
                                    HorizontalOptions = LayoutOptions.Center,
                                    Aspect = Stretch.Uniform,
                                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z")
                                }
                            }
                        }
                    }
                };
                Grid.SetRow(editButton, 0);
                var editTap = new TapGestureRecognizer();
                editTap.Tapped += OnSwipeViewEditItem;
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editButton.GestureRecognizers.Add(editTap);

                var editSeparator = new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1
                };
                Grid.SetRow(editSeparator, 1);

                var editItem = new SwipeItemView
                {
                    Content = new Grid
                    {
                        RowSpacing = 0,
                        RowDefinitions = { new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = new GridLength(2) } },
                        Padding = new Thickness(0),
                        Margin = new Thickness(0),
                        Children =
                        {
                            editButton,
                            editSeparator
                        }
                    }
                };
                // Same converted ExistsInOptimize binding as the delete item, so both actions
                // appear or disappear as a pair.
                editItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExistsInOptimize", converter: (IValueConverter)FindStaticResource("BoolToInvertBoolConverter")));

                // RightItems are revealed by swiping the row to the left. Delete is listed first,
                // so it sits before the edit action.
                SwipeView swipeView = new SwipeView
                {
                    StyleId = "_swipeView",
                    RightItems = new SwipeItems
                    {
                        deleteItem,
                        editItem
                    }
                };
                // Disabling the swipe view blocks swiping as well as the row tap added below.
                swipeView.SetBinding(VisualElement.IsEnabledProperty, new Binding("ExistsInOptimize", converter: (IValueConverter)FindStaticResource("BoolToInvertBoolConverter")));
                // Set as a dynamic resource, so the background follows later changes to
                // PrimaryBackgroundColor without rebuilding rows.
                swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                // Lets each item hide its own row through its IsVisible property.
                swipeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible"));

                var rowTap = new TapGestureRecognizer();
                // Tap on the row body itself, separate from the two action taps, and also carrying
                // the row item as its parameter.
                rowTap.Tapped += OnSwipeViewTabbed;
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                swipeView.GestureRecognizers.Add(rowTap);

                // Column 0 is the star column, so the description takes all width the quantity
                // column leaves over.
                var descriptionLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Convert.ToDouble("16"),
                    Margin = new Thickness(10, 0)
                };
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementDescription"));
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var quantityLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Convert.ToDouble("16")
                };
                // The format "0.##" keeps at most two decimals and drops trailing zeros: 12.5
                // shows "12.5", 3.456 shows "3.46", and 4.0 shows "4".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementTotalQuantity", stringFormat: "{0:0.##}"));
                quantityLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var unitLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Convert.ToDouble("16")
                };
                // Unit is shown through the enumTranslationConverter resource rather than its raw
                // value.
                unitLabel.SetBinding(Label.TextProperty, new Binding("Unit", converter: (IValueConverter)FindStaticResource("enumTranslationConverter")));
                unitLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                // Quantity and unit sit side by side in the auto-width column 1, which is sized to
                // their combined text.
                var quantityLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0),
                    Children =
                    {
                        quantityLabel,
                        unitLabel
                    }
                };
                Grid.SetRow(quantityLayout, 0);
                Grid.SetColumn(quantityLayout, 1);

                // White 1-unit line under the row, spanning both columns in the 1-unit-high grid
                // row 1.
                var separator = new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1
                };
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                Grid.SetRow(separator, 1);

                // Two columns (star, auto) by two rows (auto content, 1-unit separator), with a
                // 5-unit gap below each row.
                var mainGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = new GridLength(1) } },
                    Children =
                    {
                        descriptionLabel,
                        quantityLayout,
                        separator
                    }
                };

                // The grid becomes the swipe view's visible content. The swipe items only appear
                // while a swipe is in progress.
                swipeView.Content = mainGrid;

                return swipeView;
            });
    }
}
