// Stand-in for the text editor library ICSharpCode.AvalonEdit (not served here): highlighting definitions and their registry.
using System.Collections.Generic;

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
    /// The shared registry of highlighting definitions, by name and by file extension.
    /// </summary>
    public class HighlightingManager
    {
        private readonly Dictionary<string, IHighlightingDefinition> _byName = new Dictionary<string, IHighlightingDefinition>();
        private readonly Dictionary<string, IHighlightingDefinition> _byExtension = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        /// <summary>
        /// Registers <paramref name="definition"/> under <paramref name="name"/> and each extension
        /// (such as ".lua"); a later registration replaces an earlier one.
        /// </summary>
        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition definition)
        {
            _byName[name] = definition;
            foreach (var extension in extensions)
                _byExtension[extension.ToLowerInvariant()] = definition;
        }
    }
}
