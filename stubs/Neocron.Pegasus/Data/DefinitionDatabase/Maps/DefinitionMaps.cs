// Stand-in for the game data library Neocron.Pegasus (not to be had): the maps of the known definition files.
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;

namespace Neocron.Pegasus.Data.DefinitionDatabase.Maps
{
    // File names relative to the root of a file system; DefinitionService finds every map here.
    public class ItemMap : DefinitionMap<Item> { public ItemMap() : base("defs/items.def") { } }
    public class ItemRestrictionMap : DefinitionMap<ItemRestriction> { public ItemRestrictionMap() : base("defs/itemrestrictions.def") { } }
    public class WeaponMap : DefinitionMap<Weapon> { public WeaponMap() : base("defs/weapons.def") { } }
    public class AmmoMap : DefinitionMap<Ammo> { public AmmoMap() : base("defs/ammo.def") { } }
    public class DamageMap : DefinitionMap<Damage> { public DamageMap() : base("defs/damages.def") { } }
    public class ShotMap : DefinitionMap<Shot> { public ShotMap() : base("defs/shots.def") { } }
    public class WeaponFamilyMap : DefinitionMap<WeaponFamily> { public WeaponFamilyMap() : base("defs/weaponfamilies.def") { } }
    public class NpcMap : DefinitionMap<Npc> { public NpcMap() : base("defs/npc.def") { } }
    public class CharacterMap : DefinitionMap<Character> { public CharacterMap() : base("defs/characters.def") { } }
    public class WorldMap : DefinitionMap<World> { public WorldMap() : base("defs/worlds.def") { } }
    public class TextSettingMap : DefinitionMap<TextSetting> { public TextSettingMap() : base("defs/texts.ini") { } }
    public class ModelSettingMap : DefinitionMap<ModelSetting> { public ModelSettingMap() : base("defs/models.ini") { } }
    public class TextureSettingMap : DefinitionMap<TextureSetting> { public TextureSettingMap() : base("defs/textures.ini") { } }
}
