// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTO of a world instance on a game server.
using System;

namespace Neocron.Pegasus.Data.Dto
{
    /// <summary>
    /// A world instance as a game server holds it; <see cref="WorldDesc"/> is its stored data blob (null when reset).
    /// </summary>
    public class World
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public byte[] WorldDesc { get; set; }

        public DateTime LastChange { get; set; }

        public int WorldFlags { get; set; }

        public int WorldType { get; set; }

        /// <summary>
        /// "1" while the world runs, else "0".
        /// </summary>
        public string Online { get; set; }

        public int WorldServerId { get; set; }

        public int WorldServerHostId { get; set; }

        public string WorldServerAddress { get; set; }

        public int WorldServerPort { get; set; }

        public long WorldServerPid { get; set; }
    }
}
