/*
 * Log entry severities; ERROR shares Error's value 3, so Fatal is 4.
 */
namespace NeocronSuite.Contracts.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        ERROR = Error,
        Fatal
    }
}
