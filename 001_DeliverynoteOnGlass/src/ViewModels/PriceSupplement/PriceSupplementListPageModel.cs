/*
 * Drives the page that lists price supplement templates which can still be added to a delivery
 * note. Construction collects the supplements already on the note plus those passed in. It then
 * loads templates, and for skip notes also skip templates, from the database in continuations
 * filtered to the note's tenant and company. UpdateSearchResultVisibility derives SearchResult
 * from ItemsSource. In normal mode it hides skip articles and every template whose description is
 * already selected; in skip mode it shows skip articles only. The loads are not awaited, so
 * ItemsSource and the skip templates stay null until their continuations run.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Globalization;

namespace DeliverynoteOnGlass.ViewModels.PriceSupplement
{
    public partial class PriceSupplementListPageModel : BaseViewModel
    {
        private readonly ContentManager _contentManager;

        private List<LocalNotePriceSupplement> _selectedList;
        private List<PriceSupplementTemplate> _skipTemplates;
        private readonly string _tenant;
        private readonly string _companyNo;
        private readonly DeliveryNoteType _noteType;
        private readonly LocalNote _selectedNote;

        private bool _isSkipDeliveryNote;
        private bool _showSkipArticlesOnly;

        public PriceSupplementListPageModel(
            IConnectionManager connectionManager,
            ILocalizationManager localizationManager,
            ContentManager contentManager,
            LocalNote selectedNote,
            ObservableCollection<LocalNotePriceSupplement> alreadyAddedSupplements,
            bool isShowNullBehaviorSet)
            : base(connectionManager, localizationManager)
        {
            _contentManager = contentManager;

            _selectedNote = selectedNote;
            // Tenant and company number decide which templates this page offers.
            _tenant = _selectedNote?.DeliveryNote?.CustomerSystemId;
            _companyNo = _selectedNote?.DeliveryNote?.CompanyNo;
            _noteType = _selectedNote.NoteType;

            // Starts from the supplements the note itself already has set.
            _selectedList = _selectedNote.GetOptimizeSetPriceSupplements(null);

            //zu löschende Leistungen rauslöschen
            foreach (var nullBehaviorSet in alreadyAddedSupplements.Where(x => x.Quantity == 0.0).ToList())
            {
                // A passed-in supplement with quantity 0 marks a removal: the first note
                // supplement with the same description is taken out of the list.
                var existingItem = _selectedList.FirstOrDefault(x => x.ArticleDescription == nullBehaviorSet.ArticleDescription);
                if (existingItem != null)
                    _selectedList.Remove(existingItem);
            }

            // The flag decides whether zero-quantity entries are added back. If supplement X comes
            // with quantity 0 and the flag is set, X counts as selected again and its template
            // stays hidden. Without the flag, X's template reappears in the results.
            if (isShowNullBehaviorSet)
                _selectedList.AddRange(alreadyAddedSupplements.ToList());
            else
                _selectedList.AddRange(alreadyAddedSupplements.Where(x => x.Quantity > 0.0).ToList());

            IsSkipDeliveryNote = selectedNote.NoteType == DeliveryNoteType.Skip;

            InitPriceSupplements();
            InitSkipTemplates();
            InitCommands();
        }

        private void InitCommands()
        {
            SearchCommand = new Command(ExecuteSearchCommand);
            SelectItemCommand = new Command(ExecuteSelectItemCommand);
            SwitchIsToggledCommand = new Command(ExecuteSwitchIsToggledCommand);
        }

        private void InitPriceSupplements()
        {
            // Not awaited: the constructor returns before ItemsSource is assigned, and the
            // continuation sets it later.
            _contentManager.GetPriceSupplementsFromDatabase(null)
                .ContinueWith(ApplyPriceSupplements);
        }

        /// <summary>
        /// Keeps the templates of this note's tenant and company and shows them.
        /// </summary>
        private void ApplyPriceSupplements(Task<List<PriceSupplementTemplate>> task)
        {
            // Keeps only templates whose tenant and company match this note exactly, so templates
            // without a tenant are dropped. task.Result rethrows if the load failed.
            ItemsSource = task.Result
                .Where(y => y != null && y.TenantName != null && y.TenantName.Equals(_tenant) && y.CompanyNo.Equals(_companyNo))
                .ToList();

            UpdateSearchResultVisibility();
        }

        private void InitSkipTemplates()
        {
            if (!IsSkipDeliveryNote)
                return;

            // Runs only for skip notes. Converting skip templates to price supplement templates
            // lets InitItemSource merge them into ItemsSource later.
            _contentManager.GetSkipTemplatesFromDatabase(null)
                            .ContinueWith(x =>
                                _skipTemplates = x.Result
                                .Where(y => y != null && y.TenantName != null && y.TenantName.Equals(_tenant) && y.CompanyNo != null && y.CompanyNo.Equals(_companyNo))
                                .Select(e => e.ToPriceSupplementTemplate()).ToList());
        }

        #region Properties
        public ICommand SearchCommand { get; private set; }

        public ICommand SelectItemCommand { get; private set; }

        public ICommand SwitchIsToggledCommand { get; private set; }

        public List<PriceSupplementTemplate> SearchResult { get; set; }

        public List<PriceSupplementTemplate> ItemsSource { get; set; }

        public PriceSupplementTemplate SelectedItem { get; set; }

        public bool ShowSkipArticlesOnly
        {
            get => _showSkipArticlesOnly;
            set => SetProperty(ref _showSkipArticlesOnly, value);
        }

        public bool IsSkipDeliveryNote
        {
            get => _isSkipDeliveryNote;
            set => SetProperty(ref _isSkipDeliveryNote, value);
        }
        #endregion

        private void ExecuteSearchCommand(object searchObject)
        {
            // The full list is always rebuilt; with a search string it is then narrowed by it.
            string searchString = searchObject.ToString().ToLower();
            if (ItemsSource == null)
                return;
            UpdateSearchResultVisibility();
            if (searchString.Length > 0)
                SearchResult = SearchResult.Where(x => x.ArticleNo.ToLower().Contains(searchString) || x.ArticleDescription.ToLower().Contains(searchString)).ToList();

            OnPropertyChanged(nameof(SearchResult));
        }

        private void ExecuteSelectItemCommand(object selectedItemId)
        {
            // Only a LocalNotePriceSupplement argument is added. Its description then hides the
            // matching template in the refreshed results, and any other argument only triggers the
            // refresh.
            if (selectedItemId is LocalNotePriceSupplement selectedItem)
            {
                if (_selectedList == null)
                    _selectedList = new List<LocalNotePriceSupplement>();

                _selectedList.Add(selectedItem);
            }

            UpdateSearchResultVisibility();
        }

        private void ExecuteSwitchIsToggledCommand(object switchStateBool)
        {
            // A non-bool argument is ignored and leaves the view unchanged.
            if (!(switchStateBool is bool switchState))
                return;

            ShowSkipArticlesOnly = switchState;

            InitItemSource();
            UpdateSearchResultVisibility();
        }

        private void InitItemSource()
        {
            if (ItemsSource == null)
                ItemsSource = new List<PriceSupplementTemplate>();

            //Skipetiketten das erste mal in normale Avorgänge einbanden
            if (_skipTemplates == null)
                return;

            // _skipTemplates is built once, so on later toggles Except finds the same instances
            // already in ItemsSource and appends nothing twice.
            var additionalItems = _skipTemplates.Except(ItemsSource).ToList();
            if (additionalItems.Any())
                ItemsSource.AddRange(additionalItems);

            OnPropertyChanged(nameof(ItemsSource));
        }

        private void UpdateSearchResultVisibility()
        {
            // Descriptions are lowercased with the invariant culture on both sides. The query is
            // deferred, so it is evaluated again for each template in the filter below.
            var existingSupplementDescription = _selectedList.Select(i => i.ArticleDescription.ToLower(CultureInfo.InvariantCulture));

            // Skip mode ignores the selected list. Normal mode excludes both skip articles and
            // already selected descriptions.
            if (ShowSkipArticlesOnly)
                SearchResult = ItemsSource
                    .Where(x => x.IsSkipArticle.Equals(ShowSkipArticlesOnly))
                        .ToList();
            else
                SearchResult = ItemsSource
                    .Where(x => !x.IsSkipArticle && !existingSupplementDescription.Contains(x.ArticleDescription.ToLower(CultureInfo.InvariantCulture)))
                    .ToList();

            OnPropertyChanged(nameof(SearchResult));
        }
    }
}
