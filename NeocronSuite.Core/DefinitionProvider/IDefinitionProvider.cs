using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.DefinitionProvider
{
    /// <summary>
    /// Game definitions as the backend holds them per file system section.
    /// </summary>
    public interface IDefinitionProvider
    {
        WorldDefinitionListResult GetWorldDefinitionsBy(Guid token, SearchWorldDefinitionBy searchBy, string term, string section);
    }

    /// <summary>
    /// Field a definition search compares: Identifier exactly, Name as a part.
    /// </summary>
    public enum SearchWorldDefinitionBy
    {
        Identifier,
        Name
    }

    public class WorldDefinitionListResult : BackendResult
    {
        public List<WorldDefinition> Worlds { get; set; } = new List<WorldDefinition>();
    }
}
