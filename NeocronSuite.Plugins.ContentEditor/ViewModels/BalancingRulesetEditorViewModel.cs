/*
 * Edits an auto-balancing rule set that arrives as XML in a content message. OpenContent first
 * polls the host on a background task for the active virtual file system. Then, on the UI thread,
 * it deserializes the rule set, fills in missing templates and keeps the family list as the
 * unfiltered backing store. Commands add or remove family rule sets, damage slots and damage rules
 * on the selected items. AvailableFamilies offers only pool families without a rule set, and it is
 * rebuilt whenever the family list or the pool entries for that file system change. Searching
 * replaces RuleSet.WeaponFamilyRuleSets with a filtered copy, and saving puts the full list back
 * before serializing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using Neocron.Pegasus.Game.GamePlay;
using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using uneX.Hurricane;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.Xaml;
using PluginEnums = NeocronSuite.Contracts.PluginEnums;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class BalancingRulesetEditorViewModel : ManagedViewModel<BalancingRulesetEditorViewModel>
    {
        private readonly MainViewModel _mainViewModel;
        private IVirtualFileSystem _virtualFileSystem;
        private AutoBalancingRuleSet _ruleSet;
        /// <summary>
        /// Full list of family rule sets, separate from RuleSet.WeaponFamilyRuleSets, which holds a
        /// filtered copy while a search term is set; it stays null until OpenContent has finished,
        /// and several handlers return early on that null.
        /// </summary>
        private ObservableCollection<WeaponFamilyRuleSet> _familyRuleSets;
        private string _searchTerm;

        public AutoBalancingRuleSet RuleSet
        {
            get { return _ruleSet; }
            set
            {
                _ruleSet = value;
                Notify(nameof(RuleSet));
            }
        }




        #region Commands

        public UiCommand SearchCommand { get; set; }
        public UiCommand SaveCommand { get; set; }
        public GenericUiCommand<DamageSlot> RemoveSlotCommand { get; set; }
        public GenericUiCommand<WeaponFamily> AddCommand { get; set; }

        public GenericUiCommand<WeaponFamilyRuleSet> DeleteCommand { get; set; }

        public UiCommand AddSlotCommand { get; set; }
        public UiCommand AddInstantDamageCommand { get; set; }
        public UiCommand AddOverTimeDamageCommand { get; set; }
        public GenericUiCommand<DamageRuleSet> RemoveDamageRuleSetCommand { get; set; }

        #endregion


        //collectiuons and viewmodel properties


        private ObservableCollection<WeaponFamily> _availableFamilies;
        private readonly IDefinitionPoolService _poolService;

        public ObservableCollection<WeaponFamily> AvailableFamilies
        {
            get { return _availableFamilies; }
            set { _availableFamilies = value; Notify(nameof(AvailableFamilies));}
        }


        /// <summary>
        /// The message the rule set was opened from; Save writes the new XML bytes into its Content
        /// and sends the same message back, and does nothing while it is still null.
        /// </summary>
        private HandleContentMessage _contentMessage;

        private WeaponFamilyRuleSet _selectedFamilyRuleSet;
        private DamageSlot _selectedDamageSlot;

        public WeaponFamilyRuleSet SelectedFamilyRuleSet
        {
            get { return _selectedFamilyRuleSet; }
            set { _selectedFamilyRuleSet = value; Notify(nameof(SelectedFamilyRuleSet));}
        }

        public DamageSlot SelectedDamageSlot
        {
            get { return _selectedDamageSlot; }
            set
            {
                _selectedDamageSlot = value; 
                Notify(nameof(SelectedDamageSlot));
            }
        }

        public BalancingRulesetEditorViewModel(MainViewModel mainViewModel)
        {
            // The pool service's change event drives RefreshAvailableWeaponLists, so families
            // added or changed in the pool show up without reopening the ruleset.
            _poolService = IoC.Get<IDefinitionPoolService>(false);
            _poolService.OnEntriesHaveChanged += _poolService_OnEntriesHaveChanged;


            _mainViewModel = mainViewModel;
            // The choices offered for a damage rule's target and effect.
            DamageTargets = DamageEnumStatics.DamageTargets;
            TempEffects = DamageEnumStatics.TempEffects;
            SearchCommand = new UiCommand();
            SearchCommand.OnExecution += SearchCommand_OnExecution;

            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;


            RemoveSlotCommand = new GenericUiCommand<DamageSlot>();
            RemoveSlotCommand.OnExecution += RemoveSlotCommand_OnExecution;

            AddSlotCommand = new UiCommand();
            AddSlotCommand.OnExecution += AddSlotCommand_OnExecution;

            AddInstantDamageCommand = new UiCommand();
            AddInstantDamageCommand.OnExecution += AddInstantDamageCommand_OnExecution;

            AddOverTimeDamageCommand = new UiCommand();
            AddOverTimeDamageCommand.OnExecution += AddOverTimeDamageCommand_OnExecution;

            RemoveDamageRuleSetCommand = new GenericUiCommand<DamageRuleSet>();
            RemoveDamageRuleSetCommand.OnExecution += RemoveDamageRuleSetCommand_OnExecution;

            AddCommand = new GenericUiCommand<WeaponFamily>();
            AddCommand.OnExecution += AddCommand_OnExecution;

            DeleteCommand = new GenericUiCommand<WeaponFamilyRuleSet>();
            DeleteCommand.OnExecution += DeleteCommand_OnExecution;
        }


        /// <summary>
        /// Detaches the handler that the constructor attached to the pool service.
        /// </summary>
        ~BalancingRulesetEditorViewModel()
        {
            _poolService.OnEntriesHaveChanged -= _poolService_OnEntriesHaveChanged;
        }


        /// <summary>
        /// Events that arrive before the file system is known, events for other file systems, and
        /// any other action kind do not trigger a rebuild.
        /// </summary>
        private void _poolService_OnEntriesHaveChanged(object sender, DefinitionPoolServiceEntryEventArgs e)
        {
            if (_virtualFileSystem == null) return;
            if(e.FileSystem != _virtualFileSystem) return;

            if(e.Action == DefinitionPoolEntryAction.Replaced || e.Action == DefinitionPoolEntryAction.Added|| e.Action == DefinitionPoolEntryAction.Updated)
                RefreshAvailableWeaponLists();
        }


        /// <summary>
        /// The new entry goes into the backing list, which is also the displayed list only while no
        /// search term is set; the refresh then removes the chosen family from AvailableFamilies so
        /// it cannot be added twice.
        /// </summary>
        private void AddCommand_OnExecution(object sender, UiCommandEventArgs<WeaponFamily> e)
        {
            if (e.Parameter == null) return;
            _familyRuleSets.Add(new WeaponFamilyRuleSet() { FamilyName = e.Parameter.Name, TargetFamilyIdentifier = e.Parameter.Identifier });
            RefreshAvailableWeaponLists();
        }

        /// <summary>
        /// Removes the entry from both lists because they are different collections during a
        /// search; without a search they are the same instance and the second Remove just returns
        /// false. The refresh offers the family again.
        /// </summary>
        private void DeleteCommand_OnExecution(object sender, UiCommandEventArgs<WeaponFamilyRuleSet> e)
        {
            if (RuleSet == null || RuleSet.WeaponFamilyRuleSets == null || _familyRuleSets == null) return;

            var result = MessageBox.Show("Do you really want to remove family ruleset '" + e.Parameter.FamilyName + "' ?", "Remove family ruleset", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result != MessageBoxResult.Yes) return;

            _familyRuleSets.Remove(e.Parameter);
            RuleSet.WeaponFamilyRuleSets.Remove(e.Parameter);
            RefreshAvailableWeaponLists();
        }

        private void RemoveDamageRuleSetCommand_OnExecution(object sender, UiCommandEventArgs<DamageRuleSet> e)
        {
            SelectedDamageSlot?.DamageRuleSets.Remove(e.Parameter);
        }

        /// <summary>
        /// Over-time and instant rules go into the same DamageRuleSets collection of the selected
        /// slot; with no slot selected these handlers do nothing.
        /// </summary>
        private void AddOverTimeDamageCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            SelectedDamageSlot?.DamageRuleSets.Add(new DoTDamageRuleSet());
        }

        private void AddInstantDamageCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            SelectedDamageSlot?.DamageRuleSets.Add(new DamageRuleSet());
        }


        private void AddSlotCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (SelectedFamilyRuleSet == null) return;

            // Picks the smallest positive id not yet used in the selected family: with slot ids 1,
            // 2 and 4 it yields 3, and with no slots it yields 1.
            var nextFreeSlot = Enumerable
                    .Range(1, int.MaxValue)
                    .Except(SelectedFamilyRuleSet.DamageSlotSets.Select(x => x.SlotId))
                    .First();

            SelectedFamilyRuleSet.DamageSlotSets.Add(new DamageSlot()
            {
                SlotId = nextFreeSlot,
                DamageRuleSets = new ObservableCollection<DamageRuleSet>(),
            });
        }


        private void RemoveSlotCommand_OnExecution(object sender, UiCommandEventArgs<DamageSlot> e)
        {
            // The slot is matched by reference across the displayed families, which may be a
            // filtered subset, and is removed from each family that holds it.
            var matchingFamilies = RuleSet.WeaponFamilyRuleSets.Where(x => x.DamageSlotSets.Any(s => s == e.Parameter));
            if (!matchingFamilies.Any()) return;

            foreach (var weaponFamilyRuleSet in matchingFamilies)
            {
                weaponFamilyRuleSet.DamageSlotSets.Remove(e.Parameter);
            }
        }


        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (_contentMessage == null || _familyRuleSets == null) return;
            // Restoring the full list before serializing keeps a filtered view from dropping
            // families out of the saved XML.
            RuleSet.WeaponFamilyRuleSets = _familyRuleSets;
            var bytes = RuleSet.SerializeToXml();
            DoBusyAction(() =>
            {
                _contentMessage.Content = bytes;
                HostCommunicationManager.SaveContent(_contentMessage, _mainViewModel.GetPlugin());
            }, null, "Saving ruleset...");

            // Reapplies the current search term, because the assignment above replaced any
            // filtered view with the full list.
            DoSearch();
        }

        private void SearchCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            DoSearch();
        }

        /// <summary>
        /// Before the rule set has loaded there is nothing to filter. With an empty or whitespace
        /// term, the full list is shown. Otherwise filtering runs on a pool thread and only the
        /// assignment goes back to the UI thread.
        /// </summary>
        private void DoSearch()
        {
            if (_familyRuleSets == null) return;

            if (string.IsNullOrWhiteSpace(SearchTerm))
            {
                // Assigns the backing list itself, not a copy, so edits made while unfiltered go
                // straight into it.
                RuleSet.WeaponFamilyRuleSets = _familyRuleSets;
                return;
            }



            // The worker filters by the term of this call. Overlapping searches can finish out of
            // order, so a result is shown only while its term is still the current one.
            var searchTerm = SearchTerm;
            ThreadPool.QueueUserWorkItem(_ =>
            {

                // Both sides are lowercased, so "Rifle" matches the term "rif"; the matches are
                // sorted by family name, while the unfiltered list keeps its loaded order.
                var matching = new ObservableCollection<WeaponFamilyRuleSet>(
                    _familyRuleSets.AsParallel().Where(x => x.FamilyName.ToLower().Contains(searchTerm.ToLower())).OrderBy(x => x.FamilyName));

                ExecuteInUiThread(() =>
                {
                    if (searchTerm == SearchTerm)
                        RuleSet.WeaponFamilyRuleSets = matching;
                }, DispatcherPriority.Background);

            });
        }

        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                _searchTerm = value;
                Notify(nameof(SearchTerm));
                // Every change of the term reruns the search, so the filter follows typing.
                DoSearch();
            }
        }



        /// <summary>
        /// The constructor assigns the shared static collection from DamageEnumStatics, so every
        /// editor instance binds to the same list.
        /// </summary>
        private ObservableCollection<DamageTarget> _damageTargets;
        public ObservableCollection<DamageTarget> DamageTargets
        {
            get { return _damageTargets; }
            set
            {
                _damageTargets = value;
                Notify(nameof(DamageTargets));
            }
        }







        private ObservableCollection<PlayerTempEffectIdentifiers> _tempEffects;
        public ObservableCollection<PlayerTempEffectIdentifiers> TempEffects
        {
            get { return _tempEffects; }
            set
            {
                _tempEffects = value;
                Notify(nameof(TempEffects));
            }
        }



        public void OpenContent(HandleContentMessage pluginMessage)
        {
            // A null message or null content leaves the editor unchanged, including the stored
            // message.
            if (pluginMessage?.Content == null)
                return;
            _contentMessage = pluginMessage;
          
            var task = new Task(() =>
            {
                PopupMessage("Loading ruleset...");
                var vfsMessage = new GetActiveVfsMessage();
                // Sends the same request once per second until the host moves the message's state
                // away from None, then takes the file system from it.
                while (vfsMessage.State == PluginEnums.PluginMessageTypeState.None)
                {
                    _mainViewModel.RequestAction(vfsMessage);
                    Thread.Sleep(1000);
                }
                _virtualFileSystem = vfsMessage.VirtualFileSystem;
            });
            // Runs once polling is over; the UI work is queued at Background priority, and only
            // after it runs does _familyRuleSets become non-null.
            task.ContinueWith((_) =>
            {
                ExecuteInUiThread(() =>
                {
                    RuleSet = pluginMessage.Content.DeSerializeFromXml<AutoBalancingRuleSet>();
                    // patch empty entries (which dont have specified items)
                    foreach (var weaponFamilyRuleSet in RuleSet.WeaponFamilyRuleSets)
                    {
                        // After this loop every family has a WeaponTemplate and every slot a
                        // CustomShotTemplate.
                        if (weaponFamilyRuleSet.WeaponTemplate == null)
                            weaponFamilyRuleSet.WeaponTemplate = new Weapon();

                        foreach (var damageSlot in weaponFamilyRuleSet.DamageSlotSets)
                        {
                            if (damageSlot.CustomShotTemplate == null)
                                damageSlot.CustomShotTemplate = new Shot();
                        }
                    }





                    // backing store for filtering at searching
                    _familyRuleSets = RuleSet.WeaponFamilyRuleSets;







                    RefreshAvailableWeaponLists();
                }, DispatcherPriority.Background);
                // The task is disposed from its own continuation, after the UI work has been
                // queued but possibly before that work has run.
                task.Dispose();
            });
            task.Start();


        }

   


        private void RefreshAvailableWeaponLists()
        {
            var families = _poolService.GetEntries<WeaponFamily>(_virtualFileSystem);

            // Before loading there is no family list to compare against, so AvailableFamilies
            // keeps its previous value.
            if (_familyRuleSets == null || families == null)
                return;

            var existingFamiliyIds = _familyRuleSets.Select(x => x.TargetFamilyIdentifier).ToList();



            // Keeps the pool families whose identifier no family rule set targets. Except also
            // collapses duplicate ids, and the join then returns every family that has a remaining
            // id. Example: pool ids 1, 2, 3 with a rule set for 2 give families 1 and 3.
            var availableFamilies = families.Select(x => x.Identifier).ToList().Except(existingFamiliyIds).ToList().SelectMany(availableFamilyId => families, (availableFamilyId, family) => new
            {
                availableFamilyId,
                family
                }).Where( d => d.family.Identifier == d.availableFamilyId ).Select(d => d.family).ToList();


            // A new collection is assigned rather than edited in place, and the setter raises the
            // change notification for bindings.
            AvailableFamilies= new ObservableCollection<WeaponFamily>(availableFamilies);
        }

        /// <summary>
        /// These base-class hooks do nothing in this editor.
        /// </summary>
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
