namespace WyglClass.SalarySync {
    
    
    /// <summary>
    /// 工资同步接口客户端；无参构造时地址取 appSettings["B1Service"]
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class B1ServiceClient : System.ServiceModel.ClientBase<WyglClass.SalarySync.IB1Service>, WyglClass.SalarySync.IB1Service {
        
        public B1ServiceClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings["B1Service"] ?? "http://127.0.0.1/B1Service")) {
        }
        
        public B1ServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public string PostPayroll(string period, string data) {
            return base.Channel.PostPayroll(period, data);
        }
    }
}
