using System;
using System.Text;
using NeocronSuite.Core.Messages;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels.CharacterEditor
{
    /// <summary>
    /// Character file (.csi) opened in the character editor. The format of these files is not
    /// known here, so the editor keeps the bytes of the message unchanged and shows them raw.
    /// </summary>
    public class CharacterEditorViewModel : ViewModel<CharacterEditorViewModel>
    {
        private HandleContentMessage _contentMessage;

        public HandleContentMessage ContentMessage
        {
            get { return _contentMessage; }
            set
            {
                _contentMessage = value;
                Notify(nameof(ContentMessage));
                Notify(nameof(Content));
                Notify(nameof(Size));
                Notify(nameof(HexDump));
            }
        }

        public byte[] Content => ContentMessage?.Content;

        public string Size => $"{Content?.Length ?? 0} bytes";

        /// <summary>
        /// The content as hex, 16 bytes a line, each line led by its offset.
        /// </summary>
        public string HexDump
        {
            get
            {
                if (Content == null) return string.Empty;
                var text = new StringBuilder();
                for (int offset = 0; offset < Content.Length; offset += 16)
                {
                    text.AppendLine($"{offset:X8}  {BitConverter.ToString(Content, offset, Math.Min(16, Content.Length - offset)).Replace('-', ' ')}");
                }
                return text.ToString();
            }
        }

        public void Load(HandleContentMessage contentMessage)
        {
            ContentMessage = contentMessage;
        }
    }
}
