/*
 * Tab content that creates its TView, bound to DataContext, only when loaded. It starts hidden so
 * the tab control treats it as not yet shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Serilog.Events;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Service;
using Polly;
using Polly.Retry;

namespace DeliverynoteOnGlass.Views.Shared
{
	public class LazyView<TView> : ALazyView where TView : View, new()
	{
		#region Fields

		private readonly RetryPolicy _retryPolity;

		#endregion

		#region Constructor

		public LazyView()
		{
			_retryPolity = Policy
						   .Handle<Exception>()
						   .Retry(3, (exception, counter) =>
						   {
							   MagicLogger.Instance.LogAsync(LogEventLevel.Fatal, exception.ToString());
						   });
			IsVisible = false;
		}

		#endregion

		#region Methods

		public override void LoadView()
		{
			var view = new TView() { BindingContext = DataContext };
			// Content is assigned on the main thread, retried up to 3 more times with each failure
			// logged as Fatal.
			Device.InvokeOnMainThreadAsync(() =>
			{
				_retryPolity.Execute(() =>
				{
					this.Content = view;
					IsLoaded = true;
				});
			});
		}
		#endregion
	}
}
