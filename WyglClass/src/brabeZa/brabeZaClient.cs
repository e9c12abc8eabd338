using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ComponentModel;
using System.Configuration;

namespace WyglClass.brabeZa
{
    /// <summary>
    /// 仪表平台接口（开户、销户、单价、充值、对账、抄表）
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.hd.interfaces.energy.jd.com", ConfigurationName="brabeZa.brabeZa")]
    public interface brabeZa
    {
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        openAccountResponse openAccount(openAccountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="stopAccountReturn")]
        string stopAccount(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="setMeterPriceReturn")]
        string setMeterPrice(string userId, string price);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="submitFeeReturn")]
        string submitFee(string userId, string money, string type, string thirdOrderNo);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="reconciliationReturn")]
        string reconciliation(string date, string bills, int length);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="getMeterReadReturn")]
        string getMeterRead(string json);
    }

    /// <summary>
    /// 开户请求内容
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://service.hd.interfaces.energy.jd.com")]
    public class openAccountRequestBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string userId;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string userName;

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string mobile;

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string email;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string type;

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string meterInfo;

        public openAccountRequestBody(string userId, string userName, string mobile, string email, string type, string meterInfo)
        {
            this.userId = userId;
            this.userName = userName;
            this.mobile = mobile;
            this.email = email;
            this.type = type;
            this.meterInfo = meterInfo;
        }
    }

    /// <summary>
    /// 开户应答
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class openAccountResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="openAccountResponse", Namespace="http://service.hd.interfaces.energy.jd.com", Order=0)]
        public openAccountResponseBody Body;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://service.hd.interfaces.energy.jd.com")]
    public class openAccountResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string openAccountReturn;
    }

    /// <summary>
    /// 仪表平台接口客户端，地址取 appSettings["brabeZaUrl"]
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class brabeZaClient : System.ServiceModel.ClientBase<brabeZa>, brabeZa
    {
        public brabeZaClient() :
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(ConfigurationManager.AppSettings["brabeZaUrl"] ?? "http://127.0.0.1/brabeZa"))
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        openAccountResponse brabeZa.openAccount(openAccountRequest request)
        {
            return base.Channel.openAccount(request);
        }

        public string openAccount(string userId, string userName, string mobile, string email, string type, string meterInfo)
        {
            openAccountRequest inValue = new openAccountRequest();
            inValue.Body = new openAccountRequestBody(userId, userName, mobile, email, type, meterInfo);
            openAccountResponse retVal = ((brabeZa)(this)).openAccount(inValue);
            return retVal.Body.openAccountReturn;
        }

        public string stopAccount(string userId)
        {
            return base.Channel.stopAccount(userId);
        }

        public string setMeterPrice(string userId, string price)
        {
            return base.Channel.setMeterPrice(userId, price);
        }

        public string submitFee(string userId, string money, string type, string thirdOrderNo)
        {
            return base.Channel.submitFee(userId, money, type, thirdOrderNo);
        }

        public string reconciliation(string date, string bills, int length)
        {
            return base.Channel.reconciliation(date, bills, length);
        }

        public string getMeterRead(string json)
        {
            return base.Channel.getMeterRead(json);
        }
    }
}
