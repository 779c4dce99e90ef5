namespace NeocronSuite.Contracts
{
    /// <summary>
    /// A plugin's claim on a message; <see cref="Description"/> is the entry shown when several
    /// plugins claim the same message.
    /// </summary>
    public class CanHandleRequestResult
    {
        public CanHandleRequestResult(string description = null)
        {
            Description = description;
        }

        public bool CanHandle { get; set; } = true;

        public string Description { get; set; }
    }
}
