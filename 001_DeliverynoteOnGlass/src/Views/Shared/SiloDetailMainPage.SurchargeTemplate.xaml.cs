/*
 * Builds, in code, one row of a surcharge list on the silo detail page and hands it back as a
 * SwipeView. The nested class holds a reference to the owning page in root; LoadDataTemplate reads
 * converters and colors through FindResource, which tries the page's resources before the
 * application's, and wires the page's handlers to the row's taps. The row's content shows the
 * description, then the quantity and unit, above a one-unit separator line. Swiping reveals two
 * right-hand actions, delete and edit, each bound to the same flag as the row's enabled state.
 */
namespace DeliverynoteOnGlass.Views.Shared {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Shapes;


    public partial class SiloDetailMainPage : BaseDetailTabPage {
        private sealed partial class iy {
            /// <summary>
            /// Owning page; it must be assigned before LoadDataTemplate runs, because FindResource
            /// dereferences it on the first binding and the tap handlers are taken from it.
            /// </summary>
            internal SiloDetailMainPage root;

            /// <summary>
            /// Builds a new view tree on every call, so each row gets its own controls, name scope
            /// and recognizers; the returned object is the SwipeView, with all other elements
            /// nested below it.
            /// </summary>
            internal object LoadDataTemplate() {
                var swipeView = new SwipeView();
                // A fresh scope per row keeps the registered name "_swipeView" unique within that
                // row instead of clashing across rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(swipeView, nameScope);
                ((INameScope)nameScope).RegisterName("_swipeView", swipeView);
                // StyleId is only filled in when unset, so an existing value is left alone.
                if (swipeView.StyleId == null) {
                    swipeView.StyleId = "_swipeView";
                }

                // The inverted converter turns ExistsInOptimize true into IsEnabled false, so rows
                // flagged that way cannot be interacted with; the cast fails if the resource under
                // that key is not an IValueConverter.
                swipeView.SetBinding(VisualElement.IsEnabledProperty,
                    new Binding("ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter")));
                swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                // TwoWay means a change to the SwipeView's IsVisible is also written back to the
                // bound item's IsVisible property.
                swipeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.TwoWay));

                var swipeItems = new SwipeItems();

