/*
 * Builds, in code, the item view for the page's price-supplement list. Each item is a swipe view
 * showing description, quantity and unit, with two swipe actions on its right side. The view
 * factory uses the label and swipe-action helpers, and it gets colors and converters through
 * GetStaticResource. Taps on the row and on each action hand the bound item to page handlers.
 */
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared
{
  public partial class DirectionsNoteDetailMainPage : BaseDetailTabPage, ILayoutChange
  {
    /// <summary>
    /// Path markup for the icon of the first right-side action, which is wired to
    /// OnSwipeViewDeleteItem. CreateSwipeAction parses it into a Geometry.
    /// </summary>
    private const string DeleteIconData = "M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z";
    private const string EditIconData = "M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z";

    private DataTemplate CreatePriceSupplementItemTemplate()
    {
      // With this factory overload, the list gets a new view tree, with its own gesture
      // recognizers, each time it needs an item view.
      return new DataTemplate(CreatePriceSupplementItemView);
    }

    private object CreatePriceSupplementItemView()
    {
      var swipeView = new SwipeView { StyleId = "_swipeView" };
      // Enabled state comes from ExistsInOptimize passed through the BoolToInvertBoolConverter
      // resource. The same binding also sets the visibility of each swipe action.
      swipeView.SetBinding(IsEnabledProperty, new Binding("ExistsInOptimize", converter: GetStaticResource<IValueConverter>("BoolToInvertBoolConverter")));
      // A dynamic resource lets the background follow later changes to PrimaryBackgroundColor.
      // Values from GetStaticResource are fixed when the view is created.
      swipeView.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
      swipeView.SetBinding(IsVisibleProperty, new Binding("IsVisible"));

      var rightItems = new SwipeItems
      {
        CreateSwipeAction(GetStaticResource<Color>("ActionDeleteColor"), OnSwipeViewDeleteItem, 24d, DeleteIconData),
        CreateSwipeAction(GetStaticResource<Color>("ActionEditColor"), OnSwipeViewEditItem, 16d, EditIconData)
      };
      swipeView.RightItems = rightItems;

      var itemTap = new TapGestureRecognizer();
      itemTap.Tapped += OnSwipeViewTabbed;
      // Binding "." makes the row's bound item the parameter passed to OnSwipeViewTabbed.
      itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
      swipeView.GestureRecognizers.Add(itemTap);

      // The star column 0 gives the description all leftover width, and the auto column 1 fits
      // quantity and unit. Row 1 is one unit tall and holds the separator.
      var contentGrid = new Grid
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

      var descriptionLabel = CreateItemLabel();
      descriptionLabel.Margin = new Thickness(10d, 0d);
      descriptionLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementDescription"));
      Grid.SetColumn(descriptionLabel, 0);
      Grid.SetRow(descriptionLabel, 0);
      contentGrid.Children.Add(descriptionLabel);

      var quantityLayout = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Margin = new Thickness(10d, 0d)
      };
      Grid.SetRow(quantityLayout, 0);
      Grid.SetColumn(quantityLayout, 1);

      var quantityLabel = CreateItemLabel();
      // The format "0.##" drops trailing zeros and keeps at most two decimals. For example, 3
      // shows as "3", 2.5 as "2.5" and 1.234 as "1.23".
      quantityLabel.SetBinding(Label.TextProperty, new Binding("PriceSupplementTotalQuantity", stringFormat: "{0:0.##}"));
      quantityLayout.Children.Add(quantityLabel);

      var unitLabel = CreateItemLabel();
      unitLabel.SetBinding(Label.TextProperty, new Binding("Unit", converter: GetStaticResource<IValueConverter>("enumTranslationConverter")));
      quantityLayout.Children.Add(unitLabel);

      contentGrid.Children.Add(quantityLayout);

      var separator = new BoxView
      {
        BackgroundColor = Color.White,
        HeightRequest = 1d
      };
      Grid.SetColumn(separator, 0);
      // Spanning both columns draws the line under both the description and the quantity.
      Grid.SetColumnSpan(separator, 2);
      Grid.SetRow(separator, 1);
      contentGrid.Children.Add(separator);

      swipeView.Content = contentGrid;
      return swipeView;
    }

    /// <summary>
    /// Builds one 64-unit-wide swipe button: a colored area with a centered white icon above a
    /// 2-unit row that holds a 1-unit white separator. The tapped handler gets the bound item as
    /// its parameter.
    /// </summary>
    private SwipeItemView CreateSwipeAction(Color backgroundColor, System.EventHandler tapped, double iconSize, string iconData)
    {
      var swipeItem = new SwipeItemView();
      swipeItem.SetBinding(IsVisibleProperty, new Binding("ExistsInOptimize", converter: GetStaticResource<IValueConverter>("BoolToInvertBoolConverter")));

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

      var actionLayout = new StackLayout
      {
        Padding = new Thickness(0d),
        Margin = new Thickness(0d),
        Spacing = 0d,
        Orientation = StackOrientation.Vertical,
        WidthRequest = 64d,
        BackgroundColor = backgroundColor
      };
      Grid.SetRow(actionLayout, 0);

      var tap = new TapGestureRecognizer();
      tap.Tapped += tapped;
      tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
      actionLayout.GestureRecognizers.Add(tap);

      var iconLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
      // Stretch.Uniform fits the path into the iconSize square while keeping its proportions.
      iconLayout.Children.Add(new Path
      {
        Fill = new SolidColorBrush(Color.White),
        StrokeThickness = 0d,
        HorizontalOptions = LayoutOptions.Center,
        HeightRequest = iconSize,
        WidthRequest = iconSize,
        Aspect = Stretch.Uniform,
        Data = (Geometry)new PathGeometryConverter().ConvertFromInvariantString(iconData)
      });
      actionLayout.Children.Add(iconLayout);
      grid.Children.Add(actionLayout);

      var separator = new BoxView
      {
        BackgroundColor = Color.White,
        HeightRequest = 1d
      };
      Grid.SetRow(separator, 1);
      grid.Children.Add(separator);

      swipeItem.Content = grid;
      return swipeItem;
    }

    /// <summary>
    /// Shared style for row labels. The text color is a dynamic resource, so it follows later
    /// changes to PrimaryTextColor.
    /// </summary>
    private static Label CreateItemLabel()
    {
      var label = new Label
      {
        VerticalTextAlignment = TextAlignment.Center,
        FontSize = 16d
      };
      label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
      return label;
    }

    /// <summary>
    /// Looks in the page's Resources first, then in the application's. If neither has the key,
    /// value stays null. The method then returns null for reference types but throws
    /// NullReferenceException when T is a value type such as Color. A stored value of another type
    /// throws InvalidCastException.
    /// </summary>
    private T GetStaticResource<T>(string key)
    {
      if (Resources != null && Resources.TryGetValue(key, out var value))
        return (T)value;
      Application.Current.Resources.TryGetValue(key, out value);
      return (T)value;
    }
  }
}
