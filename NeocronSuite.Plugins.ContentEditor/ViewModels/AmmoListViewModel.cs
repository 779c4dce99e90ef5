/*
 * Backs an ammo editor. AmmoListViewModel holds the selected ammo, the list to pick from and the
 * shot type names, and its spawn command builds a three-line script that creates the selected
 * ammo's item. AmmoViewModel2 wraps one Ammo definition and writes most edits straight into it, so
 * Identifier, IsActive and SelectedShotType need Definition set first. Choosing a
 * DamageSetupViewModel copies that damage's identifier into the definition. CreateDamageCommand
 * adds a damage with a free identifier to the WeaponEditorViewModel and selects it through that
 * same path.
 */
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class AmmoListViewModel : ViewModel<AmmoListViewModel>
    {
        public GenericUiCommand<AmmoListViewModel> AmmoSpawnCommand { get; set; }

        public AmmoListViewModel()
        {
            AmmoSpawnCommand = new GenericUiCommand<AmmoListViewModel>();
            AmmoSpawnCommand.OnExecution += AmmoSpawnCommand_OnExecution;
        }


        public AmmoViewModel2 Ammo
        {
            get { return _ammo; }
            set
            {
                _ammo = value; ;
                Notify("Ammo");
                // SelectedShotType is read from the new ammo's definition, so it is raised here as
                // well.
                Notify("SelectedShotType");
            }
        }
        public ObservableCollection<AmmoViewModel2> AvailableAmmo
        {
            get { return _availableAmmo; }
            set
            {
                _availableAmmo = value;
                Notify("AvailableAmmo");
            }
        }

        private AmmoViewModel2 _ammo;
        private ObservableCollection<AmmoViewModel2> _availableAmmo;
        private ObservableCollection<string> _shotTypes;

        /// <summary>
        /// Ammo must be set before this runs; only a missing Item ends it early. With
        /// Item.Identifier 1234 the script holds the slot-count line (5), the quality line (255)
        /// and "/set gm_createitem 1234", each ending in Environment.NewLine, and is passed to
        /// CreateScript under the name "weapon".
        /// </summary>
        private void AmmoSpawnCommand_OnExecution(object sender, UiCommandEventArgs<AmmoListViewModel> e)
        {
            if (Ammo.Item == null)
                return;
            var scriptName = "weapon";
            var script = "/set gm_createitemnumslots 5" + Environment.NewLine;
            script += "/set gm_createitemquality 255" + Environment.NewLine;
            script += string.Format(
                "/set gm_createitem {0}{1}"
                , Ammo.Item.Identifier
                , Environment.NewLine
                );
            StaticContentResources.CreateScript(scriptName, script);

        }

        /// <summary>
        /// Converts between the int ShotType on the definition and a WeaponTypeClass name; a value
        /// that matches no member reads back as its digits. The setter calls no Notify.
        /// </summary>
        public string SelectedShotType
        {
            get
            {
                return ((WeaponTypeClass)Ammo.Definition.ShotType).ToString();
            }
            set
            {
                Ammo.Definition.ShotType = GetShotType(value);
            }
        }

        /// <summary>
        /// Blank or null input maps to 0. Any other text goes through Enum.Parse, which also
        /// accepts digits and throws ArgumentException on an unknown name.
        /// </summary>
        private int GetShotType(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0;
            return (int) Enum.Parse(typeof(WeaponTypeClass), value);
        }

        public ObservableCollection<string> ShotTypes
        {
            get { return _shotTypes; }
            set
            {
                _shotTypes = value;
                Notify("ShotTypes");
            }
        }
    }
    public class AmmoViewModel2 : ViewModel<AmmoViewModel2>
    {
        public UiCommand CreateDamageCommand { get; set; }
        public UiCommand SearchCommand { get; set; }
        /// <summary>
        /// Copies the chosen damage's Identifier into Definition.DamageId only when both the damage
        /// definition and Definition exist. Assigning null changes the selection but leaves
        /// DamageId as it was.
        /// </summary>
        public DamageSetupViewModel Damage
        {
            get { return _damage; }
            set
            {
                _damage = value;
                if (value?.DamageDefinition != null && Definition != null)
                    Definition.DamageId = value.DamageDefinition.Identifier;
                Notify("Damage");
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<DamageSetupViewModel> AvailableDamages
        {
            get { return _availableDamages; }
            set
            {
                _availableDamages = value;
                Notify("AvailableDamages");
            }
        }
        /// <summary>
        /// Reads and writes Definition.Identifier, so Definition must be set; the setter then runs
        /// Check again.
        /// </summary>
        public int Identifier
        {
            get { return Definition.Identifier; }
            set
            {
                Definition.Identifier = value;
                Notify("Identifier");
                Check();
            }
        }

        /// <summary>
        /// A negative identifier marks direct damage and renames the ammo: -12 gives "DIRECT DAMAGE
        /// (12)". Zero or more only clears the flag and keeps Name. Math.Abs throws
        /// OverflowException for int.MinValue. Check runs only from the Identifier setter, so
        /// assigning Definition leaves IsDirectDamage and Name unchanged.
        /// </summary>
        private void Check()
        {
            if (Identifier < 0)
            {
                IsDirectDamage = true;
                Name = string.Format("DIRECT DAMAGE ({0})", Math.Abs(Identifier));
                return;
            }
            IsDirectDamage = false;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                Notify("Name");
            }
        }

        public AmmoViewModel2()
        {
            AvailableDamages=new ObservableCollection<DamageSetupViewModel>();
            SearchCommand = new UiCommand();
            SearchCommand.OnExecution += SearchCommand_OnExecution;
            CreateDamageCommand = new UiCommand();
            CreateDamageCommand.OnExecution += CreateDamageCommand_OnExecution;
        }

        private void CreateDamageCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (EditorViewModel == null)
                return;
            var newDamage = new Damage();
            var existingDmgIds = EditorViewModel.DamageDefinitions.Select(entry => entry.Identifier).ToList();
            // Find the lowest number starting at 1
            newDamage.Identifier = Enumerable.Range(1, Int32.MaxValue).Except(existingDmgIds).First();
            EditorViewModel.DamageDefinitions.Add(newDamage);
            // The editor has added an entry for it to AvailableDamages; the ammo takes that entry,
            // so the setter links the ammo to the new damage and the list shows it selected.
            Damage = AvailableDamages.First(damage => damage.DamageDefinition == newDamage);
        }

        private string _name;
        private Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.Item _item;
        private WeaponEditorViewModel _editorViewModel;
        private Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.Ammo _definition;

        private void SearchCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
        }

        /// <summary>
        /// A null DTO is ignored and the current Definition kept. Otherwise the DTO object itself
        /// becomes Definition, so edits made here change it.
        /// </summary>
        public void UpdateFromDto(Ammo ammo)
        {
            if (ammo == null)
                return;
            Definition = ammo;
        }

        /// <summary>
        /// Raises only "Definition"; Identifier and IsActive read through it but get no notice when
        /// it is swapped.
        /// </summary>
        public Ammo Definition
        {
            get { return _definition; }
            set
            {
                _definition = value;
                Notify("Definition");
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                Notify("Icon");
            }
        }

        public bool IsDirectDamage
        {
            get { return _isDirectDamage; }
            set
            {
                _isDirectDamage = value;
                Notify("IsDirectDamage");
            }
        }

        public bool IsActive
        {
            get { return Definition.IsActive; }
            set
            {
                Definition.IsActive = value;
                Notify("IsActive");
            }
        }

        public Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.Item Item
        {
            get { return _item; }
            set
            {
                _item = value;
                Notify("Item");
            }
        }

        private System.Windows.Media.ImageSource _icon;
        private bool _isDirectDamage;
        private DamageSetupViewModel _damage;
        private ObservableCollection<DamageSetupViewModel> _availableDamages;

        /// <summary>
        /// CreateDamageCommand reads and extends this editor's DamageDefinitions and does nothing
        /// while it is null.
        /// </summary>
        public WeaponEditorViewModel EditorViewModel
        {
            get { return _editorViewModel; }
            set
            {
                _editorViewModel = value;
                Notify("EditorViewModel");
            }
        }
    }
}
