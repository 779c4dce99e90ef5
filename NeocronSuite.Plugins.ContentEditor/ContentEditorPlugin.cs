/*
 * Plugs a set of content editing tools into the host. The constructor fixes the plugin's identity
 * and icons, and Start registers ribbon buttons that each open a new editor view through
 * CommunicationManager. CanHandleMessage tells the host which file endings get a menu entry and
 * what that entry says. HandlePluginMessage opens viewers for file content the host passes in,
 * keyed on the same endings. Start must run before HandlePluginMessage, because it creates the
 * MainViewModel that every message is first forwarded to. Viewer windows are built inside
 * Statics.ExecuteInUiThread at background priority, and the message is marked Processed right
 * after that work is handed off.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using Neocron.Pegasus.Media.Imaging.Contracts;
using Neocron.Pegasus.Media.Imaging.Enums;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.ContentEditor.ViewModels;
using NeocronSuite.Plugins.ContentEditor.Views;
using uneX.Hurricane;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor
{
    public class ContentEditorPlugin : NeocronSuitePluginBase
    {
        /// <summary>
        /// Created in Start with this plugin passed in; it receives every plugin message first and
        /// gets the CWET folder chosen from the ribbon.
        /// </summary>
        private MainViewModel _mainViewModel;
        /// <summary>
        /// Null until the Dynamic Scripts button is first clicked; each click replaces it, so only
        /// the most recently opened script editor gets messages forwarded.
        /// </summary>
        private DynamicScriptEditorViewModel _dynamicScriptEditorViewModel;
        /// <summary>
        /// Tab icon for Texture Manager views; the other views use Icon.
        /// </summary>
        public ImageSource TextureManagerIcon { get; set; }

        /// <summary>
        /// Name, DisplayName, Version and Icon are get-only overrides, so this constructor is the
        /// only place they can be set, and Version is read from this plugin's own assembly.
        /// </summary>
        public ContentEditorPlugin()
        {
            Name = "Content Editing Tools";
            DisplayName = "Content Editing Tools";
            Version = GetType().Assembly.GetName().Version;
            Icon = ImageSourceHelper.GetResourceImage("/Assets/Icons/neocron.ico");
            // The host reads this flag to decide whether to skip its standard UI creation; this
            // plugin's views come from the ribbon buttons in Start and from HandlePluginMessage.
            SupressStandardUiCreation = true;

            TextureManagerIcon = ImageSourceHelper.GetResourceImage("/Assets/Icons/TextureEditor.png");
        }

        public override string Name { get; }

        public override string DisplayName { get; }

        public override Version Version { get; }

        public override ImageSource Icon { get; }

        /// <summary>
        /// Start and every view-opening handler call through this, so the host must assign it
        /// before Start runs.
        /// </summary>
        public override IHostCommunicationManager CommunicationManager { get; set; }

        public override bool SupressStandardUiCreation { get; set; }

        /// <summary>
        /// Each button's handler runs on click, not here, and builds a fresh view every time, so
        /// repeated clicks open several independent editors; all seven buttons go to the general
        /// tab with the same final argument 0.
        /// </summary>
        public override void Start()
        {
            // Must exist before any message arrives, since HandlePluginMessage calls it without a
            // null check.
            _mainViewModel = new MainViewModel(this);

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Texture Manager", ImageSourceHelper.GetResourceImage("/Assets/Icons/texture.png"),
                x =>
                {
                    Views.TextureEditor textureEditorView = new TextureEditor();
                    // The ribbon button shows texture.png, but the opened view uses
                    // TextureManagerIcon; no DataContext is set here.
                    CommunicationManager.CreateView("Texture Manager", textureEditorView, TextureManagerIcon, string.Empty, true);
                },
                0);

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Dynamic Scripts", ImageSourceHelper.GetResourceImage("/Assets/Icons/dynamicscript.png"),
                x =>
                {
                    Views.DynamicScriptEditor dynamicScriptEditorView = new DynamicScriptEditor();
                    // Kept in a field, unlike the other editors' view models, so
                    // HandlePluginMessage can forward messages to the open script editor.
                    _dynamicScriptEditorViewModel = new DynamicScriptEditorViewModel();
                    dynamicScriptEditorView.DataContext = _dynamicScriptEditorViewModel;
                    CommunicationManager.CreateView("Dynamic Scripts Editor", dynamicScriptEditorView, Icon, string.Empty, true);
                },
                0);

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Server Worlds", ImageSourceHelper.GetResourceImage("/Assets/Icons/worlds.png"),
                x =>
                {
                    // OnlineWorldEditor sets its own view model in its constructor, so this
                    // handler only builds the view and shows it.
                    var onlineWorldEditorView = new OnlineWorldEditor();
                    CommunicationManager.CreateView("Server Worlds Editor", onlineWorldEditorView, Icon, string.Empty, true);
                },
                0);

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Configure CWET", ImageSourceHelper.GetResourceImage("/Assets/Icons/cwet.png"),
                                x =>
                                {
                                    // The using declaration disposes the dialog when the click
                                    // handler returns.
                                    using var fdlg = new FolderBrowserDialog();

                                    // Only OK passes a path on; cancelling or closing the dialog
                                    // makes no SetCwetPath call.
                                    if (fdlg.ShowDialog() == DialogResult.OK)
                                    {
                                        _mainViewModel.SetCwetPath(fdlg.SelectedPath);
                                    }
                                },
                                0);
            // The Weapon, Item and NPC buttons reuse the plugin Icon on the ribbon instead of a
            // dedicated image.
            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Weapon Editor", Icon,
                x =>
                {
                    // WeaponEditorView and ItemEditorView set their own DataContext in their
                    // constructors, so no view model is passed in here.
                    WeaponEditorView weaponEditorView = new WeaponEditorView();
                    CommunicationManager.CreateView("Weapon Editor", weaponEditorView, Icon, string.Empty, true);
                },
                0);
            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Item Editor", Icon,
                x =>
                {
                    ItemEditorView itemEditorView = new ItemEditorView();
                    CommunicationManager.CreateView("Item Editor", itemEditorView, Icon, string.Empty, true);
                },
                0);
            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "NPC Editor", Icon,
                x =>
                {
                    NpcEditorView npcEditorView = new NpcEditorView();
                    CommunicationManager.CreateView("NPC Editor", npcEditorView, Icon, string.Empty, true);
                },
                0);
        }

        public override void Stop()
        {
        }

        public override void Show()
        {
        }

        public override void Hide()
        {
        }

        /// <summary>
        /// Every message goes to MainViewModel and then, if a script editor has been opened, to its
        /// view model, before this method looks at the type itself; only OpenFileContent is handled
        /// here, and other types pass through the switch untouched.
        /// </summary>
        public override void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage)
        {
            _mainViewModel.ProcessMessage(pluginMessage);
            _dynamicScriptEditorViewModel?.ProcessMessage(pluginMessage);
            switch (pluginMessage.Type)
            {
                case PluginMessageType.OpenFileContent:
                    // A direct cast, so an OpenFileContent message of any other class throws
                    // InvalidCastException.
                    var openFileContentMessage = (HandleContentMessage)pluginMessage;
                    // Endings are compared after ToLower, so "Ship.ACT" becomes "ship.act" and
                    // matches. The .act, .csi and image checks are separate ifs, not else-if, but
                    // their endings don't overlap, so at most one viewer opens per message.
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".act"))
                    {
                        // Null content opens nothing and leaves State unchanged, so the message is
                        // not marked Processed.
                        if (openFileContentMessage.Content != null)
                        {
                            // The view is built through ExecuteInUiThread at Background priority,
                            // and the lambda captures the message, so Content and the names are
                            // read when that work runs.
                            Statics.ExecuteInUiThread(() =>
                            {
                                // FileName comes from FileContextMessage, while the tab title uses
                                // the message's own Name.
                                ActorViewer.ActorViewer actorViewer = new ActorViewer.ActorViewer { DataContext = new ActorViewerViewModel { ModelData = openFileContentMessage.Content, FileName = openFileContentMessage.FileContextMessage.FileName } };
                                CommunicationManager.CreateView("Actor Viewer - " + openFileContentMessage.Name, actorViewer, Icon, string.Empty, true);
                            }, DispatcherPriority.Background);
                            // Set on the calling thread right after the UI work is handed off, not
                            // after the view is shown.
                            openFileContentMessage.State = PluginMessageTypeState.Processed;
                        }
                    }
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".csi"))
                    {
                        if (openFileContentMessage.Content != null)
                        {
                            Statics.ExecuteInUiThread(() =>
                            {
                                // Unlike the actor viewer, the character editor's view model loads
                                // from the whole message, not only its Content.
                                var vm = new ViewModels.CharacterEditor.CharacterEditorViewModel();
                                vm.Load(openFileContentMessage);
                                CharacterEditorView characterEditor = new CharacterEditorView { DataContext = vm };
                                CommunicationManager.CreateView("Character Editor - " + openFileContentMessage.Name, characterEditor, Icon, string.Empty, true);
                            }, DispatcherPriority.Background);
                            openFileContentMessage.State = PluginMessageTypeState.Processed;
                        }
                    }
                    // Called for every OpenFileContent message; it repeats the ending and
                    // null-content checks itself.
                    HandleImageFormts(openFileContentMessage);
                    break;
            }
        }

        /// <summary>
        /// Picks a decoder type from the file ending and shows the result in a new ImageViewer
        /// titled "Image - " plus the message name. The branches differ only in the
        /// PegasusBitmapType passed to IImageProcessor.Get: BMP for .bmp, .png, .gif, .jpg, .tif
        /// and .tiff, DDS for .dds, GEBMP for .gebmp and Neocron for .pgbm.
        /// </summary>
        private void HandleImageFormts(HandleContentMessage openFileContentMessage)
        {
            // No two groups overlap: "a.gebmp" ends with "ebmp", not ".bmp", so it reaches only
            // the GEBMP branch.
            if (openFileContentMessage.ContentType.ToLower().EndsWith(".bmp") || openFileContentMessage.ContentType.ToLower().EndsWith(".png")
                || openFileContentMessage.ContentType.ToLower().EndsWith(".gif") || openFileContentMessage.ContentType.ToLower().EndsWith(".jpg")
                || openFileContentMessage.ContentType.ToLower().EndsWith(".tif") || openFileContentMessage.ContentType.ToLower().EndsWith(".tiff"))
            {
                if (openFileContentMessage.Content != null)
                {
                    Statics.ExecuteInUiThread(() =>
                    {
                        // The processor is resolved from the IoC container on the UI thread each
                        // time a viewer opens.
                        var converter = IoC.Required<IImageProcessor>();
                        ImageViewerViewModel viewerViewModel = new ImageViewerViewModel();
                        var image = converter.Get(openFileContentMessage.Content, PegasusBitmapType.BMP);
                        viewerViewModel.Show(image);
                        ImageViewer viewer = new ImageViewer { DataContext = viewerViewModel };
                        CommunicationManager.CreateView("Image - " + openFileContentMessage.Name, viewer, Icon, string.Empty, true);
                    }, DispatcherPriority.Background);
                    // As in the other branches, Processed is set without waiting for the decode to
                    // run.
                    openFileContentMessage.State = PluginMessageTypeState.Processed;
                }
            }
            if (openFileContentMessage.ContentType.ToLower().EndsWith(".dds"))
            {
                if (openFileContentMessage.Content != null)
                {
                    Statics.ExecuteInUiThread(() =>
                    {
                        var converter = IoC.Required<IImageProcessor>();
                        ImageViewerViewModel viewerViewModel = new ImageViewerViewModel();
                        var image = converter.Get(openFileContentMessage.Content, PegasusBitmapType.DDS);
                        viewerViewModel.Show(image);
                        ImageViewer viewer = new ImageViewer { DataContext = viewerViewModel };
                        CommunicationManager.CreateView("Image - " + openFileContentMessage.Name, viewer, Icon, string.Empty, true);
                    }, DispatcherPriority.Background);
                    openFileContentMessage.State = PluginMessageTypeState.Processed;
                }
            }
            if (openFileContentMessage.ContentType.ToLower().EndsWith(".gebmp"))
            {
                if (openFileContentMessage.Content != null)
                {
                    Statics.ExecuteInUiThread(() =>
                    {
                        var converter = IoC.Required<IImageProcessor>();
                        ImageViewerViewModel viewerViewModel = new ImageViewerViewModel();
                        var image = converter.Get(openFileContentMessage.Content, PegasusBitmapType.GEBMP);
                        viewerViewModel.Show(image);
                        ImageViewer viewer = new ImageViewer { DataContext = viewerViewModel };
                        CommunicationManager.CreateView("Image - " + openFileContentMessage.Name, viewer, Icon, string.Empty, true);
                    }, DispatcherPriority.Background);
                    openFileContentMessage.State = PluginMessageTypeState.Processed;
                }
            }
            if (openFileContentMessage.ContentType.ToLower().EndsWith(".pgbm"))
            {
                if (openFileContentMessage.Content != null)
                {
                    Statics.ExecuteInUiThread(() =>
                    {
                        var converter = IoC.Required<IImageProcessor>();
                        ImageViewerViewModel viewerViewModel = new ImageViewerViewModel();
                        // The .pgbm ending maps to PegasusBitmapType.Neocron.
                        var image = converter.Get(openFileContentMessage.Content, PegasusBitmapType.Neocron);
                        viewerViewModel.Show(image);
                        ImageViewer viewer = new ImageViewer { DataContext = viewerViewModel };
                        CommunicationManager.CreateView("Image - " + openFileContentMessage.Name, viewer, Icon, string.Empty, true);
                    }, DispatcherPriority.Background);
                    openFileContentMessage.State = PluginMessageTypeState.Processed;
                }
            }
        }

        /// <summary>
        /// Returns a menu caption for endings this plugin offers, or null if it doesn't handle the
        /// message. Endings are checked in order and the first match wins, so ".tiff" can never
        /// match the ".tif" check. Some endings offered here (.dat, .def, .ini, .ncabt) are opened
        /// by MainViewModel.ProcessMessage, which HandlePluginMessage calls first.
        /// </summary>
        public override CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage)
        {
            switch (pluginMessage.Type)
            {
                case PluginMessageType.OpenFileContent:
                    var openFileContentMessage = (HandleContentMessage)pluginMessage;
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".bmp"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".dds"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".gebmp"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".pgbm"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".png"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".gif"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".jpg"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".tif"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".tiff"))
                        return new CanHandleRequestResult("Open with Image Viewer...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".dat"))
                        return new CanHandleRequestResult("Open with CWET...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".act"))
                        return new CanHandleRequestResult("View actor...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".def"))
                        return new CanHandleRequestResult("Open with generic DEF-Editor...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".ini"))
                        return new CanHandleRequestResult("Open with generic INI-Editor...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".ncabt"))
                        return new CanHandleRequestResult("Open with Neocron Auto-Balancing Ruleset Editor...");
                    if (openFileContentMessage.ContentType.ToLower().EndsWith(".csi"))
                        return new CanHandleRequestResult("Open with Neocron Character Editor...");
                    break;
                // Upload triggers get an answer only for .lua content; any other ending breaks out
                // and returns null.
                case PluginMessageType.ItContentUploadTrigger:
                    var handleContentMessage = (HandleContentMessage)pluginMessage;
                    if (handleContentMessage.ContentType.ToLower().EndsWith(".lua"))
                        return new CanHandleRequestResult("Upload dynamic script...");
                    break;
            }
            // Null means this plugin offers nothing for the message, which holds for every message
            // type besides the two above.
            return null;
        }

        public override void SaveNow()
        {
        }
    }
}
