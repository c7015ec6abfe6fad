namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Each behavior for the "DeliveryNoteOnGlass" application should have all the necessary logic in itself. 
    /// rather than separate it according to the logic.
    /// </summary>
    public class ReturnConcreteBehavior : IAppBehaviour<ReturnConcreteBehavior>
    {
        private bool _IsDefaultBehavior;
        public bool AllowReturnConcreteFromSite { get; set; }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        /// <summary>
        /// Mutates and returns this instance. The default disallows returning concrete from site.
        /// </summary>
        public ReturnConcreteBehavior CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowReturnConcreteFromSite = false;
            return this;
        }
    }
}
