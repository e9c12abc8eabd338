namespace WyglClass.WSserviceForBACS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// 财务单据接口（按来源单据删除），地址取 appSettings["WyglClass_WebReference_WSserviceForBACSSrvProxyService"]
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSserviceForBACSSrvProxyServiceSoapBinding", Namespace="http://tempuri.org/")]
    public partial class WSserviceForBACSSrvProxyService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public WSserviceForBACSSrvProxyService() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["WyglClass_WebReference_WSserviceForBACSSrvProxyService"];
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteBySourceIdReturn")]
        public string deleteBySourceId(string json) {
            object[] results = this.Invoke("deleteBySourceId", new object[] {
                        json});
            return ((string)(results[0]));
        }
    }
}
