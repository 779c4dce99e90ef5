// Stand-in for the game data library Neocron.Pegasus (not to be had): extensions over definition lists.
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data.Extensions
{
    public static class DefinitionExtensions
    {
        /// <summary>
        /// The identifier after the highest one of the definitions (1 for none), so a new entry goes last.
        /// </summary>
        public static int FindLastFreeId(this IEnumerable<NeocronDefinitionBase> definitions) =>
            (definitions?.Select(x => x.Identifier).DefaultIfEmpty(0).Max() ?? 0) + 1;
    }
}
