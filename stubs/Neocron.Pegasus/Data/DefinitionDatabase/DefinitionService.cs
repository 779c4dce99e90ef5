// Stand-in for the game data library Neocron.Pegasus (not to be had): finder of definition maps and databases.
using System;
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase.Contracts;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// Knows every definition map of this library.
    /// </summary>
    public class DefinitionService
    {
        internal static readonly List<IDefinitionMap> Maps =
            typeof(IDefinitionMap).Assembly.GetTypes()
                                  .Where(t => !t.IsAbstract && typeof(IDefinitionMap).IsAssignableFrom(t))
                                  .Select(t => (IDefinitionMap)Activator.CreateInstance(t))
                                  .ToList();

        /// <summary>
        /// The map whose file name is the name of <paramref name="filePath"/> (case ignored), or null.
        /// </summary>
        public IDefinitionMap GetMapByFilePath(string filePath)
        {
            var fileName = FileNameOf(filePath);
            return Maps.FirstOrDefault(map => string.Equals(FileNameOf(map.FileName), fileName, StringComparison.OrdinalIgnoreCase));
        }

        public IDefinitionDatabase GetDefinitionDatabaseByMap(IDefinitionMap map)
        {
            var databaseType = typeof(DefinitionDatabase<,>).MakeGenericType(map.GetType(), map.DefinitionType);
            return (IDefinitionDatabase)Activator.CreateInstance(databaseType);
        }

        internal static IDefinitionMap GetMapByDefinitionType(Type definitionType) =>
            Maps.FirstOrDefault(map => map.DefinitionType == definitionType);

        private static string FileNameOf(string path)
        {
            var normalized = (path ?? string.Empty).Replace('\\', '/');
            return normalized.Substring(normalized.LastIndexOf('/') + 1);
        }
    }
}
