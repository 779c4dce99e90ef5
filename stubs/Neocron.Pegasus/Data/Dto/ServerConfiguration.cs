// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTO of a game server's configuration.
namespace Neocron.Pegasus.Data.Dto
{
    /// <summary>
    /// A game server of the infrastructure.
    /// </summary>
    public class ServerConfiguration
    {
        public string Name { get; set; }

        /// <summary>
        /// Kind of server, such as "retail" or "test".
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Section of the online file system that holds this server's game files.
        /// </summary>
        public string VirtualFileSystemSection { get; set; }
    }
}
