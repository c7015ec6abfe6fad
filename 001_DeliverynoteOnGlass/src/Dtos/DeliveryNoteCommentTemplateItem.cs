/*
 * Extends the comment template data with a selection flag and a sort position for list display.
 * Setting IsSelected raises PropertyChanged on every assignment, even an unchanged one, while
 * SortOrder raises nothing.
 */
using DeliveryNoteWebService.Common.Dtos;
using System.ComponentModel;

namespace DeliverynoteOnGlass.Dtos
{
    public class DeliveryNoteCommentTemplateItem : CommentTemplateDto, INotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaiseNotifyChanged(nameof(IsSelected));
            }
        }
        public int SortOrder { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaiseNotifyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
