// Stand-in for the game data library Neocron.Pegasus (not to be had): columns and cell text of the definition format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.DTOReader.Helper
{
    /// <summary>
    /// The columns of a definition type and the text of one cell.
    /// </summary>
    public static class DefinitionColumns
    {
        /// <summary>
        /// The public read/write properties of simple types (numbers, bool, string, enums), Identifier and
        /// IsActive first.
        /// </summary>
        public static List<PropertyInfo> Get(Type definitionType)
        {
            return definitionType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                 .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType))
                                 .OrderBy(p => p.Name == nameof(NeocronDefinitionBase.Identifier) ? 0 : p.Name == nameof(NeocronDefinitionBase.IsActive) ? 1 : 2)
                                 .ToList();
        }

        /// <summary>
        /// Invariant-culture text of a value, enums by name, with backslash, tab and line breaks escaped.
        /// </summary>
        public static string ToText(object value)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        /// <summary>
        /// The reverse of <see cref="ToText"/> for a property of <paramref name="type"/>.
        /// </summary>
        public static object FromText(string text, Type type)
        {
            var builder = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length)
                {
                    builder.Append(text[i]);
                    continue;
                }
                var escaped = text[++i];
                builder.Append(escaped == 't' ? '\t' : escaped == 'r' ? '\r' : escaped == 'n' ? '\n' : escaped);
            }
            var value = builder.ToString();
            if (type == typeof(string))
                return value;
            if (value.Length == 0)
                return Activator.CreateInstance(type);
            if (type.IsEnum)
                return Enum.Parse(type, value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static bool IsSimple(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
    }
}
