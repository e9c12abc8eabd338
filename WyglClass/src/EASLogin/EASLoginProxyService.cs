namespace WyglClass.EASLogin {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// 财务系统登录接口，地址取 appSettings["WyglClass_WebReference_EASLoginProxyService"]
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EASLoginSoapBinding", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(WSContext))]
    public partial class EASLoginProxyService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public EASLoginProxyService() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["WyglClass_WebReference_EASLoginProxyService"];
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        [return: System.Xml.Serialization.SoapElementAttribute("loginReturn")]
        public WSContext login(string userName, string password, string slnName, string dcName, string language, int dbType) {
            object[] results = this.Invoke("login", new object[] {
                        userName,
                        password,
                        slnName,
                        dcName,
                        language,
                        dbType});
            return ((WSContext)(results[0]));
        }
    }
    
    /// <summary>
    /// 登录上下文（登录成功后带回会话号）
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class WSContext {
        
        private string dcNameField;
        
        private string passwordField;
        
        private string sessionIdField;
        
        private string slnNameField;
        
        private string userNameField;
        
        public string dcName {
            get {
                return this.dcNameField;
            }
            set {
                this.dcNameField = value;
            }
        }
        
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public string sessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
        
        public string slnName {
            get {
                return this.slnNameField;
            }
            set {
                this.slnNameField = value;
            }
        }
        
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
    }
}
