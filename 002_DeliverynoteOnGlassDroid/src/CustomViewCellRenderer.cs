/*
 * Paints a CustomViewCell with its SelectedItemBackgroundColor while selected and restores the
 * view's original background when deselected.
 */
using DeliverynoteOnGlass.Controls;
using System.ComponentModel;

using Android.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Context = Android.Content.Context;

using Color = Android.Graphics.Color;
using Android.Graphics.Drawables;

using AView = global::Android.Views.View;

namespace DeliverynoteOnGlass.Droid
{
    public class CustomViewCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// One view and its original background are kept per renderer. They are captured whenever
        /// GetCellCore builds or reuses a view, which also resets the selection flag.
        /// </summary>
        AView _cellCore;
        Drawable _unselectedBackground;
        bool _selected;

        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            _cellCore = base.GetCellCore(item, convertView, parent, context);

            _selected = false;
            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);

            // Each IsSelected change toggles the flag rather than reading the cell's value, so the
            // first change after GetCellCore is treated as selection.
            if (args.PropertyName == "IsSelected")
            {
                _selected = !_selected;
                if (_selected)
                {
                    CustomViewCell selectedCell = sender as CustomViewCell;
                    _cellCore.SetBackgroundColor(selectedCell.SelectedItemBackgroundColor.ToAndroid());
                }
                else
                {
                    _cellCore.SetBackground(_unselectedBackground);
                }
            }
        }
    }
}
