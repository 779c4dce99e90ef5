/*
 * Represents one world returned by a game server and writes changes to it back through the
 * backend. UpdateFromWorld copies a World into bindable properties and rebuilds one
 * WorldFlagViewModel per WorldFlags member, each of which sets or clears its bit in Flags when
 * toggled. The save, upload and reset commands ask for confirmation, change the stored World
 * object and send it alone to SetWorlds for this Server. They then rerun UpdateFromWorld on that
 * same object, so the view reflects what was sent. Download writes the Blob held since the last
 * refresh to a file, and the change-world command sends a console command with the Id to the
 * running client.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Neocron.Pegasus.Data.Dto;
using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.Xaml;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    // Inside the namespace so that "Services" names Core's services, not this plugin's folder.
    using Services = NeocronSuite.Core.Services;

    public class OnlineWorldViewModel : ManagedViewModel<OnlineWorldViewModel>
    {
        private int _id;
        private byte[] _blob;
        private string _map;
        private string _worldServerIdentifier;
        private string _worldServerAddress;
        private DateTime _timeStamp;
        /// <summary>
        /// The editor that created this entry; UpdateFromWorld stores it and passes it on again at
        /// each refresh.
        /// </summary>
        private OnlineWorldEditorViewModel _editorViewModel;
        private string _server;
        private string _size;
        private string _name;
        private bool _isOnline;

        public int Id
        {
            get { return _id; }
            set
            {
                _id = value; 
                Notify(()=>Id);
            }
        }
        public byte[] Blob
        {
            get { return _blob; }
            set
            {
                _blob = value;
                Notify(()=>Blob);
                // Assigning Blob, WorldServerIdentifier, WorldServerAddress or Name marks the
                // world online. UpdateFromWorld assigns IsOnline last, so the server's Online
                // value wins over these setters.
                IsOnline = true;
            }
        }
        public string Map
        {
            get { return _map; }
            set
            {
                _map = value; 
                Notify(()=>Map);
            }
        }
        public string Server
        {
            get { return _server; }
            set
            {
                _server = value;
                Notify(()=>Server);
            }
        }
        public string WorldServerIdentifier
        {
            get { return _worldServerIdentifier; }
            set
            {
                _worldServerIdentifier = value;
                Notify(()=>WorldServerIdentifier);
                IsOnline = true;
            }
        }
        public string WorldServerAddress
        {
            get { return _worldServerAddress; }
            set
            {
                _worldServerAddress = value; 
                Notify(()=>WorldServerAddress);
                IsOnline = true;
            }
        }
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value; 
                Notify(()=>TimeStamp);
            }
        }
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                Notify(() => IsOnline);
            }
        }

        public UiCommand DeleteCommand { get; set; }
        public UiCommand UploadCommand { get; set; }
        public UiCommand DownloadCommand { get; set; }
        public UiCommand SaveCommand { get; set;  }
        public UiCommand ChangeworldCommand { get;  set;  }

        public OnlineWorldEditorViewModel EditorViewModel
        {
            get { return _editorViewModel; }
            set
            {
                _editorViewModel = value;
                Notify(()=>EditorViewModel);
            }
        }
        public string Size
        {
            get { return _size; }
            set
            {
                _size = value; 
                Notify(()=>Size);
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                Notify(()=>Name);
                IsOnline = true;
            }
        }

        private string _worldServerHostIdentifier;
        public string WorldServerHostIdentifier
        {
            get { return _worldServerHostIdentifier; }
            set
            {
                _worldServerHostIdentifier = value; 
                Notify(()=>WorldServerHostIdentifier);
            }
        }
        private long _pid;
        public long Pid
        {
            get { return _pid; }
            set
            {
                _pid = value;
                Notify(()=>Pid);
            }
        }
        /// <summary>
        /// Bit set of world flags. WorldFlagViewModel entries change it bit by bit, and it reaches
        /// World.WorldFlags only when the save command runs.
        /// </summary>
        private int _flags;
        public int Flags
        {
            get { return _flags; }
            set
            {
                _flags = value;
                Notify(()=>Flags);
            }
        }
        private ObservableCollection<WorldFlagViewModel> _worldFlags;
        public ObservableCollection<WorldFlagViewModel> WorldFlags
        {
            get { return _worldFlags; }
            set { _worldFlags = value;
                Notify(()=>WorldFlags);
            }
        }
        private int _type;
        private WorldType _worldType;
        private ObservableCollection<WorldType> _worldTypes;

        /// <summary>
        /// Editable world type; it is cast to int into World.WorldType on save and rebuilt from
        /// that int on refresh.
        /// </summary>
        public WorldType Type
        {
            get { return _worldType; }
            set { _worldType = value;
                Notify(()=>Type);
            }
        }
        public ObservableCollection<WorldType> WorldTypes
        {
            get { return _worldTypes; }
            set { _worldTypes = value; Notify(()=>WorldTypes);}
        }
        /// <summary>
        /// The World last loaded or sent; every command edits this object in place before sending
        /// it.
        /// </summary>
        public World World { get; set; }
        public OnlineWorldViewModel()
	    {
            // An empty array rather than null, so a fresh entry has a zero-length Blob. This
            // assignment also sets IsOnline through the Blob setter.
            Blob = new byte[0];

            DeleteCommand = new UiCommand();
            DeleteCommand.OnExecution += DeleteCommand_OnExecution;

            UploadCommand = new UiCommand();
            UploadCommand.OnExecution += UploadCommand_OnExecution;

            DownloadCommand = new UiCommand();
            DownloadCommand.OnExecution += DownloadCommand_OnExecution;

            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;

            ChangeworldCommand = new UiCommand();
	        ChangeworldCommand.OnExecution += ChangeworldCommand_OnExecution;

            WorldFlags = new ObservableCollection<WorldFlagViewModel>();
            // Lists every WorldType member so the view can offer all types for selection.
            WorldTypes = new ObservableCollection<WorldType>(Enum.GetValues(typeof (WorldType)).Cast<WorldType>());
	    }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            DoBusyAction(()=>
            {
                EnsureSession(SaveChangesToWorld);
            }, null, "Upload world...");
        }

        private void ChangeworldCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // The command is sent without waiting for it; for Id 12 the text is "/set
            // ctrl_changeworld 12".
            Statics.HostCommunicationManager.SendCommandToNeocronAsync(string.Format("/set ctrl_changeworld {0}", Id));
        }

        /// <summary>
        /// Writes the bytes held in Blob from the last refresh; nothing is fetched from the server
        /// here.
        /// </summary>
        private void DownloadCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            DoBusyAction(() =>
            {
                EnsureSession(x =>
                {
                    SaveWorld();
                });
            }, null, "Download world...");
        }

        private void UploadCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            DoBusyAction(()=>
            {
                EnsureSession(UploadWorld);
            }, null, "Upload world...");
        }

        /// <summary>
        /// A Yes/No box that defaults to No must be answered Yes, and then a file dialog opens on
        /// the UI thread. Only after a file is picked are its bytes read and sent as the world
        /// description, in a second busy action. Cancelling either dialog leaves the World
        /// untouched.
        /// </summary>
        private void UploadWorld(SessionService sessionService)
        {
            if (MessageBox.Show("You are about to upload this world on the server\n ARE YOU REALLY SURE?", "Uploading world",
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            ExecuteInUiThread(()=>
            {
                var dialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Neocron World Blob files (*.ncwdb)|*.ncwdb",
                    FilterIndex = 1,
                    RestoreDirectory = true
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    var blob = File.ReadAllBytes(dialog.FileName);
                    DoBusyAction(()=>
                    {
                        World.WorldDesc = blob;
                        // The server takes a list, so the single World is wrapped in a one-element
                        // list and sent to the server this entry came from.
                        var result = Services.NeocronBackend.GameServerManagement.SetWorlds(Session.CurrentSession.Token, new[] { World }.ToList(), Server);
                        PopupMessage(result.RequestSucceeded ? "World successfully uploaded." : "Error - " + result.ExceptionMessage);
                        ExecuteInUiThread(()=>
                        {
                            // Refreshes from the local World, which already holds the uploaded
                            // bytes, so Blob and Size show them whatever the request result was.
                            UpdateFromWorld(World, EditorViewModel, Server, Name);
                        });
                    }, null, string.Format("Uploading world {0} - {1} ...", Id, Name));
                }
            });
        }

        /// <summary>
        /// Copies the edited Flags and Type into World only after the confirmation. Declining
        /// leaves World as loaded, while the view keeps the edits.
        /// </summary>
        private void SaveChangesToWorld(SessionService sessionService)
        {
            if (MessageBox.Show("You are about to modify this world on the server\n ARE YOU REALLY SURE?", "Uploading world",
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            ExecuteInUiThread(()=>
            {
                DoBusyAction(() =>
                {
                    World.WorldFlags = Flags;
                    World.WorldType = (int)Type;
                    var result = Services.NeocronBackend.GameServerManagement.SetWorlds(Session.CurrentSession.Token, new[] { World }.ToList(), Server);
                    PopupMessage(result.RequestSucceeded ? "World successfully saved." : "Error - " + result.ExceptionMessage);
                    ExecuteInUiThread(() =>
                    {
                        // The refresh rebuilds WorldFlags from the World.WorldFlags just set, so
                        // the toggles match what was sent.
                        UpdateFromWorld(World, EditorViewModel, Server, Name);
                    });
                }, null, string.Format("Saving world {0} - {1} ...", Id, Name));
            });
        }

        /// <summary>
        /// Resetting sends the World with a null description; the refresh then shows Size as "Not
        /// Set" and leaves Blob null.
        /// </summary>
        private void DeleteCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (MessageBox.Show("You are about to reset this world on the server\n ARE YOU REALLY SURE?", "Resetting world",
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            DoBusyAction(()=>
            {
                World.WorldDesc = null;
                var result = Services.NeocronBackend.GameServerManagement.SetWorlds(Session.CurrentSession.Token, new[] { World }.ToList(), Server);
                PopupMessage(result.RequestSucceeded ? "World successfully resetted." : "Error - " + result.ExceptionMessage);

                ExecuteInUiThread(()=>
                {
                    UpdateFromWorld(World, EditorViewModel, Server, Name);
                });
            }, null, string.Format("Resetting world {0} - {1} ...", Id, Name));
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }

        public void SaveWorld()
        {
            // The dialog runs on the UI thread. The suggested name joins Server, Id and Name, so
            // server "Test", Id 5 and name "Plaza" give "Test_5_Plaza.ncwdb".
            ExecuteInUiThread(() =>
            {
                var dialog = new System.Windows.Forms.SaveFileDialog
                {
                    Filter = "Neocron World Blob files (*.ncwdb)|*.ncwdb|All files (*.*)|*.*",
                    FilterIndex = 1,
                    RestoreDirectory = true,
                    FileName = string.Format("{0}_{1}_{2}.ncwdb", Server, Id, Name)
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A world without a description gives a zero-length file.
                    File.WriteAllBytes(dialog.FileName, Blob ?? new byte[0]);
                    PopupMessage("World successfully downloaded.");
                }
            });
        }

        /// <summary>
        /// Properties are filled in an order that matters. The setters for Blob, Name,
        /// WorldServerAddress and WorldServerIdentifier each force IsOnline to true, so IsOnline is
        /// assigned afterwards from Online being "1". Flags must be set before WorldFlags is
        /// rebuilt, because each new flag entry reads its state from Flags.
        /// </summary>
        public void UpdateFromWorld(World world, OnlineWorldEditorViewModel editorViewModel, string sourceServer, string worldName)
        {
            World = world;
            Id = world.Id;
            Blob = world.WorldDesc;
            TimeStamp = world.LastChange;
            Server = sourceServer;
            Name = worldName;
            Map = world.Name;
            // The address and port are joined as "address:port".
            WorldServerAddress = string.Format("{0}:{1}", world.WorldServerAddress, world.WorldServerPort);
            WorldServerIdentifier = world.WorldServerId.ToString();
            WorldServerHostIdentifier = world.WorldServerHostId.ToString();
            EditorViewModel = editorViewModel;
            Flags = world.WorldFlags;
            Pid = world.WorldServerPid;
            Type = (WorldType)world.WorldType;
            IsOnline = world.Online =="1";

            // Size is the description length in KB, rounded to two places: 1536 bytes give "1.5
            // KB", and 1000 bytes give 0.9765625, shown as "0.98 KB". With no description it shows
            // "Not Set".
            Size = (world.WorldDesc == null) ? "Not Set" : string.Format("{0} KB", Math.Round((float)(world.WorldDesc.Length/1024f),2));
            // Clearing first keeps exactly one entry per WorldFlags member across repeated
            // refreshes.
            WorldFlags.Clear();
            foreach (var flag in Enum.GetValues(typeof(WorldFlags)).Cast<WorldFlags>())
            {
                WorldFlags.Add(new WorldFlagViewModel(this, flag));
            }
        }
    }
    /// <summary>
    /// Exposes one WorldFlags member as a named on/off value tied to its parent world's Flags.
    /// </summary>
    public class WorldFlagViewModel : ViewModel<WorldFlagViewModel>
    {
        private readonly OnlineWorldViewModel _onlineWorldViewModel;
        private readonly WorldFlags _flag;
        public string Name
	    {
		    get { return _flag.ToString(); }
	    }

        private bool _isActive;

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value;
                Notify(()=>IsActive);
                UpdateFlags();
            }
        }

        /// <summary>
        /// Sets or clears this flag's bits in the parent's Flags. With Flags 5 and a flag of value
        /// 2, activating gives 5 | 2 = 7. With a flag of value 4, deactivating from 7 gives 7 &amp;
        /// ~4 = 3.
        /// </summary>
        private void UpdateFlags()
        {
            if (IsActive)
                _onlineWorldViewModel.Flags |= (int) _flag;
            else
                _onlineWorldViewModel.Flags &= ~(int)_flag;
        }

        /// <summary>
        /// IsActive is set through its property, so construction also calls UpdateFlags and writes
        /// the state just read back into the parent's Flags.
        /// </summary>
        public WorldFlagViewModel(OnlineWorldViewModel onlineWorldViewModel, WorldFlags flag)
        {
            _onlineWorldViewModel = onlineWorldViewModel;
            _flag = flag;
            IsActive = _onlineWorldViewModel.Flags.HasEnumFlag(flag);
        }
    }
}
