/*
 * Base giving models a PropertyChanged event and a helper that raises it, with the name defaulting
 * to the calling member through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.Model
{
    public abstract class NotifyAbleBaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copies the handler so a subscriber removed between check and call cannot leave a
            // null delegate.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
