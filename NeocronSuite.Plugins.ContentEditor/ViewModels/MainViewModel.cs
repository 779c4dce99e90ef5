/*
 * Opens content handed over by the host in one of three editors, chosen in ProcessMessage by the
 * ending of the content type. Definition files (.def, .ini) go to a general grid editor, .ncabt
 * files go to the auto balancing editor, and .dat world data goes to an external world editor
 * whose folder is kept in the plugin settings. Each open is queued on the UI thread at Background
 * priority, so the message is marked Processed before the open runs; OpenCwet can set it back to
 * Unprocessed afterwards. The world editor path copies the data, its .bsp and any .tfl into the
 * temp folder, points the editor's neocron.ini at those copies, waits on a pool thread for the
 * process to end and saves the edited data back through the host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.Maps;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.ContentEditor.Settings;
using NeocronSuite.Plugins.ContentEditor.Views;
using uneX.Hurricane;
using uneX.Hurricane.IO;
using NeocronSuite.Plugins.ContentEditor.Services;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class MainViewModel : ManagedViewModel<MainViewModel>
    {
        private readonly ContentEditorPlugin _contentEditorPlugin;
        private readonly DefinitionService _definitionService;

        /// <summary>
        /// Loaded once at construction; OpenCwet reads CwetPath from it, and SetCwetPath replaces
        /// and saves it.
        /// </summary>
        private ContentPluginSettings _settings;

        public MainViewModel(ContentEditorPlugin contentEditorPlugin)
        {
            _contentEditorPlugin = contentEditorPlugin;
            _definitionService = new DefinitionService();
            _settings = SettingsManager.GetSettings<ContentPluginSettings>();
        }

        /// <summary>
        /// With no dirty textures no prompt appears. With, for example, 3 dirty textures the text
        /// reads "There are still 3 unsaved change(s)..." ({0} is the line break, {1} the count);
        /// only Yes persists them, and No leaves them unsaved.
        /// </summary>
        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
            var texturesThatNeedsSave = TextureManager.Textures.Where(texture => texture.IsDirty).ToList();
            if (texturesThatNeedsSave.Count > 0 && MessageBox.Show(string.Format("There are still {1} unsaved change(s) in the Texture Manager, but be careful these changes can not be made undone.{0}Do you want to save your changes?", Environment.NewLine, texturesThatNeedsSave.Count), "Texture Manager", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                DoBusyAction(() => { TextureManager.Persist(); });
            }
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }

        /// <summary>
        /// Only HandleContent messages are acted on; others keep their state. The three tests
        /// lower-case the content type first, so a type ending in ".DAT" still goes to the world
        /// editor.
        /// </summary>
        public void ProcessMessage(INeocronSuitePluginMessage pluginMessage)
        {
            switch (pluginMessage.Type)
            {
                case PluginMessageType.HandleContent:
                {
                    // The cast throws InvalidCastException if a HandleContent message is not a
                    // HandleContentMessage.
                    var openContenMessage = (HandleContentMessage) pluginMessage;

                    if (openContenMessage.ContentType.ToLower().EndsWith(".def") || openContenMessage.ContentType.ToLower().EndsWith(".ini"))
                    {
                        ExecuteInUiThread(() => { OpenDefinition(openContenMessage); },DispatcherPriority.Background);
                        // Set right after queueing, before OpenDefinition runs; a definition with
                        // no known map still leaves the message Processed.
                        openContenMessage.State = PluginMessageTypeState.Processed;
                    }

                    if (openContenMessage.ContentType.ToLower().EndsWith(".ncabt"))
                    {
                        ExecuteInUiThread(() => { OpenAutoBalancingRuleset(openContenMessage); }, DispatcherPriority.Background);
                        openContenMessage.State = PluginMessageTypeState.Processed;
                    }

                    if (openContenMessage.ContentType.ToLower().EndsWith(".dat"))
                    {
                        ExecuteInUiThread(() => { OpenCwet(openContenMessage); }, DispatcherPriority.Background);
                        openContenMessage.State = PluginMessageTypeState.Processed;
                    }
                }

                    break;
            }
        }

        /// <summary>
        /// Needs CwetPath to name a folder holding both GameEd.exe and neocron.ini; if either is
        /// missing, the message is reset to Unprocessed and nothing starts. Companion files are
        /// looked up beside the opened .dat under the same base name: for "maps\city.dat" the host
        /// is asked for "maps\city.bsp" and "maps\city.tfl".
        /// </summary>
        private void OpenCwet(HandleContentMessage openContenMessage)
        {
            // Success is assumed up front; each early exit below resets the state to Unprocessed.
            openContenMessage.State = PluginMessageTypeState.Processed;

            if (string.IsNullOrWhiteSpace(_settings.CwetPath))
            {
                openContenMessage.State = PluginMessageTypeState.Unprocessed;
                return;
            }

            var gameEdExePath = Path.Combine(_settings.CwetPath, @"GameEd.exe");
            if (!File.Exists(gameEdExePath))
            {
                openContenMessage.State = PluginMessageTypeState.Unprocessed;
                return;
            }

            try
            {
                var loadedWorldFolder = Path.GetDirectoryName(openContenMessage.FileContextMessage.FileName);
                var loadedWorldName = Path.GetFileNameWithoutExtension(openContenMessage.FileContextMessage.FileName);
                var origWorldFileName = Path.Combine(loadedWorldFolder, loadedWorldName + ".bsp");
                var origTerrainFileName = Path.Combine(loadedWorldFolder, loadedWorldName + ".tfl");
                var origWorldContent = HostCommunicationManager.OpenFile(origWorldFileName);

                // Unique names in the temp folder; no file is created before it is written.
                var worldDatFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
                var worldFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bsp");

                // The .dat copy is written first, so every later exit has to delete it.
                File.WriteAllBytes(worldDatFile, openContenMessage.Content);

                // When the host has no matching .bsp, the user picks one; cancelling the dialog
                // leaves FileName empty and ends the open with no editor started and the data copy
                // removed.
                if (origWorldContent == null)
                {
                    var dlg = new OpenFileDialog
                    {
                        Filter = @"World Files (*.bsp)|*.bsp",
                        FilterIndex = 1,
                        RestoreDirectory = true
                    };

                    dlg.ShowDialog();

                    if (string.IsNullOrWhiteSpace(dlg.FileName))
                    {
                        File.Delete(worldDatFile);
                        openContenMessage.State = PluginMessageTypeState.Unprocessed;
                        return;
                    }

                    origWorldContent = HostCommunicationManager.OpenFile(dlg.FileName);
                }

                File.WriteAllBytes(worldFile, origWorldContent);

                string worldTerrainFile = string.Empty;
                var terrainBytes = HostCommunicationManager.OpenFile(origTerrainFileName);
                if (terrainBytes != null)
                {
                    // The terrain copy takes the .bsp copy's base name, so temp\<guid>.bsp gives
                    // temp\<guid>.tfl beside it. With no terrain from the host, the name stays
                    // empty and the later cleanup skips it.
                    var fileName = Path.GetFileNameWithoutExtension(worldFile);
                    var folder = Path.GetDirectoryName(worldFile);
                    worldTerrainFile = Path.Combine(folder, fileName + ".tfl");
                    File.WriteAllBytes(worldTerrainFile, terrainBytes);
                }

                var cwettIni = Path.Combine(_settings.CwetPath, "neocron.ini");
                if (!File.Exists(cwettIni))
                {
                    // Every temp copy made so far is removed before giving up.
                    File.Delete(worldDatFile);
                    File.Delete(worldFile);
                    if (!string.IsNullOrWhiteSpace(worldTerrainFile)) File.Delete(worldTerrainFile);
                    openContenMessage.State = PluginMessageTypeState.Unprocessed;
                    return;
                }

                // Keys match case-insensitively and only at the start of a line, so
                // "WorldFile1=old.bsp" becomes WORLDFILE1="<temp path>", but a line with a leading
                // space is left as it is. Every matching line is replaced, not just the first.
                var iniContent = File.ReadAllLines(cwettIni).ToList();
                var worldFileFound = false;
                var worldDatFileFound = false;
                for (int i = 0; i < iniContent.Count; i++)
                {
                    var iniEntry = iniContent[i];

                    if (iniEntry.ToLower().StartsWith("worldfile1="))
                    {
                        iniContent[i] = "WORLDFILE1=\"" + worldFile + "\"";
                        worldFileFound = true;
                    }

                    if (iniEntry.ToLower().StartsWith("worlddatfile="))
                    {
                        iniContent[i] = "WORLDDATFILE=\"" + worldDatFile + "\"";
                        worldDatFileFound = true;
                    }
                }

                // If neither key exists, both are placed at the top and the original lines follow
                // unchanged; a single missing key is placed at the top.
                if (!worldFileFound && !worldDatFileFound)
                {
                    iniContent = new List<string>
                    {
                        "WORLDFILE1=\"" + worldFile + "\"",
                        "WORLDDATFILE=\"" + worldDatFile + "\""
                    };

                    iniContent.AddRange(File.ReadAllLines(cwettIni));
                }
                else if (!worldFileFound)
                    iniContent.Insert(0, "WORLDFILE1=\"" + worldFile + "\"");
                else if (!worldDatFileFound)
                    iniContent.Insert(0, "WORLDDATFILE=\"" + worldDatFile + "\"");

                // This overwrites the editor's own ini in place, and the temp paths stay in it
                // after the editor exits.
                File.WriteAllLines(cwettIni, iniContent);

                // The work runs on a pool thread so that waiting for the editor does not block the
                // UI.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(gameEdExePath)
                    {
                        WorkingDirectory = _settings.CwetPath
                    });

                    p.WaitForExit();

                    // The edited data is read back only after the editor process exits, then
                    // written back into the file it was opened from (resent as a HandleContent
                    // request it would only open the world editor again).
                    openContenMessage.Content = File.ReadAllBytes(worldDatFile);
                    HostCommunicationManager.SaveContent(openContenMessage, _contentEditorPlugin);

                    // Each temp copy is deleted only if it still exists, and the terrain copy only
                    // if one was made.
                    if (File.Exists(worldDatFile)) File.Delete(worldDatFile);
                    if (File.Exists(worldFile)) File.Delete(worldFile);
                    if (!string.IsNullOrWhiteSpace(worldTerrainFile) && File.Exists(worldTerrainFile)) File.Delete(worldTerrainFile);
                });
            }
            catch (Exception e)
            {
                // Any exception from reading, copying, rewriting the ini or queueing the work ends
                // up here and is shown to the user.
                openContenMessage.State = PluginMessageTypeState.Unprocessed;
                PopupMessage("The world editor could not be started: " + e.Message);
            }
        }


        /// <summary>
        /// The view model gets this instance as its owner, a host view titled with the message name
        /// is opened, and then the content is loaded into it; the message state stays as
        /// ProcessMessage set it.
        /// </summary>
        private void OpenAutoBalancingRuleset(HandleContentMessage pluginMessage)
        {
            var viewModel = new BalancingRulesetEditorViewModel(this);

            var view = new AutoBalancingRulesetEditorView
            {
                DataContext = viewModel
            };

            _contentEditorPlugin.CommunicationManager.CreateView("Auto Balancing Editor - [" + pluginMessage.Name + "]", view, _contentEditorPlugin.Icon);
            viewModel.OpenContent(pluginMessage);
        }

        /// <summary>
        /// The lookup and parsing run inside DoBusyAction, and the editor view itself is built back
        /// on the UI thread.
        /// </summary>
        private void OpenDefinition(HandleContentMessage pluginMessage)
        {
            DoBusyAction(() =>
            {
                // The map is chosen from the file path. With no known map, or with null
                // definitions, it returns without opening a view or changing the message state.
                var map = _definitionService.GetMapByFilePath(pluginMessage.FileContextMessage.FileName);
                if (map == null)
                {
                    return;
                }

                var definitionDatabase = _definitionService.GetDefinitionDatabaseByMap(map);
                IEnumerable<NeocronDefinitionBase> definitions;
                // Content from a virtual file system context is taken from the shared definition
                // pool by map type; otherwise the message's raw Content bytes are parsed by the
                // map's database.
                if (pluginMessage.VirtualFileSystemContext != null)
                {
                    definitions = IoC.Get<IDefinitionPoolService>().GetEntriesByMapType(map.GetType(), pluginMessage.VirtualFileSystemContext);
                }
                else
                {
                    definitions = definitionDatabase.GetAsBase(pluginMessage.Content);
                }

                if (definitions == null)
                {
                    return;
                }

                ExecuteInUiThread(() =>
                {
                    var editorView = new GeneralEditorView
                    {
                        DataContext = new GeneralEditorViewModel(definitions.ToList(), pluginMessage, definitionDatabase, this)
                    };

                    _contentEditorPlugin.CommunicationManager.CreateView("General Editor [" + pluginMessage.Name + "]", editorView, _contentEditorPlugin.Icon);
                }, DispatcherPriority.Background);

                // Set once the view creation is queued, not after the view exists.
                pluginMessage.State = PluginMessageTypeState.Processed;
            }, null, "Opening definition...", true);
        }

        /// <summary>
        /// Blank paths and folders without GameEd.exe are ignored with no feedback; only a valid
        /// folder replaces the setting and is saved.
        /// </summary>
        public void SetCwetPath(string cwetPath)
        {
            if (string.IsNullOrWhiteSpace(cwetPath))
            {
                return;
            }

            if (!File.Exists(Path.Combine(cwetPath, "GameEd.exe")))
            {
                return;
            }

            _settings.CwetPath = cwetPath;

            SettingsManager.SaveSettings(_settings);
        }

        public INeocronSuitePlugin GetPlugin()
        {
            return _contentEditorPlugin;
        }
    }
}
