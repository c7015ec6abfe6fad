/*
 * View model for picking task activities from the local template store. The constructor loads
 * templates asynchronously into ItemsSource and SearchResult, keeping Task-type templates for the
 * given tenant and company, one per article number. Searching filters ItemsSource in memory.
 * Selecting an item appends its id to the selected list and reloads. The lists are filled in a
 * continuation, so they stay null until the database call completes.
 */
namespace DeliverynoteOnGlass.ViewModels.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using DeliveryNoteWebService.Common.Enums;
    using DeliverynoteOnGlass.Localization.Interfaces;
    using DeliverynoteOnGlass.Model;
    using DeliverynoteOnGlass.Service;
    using DeliverynoteOnGlass.ViewModels;
    using Xamarin.Forms;

    public class ActivityListPageModel : BaseViewModel
    {
        private readonly ContentManager _contentManager;

        /// <summary>
        /// This is the caller's list when one is passed, and it is created on first selection if
        /// null.
        /// </summary>
        private List<int> _selectedList;

        private readonly string _tenant;
        private readonly string _companyNo;

        public ActivityListPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, ContentManager contentManager, List<int> selectedList, string tenant, string companyNo) : base(connectionManager, localizationManager)
        {
            this._contentManager = contentManager;
            this._selectedList = selectedList;
            this._tenant = tenant;
            this._companyNo = companyNo;
            this.InitActivities();
            this.InitCommands();
        }

        private void InitCommands()
        {
            this.SearchCommand = new Command(this.ExecuteSearchCommand);
            this.SelectItemCommand = new Command(this.ExecuteSelectItemCommand);
        }

        private void InitActivities()
        {
            // The continuation runs after the query task ends. If that task faulted, reading
            // Result throws inside the continuation.
            this._contentManager.GetActivityTemplatesFromDatabase(new List<int>()).ContinueWith(x =>
            {
                // GroupBy on ArticleNo followed by First keeps one template per article number;
                // for example, two rows with ArticleNo A1 become a single entry.
                this.ItemsSource = x.Result
                    .Where(y => y.ActivityType == ActivityTypes.Task && y.TenantName.Equals(this._tenant) && y.CompanyNo.Equals(this._companyNo))
                    .GroupBy(y => y.ArticleNo).Select(y => y.First()).ToList();

                // Uses the same filter as ItemsSource, plus null checks on the row and on
                // TenantName. Only SearchResult raises a change notification.
                this.SearchResult = x.Result
                    .Where(y => y != null && y.ActivityType == ActivityTypes.Task && y.TenantName != null && y.TenantName.Equals(this._tenant) && y.CompanyNo.Equals(this._companyNo))
                    .GroupBy(y => y.ArticleNo).Select(y => y.First()).ToList();

                this.OnPropertyChanged(nameof(this.SearchResult));
            });
        }

        public ICommand SearchCommand { get; private set; }

        public ICommand SelectItemCommand { get; private set; }

        public List<ActivityTemplate> SearchResult { get; set; }

        public List<ActivityTemplate> ItemsSource { get; set; }

        public ActivityTemplate SelectedItem { get; set; }

        /// <summary>
        /// Performs a case-insensitive substring match on the article number or description over
        /// the loaded ItemsSource; for example, "ab" matches "AB-12". It needs a non-null
        /// searchObject.
        /// </summary>
        private void ExecuteSearchCommand(object searchObject)
        {
            var searchString = searchObject.ToString().ToLower();

            this.SearchResult = this.ItemsSource.Where(x => x.ArticleNo.ToLower().Contains(searchString) || x.ArticleDescription.ToLower().Contains(searchString)).GroupBy(y => y.ArticleNo).Select(y => y.First()).ToList();
            this.OnPropertyChanged(nameof(this.SearchResult));
        }

        private void ExecuteSelectItemCommand(object selectedItemId)
        {
            // A non-int parameter is ignored, but the list is reloaded in either case.
            if (selectedItemId is int selectedId)
            {
                if (this._selectedList == null)
                {
                    this._selectedList = new List<int>();
                }

                this._selectedList.Add(selectedId);
            }

            this.InitActivities();
        }
    }
}
