/*
 * Implements the suite's built-in plugin. Start adds three ribbon buttons (login, forced garbage
 * collection and proxy toggle), hooks process-wide exception logging and restores the docking
 * layout from Panels.config; Stop writes the layout back. CanHandleMessage accepts request,
 * host-application, client-interface and dynamic-update messages, plus file I/O messages whose
 * file name contains a colon, and HandlePluginMessage then dispatches on the message type. Host
 * requests drive the main view model, status view and progress display, and file requests read or
 * write whole files. Client and dynamic-update requests make sure the proxy process is running,
 * then call WCF services. Outcomes are reported by setting State, and sometimes Exception, on the
 * message itself.
 */
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Exceptions;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Core;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.Messages;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Media;
using uneX.Hurricane;
using uneX.Hurricane.Communication.Wcf;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.Xaml;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using MessageBox = System.Windows.MessageBox;
using CommunicationResult = NeocronSuite.DynamicUpdaterService.CommunicationResult;
using Color = System.Drawing.Color;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using NeocronSuite.NconService;
using NeocronSuite.ViewModels;
using NeocronSuite.Views;
using NeocronSuite.Contracts.Constants;
using NeocronSuite.DynamicUpdaterService;

namespace NeocronSuite
{
    public class SuiteCorePlugin : INeocronSuitePlugin
    {
        /// <summary>
        /// Both channel managers are created with the plugin, and every request goes through their
        /// Instance property.
        /// </summary>
        private readonly ClientChannelManager<NconServiceClient, INconService> _nconService = new ClientChannelManager<NconServiceClient, INconService>();
        private readonly ClientChannelManager<DynamicUpdaterServiceClient, IDynamicUpdaterService> _dynamicUpdateService = new ClientChannelManager<DynamicUpdaterServiceClient, IDynamicUpdaterService>();
        /// <summary>
        /// A relative path, so the layout file is resolved against the current working directory
        /// rather than the assembly folder.
        /// </summary>
        private const string LAYOUT_CONFIG = "Panels.config";

        public SuiteCorePlugin()
        {
            this.Name = "Neocron Suite Core Plugin";
            this.DisplayName = "Neocron Suite Core Service";
            this.Version = GetType().Assembly.GetName().Version;
            this.Icon = ImageSourceHelper.GetResourceImage("/Assets/Icons/nc_40.png");
            // Set to true; Start creates this plugin's ribbon buttons itself.
            this.SupressStandardUiCreation = true;
        }

        /// <summary>
        /// Gets the plugin´s name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the plugin´s display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the plugin´s version.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        ///  Gets the plugin´s icon.
        /// </summary>
        public ImageSource Icon { get; private set; }

        /// <summary>
        ///  Gets and sets the host communication manager.
        /// </summary>
        public IHostCommunicationManager CommunicationManager { get; set; }

        /// <summary>
        ///  Gets and sets whether the standard UI creation is suppressed.
        /// </summary>
        public bool SupressStandardUiCreation
        {
            get;
            set;
        }

        /// <summary>
        /// Starts the plugin.
        /// </summary>
        public void Start()
        {
            // Opens the login dialog modally, centred over the main window and bound to the
            // LoginViewModel of the suite's main view model taken from Statics.
            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Member Login", ImageSourceHelper.GetResourceImage("/Assets/Icons/login.png"), x =>
            {
                var vm = Statics.MainViewModel as NeocronSuiteMainViewModel;

                var loginWindow = new LoginWindow()
                {
                    Owner = Statics.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    DataContext = vm.LoginViewModel
                };

                loginWindow.ShowDialog();
            });

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Collect Garbage [DEBUG]", ImageSourceHelper.GetResourceImage("/Assets/Icons/garbage.png"), x =>
            {
                try
                {
                    // Generation 2 is collected first, which already includes the younger
                    // generations, and then 1 and 0 are forced in turn.
                    GC.Collect(2, GCCollectionMode.Forced);
                    GC.Collect(1, GCCollectionMode.Forced);
                    GC.Collect(0, GCCollectionMode.Forced);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });

