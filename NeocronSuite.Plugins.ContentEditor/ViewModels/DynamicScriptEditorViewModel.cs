/*
 * Lists the dynamic scripts stored on one server and lets the user switch servers, add a script
 * and save them all. Construction calls Update with no server name, which first loads the retail
 * and test servers from the backend infrastructure and then fetches the first server's scripts.
 * Picking a server later reloads only that server's scripts. Each loaded row is a
 * DynamicScriptViewModel that points back here through EditorViewModel, so rows can remove or
 * re-add themselves in DynamicScripts. Plugin messages reach the rows through ProcessMessage.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xaml;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.Services;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.ContentEditor.Services;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;
using System.Windows.Threading;
using Neocron.Pegasus;


namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class DynamicScriptEditorViewModel : ManagedViewModel<DynamicScriptEditorViewModel>
    {
        /// <summary>
        /// Names of the servers offered for selection; stays null until an Update has loaded the
        /// infrastructure successfully.
        /// </summary>
        private ObservableCollection<string> _servers;
        /// <summary>
        /// Selected server name; Add creates new scripts for it and the selection command reloads
        /// from it.
        /// </summary>
        private string _server;
        private ObservableCollection<DynamicScriptViewModel> _dynamicScripts;

        public string Server
        {
            get { return _server; }
            set
            {
                _server = value;
                Notify("Server");
            }
        }

        public ObservableCollection<string> Servers
        {
            get { return _servers; }
            set
            {
                _servers = value;
                Notify("Servers");
            }
        }

        public ObservableCollection<DynamicScriptViewModel> DynamicScripts
        {
            get { return _dynamicScripts; }
            set
            {
                _dynamicScripts = value;
                Notify("DynamicScripts");
            }
        }

        /// <summary>
        /// Bound to server selection; reloads the scripts for the current Server without fetching
        /// the server list again.
        /// </summary>
        public UiCommand ServerSelectedCommand { get; set; }

        public UiCommand AddCommand { get; set; }

        public UiCommand SaveCommand { get; set; }


        public DynamicScriptEditorViewModel()
        {
            // Empty until the backend answers, so messages and Add never meet a missing list.
            DynamicScripts = new ObservableCollection<DynamicScriptViewModel>();
            ServerSelectedCommand = new UiCommand();
            ServerSelectedCommand.OnExecution += ServerSelectedCommand_OnExecution;
            AddCommand = new UiCommand();
            AddCommand.OnExecution += AddCommand_OnExecution;
            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;
            // An empty server name makes this first load fetch the server list as well as the
            // first server's scripts.
            Update();
        }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Every row is sent to the backend whether or not its IsDirty flag is set; each
            // SaveScript call makes its own session check and request.
            DoBusyAction(() =>
            {
                foreach (var dynamicScriptViewModel in DynamicScripts)
                {
                    dynamicScriptViewModel.SaveScript();
                }
            }, busyMessage: "Persisting changes...");
        }

        private void AddCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // The new row has Id 0 and an empty Script, and because the Script setter marks the
            // row dirty it starts out unsaved.
            var newScript = new DynamicScriptViewModel()
            {
                Server = Server,
                Script = string.Empty,
                EditorViewModel = this
            };
            DynamicScripts.Add(newScript);
            // Opens the empty script for editing straight away; its later Save message reaches
            // this row through ProcessMessage.
            newScript.EditCommand.Execute(null);
        }

        private void ServerSelectedCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            Update(Server);
        }

        /// <summary>
        /// An empty or whitespace serverName also reloads the server list and resets Server to its
        /// first entry, while any other name fetches that server's scripts only. The backend calls
        /// run inside DoBusyAction and EnsureSession, and the list is swapped on the UI thread.
        /// </summary>
        public void Update(string serverName = "")
        {
            DoBusyAction(() =>
                {
                    EnsureSession(
                        x =>
                        {
                            if (string.IsNullOrWhiteSpace(serverName))
                            {
                                var result = NeocronBackend.EnvironmentManagement.GetInfrastructure(x.CurrentSession.Token);
                                // Without the infrastructure the load stops here, leaving Servers,
                                // Server and the script list as they were.
                                if (!result.RequestSucceeded) return;
                                // Category is compared in lower case, so "Retail" or "TEST" match,
                                // while servers in any other category are dropped.
                                var serverList = result.ServerConfigurations.Where(server => server.Category.ToLower() == "retail" || server.Category.ToLower() == "test").Select(server => server.Name).ToList();
                                Servers = new ObservableCollection<string>(serverList);
                                Server = Servers.FirstOrDefault();
                            }
                            var sourceServer = string.IsNullOrWhiteSpace(serverName) ? Servers.FirstOrDefault() : serverName;
                            PopupMessage($"Requesting dynamic scripts from '{sourceServer}'...");
                            var sourceScriptsRequest = NeocronBackend.DynamicContentManagement.GetDynamicScripts(
                                x.CurrentSession.Token, sourceServer);
                            if (!sourceScriptsRequest.RequestSucceeded)
                            {
                                PopupMessage($"Failed to request script from '{sourceServer}'...");
                                return;
                            }
                            // Select is lazy, so the rows are built when the ObservableCollection
                            // below enumerates it inside the UI-thread action. Size is the
                            // script's character count divided by 1024 and rounded to two places:
                            // 3000 characters give 2.9296875, shown as "2.93 KB".
                            var dynamicScriptViewModels = sourceScriptsRequest.Scripts.Select(script =>
                                new DynamicScriptViewModel()
                                {
                                    Id = script.Id,
                                    Author = script.Author,
                                    Category = script.Category,
                                    Description = script.Description,
                                    Script = script.Script,
                                    TimeStamp = script.TimeStamp,
                                    Server = sourceServer,
                                    Name = script.Name,
                                    EditorViewModel = this,
                                    Size = $"{Math.Round(script.Script.Length / 1024f, 2)} KB"
                                });
                            ExecuteInUiThread(() =>
                            {
                                // The whole collection is replaced rather than edited in place,
                                // and the setter's Notify updates the bindings.
                                DynamicScripts = new ObservableCollection<DynamicScriptViewModel>(dynamicScriptViewModels);
                                // Setting Script, Description, Category and Name in the
                                // initializer marked each row dirty, so freshly loaded rows are
                                // cleared here.
                                foreach (var script in DynamicScripts)
                                {
                                    script.IsDirty = false;
                                }
                            }, DispatcherPriority.Background);
                            PopupMessage("Dynamic scripts loaded.");
                        });
                }, busyMessage: "Retrieving dynamic scripts...");
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
            // The view stays busy while no one is logged in and is released as soon as a login is
            // reported.
            IsBusy = !loginHasChangedEventArgs.Session.IsLoggedIn;
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }

        /// <summary>
        /// Every message goes to every row; a row acts only on a Save whose file name matches its
        /// own open edit.
        /// </summary>
        public void ProcessMessage(INeocronSuitePluginMessage pluginMessage)
        {
            foreach (var dynamicScriptViewModel in DynamicScripts)
            {
                dynamicScriptViewModel.ProcessMessage(pluginMessage);
            }
        }
    }
}
