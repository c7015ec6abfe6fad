/*
 * Shows a detail tab listing the current local delivery note's activities, grouped by task, and
 * opens the pages for adding pauses, waits and signatures. Each handler awaits navigation and then
 * rebuilds the Activities list through LoadTableData. OnAppearingAsync binds the shared
 * DisplayService view model, loads the table and registers this page with DisplayService. The
 * cancel handler asks for confirmation before stopping a document that still has an active task.
 */
using DeliverynoteOnGlass.Classes;
using DeliverynoteOnGlass.Models.Activities;
using DeliverynoteOnGlass.Views.Shared.Communication;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityPage : BaseDetailTabPage, ILayoutChange
    {
        public ActivityPage()
        {
            InitializeComponent();
        }

        protected async void OnActivityTabbed(object sender, EventArgs e)
        {
            // The pause is built against a newly created local file, and the table is reloaded
            // once the navigation task completes.
            await NavigationService.NavigateAsync(DeliverynoteModelFactory.Instance.CreateNewPause(DisplayService.Instance.CreateLocalFile()));

            LoadTableData();
        }

        protected async void OnActivityWaitTabbed(object sender, EventArgs e)
        {
            await NavigationService.NavigateAsync(this.GetWaitTask());

            LoadTableData();
        }

        protected async void OnActivityPauseTabbed(object sender, EventArgs e)
        {
            // A tablet takes the file name of the working file, and any other device takes the
            // selected local file.
            await NavigationService.NavigateAsync(this.GetPauseTask(Global.Settings.GetFileName(NavigationService.IsTablet ? FileType.Working : FileType.SelectedLocal)));

            LoadTableData();
        }

        async void OnCancelTabbed(object sender, EventArgs e)
        {
            Busy(true);
            if ((DisplayService.CurrentLocalDeliverynoteDocument != null) && (DisplayService.CurrentLocalDeliverynoteDocument.ShouldSerializeAnyActiveTask()))
            {
                // Busy is switched off while the warning popup waits for an answer, then switched
                // back on so the final Busy(false) ends in the same state either way.
                Busy(false);
                if (await DisplayService.ShowDisplayNoteActiveTaskWarningPopUp(DisplayService.CurrentLocalDeliverynoteDocument.DocumentNumber))
                {
                    // Only a confirmed warning navigates to the stop job's working-file path and
                    // then creates a new working file; declining leaves the document unchanged.
                    await NavigationService.NavigateAsync(Global.Settings.GetFilePath(JobType.Stop, FileType.Working));
                    DisplayService.CreateWorkingFile();
                }
                Busy(true);
            }
            Busy(false);

            OnPropertyChanged();
        }

        protected override async void OnAppearingAsync()
        {
            // IsBusy stays true while the binding and table load run on a background task, and is
            // cleared only after the page is registered with DisplayService.
            IsBusy = true;
            await Task.Run(() =>
            {
                BindingContext = DisplayService.ViewModel;

                LoadTableData();

                OnPropertyChanged();
            });

            // Storing this page on DisplayService lets other code reach it as both the overview
            // tab page and the current content page.
            DisplayService.LocalNoteOverviewTabbpage = this;
            DisplayService.DisplayNoteCurrentContentPage = this;

            IsBusy = false;

            base.OnAppearingAsync();
        }

        private void LoadTableData()
        {
            // A new list replaces the old one on every call, so with no document, model or
            // activities the table ends up empty.
            Activities = new List<DM_APIActivity>();

            if ((DisplayService.CurrentLocalDeliverynoteDocument != null) && (DisplayService.CurrentLocalDeliverynoteDocument.RCModel != null) && (DisplayService.CurrentLocalDeliverynoteDocument.RCModel.Activities != null))
            {
                // When immediate save is on, the rows come from SignoutActivities, otherwise from
                // the model's Activities list; the null check above covers only the model's list.
                List<RC_ModelActivity> sub = Global.Settings.ImmediateSave.ImmediateSave == true ? DisplayService.CurrentLocalDeliverynoteDocument.SignoutActivities : DisplayService.CurrentLocalDeliverynoteDocument.RCModel.Activities;

                // Each TaskId group becomes one row, and its members stay in source order. For
                // example, task 3 with entries 08:00–09:00 and 10:00–11:30 yields one row running
                // 08:00–11:30, with postcode and city from the first entry.
                foreach (var item in sub.GroupBy(item => item.TaskId))
                {
                    var tempFirst = item.First();
                    // Groups whose resource text for the task key is empty are left out of the
                    // table.
                    if (!string.IsNullOrEmpty(Resources[$"{tempFirst.TaskResourceKey}"].ToString()))
                    {
                        var tempLast = item.Last();
                        Activities.Add(new DM_APIActivity()
                        {
                            ActivityType = tempFirst.TaskId,
                            Begin = tempFirst.Begin.Value,
                            End = tempLast.End,
                            PostCode = tempFirst.PostCode,
                            City = tempFirst.City,
                            Text = (Resources[$"{tempFirst.TaskResourceKey}"]).ToString()
                        });
                    }
                }
            }
        }

        async void OnSignatureRecipientTapped(object sender, EventArgs e)
        {
            // Either signature control type opens the sign page, but only when its BindingContext
            // is an RC_Signform; any other sender does nothing.
            if ((sender is SignatureCanvasView signatureCanvasView) && (signatureCanvasView.BindingContext is RC_Signform signForm))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signatureCanvasView.BindingContext as RC_Signform));
            }
            else if ((sender is ClearableSignatureCanvasViewControl clearableSignatureCanvasView) && (clearableSignatureCanvasView.BindingContext is RC_Signform signform))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signform));
            }
        }

        async void OnSignatureDriverTapped(object sender, EventArgs e)
        {
            // Same dispatch as the recipient handler, again opening the sign page for a local
            // delivery.
            if ((sender is SignatureCanvasView signatureCanvasView) && (signatureCanvasView.BindingContext is RC_Signform signForm))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signatureCanvasView.BindingContext as RC_Signform));
            }
            else if ((sender is ClearableSignatureCanvasViewControl clearableSignatureCanvasView) && (clearableSignatureCanvasView.BindingContext is RC_Signform signform))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signform));
            }
        }

        async void OnSignatureFactoryTapped(object sender, EventArgs e)
        {
            // Same dispatch as the other signature handlers, so all three open the page the same
            // way.
            if ((sender is SignatureCanvasView signatureCanvasView) && (signatureCanvasView.BindingContext is RC_Signform signForm))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signatureCanvasView.BindingContext as RC_Signform));
            }
            else if ((sender is ClearableSignatureCanvasViewControl clearableSignatureCanvasView) && (clearableSignatureCanvasView.BindingContext is RC_Signform signform))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signform));
            }
        }
    }
}
