/*
 * Declares the bindable properties of a Xamarin.Forms content view that shows one LocalNote, along
 * with settings for signatures, pump details, additional info, the header date, a busy flag, label
 * texts and grid spacing. Each CLR property reads and writes one static BindableProperty, so XAML
 * bindings and code assignments share one stored value per instance. Every property except
 * MaxDescriptionLinesToShow registers a propertyChanged callback, which Xamarin.Forms calls only
 * when a new value differs from the stored one. The constructor builds the XAML-defined tree,
 * whose bindings can then read these values.
 */
using DeliverynoteOnGlass.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Controls {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class LocalNoteOverviewContentView : ContentView {
		/// <summary>
		/// Each property here is a CLR wrapper over its BindableProperty. Assigning it from
		/// code calls SetValue, so bindings update and the propertyChanged callback runs.
		/// Values set through SetValue or XAML bindings are returned by the getters.
		/// </summary>
		public LocalNote DeliveryNote { get => (LocalNote)GetValue(DeliveryNoteProperty); set => SetValue(DeliveryNoteProperty, value); }
		/// <summary>
		/// Each default is the value passed to its BindableProperty.Create below.
		/// The CLR getters read the bindable value, so both always agree.
		/// </summary>
		public int MaxDescriptionLinesToShow { get => (int)GetValue(MaxDescriptionLinesToShowProperty); set => SetValue(MaxDescriptionLinesToShowProperty, value); }
		/// <summary>
		/// Starts the run of bool flags registered as TwoWay, so a value changed inside the view is
		/// written back to a bound source object as well as read from it.
		/// </summary>
		public bool ShowSignatures { get => (bool)GetValue(ShowSignaturesProperty); set => SetValue(ShowSignaturesProperty, value); }
		public bool ShowPumpDetails { get => (bool)GetValue(ShowPumpDetailsProperty); set => SetValue(ShowPumpDetailsProperty, value); }
		public bool ShowAdditionalInfo { get => (bool)GetValue(ShowAdditionalInfoProperty); set => SetValue(ShowAdditionalInfoProperty, value); }
		/// <summary>
		/// Until a value is set, this returns default(DateTime), which is DateTime.MinValue, and
		/// its callback has not yet run.
		/// </summary>
		public DateTime HeaderDateTime { get => (DateTime)GetValue(HeaderDateTimeProperty); set => SetValue(HeaderDateTimeProperty, value); }
		public bool CanTabAttachment { get => (bool)GetValue(CanTabAttachmentProperty); set => SetValue(CanTabAttachmentProperty, value); }
		public bool AdditionalInfoIsVisible { get => (bool)GetValue(AdditionalInfoIsVisibleProperty); set => SetValue(AdditionalInfoIsVisibleProperty, value); }
		public bool PumpDetailsAreVisible { get => (bool)GetValue(PumpDetailsAreVisibleProperty); set => SetValue(PumpDetailsAreVisibleProperty, value); }
		/// <summary>
		/// Registered TwoWay with a false default, so a bound busy flag in a source object is
		/// updated if the view changes it.
		/// </summary>
		public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

		/// <summary>
		/// Also TwoWay with a false default, so binding it to a source property lets the view and
		/// the source each change the other.
		/// </summary>
		public bool RouteTappedCommands { get => (bool)GetValue(RouteTappedCommandsProperty); set => SetValue(RouteTappedCommandsProperty, value); }

		/// <summary>
		/// The five label-text properties are OneWay, so text flows from a binding into the view
		/// but never back; their short placeholder defaults are what the view holds until a binding
		/// or assignment supplies text.
		/// </summary>
		public string SignaturesLocalization { get => (string)GetValue(SignaturesLocalizationProperty); set => SetValue(SignaturesLocalizationProperty, value); }
		public string FactoryLocalization { get => (string)GetValue(FactoryLocalizationProperty); set => SetValue(FactoryLocalizationProperty, value); }
		public string DriverLocalization { get => (string)GetValue(DriverLocalizationProperty); set => SetValue(DriverLocalizationProperty, value); }
		public string HeaderLocalization { get => (string)GetValue(HeaderLocalizationProperty); set => SetValue(HeaderLocalizationProperty, value); }
		public string RecipientLocalization { get => (string)GetValue(RecipientLocalizationProperty); set => SetValue(RecipientLocalizationProperty, value); }
		/// <summary>
		/// Backed by a double property, so the default below must be the double 6.0, because
		/// BindableProperty.Create rejects a default that does not match the declared type.
		/// </summary>
		public double GridRowSpacing { get => (double)GetValue(GridRowSpacingProperty); set => SetValue(GridRowSpacingProperty, value); }
		/// <summary>
		/// OneWay with a false default, so assigning it from inside the view changes only this
		/// instance and is never pushed back to a bound source.
		/// </summary>
		public bool HavePictures { get => (bool)GetValue(HavePicturesProperty); set => SetValue(HavePicturesProperty, value); }

		/// <summary>
		/// No default value or mode is given, so the note starts as null and binds OneWay; the
		/// callback also runs when a set note is replaced by null, and then receives null as the
		/// new value.
		/// </summary>
		public static readonly BindableProperty DeliveryNoteProperty =
			 BindableProperty.Create(nameof(DeliveryNote), typeof(LocalNote), typeof(LocalNoteOverviewContentView),
			 propertyChanged: DeliveryNotePropertyChanged);

		public static readonly BindableProperty ShowSignaturesProperty =
			 BindableProperty.Create(nameof(ShowSignatures), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowSignaturesPropertyChanged);

		public static readonly BindableProperty ShowPumpDetailsProperty =
			 BindableProperty.Create(nameof(ShowPumpDetails), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowPumpDetailsPropertyChanged);

		public static readonly BindableProperty ShowAdditionalInfoProperty =
			 BindableProperty.Create(nameof(ShowAdditionalInfo), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowAdditionalInfoPropertyChanged);

		/// <summary>
		/// Because the default is DateTime.MinValue, assigning DateTime.MinValue on a fresh
		/// instance leaves the value unchanged and does not run HeaderDateTimePropertyChanged.
		/// </summary>
		public static readonly BindableProperty HeaderDateTimeProperty =
			 BindableProperty.Create(nameof(HeaderDateTime), typeof(DateTime), typeof(LocalNoteOverviewContentView),
			 default(DateTime), BindingMode.TwoWay, propertyChanged: HeaderDateTimePropertyChanged);

		/// <summary>
		/// Kept separate from ShowAdditionalInfo, with its own TwoWay binding and its own callback,
		/// so each of the two values can be bound and changed on its own.
		/// </summary>
		public static readonly BindableProperty AdditionalInfoIsVisibleProperty =
			 BindableProperty.Create(nameof(AdditionalInfoIsVisible), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: AdditionalInfoIsVisiblePropertyChanged);

		/// <summary>
		/// This is the only bool property here whose default is true. The CLR wrapper above
		/// returns it until something is set.
		/// </summary>
		public static readonly BindableProperty CanTabAttachmentProperty =
			 BindableProperty.Create(nameof(CanTabAttachment), typeof(bool), typeof(LocalNoteOverviewContentView),
			 true, BindingMode.TwoWay, propertyChanged: CanTabAttachmentPropertyChanged);

		/// <summary>
		/// Kept separate from ShowPumpDetails in the same way, each with its own TwoWay binding and
		/// callback.
		/// </summary>
		public static readonly BindableProperty PumpDetailsAreVisibleProperty =
			 BindableProperty.Create(nameof(PumpDetailsAreVisible), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: PumpDetailsAreVisiblePropertyChanged);

		public static readonly BindableProperty IsBusyProperty =
			 BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: IsBusyPropertyChanged);

		public static readonly BindableProperty RouteTappedCommandsProperty =
			 BindableProperty.Create(nameof(RouteTappedCommands), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: RouteTappedCommandsPropertyChanged);

		/// <summary>
		/// A callback runs only when the bound text differs from the current text, so rebinding to
		/// the default text does not run it.
		/// </summary>
		public static readonly BindableProperty SignaturesLocalizationProperty =
			 BindableProperty.Create(nameof(SignaturesLocalization), typeof(string), typeof(LocalNoteOverviewContentView),
			 "Sig", BindingMode.OneWay, propertyChanged: SignaturesLocalizationPropertyChanged);

		public static readonly BindableProperty FactoryLocalizationProperty =
			 BindableProperty.Create(nameof(FactoryLocalization), typeof(string), typeof(LocalNoteOverviewContentView),
			 "Fact", BindingMode.OneWay, propertyChanged: FactoryLocalizationPropertyChanged);

		public static readonly BindableProperty DriverLocalizationProperty =
			 BindableProperty.Create(nameof(DriverLocalization), typeof(string), typeof(LocalNoteOverviewContentView),
			 "Driv", BindingMode.OneWay, propertyChanged: DriverLocalizationPropertyChanged);

		public static readonly BindableProperty HeaderLocalizationProperty =
			 BindableProperty.Create(nameof(HeaderLocalization), typeof(string), typeof(LocalNoteOverviewContentView),
			 "Mulde", BindingMode.OneWay, propertyChanged: HeaderLocalizationPropertyChanged);

		public static readonly BindableProperty RecipientLocalizationProperty =
			 BindableProperty.Create(nameof(RecipientLocalization), typeof(string), typeof(LocalNoteOverviewContentView),
			 "Recip", BindingMode.OneWay, propertyChanged: RecipientLocalizationPropertyChanged);

		/// <summary>
		/// Starts at 6.0 and is TwoWay, so spacing changed inside the view reaches a bound source.
		/// </summary>
		public static readonly BindableProperty GridRowSpacingProperty =
			 BindableProperty.Create(nameof(GridRowSpacing), typeof(double), typeof(LocalNoteOverviewContentView),
			 6.0, BindingMode.TwoWay, propertyChanged: GridRowSpacingPropertyChanged);

		public static readonly BindableProperty HavePicturesProperty =
			 BindableProperty.Create(nameof(HavePictures), typeof(bool), typeof(LocalNoteOverviewContentView),
			 false, BindingMode.OneWay, propertyChanged: HavePicturesPropertyChanged);

		/// <summary>
		/// The only property with no propertyChanged callback, so a new value is seen only by
		/// bindings or code that read it later; it starts at 0.
		/// </summary>
		public static readonly BindableProperty MaxDescriptionLinesToShowProperty =
			 BindableProperty.Create(nameof(MaxDescriptionLinesToShow), typeof(int), typeof(LocalNoteOverviewContentView),
			 0, BindingMode.TwoWay);

		/// <summary>
		/// The static BindableProperty fields above are created once for the type, before any
		/// instance exists, so each instance starts with those defaults.
		/// </summary>
		public LocalNoteOverviewContentView() {
			// With XamlCompilation set to Compile, the XAML is checked and compiled at build time;
			// this call then builds the child tree, so named elements are null until it returns.
			InitializeComponent();
		}
	}
}
