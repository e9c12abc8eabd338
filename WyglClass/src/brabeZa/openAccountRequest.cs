using System.CodeDom.Compiler;
using System.ServiceModel;

using System.ComponentModel;
namespace WyglClass.brabeZa
{
    // CODEGEN: Generating message contract since element name openAccount from namespace http://service.hd.interfaces.energy.jd.com is not marked nillable
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class openAccountRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="openAccount", Namespace="http://service.hd.interfaces.energy.jd.com", Order=0)]
        public WyglClass.brabeZa.openAccountRequestBody Body;
        
        public openAccountRequest()
        {
        }
        
        public openAccountRequest(WyglClass.brabeZa.openAccountRequestBody Body)
        {
            this.Body = Body;
        }
    }
}
