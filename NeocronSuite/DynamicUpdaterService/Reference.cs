namespace NeocronSuite.DynamicUpdaterService {
    using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DynamicUpdaterService.IDynamicUpdaterService")]
    public interface IDynamicUpdaterService {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDynamicUpdaterService/SendUpdate", ReplyAction="http://tempuri.org/IDynamicUpdaterService/SendUpdateResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ActionMod))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ActorType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Ammo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BlueprintPiece))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Character))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CharAction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CharKind))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Damage))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Drug))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FactionWarzone))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Faction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GamePlaySetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Hack))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Implant))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemContainer))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemMod))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemPlan))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ItemResource))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Map))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(MissionBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Model))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ModelSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ModelTexture))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Npc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(NpcArmor))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(NpcGroupSpawn))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(NpcLoot))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Outpost))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Recycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Respawn))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RouteSubMenu))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Script))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Shot))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Skill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SoundSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(SubSkill))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Terminal))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TextSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TextureSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Trader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(VehicleArmor))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(VehicleFx))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Vehicle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(VehicleSeat))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Weapon))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Weather))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(World))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorldModel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorldSetting))]
        CommunicationResult SendUpdate(string userName, string password, string host, int port, Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.NeocronDefinitionBase dataTransferObject, int version);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDynamicUpdaterService/SendUpdate", ReplyAction="http://tempuri.org/IDynamicUpdaterService/SendUpdateResponse")]
        System.Threading.Tasks.Task<CommunicationResult> SendUpdateAsync(string userName, string password, string host, int port, Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.NeocronDefinitionBase dataTransferObject, int version);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IDynamicUpdaterServiceChannel : IDynamicUpdaterService, System.ServiceModel.IClientChannel {
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DynamicUpdaterServiceClient : System.ServiceModel.ClientBase<IDynamicUpdaterService>, IDynamicUpdaterService {
        
        /// <remarks/>
        public DynamicUpdaterServiceClient() {
        }
        
        /// <remarks/>
        public DynamicUpdaterServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public DynamicUpdaterServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public DynamicUpdaterServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public DynamicUpdaterServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public CommunicationResult SendUpdate(string userName, string password, string host, int port, Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.NeocronDefinitionBase dataTransferObject, int version) {
            return base.Channel.SendUpdate(userName, password, host, port, dataTransferObject, version);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<CommunicationResult> SendUpdateAsync(string userName, string password, string host, int port, Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.NeocronDefinitionBase dataTransferObject, int version) {
            return base.Channel.SendUpdateAsync(userName, password, host, port, dataTransferObject, version);
        }
    }
}
