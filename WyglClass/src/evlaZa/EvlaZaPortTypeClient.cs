namespace WyglClass.evlaZa {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="EvlaZaPortType")]
    public interface EvlaZaPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        ReturnElectronice invEli(ElectroniceInfo info);
    }
    
    /// <summary>
    /// 电子发票开具接口客户端，地址取 appSettings["evlaZaUrl"]
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EvlaZaPortTypeClient : System.ServiceModel.ClientBase<EvlaZaPortType>, EvlaZaPortType {
        
        public EvlaZaPortTypeClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings["evlaZaUrl"] ?? "http://127.0.0.1/EvlaZaPortType")) {
        }
        
        public ReturnElectronice invEli(ElectroniceInfo info) {
            return base.Channel.invEli(info);
        }
    }
}
