/*
 * Base tab view that asks the user for on-site figures and writes them into the
 * DetailPageViewModel bound as BindingContext. These figures are waiting time, returned concrete,
 * added water, the final delivered or pumped quantity and pump duration. Each method is guarded by
 * a static flag, so a repeated tap cannot open the same prompt twice. DisplayPromptAsync-based
 * methods await the answer before clearing their flag. EntryPopup-based methods attach a
 * PopupClosed handler, show the popup and clear the flag as soon as Show returns. Input is parsed
 * either with int.TryParse or through the view model's GetDoubleFromInput and GetIntFromInput, and
 * a NaN or int.MinValue result is not stored.
 */
using Xamarin.Forms;
using DeliverynoteOnGlass.ViewModels;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Resources;

namespace DeliverynoteOnGlass.Views.Shared
{
    public class BaseDetailTabPage : ContentView, ILayoutChange
    {
        /// <summary>
        /// Static, so a set flag blocks the same prompt on every BaseDetailTabPage instance until
        /// it is cleared.
        /// </summary>
        static bool _DisplayWaitingTimeFlag;
        static bool _DisplayReturnConcreteFlag;
        static bool _DisplayWaterInputFlag;
        /// <summary>
        /// Shared by both final-quantity popups, so while one holds it, the other returns at once.
        /// </summary>
        static bool _DisplayRealTargetQuantityFlag;
        static bool _DisplayPumpDurationFlag;
        /// <summary>
        /// Internal, so other classes in the assembly can read and set these two flags.
        /// </summary>
        static internal bool _DisplayPriceSupplementFlag;
        static internal bool _DisplayActivityFlag;

        /// <summary>
        /// Null unless a subclass overrides it.
        /// </summary>
        public virtual string CustomTitle { get; }

        internal async Task GetWaitingTimeInput()
        {
            if (!_DisplayWaitingTimeFlag)
            {
                _DisplayWaitingTimeFlag = true;

                // The numeric keyboard and a maximum length of 3 limit the entry to three
                // characters, for example at most 999 minutes. Cancel yields null, which the next
                // check treats like empty text.
                var input = await Application.Current.MainPage.DisplayPromptAsync(AppResources.ConstructionSiteWaitingForDischarging + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric);

                if (string.IsNullOrEmpty(input))
                {
                    // Cleared before the early return, because this path skips the reset at the
                    // end.
                    _DisplayWaitingTimeFlag = false;
                    return;
                }

                // The cast throws if the context is another type; a null context drops the input.
                DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;
                if (viewState != null)
                {
                    // Non-digit text the numeric keyboard can still allow is ignored.
                    if (int.TryParse(input, out int minutes))
                    {
                        viewState.WaitingTimeBehavior.Value = minutes;
                    }
                }

                _DisplayWaitingTimeFlag = false;
            }
        }

        internal void GetReturnConcreteQuantityInput()
        {
            if (!_DisplayReturnConcreteFlag)
            {
                _DisplayReturnConcreteFlag = true;

                // The title is the label followed by the unit in parentheses; the OK caption is
                // the same resource string the close handler compares against.
                var popup = new EntryPopup((AppResources.ReturnConcrete + " (" + AppResources.QubicMeter + ")"), string.Empty, new string[] { AppResources.OK, AppResources.Cancel });
                // Runs when the popup closes; only the OK button changes the view model.
                popup.PopupClosed += (o, closedArgs) =>
                {
                    if (closedArgs.Button == AppResources.OK)
                    {
                        DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;

                        if (viewState != null)
                        {
                            // The row is shown on OK even when the text is empty or unreadable, in
                            // which case the previous ReturnConcreteQuantity stays.
                            viewState.ShowReturnConcreteQuantity = true;

                            if (!string.IsNullOrEmpty(closedArgs.Text))
                            {
                                double result = viewState.GetDoubleFromInput(closedArgs.Text);

                                if (!double.IsNaN(result))
                                {
                                    viewState.ReturnConcreteQuantity = result;
                                }
                            }
                        }
                    }
                };
                popup.Show();

                // Cleared as soon as Show returns, not in the close handler, so the flag guards
                // only the opening itself.
                _DisplayReturnConcreteFlag = false;
            }
        }

