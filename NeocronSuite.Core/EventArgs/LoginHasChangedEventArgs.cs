using NeocronSuite.Core.SessionManagement;

namespace NeocronSuite.Core.EventArgs
{
    /// <summary>
    /// A login attempt ended; <see cref="Session"/> tells how.
    /// </summary>
    public class LoginHasChangedEventArgs : System.EventArgs
    {
        public LoginHasChangedEventArgs(SessionDetails session)
        {
            Session = session;
        }

        public SessionDetails Session { get; }
    }
}
