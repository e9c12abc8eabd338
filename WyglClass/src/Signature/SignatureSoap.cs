namespace WyglClass.Signature
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Signature.SignatureSoap")]
    public interface SignatureSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/signature", ReplyAction="*")]
        signatureResponse signature(signatureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/signature", ReplyAction="*")]
        System.Threading.Tasks.Task<signatureResponse> signatureAsync(signatureRequest request);
    }
}
