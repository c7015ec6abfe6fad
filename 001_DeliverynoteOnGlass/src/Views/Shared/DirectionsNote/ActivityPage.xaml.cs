/*
 * Code-behind for a tab page that lists a delivery note's activities and forwards signature-tab
 * taps, working on the DetailPageViewModel held in BindingContext. Taps either send a tab index to
 * the view model, prompt for a pause or waiting time and append an activity built from a template,
 * or push ActivityListPage or ActivityEntryPage and apply their ActivityChanged results to
 * viewModel.Activities. Swipe handlers open, delete or edit a row. Deleting or editing a row runs
 * CheckImmediateSaveNecessary, and _DisplayActivityFlag keeps the activity list from being pushed
 * twice at once.
 */
#nullable disable
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityPage : BaseDetailTabPage, ILayoutChange
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            DetailPageViewModel viewModel = BindingContext as DetailPageViewModel;

            if(viewModel == null)
            {
                return;
            }

            // The page swaps to the app-level "MainPageImmediateSaveTemplate" only when immediate
            // save is on; otherwise it keeps the template it already has.
            if(viewModel.ImmediateSave.ImmediateSave)
            {
                ControlTemplate sharedBasePageTemplate = (ControlTemplate)Application.Current.Resources["MainPageImmediateSaveTemplate"];
                ControlTemplate = sharedBasePageTemplate;
            }
        }

        public string CustomTitle
        {
            get
            {
                // This is a hard cast, unlike the "as" in OnBindingContextChanged, so a
                // BindingContext of another type throws here and a null one throws on .Resources.
                return ((DetailPageViewModel)BindingContext).Resources["DependingNotes"];
            }
        }

        void OnSignatureDriverTapped(object sender, System.EventArgs e)
        {
            // Each signature tap passes a one-letter code that SelectTab turns into a tab index.
            SelectTab("d");
        }

        void OnSignatureRecipientTapped(object sender, System.EventArgs e)
        {
            SelectTab("r");
        }

        void OnSignatureFactoryTapped(object sender, System.EventArgs e)
        {
            SelectTab("f");
        }

        void SelectTab(string parameter)
        {
            // A wrong BindingContext type throws on this cast, but a null one passes the cast and
            // is stopped by the check below.
            DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;

            if(viewModel == null)
            {
                return;
            }

            // The view model receives only the index from GetSignedIndex, not the letter code.
            int position = HelperExtension.GetSignedIndex(parameter);
            viewModel.RaiseSignatureTabbed(position);
        }

        async void OnActivityPauseTabbed(object sender, System.EventArgs e)
        {
            // The prompt allows at most 3 characters on a numeric keyboard, so the entry is at
            // most 999 minutes. Cancel, an empty entry or one that is no number returns before any
            // activity is added. The
            // value is parsed with the current culture.
            string input = await Application.Current.MainPage.DisplayPromptAsync($"{AppResources.PauseTimeCption} ({AppResources.Minutes})", String.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric, "");

            if (String.IsNullOrEmpty(input) || !double.TryParse(input, out double quantity))
            {
                return;
            }

            DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;

            // Only the quantity comes from the user; id, type, unit and article fields are copied
            // from FirstBreakTemplate, its article description doubles as the activity text, and
            // the timestamp is local time.
            if(viewModel != null)
                viewModel.Activities.Add(new LocalNoteActivity
                {
                    OriginalId = viewModel.FirstBreakTemplate.OriginalId,
                    DeliveryNoteId = viewModel.SelectedLocalNote.Id,
                    Timestamp = DateTime.Now,
                    Activity = viewModel.FirstBreakTemplate.ArticleDescription,
                    ActivityType = viewModel.FirstBreakTemplate.ActivityType,
                    Quantity = quantity,
                    Unit = viewModel.FirstBreakTemplate.Unit,
                    ArticleNo = viewModel.FirstBreakTemplate.ArticleNo,
                    ArticleDescription = viewModel.FirstBreakTemplate.ArticleDescription
                });
        }

        async void OnActivityWaitTabbed(object sender, System.EventArgs e)
        {
            // This works like the pause prompt, with the same three-digit numeric limit, but
            // builds the activity from FirstWaitingTemplate.
            string input = await Application.Current.MainPage.DisplayPromptAsync($"{AppResources.WaitingTimeCaption} ({AppResources.Minutes})", String.Empty, "OK", AppResources.Cancel, null, 3, Keyboard.Numeric, "");

            if (String.IsNullOrEmpty(input) || !double.TryParse(input, out double quantity))
            {
                return;
            }

            DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;

            if (viewModel != null)
                viewModel.Activities.Add(new LocalNoteActivity
                {
                    OriginalId = viewModel.FirstWaitingTemplate.OriginalId,
                    DeliveryNoteId = viewModel.SelectedLocalNote.Id,
                    Timestamp = DateTime.Now,
                    Activity = viewModel.FirstWaitingTemplate.ArticleDescription,
                    ActivityType = viewModel.FirstWaitingTemplate.ActivityType,
                    Quantity = quantity,
                    Unit = viewModel.FirstWaitingTemplate.Unit,
                    ArticleNo = viewModel.FirstWaitingTemplate.ArticleNo,
                    ArticleDescription = viewModel.FirstWaitingTemplate.ArticleDescription
                });
        }

        void OnActivityTabbed(object sender, System.EventArgs e)
        {
            // While a push is pending, further taps are ignored; the flag is cleared only after
            // PushAsync finishes.
            if (!_DisplayActivityFlag)
            {
                _DisplayActivityFlag = true;
                DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;

                // The OriginalIds of activities already on the note are passed to the list page;
                // this is null when Activities is null, and the customer system and company
                // numbers are null when the note or its delivery note is missing.
                var selectedIds = viewModel.Activities?.Select(x => x.OriginalId).ToList();
                var customerSystemId = viewModel.SelectedLocalNote?.DeliveryNote?.CustomerSystemId;
                var companyNo = viewModel.SelectedLocalNote?.DeliveryNote?.CompanyNo;
                var page = new ActivityListPage(selectedIds, customerSystemId, companyNo);
                // Each result converts the chosen template with ToModel, using the note id,
                // quantity, activity text and foreign delivery note number, and appends it.
                page.ActivityChanged += (s, arg) =>
                {
                    viewModel.Activities.Add(arg.ActivityTemplate.ToModel(viewModel.SelectedLocalNote.Id, arg.Quantity, arg.Activity, arg.ForeignDeliveryNoteNumber));
                };

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(page);
                    _DisplayActivityFlag = false;
                });
            }
        }

        void OnSwipeViewDeleteItem(object sender, System.EventArgs e)
        {
            // The tapped row's item arrives as TappedEventArgs.Parameter; a null item ends the
            // handler.
            LocalNoteActivity selected = (LocalNoteActivity)((TappedEventArgs)e).Parameter;

            if (selected == null)
            {
                return;
            }

            DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;
            // The activity is removed first, so the immediate-save check and the "Activities"
            // notification both see the shortened list.
            viewModel.RemoveActivity(selected);
            viewModel.CheckImmediateSaveNecessary();
            OnPropertyChanged("Activities");
        }

        void OnSwipeViewTabbed(object sender, System.EventArgs e)
        {
            SwipeView swipeView = sender as SwipeView;

            if (swipeView != null)
            {
                // A tap opens the row's right-side items, so the actions are reachable without
                // swiping.
                swipeView.Open(OpenSwipeItem.RightItems);
            }
        }

        void OnSwipeViewEditItem(object sender, System.EventArgs e)
        {
            LocalNoteActivity selectedItem = (LocalNoteActivity)((TappedEventArgs)e).Parameter;

            if (selectedItem == null)
            {
                return;
            }

            var page = new ActivityEntryPage(selectedItem);
            page.ActivityChanged += (s, arg) =>
            {
                DetailPageViewModel viewModel = (DetailPageViewModel)BindingContext;
                // The edited activity is found again by article description plus the tapped item's
                // timestamp, not by reference. For example, a pause added at 10:15 matches only
                // while the template description is unchanged. If two activities share both
                // values, the first is updated; if none match, nothing changes.
                var selected = viewModel.Activities.FirstOrDefault(x => x.ArticleDescription == arg.ActivityTemplate.ArticleDescription
                                                                        && x.Timestamp == selectedItem.Timestamp);
                if (selected != null)
                {
                    // Only quantity, activity text and foreign delivery note number are copied
                    // before the list is refreshed and the immediate-save check runs.
                    selected.Quantity = arg.Quantity;
                    selected.Activity = arg.Activity;
                    selected.ForeignDeliveryNoteNumber = arg.ForeignDeliveryNoteNumber;
                    OnPropertyChanged("Activities");
                    viewModel.UpdateActivities();
                    viewModel.CheckImmediateSaveNecessary();
                }
            };

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(page);
            });
        }

        void OnCancelTabbed(object sender, System.EventArgs e)
        {
            // Cancel pops this page from the navigation stack on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync();
            });
        }
    }
}
