/*
 * Builds, in code, the row view for one price supplement on the pump note detail page: a SwipeView
 * whose grid shows the description on the left, the quantity and translated unit on the right, and
 * a thin white separator underneath. The delete and edit swipe actions are built by
 * CreateSwipeItem and, like the row tap, call handlers on the owning page held in root. While the
 * bound ExistsInOptimize is true, the row is disabled and both actions are hidden, through an
 * inverting converter. Resources are looked up in the page first, then in the application, so root
 * must be set before LoadDataTemplate runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.Controls;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Views.Shared
{
    public partial class DetailMainPageForPumpNote : BaseDetailTabPage
    {
        private sealed partial class PriceSupplementItemTemplate
        {
            /// <summary>
            /// Owning page that supplies the event handlers and the first resource dictionary; if
            /// it is null, LoadDataTemplate throws on the first resource lookup.
            /// </summary>
            internal DetailMainPageForPumpNote root;

            /// <summary>
            /// Path markup that is parsed into a Geometry each time a delete swipe action is
            /// created.
            /// </summary>
            private const string DeleteIconData = "M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z";
            private const string EditIconData = "M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z";

            /// <summary>
            /// Each call builds a new, independent view tree; none of the bindings set a Source, so
            /// they resolve against whatever BindingContext the row receives.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var swipeView = new SwipeView { StyleId = "_swipeView" };
                // A missing converter key yields a null converter rather than an exception,
                // because casting null to IValueConverter succeeds.
                swipeView.SetBinding(VisualElement.IsEnabledProperty,
                    new Binding("ExistsInOptimize", converter: (IValueConverter)GetStaticResource("BoolToInvertBoolConverter")));
                // Dynamic rather than static, so the background follows later changes to the
                // PrimaryBackgroundColor resource.
                swipeView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");
                swipeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible"));

                var rightItems = new SwipeItems();
                // Items are shown in the order they are added, so delete sits before edit; the two
                // actions differ only in colour, handler, icon size and separator height.
                rightItems.Add(CreateSwipeItem("ActionDeleteColor", root.OnSwipeViewDeleteItem, 24d, DeleteIconData, 0.5));
                rightItems.Add(CreateSwipeItem("ActionEditColor", root.OnSwipeViewEditItem, 16d, EditIconData, 1d));
                swipeView.RightItems = rightItems;

                var itemTap = new TapGestureRecognizer();
                itemTap.Tapped += root.OnSwipeViewTabbed;
                // Binding "." passes the row's whole bound item to OnSwipeViewTabbed as the
                // command parameter, so the handler can tell which supplement was tapped.
                itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                swipeView.GestureRecognizers.Add(itemTap);

                // Column 0 takes whatever width column 1 (sized to quantity and unit) leaves; row
                // 1 is fixed at one unit to hold the separator.
                var grid = new Grid
                {
                    Margin = new Thickness(0d, 0d, 0d, 5d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1d) }
                    }
                };

                var descriptionLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d,
                    Margin = new Thickness(10d, 0d)
                };
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementDescription"));
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                grid.Children.Add(descriptionLabel);

                var quantityLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10d, 0d)
                };
                Grid.SetRow(quantityLayout, 0);
                Grid.SetColumn(quantityLayout, 1);

                var quantityLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d
                };
                // The format prints at most two decimals and drops trailing zeros: 3 shows as "3",
                // 2.50 as "2.5", and 1.256 as "1.26".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementTotalQuantity", stringFormat: "{0:0.##}"));
                quantityLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                quantityLayout.Children.Add(quantityLabel);

                var unitLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16d
                };
                // The Unit value goes through enumTranslationConverter before display rather than
                // being shown as its raw value.
                unitLabel.SetBinding(Label.TextProperty,
                    new Binding("Unit", converter: (IValueConverter)GetStaticResource("enumTranslationConverter")));
                unitLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                quantityLayout.Children.Add(unitLabel);

                grid.Children.Add(quantityLayout);

                var separator = new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1d
                };
                Grid.SetColumn(separator, 0);
                // Spanning both columns makes the separator run under the description and the
                // quantity alike.
                Grid.SetColumnSpan(separator, 2);
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                swipeView.Content = grid;
                return swipeView;
            }

            /// <summary>
            /// Creates one swipe action: a coloured tap area holding a centred white icon, with a
            /// white separator of the given height below it. The tapped handler receives the bound
            /// item as its command parameter.
            /// </summary>
            private SwipeItemView CreateSwipeItem(string colorKey, EventHandler tapped, double iconSize, string iconData, double separatorHeight)
            {
                var swipeItem = new SwipeItemView();
                // Repeats the row's inverted ExistsInOptimize binding, so the action is hidden
                // whenever the row is disabled.
                swipeItem.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ExistsInOptimize", converter: (IValueConverter)GetStaticResource("BoolToInvertBoolConverter")));

                // The second row is a fixed two units high, so a separatorHeight of 0.5 or 1
                // leaves part of that row empty.
                var grid = new Grid
                {
                    RowSpacing = 0d,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(2d) }
                    }
                };

                // colorKey must resolve to a Color; if the lookup returns null, unboxing it to
                // Color throws here.
                var actionLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    Spacing = 0d,
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 64d,
                    BackgroundColor = (Color)GetStaticResource(colorKey)
                };
                Grid.SetRow(actionLayout, 0);

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                actionLayout.GestureRecognizers.Add(tap);

                var iconLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                // Uniform aspect scales the path to fit the iconSize square without distorting it,
                // so 24 and 16 produce the same shape at two sizes.
                var icon = new Path
                {
                    Fill = new SolidColorBrush(Color.White),
                    StrokeThickness = 0d,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = iconSize,
                    WidthRequest = iconSize,
                    Aspect = Stretch.Uniform,
                    Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString(iconData)
                };
                iconLayout.Children.Add(icon);
                actionLayout.Children.Add(iconLayout);
                grid.Children.Add(actionLayout);

                var separator = new BoxView
                {
                    BackgroundColor = Color.White,
                    HeightRequest = separatorHeight
                };
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                swipeItem.Content = grid;
                return swipeItem;
            }

            /// <summary>
            /// Returns the page's entry for key when one exists, otherwise the application's, and
            /// null when neither has it or there is no current application.
            /// </summary>
            private object GetStaticResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                return null;
            }
        }
    }
}
