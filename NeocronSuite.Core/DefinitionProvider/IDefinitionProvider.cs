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
    /// Field a definition search compares exactly.
    /// </summary>
    public enum SearchWorldDefinitionBy
    {
        Identifier
    }

    public class WorldDefinitionListResult : BackendResult
    {
        public List<WorldDefinition> Worlds { get; set; } = new List<WorldDefinition>();
    }
}
