namespace NeocronSuite.NconService
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Drawing;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class NconServiceClient : System.ServiceModel.ClientBase<NeocronSuite.NconService.INconService>, NeocronSuite.NconService.INconService
    {
        public NconServiceClient()
        {
        }

        public NconServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public NconServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public NconServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public NconServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        public void SendTextMessage(string message)
        {
            base.Channel.SendTextMessage(message);
        }

        public Task SendTextMessageAsync(string message)
        {
            return base.Channel.SendTextMessageAsync(message);
        }

        public void SendTextColor(Color color)
        {
            base.Channel.SendTextColor(color);
        }

        public Task SendTextColorAsync(Color color)
        {
            return base.Channel.SendTextColorAsync(color);
        }

        public void SendCommand(string command)
        {
            base.Channel.SendCommand(command);
        }

        public Task SendCommandAsync(string command)
        {
            return base.Channel.SendCommandAsync(command);
        }
    }
}
