// Stand-in for the game's backend services (not to be had): server infrastructure, worlds, dynamic scripts and world definitions.
using System;
using System.Collections.Generic;
using System.Linq;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Core.DefinitionProvider;
using NeocronSuite.Core.EnvironmentManagement;
using NeocronSuite.Core.GameServerManagement;
using NeocronSuite.Core.Services;
using uneX.Hurricane.Attributes;

namespace NeocronBackend
{
    /// <summary>
    /// The game servers of the data file and what they hold.
    /// </summary>
    [DefaultImplementationOf(Type = typeof(IEnvironmentManagement), InstanceType = InstanceType.SingletonInstance)]
    [DefaultImplementationOf(Type = typeof(IGameServerManagement), InstanceType = InstanceType.SingletonInstance)]
    [DefaultImplementationOf(Type = typeof(IDynamicContentManagement), InstanceType = InstanceType.SingletonInstance)]
    [DefaultImplementationOf(Type = typeof(IDefinitionProvider), InstanceType = InstanceType.SingletonInstance)]
    public class GameServices : IEnvironmentManagement, IGameServerManagement, IDynamicContentManagement, IDefinitionProvider
    {
        public ServerConfigurationListResult GetInfrastructure(Guid token)
        {
            return BackendStore.Call<ServerConfigurationListResult>(token, (data, account) =>
                new ServerConfigurationListResult { ServerConfigurations = data.Servers.Select(s => BackendStore.Copy(s.Configuration)).ToList() });
        }

        public WorldListResult GetWorldsBy(Guid token, SearchWorldBy searchBy, string term, string server)
        {
            return BackendStore.Call<WorldListResult>(token, (data, account) =>
            {
                Func<World, bool> match;
                switch (searchBy)
                {
                    case SearchWorldBy.Online:
                        match = w => w.Online == term;
                        break;
                    case SearchWorldBy.Id:
                        match = w => w.Id.ToString() == term;
                        break;
                    default:
                        match = w => (w.Name ?? "").IndexOf(term ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                        break;
                }
                return new WorldListResult { Worlds = BackendStore.Server(data, server).Worlds.Where(match).Select(BackendStore.Copy).ToList() };
            });
        }

        public WorldListResult SetWorlds(Guid token, List<World> worlds, string server)
        {
            return BackendStore.Call<WorldListResult>(token, (data, account) =>
            {
                var stored = BackendStore.Server(data, server).Worlds;
                var result = new WorldListResult();
                foreach (var world in worlds)
                {
                    var copy = BackendStore.Copy(world);
                    copy.LastChange = DateTime.Now;
                    stored.RemoveAll(w => w.Id == copy.Id);
                    stored.Add(copy);
                    result.Worlds.Add(BackendStore.Copy(copy));
                }
                BackendStore.Save();
                return result;
            });
        }

        public DynamicScriptListResult GetDynamicScripts(Guid token, string server)
        {
            return BackendStore.Call<DynamicScriptListResult>(token, (data, account) =>
                new DynamicScriptListResult { Scripts = BackendStore.Server(data, server).Scripts.Select(BackendStore.Copy).ToList() });
        }

        /// <summary>
        /// Id 0 adds the script under the next free id; the author defaults to the session's account.
        /// </summary>
        public DynamicScriptListResult SaveOrUpdateDynamicScript(Guid token, DynamicScript script, string server)
        {
            var result = BackendStore.Call<DynamicScriptListResult>(token, (data, account) =>
            {
                var scripts = BackendStore.Server(data, server).Scripts;
                var copy = BackendStore.Copy(script);
                if (copy.Id == 0)
                    copy.Id = data.Servers.SelectMany(s => s.Scripts).Select(s => s.Id).DefaultIfEmpty().Max() + 1;
                else if (scripts.RemoveAll(s => s.Id == copy.Id) == 0)
                    throw new InvalidOperationException($"Unknown dynamic script {copy.Id} on '{server}'.");
                if (string.IsNullOrWhiteSpace(copy.Author))
                    copy.Author = account.Data.Account.Name;
                copy.TimeStamp = DateTime.Now;
                scripts.Add(copy);
                BackendStore.Save();
                return new DynamicScriptListResult { Scripts = { BackendStore.Copy(copy) } };
            });
            // A failed save answers with the script as given, so the caller keeps its fields.
            if (!result.RequestSucceeded)
                result.Scripts.Add(script);
            return result;
        }

        public BackendResult DeleteDynamicScript(Guid token, int id, string server)
        {
            return BackendStore.Call<BackendResult>(token, (data, account) =>
            {
                if (BackendStore.Server(data, server).Scripts.RemoveAll(s => s.Id == id) == 0)
                    throw new InvalidOperationException($"Unknown dynamic script {id} on '{server}'.");
                BackendStore.Save();
                return new BackendResult();
            });
        }

        public WorldDefinitionListResult GetWorldDefinitionsBy(Guid token, SearchWorldDefinitionBy searchBy, string term, string section)
        {
            return BackendStore.Call<WorldDefinitionListResult>(token, (data, account) =>
            {
                var definitions = BackendStore.Section(data, section).WorldDefinitions.Where(d => d.Identifier.ToString() == term);
                return new WorldDefinitionListResult { Worlds = definitions.Select(BackendStore.Copy).ToList() };
            });
        }
    }
}
