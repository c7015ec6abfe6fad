/*
 * Holds how many notice lines to show. CreateDefaultBehavior sets this instance to one line, marks
 * it as default and returns it.
 */
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class NoticeLineBehavior : IAppBehaviour<NoticeLineBehavior>
    {
        private bool _isDefaultBehavior;

        public int MaxLinesToShow { get; set; }

        public NoticeLineBehavior CreateDefaultBehavior()
        {
            MaxLinesToShow = 1;
            _isDefaultBehavior = true;
            return this;
        }

        public bool IsDefaultBehavior()
        {
            return _isDefaultBehavior;
        }
    }
}
