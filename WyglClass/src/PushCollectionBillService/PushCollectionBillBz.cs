using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace WyglClass.PushCollectionBillService
{
    /// <summary>
    /// 收款单推送报文（表头与表体）
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/PushCollectionBillBzService")]
    public class PushCollectionBillBz : INotifyPropertyChanged
    {
        private CollectionBillHeader collectionBillHeaderBzField;

        private CollectionBillBody[] collectionBillBodyBzField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public CollectionBillHeader CollectionBillHeaderBz
        {
            get
            {
                return this.collectionBillHeaderBzField;
            }
            set
            {
                this.collectionBillHeaderBzField = value;
                this.RaisePropertyChanged("CollectionBillHeaderBz");
            }
        }

        [XmlElement("CollectionBillBodyBz", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 1)]
        public CollectionBillBody[] CollectionBillBodyBz
        {
            get
            {
                return this.collectionBillBodyBzField;
            }
            set
            {
                this.collectionBillBodyBzField = value;
                this.RaisePropertyChanged("CollectionBillBodyBz");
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
    /// 收款单表头
    /// </summary>
    [GeneratedCode("System.Xml", "4.6.1590.0")]
    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://bz.nc/CollectionBillHeader")]
    public class CollectionBillHeader : INotifyPropertyChanged
    {
        private string corpField;

        private string filldateField;

        private string fromsysField;

        private string bbjeField;

        private string ybjeField;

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
        public string bbje
        {
            get
            {
                return this.bbjeField;
            }
            set
            {
                this.bbjeField = value;
                this.RaisePropertyChanged("bbje");
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true, Order = 4)]
        public string ybje
        {
            get
            {
                return this.ybjeField;
            }
            set
            {
                this.ybjeField = value;
                this.RaisePropertyChanged("ybje");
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
    [System.ServiceModel.ServiceContract(Namespace = "http://bz.nc/PushCollectionBillBzService", ConfigurationName = "PushCollectionBillService.PushCollectionBillBzServicePortType")]
    public interface PushCollectionBillBzServicePortType
    {
        [System.ServiceModel.OperationContract(Action = "urn:PushCollectionBillBz", ReplyAction = "urn:PushCollectionBillBzResponse")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        PushCollectionBillBzResponse1 PushCollectionBillBz(PushCollectionBillBzRequest request);
    }

}
