/*
 * A ContentView that keeps its requested height equal to its width.
 */
using System;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Controls
{
    public class SquareView : ContentView
    {
        protected override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated (width, height);
            // Yielding lets the current allocation finish before HeightRequest changes, which
            // triggers another layout.
            await System.Threading.Tasks.Task.Yield();
            Device.BeginInvokeOnMainThread(() => HeightRequest = Width);
        }
    }
}
