// Stand-in for the game data library Neocron.Pegasus (not to be had): reader and writer of the definition files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader.Helper;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader
{
    /// <summary>
    /// The stand-in's own definition file format (the game's is unknown): NeocronTextEncoding text whose
    /// first line names the columns, tab-separated, and each further non-empty line is one definition
    /// with its cells in that order (see <see cref="DefinitionColumns"/>). Reading matches columns by name.
    /// </summary>
    public static class DefinitionTextFormat
    {
        public static List<NeocronDefinitionBase> Read(Type definitionType, byte[] data)
        {
            var result = new List<NeocronDefinitionBase>();
            var lines = NeocronTextEncoding.GetString(data).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                                           .Where(line => line.Length > 0).ToList();
            if (lines.Count == 0)
                return result;

            var properties = DefinitionColumns.Get(definitionType);
            var columns = lines[0].Split('\t').Select(name => properties.FirstOrDefault(p => p.Name == name)).ToList();
            foreach (var line in lines.Skip(1))
            {
                var definition = (NeocronDefinitionBase)Activator.CreateInstance(definitionType);
                var cells = line.Split('\t');
                for (var i = 0; i < cells.Length && i < columns.Count; i++)
                {
                    columns[i]?.SetValue(definition, DefinitionColumns.FromText(cells[i], columns[i].PropertyType));
                }
                result.Add(definition);
            }
            return result;
        }

        public static byte[] Write(Type definitionType, IEnumerable<NeocronDefinitionBase> definitions)
        {
            var properties = DefinitionColumns.Get(definitionType);
            var text = new StringBuilder();
            text.Append(string.Join("\t", properties.Select(p => p.Name))).Append("\r\n");
            foreach (var definition in definitions)
            {
                text.Append(string.Join("\t", properties.Select(p => DefinitionColumns.ToText(p.GetValue(definition))))).Append("\r\n");
            }
            return NeocronTextEncoding.GetData(text.ToString());
        }
    }
}
