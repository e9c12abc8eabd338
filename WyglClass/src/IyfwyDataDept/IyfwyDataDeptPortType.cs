namespace WyglClass.IyfwyDataDept {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://transe.itf.nc/IyfwyDataDept", ConfigurationName="IyfwyDataDept.IyfwyDataDeptPortType")]
    public interface IyfwyDataDeptPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getData", ReplyAction="urn:getDataResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataResponse getData(getDataRequest request);
    }

}
