/*
 * Lists the worlds a game server reports and resolves a display name for each one. The constructor
 * reads the world definition table through the plugin's file I/O message. It then calls Update
 * with no server, which fetches the backend infrastructure, keeps only servers whose category is
 * retail or test, and queries the first of them. Each returned world becomes an
 * OnlineWorldViewModel that keeps a reference back to this editor. GetWorldName uses the local
 * definitions when they loaded. Otherwise it falls back to an online definition query, which needs
 * the BackendServers fetched by an earlier Update with an empty server name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.Maps;
using Neocron.Pegasus.Data.Dto;
using uneX.Hurricane.Xaml;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.EnvironmentManagement;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.GameServerManagement;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    // Inside the namespace so that "Services" names Core's services, not this plugin's folder.
    using Services = NeocronSuite.Core.Services;

    public class OnlineWorldEditorViewModel : ManagedViewModel<OnlineWorldEditorViewModel>
    {
        private ObservableCollection<string> _servers;
        private ObservableCollection<string> _searchModes;
        private string _server;
        private string _searchMode;

        public string Server
        {
            get { return _server; }
            set
            {
                _server = value;
                Notify(()=>Server);
            }
        }

        public  ObservableCollection<string> Servers
        {
            get { return _servers; }
            set
            {
                _servers = value;
                Notify(()=>Servers);
            }
        }
        public string SearchMode
        {
            get { return _searchMode; }
            set
            {
                _searchMode = value; 
                Notify(()=>SearchMode);
            }
        }
        public ObservableCollection<string> SearchModes
        {
            get { return _searchModes; }
            set
            {
                _searchModes = value;
                Notify(()=>SearchModes);
            }
        }
        private string _searchTerm;
        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                _searchTerm = value;
                Notify(()=>SearchTerm);
            }
        }
        private ObservableCollection<OnlineWorldViewModel> _onlineWorlds;

        public ObservableCollection<OnlineWorldViewModel> OnlineWorlds
        {
            get { return _onlineWorlds; }
            set { _onlineWorlds = value;
                Notify(()=>OnlineWorlds);
            }
        }

        public UiCommand RequestWorldsCommand { get; set; }
        public UiCommand AddCommand { get; set; }
        public UiCommand SaveCommand { get; set; }

        public ServerConfigurationListResult BackendServers { get; set; }

        public OnlineWorldEditorViewModel()
	    {
            OnlineWorlds = new ObservableCollection<OnlineWorldViewModel>();

            RequestWorldsCommand = new UiCommand();
            RequestWorldsCommand.OnExecution += RequestWorldsCommand_OnExecution;

            AddCommand = new UiCommand();
            AddCommand.OnExecution += AddCommand_OnExecution;

            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;

            // Search modes are the names of the SearchWorldBy members, so SearchMode can later be
            // turned back into the enum with Enum.Parse. SearchModes must be filled before
            // SearchMode takes its first entry.
            SearchModes = new ObservableCollection<string>(Enum.GetNames(typeof(SearchWorldBy)));
            SearchMode = SearchModes.FirstOrDefault();
            // Definitions load before the first Update, so GetWorldName already knows whether to
            // use the local table or the online lookup when the first worlds arrive.
            LoadDefinitions();
            Update("");
	    }

        /// <summary>
        /// Asks the host for the world map file by name, and RequestAction fills State and Data on
        /// the same message object. A failed request returns quietly and null data shows a popup.
        /// In both cases WorldDefinitions stays unset, which GetWorldName reads as "use the online
        /// query".
        /// </summary>
        private void LoadDefinitions()
        {
            var vfsRequestMessage = new FileIoMessage
            {
                Type = PluginMessageType.FileIo,
                FileName = new WorldMap().FileName,
                Action = IoActionType.Read
            };
            RequestAction(vfsRequestMessage);
            if (vfsRequestMessage.State != PluginMessageTypeState.Success) return;
            if (vfsRequestMessage.Data == null)
            {
                PopupMessage("Vfs not loaded yet, switching online mode...");
                return;
            }
            var db = new DefinitionDatabase<WorldMap, Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.World>();
            WorldDefinitions = db.Get(vfsRequestMessage.Data);
        }

        public System.Collections.Generic.IEnumerable<Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.World> WorldDefinitions { get; set; }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
        }

        private void AddCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
        }

        private void RequestWorldsCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Passes the selected server, so on this path the server list and BackendServers are
            // not fetched again.
            Update(Server);
        }

        /// <summary>
        /// An empty or whitespace server name means a full refresh: the infrastructure and server
        /// list are reloaded, and the query goes to the first listed server.
        /// </summary>
        public void Update(string serverName="")
        {
            DoBusyAction(()=>
            {
                EnsureSession(x =>
                {
                    if (string.IsNullOrWhiteSpace(serverName))
                    {
                        BackendServers = Services.NeocronBackend.EnvironmentManagement.GetInfrastructure(x.CurrentSession.Token);
                        // If the infrastructure request fails, the whole update stops and the
                        // server list and world list stay as they were.
                        if(! BackendServers.RequestSucceeded) return;
                        var serverNames = 
                            BackendServers.ServerConfigurations.Where(
                                server => server.Category.ToLower() == "retail" || server.Category.ToLower() == "test")
                                .Select(server => server.Name).ToList();
                        ExecuteInUiThread(()=>
                        {
                            Servers = new ObservableCollection<string>(serverNames);
                            Server = Servers.FirstOrDefault();
                        });
                    }

                    // With no search term the query defaults to mode "Online" with term "1". Both
                    // values are written back so the view shows what was searched.
                    if (string.IsNullOrWhiteSpace(SearchTerm))
                    {
                        SearchMode = "Online";
                        SearchTerm = "1";
                    }
                    var srv = string.IsNullOrWhiteSpace(serverName) ? Servers.FirstOrDefault() : serverName;
                    PopupMessage(string.Format("Requesting worlds from '{0}'...", srv));
                    // SearchMode holds a SearchWorldBy member name, so Enum.Parse turns it back
                    // into the enum. The term and the chosen server are sent along with the
                    // session token.
                    var result = Services.NeocronBackend.GameServerManagement.GetWorldsBy(x.CurrentSession.Token,
                        (SearchWorldBy)Enum.Parse(typeof(SearchWorldBy), SearchMode), SearchTerm, srv);
                    if (!result.RequestSucceeded) return;
                    // The old list is cleared only after a successful query, so a failed request
                    // keeps the previous worlds on screen.
                    ExecuteInUiThread(()=> OnlineWorlds.Clear() );
                    foreach (var world in result.Worlds)
                    {
                        var viewModel = new OnlineWorldViewModel();
                        viewModel.UpdateFromWorld(world, this, srv, GetWorldName(x, world, srv));
                        // Worlds are added one at a time on the dispatcher at background priority,
                        // each after its name has been resolved. Resolving a name can take one
                        // backend call per world.
                        Dispatcher.Invoke(()=>OnlineWorlds.Add(viewModel), DispatcherPriority.Background);
                    }
                    PopupMessage(string.Format("Worlds of '{0}' loaded...", srv));
                });
            }, null, "Retrieving server worlds...", false);
        }

        /// <summary>
        /// Resolves in this order: ids above 100000 are labelled APPARTMENT without a lookup.
        /// Without local definitions, the source server is matched case-insensitively by name in
        /// BackendServers, and its VirtualFileSystemSection is used for an online query by
        /// identifier. Otherwise the local table is searched by identifier. Missing server data
        /// gives "N / A", no match gives "APPARTMENT", and any exception gives "N / A - Error". For
        /// example, source server "TEST" matches a configuration named "Test".
        /// </summary>
        private string GetWorldName(SessionService sessionService, World world, string sourceServer)
        {
            try
            {
                if (world.Id > 100000) return "APPARTMENT";
                // if null db is not loaded. therefor do online query
                if (WorldDefinitions == null)
                {
                    if (this.BackendServers == null)
                        return "N / A";

                    if (!BackendServers.RequestSucceeded)
                        return "N / A";

                    var serv = BackendServers.ServerConfigurations.Where(server => server.Name.ToLower() == sourceServer.ToLower()).FirstOrDefault();
                    if (serv == null)
                        return "N / A";

                    var owners = NeocronSuite.Core.Services.NeocronBackend.DefinitionProvider.GetWorldDefinitionsBy(sessionService.CurrentSession.Token,
                        NeocronSuite.Core.DefinitionProvider.SearchWorldDefinitionBy.Identifier, world.Id.ToString(), serv.VirtualFileSystemSection);
                    if (!owners.Worlds.Any())
                        return "APPARTMENT";
                    return owners.Worlds.FirstOrDefault().Name;
                }
                
                // The parallel query is evaluated twice, once by Any and again by FirstOrDefault.
                var matchingDefinitions = WorldDefinitions.AsParallel().Where(sector => sector.Identifier == world.Id);
                if (!matchingDefinitions.Any())
                    return "APPARTMENT";
                return matchingDefinitions.FirstOrDefault().Name;
            }
            catch (Exception)
            {
                return "N / A - Error";
            }
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        /// <summary>
        /// The editor stays busy while the session is logged out and is released once it logs in.
        /// </summary>
        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
            IsBusy = !loginHasChangedEventArgs.Session.IsLoggedIn;
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }
    }
}
