using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Configuration;
using System.ServiceModel;

namespace WyglClass.PushReceivableBillService
{
    /// <summary>
    /// 应收单推送报文（表头与表体）
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushReceivableBillBzService")]
    public class PushReceivableBillBz : INotifyPropertyChanged
    {
        private ReceivableBillHeader bzReceivableBillHeaderField;

        private ReceivableBillBody[] bzReceivableBillBodysField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public ReceivableBillHeader BzReceivableBillHeader
        {
            get
            {
                return this.bzReceivableBillHeaderField;
            }
            set
            {
                this.bzReceivableBillHeaderField = value;
                this.RaisePropertyChanged("BzReceivableBillHeader");
            }
        }

        [XmlElement("BzReceivableBillBodys", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public ReceivableBillBody[] BzReceivableBillBodys
        {
            get
            {
                return this.bzReceivableBillBodysField;
            }
            set
            {
                this.bzReceivableBillBodysField = value;
                this.RaisePropertyChanged("BzReceivableBillBodys");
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
    /// 应收单表头
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/ReceivableBillHeader")]
    public class ReceivableBillHeader : INotifyPropertyChanged
    {
        private string corpField;

        private string filldateField;

        private string fromsysField;

        private string totleField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string filldate
        {
            get
            {
                return this.filldateField;
            }
            set
            {
                this.filldateField = value;
                this.RaisePropertyChanged("filldate");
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
        public string totle
        {
            get
            {
                return this.totleField;
            }
            set
            {
                this.totleField = value;
                this.RaisePropertyChanged("totle");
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
    /// 应收单表体
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/ReceivableBillBody")]
    public class ReceivableBillBody : INotifyPropertyChanged
    {
        private string sfbzField;

        private string costtypeField;

        private string clientnameField;

        private string areaField;

        private string projectField;

        private string amountField;

        private string amountwsField;

        private string taxrateField;

        private string jylbField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string sfbz
        {
            get
            {
                return this.sfbzField;
            }
            set
            {
                this.sfbzField = value;
                this.RaisePropertyChanged("sfbz");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string costtype
        {
            get
            {
                return this.costtypeField;
            }
            set
            {
                this.costtypeField = value;
                this.RaisePropertyChanged("costtype");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public string clientname
        {
            get
            {
                return this.clientnameField;
            }
            set
            {
                this.clientnameField = value;
                this.RaisePropertyChanged("clientname");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
        public string area
        {
            get
            {
                return this.areaField;
            }
            set
            {
                this.areaField = value;
                this.RaisePropertyChanged("area");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
        public string project
        {
            get
            {
                return this.projectField;
            }
            set
            {
                this.projectField = value;
                this.RaisePropertyChanged("project");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 5)]
        public string amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
                this.RaisePropertyChanged("amount");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 6)]
        public string amountws
        {
            get
            {
                return this.amountwsField;
            }
            set
            {
                this.amountwsField = value;
                this.RaisePropertyChanged("amountws");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 7)]
        public string taxrate
        {
            get
            {
                return this.taxrateField;
            }
            set
            {
                this.taxrateField = value;
                this.RaisePropertyChanged("taxrate");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 8)]
        public string jylb
        {
            get
            {
                return this.jylbField;
            }
            set
            {
                this.jylbField = value;
                this.RaisePropertyChanged("jylb");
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
    /// 应收单推送应答
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushReceivableBillBzService")]
    public class PushReceivableBillBzResponse : INotifyPropertyChanged
    {
        private BillReturn bzReceivableReturnField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public BillReturn BzReceivableReturn
        {
            get
            {
                return this.bzReceivableReturnField;
            }
            set
            {
                this.bzReceivableReturnField = value;
                this.RaisePropertyChanged("BzReceivableReturn");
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

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = false)]
    public class PushReceivableBillBzRequest
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushReceivableBillBzService", Order = 0)]
        public PushReceivableBillBz PushReceivableBillBz;

        public PushReceivableBillBzRequest()
        {
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = false)]
    public class PushReceivableBillBzResponse1
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushReceivableBillBzService", Order = 0)]
        public PushReceivableBillBzResponse PushReceivableBillBzResponse;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://bz.nc/PushReceivableBillBzService", ConfigurationName = "PushReceivableBillService.PushReceivableBillBzServicePortType")]
    public interface PushReceivableBillBzServicePortType
    {
        [OperationContract(Action = "urn:PushReceivableBillBz", ReplyAction = "urn:PushReceivableBillBzResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PushReceivableBillBzResponse1 PushReceivableBillBz(PushReceivableBillBzRequest request);
    }

    /// <summary>
    /// 应收单推送接口客户端，地址取 appSettings["PushReceivableBillBzService"]
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PushReceivableBillBzServicePortTypeClient : ClientBase<PushReceivableBillBzServicePortType>, PushReceivableBillBzServicePortType
    {
        public PushReceivableBillBzServicePortTypeClient() :
                base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["PushReceivableBillBzService"] ?? "http://127.0.0.1/PushReceivableBillBzService"))
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        PushReceivableBillBzResponse1 PushReceivableBillBzServicePortType.PushReceivableBillBz(PushReceivableBillBzRequest request)
        {
            return base.Channel.PushReceivableBillBz(request);
        }

        public PushReceivableBillBzResponse PushReceivableBillBz(PushReceivableBillBz PushReceivableBillBz1)
        {
            PushReceivableBillBzRequest request = new PushReceivableBillBzRequest();
            request.PushReceivableBillBz = PushReceivableBillBz1;
            PushReceivableBillBzResponse1 response = ((PushReceivableBillBzServicePortType)this).PushReceivableBillBz(request);
            return response.PushReceivableBillBzResponse;
        }
    }

}
