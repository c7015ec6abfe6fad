namespace DeliverynoteOnGlass.Enums
{

    /// <summary>
    /// Outcome of a sync pass. It distinguishes "done with changes" from "done without changes".
    /// </summary>
    public enum SynchronizationResult
    {
        DoneAndDataChanged, // Done, Some data was updated
        DoneWithoutError, // Done without data change
        NoDataAvailable, // No data available
        ExceptionAppeared, // Done, but with error
        /// <summary>
        /// The sync was not run.
        /// </summary>
        CancelAsItsAlreadyActive
    }
}
