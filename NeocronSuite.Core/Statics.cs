using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Constants;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;

namespace NeocronSuite.Core
{
    /// <summary>
    /// The suite's shared state: UI thread, windows, session, host communication and profiles.
    /// </summary>
    public static class Statics
    {
        private static int _busyActions;
        private static string _settingsPath;

        /// <summary>
        /// The UI thread's dispatcher; while it is null, UI work runs on the calling thread.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        public static Window MainWindow { get; set; }

        /// <summary>
        /// The host's status window (ShowMessage, HideMessage, UpdateProgress).
        /// </summary>
        public static Window StatusView { get; set; }

        public static object MainViewModel { get; set; }

        public static SessionService SessionService { get; set; }

        public static IHostCommunicationManager HostCommunicationManager { get; set; }

        /// <summary>
        /// Raised when the main window is about to close.
        /// </summary>
        public static event EventHandler<AppClosingEventArgs> ApplicationClosing;

        /// <summary>
        /// The profiles: one folder each under "Profiles" in the program's folder. A missing
        /// folder is created with the default profile.
        /// </summary>
        public static string ProfilesPath
        {
            get
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(Path.Combine(path, SuiteConstants.DefaultProfileName));
                }
                return path;
            }
        }

        /// <summary>
        /// The current profile's folder, where the settings are kept.
        /// </summary>
        public static string SettingsPath => _settingsPath ?? Path.Combine(ProfilesPath, SuiteConstants.DefaultProfileName);

        /// <summary>
        /// Switches to the profile given by name or folder; its settings are read on next use.
        /// </summary>
        public static void SetSettingsPath(string profile)
        {
            _settingsPath = Path.Combine(ProfilesPath, profile);
            Directory.CreateDirectory(_settingsPath);
        }

        public static void CloneProfile(string sourceProfile, string newProfile)
        {
            var source = Path.Combine(ProfilesPath, sourceProfile);
            var target = Path.Combine(ProfilesPath, newProfile);
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(target, file.Substring(source.Length).TrimStart('\\', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        public static void RemoveProfile(string profile)
        {
            Directory.Delete(Path.Combine(ProfilesPath, profile), true);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the UI thread: queued when called there, waited for
        /// when called from another thread.
        /// </summary>
        public static void ExecuteInUiThread(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Dispatcher == null)
            {
                action();
            }
            else if (Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(action, priority);
            }
            else
            {
                Dispatcher.Invoke(action, priority);
            }
        }

        /// <summary>
        /// Runs <paramref name="action"/> and then <paramref name="continueWith"/> off the UI thread;
        /// meanwhile the host shows <paramref name="text"/> and, if <paramref name="setHostBusyState"/>,
        /// is busy. A failure is logged and skips the continuation.
        /// </summary>
        public static Task DoBusyAction(Action action, Action continueWith = null, string text = null, bool setHostBusyState = true)
        {
            SetHostBusyState(true, text, setHostBusyState);
            return Task.Run(() =>
            {
                try
                {
                    action();
                    continueWith?.Invoke();
                }
                catch (Exception e)
                {
                    HostCommunicationManager?.Log($"Busy action '{text}' failed: {e}", LogLevel.Error);
                }
                finally
                {
                    SetHostBusyState(false, text, setHostBusyState);
                }
            });
        }

        /// <summary>
        /// The host is busy while any busy action runs; the status text is set when an action starts
        /// and cleared (with the message overlay) when it ends.
        /// </summary>
        private static void SetHostBusyState(bool isBusy, string text, bool setHostBusyState)
        {
            var message = new HostApplicationMessage { IsBusy = isBusy, Message = isBusy ? text : string.Empty };
            if (setHostBusyState && (isBusy ? Interlocked.Increment(ref _busyActions) == 1 : Interlocked.Decrement(ref _busyActions) == 0))
            {
                message.ActionTypes.Add(HostApplicationActionType.SetBusyState);
            }
            if (text != null)
            {
                message.ActionTypes.Add(isBusy ? HostApplicationActionType.SetStatusMessage : HostApplicationActionType.SetQuestionMessage);
            }
            if (message.ActionTypes.Count > 0)
            {
                HostCommunicationManager?.RequestAction(message);
            }
        }

        public static void ShowMessage(string message, bool autoHide = true)
        {
            ExecuteInUiThread(() => ((dynamic)StatusView)?.ShowMessage(message, autoHide));
        }

        public static void HideMessage()
        {
            ExecuteInUiThread(() => ((dynamic)StatusView)?.HideMessage());
        }

        /// <summary>
        /// Shows the progress in percent; null hides the progress bar.
        /// </summary>
        public static void UpdateProgress(int? progress)
        {
            ExecuteInUiThread(() => ((dynamic)StatusView)?.UpdateProgress(progress));
        }

        /// <summary>
        /// Reads each named file through the host and offers its content to the plugins; blank
        /// names (such as the blanked program path of the command line) are skipped.
        /// </summary>
        public static void OpenFiles(string[] files)
        {
            foreach (var file in files)
            {
                if (string.IsNullOrWhiteSpace(file))
                {
                    continue;
                }

                // A full path carries the drive colon that sends the read to the disk.
                var read = new FileIoMessage { Action = IoActionType.Read, FileName = Path.GetFullPath(file) };
                HostCommunicationManager.RequestAction(read);
                if (read.State != PluginMessageTypeState.Success)
                {
                    HostCommunicationManager.Log($"Could not open '{file}'.", LogLevel.Warning);
                    continue;
                }

                HostCommunicationManager.RequestAction(new HandleContentMessage
                {
                    Name = Path.GetFileName(file),
                    ContentType = Path.GetFileName(file).ToLower(),
                    Content = read.Data,
                    FileContextMessage = read
                });
            }
        }

        public static void AppIsClosing(object sender, CancelEventArgs e)
        {
            var args = new AppClosingEventArgs();
            ApplicationClosing?.Invoke(sender, args);
            e.Cancel |= args.Cancel;
        }
    }
}
