using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Configuration;
using System.ServiceModel;

namespace WyglClass.PushPaymentBillService
{
    /// <summary>
    /// 付款单表体
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PaymentBillBody")]
    public class PaymentBillBody : INotifyPropertyChanged
    {
        private string digestField;

        private string staffnoField;

        private string subjectField;

        private string deptField;

        private string cbzxField;

        private string sfbzField;

        private string paytypeField;

        private string banknoField;

        private string clientnameField;

        private string currencyField;

        private string areaField;

        private string projectField;

        private string amountField;

        private string amountwsField;

        private string taxrateField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public string digest
        {
            get
            {
                return this.digestField;
            }
            set
            {
                this.digestField = value;
                this.RaisePropertyChanged("digest");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public string staffno
        {
            get
            {
                return this.staffnoField;
            }
            set
            {
                this.staffnoField = value;
                this.RaisePropertyChanged("staffno");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public string subject
        {
            get
            {
                return this.subjectField;
            }
            set
            {
                this.subjectField = value;
                this.RaisePropertyChanged("subject");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
        public string cbzx
        {
            get
            {
                return this.cbzxField;
            }
            set
            {
                this.cbzxField = value;
                this.RaisePropertyChanged("cbzx");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 5)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 6)]
        public string paytype
        {
            get
            {
                return this.paytypeField;
            }
            set
            {
                this.paytypeField = value;
                this.RaisePropertyChanged("paytype");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 7)]
        public string bankno
        {
            get
            {
                return this.banknoField;
            }
            set
            {
                this.banknoField = value;
                this.RaisePropertyChanged("bankno");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 8)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 9)]
        public string currency
        {
            get
            {
                return this.currencyField;
            }
            set
            {
                this.currencyField = value;
                this.RaisePropertyChanged("currency");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 10)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 11)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 12)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 13)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 14)]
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
    /// 付款单推送应答
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushPaymentBillBzService")]
    public class PushPaymentBillBzResponse : INotifyPropertyChanged
    {
        private BillReturn bzPaymentBillReturnField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public BillReturn BzPaymentBillReturn
        {
            get
            {
                return this.bzPaymentBillReturnField;
            }
            set
            {
                this.bzPaymentBillReturnField = value;
                this.RaisePropertyChanged("BzPaymentBillReturn");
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
    public class PushPaymentBillBzRequest
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushPaymentBillBzService", Order = 0)]
        public PushPaymentBillBz PushPaymentBillBz;

        public PushPaymentBillBzRequest()
        {
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = false)]
    public class PushPaymentBillBzResponse1
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushPaymentBillBzService", Order = 0)]
        public PushPaymentBillBzResponse PushPaymentBillBzResponse;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://bz.nc/PushPaymentBillBzService", ConfigurationName = "PushPaymentBillService.PushPaymentBillBzServicePortType")]
    public interface PushPaymentBillBzServicePortType
    {
        [OperationContract(Action = "urn:PushPaymentBillBz", ReplyAction = "urn:PushPaymentBillBzResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PushPaymentBillBzResponse1 PushPaymentBillBz(PushPaymentBillBzRequest request);
    }

    /// <summary>
    /// 付款单推送接口客户端，地址取 appSettings["PushPaymentBillBzService"]
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PushPaymentBillBzServicePortTypeClient : ClientBase<PushPaymentBillBzServicePortType>, PushPaymentBillBzServicePortType
    {
        public PushPaymentBillBzServicePortTypeClient() :
                base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["PushPaymentBillBzService"] ?? "http://127.0.0.1/PushPaymentBillBzService"))
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        PushPaymentBillBzResponse1 PushPaymentBillBzServicePortType.PushPaymentBillBz(PushPaymentBillBzRequest request)
        {
            return base.Channel.PushPaymentBillBz(request);
        }

        public PushPaymentBillBzResponse PushPaymentBillBz(PushPaymentBillBz PushPaymentBillBz1)
        {
            PushPaymentBillBzRequest request = new PushPaymentBillBzRequest();
            request.PushPaymentBillBz = PushPaymentBillBz1;
            PushPaymentBillBzResponse1 response = ((PushPaymentBillBzServicePortType)this).PushPaymentBillBz(request);
            return response.PushPaymentBillBzResponse;
        }
    }

}