                var deleteItem = new SwipeItemView();
                // Same inverted flag as the row's IsEnabled, so both swipe actions are hidden
                // exactly when the row is disabled.
                deleteItem.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter")));
                // The star row takes the colored action area; the fixed two-unit row holds the
                // one-unit white separator, keeping it aligned with the row content's separator.
                var deleteGrid = new Grid {
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(2) }
                    },
                    RowSpacing = 0d,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d)
                };
                var deleteStack = new StackLayout {
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    Spacing = 0d,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64d
                };
                Grid.SetRow(deleteStack, 0);
                // Cast straight to Color, so the resource must hold a Color value or the cast
                // throws.
                deleteStack.BackgroundColor = (Color)FindResource("ActionDeleteColor");
                var deleteTap = new TapGestureRecognizer();
                deleteTap.Tapped += new EventHandler(root.OnSwipeViewDeleteItem);
                // Binding to "." passes the row's binding context as the parameter, letting the
                // page's handler tell which item was tapped from the sender.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteStack.GestureRecognizers.Add(deleteTap);
                var deleteIconStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                // The geometry string is parsed with the invariant culture, so decimal points read
                // the same on every device locale.
                var deleteIcon = new Path {
                    Fill = new SolidColorBrush(Color.White),
                    StrokeThickness = 0d,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    Aspect = Stretch.Uniform,
                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z")
                };
                deleteIconStack.Children.Add(deleteIcon);
                deleteStack.Children.Add(deleteIconStack);
                deleteGrid.Children.Add(deleteStack);
                var deleteSeparator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetRow(deleteSeparator, 1);
                deleteGrid.Children.Add(deleteSeparator);
                deleteItem.Content = deleteGrid;
                // Delete is added before edit, which sets the order in which the two actions
                // appear in RightItems.
                swipeItems.Add(deleteItem);

                // Built the same way as the delete action, differing only in its background color
                // resource, icon geometry and size, and tap handler.
                var editItem = new SwipeItemView();
                editItem.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ExistsInOptimize", converter: (IValueConverter)FindResource("BoolToInvertBoolConverter")));
                var editGrid = new Grid {
                    RowSpacing = 0d,
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(2) }
                    },
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d)
                };
                var editStack = new StackLayout {
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    Spacing = 0d,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64d
                };
                Grid.SetRow(editStack, 0);
                editStack.BackgroundColor = (Color)FindResource("ActionEditColor");
                var editTap = new TapGestureRecognizer();
                // Each tap recognizer is a separate object, so the delete, edit and row handlers
                // fire independently.
                editTap.Tapped += new EventHandler(root.OnSwipeViewEditItem);
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editStack.GestureRecognizers.Add(editTap);
                var editIconStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                var editIcon = new Path {
                    Fill = new SolidColorBrush(Color.White),
                    StrokeThickness = 0d,
                    WidthRequest = 16d,
                    HeightRequest = 16d,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Stretch.Uniform,
                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z")
                };
                editIconStack.Children.Add(editIcon);
                editStack.Children.Add(editIconStack);
                editGrid.Children.Add(editStack);
                var editSeparator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetRow(editSeparator, 1);
                editGrid.Children.Add(editSeparator);
                editItem.Content = editGrid;
                swipeItems.Add(editItem);

                // Only right items are set, so the actions appear when swiping in one direction;
                // no left items exist.
                swipeView.RightItems = swipeItems;

                var rowTap = new TapGestureRecognizer();
                // Tapping the row body outside the action area goes to OnSwipeViewTabbed, with the
                // same binding-context parameter.
                rowTap.Tapped += new EventHandler(root.OnSwipeViewTabbed);
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                swipeView.GestureRecognizers.Add(rowTap);

                // Column zero stretches for the description while column one sizes to the
                // quantity; the five-unit bottom margin spaces consecutive rows.
                var contentGrid = new Grid {
                    Margin = new Thickness(0d, 0d, 0d, 5d),
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                var descriptionLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementDescription"));
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                descriptionLabel.FontSize = 16d;
                descriptionLabel.Margin = new Thickness(10d, 0d);
                contentGrid.Children.Add(descriptionLabel);

                var quantityStack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10d, 0d)
                };
                Grid.SetRow(quantityStack, 0);
                Grid.SetColumn(quantityStack, 1);

                var quantityLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                // The custom format keeps at most two decimals and drops trailing zeros, so 2.456
                // shows as "2.46", 3.50 as "3.5" and 12 as "12".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementTotalQuantity", stringFormat: "{0:0.##}"));
                quantityLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                quantityLabel.FontSize = 16d;
                quantityStack.Children.Add(quantityLabel);

                var unitLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                // Unit goes through the translation converter instead of showing the raw value's
                // text.
                unitLabel.SetBinding(Label.TextProperty,
                    new Binding("Unit", converter: (IValueConverter)FindResource("enumTranslationConverter")));
                unitLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                unitLabel.FontSize = 16d;
                quantityStack.Children.Add(unitLabel);

                contentGrid.Children.Add(quantityStack);

                var separator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetColumn(separator, 0);
                // Spanning both columns lets the separator run under the description and the
                // quantity alike.
                Grid.SetColumnSpan(separator, 2);
                Grid.SetRow(separator, 1);
                contentGrid.Children.Add(separator);

                swipeView.Content = contentGrid;
                return swipeView;
            }

            /// <summary>
            /// Looks in the page's own dictionary first and only falls back to the application
            /// dictionary when the page has none or lacks the key.
            /// </summary>
            private object FindResource(string key) {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value)) {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
