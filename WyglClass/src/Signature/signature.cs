namespace WyglClass.Signature
{
    
    
    /// <summary>
    /// 签章请求报文
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="signature", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class signatureRequest
    {
    }
    
    /// <summary>
    /// 签章应答报文
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="signatureResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class signatureResponse
    {
    }
}
