/*
 * Represents one dynamic script row and carries it through editing and saving. Edit packs the
 * script text into a HandleContentMessage with a generated .lua file name, remembers that message
 * and passes it on with RequestAction. When a Save message with the same name later arrives
 * through ProcessMessage, its content replaces Script and SaveScript sends the script to the
 * backend, writing the outcome into the message's State. Delete asks for confirmation, takes the
 * row out of its editor's list and then calls the backend. Edits to Script, Name, Description or
 * Category set IsDirty, and a successful save or a load by the editor clears it.
 */
using System;
using System.Linq;
using System.Windows;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Exceptions;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.Services;
using NeocronSuite.Core.ViewModels;
using uneX.Hurricane;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.Xaml;
using Neocron.Pegasus;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class DynamicScriptViewModel : ManagedViewModel<DynamicScriptViewModel>
    {
        private int _id;
        private string _script;
        private string _author;
        private string _description;
        private string _category;
        private DateTime _timeStamp;
        private DynamicScriptEditorViewModel _editorViewModel;
        private string _server;
        private string _size;
        private string _name;
        private bool _isDirty;
        /// <summary>
        /// The message from the latest Edit; its Name identifies which incoming Save belongs to
        /// this row, and null means the row has not been opened for editing.
        /// </summary>
        private HandleContentMessage _editContentMessage;

        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                Notify("Id");
            }
        }

        public string Script
        {
            get { return _script; }
            set
            {
                _script = value;
                Notify("Script");
                // Any assignment, even of unchanged text, marks the row dirty; Id, Author,
                // TimeStamp, Server and Size do not.
                IsDirty = true;
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                _author = value;
                Notify("Author");
            }
        }

        public string Server
        {
            get { return _server; }
            set
            {
                _server = value;
                Notify("Server");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                Notify("Description");
                IsDirty = true;
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                Notify("Category");
                IsDirty = true;
            }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                Notify("TimeStamp");
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                Notify("IsDirty");
            }
        }

        public UiCommand DeleteCommand { get; set; }
        public UiCommand EditCommand { get; set; }
        public UiCommand SaveCommand { get; set; }

        public DynamicScriptEditorViewModel EditorViewModel
        {
            get { return _editorViewModel; }
            set
            {
                _editorViewModel = value;
                Notify("EditorViewModel");
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                Notify("Size");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                Notify("Name");
                IsDirty = true;
            }
        }

        public DynamicScriptViewModel()
        {
            // Goes through the setter, so a new row starts with IsDirty set.
            Script = string.Empty;
            DeleteCommand = new UiCommand();
            DeleteCommand.OnExecution += DeleteCommand_OnExecution;
            EditCommand = new UiCommand();
            EditCommand.OnExecution += EditCommand_OnExecution;
            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;

        }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            DoBusyAction(() =>
            {
                EnsureSession(x => { SaveScript(); });
            }, busyMessage: $"Saving changes...");
        }

        private void EditCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // The file name joins server, Id and the first eight hex digits of a new Guid, so
            // Server "S1" and Id 42 give a name such as "dynamic_S1_42_3f2a9c1b.lua", and two
            // edits of the same script get different names. Content is the script text encoded
            // with NeocronTextEncoding.
            var editContentMessage = new HandleContentMessage()
            {
                Type = PluginMessageType.Edit,
                Name = $"dynamic_{Server}_{Id}_{Guid.NewGuid().ToString().Split('-')[0]}.lua",
                Content = Script.ToBytes(NeocronTextEncoding.Encoding),
                ContentType = ".lua"
            };
            // Replaces any earlier edit, so only a Save for the most recently opened file is
            // accepted.
            _editContentMessage = editContentMessage;
            RequestAction(editContentMessage);
        }

        private void DeleteCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            var result = MessageBox.Show("You are about to remove this script from the server\n ARE YOU REALLY SURE?",
                "Removing dynamic script",
                MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
            // The dialog defaults to No, and any answer but Yes leaves both the row and the server
            // untouched.
            if (result != MessageBoxResult.Yes) return;
            // The row is removed from the list before the backend delete runs; a failed delete
            // puts it back and is reported.
            EditorViewModel.DynamicScripts.Remove(this);
            DoBusyAction(() =>
            {
                // Uses the current session token directly, without EnsureSession, and identifies
                // the script by Id and Server.
                var result = NeocronBackend.DynamicContentManagement.DeleteDynamicScript(Session.CurrentSession.Token, Id, Server);
                if (result.RequestSucceeded) return;
                PopupMessage($"Failed to delete dynamic script {Id}: {result.ExceptionMessage}");
                // Re-adding goes through the UI thread and appends the row at the end of the list
                // rather than at its former position.
                ExecuteInUiThread(() => EditorViewModel.DynamicScripts.Add(this));
            }, busyMessage: $"Deleting dynamic script {Id}");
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

        public void ProcessMessage(INeocronSuitePluginMessage pluginMessage)
        {
            // Only Save messages are handled; all other types pass through the switch with no
            // effect.
            switch (pluginMessage.Type)
            {
                case PluginMessageType.Save:

                    // A Save message is expected to be a HandleContentMessage, and the cast runs
                    // before the check that this row has an open edit.
                    var saveContentMessage = (HandleContentMessage)pluginMessage;

                    if (_editContentMessage == null) return;

                    // Names are compared ignoring case under the current culture; a Save for
                    // another row's file leaves this row alone.
                    if (string.Equals(saveContentMessage.Name, _editContentMessage.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // SaveScript later sets State again from the backend result.
                        saveContentMessage.State = PluginMessageTypeState.Successful;
                        // Decodes the saved bytes with the same encoding Edit used; this marks the
                        // row dirty until the save below succeeds.
                        Script = saveContentMessage.Content.ToEncodedString(NeocronTextEncoding.Encoding);
                        DoBusyAction(() =>
                        {
                            EnsureSession(x =>
                            {
                                SaveScript(saveContentMessage);
                            });
                        }, busyMessage: $"Saving dynamic script {Id}");
                    }


                    break;
            }
        }

        /// <summary>
        /// Sends the current fields to the backend for the row's Server and, when a content message
        /// is given, records success or failure in it. Server is passed alongside the DTO rather
        /// than inside it.
        /// </summary>
        public void SaveScript(HandleContentMessage contentMessage = null)
        {
            EnsureSession(x =>
            {
                var dynamicScript = new DynamicScript()
                {
                    Id = Id,
                    Author = Author,
                    Category = Category,
                    Description = Description,
                    Script = Script,
                    TimeStamp = TimeStamp,
                    Name = Name
                };

                // Reassigning Script goes through its setter and sets IsDirty again, so a failed
                // request leaves the row marked dirty.
                Script = dynamicScript.Script;

                var result = NeocronBackend.DynamicContentManagement.SaveOrUpdateDynamicScript(x.CurrentSession.Token,
                    dynamicScript, Server);
                if (contentMessage != null)
                {
                    if (result.RequestSucceeded)
                    {
                        contentMessage.State = PluginMessageTypeState.Successful;
                    }
                    else
                    {
                        contentMessage.State = PluginMessageTypeState.Failure;
                        contentMessage.Exception = new PluginException(result.ExceptionMessage);
                    }
                }

                // Only a stored script is copied back; after a failed request the fields, and the
                // dirty flag, stay as they are.
                if (!result.RequestSucceeded) return;
                // Stored values come from the first script in the response, so a new row with Id 0
                // takes the Id returned there.
                Id = result.Scripts.FirstOrDefault().Id;
                Author = result.Scripts.FirstOrDefault().Author;
                TimeStamp = result.Scripts.FirstOrDefault().TimeStamp;
                Name = result.Scripts.FirstOrDefault().Name;
                Description = result.Scripts.FirstOrDefault().Description;
                // Size uses the returned script's character count: 512 characters give 0.5, shown
                // as "0.5 KB".
                Size = $"{Math.Round(result.Scripts.FirstOrDefault().Script.Length / 1024f, 2)} KB";
                // Cleared last, after the Name and Description setters above have set it again.
                IsDirty = false;

            });
        }
    }
}
