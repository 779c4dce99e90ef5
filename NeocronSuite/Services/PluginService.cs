/*
 * Loads plugin instances from a configured folder, starts them and routes plugin messages to those
 * that accept them. Initialize resolves the plugin path from settings, lets an external type
 * activator create instances, moves the core plugin to the end of the list, and then gives each
 * plugin the host communication manager before starting it. RequestAction first passes a message
 * through the optional communication pipe. It then asks every plugin whether it can handle the
 * message and picks the receiver: the first taker for log messages, the only candidate, or one
 * chosen by the user in a selector window. StopPlugins stops the plugins in the same list order.
 */
namespace NeocronSuite.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Threading;

    using uneX.Hurricane.Extensions;
    using uneX.Hurricane.InterOp;
    using uneX.Hurricane.InterOp.EventArgs;
    using uneX.Hurricane.InterOp.Reflection;

    using NeocronSuite.Contracts;
    using NeocronSuite.Contracts.Logging;
    using NeocronSuite.Contracts.Messages;
    using PluginEnums = NeocronSuite.Contracts.PluginEnums;
    using NeocronSuite.Core;
    using NeocronSuite.Core.Helpers;
    using NeocronSuite.Core.Messages;
    using NeocronSuite.Core.Settings;
    using NeocronSuite.Views;

    public class PluginService
    {
        public PluginService()
        {
            
        }

        public List<INeocronSuitePlugin> Plugins { get; private set; }

        /// <summary>
        /// Optional callback invoked once for each instance the activator reports as loaded; it
        /// stays null when the parameterless constructor is used.
        /// </summary>
        private readonly System.Action<INeocronSuitePlugin> _loaded;

        public PluginService(System.Action<INeocronSuitePlugin> loaded)
        {
            _loaded = loaded;
        }

        /// <summary>
        /// Optional transform applied to every message in RequestAction before any plugin sees it;
        /// its return value replaces the message.
        /// </summary>
        private Func<INeocronSuitePluginMessage, INeocronSuitePluginMessage> _communicationPipe;

        public void Initialize(HostCommunicationManager hostCommunicationManager, Func<INeocronSuitePluginMessage, INeocronSuitePluginMessage> communicationPipe = null)
        {
            _communicationPipe = communicationPipe;

            CreateStandardTab(hostCommunicationManager);
            NeocronSuiteSettings settings = SettingsManager.Settings;
            // The whole setting is lower-cased before the placeholder is replaced, so any casing
            // of the placeholder matches: "%AppPath%\Plugins" becomes "%apppath%\plugins" and then
            // "<assembly path>\plugins".
            string path = settings.PluginPath.ToLower().Replace("%apppath%", this.GetType().Assembly.AssemblyPath());
            var externalTypeLoader = new ExternalTypeActivator<INeocronSuitePlugin>(path, settings.PluginFilePattern);
            // Subscribe before Start so instances created during loading reach the _loaded
            // callback.
            externalTypeLoader.HasInstanceLoaded += this.externalTypeLoader_HasInstanceLoaded;

            if (Directory.Exists(path))
            {
                externalTypeLoader.Start();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("The plugins folder isn't configured. Please check the exe.config for more details.", "Plugin Loader", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }

            // Assigned even when the folder is missing and nothing was started; ReArrange turns a
            // null list into an empty one.
            Plugins = externalTypeLoader.LoadedTypeInstances;
            Plugins= ReArrange(Plugins);

            // Plugins are started in the rearranged order.
            this.Initialize(hostCommunicationManager, externalTypeLoader);
        }

        /// <summary>
        /// putting core plugin at the end of list so it's always loaded last
        /// so tabs of external plugins are loaded before
        /// </summary>
        /// <param name="plugins"></param>
        /// <returns></returns>
        private List<INeocronSuitePlugin> ReArrange(IEnumerable<INeocronSuitePlugin> plugins)
        {
            // Only an exact SuiteCorePlugin type is moved, so subclasses keep their place; [A,
            // Core, B] becomes [A, B, Core]. If there are several core instances, only the last
            // one is kept.
            var result = new List<INeocronSuitePlugin>();
            INeocronSuitePlugin core = null;

            if (plugins == null)
                return result;

            foreach (var plugin in plugins)
            {
                if (plugin.GetType() != typeof(SuiteCorePlugin))
                {
                    result.Add(plugin);
                }
                else
                {
                    core = plugin;
                }
            }
            if (core != null)
                result.Add(core);

            return result;
        }

        private void CreateStandardTab(HostCommunicationManager hostCommunicationManager)
        {
            hostCommunicationManager.GeneralTab();
        }

        private void externalTypeLoader_HasInstanceLoaded(object sender, TypeLoadedEventArgs<INeocronSuitePlugin> e)
        {
            if (_loaded != null)
                _loaded(e.LoadedInstance);
        }

        private void Initialize(HostCommunicationManager hostCommunicationManager, ITypeActivator<INeocronSuitePlugin> externalTypeLoader)
        {
            // Plugins itself is never null here, because ReArrange already returned an empty list
            // for a null source.
            if (externalTypeLoader.LoadedTypeInstances == null)
            {
                return;
            }

            foreach (INeocronSuitePlugin plugin in Plugins)
            {
                this.ReadyPlugin(plugin, hostCommunicationManager);
            }
        }

        private void ReadyPlugin(INeocronSuitePlugin neocronSuitePlugin, HostCommunicationManager hostCommunicationManager)
        {
            try
            {
                bool suppressStandardUiCreation = neocronSuitePlugin.SupressStandardUiCreation;
                // The communication manager is assigned before Start so the plugin can use it
                // while starting. A plugin that throws is logged and skipped, and the rest still
                // start.
                neocronSuitePlugin.CommunicationManager = hostCommunicationManager;
                neocronSuitePlugin.Start();
            }
            catch (Exception ex)
            {
                Statics.HostCommunicationManager.Log(String.Format("PluginService::ReadyPlugin: '{0}' -> {1}", neocronSuitePlugin.Name, ex), LogLevel.ERROR);
            }
        }

        public INeocronSuitePluginMessage RequestAction(INeocronSuitePluginMessage pluginMessage)
        {
            if (_communicationPipe != null)
                pluginMessage = _communicationPipe(pluginMessage);

            // Plugins is still null if Initialize has not run; the message is then returned after
            // only the pipe has touched it.
            if (Plugins == null)
                return pluginMessage;

            List<PluginStartInfo> plugins = new List<PluginStartInfo>();
            foreach (var plugin in Plugins)
            {
                try
                {
                    var result = plugin.CanHandleMessage(pluginMessage);
                    // A null answer counts as declining, and so does a plugin that throws. The
                    // Description is what the selector window shows.
                    if (result != null && result.CanHandle)
                    {
                        plugins.Add(new PluginStartInfo
                        {
                            Plugin = plugin,
                            Description = result.Description
                        });
                    }
                }
                catch (Exception ex)
                {
                    Statics.HostCommunicationManager.Log(String.Format("PluginService::RequestAction: '{0}' -> {1}", plugin.Name, ex), LogLevel.ERROR);
                }
            }

            // Log messages are offered to each candidate in list order until one leaves the state
            // Handling or HandlingFinished. Because the core plugin is last, external plugins get
            // the first chance.
            if (pluginMessage is LogActionMessage)
            {
                foreach (var plugin in plugins)
                {
                    if (ProcessMessage(pluginMessage, plugin.Plugin))
                        break;
                }
            }
            else if (plugins.Count == 1)
            {
                ProcessMessage(pluginMessage, plugins.FirstOrDefault().Plugin);
            }
            else if (!plugins.Any())
            {
                // no action
            }
            else
            {
                // Marked as Handling before the selector is scheduled, so the returned message
                // already shows it is taken while the user is still choosing; if the dialog closes
                // with no selection, no plugin receives it.
                pluginMessage.State = PluginEnums.PluginMessageTypeState.Handling;
                Statics.ExecuteInUiThread(() =>
                    {
                        PluginSelectorView wnd = new PluginSelectorView { Plugins = plugins, Title = "Start with..." };
                        wnd.ShowDialog();

                        if (wnd.SelectedPlugin != null)
                            ProcessMessage(pluginMessage, wnd.SelectedPlugin);
                    }, DispatcherPriority.Background);
            }
            return pluginMessage;
        }

        /// <summary>
        /// Plugins derived from NeocronSuitePluginBase receive the message through PushMessage and
        /// all others through HandlePluginMessage. Returns true only when the plugin left the state
        /// Handling or HandlingFinished; any exception is logged and counts as false.
        /// </summary>
        private static bool ProcessMessage(INeocronSuitePluginMessage pluginMessage, INeocronSuitePlugin neocronSuitePlugin)
        {
            try
            {
                NeocronSuitePluginBase plugin = neocronSuitePlugin as NeocronSuitePluginBase;
                if (plugin != null)
                    plugin.PushMessage(pluginMessage);
                else
                    neocronSuitePlugin.HandlePluginMessage(pluginMessage);

                if (pluginMessage.State == PluginEnums.PluginMessageTypeState.Handling || pluginMessage.State == PluginEnums.PluginMessageTypeState.HandlingFinished)
                    return true;
            }
            catch (Exception ex)
            {
                Statics.HostCommunicationManager.Log(String.Format("PluginService::RequestAction: '{0}' -> {1}", neocronSuitePlugin.Name, ex), LogLevel.ERROR);
            }
            return false;
        }

        public void StopPlugins()
        {
            // Each plugin is stopped on its own try/catch inside StopPlugin, so one that fails
            // does not stop the others from being stopped.
            foreach (INeocronSuitePlugin plugin in Plugins)
            {
                StopPlugin(plugin);
            }
        }

        private void StopPlugin(INeocronSuitePlugin neocronSuitePlugin)
        {
            try
            {
                neocronSuitePlugin.Stop();
            }
            catch (Exception ex)
            {
                Statics.HostCommunicationManager.Log(String.Format("PluginService::StopPlugin: '{0}' -> {1}", neocronSuitePlugin.Name, ex), LogLevel.ERROR);
            }
        }
    }

    /// <summary>
    /// Pairs a plugin with the description it gave in CanHandleMessage, so the selector window can
    /// list candidates for one message.
    /// </summary>
    public class PluginStartInfo
    {
        public INeocronSuitePlugin Plugin { get; set; }

        public String Description { get; set; }
    }
}
