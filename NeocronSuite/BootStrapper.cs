/*
 * Drives application startup as one static sequence run from Initialize. It records the
 * dispatcher, exits if another process with the same name is already running (handing a file
 * argument to it first), raises the thread-pool minimum and shows the profile dialog modally. It
 * then shows the main window, status view and splash screen, registers file associations, builds
 * the session service and main view model, and loads plugins through PluginService. Finally it
 * wires a HostCommunicationManager between the plugins and the view model and opens any
 * command-line files. The static properties filled along the way are read elsewhere, so they hold
 * values only after Initialize has reached the matching step.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NeocronSuite.Contracts;
using NeocronSuite.Core;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Views;
using uneX.Hurricane;
using NeocronSuite.ViewModels;
using NeocronSuite.Contracts.InterProcessCommunication;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using uneX.Hurricane.InterOp.WinApi;
using uneX.Hurricane.InterOp.WinApi.Structs;
using uneX.Hurricane.InterOp.Windows;
using System.Reflection;
using uneX.Hurricane.Extensions;
using Color = System.Drawing.Color;
using Application = System.Windows.Forms.Application;
using NeocronSuite.Core.Data;
using Thickness = System.Windows.Thickness;
using Image = System.Windows.Controls.Image;
using SplashScreen = NeocronSuite.Views.SplashScreen;
using NeocronSuite.Services;

namespace NeocronSuite
{
    public static class BootStrapper
    {
        public static NeocronSuite.Core.HostCommunicationManager HostCommunicationManager { get; private set; }

        public static PluginService PluginService { get; private set; }

        public static NeocronSuiteMainViewModel NeocronSuiteMainViewModel { get; set; }

        public static MainWindow MainWindow { get; private set; }

        /// <summary>
        /// Assigned in Initialize before the first UpdateStatus call; UpdateStatus dereferences it,
        /// so status updates cannot run before that point.
        /// </summary>
        private static SplashScreen _splashScreen;

        public static void Initialize(System.Windows.Threading.Dispatcher dispatcher, MainWindow window)
        {
            Statics.Dispatcher = dispatcher;
            // The container is scanned again after the window shows and before plugins start, so
            // assemblies loaded in between are registered as well.
            IoC.Scan(AppDomain.CurrentDomain.GetAssemblies());
            
            // Runs before any window exists, so a second instance exits without showing UI.
            CheckInstance();

            SetThreading();

            // this is currently impleemted within a dialog - just for developing the ui profiles and layout ...
             try
            {
                var dialog = new ProfileSelectorView();
                // Pressing this dialog's close button ends the whole process, so startup continues
                // only when the dialog is dismissed some other way.
                dialog.OnCloseButtonPressed += ProfilesDialog_OnCloseButtonPressed;
                dialog.ShowDialog();
            }
            catch (Exception)
            {
                // ignore
            }

            MainWindow = window;

            Statics.MainWindow = window;

            window.Show(); // show the main form - the splashscreen will be shown afterwards also

            // Switches the main window's composition target to software-only rendering. This has
            // to follow Show, because an HwndSource exists only once the window has a handle.
            UseHardwareAcceleration(false);

            IoC.Scan(AppDomain.CurrentDomain.GetAssemblies());

            Statics.StatusView = new StatusView
            {
                Owner = window,
            };

            // first message overall ...
            Statics.ShowMessage("Initializing Neocron Suite...");

            _splashScreen = new SplashScreen {VersionTag = {Text = $"{typeof (BootStrapper).Assembly.GetName().Version} BETA"}};
            _splashScreen.Show();

            UpdateStatus($"Initializing ...");

            // create new file associations (for easier start - ncab for instance via shell)...
            UpdateStatus($"Create file associations...");
            CreateAssociations();

            UpdateStatus($"Initializing proxy service...");

            UpdateStatus($"Initializing web backend ...");
            Statics.SessionService = new SessionService();
            NeocronSuiteMainViewModel = new NeocronSuiteMainViewModel();

            UpdateStatus($"Initialize plugins ...");
            IoC.Scan(AppDomain.CurrentDomain.GetAssemblies());
            // The callback runs once per loaded plugin and is queued on the UI thread at
            // Background priority. It adds the plugin's 16x16 icon to the splash screen and shows
            // its name. It pumps pending messages so the splash repaints, then registers the
            // plugin with the main view model.
            PluginService = new PluginService(plugin =>
            {
                Statics.ExecuteInUiThread(() =>
                {
                    _splashScreen.WrapPanel.Children.Add(new Image { Margin = new Thickness(2, 0, 0, 0), Width = 16, Height = 16, Source = plugin.Icon });

                    UpdateStatus($"Initialize {plugin.Name} ...");
                    _splashScreen.UpdateLayout();
                    Application.DoEvents();

                    NeocronSuiteMainViewModel.AddPlugin(plugin);
                }, System.Windows.Threading.DispatcherPriority.Background);
            });
            // The action delegate routes host requests back into PluginService; the lambda reads
            // the property when it is called, by which time PluginService is assigned.
            HostCommunicationManager = new Core.HostCommunicationManager(NeocronSuiteMainViewModel.DockManagerMainViewModel, NeocronSuiteMainViewModel.RibbonViewModel, x => PluginService.RequestAction(x), Statics.Dispatcher);
            Statics.HostCommunicationManager = HostCommunicationManager;

            // The manager is stored in Statics before this call, so plugins initialised here can
            // reach it through either reference.
            PluginService.Initialize(HostCommunicationManager, null);

            UpdateStatus($"Initialize view ...");

            Statics.MainViewModel = NeocronSuiteMainViewModel;
            window.DataContext = NeocronSuiteMainViewModel;

            UpdateStatus($"Finishing ...");

            HostCommunicationManager.SendMessageToNeocron($"Neocron Suite ({typeof (BootStrapper).Assembly.GetName().Version}) started & connected");

            // open files if started with shell or cmd line...
            var args = Environment.GetCommandLineArgs();
            // Index 0 is the executable path; it is blanked so that only the real arguments are
            // opened as files. With only the executable path present, nothing is opened.
            if (args != null && args.Length > 1)
            {
                args[0] = string.Empty;
                Statics.OpenFiles(args);
            }

            _splashScreen.Hide();
        }
        
        private static void ProfilesDialog_OnCloseButtonPressed(object sender, MouseButtonEventArgs e)
        {
            Environment.Exit(0);
        }


        private static void UseHardwareAcceleration(bool enabled)
        {
            try
            {
                if (MainWindow != null)
                {
                    // FromVisual gives null when the window has no presentation source, and the
                    // null check covers that case.
                    var source = PresentationSource.FromVisual(MainWindow) as HwndSource;
                    if (source != null) source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            }
            catch (Exception)
            {
            }
        }

        public static void ShowProfileDialog()
        {
            try
            {
                var view = new ProfileSelectorView();
                view.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private static void CheckInstance()
        {
            var currentProcess = Process.GetCurrentProcess();

            // The ".vshost" suffix is stripped, so names compare equal whether or not the process
            // runs under that host.
            var currentProcessName = currentProcess.ProcessName.Replace(".vshost", string.Empty);
            var processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                // Reading another process can throw, for example with a different permission
                // level; that process is skipped and the scan continues.
                try
                {
                    // Other processes have the suffix stripped only while a debugger is attached,
                    // so that their names match the already stripped current name.
                    var processName = Debugger.IsAttached ? process.ProcessName.Replace(".vshost", string.Empty) : process.ProcessName;
                    if (processName == currentProcessName
                        && process.Id != currentProcess.Id)
                    {
                        // Only args[1] is forwarded. This instance then exits whether or not
                        // anything was sent.
                        var args = Environment.GetCommandLineArgs();
                        if (args != null && args.Length > 1)
                        {
                            ForwardCommand(process, args);
                        }

                        Environment.Exit(0);
                    }
                }
                catch (Exception)
                {
                    // see on access to other processes with diff permission level ...
                }
            }
        }

        private static void ForwardCommand(Process process, System.Collections.Generic.IReadOnlyList<string> args)
        {
            // The text args[1] is marshalled into unmanaged memory, and its pointer goes into a
            // COPYDATASTRUCT whose cbData is the message structure's size. That structure is
            // itself marshalled and sent to the other process's main window.
            var wnd = process.MainWindowHandle;
            var ptr = new InterProcessTextMessage { Text = args[1] }.ToStructurePointer();
            var cds = new COPYDATASTRUCT
            {
                dwData = wnd,
                lpData = ptr,
                cbData = Marshal.SizeOf(typeof(InterProcessTextMessage))
            }.ToStructurePointer();

            // SendMessage blocks until the other window has handled it.
            User32.SendMessage(wnd, MainWindow.WmCopyData, IntPtr.Zero, cds);
        }

        private static void CreateAssociations()
        {
            // Each call registers one extension under the shared program id "NeocronSuite" with
            // its own description.
            CreateAssociation(".act", "Genesis 3D Model File");
            CreateAssociation(".def", "Neocron Definition Database");
            CreateAssociation(".bsp", "Genesis 3D World File");
            CreateAssociation(".ncabt", "Neocron Auto-Balancing Ruleset");
            CreateAssociation(".csi", "Neocron Character System Data Blob");
        }

        private static void CreateAssociation(string extension, string desc)
        {
            try
            {
                var progId = "NeocronSuite";
                var assoc = new FileAssociationInfo(extension);
                // An existing association is left as it is, and the program entry is then looked
                // up under whatever ProgID the extension already has.
                if (!assoc.Exists)
                {
                    assoc.Create(progId);
                    assoc.ContentType = "application/octet-stream";
                    assoc.OpenWithList = new[] {"NeocronSuite.exe"};
                }
                var progInfo = new ProgramAssociationInfo(assoc.ProgID);
                if (!progInfo.Exists)
                {
                    // The Open verb starts this assembly's file with the clicked path quoted as
                    // its only argument. On a later start that path arrives as args[1] and is
                    // opened, or is forwarded if an instance is already running.
                    progInfo.Create(desc,
                        new ProgramVerb("Open", $"\"{typeof (BootStrapper).Assembly.AssemblyFile()}\" \"%1\""));
                }
            }
            catch (Exception)
            {
                //handle? naah ...
            }
        }

        /// <summary>
        /// Called before each client-interface or dynamic-update request. It does nothing unless
        /// the setting is on and no proxy process is found; otherwise it starts the proxy from the
        /// assembly folder.
        /// </summary>
        public static void InitializeProxyService()
        {
            if (SettingsManager.Settings.Use32BitProxy)
            {
                if (!IsProxyRunning())
                {
                    try
                    {
                        var sInfo = new ProcessStartInfo
                        {
                            CreateNoWindow = true,
                            UseShellExecute = true,
                            FileName = "Ncs32BitProxy.exe",
                            WorkingDirectory = typeof(BootStrapper).Assembly.AssemblyPath()
                        };

                        // On OS major version 6 and above the proxy is started through the "runas"
                        // verb, which requires UseShellExecute to be true as set above.
                        if (Environment.OSVersion.Version.Major >= 6)
                        {
                            sInfo.Verb = "runas";
                        }

                        Process.Start(sInfo);

                        // Blocks the calling thread for five seconds after starting the process,
                        // before the caller goes on to use the services.
                        Thread.Sleep(5000);

                        EtablishBindings();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        private static void EtablishBindings()
        {
        }

        private static bool IsProxyRunning()
        {
            // Case-insensitive substring match, so any process whose name contains the proxy name
            // counts as running.
            return Process.GetProcesses().Any(process => process.ProcessName.ToLower().Contains("Ncs32BitProxy".ToLower()));
        }

        private static void SetThreading()
        {
            int workerThreads, ioThreads;
            ThreadPool.GetMinThreads(out workerThreads, out ioThreads);

            // Raises the worker-thread minimum to 16 and keeps the I/O minimum unchanged. The pool
            // then creates up to 16 workers on demand without its usual throttled growth.
            ThreadPool.SetMinThreads(16, ioThreads);
        }

        private static void UpdateStatus(string text)
        {
            // Forces an immediate layout pass on the text and the splash window, since startup
            // keeps the UI thread busy between updates.
            _splashScreen.StatusText.Text = text;
            _splashScreen.StatusText.UpdateLayout();
            _splashScreen.UpdateLayout();
        }
    }
}
