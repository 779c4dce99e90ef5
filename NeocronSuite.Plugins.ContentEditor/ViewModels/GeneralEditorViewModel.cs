/*
 * Edits one list of definition records: the loaded rows are kept as a source list, and a visible
 * list is derived from it by a search term. Commands add, delete, save and export rows. When the
 * content message carries a virtual file system context, add, delete and save go through the
 * shared definition pool service, and the source list is reloaded from the pool. Without that
 * context the source list is edited directly, and saving rebuilds the file content and hands it to
 * the host. Add, delete, search and pool change events all end in RefreshView, which replaces the
 * visible list on the UI thread.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader.Helper;
using Neocron.Pegasus.Media.UserInterface.Xaml;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Contracts.Ui.Representations;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using uneX.Hurricane.InterOp.Reflection;
using uneX.Hurricane.Xaml;
using NeocronSuite.Core.EventArgs;
using Neocron.Pegasus.Data.Extensions;
using Keys = System.Windows.Forms.Keys;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
  public class GeneralEditorViewModel : ManagedViewModel<GeneralEditorViewModel>
  {
    /// <summary>
    /// Visible rows, replaced wholesale by RefreshView from _originalEntities. Items in it that are
    /// not in the source list are taken by AddCommand as new rows.
    /// </summary>
    private ObservableCollection<object> _entities;
    private readonly HandleContentMessage _contentMessage;
    private readonly IDefinitionDatabase _definitionDatabase;
    private readonly MainViewModel _mainViewModel;
    private string _searchTerm;
    /// <summary>
    /// Source list of every row, independent of the search filter. In pool mode it is replaced by a
    /// fresh copy of the pool entries after each change, not edited in place.
    /// </summary>
    private ObservableCollection<object> _originalEntities;
    private readonly IDefinitionPoolService _poolService = uneX.Hurricane.IoC.Get<IDefinitionPoolService>();
    private readonly Type _entryType;
    private object _selectedItem;

    public object SelectedItem
    {
      get { return _selectedItem; }
      set
      {
        _selectedItem = value;
        Notify(nameof(SelectedItem));
      }
    }

    public ObservableCollection<object> Entities
    {
      get { return _entities; }
      set
      {
        _entities = value;
        Notify(nameof(Entities));
      }
    }

    public UiCommand ExportExcelCommand { get; set; }
    public UiCommand SaveCommand { get; set; }
    public UiCommand SearchCommand { get; set; }
    public UiCommand DeleteCommand { get; set; }
    public UiCommand AddCommand { get; set; }

    public string SearchTerm
    {
      get { return _searchTerm; }
      set
      {
        _searchTerm = value;
        Notify(nameof(SearchTerm));
      }
    }

    public GeneralEditorViewModel(IReadOnlyCollection<NeocronDefinitionBase> entities, HandleContentMessage contentMessage, IDefinitionDatabase definitionDatabase, MainViewModel mainViewModel)
    {
      // Only pool-backed editors listen for pool changes; the finalizer detaches the handler
      // again.
      if (contentMessage.VirtualFileSystemContext != null)
        _poolService.OnEntriesHaveChanged += _poolService_OnEntriesHaveChanged;

      _contentMessage = contentMessage;
      // The entry type of the file's map, as OpenDefinition found it, so that a pool table is
      // known by type even when it is or becomes empty.
      _entryType = new DefinitionService().GetMapByFilePath(contentMessage.FileContextMessage?.FileName)?.DefinitionType;
      _definitionDatabase = definitionDatabase;
      _mainViewModel = mainViewModel;

      if (entities == null || !entities.Any())
        Entities = new ObservableCollection<object>();

      // Null input gives an empty source list. Entities is a separate collection holding the same
      // item instances, so filtering it never removes rows from the source.
      _originalEntities = new ObservableCollection<object>(entities ?? Enumerable.Empty<NeocronDefinitionBase>());
      Entities = new ObservableCollection<object>(_originalEntities);
      ExportExcelCommand = new UiCommand();
      ExportExcelCommand.OnExecution += ExportExcelCommand_OnExecution;
      SaveCommand = new UiCommand();
      SaveCommand.OnExecution += SaveCommand_OnExecution;
      SearchCommand = new UiCommand();
      SearchCommand.OnExecution += SearchCommand_OnExecution;

      DeleteCommand = new UiCommand();
      DeleteCommand.OnExecution += DeleteCommand_OnExecution;

      AddCommand = new UiCommand();
      AddCommand.OnExecution += AddCommand_OnExecution;
    }

    /// <summary>
    /// The row type is taken from the first source row, so an empty source list makes Add do
    /// nothing. If the visible list holds no extra rows, one blank row is created with the type's
    /// parameterless constructor.
    /// </summary>
    private void AddCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
    {
      var addedEntities = Entities.Except(_originalEntities).ToList();
      var itemType = _originalEntities?.FirstOrDefault()?.GetType();

      if (itemType == null)
        return;

      if (!addedEntities.Any())
      {
        var originalItem = _originalEntities.FirstOrDefault();
        if (originalItem != null)
        {
          // A type that does not derive from NeocronDefinitionBase gives null here, and that entry
          // is skipped in the loop below.
          var newEntity = Activator.CreateInstance(originalItem.GetType()) as NeocronDefinitionBase;
          addedEntities.Add(newEntity);
        }
      }

      foreach (var addedEntity in addedEntities)
      {
        var addedDefinition = addedEntity as NeocronDefinitionBase;
        // The free id is searched again on each pass. Without a context, the previous row has
        // already been added to the source list, so later rows see the earlier ones.
        var newId = _originalEntities.Cast<NeocronDefinitionBase>().FindLastFreeId();

        if (addedDefinition != null)
        {
          addedDefinition.Identifier = newId;
          addedDefinition.IsActive = true;

          if (_contentMessage.VirtualFileSystemContext == null)
          {
            _originalEntities.Add(addedEntity);
          }
          else
          {
            // In pool mode the id is taken from all pool entries for the type instead of from the
            // local list, and it replaces the value set above.
            newId = _poolService.GetEntries(itemType, _contentMessage.VirtualFileSystemContext).FindLastFreeId();
            addedDefinition.Identifier = newId;
            _poolService.AddEntry(itemType, addedDefinition, _contentMessage.VirtualFileSystemContext);
            _originalEntities = new ObservableCollection<object>(_poolService.GetEntries(itemType, _contentMessage.VirtualFileSystemContext));
          }

          // After several additions, the last one processed stays selected.
          SelectedItem = addedEntity;
        }
      }

      RefreshView();
    }

    private void DeleteCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
    {
      if (SelectedItem == null)
        return;

      // Like Add, the pool table is found through the first source row's type.
      var itemType = _originalEntities?.FirstOrDefault()?.GetType();
      var definitionItem = SelectedItem as NeocronDefinitionBase;

      if (_contentMessage.VirtualFileSystemContext == null)
      {
        _originalEntities?.Remove(SelectedItem);
      }
      else
      {
        _poolService.RemoveEntry(itemType, definitionItem, _contentMessage.VirtualFileSystemContext);
        _originalEntities = new ObservableCollection<object>(_poolService.GetEntries(itemType, _contentMessage.VirtualFileSystemContext));
      }

      RefreshView();
    }

    ~GeneralEditorViewModel()
    {
      // Detaches the pool change handler when the object is finalized.
      _poolService.OnEntriesHaveChanged -= _poolService_OnEntriesHaveChanged;
    }

    /// <summary>
    /// Reacts only to events for the same virtual file system instance as this editor's file.
    /// </summary>
    private void _poolService_OnEntriesHaveChanged(object sender, DefinitionPoolServiceEntryEventArgs e)
    {
      if (_contentMessage.VirtualFileSystemContext == null) return;
      if (_contentMessage.VirtualFileSystemContext != e.FileSystem) return;

      // Only additions and deletions change the row set; other actions need no refresh. The
      // source list is reloaded, since the change may come from another editor.
      if (e.Action == DefinitionPoolEntryAction.Delete || e.Action == DefinitionPoolEntryAction.Add)
      {
        _originalEntities = new ObservableCollection<object>(_poolService.GetEntries(_entryType, e.FileSystem));
        RefreshView();
      }
    }

    private void SearchCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
    {
      RefreshView();
    }

    /// <summary>
    /// Runs under the busy indicator. The collection swap is posted to the UI thread at Background
    /// priority. A blank or whitespace term restores every source row.
    /// </summary>
    private void RefreshView()
    {
      DoBusyAction(() =>
      {
        if (string.IsNullOrWhiteSpace(SearchTerm))
        {
          ExecuteInUiThread(
            () =>
            {
              Entities = new ObservableCollection<object>(_originalEntities);
              // SelectedItem is re-announced so the view re-reads the selection after the list
              // instance changes.
              Notify(() => SelectedItem);
            }, DispatcherPriority.Background);
          return;
        }

        ExecuteInUiThread(
          () =>
          {
            Entities =
              new ObservableCollection<object>(
                _originalEntities.Where(originalEntity => IsMatching(originalEntity, SearchTerm)));
            Notify(() => SelectedItem);
          }, DispatcherPriority.Background);
      }, null, "Working...");
    }

    /// <summary>
    /// Case-insensitive substring test over the text of every public property value that is a value
    /// type or a string. For example, the term "12" matches Identifier 112. Nested objects and
    /// collections are not searched.
    /// </summary>
    private bool IsMatching(object entity, string searchTerm)
    {
      var propertyInfos = entity.GetType().GetProperties();
      foreach (PropertyInfo propertyInfo in propertyInfos)
      {
        var value = propertyInfo.GetValue(entity, null);
        if (value != null)
        {
          if (value is ValueType || value is string)
          {
            if (value.ToString().ToLower().Contains(searchTerm.ToLower()))
              return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Saves the whole source list, not the filtered view, so an active search never drops rows
    /// from the file.
    /// </summary>
    private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
    {
      DoBusyAction(() =>
      {
        if (_contentMessage.VirtualFileSystemContext != null)
        {
          var poolService = uneX.Hurricane.IoC.Get<IDefinitionPoolService>();
          poolService.Persist(_entryType, _contentMessage.VirtualFileSystemContext);
        }
        else
        {
          // Without a pool, rows are written in ascending Identifier order whatever order they
          // were added in.
          var orderedDefs = _originalEntities.Cast<NeocronDefinitionBase>().OrderBy(x => x.Identifier).ToList();
          var definitionData = _definitionDatabase.BuildFromBase(orderedDefs);
          _contentMessage.Content = definitionData;

          HostCommunicationManager.SaveContent(_contentMessage, _mainViewModel.GetPlugin());
        }
      }, null, "Saving definition...");
    }

    /// <summary>
    /// Exports the visible, filtered rows only. Row 1 holds the headers and each entity takes one
    /// row from row 2 on.
    /// </summary>
    private void ExportExcelCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
    {
      DoBusyAction(() =>
      {
        if (Entities == null || !Entities.Any()) return;
        var properties = GetDefinitionProperties(Entities);

        using (var package = new ExcelPackage())
        {
          var typeName = Entities.FirstOrDefault().GetType().Name;
          var worksheet = package.Workbook.Worksheets.Add($"Definitions of {typeName}");

          for (int i = 0; i < properties.Length; i++)
          {
            var property = properties[i];
            worksheet.Cells[1, i + 1].Value = property.Name;
          }

          // Styles the header range from column 1 to the last property column.
          using (var headerCells = worksheet.Cells[1, 1, 1, properties.Length])
          {
            headerCells.Style.Font.Bold = true;
            headerCells.Style.Fill.PatternType = ExcelFillStyle.Solid;
            headerCells.Style.Fill.BackgroundColor.SetColor(Color.SlateBlue);
            headerCells.Style.Font.Color.SetColor(Color.White);
          }

          var saveFileDialog = new SaveFileDialog
          {
            FileName = $"{Path.GetFileNameWithoutExtension(typeName)}.xlsx",
            Filter = "Excel Files (*.xlsx)|*.xlsx",
            FilterIndex = 1
          };

          // Progress Value runs from 0 to total minus one, so the last update shows one step short
          // of Max.
          var totalEntities = Entities.ToList().Count;
          for (int i = 0; i < totalEntities; i++)
          {
            var entity = Entities.ToList()[i];
            for (int k = 0; k < properties.Length; k++)
            {
              var property = properties[k];
              var propertyValue = ReflectionHelper.GetPropertyValue(entity, property.Name);
              var propertyCell = worksheet.Cells[i + 2, k + 1];
              propertyCell.Value = propertyValue ?? string.Empty;

              // Even indices are shaded, so worksheet rows 2, 4, 6 and so on are light gray.
              if (i % 2 == 0)
              {
                propertyCell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                propertyCell.Style.Fill.BackgroundColor.SetColor(Color.LightGray);
              }
            }
            var progressBarSettings = new ProgressBarSettings
            {
              Max = totalEntities,
              ShowProgressBar = true,
              Value = i
            };
            HostCommunicationManager.UpdateProgressBar(progressBarSettings);
          }

          // Columns are fitted between the sheet's default width and 100.
          worksheet.Cells.AutoFitColumns(worksheet.DefaultColWidth, 100);

          PopupMessage("Data successfully generated.");
          // The save dialog opens only after the whole sheet is built. File write errors are shown
          // in a message box instead of being thrown.
          ExecuteInUiThread(
            () =>
            {
              if (saveFileDialog.ShowDialog() == DialogResult.OK)
              {
                try
                {
                  package.SaveAs(new FileInfo(saveFileDialog.FileName));
                }
                catch (Exception ex)
                {
                  System.Windows.Forms.MessageBox.Show(ex.Message, "Excel Export", MessageBoxButtons.OK,
                      MessageBoxIcon.Error);
                }
              }
            }, DispatcherPriority.Background);
        }
      }, null, "Exporting to Excel...");
    }

    /// <summary>
    /// Columns come from the first entry's runtime type only. The property named identifier,
    /// matched case-insensitively, is placed first, and the rest keep reflection order.
    /// </summary>
    private static PropertyInfo[] GetDefinitionProperties(IEnumerable<object> entries)
    {
      var properties = entries.FirstOrDefault().GetType().GetProperties();
      var orderedProperties = new List<PropertyInfo>();
      orderedProperties.Add(properties.Where(entry => entry.Name.ToLower() == "identifier").FirstOrDefault());
      orderedProperties.AddRange(properties.Where(propertyInfo => propertyInfo.Name.ToLower() != "identifier"));
      return orderedProperties.ToArray();
    }

    /// <summary>
    /// Application close, login changes and session verification need no action in this editor.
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
