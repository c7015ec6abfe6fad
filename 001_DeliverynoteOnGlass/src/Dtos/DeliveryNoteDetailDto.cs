/*
 * Adapts the concrete delivery note data for UI binding. The construction-site times, the done
 * flag, the three signatures and their statuses, the two dependent-note selections and the picture
 * flag keep their values in private fields and raise PropertyChanged on every set, even an
 * unchanged one. The other added or overridden members are plain auto-properties that notify
 * nothing. The constructor starts the signatures as empty arrays and the material, article and
 * role lists as empty lists, so readers find empty values rather than null until data is assigned.
 */
using System;
using System.Collections.Generic;
using DeliveryNoteWebService.Common.Dtos;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DeliveryNoteWebService.Common.Enums;

namespace DeliverynoteOnGlass.Dtos
{
    public class DeliveryNoteDetailDto : ConcreteDeliveryNoteDto, INotifyPropertyChanged
    {
        private TimeSpan? _ConstructionSiteArrivalDateTime;
        private TimeSpan? _ConstructionSiteDischargingDateTimeBegin;
        private TimeSpan? _ConstructionSiteDischargingDateTimeEnd;
        private TimeSpan? _ConstructionSiteWaitingForDischargingDateTime;
        /// <summary>
        /// Backing field for the ConstructionSiteIdleTime override.
        /// </summary>
        private TimeSpan? _ConstructionSitedleTime;
        private bool _IsMarkedAsDone;
        private bool _HavePictures;
        private bool _isDependingNoteSelected;
        private bool _IsDependingNoteSelfCollectorSelected;

        public DeliveryNoteDetailDto()
        {
            _operatorSignature = new byte[] { };
            _driverSignature = new byte[] { };
            _recipientSignature = new byte[] { };
            Admixtures = new List<DeliveryNoteMaterialDto>();
            Articles = new List<DeliveryNoteArticleDto>();
            CementAndAdditives = new List<DeliveryNoteMaterialDto>();
            UserRolesForThisDeliveryNote = new List<SignatureRole>();
        }

        /// <summary>
        /// Plain flags without change notification; views bound to them will not refresh when they
        /// are reassigned.
        /// </summary>
        public bool ActivitiesSaved { get; set; }
        public bool PriceSupplementsChanged { get; set; }

        /// <summary>
        /// RaisePropertyChanged is called without an argument, so CallerMemberName fills in the
        /// property name, here ConstructionSiteArrivalDateTime. The same holds for the other time
        /// setters, IsMarkedAsDone and HavePictures.
        /// </summary>
        public override TimeSpan? ConstructionSiteArrivalDateTime
        {
            get { return _ConstructionSiteArrivalDateTime; }
            set
            {
                _ConstructionSiteArrivalDateTime = value;
                RaisePropertyChanged();
            }
        }


        public override TimeSpan? ConstructionSiteDischargingDateTimeBegin
        {
            get { return _ConstructionSiteDischargingDateTimeBegin; }
            set
            {
                _ConstructionSiteDischargingDateTimeBegin = value;
                RaisePropertyChanged();
            }
        }


        public override TimeSpan? ConstructionSiteIdleTime
        {
            get { return _ConstructionSitedleTime; }
            set
            {
                _ConstructionSitedleTime = value;
                RaisePropertyChanged();
            }
        }

        public override TimeSpan? ConstructionSiteDischargingDateTimeEnd
        {
            get { return _ConstructionSiteDischargingDateTimeEnd; }
            set
            {
                _ConstructionSiteDischargingDateTimeEnd = value;
                RaisePropertyChanged();
            }
        }

