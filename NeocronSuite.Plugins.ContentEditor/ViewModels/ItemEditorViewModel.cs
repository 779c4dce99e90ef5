using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.IO.VirtualFileSystem;
using Neocron.Pegasus.Media.Services.Contracts;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// Behind the item editor: the items of the active file system's definition pool, a search over
    /// them, their icons and saving them back through the pool.
    /// </summary>
    public class ItemEditorViewModel : ManagedViewModel<ItemEditorViewModel>
    {
        private readonly IDefinitionPoolService _poolService = IoC.Get<IDefinitionPoolService>();
        private IVirtualFileSystem _fileSystem;
        private List<ItemViewModel> _loadedItems = new List<ItemViewModel>();
        private ObservableCollection<ItemViewModel> _items;
        private ItemViewModel _selectedItem;
        private string _searchTerm;

        public ItemEditorViewModel()
        {
            Items = new ObservableCollection<ItemViewModel>();
            ImageExtractionService = IoC.Get<IImageExtractionService>();
            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;
            LoadItems();
        }

        /// <summary>
        /// Cuts the item icons out of the icon sheets of the file system.
        /// </summary>
        public IImageExtractionService ImageExtractionService { get; }

        public UiCommand SaveCommand { get; }

        public ObservableCollection<ItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                Notify("Items");
            }
        }

        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                Notify("SelectedItem");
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
                Search();
            }
        }

        private void LoadItems()
        {
            DoBusyAction(() =>
            {
                var vfsMessage = new GetActiveVfsMessage();
                RequestAction(vfsMessage);
                _fileSystem = vfsMessage.VirtualFileSystem;
                var items = _poolService.GetEntries<Item>(_fileSystem);
                if (items == null)
                {
                    PopupMessage("No items found, is a file system open?");
                    return;
                }
                ImageExtractionService.FileSystem = _fileSystem;
                var viewModels = items.OrderBy(x => x.Identifier).Select(CreateItemViewModel).ToList();
                ExecuteInUiThread(() =>
                {
                    _loadedItems = viewModels;
                    Search();
                }, DispatcherPriority.Background);
            }, null, "Loading items...");
        }

        /// <summary>
        /// The file system and editor are set first: setting Item reads the pool through them.
        /// </summary>
        private ItemViewModel CreateItemViewModel(Item item)
        {
            return new ItemViewModel { VirtualFileSystem = _fileSystem, EditorViewModel = this, Composer = new DefinitionComposer(_fileSystem), Item = item };
        }

        /// <summary>
        /// Builds the selected item's view model again from its definition (after its type has
        /// changed), keeping its requirement edits.
        /// </summary>
        public void Refresh()
        {
            var old = SelectedItem;
            if (old == null)
                return;
            old.PreparePersistence();
            var fresh = CreateItemViewModel(old.Item);
            _loadedItems[_loadedItems.IndexOf(old)] = fresh;
            var index = Items.IndexOf(old);
            if (index >= 0)
                Items[index] = fresh;
            SelectedItem = fresh;
        }

        private void Search()
        {
            var result = string.IsNullOrWhiteSpace(SearchTerm)
                ? _loadedItems
                : _loadedItems.Where(x => (x.Item.Name ?? string.Empty).ToLower().Contains(SearchTerm.ToLower()) || x.Item.Identifier.ToString() == SearchTerm).ToList();
            Items = new ObservableCollection<ItemViewModel>(result);
        }

        /// <summary>
        /// Writes the requirement rows into their restrictions (on the UI thread, as the rows are
        /// rebuilt), then persists items, restrictions and descriptions.
        /// </summary>
        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            if (_fileSystem == null)
                return;
            foreach (var itemViewModel in _loadedItems)
            {
                itemViewModel.PreparePersistence();
            }
            DoBusyAction(() =>
            {
                _poolService.Persist(typeof(Item), _fileSystem);
                _poolService.Persist(typeof(ItemRestriction), _fileSystem);
                _poolService.Persist(typeof(TextSetting), _fileSystem);
                PopupMessage("Items saved.");
            }, null, "Saving items...");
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
