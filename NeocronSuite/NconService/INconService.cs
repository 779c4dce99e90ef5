namespace NeocronSuite.NconService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NconService.INconService")]
    public interface INconService {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendTextMessage", ReplyAction="http://tempuri.org/INconService/SendTextMessageResponse")]
        void SendTextMessage(string message);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendTextMessage", ReplyAction="http://tempuri.org/INconService/SendTextMessageResponse")]
        System.Threading.Tasks.Task SendTextMessageAsync(string message);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendTextColor", ReplyAction="http://tempuri.org/INconService/SendTextColorResponse")]
        void SendTextColor(System.Drawing.Color color);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendTextColor", ReplyAction="http://tempuri.org/INconService/SendTextColorResponse")]
        System.Threading.Tasks.Task SendTextColorAsync(System.Drawing.Color color);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendCommand", ReplyAction="http://tempuri.org/INconService/SendCommandResponse")]
        void SendCommand(string command);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INconService/SendCommand", ReplyAction="http://tempuri.org/INconService/SendCommandResponse")]
        System.Threading.Tasks.Task SendCommandAsync(string command);
    }
}
