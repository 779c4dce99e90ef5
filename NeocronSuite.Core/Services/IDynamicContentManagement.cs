using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.Dto;

namespace NeocronSuite.Core.Services
{
    /// <summary>
    /// Dynamic scripts of the game servers.
    /// </summary>
    public interface IDynamicContentManagement
    {
        DynamicScriptListResult GetDynamicScripts(Guid token, string server);

        /// <summary>
        /// Stores a script (id 0 adds it); the result holds the stored script, or the given one on failure.
        /// </summary>
        DynamicScriptListResult SaveOrUpdateDynamicScript(Guid token, DynamicScript script, string server);

        BackendResult DeleteDynamicScript(Guid token, int id, string server);
    }

    public class DynamicScriptListResult : BackendResult
    {
        public List<DynamicScript> Scripts { get; set; } = new List<DynamicScript>();
    }
}
