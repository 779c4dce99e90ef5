// Stand-in for the maker's general library uneX.Hurricane (not to be had): keeps a usable WCF client.
using System.ServiceModel;

namespace uneX.Hurricane.Communication.Wcf
{
    /// <summary>
    /// Hands out one client of <typeparamref name="TChannel"/>, built from the config's endpoint on first use
    /// and built anew once it is faulted or closed.
    /// </summary>
    public class ClientChannelManager<TClient, TChannel>
        where TClient : ClientBase<TChannel>, new()
        where TChannel : class
    {
        private readonly object _lock = new object();
        private TClient _client;

        public TClient Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_client == null || _client.State == CommunicationState.Faulted || _client.State == CommunicationState.Closed)
                    {
                        _client?.Abort();
                        _client = new TClient();
                    }
                    return _client;
                }
            }
        }
    }
}
