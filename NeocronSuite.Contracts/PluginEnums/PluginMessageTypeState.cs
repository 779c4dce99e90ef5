namespace NeocronSuite.Contracts.PluginEnums
{
    /// <summary>
    /// How far a message got. The parts name the outcomes under several names; those names share
    /// one value.
    /// </summary>
    public enum PluginMessageTypeState
    {
        /// <summary>
        /// Not answered yet.
        /// </summary>
        None = 0,
        Handling,
        HandlingFinished,
        Unprocessed,

        /// <summary>
        /// Handled as asked.
        /// </summary>
        Success,
        Successful = Success,
        Done = Success,
        Handled = Success,
        Processed = Success,
        Closed = Success,

        /// <summary>
        /// The handler tried and failed; the message's Exception may say why.
        /// </summary>
        Failed,
        Failure = Failed,
        Error = Failed
    }
}
