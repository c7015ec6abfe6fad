/*
 * SQLite row for one activity line of a delivery note, kept in the LocalNoteActivities table with
 * a local key the database assigns. Activity, Quantity and ForeignDeliveryNoteNumber raise change
 * notices through the base class so edits reach bound views; the other columns change silently.
 * LocalizedUnit is computed from Unit on each read and not stored.
 */
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Localization.Extensions;
using SQLite;

namespace DeliverynoteOnGlass.Model
{
    [Table("LocalNoteActivities")]
    public class LocalNoteActivity : NotifyAbleBaseModel
    {
        private string _activity;
        private double _quantity;
        private string _foreignDeliveryNoteNumber;

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Links the row to its delivery note.
        /// </summary>
        public int DeliveryNoteId { get; set; }

        /// <summary>
        /// Kept apart from Id, which the database assigns on insert.
        /// </summary>
        public int OriginalId { get; set; }

        public System.DateTime Timestamp { get; set; }

        public string Activity
        {
            get { return _activity; }
            set
            {
                _activity = value;
                // Passes the name explicitly, though the base would fill it from the caller.
                OnPropertyChanged(nameof(Activity));
            }
        }

        public ActivityTypes ActivityType { get; set; }

        public double Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public string ArticleNo { get; set; }

        public string ArticleDescription { get; set; }

        public ArticleUnit Unit { get; set; }

        public ArticleType Type { get; set; }

        public string ForeignDeliveryNoteNumber
        {
            get { return _foreignDeliveryNoteNumber; }
            set
            {
                _foreignDeliveryNoteNumber = value;
                OnPropertyChanged(nameof(ForeignDeliveryNoteNumber));
            }
        }

        public int SortOrder { get; set; }

        [Ignore]
        public string LocalizedUnit
        {
            // [Ignore] keeps this lowercased translation of Unit out of the table.
            get { return Unit.ToLocalizedText().ToLower(); }
        }
    }
}
