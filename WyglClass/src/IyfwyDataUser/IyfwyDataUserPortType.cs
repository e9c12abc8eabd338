namespace WyglClass.IyfwyDataUser {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://transe.itf.nc/IyfwyDataUser", ConfigurationName="IyfwyDataUser.IyfwyDataUserPortType")]
    public interface IyfwyDataUserPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getData", ReplyAction="urn:getDataResponse")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataResponse getData(getDataRequest request);
    }
}
