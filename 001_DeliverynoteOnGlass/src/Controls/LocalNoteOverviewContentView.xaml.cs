/*
 * Shows one delivery note as an overview card. Assigning a LocalNote to DeliveryNote, either
 * directly, through the binding context or through the bindable property callback, fills a set of
 * derived display values: formatted quantities and percentages, header text, header date,
 * unloading point, and two visibility flags. Most public properties are bindable properties whose
 * change callbacks write the new value back into the same property. HeaderSpecificationText, the
 * behavior properties and the quantity strings are plain properties, so each one raises its own
 * change notification. A static busy flag and the Pushed event of the main NavigationPage clear
 * the busy state once the next page has been pushed.
 */
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Extensions;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DeliverynoteOnGlass.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalNoteOverviewContentView : ContentView
    {
        #region StaticFields

        /// <summary>
        /// Static, so one flag is shared by every instance of this view. SetBusy sets it and
        /// NavPage_Pushed clears it, alongside the per-instance IsBusy property.
        /// </summary>
        private static bool _IsStaticBusy;

        #endregion StaticFields

        #region Fields

        /// <summary>
        /// Backing fields for the eight quantity and percentage strings. They are written only
        /// through their property setters, which ignore null. After the first DeliveryNote
        /// assignment each holds either an "N2"-formatted number or "0".
        /// </summary>
        private string _concreteNotesInstalledPercent;
        private string _concreteNotesArrivedPercent;
        private string _concreteNotesProducedPercent;
        private string _concreteNotesMissingPercent;
        private string _concreteNotesInstalledQuantity;
        private string _concreteNotesArrivedQuantity;
        private string _concreteNotesProducedQuantity;
        private string _concreteNotesMissingQuantity;

        /// <summary>
        /// Backing field for HeaderUnloadingPoint. Its setter compares against this value, so
        /// notifications are raised only on a real change.
        /// </summary>
        private string _headerUnloadingPoint;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Builds the view and wires two handlers. The layout handler refreshes the device size
        /// flag. The binding-context handler pulls the note, the picture flag and the two behaviors
        /// from whatever context object arrives.
        /// </summary>
        public LocalNoteOverviewContentView()
        {
            // Default behavior instances are created before InitializeComponent. This gives both
            // properties an object from the start, before any binding context supplies the note's
            // own behaviors.
            AllowAttachmentBehavior = new AllowAttachmentBehavior();
            MultiLineDescriptionBehavior = new MultiLineDescription();

            InitializeComponent();
            // Every layout change makes the DeviceManager singleton re-announce IsSmallDevice, so
            // bindings that depend on it are re-evaluated after a resize.
            this.LayoutChanged += OnLayoutChanged;

            // The two type checks are independent. A LocalNote context takes the note path and a
            // DetailPageViewModel context copies from the view model. Any other context type
            // leaves every value unchanged.
            BindingContextChanged += (s, e) =>
            {
                if (this.BindingContext is LocalNote local)
                {
                    // Goes through the DeliveryNote setter, so all formatted quantities, header
                    // values and visibility flags are recomputed here before the behaviors are
                    // replaced below.
                    DeliveryNote = local;
                    HavePictures = local.HavePictures;

                    // Takes the behaviors attached to the wrapped delivery note. These replace the
                    // default instances created in the constructor.
                    AllowAttachmentBehavior = local.DeliveryNote.Behaviors.GetBehaviorByType<AllowAttachmentBehavior>();
                    MultiLineDescriptionBehavior = local.DeliveryNote.Behaviors.GetBehaviorByType<MultiLineDescription>();

                    // Both behavior properties are plain auto-properties with private setters.
                    // Without these explicit notifications, bindings would keep showing the
                    // previous behavior objects.
                    OnPropertyChanged(nameof(AllowAttachmentBehavior));
                    OnPropertyChanged(nameof(MultiLineDescriptionBehavior));
                }

                // With a view model as context no DeliveryNote is assigned, so the derived header
                // and quantity values keep whatever they held before. Only the picture flag and
                // the behaviors are taken over.
                if (this.BindingContext is DetailPageViewModel dpvm)
                {
                    HavePictures = dpvm.HavePictures;

                    AllowAttachmentBehavior = dpvm.AllowAttachmentBehavior;
                    MultiLineDescriptionBehavior = dpvm.MultiLineDescriptionBehavior;

                    OnPropertyChanged(nameof(AllowAttachmentBehavior));
                    OnPropertyChanged(nameof(MultiLineDescriptionBehavior));
                }
            };
        }
        #endregion Constructor
        /// <summary>
        /// Raises the change notification on DeviceManager.Instance, not on this view. The event
        /// sender and arguments are not used.
        /// </summary>
        private void OnLayoutChanged(object sender, EventArgs e)
        {
            DeviceManager.Instance.OnPropertyChanged(nameof(DeviceManager.Instance.IsSmallDevice));
        }
        #region PropertyChangedHandlers

        /// <summary>
        /// Handler for one push on the main NavigationPage. It clears both busy flags and then
        /// unsubscribes itself, so each SetBusy call leads to at most one reset.
        /// </summary>
        private void NavPage_Pushed(object sender, NavigationEventArgs e)
        {
            _IsStaticBusy = false;
            this.IsBusy = false;
            var nav = Application.Current.MainPage as NavigationPage;
            if (nav is NavigationPage)
            {
                // Removing the handler keeps later pushes from resetting the busy state again and
                // keeps the navigation page from holding this view through the event.
                nav.Pushed -= this.NavPage_Pushed;
            }
        }

        /// <summary>
        /// Marks the view busy only when the main page is a NavigationPage. In that case it arms
        /// NavPage_Pushed to clear the flags on the next push. With any other main page nothing
        /// changes.
        /// </summary>
        private void SetBusy()
        {
            var nav = Application.Current.MainPage as NavigationPage;
            if (nav is NavigationPage)
            {
                _IsStaticBusy = true;
                this.IsBusy = true;
                nav.Pushed += this.NavPage_Pushed;
            }
        }

        #endregion PropertyChangedHandlers

        #region Events

        public event EventHandler<EventArgs> HeaderTappedEvent;
        public event EventHandler<EventArgs> SignatureFactoryTappedEvent;
        public event EventHandler<EventArgs> SignatureDriverTappedEvent;
        public event EventHandler<EventArgs> SignatureRecipientTappedEvent;
        public event EventHandler<EventArgs> AttachmentTappedEvent;

        #endregion Events

        #region Properties

        /// <summary>
        /// The setter dereferences value right away, so a non-null note is required. A null
        /// assigned through the bindable property is filtered out by DeliveryNotePropertyChanged
        /// before reaching here.
        /// </summary>
        public LocalNote DeliveryNote
        {
            get { return (LocalNote)GetValue(DeliveryNoteProperty); }
            set
            {
                // Stored first so that SetHeaderText and the other helpers below read the new note
                // through the getter. Calling SetValue raises DeliveryNotePropertyChanged, which
                // assigns the same note back into this setter. That inner SetValue stores an equal
                // value, so no further callback runs, the derived values are computed once inside
                // and then again here.
                SetValue(DeliveryNoteProperty, value);

                // A missing quantity becomes the literal "0", not "0.00". A present value is
                // formatted with two decimals using the current culture; for example 1234.5 gives
                // "1,234.50" under an English culture.
                ConcreteNotesMissingQuantity = value.ConcreteNotesMissingQuantity != null ? string.Format("{0:N2}",value.ConcreteNotesMissingQuantity) : "0";
                ConcreteNotesProducedQuantity = value.ConcreteNotesProducedQuantity != null ? string.Format("{0:N2}", value.ConcreteNotesProducedQuantity) : "0";
                ConcreteNotesArrivedQuantity = value.ConcreteNotesArrivedQuantity != null ? string.Format("{0:N2}", value.ConcreteNotesArrivedQuantity) : "0";
                ConcreteNotesInstalledQuantity = value.ConcreteNotesInstalledQuantity != null ? string.Format("{0:N2}", value.ConcreteNotesInstalledQuantity) : "0";

                // Percentages follow the same rule as the quantities: a value of 87.333 becomes
                // "87.33" and a null becomes "0". No percent sign is added here.
                ConcreteNotesInstalledPercent = value.ConcreteNotesInstalledPercent != null ? string.Format("{0:N2}",value.ConcreteNotesInstalledPercent) : "0";
                ConcreteNotesArrivedPercent = value.ConcreteNotesArrivedPercent != null ? string.Format("{0:N2}", value.ConcreteNotesArrivedPercent) : "0";
                ConcreteNotesProducedPercent = value.ConcreteNotesProducedPercent != null ? string.Format("{0:N2}", value.ConcreteNotesProducedPercent) : "0";
                ConcreteNotesMissingPercent = value.ConcreteNotesMissingPercent != null ? string.Format("{0:N2}", value.ConcreteNotesMissingPercent) : "0";

                // A fresh default MultiLineDescription supplies the line count passed to
                // SetHeaderText. The behavior held in MultiLineDescriptionBehavior is not used for
                // this.
                MultiLineDescription mLineDesc = new MultiLineDescription();
                mLineDesc.CreateDefaultBehavior();

                // Header text, header date, unloading point and the two visibility flags are all
                // derived from the note just stored. Each helper reads DeliveryNote through the
                // getter.
                SetHeaderText(mLineDesc.MaxDescriptionLinesToShow);
                SetHeaderDateTime();
                SetHeaderUnloadingPoint();
                CheckAdditionalInfoIsVisible();
                CheckPumpDetailsAreVisible();
                OnPropertyChanged(nameof(DeliveryNote));
            }
        }
        public void SetHeaderText(int? maxDescriptionLinesToShow)
        {
            // A skip note always shows the HeaderLocalization text. Other
            // types show the concrete specification name and fall back to HeaderLocalization when
            // that name is null or empty.
            HeaderSpecificationText = DeliveryNote.NoteType == DeliveryNoteType.Skip ? HeaderLocalization : DeliveryNote.DeliveryNoteDetail.ConcreteSpecificationName;

            if (string.IsNullOrEmpty(HeaderSpecificationText))
            {
                HeaderSpecificationText = HeaderLocalization;
            }

            // Silo notes build a composite header from the transport action, the silo names and
            // the specification name. This replaces the text chosen above whenever either an
            // action or a specification name is present.
            if (DeliveryNote.NoteType == DeliveryNoteType.Silo)
            {
                SiloTransportActionType siloTransport = DeliveryNote.SiloNote.SiloTransportActionType;
                string conSpecName = DeliveryNote.DeliveryNoteDetail.ConcreteSpecificationName;
                string siloTransportAction = GetLocalizedSiloTransportAction(siloTransport);
                // Blank or whitespace-only silo names fall back to fixed literal placeholders, so
                // the composed line never contains an empty name slot.
                string siloName = string.IsNullOrWhiteSpace(DeliveryNote.SiloNote.SiloName) ? "Silo Name" : DeliveryNote.SiloNote.SiloName;
                string siloTypeName = string.IsNullOrWhiteSpace(DeliveryNote.SiloNote.SiloTypeName) ? "Silo Typ Name" : DeliveryNote.SiloNote.SiloTypeName;
                string specNameIfEmpty = Environment.NewLine + siloName + " • " + siloTypeName;

                // For example, an action of PlantTransfer with the spec name "C25/30" gives three
                // lines: the localized action, "name • type", then "C25/30". With no action but a
                // spec name, only the spec name is shown. With neither, the HeaderLocalization
                // fallback from above stays in place.
                if (siloTransport != 0 && !string.IsNullOrEmpty(conSpecName))
                {
                    HeaderSpecificationText = siloTransportAction + specNameIfEmpty + Environment.NewLine + conSpecName;
                }
                else if (siloTransport != 0)
                {
                    HeaderSpecificationText = siloTransportAction + specNameIfEmpty;
                }
                else if (!string.IsNullOrEmpty(conSpecName))
                {
                    HeaderSpecificationText = conSpecName;
                }
            }
            // HeaderSpecificationText is a plain auto-property with no notification of its own, so
            // this call is what makes bindings pick up the new text.
            OnPropertyChanged(nameof(HeaderSpecificationText));
        }

        /// <summary>
        /// Maps each known transport action to its localized resource string. A value with no
        /// matching case, including 0, yields an empty string.
        /// </summary>
        private string GetLocalizedSiloTransportAction(SiloTransportActionType siloTransportAction)
        {
            string transportAction = string.Empty;
            switch (siloTransportAction)
            {
                case SiloTransportActionType.InstallOnSite:
                    transportAction = AppResources.SiloAction_InstallOnSite;
                    break;
                case SiloTransportActionType.PlantTransfer:
                    transportAction = AppResources.SiloAction_PlantTransfer;
                    break;
                case SiloTransportActionType.BlowIn:
                    transportAction = AppResources.SiloAction_BlowIn;
                    break;
                case SiloTransportActionType.Collect:
                    transportAction = AppResources.SiloAction_Collect;
                    break;
                case SiloTransportActionType.ChangeSite:
                    transportAction = AppResources.SiloAction_ChangeSite;
                    break;
                case SiloTransportActionType.Reposition:
                    transportAction = AppResources.SiloAction_Reposition;
                    break;
                case SiloTransportActionType.ReturnWeighingByBlowingIn:
                    transportAction = AppResources.SiloAction_ReturnWeighingAfter;
                    break;
            }
            return transportAction;
        }

        /// <summary>
        /// Chooses the unloading location shown in the header. By default this is the construction
        /// site's first address line. Gravel notes with DeliveryDirection 1 use the supplying
        /// factory or plant instead.
        /// </summary>
        private void SetHeaderUnloadingPoint()
        {
            if (DeliveryNote == null)
            {
                HeaderUnloadingPoint = string.Empty;
                return;
            }
            
            HeaderUnloadingPoint = DeliveryNote.DeliveryNoteDetail.ConstructionSiteAddressLine1;
            if (DeliveryNote.NoteType == DeliveryNoteType.Gravel)
            {
                if (DeliveryNote.DeliveryDirection == 1)
                {
                    // The ?? operator only catches null, so an empty factory name is kept and the
                    // plant name is used only when FactoryName is null.
                    HeaderUnloadingPoint = DeliveryNote.BulkMaterialNote.FactoryName ?? DeliveryNote.BulkMaterialNote.PlantName;
                }
            }
        }

        /// <summary>
        /// Backed by a bindable property with a default of 4 and no change callback, so setting it
        /// triggers no recomputation in this view.
        /// </summary>
        public int MaxDescriptionLinesToShow
        {
            get { return (int)GetValue(MaxDescriptionLinesToShowProperty); }
            set { SetValue(MaxDescriptionLinesToShowProperty, value); }
        }
        public bool ShowSignatures
        {
            get { return (bool)GetValue(ShowSignaturesProperty); }
            set { SetValue(ShowSignaturesProperty, value); }
        }
        public bool ShowPumpDetails
        {
            get { return (bool)GetValue(ShowPumpDetailsProperty); }
            set { SetValue(ShowPumpDetailsProperty, value); }
        }
        public bool ShowAdditionalInfo
        {
            get { return (bool)GetValue(ShowAdditionalInfoProperty); }
            set { SetValue(ShowAdditionalInfoProperty, value); }
        }
        public DateTime HeaderDateTime
        {
            get { return (DateTime)GetValue(HeaderDateTimeProperty); }
            set { SetValue(HeaderDateTimeProperty, value); }
        }
        /// <summary>
        /// A plain property, filled only by SetHeaderText. Writing it from outside raises no change
        /// notification.
        /// </summary>
        public string HeaderSpecificationText { get; set; }
        public bool CanTabAttachment
        {
            get { return (bool)GetValue(CanTabAttachmentProperty); }
            set { SetValue(CanTabAttachmentProperty, value); }
        }
        public bool AdditionalInfoIsVisible
        {
            get { return (bool)GetValue(AdditionalInfoIsVisibleProperty); }
            set { SetValue(AdditionalInfoIsVisibleProperty, value); }
        }
        public bool PumpDetailsAreVisible
        {
            get { return (bool)GetValue(PumpDetailsAreVisibleProperty); }
            set { SetValue(PumpDetailsAreVisibleProperty, value); }
        }
        /// <summary>
        /// Set and cleared by SetBusy and NavPage_Pushed together with the static _IsStaticBusy
        /// flag. The per-instance value is the one bindings can observe.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        public bool RouteTappedCommands
        {
            get { return (bool)GetValue(RouteTappedCommandsProperty); }
            set { SetValue(RouteTappedCommandsProperty, value); }
        }
        public string SignaturesLocalization
        {
            get { return (string)GetValue(SignaturesLocalizationProperty); }
            set { SetValue(SignaturesLocalizationProperty, value); }
        }
        public string FactoryLocalization
        {
            get { return (string)GetValue(FactoryLocalizationProperty); }
            set { SetValue(FactoryLocalizationProperty, value); }
        }
        public string DriverLocalization
        {
            get { return (string)GetValue(DriverLocalizationProperty); }
            set { SetValue(DriverLocalizationProperty, value); }
        }
        public string HeaderLocalization
        {
            get { return (string)GetValue(HeaderLocalizationProperty); }
            set { SetValue(HeaderLocalizationProperty, value); }
        }
        public string RecipientLocalization
        {
            get { return (string)GetValue(RecipientLocalizationProperty); }
            set { SetValue(RecipientLocalizationProperty, value); }
        }
        /// <summary>
        /// Defaults to 10.0 through GridRowSpacingProperty.
        /// </summary>
        public double GridRowSpacing
        {
            get { return (double)GetValue(GridRowSpacingProperty); }
            set { SetValue(GridRowSpacingProperty, value); }
        }
        public bool HavePictures
        {
            get { return (bool)GetValue(HavePicturesProperty); }
            set { SetValue(HavePicturesProperty, value); }
        }

        /// <summary>
        /// Replaced by the binding-context handler either from the note's behavior list or from a
        /// DetailPageViewModel. Until then they hold the default instances created in the
        /// constructor.
        /// </summary>
        public AllowAttachmentBehavior AllowAttachmentBehavior { get; private set; }
        public MultiLineDescription MultiLineDescriptionBehavior { get; private set; }

        /// <summary>
        /// Each of these string setters ignores null and keeps the previous text. A non-null value
        /// always raises the notification, even when it equals the stored text.
        /// </summary>
        public string ConcreteNotesInstalledPercent
        {
            get
            {
                return _concreteNotesInstalledPercent;
            }

            set
            {
                if (value == null) return;
                _concreteNotesInstalledPercent = value;
                OnPropertyChanged("ConcreteNotesInstalledPercent");
            }
        }
        public string ConcreteNotesArrivedPercent
        {
            get
            {
                return _concreteNotesArrivedPercent;
            }

            set
            {
                if (value == null) return;
                _concreteNotesArrivedPercent = value;
                OnPropertyChanged("ConcreteNotesArrivedPercent");
            }
        }
        public string ConcreteNotesProducedPercent
        {
            get
            {
                return _concreteNotesProducedPercent;
            }

            set
            {
                if (value == null) return;
                _concreteNotesProducedPercent = value;
                OnPropertyChanged("ConcreteNotesProducedPercent");
            }
        }
        public string ConcreteNotesMissingPercent
        {
            get
            {
                return _concreteNotesMissingPercent;
            }

            set
            {
                if (value == null) return;
                _concreteNotesMissingPercent = value;
                OnPropertyChanged("ConcreteNotesMissingPercent");
            }
        }

        public string ConcreteNotesInstalledQuantity
        {
            get
            {
                return _concreteNotesInstalledQuantity;
            }

            set
            {
                if (value == null) return;
                _concreteNotesInstalledQuantity = value;
                OnPropertyChanged("ConcreteNotesInstalledQuantity");
            }
        }
        public string ConcreteNotesArrivedQuantity
        {
            get
            {
                return _concreteNotesArrivedQuantity;
            }

            set
            {
                if (value == null) return;
                _concreteNotesArrivedQuantity = value;
                OnPropertyChanged("ConcreteNotesArrivedQuantity");
            }
        }
        public string ConcreteNotesProducedQuantity
        {
            get
            {
                return _concreteNotesProducedQuantity;
            }

            set
            {
                if (value == null) return;
                _concreteNotesProducedQuantity = value;
                OnPropertyChanged("ConcreteNotesProducedQuantity");
            }
        }
        public string ConcreteNotesMissingQuantity
        {
            get
            {
                return _concreteNotesMissingQuantity;
            }

            set
            {
                if (value == null) return;
                _concreteNotesMissingQuantity = value;
                OnPropertyChanged("ConcreteNotesMissingQuantity");
            }
        }

        /// <summary>
        /// Unlike the quantity setters, this one accepts null and notifies only when the new
        /// reference or text differs from the stored one.
        /// </summary>
        public string HeaderUnloadingPoint
        {
            get { return _headerUnloadingPoint; }
            set
            {
                if (value == _headerUnloadingPoint) return;
                _headerUnloadingPoint = value;
                OnPropertyChanged(nameof(HeaderUnloadingPoint));


            }
        }
        #endregion Properties
        #region BindableProperties

        /// <summary>
        /// Defaults to null. Assigning a note through this property, for example from a XAML
        /// binding, bypasses the CLR setter at first. Recomputation happens when
        /// DeliveryNotePropertyChanged assigns the note back into DeliveryNote.
        /// </summary>
        public static readonly BindableProperty DeliveryNoteProperty = BindableProperty.Create(
            "DeliveryNote",
            typeof(LocalNote),
            typeof(LocalNoteOverviewContentView), null, propertyChanged: DeliveryNotePropertyChanged);

        public static readonly BindableProperty ShowSignaturesProperty = BindableProperty.Create(
            "ShowSignatures",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: ShowSignaturesPropertyChanged);

        public static readonly BindableProperty ShowPumpDetailsProperty = BindableProperty.Create(
            "ShowPumpDetails",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: ShowPumpDetailsPropertyChanged);

        public static readonly BindableProperty ShowAdditionalInfoProperty = BindableProperty.Create(
            "ShowAdditionalInfo",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: ShowAdditionalInfoPropertyChanged);

        /// <summary>
        /// DateTime.MinValue is the default, matching the value CheckForEmptyDate treats as empty.
        /// </summary>
        public static readonly BindableProperty HeaderDateTimeProperty = BindableProperty.Create(
            "HeaderDateTime",
            typeof(DateTime),
            typeof(LocalNoteOverviewContentView), DateTime.MinValue, propertyChanged: HeaderDateTimePropertyChanged);



        public static readonly BindableProperty AdditionalInfoIsVisibleProperty = BindableProperty.Create(
            "AdditionalInfoIsVisible",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: AdditionalInfoIsVisiblePropertyChanged);

        public static readonly BindableProperty CanTabAttachmentProperty = BindableProperty.Create(
            "CanTabAttachment",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: CanTabAttachmentPropertyChanged);

        public static readonly BindableProperty PumpDetailsAreVisibleProperty = BindableProperty.Create(
            "PumpDetailsAreVisible",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: PumpDetailsAreVisiblePropertyChanged);


        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
            "IsBusy",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: IsBusyPropertyChanged);

        public static readonly BindableProperty RouteTappedCommandsProperty = BindableProperty.Create(
            "RouteTappedCommands",
            typeof(bool),
            typeof(LocalNoteOverviewContentView), false, propertyChanged: RouteTappedCommandsPropertyChanged);

        public static readonly BindableProperty SignaturesLocalizationProperty = BindableProperty.Create(
            "SignaturesLocalization",
            typeof(string),
            typeof(LocalNoteOverviewContentView), propertyChanged: SignaturesLocalizationPropertyChanged);
        public static readonly BindableProperty FactoryLocalizationProperty = BindableProperty.Create(
            "FactoryLocalization",
            typeof(string),
            typeof(LocalNoteOverviewContentView), propertyChanged: FactoryLocalizationPropertyChanged);
        public static readonly BindableProperty DriverLocalizationProperty = BindableProperty.Create(
            "DriverLocalization",
            typeof(string),
            typeof(LocalNoteOverviewContentView), propertyChanged: DriverLocalizationPropertyChanged);
        public static readonly BindableProperty HeaderLocalizationProperty = BindableProperty.Create(
            "HeaderLocalization",
            typeof(string),
            typeof(LocalNoteOverviewContentView), propertyChanged: HeaderLocalizationPropertyChanged);
        public static readonly BindableProperty RecipientLocalizationProperty = BindableProperty.Create(
            "RecipientLocalization",
            typeof(string),
            typeof(LocalNoteOverviewContentView), propertyChanged: RecipientLocalizationPropertyChanged);

        public static readonly BindableProperty GridRowSpacingProperty = BindableProperty.Create(
           "GridRowSpacing",
           typeof(double),
           typeof(LocalNoteOverviewContentView), 10.0, propertyChanged: GridRowSpacingPropertyChanged);

        public static readonly BindableProperty HavePicturesProperty = BindableProperty.Create(
          "HavePictures",
          typeof(bool),
          typeof(LocalNoteOverviewContentView), false, propertyChanged: HavePicturesPropertyChanged);


        /// <summary>
        /// Registered without a change callback, so the value is only stored; the default is 4.
        /// </summary>
        public static readonly BindableProperty MaxDescriptionLinesToShowProperty = BindableProperty.Create(
            "MaxDescriptionlinesToShow",
            typeof(int),
            typeof(LocalNoteOverviewContentView), 4);

        /// <summary>
        /// Runs only when the stored reference changes to a LocalNote, so a null or any other
        /// object leaves the derived values untouched. It routes the note through the DeliveryNote
        /// setter and then asks the note to rebuild its dependent concrete notes and detail note.
        /// </summary>
        private static void DeliveryNotePropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is LocalNote localNote)
                {
                    // Re-enters the CLR setter so the header and quantity values are computed.
                    // When the change came from a binding, that computation runs before the two
                    // re-initialization calls below.
                    view.DeliveryNote = localNote;
                    view.DeliveryNote?.ReInitializeDependentConcreteNotes();
                    view.DeliveryNote?.ReInitializeDetailNote();
                }
            }
        }
        /// <summary>
        /// Like the other simple callbacks below, this one writes the new value back into its own
        /// property. That SetValue stores a value equal to the current one, so the framework raises
        /// no second callback and the write-back has no visible effect beyond confirming the type.
        /// </summary>
        private static void ShowSignaturesPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.ShowSignatures = val;
            }
        }
        private static void ShowPumpDetailsPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.ShowPumpDetails = val;
            }
        }
        private static void ShowAdditionalInfoPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.ShowAdditionalInfo = val;
            }
        }

        private static void PumpDetailsAreVisiblePropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.PumpDetailsAreVisible = val;
            }
        }

        private static void HeaderDateTimePropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is DateTime)
            {
                DateTime val = (DateTime)newValue;
                view.HeaderDateTime = val;
            }
        }

        private static void CanTabAttachmentPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.CanTabAttachment = val;
            }
        }

        private static void AdditionalInfoIsVisiblePropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.AdditionalInfoIsVisible = val;
            }
        }

        private static void IsBusyPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.IsBusy = val;
            }
        }
        private static void RouteTappedCommandsPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.RouteTappedCommands = val;
            }
        }
        /// <summary>
        /// The string callbacks assign only when the new value is a non-null string, so resetting a
        /// label to null does not go through the CLR setter.
        /// </summary>
        private static void SignaturesLocalizationPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is string val)
                {
                    view.SignaturesLocalization = val;
                }
            }
        }

        private static void FactoryLocalizationPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is string val)
                {
                    view.FactoryLocalization = val;
                }
            }
        }

        private static void DriverLocalizationPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is string val)
                {
                    view.DriverLocalization = val;
                }
            }
        }

        private static void HeaderLocalizationPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is string val)
                {
                    view.HeaderLocalization = val;
                }
            }
        }

        private static void RecipientLocalizationPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue)
            {
                if (newValue is string val)
                {
                    view.RecipientLocalization = val;
                }
            }
        }

        /// <summary>
        /// The type test guards the unboxing cast. A non-double new value is ignored instead of
        /// throwing.
        /// </summary>
        private static void GridRowSpacingPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is double)
            {
                double val = (double)newValue;
                view.GridRowSpacing = val;
            }
        }

        private static void HavePicturesPropertyChanged(
            BindableObject bindableObject,
            object oldValue,
            object newValue)
        {
            var view = (LocalNoteOverviewContentView)bindableObject;

            if (oldValue != newValue && newValue is bool)
            {
                bool val = (bool)newValue;
                view.HavePictures = val;
            }
        }

        /// <summary>
        /// Chooses the date shown in the header. Pump notes show the delivery date, and outgoing
        /// gravel notes with direction 1 show the production time. All other notes compare the
        /// delivered quantity against the ordered quantity to pick between the first site time and
        /// the target arrival time.
        /// </summary>
        private void SetHeaderDateTime()
        {
            if (DeliveryNote == null)
            {
                HeaderDateTime = default;
                return;
            }

            // IsPumpNote and the Pump note type are checked separately, so either one is enough to
            // show the delivery date.
            if (DeliveryNote.IsPumpNote || DeliveryNote.NoteType == DeliveryNoteType.Pump)
            {
                HeaderDateTime = DeliveryNote.DeliveryNoteDetail.DeliveryDate;
                return;
            }

            if (DeliveryNote.NoteType == DeliveryNoteType.Gravel && DeliveryNote.DeliveryDirection == 1)
            {
                HeaderDateTime = DeliveryNote.DeliveryNoteDetail.ProductionDateTime;
                return;
            }

            // For silo notes this changes the note's own detail data, setting its quantity unit to
            // pieces, as a side effect of computing the header date.
            if (DeliveryNote.NoteType == DeliveryNoteType.Silo)
            {
                DeliveryNote.DeliveryNoteDetail.QuantityUnit = QuantityUnit.Piece;
            }

            // Missing quantities count as 0. For example, 8 delivered out of 8 ordered selects
            // DayOrderOrderedFirstSiteTime, while 4 out of 8 selects
            // ConcreteJourneyThereEndTargetTime. Both missing also compares 0 to 0 and takes the
            // first site time. If the chosen time is null or DateTime.MinValue, ProductionDateTime
            // is used instead.
            HeaderDateTime = CheckForEmptyDate((DeliveryNote?.DeliveryNoteDetail?.TotalDeliveredQuantity).GetValueOrDefault() == (DeliveryNote?.DeliveryNoteDetail?.DeliveryQuantity).GetValueOrDefault() ? DeliveryNote.DeliveryNoteDetail.DayOrderOrderedFirstSiteTime : DeliveryNote.DeliveryNoteDetail.ConcreteJourneyThereEndTargetTime, DeliveryNote.DeliveryNoteDetail.ProductionDateTime);
        }

        /// <summary>
        /// Returns dateToCheck only when it has a value later than DateTime.MinValue. Null and
        /// MinValue both count as empty and give backupDateTime.
        /// </summary>
        private DateTime CheckForEmptyDate(DateTime? dateToCheck, DateTime backupDateTime)
        {
            if (dateToCheck.HasValue)
            {
                if (dateToCheck.Value > DateTime.MinValue)
                {
                    return dateToCheck.Value;
                }
            }
            return backupDateTime;
        }

        /// <summary>
        /// The result depends on ShowPumpDetails as it is when DeliveryNote is assigned.
        /// ShowPumpDetailsPropertyChanged does not call this method, so a later change to
        /// ShowPumpDetails leaves PumpDetailsAreVisible as it was.
        /// </summary>
        private void CheckPumpDetailsAreVisible()
        {
            if (DeliveryNote == null)
            {
                PumpDetailsAreVisible = false;
                return;
            }
            PumpDetailsAreVisible = ShowPumpDetails && DeliveryNote.IsPumpNote;
        }

        /// <summary>
        /// Additional info is shown only when the caller enabled it and the wrapped delivery note
        /// carries a non-empty production order text. Like the pump flag, this is evaluated only
        /// when DeliveryNote is assigned.
        /// </summary>
        private void CheckAdditionalInfoIsVisible()
        {
            if (DeliveryNote == null)
            {
                AdditionalInfoIsVisible = false;
                return;
            }
            AdditionalInfoIsVisible = ShowAdditionalInfo && !string.IsNullOrEmpty(DeliveryNote.DeliveryNote.ProductionOrderDeliveryNoteText);
        }
        #endregion BindableProperties
    }
}
