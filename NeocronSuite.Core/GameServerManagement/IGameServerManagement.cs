using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.GameServerManagement
{
    /// <summary>
    /// World instances of the game servers.
    /// </summary>
    public interface IGameServerManagement
    {
        /// <summary>
        /// Worlds of <paramref name="server"/> whose field named by <paramref name="searchBy"/> matches <paramref name="term"/>.
        /// </summary>
        WorldListResult GetWorldsBy(Guid token, SearchWorldBy searchBy, string term, string server);

        /// <summary>
        /// Stores the given worlds (matched by id) on <paramref name="server"/>; the result lists them as stored.
        /// </summary>
        WorldListResult SetWorlds(Guid token, List<World> worlds, string server);
    }

    /// <summary>
    /// Field a world search compares: Id and Online exactly ("1" or "0"), Name as a part.
    /// </summary>
    public enum SearchWorldBy
    {
        Online,
        Id,
        Name
    }

    public class WorldListResult : BackendResult
    {
        public List<World> Worlds { get; set; } = new List<World>();
    }
}
