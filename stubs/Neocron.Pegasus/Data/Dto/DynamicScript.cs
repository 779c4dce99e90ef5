// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTO of a dynamic script.
using System;

namespace Neocron.Pegasus.Data.Dto
{
    /// <summary>
    /// A Lua script that a game server runs; id 0 until the backend stores it.
    /// </summary>
    public class DynamicScript
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Author { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public string Script { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
