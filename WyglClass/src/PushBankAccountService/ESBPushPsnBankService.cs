using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Configuration;
using System.ServiceModel;

namespace WyglClass.PushBankAccountService
{
    /// <summary>
    /// 发薪银行卡推送报文（表头与表体）
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://pushpsnbank.itf.nc/ESBPushPsnBankService")]
    public class pushPsnBank : INotifyPropertyChanged
    {
        private ESBPsnBankHeadVO headField;

        private ESBPsnBankBodyVO[] bodysField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public ESBPsnBankHeadVO head
        {
            get
            {
                return this.headField;
            }
            set
            {
                this.headField = value;
                this.RaisePropertyChanged("head");
            }
        }

        [XmlElement("bodys", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public ESBPsnBankBodyVO[] bodys
        {
            get
            {
                return this.bodysField;
            }
            set
            {
                this.bodysField = value;
                this.RaisePropertyChanged("bodys");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 发薪银行卡表头
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://pushpsnbank.itf.nc/ESBPsnBankHeadVO")]
    public class ESBPsnBankHeadVO : INotifyPropertyChanged
    {
        private string lrrField;

        private string docnoField;

        private string fromsysField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string lrr
        {
            get
            {
                return this.lrrField;
            }
            set
            {
                this.lrrField = value;
                this.RaisePropertyChanged("lrr");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string docno
        {
            get
            {
                return this.docnoField;
            }
            set
            {
                this.docnoField = value;
                this.RaisePropertyChanged("docno");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public string fromsys
        {
            get
            {
                return this.fromsysField;
            }
            set
            {
                this.fromsysField = value;
                this.RaisePropertyChanged("fromsys");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 发薪银行卡表体
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://pushpsnbank.itf.nc/ESBPsnBankBodyVO")]
    public class ESBPsnBankBodyVO : INotifyPropertyChanged
    {
        private string typeField;

        private string psncodeField;

        private string psnnameField;

        private string sexField;

        private string corpField;

        private string deptField;

        private string inputdateField;

        private string sealaccountField;

        private string accountField;

        private string banktypeField;

        private string combineaccnumField;

        private string areacodeField;

        private string memoField;

        private string def1Field;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string psncode
        {
            get
            {
                return this.psncodeField;
            }
            set
            {
                this.psncodeField = value;
                this.RaisePropertyChanged("psncode");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public string psnname
        {
            get
            {
                return this.psnnameField;
            }
            set
            {
                this.psnnameField = value;
                this.RaisePropertyChanged("psnname");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
        public string sex
        {
            get
            {
                return this.sexField;
            }
            set
            {
                this.sexField = value;
                this.RaisePropertyChanged("sex");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
        public string corp
        {
            get
            {
                return this.corpField;
            }
            set
            {
                this.corpField = value;
                this.RaisePropertyChanged("corp");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 5)]
        public string dept
        {
            get
            {
                return this.deptField;
            }
            set
            {
                this.deptField = value;
                this.RaisePropertyChanged("dept");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 6)]
        public string inputdate
        {
            get
            {
                return this.inputdateField;
            }
            set
            {
                this.inputdateField = value;
                this.RaisePropertyChanged("inputdate");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 7)]
        public string sealaccount
        {
            get
            {
                return this.sealaccountField;
            }
            set
            {
                this.sealaccountField = value;
                this.RaisePropertyChanged("sealaccount");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 8)]
        public string account
        {
            get
            {
                return this.accountField;
            }
            set
            {
                this.accountField = value;
                this.RaisePropertyChanged("account");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 9)]
        public string banktype
        {
            get
            {
                return this.banktypeField;
            }
            set
            {
                this.banktypeField = value;
                this.RaisePropertyChanged("banktype");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 10)]
        public string combineaccnum
        {
            get
            {
                return this.combineaccnumField;
            }
            set
            {
                this.combineaccnumField = value;
                this.RaisePropertyChanged("combineaccnum");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 11)]
        public string areacode
        {
            get
            {
                return this.areacodeField;
            }
            set
            {
                this.areacodeField = value;
                this.RaisePropertyChanged("areacode");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 12)]
        public string memo
        {
            get
            {
                return this.memoField;
            }
            set
            {
                this.memoField = value;
                this.RaisePropertyChanged("memo");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 13)]
        public string def1
        {
            get
            {
                return this.def1Field;
            }
            set
            {
                this.def1Field = value;
                this.RaisePropertyChanged("def1");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 发薪银行卡推送应答
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://pushpsnbank.itf.nc/ESBPushPsnBankService")]
    public class pushPsnBankResponse : INotifyPropertyChanged
    {
        private BillReturn returnField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public BillReturn @return
        {
            get
            {
                return this.returnField;
            }
            set
            {
                this.returnField = value;
                this.RaisePropertyChanged("return");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 推送结果
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://elralor.itf.nc/BillReturn")]
    public class BillReturn : INotifyPropertyChanged
    {
        private string successField;

        private string messageField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string success
        {
            get
            {
                return this.successField;
            }
            set
            {
                this.successField = value;
                this.RaisePropertyChanged("success");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
                this.RaisePropertyChanged("message");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://pushpsnbank.itf.nc/ESBPushPsnBankService", ConfigurationName = "PushBankAccountService.ESBPushPsnBankServicePortType")]
    public interface ESBPushPsnBankServicePortType
    {
        [OperationContract(Action = "urn:pushPsnBank", ReplyAction = "urn:pushPsnBankResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        pushPsnBankResponse pushPsnBank(pushPsnBank pushPsnBank);
    }

    /// <summary>
    /// 发薪银行卡推送接口客户端，地址取 appSettings["ESBPushPsnBankService"]
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ESBPushPsnBankServicePortTypeClient : ClientBase<ESBPushPsnBankServicePortType>, ESBPushPsnBankServicePortType
    {
        public ESBPushPsnBankServicePortTypeClient() :
                base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["ESBPushPsnBankService"] ?? "http://127.0.0.1/ESBPushPsnBankService"))
        {
        }

        public pushPsnBankResponse pushPsnBank(pushPsnBank pushPsnBank)
        {
            return base.Channel.pushPsnBank(pushPsnBank);
        }
    }

}
