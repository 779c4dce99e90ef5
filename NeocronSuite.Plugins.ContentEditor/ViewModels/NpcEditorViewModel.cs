/*
 * Shows a searchable list of NPCs built from NPC, character and model setting definitions read
 * through host IO messages. Loading runs inside a busy action. Rows are made by pairing each NPC
 * with every character whose identifier equals the absolute value of the NPC's model id, then
 * added to Npcs on the UI thread with progress and status updates. Once every row is in, a copy
 * kept aside lets each search rebuild Npcs from the full set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.Maps;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class NpcEditorViewModel : ManagedViewModel<NpcEditorViewModel>
    {
        private ObservableCollection<NpcViewModel> _npcs;
        /// <summary>
        /// Full loaded set; Npcs holds the current search result and is rebuilt from this copy.
        /// Empty until loading has added every row.
        /// </summary>
        private ObservableCollection<NpcViewModel> _loadedNpcs = new ObservableCollection<NpcViewModel>();
        private NpcViewModel _selectedNpc;
        private string _searchTerm;

        public UiCommand SearchCommand { get; set; }
        public UiCommand SaveCommand { get; set; }
        public UiCommand AddCommand { get; set; }

        public NpcViewModel SelectedNpc
        {
            get
            {
                return _selectedNpc;
            }

            set
            {
                _selectedNpc = value;
                Notify(nameof(SelectedNpc));
            }
        }

        public ObservableCollection<NpcViewModel> Npcs
        {
            get
            {
                return _npcs;
            }
            set
            {
                _npcs = value;
                Notify(nameof(Npcs));
            }
        }

        public string SearchTerm
        {
            get
            {
                return this._searchTerm;
            }
            set
            {
                this._searchTerm = value;
                Notify(nameof(SearchTerm));
            }
        }

        /// <summary>
        /// Npcs has to exist before LoadNpcs, because the rows are added to this collection later.
        /// </summary>
        public NpcEditorViewModel()
        {
            Npcs = new ObservableCollection<NpcViewModel>();
            SearchCommand = new UiCommand();
            SearchCommand.OnExecution += SearchCommand_OnExecution;

            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;

            AddCommand = new UiCommand();
            AddCommand.OnExecution += AddCommand_OnExecution;

            LoadNpcs();
        }

        /// <summary>
        /// The lists start empty, so if any read fails the completion step sees empty lists and
        /// adds nothing.
        /// </summary>
        private void LoadNpcs()
        {
            var npcDefinitions = new List<Npc>();
            var characterDefinitions = new List<Character>();
            var modelSettings = new List<ModelSetting>();
            DoBusyAction(() =>
            {
                var loadNpc = new FileIoMessage
                {
                    Type = PluginMessageType.IO,
                    FileName = new NpcMap().FileName,
                    Action = IoActionType.Read
                };

                var loadCharacter = new FileIoMessage
                {
                    Type = PluginMessageType.IO,
                    FileName = new CharacterMap().FileName,
                    Action = IoActionType.Read
                };

                var loadModelSettings = new FileIoMessage
                {
                    Type = PluginMessageType.IO,
                    FileName = new ModelSettingMap().FileName
                };

                // Each request runs in turn, and its State and Data are read back from the same
                // message object afterwards.
                RequestAction(loadNpc);
                RequestAction(loadCharacter);
                RequestAction(loadModelSettings);

                // All three reads have to succeed; if any fails, none of the files is parsed.
                if (loadNpc.State == PluginMessageTypeState.Processed &&
                    loadCharacter.State == PluginMessageTypeState.Processed &&
                    loadModelSettings.State == PluginMessageTypeState.Processed)
                {

                    var npcDatabase = new DefinitionDatabase<NpcMap, Npc>();
                    var characterDatabase = new DefinitionDatabase<CharacterMap, Character>();
                    var modelSettingDatabase = new DefinitionDatabase<ModelSettingMap, ModelSetting>();

                    npcDefinitions = npcDatabase.Get(loadNpc.Data).ToList();
                    characterDefinitions = characterDatabase.Get(loadCharacter.Data).ToList();
                    modelSettings = modelSettingDatabase.Get(loadModelSettings.Data).ToList();
                }
            }, () =>
            {
                // Model settings may be empty; the rows then get a null actor file name.
                if (npcDefinitions != null && npcDefinitions.Count > 0
                    && characterDefinitions != null && characterDefinitions.Count > 0)
                {
                    ConvertToViewModel(Npcs, npcDefinitions, characterDefinitions, modelSettings);
                }

            }, "Loading NPC data...", false);
        }

        /// <summary>
        /// Every NPC is tested against every character and kept where |ModelId| equals the
        /// character identifier, so ModelId -12 and 12 both match character 12. An NPC with no
        /// match gets no row, and one matching two characters gets two.
        /// </summary>
        private void ConvertToViewModel(ICollection<NpcViewModel> npcs, IEnumerable<Npc> npcDefinitions, IEnumerable<Character> characterDefitions, List<ModelSetting> modelSettings)
        {
            var viewModels = new List<NpcViewModel>(

                (from d in npcDefinitions.SelectMany(npc => from character in characterDefitions.AsParallel() select new { npc, character }).Where(d => System.Math.Abs(d.npc.ModelId) == d.character.Identifier) select new NpcViewModel
                {
                    Identifier = d.npc.Identifier,
                    Name = d.character.Name,
                    Rank = d.npc.Skill,
                    Health = d.npc.Health,
                    IsActive = d.npc.IsActive,
                    ActorFileName = GetActorFileName(modelSettings, d.character.Model),
                    AiScript = d.npc.AiScript,
                    DialogScript = d.npc.DialogScript,
                    DamageMod = d.npc.DamageMod,
                    FactionId = d.npc.FactionId
                }));

            ExecuteInUiThread(() =>
            {
                for (int index = 0; index < viewModels.Count; index++)
                {
                    var vm = viewModels[index];

                    npcs.Add(vm);
                    // For 120 rows the bar ends at Value 120 of Max 120 and the status at "120 /
                    // 120 - Npc '<name>' loaded." ({0} is the name, {1} the position, {2} the
                    // total).
                    HostCommunicationManager.UpdateProgressBar(new ProgressBarSettings
                    {
                        Max = viewModels.Count,
                        Value = index + 1,
                        ShowProgressBar = true
                    });

                    HostCommunicationManager.SetStatus(string.Format("{1} / {2} - Npc '{0}' loaded.", vm.Name, index + 1, viewModels.Count));
                }
                // The full set for searching, taken once every row is in.
                _loadedNpcs = new ObservableCollection<NpcViewModel>(viewModels);
            }, DispatcherPriority.Background);

            HostCommunicationManager.SetStatus("NPCs loaded.");
        }

        /// <summary>
        /// Takes the first setting with this identifier in the "PLAYER" section (a case-sensitive
        /// match); no setting or a blank file gives null. One leading dot is dropped, so ".\x.mdl"
        /// becomes "\x.mdl".
        /// </summary>
        private string GetActorFileName(IEnumerable<ModelSetting> modelSettings, int modelId)
        {
            var fileName = modelSettings.Where(setting => setting.Identifier == modelId && setting.Section == "PLAYER")
                .Select(setting => setting.File)
                .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }

            if (fileName.StartsWith("."))
            {
                fileName = fileName.Substring(1, fileName.Length - 1);
            }

            return fileName;
        }

        private void AddCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {

        }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {

        }

        /// <summary>
        /// A blank term restores the whole loaded set; before loading finishes, that set is empty.
        /// </summary>
        private void SearchCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (string.IsNullOrWhiteSpace(SearchTerm))
            {
                Npcs.Clear();
                foreach (NpcViewModel npc in _loadedNpcs)
                {
                    Npcs.Add(npc);
                }
            }
            else
            {
                // Names match as case-insensitive substrings and identifiers only as an exact
                // string: "12" matches identifier 12 and any name containing "12", while " 12"
                // matches no identifier. The PLINQ result is unordered, so rows can come back in a
                // different order than they were loaded.
                var searchResult = _loadedNpcs.AsParallel().Where(npc =>npc.Name.ToLower().Contains(SearchTerm.ToLower()) || npc.Identifier.ToString() == SearchTerm).ToList();
                Npcs.Clear();
                foreach (NpcViewModel viewModel in searchResult)
                {
                    Npcs.Add(viewModel);
                }
            }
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
    }
}
