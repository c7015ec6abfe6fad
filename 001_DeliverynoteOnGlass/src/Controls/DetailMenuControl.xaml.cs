/*
 * A header menu for a detail page that offers finish and cancel actions. Either tap first sets two
 * display flags on AvailabilityHelper.Instance. It then hands off to a SaveTabbed or CancleTabbed
 * subscriber if one exists. Otherwise the control handles the tap itself, using the
 * DetailPageViewModel in its BindingContext. The built-in finish path checks the recipient
 * signature, mandatory fields and edit rules, asks for confirmation through alerts on the main
 * thread, then saves, synchronizes to the backend and pops the page, with the view model's IsBusy
 * raised for the duration.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Controls
{
    using DeliverynoteOnGlass.Helpers;
    using DeliverynoteOnGlass.Service;
    using DeliverynoteOnGlass.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailMenuControl : ContentView
    {
        /// <summary>
        /// Defaults to true and binds two-way; every change is routed through
        /// ShowCompleteItemPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ShowCompleteProperty = BindableProperty.Create("ShowCompleteItem", typeof(bool), typeof(DetailMenuControl), true, BindingMode.TwoWay, null, ShowCompleteItemPropertyChanged);

        public DetailMenuControl()
        {
            InitializeComponent();
        }

        public bool ShowCompleteItem
        {
            get { return (bool)GetValue(ShowCompleteProperty); }
            set { SetValue(ShowCompleteProperty, value); }
        }

        public event EventHandler<EventArgs> SaveTabbed;
        public event EventHandler<EventArgs> CancleTabbed;

        private static void ShowCompleteItemPropertyChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var control = (DetailMenuControl)bindableObject;
            // Only bool values are passed on to the property; any other value is ignored.
            if (oldValue != newValue && newValue is bool)
            {
                var value = (bool)newValue;
                control.ShowCompleteItem = value;
            }
        }

        /// <summary>
        /// An async void event handler, so exceptions thrown after an await are not returned to
        /// whoever raised the event. A SaveTabbed subscriber replaces the whole built-in flow,
        /// including validation, saving and navigation.
        /// </summary>
        public async void OnHeaderLabelFinishedTabbed(object sender, EventArgs e)
        {
            AvailabilityHelper.Instance.ShowProfileImage = true;
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            if (SaveTabbed != null)
            {
                SaveTabbed.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A hard cast, so a BindingContext of another type throws InvalidCastException. A
                // null context returns after the two flags above have already been set.
                var vm = (DetailPageViewModel)BindingContext;
                if (vm == null)
                    return;
                // Every return after this point resets IsBusy, so the busy state does not stay on
                // after a cancelled or failed validation.
                vm.IsBusy = true;

                // Validation and confirmation run only when a recipient signature exists; without
                // one, the flow goes straight to the save.
                if (await vm.HaveRecipientSignatureAsync())
                {
                    var behaviorResult = vm.AreAllMandatoryFieldsFilled();
                    if (behaviorResult.HaveError)
                    {
                        string message = vm.GetMissingMandatoryFieldsMessage(behaviorResult);

                        // Both alert buttons lead to the same outcome. The choice is discarded,
                        // and the method returns without saving.
                        await Device.InvokeOnMainThreadAsync(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                vm.LocalizationManager.GetTranslation("Information"),
                                message,
                                vm.LocalizationManager.GetTranslation("OK"),
                                vm.LocalizationManager.GetTranslation("Cancel"));
                        });

                        vm.IsBusy = false;
                        return;
                    }

                    // False here only comes from the user choosing Cancel in one of the
                    // confirmation alerts.
                    bool executeSave = await CanSaveAndLockAsync(vm);
                    if (!executeSave)
                    {
                        vm.IsBusy = false;
                        return;
                    }

                    vm.LogSelectedDependingNotes();
                }

                // Reached either when there is no signature, or when the signature exists and the
                // fields are complete and the save is confirmed.
                await vm.SaveCommand.ExecuteAsync();

                // The rest of the method continues on the UI thread.
                await ContentManager.Instance.SynchronizeDataToBackendAsync();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.Navigation.PopAsync();
                });
                // This runs right after the pop is queued, not after the pop finishes.
                vm.IsBusy = false;
            }
        }

        public async void OnHeaderLabelCancelTabbed(object sender, EventArgs e)
        {
            AvailabilityHelper.Instance.ShowProfileImage = true;
            AvailabilityHelper.Instance.ShowFenronixImage = true;
            if (CancleTabbed != null)
            {                
                CancleTabbed.Invoke(this, EventArgs.Empty);                
            }
            else
            {
                // The cancel path neither reads nor changes the view model; it only queues the pop
                // on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.Navigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// Returns true when the save may go ahead. If editing is not allowed, a pump note gets a
        /// count message plus an attention line, and any other note gets a completeness question.
        /// If editing is allowed and the note is a pump note, only the count message is shown. In
        /// all other cases it returns true without prompting. DisplayAlert returns true for OK and
        /// false for Cancel.
        /// </summary>
        private async Task<bool> CanSaveAndLockAsync(DetailPageViewModel model)
        {
            bool executeSave = !model.EditBehavior.IsDefaultBehavior();

            if (model.EditBehavior.AllowEditing == false)
            {
                if (model.SelectedLocalNote.IsPumpNote)
                {
                    await Device.InvokeOnMainThreadAsync(
                        async () =>
                        {
                            // If the translation holds {0} and SelectedNotesCount is 3, the number
                            // 3 is placed at that position.
                            string message = string.Format(model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedMessageBase"), model.SelectedNotesCount);
                            string attention = model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedImmediateSaveAttentionMessage");
                            // The blank line visually separates the count message from the
                            // attention text in the alert.
                            var confirmationMessage = message + " \n\n" + attention;

                            executeSave = await Application.Current.MainPage.DisplayAlert(
                                model.LocalizationManager.GetTranslation("Information"),
                                confirmationMessage,
                                model.LocalizationManager.GetTranslation("OK"),
                                model.LocalizationManager.GetTranslation("Cancel"));
                        });                    
                }
                else
                {
                    await Device.InvokeOnMainThreadAsync(
                        async () => {
                            executeSave = await Application.Current.MainPage.DisplayAlert(
                                model.LocalizationManager.GetTranslation("Information"),
                                model.LocalizationManager.GetTranslation("IsDeliveryNoteComplete"),
                                model.LocalizationManager.GetTranslation("OK"),
                                model.LocalizationManager.GetTranslation("Cancel")); });
                }
            }
            else if (model.EditBehavior.AllowEditing && model.SelectedLocalNote.IsPumpNote)
            {
                // NOTE: The user is eligible to edit, but he has to be aware that he has to save AND lock after editing and saving.
                await Device.InvokeOnMainThreadAsync(
                    async () =>
                    {                        
                        // Unlike the branch above, no attention text is appended here, because
                        // editing is still permitted after the save.
                        string message = string.Format(model.LocalizationManager.GetTranslation("AllowEditAfterRecipientSignedMessageBase"), model.SelectedNotesCount);
                                            
                        executeSave = await Application.Current.MainPage.DisplayAlert(
                            model.LocalizationManager.GetTranslation("Information"),
                            message,
                            model.LocalizationManager.GetTranslation("OK"),
                            model.LocalizationManager.GetTranslation("Cancel"));
                    });
            }
            else
            {
                executeSave = true;
            }

            return executeSave;
        }
    }
}
