namespace NeocronSuite.Contracts.Ui
{
    /// <summary>
    /// State of the host's progress bar: <see cref="Value"/> of <see cref="Max"/>.
    /// </summary>
    public class ProgressBarSettings
    {
        public int Max { get; set; }

        public int Value { get; set; }

        public bool ShowProgressBar { get; set; }
    }
}
