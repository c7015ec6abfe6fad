/*
 * An ICommand that can be awaited through ExecuteAsync and checked without a parameter.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace DeliverynoteOnGlass
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();

        bool CanExecute();
    }
}
