namespace WyglClass.SalarySync {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SalarySync.IB1Service")]
    public interface IB1Service {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IB1Service/PostPayroll", ReplyAction="http://tempuri.org/IB1Service/PostPayrollResponse")]
        string PostPayroll(string period, string data);
    }

}
