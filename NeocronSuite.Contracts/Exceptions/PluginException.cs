using System;

namespace NeocronSuite.Contracts.Exceptions
{
    /// <summary>
    /// Why a plugin could not handle a message.
    /// </summary>
    public class PluginException : Exception
    {
        public PluginException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
