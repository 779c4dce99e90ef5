// Stand-in for the text editor library ICSharpCode.AvalonEdit (not served here): reads .xshd highlighting files.
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>
    /// Loads a highlighting definition from an .xshd file; this stand-in keeps its name only.
    /// </summary>
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads the <c>name</c> attribute of the root <c>SyntaxDefinition</c> element.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            reader.MoveToContent();
            if (reader.LocalName != "SyntaxDefinition")
                throw new XmlException("Not a highlighting definition: <" + reader.LocalName + ">");
            return new HighlightingDefinition(reader.GetAttribute("name"));
        }
    }
}
