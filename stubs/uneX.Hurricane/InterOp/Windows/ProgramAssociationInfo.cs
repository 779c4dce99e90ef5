// Stand-in for the maker's general library uneX.Hurricane (not to be had): a program identifier's registration in the current user's classes.
using Microsoft.Win32;

namespace uneX.Hurricane.InterOp.Windows
{
    /// <summary>
    /// The key of a program identifier under HKEY_CURRENT_USER\Software\Classes, with its shell verbs.
    /// </summary>
    public class ProgramAssociationInfo
    {
        private readonly string _key;

        public ProgramAssociationInfo(string progId)
        {
            _key = FileAssociationInfo.ClassesKey + progId;
        }

        public bool Exists
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(_key))
                {
                    return key != null;
                }
            }
        }

        /// <summary>
        /// Creates the key with <paramref name="description"/> as its name and a shell\&lt;verb&gt;\command entry per verb.
        /// </summary>
        public void Create(string description, params ProgramVerb[] verbs)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_key))
            {
                key.SetValue(null, description);
                foreach (var verb in verbs)
                {
                    using (var command = key.CreateSubKey($@"shell\{verb.Name}\command"))
                    {
                        command.SetValue(null, verb.Command);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A shell verb such as "Open" and the command line it runs.
    /// </summary>
    public class ProgramVerb
    {
        public ProgramVerb(string name, string command)
        {
            Name = name;
            Command = command;
        }

        public string Name { get; }

        public string Command { get; }
    }
}
