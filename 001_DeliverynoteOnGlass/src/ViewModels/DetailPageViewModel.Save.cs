/*
 * Saves the opened delivery note. It gathers signatures, notice, activities and attachments,
 * stamps the note with one save time, and copies type-specific data onto it. Then it hands the
 * note to the content manager. Pump and silo notes are stored as JSON snapshots, and hourly-paid
 * and incoming gravel notes take their quantity from the directions field. A collection note with
 * collective self-collector signing is saved together with the chosen dependent notes; every other
 * note is saved alone.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        /// <summary>
        /// Each step is awaited in turn, so a later step sees whatever an earlier one wrote to the
        /// note. There is no rollback here: an exception leaves the steps already finished in place
        /// and skips the rest.
        /// </summary>
        public async Task ExecuteSaveCommandAsync()
        {
            try
            {
                IsBusy = true;

                DestructConcreteNoteLists();

                await SetSignatures();
                SetHandwrittenNotice();

                await SaveActivitiesAsync();
                await SaveAttachmentsAsync();

                SetDateTimeOffsetsIfTimesAreSetFromOutsideApp();
                var timeStamp = DateTime.Now;

                // The same timestamp goes onto the note here and onto the save-information
                // provider after the save, so the two values match exactly.
                SelectedLocalNote.ModifiedDateFromApp = timeStamp;

                if (SelectedLocalNote.IsPumpNote)
                {
                    SetDeliveryQuantity();
                    // Serialized only after SetDeliveryQuantity has run, so the JSON captures the
                    // pump note as it stands after that step.
                    SelectedLocalNote.SummaryNoteAsJson = JsonConvert.SerializeObject(SelectedPumpNote);
                }

                if (SelectedLocalNote.NoteType == DeliveryNoteType.Concrete || SelectedLocalNote.IsPumpNote)
                    UpdateDependentNote();

                // && binds tighter than ||, so the direction check applies only to bulk notes;
                // hourly-paid notes always take this branch.
                if (SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery
                    || SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel && SelectedLocalNote?.DeliveryDirection == DeliveryDirection.Incoming)
                {
                    SelectedLocalNote.IsActualPumpedQuantityPressed = IsActualPumpedQuantityPressed;
                    // A missing directions quantity is stored as 0 rather than left null.
                    SelectedLocalNote.DeliveryNote.DeliveryQuantity = DirectionsDeliveryQuantity ?? 0;
                }

                if (SelectedLocalNote.NoteType == DeliveryNoteType.Silo)
                    SelectedLocalNote.SiloNoteAsJson = JsonConvert.SerializeObject(SelectedSiloNote);

                await UpdateSurcharges();

                // All three conditions must hold; with no self-collector notes listed, the else
                // branch saves the note alone.
                if (SelectedDeliveryNote?.DeliveryType == DeliveryType.Collection
                    && CollectiveSignatureSelfCollector.AllowCollectiveSignaturesSelfCollector
                    && SelfCollectorNotesMultiSignature.Any())
                {
                    // Example: listed notes A, B and C with only B selected give [B], so only
                    // local notes whose detail number is B are saved along with this note.
                    var selectedNotes = SelfCollectorNotesMultiSignature
                        .Where(x => x.IsDependingNoteSelfCollectorSelected).Select(x => x.No).ToList();

                    var notesToSave = CollectiveSignatureBehaviorSelfCollectorLocalNotes.Where(x => selectedNotes.Contains(x.DeliveryNoteDetail.No)).ToList();

                    await _contentManager.UpdateLocalNotes(SelectedLocalNote, SelectedDeliveryNote,
                        PriceSupplements.ToList(),
                        notesToSave
                        );

                }
                else
                {
                    // for pump notes we have to send the collective signature to the backend always,
                    // so the backend can calculate it
                    var useCollectiveSignature = SelectedLocalNote.IsPumpNote ||
                        CollectiveSignature.AllowCollectiveSignatures;

                    await _contentManager.UpdateLocalNote(SelectedLocalNote, SelectedDeliveryNote, 
                        PriceSupplements.ToList(), useCollectiveSignature);

                }
                DeliveryNoteSaveInformationProvider.Instance.LastSavedTimeFromActualDeliveryNoteApp = timeStamp;

                // The log call is not awaited, so saving finishes without waiting for it.
                MagicLogger.Instance.LogInfo($"Save note with id {SelectedLocalNote?.Id}", nameof(ExecuteSaveCommandAsync))
                        .SafeFireAndForget();
            }
            catch (Exception e)
            {
                e.LogError(nameof(ExecuteSaveCommandAsync));

                // The alert shows the raw exception message.
                FireDisplayAlert(new DisplayAlertEventArgs("DetailView", e.Message, "Ok"));
            }
        }

    }
}
