namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Implemented by behavior types so a default can be built when the server sends none.
    /// </summary>
    public interface IAppBehaviour<out TIn>
    {
        bool IsDefaultBehavior();

        /// <summary>
        /// GetBehaviorByType calls this on a fresh instance and returns its result.
        /// </summary>
        TIn CreateDefaultBehavior();
    }
}
