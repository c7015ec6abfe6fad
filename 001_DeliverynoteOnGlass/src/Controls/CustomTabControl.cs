/*
 * Builds a tab control from the TabItems collection. On each collection change, every item's
 * visibility is set from IsNoteTypeRight and ReDraw rebuilds the whole view: a tab strip with one
 * column per visible item, and a content area. SelectedIndex is a position in TabItems, hidden
 * items included, while strip columns and indicators count visible items only;
 * _indicatorCounterDictionary maps the first to the second. Tapping a column sets SelectedIndex,
 * which shows that item's indicator, puts its Content into the content area and raises
 * SelectionChanged. ReDraw replaces the content area and indicators, so the selection is reapplied
 * after each redraw.
 */
using DeliverynoteOnGlass.Args;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeliverynoteOnGlass.Controls
{
    /// <summary>
    /// ContentProperty sends children declared in XAML into TabItems, so items can be nested
    /// directly inside the control's tag.
    /// </summary>
    [Preserve (AllMembers = true)]
    [ContentProperty("TabItems")]
    public class CustomTabControl : ContentView, System.IDisposable
    {
        #region ALL PROPERTIES ARE THE SAME AS IN TABVIEW CONTROL
        /// <summary>
        /// The default of -1 means nothing is selected; any other value is read as a position in
        /// TabItems, not as a strip column.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CustomTabControl), defaultValue: -1, BindingMode.TwoWay, propertyChanged: OnTabControlSelectedIndexPropertyChanged);
        /// <summary>
        /// ReDraw reads this value as the height of the strip's single row.
        /// </summary>
        public static readonly BindableProperty TabStripHeightProperty = BindableProperty.Create(nameof(TabStripHeight), typeof(double), typeof(CustomTabControl), defaultValue: (double)50, BindingMode.TwoWay, propertyChanged: OnTabControlTapStripHeaderHeightPropertyChanged);
        /// <summary>
        /// ReDraw reads this flag to decide whether the strip is placed below the content (true) or
        /// above it.
        /// </summary>
        public static readonly BindableProperty TabStripIsBottomPlacedProperty = BindableProperty.Create(nameof(TabStripIsBottomPlaced), typeof(bool), typeof(CustomTabControl), defaultValue: true, BindingMode.TwoWay, propertyChanged: OnTabControlTabStripIsBottomPlacedPropertyChanged);
        public static readonly BindableProperty TabStripBackgroundColorProperty = BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(CustomTabControl), defaultValue: Color.Transparent, BindingMode.TwoWay, propertyChanged: OnTabControlTabStripBackgroundColorPropertyChanged);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set
            {
                // When the value differs, SetValue runs
                // OnTabControlSelectedIndexPropertyChanged, which applies content, indicator and
                // the event for the new value. An unchanged value raises no property change, so
                // it is applied here again.
                if (SelectedIndex == value)
                {
                    ApplySelection(value);
                }
                SetValue(SelectedIndexProperty, value);
            }
        }

        public bool TabStripIsBottomPlaced
        {
            get => (bool)GetValue(TabStripIsBottomPlacedProperty);
            set { SetValue(TabStripIsBottomPlacedProperty, value); }
        }

        public double TabStripHeight
        {
            get => (double)GetValue(TabStripHeightProperty);
            // ReDraw fixes the row height; this setter also sets HeightRequest on the strip that
            // is already drawn, if there is one.
            set { SetValue(TabStripHeightProperty, value); if (_tabStrip is not null) _tabStrip.HeightRequest = value; }
        }

        public Color TabStripBackgroundColor
        {
            get => (Color)GetValue(TabStripBackgroundColorProperty);
            set
            {
                SetValue(TabStripBackgroundColorProperty, value);
                if (_tabStrip is not null)
                    _tabStrip.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Reassigns through the CLR setter so that an already drawn strip takes the new color. The
        /// repeated SetValue carries an equal value and raises no second change.
        /// </summary>
        private static void OnTabControlTabStripBackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomTabControl tabControl = bindable as CustomTabControl;
            if (tabControl == null) { return; }

            if (oldValue != newValue && newValue is Color)
            {
                Color value = (Color)newValue;
                tabControl.TabStripBackgroundColor = value;
            }
        }

        private static void OnTabControlTabStripIsBottomPlacedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomTabControl tabControl = bindable as CustomTabControl;
            if (tabControl == null) { return; }

            if (oldValue != newValue && newValue is bool)
            {
                bool value = (bool)newValue;
                tabControl.TabStripIsBottomPlaced = value;               
            }
        }

        private static void OnTabControlSelectedIndexPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomTabControl tabControl = bindable as CustomTabControl;
            if (tabControl == null) { return; }

            if (oldValue != newValue && newValue is int)
            {
                tabControl.ApplySelection((int)newValue);
            }
        }

        /// <summary>
        /// Order: indicator, then content, then the event, so handlers see the new content in
        /// place. For -1 or an index outside TabItems, both view steps return unchanged, but
        /// SelectionChanged still fires with that value.
        /// </summary>
        private void ApplySelection(int value)
        {
            SetIndicator(value);
            SetContent(value);
            SelectionChanged?.Invoke(this, value);
        }

        private static void OnTabControlTapStripHeaderHeightPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomTabControl tabControl = bindable as CustomTabControl;
            if (tabControl == null) { return; }

            if (oldValue != newValue && newValue is double)
            {
                double value = (double)newValue;
                tabControl.TabStripHeight = value;
            }
        }

        /// <summary>
        /// The int argument is the TabItems position that was applied, not the strip column.
        /// </summary>
        public EventHandler<int> SelectionChanged;
        #endregion

        /// <summary>
        /// Keyed by strip column (visible items only); SetIndicator reaches it through
        /// _indicatorCounterDictionary.
        /// </summary>
        private ConcurrentDictionary<int, BoxView> _indicators;
        /// <summary>
        /// Maps a TabItems position to its strip column; only visible items get an entry. It is
        /// created by a field initializer, so it exists before the constructor's first
        /// SelectedIndex assignment.
        /// </summary>
        private ConcurrentDictionary<int, int> _indicatorCounterDictionary = new ConcurrentDictionary<int, int>();
        private ObservableCollection<CustomTabViewItem> _tabItems;
        private StackLayout _content;
        private Grid _tabStrip;
        private int _FirstVisibleTabIndex = -1; // Index of the first non invisible tab

        public CustomTabControl()
        {
            // The value is already -1, so the setter's equal-value branch runs ApplySelection(-1).
            // This changes nothing, because _content is still null and the dictionary is empty, so
            // SetIndicator returns before touching _indicators, which is not yet created.
            SelectedIndex = -1;
            _indicators = new ConcurrentDictionary<int, BoxView>();
            TabItems = new ObservableCollection<CustomTabViewItem>();
            TabItems.CollectionChanged += OnTabItemsChanged;
        }
        public void TabItemsChanged()
        {
            // Null sender and args are acceptable, because OnTabItemsChanged reads neither.
            OnTabItemsChanged(null, null);
        }

        private void OnTabItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Hide individual invisible Tabs
            foreach(var childNode in TabItems.ToList())
            {
                if(childNode is not null)
                {
                    var tmpItem = childNode;
                    // Overwrites any IsVisible value set from outside; IsNoteTypeRight alone
                    // decides which tabs ReDraw draws.
                    tmpItem.IsVisible = tmpItem.IsNoteTypeRight;
                }
            }

            ReDraw();

            // Check if a visible tab is selected
            var tmpTabItems = TabItems.ToList();
            if(tmpTabItems.Count > 0)
            {
                // A visible selection still in range is reapplied to the new views, because ReDraw
                // replaced _content and the indicators.
                if(SelectedIndex >= 0 && SelectedIndex < tmpTabItems.Count && tmpTabItems[SelectedIndex].IsVisible)
                {
                    SetIndicator(SelectedIndex);
                    SetContent(SelectedIndex);

                    return;
                }
                else
                {
                    // _FirstVisibleTabIndex is -1 when no item is visible, so the index falls back
                    // to 0. With items [hidden, visible, visible] it is 1, and the selection moves
                    // to the first visible tab.
                    var tmpIndex = this._FirstVisibleTabIndex > 0 ? this._FirstVisibleTabIndex : 0;
                    this.SelectedIndex = tmpIndex;
                }
            }
            else
            {
                // Also reached with an empty collection: SelectedIndex becomes 0, SetContent and
                // SetIndicator find nothing to show, and SelectionChanged still fires.
                var tmpIndex = this._FirstVisibleTabIndex > 0 ? this._FirstVisibleTabIndex : 0;
                this.SelectedIndex = tmpIndex;
            }
        }

        private void ReDraw()
        {
            // Each call builds a new visual tree, so views, indicators and tap targets from the
            // previous draw are dropped once Content is replaced.
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            _content = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            var calque = new StackLayout();
            grid.Children.Add(calque, 0, 0);

            _tabStrip = new Grid { BackgroundColor = TabStripBackgroundColor };
            _tabStrip.RowDefinitions.Add(new RowDefinition { Height = TabStripHeight });
            ///<summary>
            /// Controlla la position de la tabStripe
            ///<summary>
            if(TabStripIsBottomPlaced)
            {
                calque.Children.Add(_content);
                calque.Children.Add(_tabStrip);
            }
            else
            {
                calque.Children.Add(_tabStrip);
                calque.Children.Add(_content);
            }

            // Reset the indicators and visibility
            _indicatorCounterDictionary = new ConcurrentDictionary<int, int>();
             this._FirstVisibleTabIndex = -1;

            // counter tracks the TabItems position and counter - invisibleCount the strip column.
            // For [A visible, B hidden, C visible], C has counter 2 and invisibleCount 1, so it
            // lands in column 1.
            int counter = 0;
            int invisibleCount = 0;

            // Creation of the different tabs
            var tmpTabItems = TabItems.ToList();
            foreach(var tmpItem in tmpTabItems)
            {
                // Hidden items still advance counter, so the items after them keep their TabItems
                // position for tap parameters and the mapping.
                if(!tmpItem.IsVisible)
                {
                    counter++;
                    invisibleCount++;

                    continue;
                }

                if(this._FirstVisibleTabIndex < 0)
                {
                    this._FirstVisibleTabIndex = counter;
                }

                // Creates PropertyChange
                tmpItem.PropertyChanged -= OnTabItemPropertyChanged;
                // Removing the handler before adding it keeps one subscription per item, however
                // many times ReDraw runs.
                tmpItem.PropertyChanged += OnTabItemPropertyChanged;

                _tabStrip.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Star
                });

                // Values are copied at draw time; only changes to Text or FontSize trigger a
                // redraw through OnTabItemPropertyChanged.
                var label = new Label
                {
                    Text = tmpItem.Text,
                    TextColor = tmpItem.TextColor,
                    FontAttributes = tmpItem.FontAttributes,
                    FontSize = tmpItem.FontSize,
                    FontFamily = tmpItem.FontFamily,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                // Starts hidden; SetIndicator makes exactly one indicator visible after each draw
                // or selection.
                var indicator = new BoxView
                {
                    BackgroundColor = tmpItem.TextColor,
                    HeightRequest = 5,
                    VerticalOptions = LayoutOptions.End,
                    IsVisible = false
                };

                // Add first indicators
                _indicators.AddOrUpdate(counter - invisibleCount, indicator, (k,v) => v = indicator);

                // Added last to the cell, so it lies over the label and the indicator and receives
                // taps across the whole column.
                var indicatorHolder = new ContentView
                {
                    BackgroundColor = Color.Transparent,
                    GestureRecognizers = {
                            new TapGestureRecognizer()
                            {
                                // The parameter is the TabItems position (counter), not the
                                // column. OnTabbed can therefore assign it straight to
                                // SelectedIndex.
                                Command  = new Command(OnTabbed),
                                CommandParameter = counter
                            }
                        }
                };

                // In the A/B/C example this stores 0→0 and 2→1; B gets no entry, so selecting it
                // shows no indicator.
                _indicatorCounterDictionary.AddOrUpdate(counter, counter - invisibleCount, (k, v) => v = counter - invisibleCount);

                this._tabStrip.Children.Add(label, counter - invisibleCount, 0);
                this._tabStrip.Children.Add(indicator, counter - invisibleCount, 0);
                this._tabStrip.Children.Add(indicatorHolder, counter - invisibleCount, 0);

                counter++;
            }
            // After this, _content is the new, empty area until SetContent fills it; that is why
            // callers reapply the selection after ReDraw.
            Content = grid;
        }

        private void SetContent(int tabIndex)
        {
            // Returns for -1, for a position past the end, and before the first ReDraw. A hidden
            // item's position passes this check and its content is shown.
            if(_content == null || TabItems == null || tabIndex < 0 || TabItems.Count - 1 < tabIndex)
            {
                return;
            }

            var tempPage = new ContentView
            {
                Content = TabItems[tabIndex].Content
            };
            // The area holds a single page; the previous tab's wrapper is removed before the new
            // one is added.
            _content?.Children.Clear();
            _content?.Children.Add(tempPage);
        }

        private void SetIndicator(int tabIndex)
        {
            // Returns for -1, for hidden items and before the first draw, leaving the current
            // indicator as it is.
            if (!_indicatorCounterDictionary.ContainsKey(tabIndex))
            {
                return;
            }

            int tmpTabIndexToVisualize;
            _indicatorCounterDictionary.TryGetValue(tabIndex, out tmpTabIndexToVisualize);

            if (_indicators == null || _indicators.Count - 1 < tmpTabIndexToVisualize)
            {
                return;
            }

            // Hides every stored indicator first, so that only the selected column's indicator
            // remains visible.
            foreach (KeyValuePair<int, BoxView> indicator in _indicators)
            {
                indicator.Value.IsVisible = false;
            }

            _indicators[tmpTabIndexToVisualize].IsVisible = true;
        }

        private void OnTabbed(object parameter)
        {
            // Tap parameters are always boxed ints from ReDraw; anything else is ignored.
            if (parameter is int)
            {
                int Index = (int)parameter;

                this.SelectedIndex = Index;
            } 
            else { return; }
        }

        private void OnTabItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties trigger a full redraw; the selection is then reapplied,
            // because ReDraw replaced the indicators and the content area.
            if (e.PropertyName.Equals(nameof(CustomTabViewItem.Text)) || e.PropertyName.Equals(nameof(CustomTabViewItem.FontSize)))
            {
                ReDraw();
                SetIndicator(SelectedIndex);
                SetContent(SelectedIndex);
            }
        }

        #region Public access to private members (mostly used for bindings)
        public ObservableCollection<CustomTabViewItem> TabItems
        {
            get => _tabItems;
            set
            {
                _tabItems = value;
            }
        }

        public void Dispose()
        { }
        #endregion

        public Func<SwipeArgs, bool> SwipeAllowedFunc { get; set; }
    }
}
