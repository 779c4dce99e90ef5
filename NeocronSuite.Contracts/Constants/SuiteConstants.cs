namespace NeocronSuite.Contracts.Constants
{
    /// <summary>
    /// Names the suite's settings and profiles rely on.
    /// </summary>
    public static class SuiteConstants
    {
        /// <summary>
        /// Stands for the program's folder in configured paths.
        /// </summary>
        public const string AppPathToken = "%AppPath%";

        public const string DefaultProfileName = "Default";
    }
}
