// Stand-in for the 32-bit proxy of the game client (not to be had): the dynamic updater, printing each definition it is sent.
using System;
using System.Threading.Tasks;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using NeocronSuite.DynamicUpdaterService;

namespace Ncs32BitProxy
{
    /// <summary>
    /// Takes a changed definition for a game server and prints it; no game server is to be had, so
    /// the answer says whether a definition arrived.
    /// </summary>
    public class DynamicUpdaterService : IDynamicUpdaterService
    {
        public CommunicationResult SendUpdate(string userName, string password, string host, int port, NeocronDefinitionBase dataTransferObject, int version)
        {
            if (dataTransferObject == null)
            {
                Console.WriteLine($"Update for {host}:{port} by {userName} without a definition");
                return new CommunicationResult { RequestSucceeded = false, ExceptionMessage = "No definition was sent." };
            }

            Console.WriteLine($"Update for {host}:{port} by {userName}: {dataTransferObject.GetType().Name} {dataTransferObject.Identifier} (version {version})");
            return new CommunicationResult { RequestSucceeded = true };
        }

        public Task<CommunicationResult> SendUpdateAsync(string userName, string password, string host, int port, NeocronDefinitionBase dataTransferObject, int version)
        {
            return Task.FromResult(SendUpdate(userName, password, host, port, dataTransferObject, version));
        }
    }
}
