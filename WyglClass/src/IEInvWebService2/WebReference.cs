namespace WyglClass.IEInvWebService2 {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void busiInterfaceCompletedEventHandler(object sender, busiInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void djxxcxInterfaceCompletedEventHandler(object sender, djxxcxInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void eiInterfaceCompletedEventHandler(object sender, eiInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void fpcyInterfaceCompletedEventHandler(object sender, fpcyInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void jspxxcxInterfaceCompletedEventHandler(object sender, jspxxcxInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void kcmxcxInterfaceCompletedEventHandler(object sender, kcmxcxInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void taxCardInfoInterfaceCompletedEventHandler(object sender, taxCardInfoInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void yccbInterfaceCompletedEventHandler(object sender, yccbInterfaceCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void ycqkInterfaceCompletedEventHandler(object sender, ycqkInterfaceCompletedEventArgs e);
}
