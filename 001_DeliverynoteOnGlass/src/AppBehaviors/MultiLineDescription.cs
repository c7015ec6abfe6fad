/*
 * Holds how many description lines to show. CreateDefaultBehavior sets 10, flags the instance as
 * default and returns the same object.
 */
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class MultiLineDescription : IAppBehaviour<MultiLineDescription>
    {
        private bool _isDefaultBehavior;

        /// <summary>
        /// Reads 0 until something sets it.
        /// </summary>
        public int MaxDescriptionLinesToShow { get; set; }

        public MultiLineDescription CreateDefaultBehavior()
        {
            MaxDescriptionLinesToShow = 10;
            _isDefaultBehavior = true;
            return this;
        }

        public bool IsDefaultBehavior()
        {
            return _isDefaultBehavior;
        }
    }
}