            CommunicationManager.CreateRibbonButton(CommunicationManager.GeneralTab(), "Toggle Proxy Service", ImageSourceHelper.GetResourceImage("/Assets/Icons/proxy.png"), x =>
            {
                try
                {
                    // The flipped value is saved at once. It affects only later requests, because
                    // InitializeProxyService reads it each time and never stops a proxy that is
                    // already running.
                    SettingsManager.Settings.Use32BitProxy = !SettingsManager.Settings.Use32BitProxy;

                    SettingsManager.SaveSettings();

                    MessageBox.Show(SettingsManager.Settings.Use32BitProxy
                        ? "Neocron 32 Bit Proxy enabled"
                        : "Neocron 32 Bit Proxy disabled - You are not able to connect with the Neocron Client or send 'Dynamic Updates'.", "32Bit Proxy Service", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });

            // Every first-chance exception is logged as a warning, including those that are later
            // caught and swallowed, such as in the startup code.
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Reads BootStrapper.MainWindow, so Start has to run after the main window has been
            // assigned.
            LoadLayout(BootStrapper.MainWindow.DockManager);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            CommunicationManager.Log($"Unhandled exception: '{e.ExceptionObject}'",LogLevel.Fatal);
        }

        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            CommunicationManager.Log($"First chance exception: {e.Exception}",LogLevel.Warning);
        }

        /// <summary>
        /// Stops the plugin.
        /// </summary>
        public void Stop()
        {
            // Overwrites Panels.config with the current dock layout; an exception while writing
            // propagates to the caller of Stop.
            SaveLayout(BootStrapper.MainWindow.DockManager);
        }

        /// <summary>
        /// Shows the plugin.
        /// </summary>
        public void Show()
        {
        }

        /// <summary>
        /// Hides the plugin.
        /// </summary>
        public void Hide()
        {
        }

        private static void LoadLayout(DockingManager dockingManager)
        {
            var layoutSerializer = new XmlLayoutSerializer(dockingManager);
            layoutSerializer.LayoutSerializationCallback += (s, args) =>
            {
            };

            // Without a saved file, the layout already present in the window is kept.
            if (!File.Exists(LAYOUT_CONFIG)) return;

            try
            {
                using (var sr = new StreamReader(LAYOUT_CONFIG))
                {
                    // Deserialization errors are swallowed, leaving the docking manager with
                    // whatever layout it holds at that point.
                    layoutSerializer.Deserialize(sr);
                }
            }
            catch (Exception)
            { /* IGNORE AVALON EXCEPTION */ }
        }

        private static void SaveLayout(DockingManager dockingManager)
        {
            var layoutSerializer = new XmlLayoutSerializer(dockingManager);

            using (var sw = new StreamWriter(LAYOUT_CONFIG))
            {
                layoutSerializer.Serialize(sw);
            }
        }

