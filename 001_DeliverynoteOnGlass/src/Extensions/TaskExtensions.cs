using System;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Safely execute the Task without waiting for it to complete before moving to the next line of code; commonly known as "Fire And Forget".
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="returnToCallingContext">if set to <c>true</c> to attempt to marshal the continuation back to the original context captured; otherwise, <c>false</c>.</param>
        /// <param name="onException">The error handler.</param>
        public static async Task SafeFireAndForget(this Task task, bool returnToCallingContext = false, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(returnToCallingContext);
            }
            catch (Exception ex)
            {
                ex.LogError();
                onException?.Invoke(ex);
            }
        }
    }
}
