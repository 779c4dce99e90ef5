// Stand-in for the game data library Neocron.Pegasus (not to be had): the definition composer over the pool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Neocron.Pegasus.Data.Contracts;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.IO.VirtualFileSystem;
using uneX.Hurricane;

namespace Neocron.Pegasus.Data.DefinitionDatabase
{
    /// <summary>
    /// Composes a definition from the pool entries of one file system (null: the default one) along the
    /// <see cref="DefinitionReferenceAttribute"/> links: the entries its properties name, and the entries of
    /// the types that extend its type under the same identifier.
    /// </summary>
    public class DefinitionComposer : IDefinitionComposer
    {
        private readonly IVirtualFileSystem _fileSystem;
        private readonly IDefinitionPoolService _pool = IoC.Get<IDefinitionPoolService>();

        public DefinitionComposer(IVirtualFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public DefinitionComposition GetByType(Type definitionType, int identifier)
        {
            var definition = Find(definitionType, identifier, null).FirstOrDefault();
            if (definition == null)
                return null;

            var references = new List<NeocronDefinitionBase>();
            foreach (var property in definitionType.GetProperties())
            {
                foreach (var link in property.GetCustomAttributes<DefinitionReferenceAttribute>())
                    references.AddRange(Find(link.Target, Convert.ToInt32(property.GetValue(definition)), link.Section));
            }
            foreach (var map in DefinitionService.Maps.Where(m => m.DefinitionType.GetCustomAttributes<DefinitionReferenceAttribute>().Any(a => a.Target == definitionType)))
                references.AddRange(Find(map.DefinitionType, identifier, null));

            return new DefinitionComposition(references.Select(x => new DefinitionReference(x)).ToList());
        }

        private IEnumerable<NeocronDefinitionBase> Find(Type definitionType, int identifier, string section) =>
            (_pool.GetEntries(definitionType, _fileSystem) ?? new List<NeocronDefinitionBase>())
                .Where(x => x.Identifier == identifier && (section == null || (x as NeocronSettingBase)?.Section == section));
    }
}
