namespace WyglClass.WSWSVoucher {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void importVoucher1CompletedEventHandler(object sender, importVoucher1CompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void importVoucherCompletedEventHandler(object sender, importVoucherCompletedEventArgs e);
}
