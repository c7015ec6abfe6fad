/*
 * Builds the overview of transport orders that share the selected order's construction site,
 * vehicle and time window, and lets operator, driver and recipient signatures be applied to all
 * related delivery notes at once. FillTransportOrders (from the constructor) and
 * RefreshTransportOrders both pass each order through GetOrderInformationAsync, which loads the
 * local notes and attaches one summary per matching note, then call SetHintText to recount them.
 * Check*Signature pulls a drawn signature through a delegate set by the view into a pending byte
 * array, and Overtake*Signature copies that array onto each eligible note in
 * _AllRelatedLocalNotes, saves it and clears the pending array. Tab flags are switched by
 * TabTappedCommand.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace DeliverynoteOnGlass.ViewModels.TransportOrder
{
    public class TransportOrderOverViewModel : BaseViewModel
    {
        private readonly ILocalizationManager _localizationManager;
        private readonly IContentManager      _contentManager;

        private TransportOrderModel _selectedTransportOrder;
        /// <summary>
        /// Pending signatures waiting to be taken over; null or empty means nothing is pending,
        /// which disables the matching takeover button.
        /// </summary>
        internal  byte[]            _OperatorSignature;
        internal  byte[]            _DriverSignature;
        internal  byte[]            _RecipientSignature;

        /// <summary>
        /// DateTime.MinValue until a signature is first captured; the takeover methods use it as
        /// the "never captured" marker and then fall back to the current time.
        /// </summary>
        private DateTime _OperatorSignatureTimestamp;
        private DateTime _DriverSignatureTimestamp;
        private DateTime _RecipientSignatureTimestamp;

        /// <summary>
        /// Replaced on every GetOrderInformationAsync call with the notes fetched for
        /// SelectedTransportOrder, so after a load it holds the notes of the last fetch; all three
        /// takeover methods iterate it.
        /// </summary>
        private List<LocalNote>  _AllRelatedLocalNotes;
        /// <summary>
        /// Replaced for every note built in GetOrderInformationAsync. The takeover methods check
        /// the edit behaviour of each note they sign.
        /// </summary>
        internal IBehaviorChecker _BehaviorChecker;

        /// <summary>
        /// Filters and loads the orders before the tab view is set up; FillTransportOrders is not
        /// awaited, so the constructor returns once that method reaches its first await.
        /// </summary>
        public TransportOrderOverViewModel(TransportOrderModel selectedTransportOrder, List<TransportOrderModel> orders, IConnectionManager connectionManager, ILocalizationManager localizationManager, IContentManager contentManager) :
            base(connectionManager, localizationManager)
        {
            _localizationManager       = localizationManager;
            _contentManager            = contentManager;
            SelectedTransportOrder     = selectedTransportOrder;

            FillTransportOrders(selectedTransportOrder, orders);
            InitRootTabView();
        }

        public Command                               TabTappedCommand { get; set; }
        public ObservableCollection<TransportOrderModel> TransportOrders  { get; set; }

        public TransportOrderModel SelectedTransportOrder
        {
            get => _selectedTransportOrder;
            set => SetProperty(ref _selectedTransportOrder, value);
        }

        public bool RefreshOnAppearing { get; set; }

        public int    NumberOfDeliveryNotes        { get; set; }
        public int    ReadyForRecipientSignatureCount { get; set; }
        public string SignatureHintText            { get; set; }

        public bool Tab1Visible { get; set; }
        public bool Tab2Visible { get; set; }
        public bool Tab3Visible { get; set; }

        /// <summary>
        /// Same test as EnableRecipientTakeOverButton; both are raised together whenever the
        /// recipient signature changes.
        /// </summary>
        public bool RecipientSignaturePresent => _RecipientSignature != null && _RecipientSignature.Any();

        /// <summary>
        /// Set by the view; a null result is treated as "nothing drawn" and leaves the pending
        /// signature and its timestamp unchanged.
        /// </summary>
        public Func<Task<byte[]>> OperatorSignatureFromStream  { get; set; }
        public Func<Task<byte[]>> DriverSignatureFromStream    { get; set; }
        public Func<Task<byte[]>> RecipientSignatureFromStream { get; set; }

        public bool ShowPlantSignature { get; set; } = true;

        public bool EnableRecipientTakeOverButton => _RecipientSignature != null && _RecipientSignature.Any();
        public bool EnableDriverTakeOverButton    => _DriverSignature != null && _DriverSignature.Any();
        public bool EnableOperatorTakeOverButton  => _OperatorSignature != null && _OperatorSignature.Any();

        public async Task<LocalNote> GetLocalNoteAsync(int deliveryNoteId) => await _contentManager.GetDeliveryNoteFromDatabaseAsync(deliveryNoteId);

        /// <summary>
        /// Reloads every order currently shown, drops any whose reload yields no summaries, and
        /// re-sorts by start then end time; unlike FillTransportOrders it does not filter or
        /// deduplicate again.
        /// </summary>
        public async Task RefreshTransportOrders()
        {
            var ordersToShow = new List<TransportOrderModel>();
            foreach (var transportOrderModel in TransportOrders)
            {
                var order = await GetOrderInformationAsync(transportOrderModel);
                if (order != null && order.InnerTransportMaterialOrders.Any())
                {
                    ordersToShow.Add(order);
                }
            }

            // Assigning a new collection rather than editing the old one means bindings only see
            // it after the TransportOrders change is raised below.
            TransportOrders = new ObservableCollection<TransportOrderModel>(ordersToShow.OrderBy(x => x.OrderFrom)
                                                                                        .ThenBy(x => x.OrderTil));
            SetHintText();

            // The notification is posted to the UI thread because this method may continue on
            // another thread after its awaits.
            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               OnPropertyChanged(nameof(TransportOrders));
                                           });
            RefreshOnAppearing = false;
        }

        /// <summary>
        /// Each capture resets the timestamp to now, so a takeover records when the signature was
        /// last drawn, not when it was applied.
        /// </summary>
        public async Task CheckOperatorSignature()
        {
            var signature = await OperatorSignatureFromStream();

            if (signature != null)
            {
                if (_OperatorSignature == null)
                {
                    _OperatorSignature = Array.Empty<byte>();
                }

                _OperatorSignature            = signature;
                _OperatorSignatureTimestamp   = DateTime.Now;

                OnPropertyChanged(nameof(EnableOperatorTakeOverButton));
            }
        }

        public async Task CheckDriverSignature()
        {
            var signature = await DriverSignatureFromStream();

            if (signature != null)
            {
                if (_DriverSignature == null)
                {
                    _DriverSignature = Array.Empty<byte>();
                }

                _DriverSignature              = signature;
                _DriverSignatureTimestamp     = DateTime.Now;

                OnPropertyChanged(nameof(EnableDriverTakeOverButton));
            }
        }

        public async Task CheckRecipientSignature()
        {
            var signature = await RecipientSignatureFromStream();

            if (signature != null)
            {
                if (_RecipientSignature == null)
                {
                    _RecipientSignature = Array.Empty<byte>();
                }

                _RecipientSignature                    = signature;
                _RecipientSignatureTimestamp           = DateTime.Now;

                // Both properties depend on _RecipientSignature, so both must be raised for the
                // hint and the button to update.
                OnPropertyChanged(nameof(RecipientSignaturePresent));
                OnPropertyChanged(nameof(EnableRecipientTakeOverButton));
            }
        }

        /// <summary>
        /// Clearing only drops the pending array; signatures already copied onto notes are
        /// untouched, and the timestamp is kept.
        /// </summary>
        public void ClearOperatorSignature()
        {
            _OperatorSignature = null;
            OnPropertyChanged(nameof(EnableOperatorTakeOverButton));
        }

        public void ClearDriverSignature()
        {
            _DriverSignature = null;
            OnPropertyChanged(nameof(EnableDriverTakeOverButton));
        }

        public void ClearRecipientSignature()
        {
            _RecipientSignature = null;
            OnPropertyChanged(nameof(RecipientSignaturePresent));
            OnPropertyChanged(nameof(EnableRecipientTakeOverButton));
        }

        /// <summary>
        /// Applies the pending operator signature to every note that has none yet; notes already
        /// carrying one keep theirs.
        /// </summary>
        public void OvertakeOperatorSignature()
        {
            // No notes loaded means there is nothing to sign, and the pending signature is kept
            // for a later attempt.
            if (!_AllRelatedLocalNotes.Any())
            {
                return;
            }

            // Example: a signature drawn at 10:15 keeps 10:15 as its timestamp; if none was ever
            // captured, the time of this call is used.
            _OperatorSignatureTimestamp = _OperatorSignatureTimestamp != DateTime.MinValue ? _OperatorSignatureTimestamp : DateTime.Now;
            foreach (var localNote in _AllRelatedLocalNotes)
            {
                // Only sign not already signed notes
                if (localNote.HasCustomerSigned && !new BehaviorChecker(localNote, _localizationManager).EditBehavior.AllowEditing)
                {
                    continue;
                }

                // Only sign notes without factory signature
                if (localNote.DeliveryNoteDetail.OperatorSignature == null || localNote.DeliveryNoteDetail.OperatorSignature.Length == 0)
                {
                    localNote.DeliveryNoteDetail.OperatorSignature          = _OperatorSignature;
                    localNote.IsFactorySignatureChanged                     = true;
                    localNote.DeliveryNoteDetail.OperatorSignatureStatus    = SignatureStatus.Signed;
                    localNote.DeliveryNoteDetail.OperatorSignatureTimestamp = _OperatorSignatureTimestamp;
                    // Each note is saved right away, so a failure partway leaves the earlier notes
                    // signed.
                    _contentManager.UpdateLocalNote(localNote, localNote.DeliveryNoteDetail, false);

                    MagicLogger.Instance.LogInfo($"DeliveryNote {localNote.DeliveryNote.No} (Id: {localNote.DeliveryNote.Id}) has been signed by factory operator");
                }
            }

            // The pending signature is consumed after one takeover and has to be drawn again
            // before the button is enabled again.
            _OperatorSignature = null;

            OnPropertyChanged(nameof(_OperatorSignature));
            OnPropertyChanged(nameof(EnableOperatorTakeOverButton));
        }

        /// <summary>
        /// Works like OvertakeOperatorSignature, but fills only notes without a driver signature
        /// and sets IsDriverSignatureChanged.
        /// </summary>
        public void OvertakeDriverSignature()
        {
            if (!_AllRelatedLocalNotes.Any())
            {
                return;
            }

            _DriverSignatureTimestamp = _DriverSignatureTimestamp != DateTime.MinValue ? _DriverSignatureTimestamp : DateTime.Now;
            foreach (var localNote in _AllRelatedLocalNotes)
            {
                // Only sign not already signed notes
                if (localNote.HasCustomerSigned && !new BehaviorChecker(localNote, _localizationManager).EditBehavior.AllowEditing)
                {
                    continue;
                }

                // Only sign notes without driver signature
                if (localNote.DeliveryNoteDetail.DriverSignature == null || localNote.DeliveryNoteDetail.DriverSignature.Length == 0)
                {
                    localNote.DeliveryNoteDetail.DriverSignature          = _DriverSignature;
                    localNote.DeliveryNoteDetail.DriverSignatureStatus    = SignatureStatus.Signed;
                    localNote.DeliveryNoteDetail.DriverSignatureTimestamp = _DriverSignatureTimestamp;
                    localNote.IsDriverSignatureChanged                    = true;
                    _contentManager.UpdateLocalNote(localNote, localNote.DeliveryNoteDetail, false);

                    MagicLogger.Instance.LogInfo($"DeliveryNote {localNote.DeliveryNote.No} (Id: {localNote.DeliveryNote.Id}) has been signed by driver");
                }
            }

            _DriverSignature = null;

            OnPropertyChanged(nameof(_DriverSignature));
            OnPropertyChanged(nameof(EnableDriverTakeOverButton));
        }

        /// <summary>
        /// Signs only notes that the last load counted as ready, that is without recipient
        /// signature and without missing mandatory fields.
        /// </summary>
        public void OvertakeRecipientSignature()
        {
            // ReadyForRecipientSignatureCount comes from SetHintText, so this check relies on the
            // counts of the last load or refresh.
            if (!_AllRelatedLocalNotes.Any() || ReadyForRecipientSignatureCount <= 0)
            {
                MagicLogger.Instance.LogInfo("There are no related DeliveryNotes present or no DeliveryNotes ready for recipient signature ");
                return;
            }

            _RecipientSignatureTimestamp = _RecipientSignatureTimestamp != DateTime.MinValue ? _RecipientSignatureTimestamp : DateTime.Now;
            // The Where query is deferred and runs during the loop, reading HasCustomerSigned as
            // each note is reached.
            var localNotesNotSigned = _AllRelatedLocalNotes.Where(x => !x.HasCustomerSigned);
            foreach (var localNote in localNotesNotSigned)
            {
                // Each unsigned note is matched against every summary of every shown order by
                // DeliveryNoteId; the summary flags decide whether it is signed.
                var orderMaterialConstructionSummary = TransportOrders.SelectMany(x => x.InnerTransportMaterialOrders);
                foreach (var summaryModel in orderMaterialConstructionSummary)
                {
                    if (summaryModel.DeliveryNoteId == localNote.Id)
                    {
                        // Sign only ready for recipient signature
                        if (summaryModel.HaveMissingFields)
                        {
                            continue;
                        }

                        // Sign not already signed notes
                        if (summaryModel.HaveRecipientSignature)
                        {
                            continue;
                        }

                        // The same array instance is assigned to every signed note, together with
                        // one shared timestamp.
                        localNote.DeliveryNoteDetail.RecipientSignature          = _RecipientSignature;
                        localNote.DeliveryNoteDetail.CustomerSignatureStatus     = SignatureStatus.Signed;
                        localNote.DeliveryNoteDetail.RecipientSignatureTimestamp = _RecipientSignatureTimestamp;
                        localNote.IsRecipientSignatureChanged                    = true;
                        _contentManager.UpdateLocalNote(localNote, localNote.DeliveryNoteDetail, false);

                        MagicLogger.Instance.LogInfo($"DeliveryNote {localNote.DeliveryNote.No} (Id: {localNote.DeliveryNote.Id}) has been signed by recipient");
                    }
                }
            }

            // Clearing the pending signature disables the takeover button until a new one is
            // captured.
            _RecipientSignature = null;

            OnPropertyChanged(nameof(_RecipientSignature));
            OnPropertyChanged(nameof(EnableRecipientTakeOverButton));
        }

        /// <summary>
        /// Keeps orders with the same construction site and plate whose time window overlaps the
        /// selected one. Example with the selected order at 08:00–12:00: 11:00–14:00 passes the
        /// first clause (start inside), 07:00–09:00 the second (end inside), 07:00–13:00 the third
        /// (encloses it).
        /// </summary>
        private async Task FillTransportOrders(TransportOrderModel selectedTransportOrder, List<TransportOrderModel> orders)
        {
            var ordersToShow = new List<TransportOrderModel>();
            foreach (var order in orders.Where(x => x.ConstructionSiteNo == selectedTransportOrder.ConstructionSiteNo
                                                   && x.VehicleSignPlate == selectedTransportOrder.VehicleSignPlate
                                                   && ((selectedTransportOrder.OrderFrom <= x.OrderFrom && selectedTransportOrder.OrderTil >= x.OrderFrom)
                                                   || (selectedTransportOrder.OrderFrom <= x.OrderTil && selectedTransportOrder.OrderTil >= x.OrderTil)
                                                   || (selectedTransportOrder.OrderFrom >= x.OrderFrom && selectedTransportOrder.OrderTil <= x.OrderTil))))
            {
                // Only the first order per sort material and unloading point, in the order of the
                // input list, is loaded; later duplicates are skipped without a load.
                if (ordersToShow.FirstOrDefault(x => x.SortMaterialName == order.SortMaterialName && x.UnloadingPointText == order.UnloadingPointText) == null)
                {
                    var recentOrder = await GetOrderInformationAsync(order);
                    if (recentOrder != null && recentOrder.InnerTransportMaterialOrders.Any())
                    {
                        ordersToShow.Add(recentOrder);
                    }
                }
            }

            TransportOrders = new ObservableCollection<TransportOrderModel>(ordersToShow.OrderBy(x => x.OrderFrom)
                                                                                        .ThenBy(x => x.OrderTil));
            SetHintText();

            // ShowPlantSignature is raised here because GetOrderInformationAsync may have cleared
            // it during the loads above.
            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               OnPropertyChanged(nameof(TransportOrders));
                                               OnPropertyChanged(nameof(ShowPlantSignature));
                                           });
        }

        /// <summary>
        /// Resets the order's summaries, then rebuilds them from the notes whose DayOrderNo equals
        /// the order number, returning the order or null.
        /// </summary>
        private async Task<TransportOrderModel> GetOrderInformationAsync(TransportOrderModel order)
        {
            order.InnerTransportMaterialOrders = new List<TransportOrderMaterialSummaryModel>();

            // Counts are queried with SelectedTransportOrder's included order numbers, not the
            // passed order's, and are only copied when the call returns a result.
            var transportOrderMaterialCount = await _contentManager.GetTransportOrderMaterialCount(order, SelectedTransportOrder.IncludedTransportOrderNumbers);
            if (transportOrderMaterialCount != null)
            {
                order.OrderedTransportOrderMaterialOrders = transportOrderMaterialCount.TransportOrderQuantity;
                order.OrderedTransportOrderMaterialOrdersQuantity = transportOrderMaterialCount.TransportDeliveryOrderQuantity;
            }

            // The note fetch always uses SelectedTransportOrder, so each call gets notes for the
            // whole selection and the DayOrderNo check below picks this order's notes.
            _AllRelatedLocalNotes = await _contentManager.GetTransportOrderDeliveryOverview(SelectedTransportOrder, SelectedTransportOrder.IncludedTransportOrderNumbers);

            // Search each matching DeliveryNote and add a InnerTransportMatrialSummary
            foreach (var localNote in _AllRelatedLocalNotes)
            {
                if (localNote.DayOrderNo != order.OrderNumber)
                {
                    continue;
                }

                // A logical AND over every matched note: one note without a plant signature hides
                // it, and since nothing sets the flag back to true it stays hidden on later
                // refreshes.
                ShowPlantSignature &= localNote.ShowPlantSignature;

                var orderSortArticle = localNote.DeliveryNoteDetail.Articles.FirstOrDefault();
                // Arrival and discharge times are added to today's date. Example: arrival 09:30
                // gives OrderFrom today 09:30.
                var orderDate        = DateTime.Today;
                try
                {
                    // The field is overwritten per note, so after the loop it refers to the
                    // checker of the last matched note.
                    _BehaviorChecker = new BehaviorChecker(localNote, _localizationManager);
                    var mandatoryCheckBehavior = _BehaviorChecker.AreAllMandatoryFieldsFilled();

                    // A null arrival or discharge time makes .Value throw; the catch logs it and
                    // that note gets no summary, while the rest are still processed.
                    var transportSummaryModel = new TransportOrderMaterialSummaryModel
                    {
                        OrderFrom                     = orderDate.AddMilliseconds(localNote.DeliveryNoteDetail.ConstructionSiteArrivalDateTime.Value.TotalMilliseconds),
                        OrderTil                      = orderDate.AddMilliseconds(localNote.DeliveryNoteDetail.ConstructionSiteDischargingDateTimeEnd.Value.TotalMilliseconds),
                        DeliveryNoteNumber            = localNote.DeliveryNote.No,
                        DeliveryNoteId                = localNote.Id,
                        HaveInfo                      = localNote.DeliveryNoteDetail.HandwrittenNotice != null && localNote.DeliveryNoteDetail.HandwrittenNotice.Length != 0,
                        HavePriceSupplements          = localNote.DeliveryNoteDetail.Articles != null && localNote.DeliveryNoteDetail.Articles.Any(),
                        UnloadingPointText            = order.UnloadingPointText,
                        HaveRecipientSignature        = localNote.DeliveryNoteDetail.RecipientSignature != null && localNote.DeliveryNoteDetail.RecipientSignature.Length != 0,
                        SortMaterialName              = orderSortArticle == null ? string.Empty : order.SortMaterialName,
                        TransportDeliveryOrderQuantity = localNote.DeliveryNoteDetail.DeliveryQuantity.GetValueOrDefault(),
                        TransportOrderQuantity        = 1,
                        NoteQuantityUnit              = localNote.DeliveryNoteDetail.QuantityUnit,
                        MandatoryMissingTexts         = mandatoryCheckBehavior.Messages
                    };
                    order.InnerTransportMaterialOrders.Add(transportSummaryModel);
                }
                catch (Exception e)
                {
                    e.LogError();
                }
            }

            // Returns the order whenever any note was fetched for the selection, even if none
            // matched it; callers also require at least one summary before showing an order.
            return _AllRelatedLocalNotes.Count > 0 ? order : null;
        }

        /// <summary>
        /// Recomputes the counters from all summaries and builds the hint text. Example: 5
        /// summaries, 2 with recipient signature, 1 unsigned with missing fields gives 5 notes, 2
        /// ready, 1 missing.
        /// </summary>
        private void SetHintText()
        {
            NumberOfDeliveryNotes           = TransportOrders.Sum(x => x.InnerTransportMaterialOrders.Count);
            ReadyForRecipientSignatureCount = TransportOrders.Sum(x => x.InnerTransportMaterialOrders.Count(y => !y.HaveRecipientSignature && !y.HaveMissingFields));
            var missingFieldsCount          = TransportOrders.Sum(x => x.InnerTransportMaterialOrders.Count(y => y.HaveMissingFields));
            // Distinct merges identical missing-field texts across notes before they are joined
            // with commas into one line.
            var missingFields               = string.Join(", ", TransportOrders.SelectMany(x => x.InnerTransportMaterialOrders.SelectMany(y => y.MandatoryMissingTexts)).Distinct());

            // The translated strings are format templates: the signature hint takes the ready
            // count then the total, and the missing-fields hint takes the count then the joined
            // field names.
            var signaturHint            = string.Format(LocalizationManager.GetTranslation("TransportOrders_SignatureHint"), ReadyForRecipientSignatureCount, NumberOfDeliveryNotes);
            var missingFieldsHint       = string.Format(LocalizationManager.GetTranslation("TransportOrders_MissingMandatoryProperties"), missingFieldsCount, missingFields);

            // The missing-fields paragraph is appended only when at least one summary has missing
            // fields; both variants start with a line break.
            SignatureHintText = missingFieldsCount.Equals(0) ? "\n"+signaturHint : "\n"+signaturHint + "\n\n" + missingFieldsHint;

            OnPropertyChanged(nameof(NumberOfDeliveryNotes));
            OnPropertyChanged(nameof(ReadyForRecipientSignatureCount));
            OnPropertyChanged(nameof(SignatureHintText));
        }

        /// <summary>
        /// Starts with the third tab flag set; later taps set exactly one flag for "0", "1" or "2"
        /// and clear the other two.
        /// </summary>
        private void InitRootTabView()
        {
            Tab3Visible = true;
            OnPropertyChanged(nameof(Tab1Visible));
            TabTappedCommand = new Command(x =>
                                           {
                                               // A null or non-string parameter falls back to "0";
                                               // any other string matches no case and leaves the
                                               // flags as they are, though all three are still
                                               // raised.
                                               var tabNumber = x as string ?? "0";

                                               switch (tabNumber)
                                               {
                                                   case "0":
                                                       Tab1Visible = true;
                                                       Tab2Visible = false;
                                                       Tab3Visible = false;
                                                       break;

                                                   case "1":
                                                       Tab1Visible = false;
                                                       Tab2Visible = true;
                                                       Tab3Visible = false;
                                                       break;

                                                   case "2":
                                                       Tab1Visible = false;
                                                       Tab2Visible = false;
                                                       Tab3Visible = true;
                                                       break;
                                               }

                                               OnPropertyChanged(nameof(Tab1Visible));
                                               OnPropertyChanged(nameof(Tab2Visible));
                                               OnPropertyChanged(nameof(Tab3Visible));
                                           });
        }

        /// <summary>
        /// Forwards the alert through the base view model's event; the last constructor argument is
        /// passed as its default value.
        /// </summary>
        public void RaiseDisplayAlert(string title, string message, string buttonCaption)
        {
            FireDisplayAlert(new DisplayAlertEventArgs(title, message, buttonCaption, default));
        }
    }
}
