using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;

namespace WyglClass.PushCollectionBillService
{
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://elralor.itf.nc/BillReturn")]
    public class BillReturn : INotifyPropertyChanged
    {
        private string messageField;

        private string successField;

        private string errcodeField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
        public string errcode
        {
            get
            {
                return this.errcodeField;
            }
            set
            {
                this.errcodeField = value;
                this.RaisePropertyChanged("errcode");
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

    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushCollectionBillBzService")]
    public class PushCollectionBillBzResponse : INotifyPropertyChanged
    {
        private BillReturn billReturnBzField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public BillReturn BillReturnBz
        {
            get
            {
                return this.billReturnBzField;
            }
            set
            {
                this.billReturnBzField = value;
                this.RaisePropertyChanged("BillReturnBz");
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

    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/CollectionBillBody")]
    public class CollectionBillBody : INotifyPropertyChanged
    {
        private string sfbzField;

        private string paytypeField;

        private string banknoField;

        private string dfybjeField;

        private string dfbbjeField;

        private string dfybwsjeField;

        private string dfbbwsjeField;

        private string kxlbField;

        private string clientnameField;

        private string currencyField;

        private string bbhlField;

        private string projectField;

        private string areaField;

        private string zjywField;

        private string zyField;

        private string fphField;

        private string taxrateField;

        private string zdy1Field;

        private string zdy2Field;

        private string zdy3Field;

        private string zdy4Field;

        private string zdy5Field;

        private string zdy6Field;

        private string zdy7Field;

        private string zdy8Field;

        private string zdy9Field;

        private string zdy10Field;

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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 2)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
        public string dfybje
        {
            get
            {
                return this.dfybjeField;
            }
            set
            {
                this.dfybjeField = value;
                this.RaisePropertyChanged("dfybje");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
        public string dfbbje
        {
            get
            {
                return this.dfbbjeField;
            }
            set
            {
                this.dfbbjeField = value;
                this.RaisePropertyChanged("dfbbje");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 5)]
        public string dfybwsje
        {
            get
            {
                return this.dfybwsjeField;
            }
            set
            {
                this.dfybwsjeField = value;
                this.RaisePropertyChanged("dfybwsje");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 6)]
        public string dfbbwsje
        {
            get
            {
                return this.dfbbwsjeField;
            }
            set
            {
                this.dfbbwsjeField = value;
                this.RaisePropertyChanged("dfbbwsje");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 7)]
        public string kxlb
        {
            get
            {
                return this.kxlbField;
            }
            set
            {
                this.kxlbField = value;
                this.RaisePropertyChanged("kxlb");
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
        public string bbhl
        {
            get
            {
                return this.bbhlField;
            }
            set
            {
                this.bbhlField = value;
                this.RaisePropertyChanged("bbhl");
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 13)]
        public string zjyw
        {
            get
            {
                return this.zjywField;
            }
            set
            {
                this.zjywField = value;
                this.RaisePropertyChanged("zjyw");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 14)]
        public string zy
        {
            get
            {
                return this.zyField;
            }
            set
            {
                this.zyField = value;
                this.RaisePropertyChanged("zy");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 15)]
        public string fph
        {
            get
            {
                return this.fphField;
            }
            set
            {
                this.fphField = value;
                this.RaisePropertyChanged("fph");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 16)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 17)]
        public string zdy1
        {
            get
            {
                return this.zdy1Field;
            }
            set
            {
                this.zdy1Field = value;
                this.RaisePropertyChanged("zdy1");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 18)]
        public string zdy2
        {
            get
            {
                return this.zdy2Field;
            }
            set
            {
                this.zdy2Field = value;
                this.RaisePropertyChanged("zdy2");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 19)]
        public string zdy3
        {
            get
            {
                return this.zdy3Field;
            }
            set
            {
                this.zdy3Field = value;
                this.RaisePropertyChanged("zdy3");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 20)]
        public string zdy4
        {
            get
            {
                return this.zdy4Field;
            }
            set
            {
                this.zdy4Field = value;
                this.RaisePropertyChanged("zdy4");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 21)]
        public string zdy5
        {
            get
            {
                return this.zdy5Field;
            }
            set
            {
                this.zdy5Field = value;
                this.RaisePropertyChanged("zdy5");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 22)]
        public string zdy6
        {
            get
            {
                return this.zdy6Field;
            }
            set
            {
                this.zdy6Field = value;
                this.RaisePropertyChanged("zdy6");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 23)]
        public string zdy7
        {
            get
            {
                return this.zdy7Field;
            }
            set
            {
                this.zdy7Field = value;
                this.RaisePropertyChanged("zdy7");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 24)]
        public string zdy8
        {
            get
            {
                return this.zdy8Field;
            }
            set
            {
                this.zdy8Field = value;
                this.RaisePropertyChanged("zdy8");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 25)]
        public string zdy9
        {
            get
            {
                return this.zdy9Field;
            }
            set
            {
                this.zdy9Field = value;
                this.RaisePropertyChanged("zdy9");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 26)]
        public string zdy10
        {
            get
            {
                return this.zdy10Field;
            }
            set
            {
                this.zdy10Field = value;
                this.RaisePropertyChanged("zdy10");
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
    public class PushCollectionBillBzRequest
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushCollectionBillBzService", Order = 0)]
        public PushCollectionBillBz PushCollectionBillBz;

        public PushCollectionBillBzRequest()
        {
        }

        public PushCollectionBillBzRequest(PushCollectionBillBz PushCollectionBillBz)
        {
            this.PushCollectionBillBz = PushCollectionBillBz;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = false)]
    public class PushCollectionBillBzResponse1
    {
        [XmlElement(IsNullable = true)]
        [MessageBodyMember(Namespace = "http://bz.nc/PushCollectionBillBzService", Order = 0)]
        public PushCollectionBillBzResponse PushCollectionBillBzResponse;

        public PushCollectionBillBzResponse1()
        {
        }

        public PushCollectionBillBzResponse1(PushCollectionBillBzResponse PushCollectionBillBzResponse)
        {
            this.PushCollectionBillBzResponse = PushCollectionBillBzResponse;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class PushCollectionBillBzServicePortTypeClient : ClientBase<PushCollectionBillBzServicePortType>, PushCollectionBillBzServicePortType
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        PushCollectionBillBzResponse1 PushCollectionBillBzServicePortType.PushCollectionBillBz(PushCollectionBillBzRequest request)
        {
            return base.Channel.PushCollectionBillBz(request);
        }

        public PushCollectionBillBzResponse PushCollectionBillBz(PushCollectionBillBz PushCollectionBillBz1)
        {
            PushCollectionBillBzRequest request = new PushCollectionBillBzRequest();
            request.PushCollectionBillBz = PushCollectionBillBz1;
            PushCollectionBillBzResponse1 pushCollectionBillBzResponse = ((PushCollectionBillBzServicePortType)this).PushCollectionBillBz(request);
            return pushCollectionBillBzResponse.PushCollectionBillBzResponse;
        }

        public PushCollectionBillBzServicePortTypeClient()
        {
        }

        public PushCollectionBillBzServicePortTypeClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public PushCollectionBillBzServicePortTypeClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PushCollectionBillBzServicePortTypeClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PushCollectionBillBzServicePortTypeClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }
    }
}
