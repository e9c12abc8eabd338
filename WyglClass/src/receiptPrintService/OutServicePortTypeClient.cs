namespace WyglClass.receiptPrintService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="OutServicePortType")]
    public interface OutServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        string outSystemWS(string inputParams);
    }
    
    /// <summary>
    /// 银行电子回单打印接口客户端，地址取 appSettings["receiptPrintServiceUrl"]
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class OutServicePortTypeClient : System.ServiceModel.ClientBase<OutServicePortType>, OutServicePortType {
        
        public OutServicePortTypeClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings["receiptPrintServiceUrl"] ?? "http://127.0.0.1/OutServicePortType")) {
        }
        
        public string outSystemWS(string inputParams) {
            return base.Channel.outSystemWS(inputParams);
        }
    }
}
