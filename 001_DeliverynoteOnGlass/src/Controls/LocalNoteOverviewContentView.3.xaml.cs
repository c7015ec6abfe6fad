using DeliverynoteOnGlass.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Controls {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class LocalNoteOverviewContentView : ContentView {
		/// <summary>
		/// Each property here is a plain auto-property that keeps its own value. Assigning it from
		/// code leaves the matching BindableProperty unchanged, so no binding updates and no
		/// propertyChanged callback runs. Set values through SetValue or XAML bindings when the
		/// callback must react.
		/// </summary>
		public LocalNote DeliveryNote { get; set; }
		/// <summary>
		/// Keep each initializer equal to the default passed to its BindableProperty.Create below.
		/// Otherwise the CLR value and the bindable value disagree until something is set.
		/// </summary>
		public int MaxDescriptionLinesToShow { get; set; } = 0;
		public bool ShowSignatures { get; set; } = false;
		public bool ShowPumpDetails { get; set; } = false;
		public bool ShowAdditionalInfo { get; set; } = false;
		public DateTime HeaderDateTime { get; set; }
		public bool CanTabAttachment { get; set; } = true;
		public bool AdditionalInfoIsVisible { get; set; } = false;
		public bool PumpDetailsAreVisible { get; set; } = false;
		public bool IsBusy { get; set; } = false;

		public bool RouteTappedCommands { get; set; } = false;

		public string SignaturesLocalization { get; set; } = "Sig";
		public string FactoryLocalization { get; set; } = "Fact";
		public string DriverLocalization { get; set; } = "Driv";
		public string HeaderLocalization { get; set; } = "Mulde";
		public string RecipientLocalization { get; set; } = "Recip";
		public double GridRowSpacing { get; set; } = 6;
		public bool HavePictures { get; set; } = false;

		/// <summary>
		/// There is no default value, so it starts as null. Code reached through
		/// DeliveryNotePropertyChanged may therefore see a null note.
		/// </summary>
		public static readonly BindableProperty DeliveryNoteProperty =
			 BindableProperty.Create(nameof(DeliveryNote), typeof(LocalNote), typeof(LocalNoteOverviewContentView),
			 propertyChanged: DeliveryNotePropertyChanged);

		/// <summary>
		/// TwoWay lets changes made inside the control flow back to the bound source. The same
		/// applies to the other TwoWay properties.
		/// </summary>
		public static readonly BindableProperty ShowSignaturesProperty =
			 BindableProperty.Create(nameof(ShowSignatures), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowSignaturesPropertyChanged);

		public static readonly BindableProperty ShowPumpDetailsProperty =
			 BindableProperty.Create(nameof(ShowPumpDetails), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowPumpDetailsPropertyChanged);

		public static readonly BindableProperty ShowAdditionalInfoProperty =
			 BindableProperty.Create(nameof(ShowAdditionalInfo), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: ShowAdditionalInfoPropertyChanged);

		public static readonly BindableProperty HeaderDateTimeProperty =
			 BindableProperty.Create(nameof(HeaderDateTime), typeof(DateTime), typeof(LocalNoteOverviewContentView),
			 default(DateTime), BindingMode.TwoWay, propertyChanged: HeaderDateTimePropertyChanged);

		public static readonly BindableProperty AdditionalInfoIsVisibleProperty =
			 BindableProperty.Create(nameof(AdditionalInfoIsVisible), typeof(bool), typeof(LocalNoteOverviewContentView),
			 default(bool), BindingMode.TwoWay, propertyChanged: AdditionalInfoIsVisiblePropertyChanged);

		/// <summary>
		/// This is the only bool property here whose default is true. It matches the initializer
		/// above.
		/// </summary>
		public static readonly BindableProperty CanTabAttachmentProperty =
			 BindableProperty.Create(nameof(CanTabAttachment), typeof(bool), typeof(LocalNoteOverviewContentView),
			 true, BindingMode.TwoWay, propertyChanged: CanTabAttachmentPropertyChanged);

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
		/// The label texts are OneWay because the control only displays them and never writes them
		/// back to the source.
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
		/// The default must be the double literal 6.0, not 6. BindableProperty.Create throws when
		/// the default value's type does not match the declared typeof(double).
		/// </summary>
		public static readonly BindableProperty GridRowSpacingProperty =
			 BindableProperty.Create(nameof(GridRowSpacing), typeof(double), typeof(LocalNoteOverviewContentView),
			 6.0, BindingMode.TwoWay, propertyChanged: GridRowSpacingPropertyChanged);

		public static readonly BindableProperty HavePicturesProperty =
			 BindableProperty.Create(nameof(HavePictures), typeof(bool), typeof(LocalNoteOverviewContentView),
			 false, BindingMode.OneWay, propertyChanged: HavePicturesPropertyChanged);

		/// <summary>
		/// Unlike the other properties, this one registers no propertyChanged callback. Bound
		/// changes are stored but trigger no code here.
		/// </summary>
		public static readonly BindableProperty MaxDescriptionLinesToShowProperty =
			 BindableProperty.Create(nameof(MaxDescriptionLinesToShow), typeof(int), typeof(LocalNoteOverviewContentView),
			 0, BindingMode.TwoWay);

		public LocalNoteOverviewContentView() {
			// This must run first because it builds the XAML-defined children. Anything that
			// touches named elements only works after it.
			InitializeComponent();
		}
	}
}
