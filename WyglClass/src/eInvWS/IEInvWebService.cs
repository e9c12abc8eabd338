namespace WyglClass.eInvWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// 电子发票签章接口，地址取 appSettings["WyglClass_eInvWS_IEInvWebService"]
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IEInvWebServiceSoapBinding", Namespace="http://tempuri.org/")]
    public partial class IEInvWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public IEInvWebService() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["WyglClass_eInvWS_IEInvWebService"];
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        [return: System.Xml.Serialization.SoapElementAttribute("eiInterfaceReturn")]
        public string eiInterface(string requestXml) {
            object[] results = this.Invoke("eiInterface", new object[] {
                        requestXml});
            return ((string)(results[0]));
        }
    }
}
