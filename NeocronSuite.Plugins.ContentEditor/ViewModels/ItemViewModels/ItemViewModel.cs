/*
 * Wraps one Item definition for an editor, exposing its fields as bindable properties and loading
 * related definitions from a pool service scoped to the VirtualFileSystem. Assigning Item rebuilds
 * the eight requirement rows and the description, runs the ItemUpdated hook and raises change
 * notifications for the wrapper properties. Description edits either change the pooled TextSetting
 * in place or create a new one with a free identifier in the ITEMDESC section. PreparePersistence
 * writes edited requirement rows back into the restriction object through reflection on numbered
 * Target/Factor properties. VirtualFileSystem is passed to every pool call, and the Item setter
 * already makes such calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;
using Neocron.Pegasus.Data;
using Neocron.Pegasus.Data.Contracts;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.Contracts;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using Neocron.Pegasus.Data.Extensions;
using Neocron.Pegasus.IO;
using Neocron.Pegasus.IO.VirtualFileSystem;
using Neocron.Pegasus.Media.Services.Contracts;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels
{
    public class ItemViewModel : ViewModel<ItemViewModel>
    {
        /// <summary>
        /// Section that marks TextSettings as item descriptions; every lookup matches both
        /// Identifier and this Section, so identifiers are only compared within it.
        /// </summary>
        private const string ITEM_DESCRIPTION_KEY = "ITEMDESC";
        private ImageSource _icon;
        private Item _item;
        private ObservableCollection<ItemRestrictionViewModel> _requirements;
        private TextSetting _itemDescription;
        /// <summary>
        /// Starts true, so SelectedType sets made before the first Item assignment only notify. The
        /// Item setter clears it, and the first type change after that sets it again.
        /// </summary>
        private bool _stopRefresh;
        private IEnumerable<NeocronDefinitionBase> _referencedDefinitions;

        public ItemViewModel()
        {
            PoolService = IoC.Get<IDefinitionPoolService>();
            Requirements = new ObservableCollection<ItemRestrictionViewModel>();
            _stopRefresh = true;
            AddDescriptionCommand = new UiCommand();
            AddDescriptionCommand.OnExecution += AddDescriptionCommand_OnExecution;
            DeleteDescriptionCommand = new UiCommand();
            DeleteDescriptionCommand.OnExecution += DeleteDescriptionCommand_OnExecution;
        }

        /// <summary>
        /// The description text is shared between items by identifier; the TextSetting is removed
        /// from the pool only when no other item points at it. A null entry list counts as "not
        /// shared". With no description loaded there is nothing to delete.
        /// </summary>
        private void DeleteDescriptionCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (ItemDescription == null) return;
            // ReferenceEquals excludes this item itself, so the item's own link does not count as
            // sharing.
            var otherItemsUsingTheSameDescription =
                PoolService.GetEntries<Item>(VirtualFileSystem)?.Any(x => x.TextDescriptionId == ItemDescription.Identifier && !ReferenceEquals(x, Item));

            if (otherItemsUsingTheSameDescription != true)
            {
                var old = PoolService.GetEntries<TextSetting>(VirtualFileSystem)
                      .FirstOrDefault(x => x.Identifier == Item.TextDescriptionId && x.Section == ITEM_DESCRIPTION_KEY);
                PoolService.RemoveEntry(old, VirtualFileSystem);
            }

            // Zero unlinks the item; EnrichDescription then finds no entry unless an ITEMDESC
            // entry with identifier 0 exists, so ItemDescription usually becomes null.
            Item.TextDescriptionId = 0;
            EnrichDescription();
        }


        private void AddDescriptionCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // The placeholder TextSetting is added to the pool and linked to the item at once,
            // before the user types anything.
            AddNewDescription("Enter new description");
        }

        public ObservableCollection<ItemRestrictionViewModel> Requirements
        {
            get { return _requirements; }
            set
            {
                _requirements = value;
                Notify("Requirements");
            }
        }

        protected IDefinitionPoolService PoolService { get; set; }
        public IDefinitionComposer Composer { get; set; }

        public TextSetting ItemDescription
        {
            get { return _itemDescription; }
            set
            {
                _itemDescription = value;
                Notify("ItemDescription");
            }
        }

        public string Description
        {
            // Null when no description is linked, so a bound text field shows empty.
            get { return ItemDescription?.Text; }
            set
            {
                SetTextDescription(value);
                Notify("Description");
            }
        }
        public UiCommand AddDescriptionCommand { get; set; }
        public UiCommand DeleteDescriptionCommand { get; set; }

        private void SetTextDescription(string description)
        {
            // True only for a loaded description whose identifier is 0; a null ItemDescription
            // yields null here and falls through. Such a zero-id entry is replaced by a new entry
            // with a free identifier instead of being edited.
            if (ItemDescription?.Identifier == 0)
            {
                AddNewDescription(description);
                return;
            }
            // With no description loaded, the typed text is dropped; a description must first be
            // created through AddDescriptionCommand.
            if (ItemDescription != null)
            {
                ItemDescription.Text = description;
            }
        }

        private void AddNewDescription(string description)
        {
            // The free identifier is searched only among ITEMDESC entries, so other sections'
            // identifiers do not block it.
            var nextId = PoolService.GetEntries<TextSetting>(VirtualFileSystem).Where(x => x.Section == ITEM_DESCRIPTION_KEY).FindLastFreeId();
            ItemDescription = new TextSetting
            {
                Text = description,
                Section = ITEM_DESCRIPTION_KEY,
                Identifier = nextId,
                IsActive = true,
            };
            // Linking the item before AddEntry keeps Item.TextDescriptionId and the pooled entry
            // in step, as later lookups require.
            Item.TextDescriptionId = ItemDescription.Identifier;
            PoolService.AddEntry(ItemDescription, VirtualFileSystem);
            Notify("Description");
        }

        public Item Item
        {
            get { return _item; }
            set
            {
                // The order matters: both Enrich methods read _item, ItemUpdated sees the loaded
                // rows and description, and _stopRefresh is cleared last so only changes made
                // after loading trigger an editor refresh.
                _item = value;
                Notify("Item");
                EnrichRestrictions();
                EnrichDescription();
                ItemUpdated();
                NotifyAll();
                _stopRefresh = false;
            }
        }

        private void NotifyAll()
        {
            // Raised for each wrapper property so bindings re-read values from the newly assigned
            // Item.
            Notify("ItemFlags");
            Notify("ItemGfxFlags");
            Notify("SelectedType");
            Notify("BitmapIndex");
            Notify("BitmapNumber");
            Notify("SizeX");
            Notify("SizeY");
            Notify("TechLevel");
            Notify("Description");
        }

        public ItemFlag ItemFlags
        {
            // Plain cast of the stored int, so any bit combination is passed through as flags.
            get { return (ItemFlag)Item.ItemFlags; }
            set
            {
                Item.ItemFlags = (int)value;
            }
        }
        
        public ItemGfxFlag ItemGfxFlags
        {
            get { return (ItemGfxFlag)Item.GfxMods; }
            set
            {
                Item.GfxMods = (int)value;
            }
        }
        public ItemType SelectedType
        {
            get { return (ItemType)Item.ItemType; }
            set
            {
                Item.ItemType = (int)value;
                // The first change after an Item load calls EditorViewModel.Refresh (skipped when
                // no editor is set) and sets _stopRefresh, so later sets only notify until Item is
                // assigned again.
                if (!_stopRefresh)
                {
                    _stopRefresh = true;
                    EditorViewModel?.Refresh();
                }
                else
                {
                    Notify("SelectedType");
                }
            }
        }

        private void EnrichDescription()
        {
            if (_item == null)
            {
                return;
            }
            var textSettings = PoolService.GetEntries<TextSetting>(VirtualFileSystem);
            // Null when the item's TextDescriptionId has no matching ITEMDESC entry.
            ItemDescription = textSettings.FirstOrDefault(x => x.Identifier == Item.TextDescriptionId && x.Section == ITEM_DESCRIPTION_KEY);
            Notify("Description");
        }

        private void EnrichRestrictions()
        {
                // Cleared first so rows from a previously assigned item do not accumulate.
                Requirements.Clear();
                // The restriction is found by the item's own identifier; restriction and item
                // share one key.
                var restriction = PoolService.GetEntries(typeof(ItemRestriction), VirtualFileSystem).Cast<ItemRestriction>().ToList().FirstOrDefault(x => x.Identifier == Item.Identifier);
                if (restriction == null)
                {
                    // The new restriction is not added to the pool here; PreparePersistence adds
                    // it only once a row is edited.
                    restriction = new ItemRestriction {Identifier = Item.Identifier, IsActive = true};
                }

                //Skills
                Requirements.Add(new ItemRestrictionViewModel(restriction, 1, "Target", "Factor"));
                // All eight rows wrap the same restriction instance, one row per slot 1 to 8,
                // matching the Target1..Target8 and Factor1..Factor8 properties written in
                // PreparePersistence.
                Requirements.Add(new ItemRestrictionViewModel(restriction, 2, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 3, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 4, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 5, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 6, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 7, "Target", "Factor"));
                Requirements.Add(new ItemRestrictionViewModel(restriction, 8, "Target", "Factor"));
        }

        protected virtual void EnrichReferencedItems()
        {
        }

        protected virtual void ItemUpdated()
        {
        }

        public virtual IEnumerable<NeocronDefinitionBase> ReferencedDefinitions
        {
            get { return GetReferencedDefinitions(); }
        }

        private IEnumerable<NeocronDefinitionBase> GetReferencedDefinitions() 
        {
            // Composer must be set before ReferencedDefinitions is read; a null composition yields
            // an empty list.
            var composition = Composer.GetByType(Item.GetType(), Item.Identifier);
            return composition?.References.Select(x => x.DefinitionEntry).ToList() ?? new List<NeocronDefinitionBase>();
        }

        public IVirtualFileSystem VirtualFileSystem { get; set; }
        /// <summary>
        /// Computed on every read, so each binding read converts the bitmap again.
        /// </summary>
        public ImageSource Icon => GetIcon();

        public ItemEditorViewModel EditorViewModel { get; set; }

        public int BitmapIndex {
            get { return Item.BitmapIndex; }
            // Changing bitmap or size calls ForceUpdate for this item's identifier, then raises
            // Icon so bindings fetch the image again through GetIcon.
            set { Item.BitmapIndex = value; Notify("BitmapIndex"); ForceIconUpdate(); }
        }

        public int BitmapNumber {
            get { return Item.BitmapNumber; }
            set { Item.BitmapNumber = value; Notify("BitmapNumber"); ForceIconUpdate(); }
        }

        public int SizeX {
            get { return Item.SizeX; }
            set { Item.SizeX = value; Notify("SizeX"); ForceIconUpdate(); }
        }

        public int SizeY {
            get { return Item.SizeY; }
            set { Item.SizeY = value; Notify("SizeY"); ForceIconUpdate(); }
        }

        public int TechLevel {
            get { return Item.TechLevel; }
            set { Item.TechLevel = value; Notify("TechLevel"); }
        }

        public bool IsStackable {
            get { return Item.Stackable > 0; }
            // Stored as an int: any positive value reads as stackable, and writes store 1 or 0.
            set { Item.Stackable = value ? 1 : 0; Notify("IsStackable"); }
        }

        private void ForceIconUpdate()
        {
            EditorViewModel.ImageExtractionService.ForceUpdate(Item.Identifier);
            Notify("Icon");
        }

        private ImageSource GetIcon()
        {
            var bmp = EditorViewModel.ImageExtractionService.GetImage(Item.Identifier);
            _icon = ImageSourceHelper.ConvertFromGdiBitmap(bmp);
            return _icon;
        }

        public void PreparePersistence()
        {
            // Nothing is written unless at least one row has been edited.
            if (Requirements.Any(x => x.IsDirty))
            {
                // Every row shares one restriction object, so the first row's DataObject is
                // enough; it is null when there are no rows.
                ItemRestriction restriction = Requirements?.FirstOrDefault()?.DataObject as ItemRestriction;
                // A restriction created in EnrichRestrictions enters the pool here, on its first
                // save.
                if (!PoolService.GetEntries<ItemRestriction>(VirtualFileSystem).Any(x => x.Identifier == Item.Identifier))
                {
                    if (restriction != null)
                    {
                        PoolService.AddEntry(restriction, VirtualFileSystem);
                    }
                }

                if (restriction != null)
                {
                    // Rows set to None are dropped and the rest are packed into consecutive slots.
                    // Example: rows 1 and 3 set, row 2 None gives a count of 2, so row 1 fills
                    // Target1/Factor1 and row 3 fills Target2/Factor2.
                    List<ItemRestrictionViewModel> vms = Requirements.Where(x => x.Target != RequirementTargets.None).ToList();
                    restriction.NumberOfRestrictions = vms.Count;
                    for (int i = 0; i < restriction.NumberOfRestrictions; i++)
                    {
                        // Takes the first remaining row and removes it at the end of the pass, so
                        // rows are consumed in their display order.
                        ItemRestrictionViewModel vm = vms.FirstOrDefault();
                        if (vm == null)
                            continue;

                        var propInfoTarget = restriction.GetType().GetProperty($"Target{i + 1}");
                        var propInfoFactor = restriction.GetType().GetProperty($"Factor{i + 1}");
                        if (propInfoTarget != null && propInfoFactor != null)
                        {
                            try
                            {
                                propInfoTarget.SetValue(restriction, vm.Target);
                                // The factor goes through the row's ConvertSetValue for its target
                                // before it is stored.
                                propInfoFactor.SetValue(restriction, vm.ConvertSetValue(vm.Target, vm.Value));
                            }
                            catch (Exception ex)
                            {
                                // Logged to the console, then rethrown, so persistence stops with
                                // the restriction partly written.
                                Console.WriteLine(ex);
                                throw;
                            }
                        }
                        vms.Remove(vm);
                    }
                     
                    // Clear remaining restrictions
                    for (int i = restriction.NumberOfRestrictions; i < 8; i++)
                    {
                        var propInfoTarget = restriction.GetType().GetProperty($"Target{i + 1}");
                        var propInfoFactor = restriction.GetType().GetProperty($"Factor{i + 1}");
                        propInfoTarget.SetValue(restriction, RequirementTargets.None);
                        propInfoFactor.SetValue(restriction, 0);
                    }

                    // set not dirty
                    foreach (var itemRestrictionViewModel in Requirements)
                    {
                        // Dirty flags are cleared before the rebuild; the rows created by
                        // EnrichRestrictions are new instances anyway.
                        itemRestrictionViewModel.IsDirty = false;
                    }
                    // Rebuilds the rows from the restriction now in the pool, so the display shows
                    // the packed slot order.
                    EnrichRestrictions();


                }
            }
        }

    }
}
