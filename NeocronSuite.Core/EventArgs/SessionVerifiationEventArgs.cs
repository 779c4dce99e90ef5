using NeocronSuite.Core.SessionManagement;

namespace NeocronSuite.Core.EventArgs
{
    /// <summary>
    /// The backend was asked whether the current session is still live.
    /// </summary>
    public class SessionVerifiationEventArgs : System.EventArgs
    {
        public SessionVerifiationEventArgs(SessionDetails session, bool isValid)
        {
            Session = session;
            IsValid = isValid;
        }

        public SessionDetails Session { get; }

        public bool IsValid { get; }
    }
}
