namespace NeocronSuite.DynamicUpdaterService
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemResource", Namespace="http://schemas.datacontract.org/2004/07/Neocron.Pegasus.Data.DefinitionDatabase.Def" +
        "initionDtos")]
    [System.SerializableAttribute()]
    public partial class ItemResource : Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos.NeocronDefinitionBase, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor1Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor2Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor3Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor4Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor5Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Factor6Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfRestrictionsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target1Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target2Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target3Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target4Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target5Field;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Target6Field;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor1 {
            get {
                return this.Factor1Field;
            }
            set {
                this.Factor1Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor2 {
            get {
                return this.Factor2Field;
            }
            set {
                this.Factor2Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor3 {
            get {
                return this.Factor3Field;
            }
            set {
                this.Factor3Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor4 {
            get {
                return this.Factor4Field;
            }
            set {
                this.Factor4Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor5 {
            get {
                return this.Factor5Field;
            }
            set {
                this.Factor5Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Factor6 {
            get {
                return this.Factor6Field;
            }
            set {
                this.Factor6Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfRestrictions {
            get {
                return this.NumberOfRestrictionsField;
            }
            set {
                this.NumberOfRestrictionsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target1 {
            get {
                return this.Target1Field;
            }
            set {
                this.Target1Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target2 {
            get {
                return this.Target2Field;
            }
            set {
                this.Target2Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target3 {
            get {
                return this.Target3Field;
            }
            set {
                this.Target3Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target4 {
            get {
                return this.Target4Field;
            }
            set {
                this.Target4Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target5 {
            get {
                return this.Target5Field;
            }
            set {
                this.Target5Field = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Target6 {
            get {
                return this.Target6Field;
            }
            set {
                this.Target6Field = value;
            }
        }
    }
}
