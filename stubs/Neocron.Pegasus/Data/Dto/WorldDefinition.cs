// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTO of a world definition.
namespace Neocron.Pegasus.Data.Dto
{
    /// <summary>
    /// Name of a world id as the backend's copy of the world definitions holds it.
    /// </summary>
    public class WorldDefinition
    {
        public int Identifier { get; set; }

        public string Name { get; set; }
    }
}
