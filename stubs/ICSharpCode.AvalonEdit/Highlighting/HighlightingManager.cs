// Stand-in for the text editor library ICSharpCode.AvalonEdit (not served here): highlighting definitions and their registry.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// A syntax highlighting definition, known by its name.
    /// </summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    internal class HighlightingDefinition : IHighlightingDefinition
    {
        public HighlightingDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The shared registry of highlighting definitions. Nothing looks a definition up in this
    /// stand-in (the editor does no colouring), so a registration keeps nothing.
    /// </summary>
    public class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition definition)
        {
        }
    }
}
