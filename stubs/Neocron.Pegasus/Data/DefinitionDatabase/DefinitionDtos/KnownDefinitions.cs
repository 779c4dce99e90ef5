// Stand-in for the game data library Neocron.Pegasus (not to be had): the definition DTOs that only the dynamic updater's known types name.
using System.Runtime.Serialization;

namespace Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos
{
    // Nothing reads members of these kinds, so they carry only Identifier and IsActive.
    [DataContract] public class ActionMod : NeocronDefinitionBase { }
    [DataContract] public class ActorType : NeocronDefinitionBase { }
    [DataContract] public class BlueprintPiece : NeocronDefinitionBase { }
    [DataContract] public class CharAction : NeocronDefinitionBase { }
    [DataContract] public class CharKind : NeocronDefinitionBase { }
    [DataContract] public class Drug : NeocronDefinitionBase { }
    [DataContract] public class FactionWarzone : NeocronDefinitionBase { }
    [DataContract] public class Faction : NeocronDefinitionBase { }
    [DataContract] public class GamePlaySetting : NeocronDefinitionBase { }
    [DataContract] public class Hack : NeocronDefinitionBase { }
    [DataContract] public class Implant : NeocronDefinitionBase { }
    [DataContract] public class ItemContainer : NeocronDefinitionBase { }
    [DataContract] public class ItemMod : NeocronDefinitionBase { }
    [DataContract] public class ItemPlan : NeocronDefinitionBase { }
    [DataContract] public class Map : NeocronDefinitionBase { }
    [DataContract] public class MissionBase : NeocronDefinitionBase { }
    [DataContract] public class Model : NeocronDefinitionBase { }
    [DataContract] public class ModelTexture : NeocronDefinitionBase { }
    [DataContract] public class NpcArmor : NeocronDefinitionBase { }
    [DataContract] public class NpcGroupSpawn : NeocronDefinitionBase { }
    [DataContract] public class NpcLoot : NeocronDefinitionBase { }
    [DataContract] public class Outpost : NeocronDefinitionBase { }
    [DataContract] public class Recycle : NeocronDefinitionBase { }
    [DataContract] public class Respawn : NeocronDefinitionBase { }
    [DataContract] public class RouteSubMenu : NeocronDefinitionBase { }
    [DataContract] public class Script : NeocronDefinitionBase { }
    [DataContract] public class Skill : NeocronDefinitionBase { }
    [DataContract] public class SoundSetting : NeocronDefinitionBase { }
    [DataContract] public class SubSkill : NeocronDefinitionBase { }
    [DataContract] public class Terminal : NeocronDefinitionBase { }
    [DataContract] public class Trader : NeocronDefinitionBase { }
    [DataContract] public class VehicleArmor : NeocronDefinitionBase { }
    [DataContract] public class VehicleFx : NeocronDefinitionBase { }
    [DataContract] public class Vehicle : NeocronDefinitionBase { }
    [DataContract] public class VehicleSeat : NeocronDefinitionBase { }
    [DataContract] public class Weather : NeocronDefinitionBase { }
    [DataContract] public class WorldModel : NeocronDefinitionBase { }
    [DataContract] public class WorldSetting : NeocronDefinitionBase { }
}