        public void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage)
        {
            switch (pluginMessage.Type)
            {
                case PluginMessageType.Unknown:
                    //WE DO NOTHING HERE ... 
                    break;

                case PluginMessageType.Request:
                    // Plain requests are acknowledged with Success and need no further work.
                    pluginMessage.State = PluginMessageTypeState.Success;
                    break;

                case PluginMessageType.HostApplicationRequest:
                    ProcessHostApplicationRequests(pluginMessage);
                    break;

                case PluginMessageType.FileIoRequest:
                    {
                        // The type pattern leaves a FileIoRequest that is not a FileIoMessage
                        // untouched, with its State unchanged.
                        if (!(pluginMessage is FileIoMessage message))
                            break;

                        // Save writes Data to FileName and replaces any existing file; the outcome
                        // goes to State and to the log.
                        if (message.Action == IoActionType.Save)
                        {
                            try
                            {
                                File.WriteAllBytes(message.FileName, message.Data);
                                message.State = PluginMessageTypeState.Success;
                                CommunicationManager.Log("Save of " + message.FileName + " successfully");
                            }
                            catch (Exception ex)
                            {
                                message.State = PluginMessageTypeState.Failed;
                                CommunicationManager.Log("Could not save: " + message.FileName + " - Ex: " + ex, LogLevel.Warning);
                            }
                        }

                        if (message.Action == IoActionType.Open)
                        {
                            try
                            {
                                // Open loads the whole file into Data. On failure, Data keeps its
                                // previous value and State becomes Failed.
                                message.Data = File.ReadAllBytes(message.FileName);
                                message.State = PluginMessageTypeState.Success;
                                CommunicationManager.Log("Opening of " + message.FileName + " successfully");
                            }
                            catch (Exception ex)
                            {
                                message.State = PluginMessageTypeState.Failed;
                                CommunicationManager.Log("Could not open: " + message.FileName + " - Ex: " + ex, LogLevel.Warning);
                            }
                        }
                        break;
                    }
                case PluginMessageType.NeocronInterfaceRequest:
                    {
                        // This is a direct cast, so a message of this type that is not a
                        // NeocronClientActionMessage throws before the try block and the exception
                        // reaches the caller.
                        var message = (NeocronClientActionMessage)pluginMessage;
                        try
                        {
                            // Starts the proxy first if it is enabled and absent, which can block
                            // for five seconds.
                            BootStrapper.InitializeProxyService();

                            if (message.ActionType == NeocronClientActionType.SendMessage)
                            {
                                // The two async calls are started without being awaited, so their
                                // later failures do not reach State. SendCommand is synchronous,
                                // and its exceptions do land in the catch.
                                _nconService.Instance.SendTextMessageAsync(message.Message);
                            }

                            if (message.ActionType == NeocronClientActionType.SendColoredMessage)
                            {
                                _nconService.Instance.SendTextColorAsync(message.Color);
                            }

                            if (message.ActionType == NeocronClientActionType.SendRawMessage)
                            {
                                _nconService.Instance.SendCommand(message.Message);
                            }

                            message.State = PluginMessageTypeState.Success;
                        }
                        catch (Exception e)
                        {
                            // Errors are wrapped in a PluginException and marked Error, whereas
                            // file I/O failures use Failed.
                            message.Exception = new PluginException("Failed to use the ncon interface", e);
                            message.State = PluginMessageTypeState.Error;
                        }
                    }
                    break;

                case PluginMessageType.DynamicUpdateRequest:
                    {
                        var message = (DynamicUpdateMessage)pluginMessage;
                        try
                        {
                            BootStrapper.InitializeProxyService();

                            if (message.ActionType == NeocronDynamicUpdateType.SendUpdate)
                            {
                                // Sends the definition together with the credentials, host, port
                                // and version. The result is reported later through the status
                                // line, not through this message.
                                var task = _dynamicUpdateService.Instance.SendUpdateAsync(message.UserName, message.Password, message.Host, message.Port, message.Definition, message.Version);
                                // When the task ends, a fault shows its base exception and a
                                // result with RequestSucceeded false shows its ExceptionMessage.
                                // Otherwise a line such as "<type> - <id> successfully updated."
                                // is shown; a null result shows nothing.
                                task.ContinueWith(result =>
                                {
                                    if (result.IsFaulted)
                                        Statics.HostCommunicationManager.SetStatus($"Error - {message.Definition.GetType().Name} - {message.Definition.Identifier} - {result.Exception.GetBaseException().Message}");
                                    else if (result.Result != null)
                                    {
                                        if (!result.Result.RequestSucceeded)
                                        {
                                            Statics.HostCommunicationManager.SetStatus($"Error - {message.Definition.GetType().Name} - {message.Definition.Identifier} - {result.Result.ExceptionMessage}");
                                        }
                                        else
                                        {
                                            Statics.HostCommunicationManager.SetStatus($"{message.Definition.GetType().Name} - {message.Definition.Identifier} successfully updated.");
                                        }
                                    }
                                    // The task is disposed inside its own continuation, which runs
                                    // only after the task has completed.
                                    task.Dispose();
                                });
                            }

                            // Success is set as soon as the send has started, before the update's
                            // outcome is known.
                            message.State = PluginMessageTypeState.Success;
                        }
                        catch (Exception e)
                        {
                            message.Exception = new PluginException("Failed to use the dynamic update interface", e);
                            message.State = PluginMessageTypeState.Error;
                        }
                    }
                    break;
            }
        }

