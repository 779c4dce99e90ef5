namespace NeocronSuite.Core.Services
{
    /// <summary>
    /// Outcome of a call to the game backend: whether it succeeded and, if not, why.
    /// </summary>
    public class BackendResult
    {
        public bool RequestSucceeded { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
