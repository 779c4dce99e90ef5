namespace NeocronSuite.Core.SelectProvider
{
    public static class SelectProviderExtensions
    {
        /// <summary>
        /// Root of the explorer's tree paths; a tree path without it is the file's path in the
        /// virtual file system.
        /// </summary>
        public const string FILE_SYSTEM_PATH_STRING = @"Filesystem\";
    }
}
