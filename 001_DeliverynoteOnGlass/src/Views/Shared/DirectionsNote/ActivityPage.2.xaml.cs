using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Interfaces;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass.Views.Shared.DirectionsNote
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityPage : BaseDetailTabPage, ILayoutChange
    {
        /// <summary>
        /// Kept so the localization bindings can use this page as their source and read its
        /// BindingContext.
        /// </summary>
        private ActivityPage _page;

        #region ctor
        public ActivityPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _page = this;
            var boolToInvertBoolConverter = new BoolToInvertBoolConverter();

            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainPageTemplate"];
            SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            Resources.Add("_ActivityTypeToVisibilityConverter", new ActivityTypeToVisibilityConverter());
            Resources.Add("BoolToInvertBoolConverter", boolToInvertBoolConverter);

            var detailMenu = new DetailMenuControl { ShowCompleteItem = true };
            detailMenu.SetBinding(IsVisibleProperty, new Binding("ImmediateSave.ImmediateSave", converter: boolToInvertBoolConverter));

            var goBackHeader = new GoBackHeaderControl();
            goBackHeader.SetBinding(IsVisibleProperty, new Binding("ImmediateSave.ImmediateSave"));
            goBackHeader.GoBackTabbed += OnCancelTabbed;

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "AccentColor");
            loadingIndicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            var localNote = new LocalNoteOverviewContentView
            {
                Padding = new Thickness(0),
                GridRowSpacing = 6,
                ShowSignatures = true,
                ShowPumpDetails = true,
                RouteTappedCommands = true
            };
            localNote.SetBinding(LocalNoteOverviewContentView.DeliveryNoteProperty, new Binding("SelectedLocalNote"));
            localNote.SignatureDriverTappedEvent += OnSignatureDriverTapped;
            localNote.SignatureRecipientTappedEvent += OnSignatureRecipientTapped;
            localNote.SignatureFactoryTappedEvent += OnSignatureFactoryTapped;
            localNote.SetBinding(LocalNoteOverviewContentView.DriverLocalizationProperty, new Binding("BindingContext.DriverLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.FactoryLocalizationProperty, new Binding("BindingContext.FactoryLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.RecipientLocalizationProperty, new Binding("BindingContext.RecipientLocalization", source: _page));
            localNote.SetBinding(LocalNoteOverviewContentView.SignaturesLocalizationProperty, new Binding("BindingContext.SignaturesLocalization", source: _page));

            var grid = new Grid()
            {
                Padding = new Thickness(6, 10, 6, 10),
                ColumnSpacing = 6
            };
            grid.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            var activityButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityButtonControl, 0);
            Grid.SetColumn(activityButtonControl, 0);
            activityButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[ActivityCaption]"));
            activityButtonControl.ActivityTabbed += OnActivityTabbed;
            activityButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M12 2c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2zm9 7h-6v13h-2v-6h-2v6H9V9H3V7h18v2z"));
            grid.Children.Add(activityButtonControl);

            var activityWaitButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityWaitButtonControl, 0);
            Grid.SetColumn(activityWaitButtonControl, 1);
            activityWaitButtonControl.SetBinding(IsVisibleProperty, new Binding("WaitingTaskExists"));
            activityWaitButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[WaitingCaption]"));
            activityWaitButtonControl.ActivityTabbed += OnActivityWaitTabbed;
            activityWaitButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonValueProperty, new Binding("WaitingActivitiesSumText"));
            activityWaitButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityWaitButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M12 0c6.623 0 12 5.377 12 12s-5.377 12-12 12-12-5.377-12-12 5.377-12 12-12zm0 1c6.071 0 11 4.929 11 11s-4.929 11-11 11-11-4.929-11-11 4.929-11 11-11zm0 11h6v1h-7v-9h1v8z"));
            grid.Children.Add(activityWaitButtonControl);

            var activityPauseButtonControl = new Controls.ActivityButtonControl();
            Grid.SetRow(activityPauseButtonControl, 0);
            Grid.SetColumn(activityPauseButtonControl, 2);
            activityPauseButtonControl.SetBinding(IsVisibleProperty, new Binding("BreakTaskExists"));
            activityPauseButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonCaptionProperty, new Binding("Resources[BreakCaption]"));
            activityPauseButtonControl.SetBinding(Controls.ActivityButtonControl.ActivityButtonValueProperty, new Binding("PauseActivitiesSumText"));
            activityPauseButtonControl.ActivityTabbed += OnActivityPauseTabbed;
            activityPauseButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataColorProperty, new SolidColorBrush(Color.White));
            activityPauseButtonControl.SetValue(Controls.ActivityButtonControl.ActivityButtonSvgDataProperty, new Xamarin.Forms.Shapes.PathGeometryConverter().ConvertFromInvariantString("M19.5,10H19V9a3,3,0,0,0-3-3H4A3,3,0,0,0,1,9V19a5.006,5.006,0,0,0,5,5h8a5.009,5.009,0,0,0,4.9-4A3.6,3.6,0,0,0,23,16.5v-3A3.5,3.5,0,0,0,19.5,10ZM14,22H6a3,3,0,0,1-3-3V9A1,1,0,0,1,4,8H16a1,1,0,0,1,1,1V19A3,3,0,0,1,14,22Zm7-5.5A1.621,1.621,0,0,1,19,18V12a1.621,1.621,0,0,1,2,1.5ZM9,3V1a1,1,0,0,1,2,0V3A1,1,0,0,1,9,3Zm4,0V1a1,1,0,0,1,2,0V3A1,1,0,0,1,13,3ZM5,3V1A1,1,0,0,1,7,1V3A1,1,0,0,1,5,3Z"));
            grid.Children.Add(activityPauseButtonControl);

            var activitiesLayout = new StackLayout()
            {
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 0
            };
            activitiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Activities"));
            activitiesLayout.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");
            BindableLayout.SetItemTemplate(activitiesLayout, new DataTemplate(LoadDataTemplate));

            var frame = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["LightFrameStyle"],
                Content = new StackLayout()
                {
                    Spacing = 0,
                    Children =
                    {
                        grid,
                        activitiesLayout
                    }
                }
            };
            frame.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: boolToInvertBoolConverter));

            var readOnlyOverlay = new ContentView
            {
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(readOnlyOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(readOnlyOverlay, AbsoluteLayoutFlags.All);
            readOnlyOverlay.SetBinding(IsVisibleProperty, new Binding("AllowEditing", converter: boolToInvertBoolConverter));
            readOnlyOverlay.SetDynamicResource(BackgroundColorProperty, "ReadOnlyTransparentColor");

            var mainLayout = new StackLayout()
            {
                Spacing = 0,
                Children =
                {
                    detailMenu,
                    goBackHeader,
                    new ScrollView()
                    {
                        Content = new StackLayout()
                        {
                            Spacing = 0,
                            Children =
                            {
                                loadingIndicator,
                                localNote,
                                new AbsoluteLayout()
                                {
                                    Children =
                                    {
                                        frame,
                                        readOnlyOverlay
                                    }
                                }
                            }
                        }
                    }
                }
            };
            mainLayout.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            Content = mainLayout;
        }
        #endregion

        #region methods
        /// <summary>
        /// Each of the three activity buttons awaits the navigation it opens and reloads the table
        /// afterwards, so the list reflects what was recorded there.
        /// </summary>
        protected async void OnActivityTabbed(object sender, EventArgs e)
        {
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
            // Tablets use the working file, other devices the selected local file.
            await NavigationService.NavigateAsync(this.GetPauseTask(Global.Settings.GetFileName(NavigationService.IsTablet ? FileType.Working : FileType.SelectedLocal)));

            LoadTableData();
        }

        async void OnCancelTabbed(object sender, EventArgs e)
        {
            Busy(true);
            // Leaving with a task still running first asks for confirmation. The busy flag is
            // cleared while the popup is shown so the page is not hidden behind the indicator.
            if ((DisplayService.CurrentLocalDeliverynoteDocument != null) && (DisplayService.CurrentLocalDeliverynoteDocument.ShouldSerializeAnyActiveTask()))
            {
                Busy(false);
                if (await DisplayService.ShowDisplayNoteActiveTaskWarningPopUp(DisplayService.CurrentLocalDeliverynoteDocument.DocumentNumber))
                {
                    // Confirming stops the running task through its working-file path, then a new
                    // working file is created.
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
            IsBusy = true;
            // The binding context is set and the table loaded on a worker thread. IsBusy stays
            // true until that work ends, so the frame stays hidden and the indicator shows
            // meanwhile.
            await Task.Run(() =>
            {
                BindingContext = DisplayService.ViewModel;

                LoadTableData();

                OnPropertyChanged();
            });

            // The service is pointed at this page only after the data is loaded.
            DisplayService.LocalNoteOverviewTabbpage = this;
            DisplayService.DisplayNoteCurrentContentPage = this;

            IsBusy = false;

            base.OnAppearingAsync();
        }

        /// <summary>
        /// Rebuilds Activities as a fresh list on every call, one entry per TaskId. Where the
        /// document, its RCModel or RCModel.Activities is null, the list stays empty.
        /// </summary>
        private void LoadTableData()
        {
            Activities = new List<DM_APIActivity>();

            if ((DisplayService.CurrentLocalDeliverynoteDocument != null) && (DisplayService.CurrentLocalDeliverynoteDocument.RCModel != null) && (DisplayService.CurrentLocalDeliverynoteDocument.RCModel.Activities != null))
            {
                // With ImmediateSave on, the SignoutActivities list is shown instead of
                // RCModel.Activities, although only RCModel.Activities is null-checked above.
                List<RC_ModelActivity> sub = Global.Settings.ImmediateSave.ImmediateSave == true ? DisplayService.CurrentLocalDeliverynoteDocument.SignoutActivities : DisplayService.CurrentLocalDeliverynoteDocument.RCModel.Activities;

                // Groups keep source order, so a task logged twice yields a single row. Its start
                // comes from the first entry and its end from the last: entries 08:00–08:10 and
                // 08:30–08:45 give one row from 08:00 to 08:45.
                foreach (var item in sub.GroupBy(item => item.TaskId))
                {
                    var tempFirst = item.First();
                    // Tasks whose resource text is empty get no row.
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

        /// <summary>
        /// Accepts both the plain and the clearable signature canvas. Any other sender, or one
        /// without an RC_Signform context, does nothing.
        /// </summary>
        async void OnSignatureRecipientTapped(object sender, EventArgs e)
        {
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
            if ((sender is SignatureCanvasView signatureCanvasView) && (signatureCanvasView.BindingContext is RC_Signform signForm))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signatureCanvasView.BindingContext as RC_Signform));
            }
            else if ((sender is ClearableSignatureCanvasViewControl clearableSignatureCanvasView) && (clearableSignatureCanvasView.BindingContext is RC_Signform signform))
            {
                await NavigationService.NavigateAsync(new SignPage(DocumentType.LocalDelivery, signform));
            }
        }

        public void SetUIForViewMode() { }

        public void SetUIForModifyMode() { }

        public void SetUIForAddNewMode() { }
        #endregion
    }
}
