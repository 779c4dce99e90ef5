/*
 * Holds a byte array and a file name for a viewer. Only ModelData reports its changes through
 * Notify, and the three hooks that ManagedViewModel requires are left empty.
 */
using System.Windows.Forms;
using NeocronSuite.Core.EventArgs;
using uneX.Hurricane.Generic.Extensions;
using System.ComponentModel;
using System.Windows;
using NeocronSuite.Core.ViewModels;
using Neocron.Pegasus.Data.ModelDto;
using Neocron.Pegasus.Media;
using uneX.Hurricane.Xaml.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public class ActorViewerViewModel : ManagedViewModel<ActorViewerViewModel>
    {
        /// <summary>
        /// Browsable(false) keeps the byte array out of property grids. The setter stores the given
        /// reference as is, with no copy, then calls Notify.
        /// </summary>
        [Browsable(false)]
        public byte[] ModelData
        {
            get => _modelData;
            set
            {
                _modelData = value;
                Notify(nameof(ModelData));
            }
        }
        private byte[] _modelData;

        /// <summary>
        /// A plain auto-property: changing it calls no Notify.
        /// </summary>
        public string FileName { get; set; }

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
