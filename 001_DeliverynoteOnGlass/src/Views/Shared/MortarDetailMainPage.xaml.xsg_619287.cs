/*
 * Builds, in code, one list row: a SwipeView whose right-hand swipe items are a delete button and
 * an edit button, and whose content shows a description, a quantity with its unit, and a separator
 * line. Every binding reads the row's data item: ExistsInOptimize, inverted, disables the row and
 * hides both swipe items, while the other properties fill the labels. Taps on the two buttons and
 * on the row go to handlers on root, each receiving the bound item as its command parameter.
 * Colours and converters come from FindStaticResource, which searches parentValues and then the
 * application resources, so every key used here must be resolvable before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
namespace DeliverynoteOnGlass.Views.Shared {
    public partial class MortarDetailMainPage : BaseDetailTabPage {
        private sealed partial class hd {
            /// <summary>
            /// Each call builds a new, independent view tree, so no views are shared between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                SwipeView swipeView = new SwipeView();
                // The swipe view gets its own NameScope so that the "_swipeView" name is
                // registered separately for each row instead of in one shared scope.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(swipeView, nameScope);
                ((INameScope)nameScope).RegisterName("_swipeView", swipeView);
                // StyleId is only filled in when nothing has set it yet, and it reuses the
                // registered name.
                if (swipeView.StyleId == null) {
                    swipeView.StyleId = "_swipeView";
                }
                // With the inverting converter, an item whose ExistsInOptimize is true gets
                // IsEnabled false. A missing converter key throws KeyNotFoundException while the
                // template is being built.
                swipeView.SetBinding(VisualElement.IsEnabledProperty, new Binding("ExistsInOptimize", converter: FindStaticResource<IValueConverter>("BoolToInvertBoolConverter")));
                // A dynamic resource follows later changes to the resource value. The static
                // lookups through FindStaticResource are read once, at build time.
                swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                swipeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible"));

                SwipeItems swipeItems = new SwipeItems();

                SwipeItemView deleteItem = new SwipeItemView();
                // Same inverted binding as the row's IsEnabled, so the delete item is hidden
                // whenever ExistsInOptimize is true.
                deleteItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExistsInOptimize", converter: FindStaticResource<IValueConverter>("BoolToInvertBoolConverter")));
                // The star row holds the button. The 2-unit row holds the separator, whose
                // HeightRequest is 1, below it.
                Grid deleteGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(2) }
                    },
                    RowSpacing = 0d,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                // The 64-unit WidthRequest sets how wide the revealed delete action is.
                StackLayout deleteButton = new StackLayout {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0d,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64d,
                    BackgroundColor = FindStaticResource<Color>("ActionDeleteColor")
                };
                Grid.SetRow(deleteButton, 0);
                TapGestureRecognizer deleteTap = new TapGestureRecognizer();
                deleteTap.Tapped += root.OnSwipeViewDeleteItem;
                // Binding to "." passes the row's own data item as CommandParameter, so the
                // handler can tell which item was tapped.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteButton.GestureRecognizers.Add(deleteTap);
                StackLayout deleteIconLayout = new StackLayout {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The icon geometry is parsed from path markup on every build. Uniform stretch
                // keeps its aspect ratio inside the 24 by 24 box.
                Path deleteIcon = new Path {
                    Fill = new SolidColorBrush(Color.White),
                    StrokeThickness = 0d,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    Aspect = Stretch.Uniform,
                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z")
                };
                deleteIconLayout.Children.Add(deleteIcon);
                deleteButton.Children.Add(deleteIconLayout);
                deleteGrid.Children.Add(deleteButton);
                // A white 1-unit line that separates the swipe actions.
                BoxView deleteSeparator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetRow(deleteSeparator, 1);
                deleteGrid.Children.Add(deleteSeparator);
                deleteItem.Content = deleteGrid;
                swipeItems.Add(deleteItem);

                // Built the same way as the delete item, but with its own colour key, handler and
                // a smaller 16 by 16 icon.
                SwipeItemView editItem = new SwipeItemView();
                editItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("ExistsInOptimize", converter: FindStaticResource<IValueConverter>("BoolToInvertBoolConverter")));
                Grid editGrid = new Grid {
                    RowSpacing = 0d,
                    RowDefinitions = new RowDefinitionCollection {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(2) }
                    },
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                StackLayout editButton = new StackLayout {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0d,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64d,
                    BackgroundColor = FindStaticResource<Color>("ActionEditColor")
                };
                Grid.SetRow(editButton, 0);
                TapGestureRecognizer editTap = new TapGestureRecognizer();
                editTap.Tapped += root.OnSwipeViewEditItem;
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editButton.GestureRecognizers.Add(editTap);
                StackLayout editIconLayout = new StackLayout {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Path editIcon = new Path {
                    Fill = new SolidColorBrush(Color.White),
                    StrokeThickness = 0d,
                    WidthRequest = 16d,
                    HeightRequest = 16d,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Stretch.Uniform,
                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString("M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z")
                };
                editIconLayout.Children.Add(editIcon);
                editButton.Children.Add(editIconLayout);
                editGrid.Children.Add(editButton);
                BoxView editSeparator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetRow(editSeparator, 1);
                editGrid.Children.Add(editSeparator);
                editItem.Content = editGrid;
                swipeItems.Add(editItem);

                // Both items are right-side swipe items, added in order: delete first, then edit.
                swipeView.RightItems = swipeItems;

                // Tapping the row itself, rather than a swipe action, goes to OnSwipeViewTabbed
                // with the same item parameter.
                TapGestureRecognizer rowTap = new TapGestureRecognizer();
                rowTap.Tapped += root.OnSwipeViewTabbed;
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                swipeView.GestureRecognizers.Add(rowTap);

                // Column 0 (star) takes the remaining width for the description, and column 1
                // (auto) sizes to the quantity and unit. Row 1, 1 unit high, holds the separator.
                // The bottom margin of 5 spaces consecutive rows apart.
                Grid contentGrid = new Grid {
                    Margin = new Thickness(0, 0, 0, 5),
                    ColumnDefinitions = new ColumnDefinitionCollection {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions = new RowDefinitionCollection {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                Label descriptionLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d,
                    Margin = new Thickness(10, 0)
                };
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementDescription"));
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                contentGrid.Children.Add(descriptionLabel);

                StackLayout quantityLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0)
                };
                Grid.SetRow(quantityLayout, 0);
                Grid.SetColumn(quantityLayout, 1);

                Label quantityLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d
                };
                // The "0.##" format keeps at most two decimals and drops trailing zeros. For
                // example, 12.5 shows as "12.5", 3.456 as "3.46" and 4.0 as "4".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementTotalQuantity", stringFormat: "{0:0.##}"));
                quantityLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                quantityLayout.Children.Add(quantityLabel);

                Label unitLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d
                };
                // The Unit value is shown through the converter registered as
                // "enumTranslationConverter", not as its raw value.
                unitLabel.SetBinding(Label.TextProperty, new Binding("Unit", converter: FindStaticResource<IValueConverter>("enumTranslationConverter")));
                unitLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                quantityLayout.Children.Add(unitLabel);

                contentGrid.Children.Add(quantityLayout);

                BoxView rowSeparator = new BoxView {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                // The separator sits in row 1 and spans both columns, so it runs under the
                // description and the quantity.
                Grid.SetColumn(rowSeparator, 0);
                Grid.SetColumnSpan(rowSeparator, 2);
                Grid.SetRow(rowSeparator, 1);
                contentGrid.Children.Add(rowSeparator);

                swipeView.Content = contentGrid;
                return swipeView;
            }

            /// <summary>
            /// Searches parentValues in their stored order and returns the first match. An
            /// element's Resources are only read when IsResourcesCreated is true; otherwise the
            /// element is tried as a ResourceDictionary itself, and anything else is skipped. The
            /// cast to T throws InvalidCastException if the stored value has another type.
            /// </summary>
            private T FindStaticResource<T>(string key) {
                foreach (object element in parentValues) {
                    ResourceDictionary resources = element is IResourcesProvider provider && provider.IsResourcesCreated
                        ? provider.Resources
                        : element as ResourceDictionary;
                    if (resources != null && resources.TryGetValue(key, out object value)) {
                        return (T)value;
                    }
                }
                // Checked only after parentValues has no match. If Application.Current is null or
                // has no resources, the pattern fails and the lookup falls through to the
                // exception.
                if (Application.Current is IResourcesProvider application && application.IsResourcesCreated
                    && application.Resources.TryGetValue(key, out object applicationValue)) {
                    return (T)applicationValue;
                }
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
