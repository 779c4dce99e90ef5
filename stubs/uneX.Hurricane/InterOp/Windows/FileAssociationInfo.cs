// Stand-in for the maker's general library uneX.Hurricane (not to be had): a file extension's registration in the current user's classes.
using Microsoft.Win32;

namespace uneX.Hurricane.InterOp.Windows
{
    /// <summary>
    /// The key of a file extension under HKEY_CURRENT_USER\Software\Classes.
    /// </summary>
    public class FileAssociationInfo
    {
        internal const string ClassesKey = @"Software\Classes\";
        private readonly string _key;

        public FileAssociationInfo(string extension)
        {
            _key = ClassesKey + extension;
        }

        public bool Exists => Read(key => true);

        /// <summary>
        /// The program identifier the extension points to (the key's default value).
        /// </summary>
        public string ProgID => Read(key => key.GetValue(null) as string);

        public string ContentType
        {
            set => Write(key => key.SetValue("Content Type", value));
        }

        /// <summary>
        /// The programs offered in "Open with", as file names.
        /// </summary>
        public string[] OpenWithList
        {
            set => Write(key =>
            {
                using (var list = key.CreateSubKey("OpenWithList"))
                {
                    foreach (var program in value)
                    {
                        list.CreateSubKey(program).Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// Creates the extension's key pointing to <paramref name="progId"/>.
        /// </summary>
        public void Create(string progId) => Write(key => key.SetValue(null, progId));

        private T Read<T>(System.Func<RegistryKey, T> read)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(_key))
            {
                return key == null ? default(T) : read(key);
            }
        }

        private void Write(System.Action<RegistryKey> write)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_key))
            {
                write(key);
            }
        }
    }
}
