/*
 * Holds what an activity entry page edits: the chosen activity template, a quantity, the activity
 * text and a foreign delivery note number. One constructor starts from a bare template and leaves
 * the other values at their defaults. The other rebuilds the template from a stored note activity
 * and copies that activity's values. Only SelectedItem is announced, once per constructor; the
 * three other setters store the value without raising a change notification.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Model;
using DeliverynoteOnGlass.Service;

namespace DeliverynoteOnGlass.ViewModels.Activities
{
    public class ActivityEntryPageModel : BaseViewModel
    {
        private double _quantity;
        private string _activity;
        private string _foreignDeliveryNoteNumber;

        public ActivityEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, ActivityTemplate selectedItem)
            : base(connectionManager, localizationManager)
        {
            SelectedItem = selectedItem;
            OnPropertyChanged(nameof(SelectedItem));
        }

        public ActivityEntryPageModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, LocalNoteActivity activityDto)
            : base(connectionManager, localizationManager)
        {
            // Maps the stored activity back to a template through ToTemplateModel, so both entry
            // paths give SelectedItem the same type.
            SelectedItem = activityDto.ToTemplateModel();
            Quantity = activityDto.Quantity;
            Activity = activityDto.Activity;
            ForeignDeliveryNoteNumber = activityDto.ForeignDeliveryNoteNumber;
            OnPropertyChanged(nameof(SelectedItem));
        }

        public ActivityTemplate SelectedItem { get; set; }
        public double Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
            }
        }

        public string Activity
        {
            get => _activity;
            set
            {
                _activity = value;
            }
        }

        public string ForeignDeliveryNoteNumber
        {
            get => _foreignDeliveryNoteNumber;
            set
            {
                _foreignDeliveryNoteNumber = value;
            }
        }
    }
}