        public CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage)
        {
            // Returning a result object accepts the message, and returning null declines it.
            if (pluginMessage.Type == PluginMessageType.Request) return new CanHandleRequestResult();

            if (pluginMessage.Type == PluginMessageType.HostApplicationRequest) return new CanHandleRequestResult();

            if (pluginMessage.Type == PluginMessageType.NeocronInterfaceRequest) return new CanHandleRequestResult();

            if (pluginMessage.Type == PluginMessageType.DynamicUpdateRequest) return new CanHandleRequestResult();

            // File I/O is accepted only when the name contains a colon, such as a drive-rooted
            // path. Names without one are declined here.
            if (pluginMessage is FileIoMessage m && pluginMessage.Type == PluginMessageType.FileIoRequest && m.FileName.Contains(":")) return new CanHandleRequestResult();

            return null;
        }

        private void ProcessHostApplicationRequests(INeocronSuitePluginMessage pluginMessage)
        {
            // Every listed action is applied in order, so a single message can set busy state,
            // status text, color and progress together.
            var hostMessage = (HostApplicationMessage) pluginMessage;
            // Resolved from the container once per message; only the two color actions use it.
            var statusUpdateService = IoC.Get<Contracts.Services.IStatusUpdateService>();
            foreach (var hostActionType in hostMessage.ActionTypes)
            {
                if (hostActionType == HostApplicationActionType.SetBusyState)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;

                    // IsBusy is set synchronously on the UI thread at Send priority, so it is
                    // applied before this call returns. The other view-model updates in this loop
                    // run on the calling thread.
                    Statics.Dispatcher.Invoke(() =>
                        BootStrapper.NeocronSuiteMainViewModel.IsBusy = hostMessage.IsBusy,
                        System.Windows.Threading.DispatcherPriority.Send);
                    continue;
                }

                if (hostActionType == HostApplicationActionType.SetStatusMessage)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;
                    BootStrapper.NeocronSuiteMainViewModel.StatusText = hostMessage.Message;
                    Statics.ShowMessage(hostMessage.Message);
                    continue;
                }

                if (hostActionType == HostApplicationActionType.SetErrorMessage)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;
                    BootStrapper.NeocronSuiteMainViewModel.StatusText = hostMessage.Message;
                    // Error messages pass false as the second ShowMessage argument, while question
                    // messages hide the message view instead.
                    Statics.ShowMessage(hostMessage.Message, false);
                    continue;
                }

                if (hostActionType == HostApplicationActionType.SetQuestionMessage)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;
                    BootStrapper.NeocronSuiteMainViewModel.StatusText = hostMessage.Message;
                    Statics.HideMessage();
                    continue;
                }

                if (hostActionType == HostApplicationActionType.SetStatusColor)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;
                    statusUpdateService.SetStatusColor(hostMessage.Color);
                    continue;
                }

                if (hostActionType == HostApplicationActionType.ResetStatusColor)
                {
                    pluginMessage.State = PluginMessageTypeState.Success;
                    statusUpdateService.ResetStatusColor();
                    continue;
                }

                if (hostActionType == HostApplicationActionType.UpdateView)
                {
                    // UpdateView forces a layout pass and pumps pending messages; it does not
                    // change State.
                    BootStrapper.MainWindow?.UpdateLayout();
                    ThreadExtensions.DoEvents();
                    continue;
                }

                // Any action type not handled above is skipped, and State is left unchanged.
                if (hostActionType != HostApplicationActionType.SetProgressBar)
                {
                    continue;
                }

                pluginMessage.State = PluginMessageTypeState.Success;
                var progressBar = hostMessage.ProgressBar;

                BootStrapper.NeocronSuiteMainViewModel.ShowProgressBar = progressBar.ShowProgressBar;
                BootStrapper.NeocronSuiteMainViewModel.ProgressBarMax = progressBar.Max;
                BootStrapper.NeocronSuiteMainViewModel.ProgressBarValue = progressBar.Value;

                // The percentage is Value over Max, rounded to a whole number. For example, Value
                // 37 and Max 120 give 30.83, which becomes 31. With Max 0 the float division gives
                // infinity or NaN, and the int cast does not yield a meaningful percentage.
                var percentage = (int) Math.Round((float) progressBar.Value/progressBar.Max*100f, 0);

                if (progressBar.ShowProgressBar)
                {
                    // The percentage goes to the status view only while the bar is shown;
                    // otherwise null is passed in its place.
                    Statics.UpdateProgress(percentage);
                }
                else
                {
                    Statics.UpdateProgress(null);
                }
            }
        }

        /// <summary>
        /// Saves the plugin.
        /// </summary>
        public void SaveNow()
        {
        }
    }
}
