/*
 * Declares the backend call that lists server configurations for a session token, and its result
 * type built on BackendResult.
 */
using System;
using System.Collections.Generic;
using Neocron.Pegasus.Data.Dto;
using NeocronSuite.Core.Services;

namespace NeocronSuite.Core.EnvironmentManagement
{
    /// <summary>
    /// Server infrastructure of the game backend.
    /// </summary>
    public interface IEnvironmentManagement
    {
        ServerConfigurationListResult GetInfrastructure(Guid token);
    }

    public class ServerConfigurationListResult : BackendResult
    {
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public List<ServerConfiguration> ServerConfigurations { get; set; } = new List<ServerConfiguration>();
    }
}
