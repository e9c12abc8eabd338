using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace WyglClass.PushPaymentBillService
{
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushPaymentBillBzService")]
    public class PushPaymentBillBz : INotifyPropertyChanged
    {
        private PaymentBillHeader bzPaymentBillHeaderField;

        private PaymentBillBody[] bzPaymentBillBodysField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public PaymentBillHeader BzPaymentBillHeader
        {
            get
            {
                return this.bzPaymentBillHeaderField;
            }
            set
            {
                this.bzPaymentBillHeaderField = value;
                this.RaisePropertyChanged("BzPaymentBillHeader");
            }
        }

        [XmlElement("BzPaymentBillBodys", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public PaymentBillBody[] BzPaymentBillBodys
        {
            get
            {
                return this.bzPaymentBillBodysField;
            }
            set
            {
                this.bzPaymentBillBodysField = value;
                this.RaisePropertyChanged("BzPaymentBillBodys");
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
    [XmlType(Namespace = "http://bz.nc/PaymentBillHeader")]
    public class PaymentBillHeader : INotifyPropertyChanged
    {
        private string corpField;

        private string filldateField;

        private string totleField;

        private string docnoField;

        private string lrrField;

        private string fromsysField;

        private string currencyField;

        private string billcodeField;

        private string bustypeField;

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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 3)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 5)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 6)]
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

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 7)]
        public string billcode
        {
            get
            {
                return this.billcodeField;
            }
            set
            {
                this.billcodeField = value;
                this.RaisePropertyChanged("billcode");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 8)]
        public string bustype
        {
            get
            {
                return this.bustypeField;
            }
            set
            {
                this.bustypeField = value;
                this.RaisePropertyChanged("bustype");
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
}
