using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Microsoft.Win32;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using Neocron.Pegasus.IO.VirtualFileSystem;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using OfficeOpenXml;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// Behind the weapon editor: the weapons of the active file system's definition pool with
    /// their ammo and damages, a search over them, saving and their export to Excel.
    /// </summary>
    public class WeaponEditorViewModel : ManagedViewModel<WeaponEditorViewModel>
    {
        /// <summary>
        /// Resolved once, when the view model is built; every later call uses this instance.
        /// </summary>
        private readonly IDefinitionPoolService _poolService = IoC.Get<IDefinitionPoolService>();
        private IVirtualFileSystem _fileSystem;
        /// <summary>
        /// All weapons read from the pool; Weapons holds only the ones the search keeps.
        /// </summary>
        private List<WeaponViewModel> _loadedWeapons = new List<WeaponViewModel>();
        private ObservableCollection<WeaponViewModel> _weapons;
        private WeaponViewModel _selectedWeapon;
        private string _searchTerm;

        public WeaponEditorViewModel()
        {
            Weapons = new ObservableCollection<WeaponViewModel>();
            DamageDefinitions = new ObservableCollection<Damage>();
            AvailableDamages = new ObservableCollection<DamageSetupViewModel>();
            ExportCommand = new UiCommand();
            ExportCommand.OnExecution += ExportCommand_OnExecution;
            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;
            LoadWeapons();
        }

        public ObservableCollection<WeaponViewModel> Weapons
        {
            get { return _weapons; }
            set
            {
                _weapons = value;
                Notify("Weapons");
            }
        }

        public WeaponViewModel SelectedWeapon
        {
            get { return _selectedWeapon; }
            set
            {
                _selectedWeapon = value;
                Notify("SelectedWeapon");
            }
        }

        /// <summary>
        /// Filters the list as it is typed: a name part (any case) or the exact identifier.
        /// </summary>
        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                _searchTerm = value;
                Notify("SearchTerm");
                // Each change rebuilds Weapons at once, so every keystroke runs a new search.
                Search();
            }
        }

        /// <summary>
        /// The pool's damages; a damage added here is added to the pool too.
        /// </summary>
        public ObservableCollection<Damage> DamageDefinitions { get; private set; }

        /// <summary>
        /// One entry per damage definition, shared by every ammo as its choice of damage.
        /// </summary>
        public ObservableCollection<DamageSetupViewModel> AvailableDamages { get; private set; }

        public UiCommand ExportCommand { get; }

        public UiCommand SaveCommand { get; }

        private void LoadWeapons()
        {
            DoBusyAction(() =>
            {
                var vfsMessage = new GetActiveVfsMessage();
                RequestAction(vfsMessage);
                _fileSystem = vfsMessage.VirtualFileSystem;
                var weapons = _poolService.GetEntries<Weapon>(_fileSystem);
                // Only missing weapons stop the load; missing ammo, items or damages count as
                // empty lists.
                if (weapons == null)
                {
                    PopupMessage("No weapons found, is a file system open?");
                    return;
                }
                var ammos = _poolService.GetEntries<Ammo>(_fileSystem)?.ToList() ?? new List<Ammo>();
                var items = _poolService.GetEntries<Item>(_fileSystem)?.ToList() ?? new List<Item>();
                var damages = _poolService.GetEntries<Damage>(_fileSystem)?.ToList() ?? new List<Damage>();
                ExecuteInUiThread(() =>
                {
                    // The handler is attached after the collection is filled from the pool, so the
                    // loaded damages are not added to the pool again.
                    DamageDefinitions = new ObservableCollection<Damage>(damages);
                    DamageDefinitions.CollectionChanged += DamageDefinitions_CollectionChanged;
                    // Must be built before the weapons, since CreateWeaponViewModel looks damages
                    // up in AvailableDamages.
                    AvailableDamages = new ObservableCollection<DamageSetupViewModel>(damages.Select(CreateDamageViewModel));
                    _loadedWeapons = weapons.Select(weapon => CreateWeaponViewModel(weapon, ammos, items)).ToList();
                    Search();
                }, DispatcherPriority.Background);
            }, null, "Loading weapons...");
        }

        private void DamageDefinitions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions reach the pool; a removed or replaced damage stays in it.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;
            // One change can add several damages; each goes to the pool and gets its own entry.
            foreach (Damage damage in e.NewItems)
            {
                _poolService.AddEntry(damage, _fileSystem);
                AvailableDamages.Add(CreateDamageViewModel(damage));
            }
        }

        private static DamageSetupViewModel CreateDamageViewModel(Damage damage)
        {
            var damageViewModel = new DamageSetupViewModel();
            damageViewModel.UpdateFromDto(damage);
            return damageViewModel;
        }

        /// <summary>
        /// Builds the ammo of the weapon's four slots; a negative slot is direct damage with that
        /// damage identifier and has no ammo definition of its own.
        /// </summary>
        private WeaponViewModel CreateWeaponViewModel(Weapon weapon, List<Ammo> ammos, List<Item> items)
        {
            var ammoList = new ObservableCollection<AmmoViewModel2>();
            // A slot of 0 is empty and gives no ammo.
            foreach (var ammoId in new[] { weapon.Ammo1, weapon.Ammo2, weapon.Ammo3, weapon.Ammo4 }.Where(id => id != 0))
            {
                // A negative slot becomes an ammo for the damage of the same number: slot -12 uses
                // damage 12.
                var ammo = ammoId < 0
                    ? new Ammo { Identifier = ammoId, DamageId = -ammoId, IsActive = true }
                    : ammos.FirstOrDefault(x => x.Identifier == ammoId);
                // A positive slot with no ammo definition is skipped without notice.
                if (ammo == null)
                    continue;
                var ammoViewModel = new AmmoViewModel2 { EditorViewModel = this, AvailableDamages = AvailableDamages };
                ammoViewModel.UpdateFromDto(ammo);
                // The "ammoId > 0" test keeps direct damage from matching an item through its
                // ItemId of 0.
                ammoViewModel.Item = items.FirstOrDefault(x => x.Identifier == ammo.ItemId && ammoId > 0);
                // Without an item the name falls back to the slot, e.g. "Ammo -12".
                ammoViewModel.Name = ammoViewModel.Item?.Name ?? "Ammo " + ammoId;
                // Written back unchanged so that Check names direct damage.
                ammoViewModel.Identifier = ammoId;
                // Null when no damage has that identifier.
                ammoViewModel.Damage = AvailableDamages.FirstOrDefault(x => x.DamageDefinition.Identifier == ammo.DamageId);
                ammoList.Add(ammoViewModel);
            }
            // The weapon's item may be null; the first ammo is preselected, or none when the
            // weapon has no ammo.
            return new WeaponViewModel(weapon, items.FirstOrDefault(x => x.Identifier == weapon.ItemId), new AmmoListViewModel
            {
                AvailableAmmo = ammoList,
                Ammo = ammoList.FirstOrDefault(),
                ShotTypes = new ObservableCollection<string>(Enum.GetNames(typeof(WeaponTypeClass)))
            });
        }

        private void Search()
        {
            // Name parts match in lower case, the identifier only as a whole string: "12" finds
            // "MK12" and weapon 12, but not weapon 120.
            var result = string.IsNullOrWhiteSpace(SearchTerm)
                ? _loadedWeapons
                : _loadedWeapons.Where(x => (x.Name ?? string.Empty).ToLower().Contains(SearchTerm.ToLower()) || x.Identifier.ToString() == SearchTerm).ToList();
            // A new collection each time, so the view gets one replacement notification instead of
            // one per item.
            Weapons = new ObservableCollection<WeaponViewModel>(result);
        }

        /// <summary>
        /// Writes one row per loaded weapon (search or not) into an Excel file that the user picks.
        /// </summary>
        private void ExportCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            var saveFileDialog = new SaveFileDialog { FileName = "Weapons.xlsx", Filter = "Excel Files (*.xlsx)|*.xlsx" };
            if (saveFileDialog.ShowDialog() != true)
                return;
            // Rows are taken from all loaded weapons, so the search has no effect on the export.
            var rows = _loadedWeapons.Select(x => x.GetExportInformation()).ToList();
            DoBusyAction(() =>
            {
                using (var package = new ExcelPackage())
                {
                    package.Workbook.Worksheets.Add("Weapons").Cells["A1"].LoadFromCollection(rows, true);
                    // An existing file at that path is overwritten.
                    File.WriteAllBytes(saveFileDialog.FileName, package.GetAsByteArray());
                }
                PopupMessage($"{rows.Count} weapons exported.");
            }, null, "Exporting weapons...");
        }

        /// <summary>
        /// Ammo and damage edits are made on the pool's definitions; this writes them (and the
        /// weapons) back into the file system.
        /// </summary>
        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Without a file system, Save does nothing and tells the user nothing.
            if (_fileSystem == null)
                return;
            DoBusyAction(() =>
            {
                // All three types are written on every save, changed or not.
                _poolService.Persist(typeof(Weapon), _fileSystem);
                _poolService.Persist(typeof(Ammo), _fileSystem);
                _poolService.Persist(typeof(Damage), _fileSystem);
                PopupMessage("Weapons saved.");
            }, null, "Saving weapons...");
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