        public override TimeSpan? ConstructionSiteWaitingForDischargingDateTime
        {
            get { return _ConstructionSiteWaitingForDischargingDateTime; }
            set
            {
                _ConstructionSiteWaitingForDischargingDateTime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Overridden as a plain auto-property, so a new notice raises no PropertyChanged and,
        /// unlike the signatures, starts as null.
        /// </summary>
        public override byte[] HandwrittenNotice { get; set; }

        public override bool IsMarkedAsDone
        {
            get { return _IsMarkedAsDone; }
            set
            {
                _IsMarkedAsDone = value;
                RaisePropertyChanged();
            }
        }

        private byte[] _operatorSignature;
        /// <summary>
        /// The array is stored by reference, so writing into its bytes in place raises nothing;
        /// only assigning a different array notifies bindings. The explicit nameof gives the same
        /// name CallerMemberName would.
        /// </summary>
        public override byte[] OperatorSignature
        {
            get => _operatorSignature;
            set
            {
                _operatorSignature = value;
                RaisePropertyChanged(nameof(OperatorSignature));
            }
        }


        private byte[] _driverSignature;
        public override byte[] DriverSignature
        {
            get => _driverSignature;
            set
            {
                _driverSignature = value;
                RaisePropertyChanged(nameof(DriverSignature));
            }
        }

        private byte[] _recipientSignature;
        public override byte[] RecipientSignature
        {
            get => _recipientSignature;
            set
            {
                _recipientSignature = value;
                RaisePropertyChanged(nameof(RecipientSignature));
            }
        }

        /// <summary>
        /// Plain auto-property created empty by the constructor; replacing or editing the list
        /// sends no notification.
        /// </summary>
        public override List<SignatureRole> UserRolesForThisDeliveryNote { get; set; }

        /// <summary>
        /// Status for the operator signature. This and the driver and customer statuses are
        /// declared here rather than inherited, and each notifies on every set.
        /// </summary>
        private SignatureStatus _OperatorSignatureStatus;
        public SignatureStatus OperatorSignatureStatus
        {
            get => _OperatorSignatureStatus;
            set
            {
                _OperatorSignatureStatus = value;
                RaisePropertyChanged(nameof(OperatorSignatureStatus));
            }
        }

        private SignatureStatus _DriverSignatureStatus;
        public SignatureStatus DriverSignatureStatus
        {
            get => _DriverSignatureStatus;
            set
            {
                _DriverSignatureStatus = value;
                RaisePropertyChanged(nameof(DriverSignatureStatus));
            }
        }

        private SignatureStatus _CustomerSignatureStatus;
        public SignatureStatus CustomerSignatureStatus
        {
            get => _CustomerSignatureStatus;
            set
            {
                _CustomerSignatureStatus = value;
                RaisePropertyChanged(nameof(CustomerSignatureStatus));
            }
        }

        /// <summary>
        /// Nullable, so null means no length has been set, distinct from 0.
        /// </summary>
        public double? PumpDeliveredJibLength { get; set; }

        /// <summary>
        /// Selection flags for dependent notes; each raises its own change event, and neither
        /// setter touches the other flag.
        /// </summary>
        public bool IsDependingNoteSelected
        {
            get => _isDependingNoteSelected;
            set
            {
                _isDependingNoteSelected = value;
                RaisePropertyChanged(nameof(IsDependingNoteSelected));
            }
        }

        public bool IsDependingNoteSelfCollectorSelected
        {
            get => _IsDependingNoteSelfCollectorSelected;
            set
            {
                _IsDependingNoteSelfCollectorSelected = value;
                RaisePropertyChanged(nameof(IsDependingNoteSelfCollectorSelected));
            }
        }

        /// <summary>
        /// HasCustomerSigned through NoteType are plain auto-properties, so bound views do not
        /// update when they are reassigned after binding.
        /// </summary>
        public bool HasCustomerSigned { get; set; }
        public bool HavePriceSupplements { get; set; }

        public bool HaveInfoText { get; set; }

        /// <summary>
        /// Reads 0 until an id is assigned.
        /// </summary>
        public long PdfId { get; set; }

        public TimeSpan? PumpBegin { get; set; }

        public TimeSpan? PumpEnd { get; set; }

        /// <summary>
        /// Non-nullable, so an unset signature timestamp reads as DateTime.MinValue rather than
        /// null, unlike the nullable pump and site times.
        /// </summary>
        public DateTime OperatorSignatureTimestamp { get; set; }

        public DateTime DriverSignatureTimestamp { get; set; }

        public DateTime RecipientSignatureTimestamp { get; set; }

        public DeliveryNoteType NoteType { get; set; }

        public bool HavePictures
        {
            get => _HavePictures;
            set
            {
                _HavePictures = value;
                RaisePropertyChanged();
            }
        }

        #region INPC Stuff

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call skips raising when nothing is subscribed. Because the method
        /// is virtual, a derived class can override it to react to every notification.
        /// </summary>
        public virtual void RaisePropertyChanged([CallerMemberName] string argPropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(argPropertyName));
        }

        #endregion
    }
}
