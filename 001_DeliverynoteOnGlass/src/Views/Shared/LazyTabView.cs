/*
 * Tab control that shows only the selected tab's content. It hides the previous content and loads
 * lazy content the first time it is shown. Selection changes, binding-context changes and outside
 * calls all go through the same update.
 */
using DeliverynoteOnGlass.Controls;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
	public class LazyTabView : CustomTabControl
	{
		public LazyTabView()
		{
			SelectionChanged += OnSelectionChanged;
			this.BindingContextChanged += (sender, args) =>
			{
				UpdateSelectedView(SelectedIndex);
			};
		}

		public void RaiseTabChangedFromOutside(int tabIndex)
		{
			UpdateSelectedView(tabIndex);
		}

		private void OnSelectionChanged(object sender, int e)
		{
			UpdateSelectedView(e);
		}



		/// <summary>
		/// Negative indexes are ignored. The last visible content counts as the old view. An index
		/// past the last tab leaves no new view, so the old view is only hidden.
		/// </summary>
		private void UpdateSelectedView(int selectedIndex)
		{
			if (selectedIndex < 0)
			{
				return;
			}
			View oldView = null;
			View newView = null;
			for (int i = 0; i < TabItems.Count; i++)
			{
				var view = TabItems[i].Content;
				if (view.IsVisible)
				{
					oldView = view;
				}

				if (i == selectedIndex)
				{
					newView = view;
				}
			}

			if (oldView == newView)
			{
				return;
			}


			if (oldView != null && oldView.IsVisible)
			{
				HideView(oldView);
			}
			if (newView != null && newView.IsVisible == false)
			{
				ShowView(newView);
			}
		}

		private void HideView(View view)
		{
			view.IsVisible = false;
			var collapsableView = view as ILazyView;
			if (collapsableView != null)
			{
				view = collapsableView.Content;
			}
		}

		private void ShowView(View view)
		{
			var collapsableView = view as ILazyView;
			// Content that is not an ILazyView is made visible directly.
			if (collapsableView == null)
			{
				view.IsVisible = true;
				return;
			}

			// Content is loaded only on the first show.
			if (collapsableView.IsLoaded == false)
			{
				collapsableView.LoadView();
			}
			view.IsVisible = true;
		}
	}
}
