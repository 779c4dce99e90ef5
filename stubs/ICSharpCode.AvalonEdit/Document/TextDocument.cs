// Stand-in for the text editor library ICSharpCode.AvalonEdit (not served here): the edited text.
using System.ComponentModel;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Text shown by a <see cref="TextEditor"/>; changes of <see cref="Text"/> are announced so that
    /// editor and owner stay in step.
    /// </summary>
    public class TextDocument : INotifyPropertyChanged
    {
        private string _text;

        public TextDocument(string text = "")
        {
            _text = text;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            }
        }
    }
}
