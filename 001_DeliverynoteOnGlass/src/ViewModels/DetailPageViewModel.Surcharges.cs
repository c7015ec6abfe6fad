/*
 * Loads the price supplements (surcharges) of the selected note, keeps them in an observable
 * collection for the page, and saves them back only when they differ from a baseline copy taken at
 * load time. InitPriceSupplements fills both the collection and the _originalPriceSupplements
 * baseline and releases the _savePriceSupplementSemaphore that UpdateSurcharges waits on.
 * UpdateSurcharges then compares collection and baseline and hands both to the content manager.
 * RemoveDeletedSurcharges and RemovePriceSupplement shrink the collection, and its change handler
 * recomputes HavePriceSupplements. The rest of the partial checks the recipient signature, builds
 * the missing-mandatory-fields message, logs depending notes and decides whether to open the
 * target quantity input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using DeliverynoteOnGlass.Views.Shared;
using System.Collections.Specialized;

namespace DeliverynoteOnGlass.ViewModels
{
    public partial class DetailPageViewModel : HeaderBaseViewModel
    {
        #region Methods

        /// <summary>
        /// Both database reads run as ContinueWith continuations and are not awaited, so this
        /// method returns before PriceSupplements and the template flag are set;
        /// PriceSupplementsInitialized marks when loading has finished.
        /// </summary>
        private void InitPriceSupplements()
        {
            // Frees one slot of the semaphore that UpdateSurcharges waits on before saving.
            _savePriceSupplementSemaphore.Release();
            _contentManager.GetPriceSupplementsFromDatabase(
                new List<int>())
                .ContinueWith(
                    (x) =>
                    {
                        // With no template list the flag is set to false instead of reading Count.
                        if (x.Result == null)
                        {
                            HavePriceSupplementTemplates = false;
                            return;
                        }

                        HavePriceSupplementTemplates = x.Result.Count > 0;
                    });

            _contentManager.GetAllSurchargesForNoteWith(SelectedLocalNote.Id).ContinueWith(
                (x) =>
                {
                    List<LocalNotePriceSupplement> items =
                        new List<LocalNotePriceSupplement>();

                    var resultItems = x.Result ??
                                      new List<LocalNotePriceSupplement>();

                    // Proposed supplements come from the note itself, given the descriptions of
                    // the surcharges already stored for it.
                    var optimize = SelectedLocalNote.GetOptimizeSetPriceSupplements(
                        resultItems?
                            .Select(y => y.ArticleDescription).ToList());

                    // When dispo items may be changed, each proposed supplement is linked to its
                    // template by matching both ArticleNo and ArticleDescription, taking over the
                    // template's OriginalId and this note's Id.
                    if (AllowToChangeDispoItems.AllowToChangeDispoItems)
                    {
                        // Result is read inside the loop, which blocks this continuation until the
                        // templates have loaded.
                        var templates = _contentManager.GetPriceSupplementsFromDatabase(null);

                        foreach (var supplement in optimize)
                        {
                            var originalSupplement = templates.Result?.FirstOrDefault(
                                t => t.ArticleNo == supplement.ArticleNo &&
                                     t.ArticleDescription == supplement.ArticleDescription);

                            if (originalSupplement != null)
                            {
                                supplement.DeliveryNoteId = SelectedLocalNote.Id;
                                supplement.OriginalId = originalSupplement.OriginalId;
                            }
                        }
                    }

                    // Exclusion list of lowercased descriptions: stored surcharges plus activity
                    // templates. A proposed "Pump Hose" is dropped when "pump hose" is already
                    // stored, so the same article is not shown twice.
                    var localAddedSupplementsIds = resultItems.Where(
                            (i) => i.ArticleDescription != null)
                        .Select(
                            (i) => i.ArticleDescription
                                .ToLower())
                        .ToList();

                    var activites = _contentManager.GetActivityTemplatesFromDatabase(null).Result ??
                                    new List<ActivityTemplate>();

                    var activitesIds = activites.Where(
                            (i) => i.ArticleDescription != null)
                        .Select(
                            (i) => i.ArticleDescription
                                .ToLower());

                    localAddedSupplementsIds.AddRange(activitesIds);

                    // A proposed supplement with a null description is kept, because the exclusion
                    // list holds no null entries.
                    items.AddRange(
                        optimize.Where(
                            y => !localAddedSupplementsIds.Contains(
                                y.ArticleDescription?.ToLower())));


                    if (resultItems != null)
                    {
                        items.AddRange(
                            resultItems);
                    }


                    foreach (var pritem in items)
                    {
                        // The baseline gets a separate object per item, so edits the user makes to
                        // the displayed item do not alter what UpdateSurcharges compares against.
                        _originalPriceSupplements.Add(
                            new LocalNotePriceSupplement
                            {
                                ArticleDescription = pritem.ArticleDescription,
                                ArticleNo = pritem.ArticleNo,
                                DeliveryNoteId = pritem.DeliveryNoteId,
                                ExistsInOptimize = pritem.ExistsInOptimize,
                                Quantity = pritem.Quantity,
                                Id = pritem.Id,
                                Unit = pritem.Unit,
                                OriginalId = pritem.OriginalId,
                                Type = pritem.Type,
                                ChargeType = pritem.ChargeType,
                                Material = pritem.Material,
                                ForeignDeliveryNoteNumber = pritem.ForeignDeliveryNoteNumber,
                                SortOrder = pritem.SortOrder
                            });

                        // Display information is added to the displayed item only, after its copy
                        // has been taken.
                        pritem.AddPriceSupplementDisplayInformation(SelectedLocalNote);
                    }

                    items.ForEach(
                        by =>
                        {
                            // For every type except SurchargeFree, ExistsInOptimize is cleared
                            // when dispo items may be changed and kept otherwise.
                            if (by.Type != ArticleType.SurchargeFree)
                            {
                                by.ExistsInOptimize = !AllowToChangeDispoItems.AllowToChangeDispoItems && by.ExistsInOptimize;
                            }
                            by.IsVisible = by.Quantity > 0 ||
                                           (AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges && by.Quantity >= 0);
                        });

                    
                    // The setter copies Any() onto the note but raises no change notification,
                    // which is why PriceSupplements is announced explicitly at the end.
                    PriceSupplements = new ObservableCollection<LocalNotePriceSupplement>(items);
                    // The handler is attached to this collection instance only; a collection
                    // assigned later through the setter does not carry it.
                    PriceSupplements.CollectionChanged += async (object s, NotifyCollectionChangedEventArgs e) =>
                    {
                        var newItems = new List<LocalNotePriceSupplement>();
                        var oldItems = new List<LocalNotePriceSupplement>();

                        if (e.NewItems != null)
                        {
                            newItems.AddRange(e.NewItems.Cast<LocalNotePriceSupplement>());
                        }

                        if (e.OldItems != null)
                        {
                            oldItems.AddRange(e.OldItems.Cast<LocalNotePriceSupplement>());
                        }

                        // Uses the same quantity thresholds as IsVisible, so the flag follows
                        // adds, removes and negative-quantity deletions.
                        if (AllowZeroQuantitySurcharges.AllowZeroQuantitySurcharges)
                        {
                            HavePriceSupplements = ((ObservableCollection<LocalNotePriceSupplement>)s).Any(
                                p => p.Quantity >= 0);
                        }
                        else
                        {
                            HavePriceSupplements = ((ObservableCollection<LocalNotePriceSupplement>)s).Any(
                                p => p.Quantity > 0);
                        }

                        // Runs on every add or remove, after HavePriceSupplements has been
                        // updated.
                        CheckImmediateSaveNecessary();
                    };

                    PriceSupplementsInitialized = true;
                    // Any visible entry counts, so a list holding only negative-quantity entries
                    // reports no supplements.
                    HavePriceSupplements = PriceSupplements.Any(
                        ex => ex.IsVisible);
                    OnPropertyChanged("PriceSupplements");
                });
        }

        /// <summary>
        /// Adds the item itself, not a copy, to the baseline, and only while immediate save is on;
        /// otherwise the call does nothing.
        /// </summary>
        public void AddToOriginalListWhenImmediateSaveIsActivated(LocalNotePriceSupplement item)
        {
            if (!ImmediateSave.ImmediateSave)
            {
                return;
            }

            if (_originalPriceSupplements == null)
            {
                _originalPriceSupplements = new List<LocalNotePriceSupplement>();
            }

            _originalPriceSupplements.Add(
                item);
        }
        
        /// <summary>
        /// Saves are serialized through the semaphore; the finally block releases it on every path,
        /// including the early return and a failing update.
        /// </summary>
        private async Task UpdateSurcharges()
        {
            try
            {
                await _savePriceSupplementSemaphore.WaitAsync();

                // With no collection yet, an empty one is assigned and nothing is saved.
                if (PriceSupplements == null)
                {
                    PriceSupplements = new ObservableCollection<LocalNotePriceSupplement>();
                    return;
                }

                // A count difference decides on its own: 4 current entries against 3 baseline
                // entries trigger a save without comparing items.
                var savePriceSupplements = PriceSupplements.ToList().Count != _originalPriceSupplements.Count;

                if (!savePriceSupplements)
                {
                    // With equal counts, a save is needed as soon as one baseline entry has no
                    // Equals match in the current collection.
                    foreach (var pritem in _originalPriceSupplements)
                    {
                        savePriceSupplements = !PriceSupplements.Any(
                            x => x.Equals(pritem));

                        if (savePriceSupplements)
                        {
                            break;
                        }
                    }
                }

                // Immediate save forces the update even when nothing differs from the baseline.
                if (savePriceSupplements || ImmediateSave.ImmediateSave)
                {
                    // Each entry is stamped with the delivery note's Id before the current list
                    // and the baseline are both passed to UpdateSurcharge.
                    SelectedDeliveryNote.PriceSupplementsChanged = true;
                    PriceSupplements.ToList().ForEach(
                        x =>
                        {
                            x.DeliveryNoteId = SelectedDeliveryNote.Id;
                        });
                    await _contentManager.UpdateSurcharge(
                        PriceSupplements.ToList(),
                        _originalPriceSupplements);
                }
            }
            finally
            {
                _savePriceSupplementSemaphore.Release();
            }
        }

        
        /// <summary>
        /// A negative quantity marks an entry as deleted; such entries leave the collection here,
        /// and each Remove raises CollectionChanged.
        /// </summary>
        public async Task RemoveDeletedSurcharges()
        {
            if (PriceSupplements == null)
            {
                return;
            }

            bool deletedSupplement = PriceSupplements.Any(
                x => x.Quantity < 0);

            if (deletedSupplement)
            {
                // ToList takes a snapshot so the collection is not modified while the Where query
                // is still enumerating it.
                foreach (var item in PriceSupplements.Where(
                    x => x.Quantity < 0).ToList())
                { 
                    PriceSupplements.Remove(item);
                }
            }
        }

        /// <summary>
        /// Removal from the collection waits for the database delete to complete; ContinueWith with
        /// default options also runs when that task fails.
        /// </summary>
        public void RemovePriceSupplement(LocalNotePriceSupplement selectedPriceSupplement)
        {
            _contentManager.DeleteSurcharge(selectedPriceSupplement).ContinueWith(
                (x) =>
                {
                    // The collection is bound to the page, so it is changed on the main thread
                    // rather than on the continuation's thread.
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            PriceSupplements.Remove(selectedPriceSupplement);
                        });
                });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting a null value while a note is selected throws on value.Any().
        /// </summary>
        public ObservableCollection<LocalNotePriceSupplement> PriceSupplements
        {
            get { return _PriceSupplements; }
            set
            {
                _PriceSupplements = value;
                if (SelectedLocalNote != null)
                {
                    SelectedLocalNote.HavePriceSupplements = value.Any();
                }
            }
        }

        /// <summary>
        /// The value is mirrored onto the selected note before the change is announced.
        /// </summary>
        public bool HavePriceSupplements
        {
            get { return _HavePriceSupplements; }
            private set
            {
                _HavePriceSupplements = value;
                if (SelectedLocalNote != null)
                {
                    SelectedLocalNote.HavePriceSupplements = value;
                }

                OnPropertyChanged("HavePriceSupplements");
            }
        }

        /// <summary>
        /// SetProperty stores the value and raises the change notification for bindings.
        /// </summary>
        public bool HavePriceSupplementTemplates
        {
            get { return _HavePriceSupplementTemplates; }
            set
            {
                SetProperty(
                    ref _HavePriceSupplementTemplates,
                    value);
            }
        }

        #endregion
        
        #region signature

        /// <summary>
        /// The signature stream is only read when recipient strokes exist; true only when it
        /// returns a non-empty byte array, so a null or empty result gives false.
        /// </summary>
        public async Task<bool> HaveRecipientSignatureAsync()
        {
            bool haveSignature = false;
            byte[] signature = new byte[] { };
            if (_RecipientStrokes != null && _RecipientStrokes.Any())
            {
                signature = await RecipientSignatureFromStream.Invoke(
                );
            }

            if (signature != null &&
                signature.Length > 0)
            {
                haveSignature = true;
            }

            return haveSignature;
        }

        /// <summary>
        /// The three statuses are read from SelectedDeliveryNote on every access and hold no state
        /// here.
        /// </summary>
        public SignatureStatus OperatorSignatureStatus => SelectedDeliveryNote.OperatorSignatureStatus;
        public SignatureStatus DriverSignatureStatus => SelectedDeliveryNote.DriverSignatureStatus;
        public SignatureStatus CustomerSignatureStatus => SelectedDeliveryNote.CustomerSignatureStatus;

        #endregion

        #region MissingMandatory

        /// <summary>
        /// Result: the translated heading, a blank line, then each message on its own line; with
        /// messages "Name" and "Date" that is three text lines plus the blank one. Without an error
        /// the result is an empty string.
        /// </summary>
        public string GetMissingMandatoryFieldsMessage(PropertyBehaviorResult behaviorResult)
        {
            if (behaviorResult.HaveError)
            {
                var sb = new StringBuilder();
                sb.AppendLine(LocalizationManager.GetTranslation("MissingMandatoryFields"));
                sb.AppendLine();
                behaviorResult.Messages.ForEach(
                    (x) =>
                    {
                        sb.AppendLine(x);
                    });

                return sb.ToString();
            }

            return string.Empty;
        }

        #endregion

        #region log

        public void LogSelectedDependingNotes()
        {
            // Concrete notes are logged only when collective signatures are allowed. Pump notes
            // are always logged, and other note types never are.
            switch (SelectedLocalNote.NoteType)
            {
                case DeliveryNoteType.Concrete:
                    if (CollectiveSignature.AllowCollectiveSignatures)
                    {
                        WriteLogForDependingNotes();
                    }
                    break;
                case DeliveryNoteType.Pump:
                    WriteLogForDependingNotes();
                    break;
            }
        }

        /// <summary>
        /// Nothing is logged when the note has no concrete notes; otherwise only those with
        /// IsDependingNoteSelected are listed.
        /// </summary>
        private void WriteLogForDependingNotes()
        {
            if (!SelectedLocalNote.ConcreteDeliveryNotes.Any())
            {
                return;
            }

            var selectedDependingNotes = SelectedLocalNote.ConcreteDeliveryNotes.
                Where(x => x.DeliveryNoteDetail.IsDependingNoteSelected).ToList();

            StringBuilder builder = new StringBuilder();

            builder.Append("Recipient Signature added to DeliveryNote ");
            // The message ends with a newline and AppendLine adds another, so a blank line
            // separates the header from the count.
            string msg = $"Note Id: <{SelectedLocalNote.Id}>, " +
                $"No: <{SelectedLocalNote.DeliveryNoteDetail.No}>," +
                $"NoteType: <{SelectedLocalNote.NoteType}>\n";

            builder.AppendLine(msg);

            // With 2 concrete notes of which 1 is selected, this line reads "Depending Notes: 1",
            // followed by one tab-indented line for that note.
            builder.AppendLine($"Depending Notes: {selectedDependingNotes.Count}");
            foreach (var note in selectedDependingNotes)
            {
                var signed = note.HasCustomerSigned;
                string depStr = $"\tDepending Note Id: <{note.Id}>, No: <{note.DeliveryNoteDetail.No}>, Already signed by customer: <{signed}>";
                builder.AppendLine(depStr);
            }

            // Logging is started and not awaited, so the caller does not wait for the write.
            MagicLogger.Instance.LogInfo(
                builder.ToString(),
                nameof(WriteLogForDependingNotes)).SafeFireAndForget();
        }

        #endregion

        #region altqs

        private void OpenTargetQuantityInputIfRequired(object x)
        {
            // Hourly-paid notes, and bulk notes with direction 1, always open the input. For them
            // the delivered quantity is not calculated.
            if (SelectedLocalNote.NoteType == DeliveryNoteType.HourlyPaidTaskDelivery ||
                (SelectedLocalNote?.NoteType == DeliveryNoteType.Gravel &&
                 SelectedLocalNote?.DeliveryDirection == 1))
            {
                OpenTargetQuantityInput?.Invoke(
                    this,
                    OpenTargetQuantityInputArgs.Create(SelectedLocalNote.DeliveryNote.DeliveryNoteType));
                return;
            }

            // Other note types take the installed quantity of their concrete notes, or 0 when no
            // calculation is available.
            DeliveryQuantity = SelectedLocalNote?.ConcreteDeliveryNotesInstalledCalculation ?? 0;

            // The input opens when the behavior's value is missing or not positive; the check
            // reads DeliveryQuantityBehavior, not the DeliveryQuantity just assigned.
            if ((this.DeliveryQuantityBehavior.Value ?? 0) <= 0)
            {
                OpenTargetQuantityInput?.Invoke(
                    this,
                    OpenTargetQuantityInputArgs.Create(SelectedLocalNote.DeliveryNote.DeliveryNoteType));
            }
        }

        #endregion
    }
}
