// Stand-in for the text editor library ICSharpCode.AvalonEdit (not served here): the editor control, a plain text box.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Shows and edits the text of <see cref="Document"/>, each keystroke written back to it; the
    /// <see cref="SyntaxHighlighting"/> is kept but the text is not coloured.
    /// </summary>
    public class TextEditor : TextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
            nameof(Document), typeof(TextDocument), typeof(TextEditor),
            new PropertyMetadata(null, (d, e) => ((TextEditor)d).OnDocumentChanged((TextDocument)e.NewValue)));

        public static readonly DependencyProperty SyntaxHighlightingProperty = DependencyProperty.Register(
            nameof(SyntaxHighlighting), typeof(IHighlightingDefinition), typeof(TextEditor));

        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            FontFamily = new FontFamily("Consolas");
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public TextDocument Document
        {
            get { return (TextDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return (IHighlightingDefinition)GetValue(SyntaxHighlightingProperty); }
            set { SetValue(SyntaxHighlightingProperty, value); }
        }

        private void OnDocumentChanged(TextDocument document)
        {
            if (document == null)
                ClearValue(TextProperty);
            else
                SetBinding(TextProperty, new Binding(nameof(TextDocument.Text))
                    { Source = document, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }
    }
}
