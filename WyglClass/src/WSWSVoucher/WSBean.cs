namespace WyglClass.WSWSVoucher {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <summary>
    /// 凭证接口代理的基类型（WSWSVoucher、WSWSRtnInfo 由此派生）
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(WSWSRtnInfo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(WSWSVoucher))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ormrpc.bos.kingdee.com")]
    public class WSBean {
    }
}
