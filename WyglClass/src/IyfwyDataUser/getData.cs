namespace WyglClass.IyfwyDataUser {
    
    
    /// <summary>
    /// getData 请求报文
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getData", WrapperNamespace="http://transe.itf.nc/IyfwyDataUser", IsWrapped=true)]
    public partial class getDataRequest {
    }
    
    /// <summary>
    /// getData 应答报文
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataResponse", WrapperNamespace="http://transe.itf.nc/IyfwyDataUser", IsWrapped=true)]
    public partial class getDataResponse {
    }
}
