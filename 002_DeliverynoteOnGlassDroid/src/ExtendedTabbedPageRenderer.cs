/*
 * Marks the selected bottom-navigation tab by replacing the bar's background with a line drawable
 * inset to that tab's slot, in the page's selected-item color. OnLayout draws it for the currently
 * selected item. The item-selected handler draws it for the chosen item before passing the item to
 * the base. OnUpdateLayout copies each ILayoutChange page's CustomTitle into its tab title.
 */
using Android.Graphics.Drawables;
using Android.Views;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Interfaces;
using Google.Android.Material.BottomNavigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using static Android.Views.ViewGroup;
using static Java.Util.Jar.Attributes;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;

namespace DeliverynoteOnGlass.Droid
{
    [Obsolete]
    public class ExtendedTabbedPageRenderer : TabbedPageRenderer
    {        
        private const float FONT_SIZE_UNSELECTED = 16f;
        private const float FONT_SIZE_SELECTED = 16f;
        private bool _firstTime = true;
        private int _lastItemId = -1;
        BottomNavigationView _bottomNavigationView;
        ExtendedTabbedPage _tabbedPage;

        /// <summary>
        /// Pages with an empty or null CustomTitle keep their current title.
        /// </summary>
        private void OnUpdateLayout(object sender, EventArgs e)
        {
            if(_tabbedPage == null)
            {
                return;
            }

            if(Element == null)
            {
                return;
            }

            for (int i = 0; i < Element.Children.Count; i++)
            {
                if (Element.Children[i] is ILayoutChange page)
                {
                    var value = page.CustomTitle;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Element.Children[i].Title = value;
                    }
                }
            }
        }
        /// <summary>
        /// Any exception from the base layout or the redraw is swallowed. The loop stops at the
        /// first item that is either missing or currently selected.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            try
            {
                base.OnLayout(changed, l, t, r, b);

                if(_firstTime == false && _bottomNavigationView == null)
                {
                   return;
                }

                for (int i = 0; i < Element.Children.Count; i++)
                {
                    var navigationItem = _bottomNavigationView.Menu.GetItem(i);
                    if(navigationItem == null || _bottomNavigationView.SelectedItemId == navigationItem.ItemId)
                    {
                        AddLineToNavigationView(navigationItem);
                        break;
                    }
                }
                _firstTime = false;
            }
            catch (Exception)
            {
            }
        }

        private void BottomNavigationView_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            AddLineToNavigationView(e.Item);
            base.OnNavigationItemSelected(e.Item);
        }

        /// <summary>
        /// Item ids are used as tab indexes. For example, a 1080 by 150 pixel bar with 4 tabs and
        /// selected id 1 gives itemWidth 270, left 270, right 540 and top inset 140, so the 8-pixel
        /// line sits at the bottom of the second slot.
        /// </summary>
        private void AddLineToNavigationView(IMenuItem item)
        {
            int height = 10;

            int borderWidth = 8;
            int border = _bottomNavigationView.Height - height;

            int itemWidth = _bottomNavigationView.Width / Element.Children.Count;
            int left = itemWidth * item.ItemId;
            int right = itemWidth * (Element.Children.Count - (item.ItemId + 1));

            var shapeDrawable = new GradientDrawable();
            shapeDrawable.SetShape(ShapeType.Line);
            shapeDrawable.SetStroke(borderWidth, _tabbedPage.On<Xamarin.Forms.PlatformConfiguration.Android>().GetBarSelectedItemColor().ToAndroid());
            var layerDrawable = new LayerDrawable(new Drawable[] { shapeDrawable });
            layerDrawable.SetLayerInset(0, left, border, right, 0);
            _bottomNavigationView.SetBackground(layerDrawable);
        }
    }
}