        internal async Task GetWaterInput()
        {
            if (!_DisplayWaterInputFlag)
            {
                _DisplayWaterInputFlag = true;

                // The finally releases the flag even if the prompt or parsing throws.
                try
                {
                    // Same three-character numeric limit as the waiting time, so at most 999
                    // litres.
                    var input = await Application.Current.MainPage.DisplayPromptAsync(AppResources.WaterAddition + " (" + AppResources.Liter + ")", AppResources.HowMuchWaterWasAdded, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric);

                    if (!string.IsNullOrEmpty(input))
                    {
                        DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;

                        if (viewState != null)
                        {
                            int result = viewState.GetIntFromInput(input);

                            // Only a value other than int.MinValue shows the water row and stores
                            // the amount; otherwise both stay unchanged.
                            if (!result.Equals(int.MinValue))
                            {
                                viewState.ShowAdditionalWaterOnSite = true;
                                viewState.WaterOnSideBehavior.Value = result;
                            }
                        }
                    }
                }
                finally
                {
                    _DisplayWaterInputFlag = false;
                }
            }
        }

        internal void GetRealTargetQuantityInput()
        {
            if (!_DisplayRealTargetQuantityFlag)
            {
                _DisplayRealTargetQuantityFlag = true;

                // A null resource title falls back to an empty string.
                var popup = new EntryPopup((AppResources.DirectionsNoteRealQuantity ?? ""), string.Empty, new string[] { AppResources.OK, AppResources.Cancel });
                popup.PopupClosed += (o, closedArgs) =>
                {
                    if (closedArgs.Button == "OK")
                    {
                        DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;

                        if (viewState != null)
                        {
                            // Shown on OK regardless of the text; IsActualPumpedQuantityPressed is
                            // set only when a local note is selected.
                            viewState.ShowFinalDeliveredQuantity = true;
                            if (viewState.SelectedLocalNote != null)
                            {
                                viewState.IsActualPumpedQuantityPressed = true;
                            }

                            if (!string.IsNullOrEmpty(closedArgs.Text))
                            {
                                var result = viewState.GetDoubleFromInput(closedArgs.Text);

                                if (!double.IsNaN(result))
                                {
                                    // Any non-NaN value is stored here, including zero or a
                                    // negative number, unlike the pumped variant below.
                                    viewState.DirectionsDeliveryQuantity = result;
                                }
                            }

                        }
                    }
                };
                popup.Show();

                _DisplayRealTargetQuantityFlag = false;
            }
        }

        internal void GetRealTargetPumpedQuantityInput()
        {
            if (!_DisplayRealTargetQuantityFlag)
            {
                _DisplayRealTargetQuantityFlag = true;

                // The literal captions match the literal "OK" the handler compares against.
                var popup = new EntryPopup((AppResources.FinalPumpedTargetQuantity + " (" + AppResources.QubicMeter + ")"), string.Empty, new string[] { "OK", "Cancel" });
                popup.PopupClosed += (o, closedArgs) =>
                {
                    if (closedArgs.Button == "OK")
                    {
                        DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;

                        if (viewState != null)
                        {
                            viewState.ShowFinalDeliveredQuantity = true;
                            if (viewState.SelectedLocalNote != null)
                            {
                                viewState.IsActualPumpedQuantityPressed = true;
                            }

                            if (!string.IsNullOrEmpty(closedArgs.Text))
                            {
                                var result = viewState.GetDoubleFromInput(closedArgs.Text);

                                // Zero and negatives are rejected: a parse giving 0 or -2 leaves
                                // DeliveryQuantityBehavior unchanged, while a positive result such
                                // as 12.5 is stored.
                                if (!double.IsNaN(result) && result > 0)
                                {
                                    viewState.DeliveryQuantityBehavior.Value = result;
                                }
                            }
                        }
                    }
                };
                popup.Show();
                // As above, released when Show returns rather than when the popup closes.
                _DisplayRealTargetQuantityFlag = false;
            }
        }

        internal async Task GetPumpDurationInput()
        {
            if (!_DisplayPumpDurationFlag)
            {
                _DisplayPumpDurationFlag = true;

                // A telephone keyboard accepts symbols such as + and #, which the parse below
                // rejects.
                var input = await Application.Current.MainPage.DisplayPromptAsync(AppResources.PumpDuration + " (" + AppResources.Minutes + ")", string.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Telephone);

                // Cancel yields null, so this also covers a cancelled prompt.
                if (string.IsNullOrEmpty(input))
                {
                    _DisplayPumpDurationFlag = false;
                    return;
                }

                DetailPageViewModel viewState = (DetailPageViewModel)BindingContext;
                if (viewState != null)
                {
                    // The row is shown only when the input parses as a whole number.
                    if (int.TryParse(input, out int duration))
                    {
                        viewState.ShowPumpDuration = true;
                        viewState.PumpDurationBehavior.Value = duration;
                    }
                }

                _DisplayPumpDurationFlag = false;
            }
        }

    }
}
