namespace WyglClass.evlaZa {
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElectroniceDetail", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ElectroniceDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dWField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string gGXHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string hSBZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string lSLBSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double sEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sPBMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string xMBMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double xMDJField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double xMJEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string xMMCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double xMSLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string yHZCBSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string zXBMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string zZSTSGLField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string pcguidField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DW {
            get {
                return this.dWField;
            }
            set {
                if ((object.ReferenceEquals(this.dWField, value) != true)) {
                    this.dWField = value;
                    this.RaisePropertyChanged("DW");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GGXH {
            get {
                return this.gGXHField;
            }
            set {
                if ((object.ReferenceEquals(this.gGXHField, value) != true)) {
                    this.gGXHField = value;
                    this.RaisePropertyChanged("GGXH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HSBZ {
            get {
                return this.hSBZField;
            }
            set {
                if ((object.ReferenceEquals(this.hSBZField, value) != true)) {
                    this.hSBZField = value;
                    this.RaisePropertyChanged("HSBZ");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LSLBS {
            get {
                return this.lSLBSField;
            }
            set {
                if ((object.ReferenceEquals(this.lSLBSField, value) != true)) {
                    this.lSLBSField = value;
                    this.RaisePropertyChanged("LSLBS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SE {
            get {
                return this.sEField;
            }
            set {
                if ((this.sEField.Equals(value) != true)) {
                    this.sEField = value;
                    this.RaisePropertyChanged("SE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SL {
            get {
                return this.sLField;
            }
            set {
                if ((object.ReferenceEquals(this.sLField, value) != true)) {
                    this.sLField = value;
                    this.RaisePropertyChanged("SL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SPBM {
            get {
                return this.sPBMField;
            }
            set {
                if ((object.ReferenceEquals(this.sPBMField, value) != true)) {
                    this.sPBMField = value;
                    this.RaisePropertyChanged("SPBM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XMBM {
            get {
                return this.xMBMField;
            }
            set {
                if ((object.ReferenceEquals(this.xMBMField, value) != true)) {
                    this.xMBMField = value;
                    this.RaisePropertyChanged("XMBM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double XMDJ {
            get {
                return this.xMDJField;
            }
            set {
                if ((this.xMDJField.Equals(value) != true)) {
                    this.xMDJField = value;
                    this.RaisePropertyChanged("XMDJ");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double XMJE {
            get {
                return this.xMJEField;
            }
            set {
                if ((this.xMJEField.Equals(value) != true)) {
                    this.xMJEField = value;
                    this.RaisePropertyChanged("XMJE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XMMC {
            get {
                return this.xMMCField;
            }
            set {
                if ((object.ReferenceEquals(this.xMMCField, value) != true)) {
                    this.xMMCField = value;
                    this.RaisePropertyChanged("XMMC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double XMSL {
            get {
                return this.xMSLField;
            }
            set {
                if ((this.xMSLField.Equals(value) != true)) {
                    this.xMSLField = value;
                    this.RaisePropertyChanged("XMSL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string YHZCBS {
            get {
                return this.yHZCBSField;
            }
            set {
                if ((object.ReferenceEquals(this.yHZCBSField, value) != true)) {
                    this.yHZCBSField = value;
                    this.RaisePropertyChanged("YHZCBS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZXBM {
            get {
                return this.zXBMField;
            }
            set {
                if ((object.ReferenceEquals(this.zXBMField, value) != true)) {
                    this.zXBMField = value;
                    this.RaisePropertyChanged("ZXBM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZZSTSGL {
            get {
                return this.zZSTSGLField;
            }
            set {
                if ((object.ReferenceEquals(this.zZSTSGLField, value) != true)) {
                    this.zZSTSGLField = value;
                    this.RaisePropertyChanged("ZZSTSGL");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string pcguid {
            get {
                return this.pcguidField;
            }
            set {
                if ((object.ReferenceEquals(this.pcguidField, value) != true)) {
                    this.pcguidField = value;
                    this.RaisePropertyChanged("pcguid");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReturnElectronice", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    public class ReturnElectronice : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cZDMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dDHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eWMField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fPQQLSHField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fPZL_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fP_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fP_HMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fWMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double hJBHSJEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string jYMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double kPHJJEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kPLSHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kPLXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kPRQField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string pDF_FILEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string pDF_URLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double sEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnMsgField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CZDM {
            get {
                return this.cZDMField;
            }
            set {
                if ((object.ReferenceEquals(this.cZDMField, value) != true)) {
                    this.cZDMField = value;
                    this.RaisePropertyChanged("CZDM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DDH {
            get {
                return this.dDHField;
            }
            set {
                if ((object.ReferenceEquals(this.dDHField, value) != true)) {
                    this.dDHField = value;
                    this.RaisePropertyChanged("DDH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EWM {
            get {
                return this.eWMField;
            }
            set {
                if ((object.ReferenceEquals(this.eWMField, value) != true)) {
                    this.eWMField = value;
                    this.RaisePropertyChanged("EWM");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPQQLSH {
            get {
                return this.fPQQLSHField;
            }
            set {
                if ((object.ReferenceEquals(this.fPQQLSHField, value) != true)) {
                    this.fPQQLSHField = value;
                    this.RaisePropertyChanged("FPQQLSH");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FPZL_DM {
            get {
                return this.fPZL_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.fPZL_DMField, value) != true)) {
                    this.fPZL_DMField = value;
                    this.RaisePropertyChanged("FPZL_DM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_DM {
            get {
                return this.fP_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.fP_DMField, value) != true)) {
                    this.fP_DMField = value;
                    this.RaisePropertyChanged("FP_DM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_HM {
            get {
                return this.fP_HMField;
            }
            set {
                if ((object.ReferenceEquals(this.fP_HMField, value) != true)) {
                    this.fP_HMField = value;
                    this.RaisePropertyChanged("FP_HM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FWM {
            get {
                return this.fWMField;
            }
            set {
                if ((object.ReferenceEquals(this.fWMField, value) != true)) {
                    this.fWMField = value;
                    this.RaisePropertyChanged("FWM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double HJBHSJE {
            get {
                return this.hJBHSJEField;
            }
            set {
                if ((this.hJBHSJEField.Equals(value) != true)) {
                    this.hJBHSJEField = value;
                    this.RaisePropertyChanged("HJBHSJE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JYM {
            get {
                return this.jYMField;
            }
            set {
                if ((object.ReferenceEquals(this.jYMField, value) != true)) {
                    this.jYMField = value;
                    this.RaisePropertyChanged("JYM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double KPHJJE {
            get {
                return this.kPHJJEField;
            }
            set {
                if ((this.kPHJJEField.Equals(value) != true)) {
                    this.kPHJJEField = value;
                    this.RaisePropertyChanged("KPHJJE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KPLSH {
            get {
                return this.kPLSHField;
            }
            set {
                if ((object.ReferenceEquals(this.kPLSHField, value) != true)) {
                    this.kPLSHField = value;
                    this.RaisePropertyChanged("KPLSH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KPLX {
            get {
                return this.kPLXField;
            }
            set {
                if ((object.ReferenceEquals(this.kPLXField, value) != true)) {
                    this.kPLXField = value;
                    this.RaisePropertyChanged("KPLX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KPRQ {
            get {
                return this.kPRQField;
            }
            set {
                if ((object.ReferenceEquals(this.kPRQField, value) != true)) {
                    this.kPRQField = value;
                    this.RaisePropertyChanged("KPRQ");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PDF_FILE {
            get {
                return this.pDF_FILEField;
            }
            set {
                if ((object.ReferenceEquals(this.pDF_FILEField, value) != true)) {
                    this.pDF_FILEField = value;
                    this.RaisePropertyChanged("PDF_FILE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PDF_URL {
            get {
                return this.pDF_URLField;
            }
            set {
                if ((object.ReferenceEquals(this.pDF_URLField, value) != true)) {
                    this.pDF_URLField = value;
                    this.RaisePropertyChanged("PDF_URL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SE {
            get {
                return this.sEField;
            }
            set {
                if ((this.sEField.Equals(value) != true)) {
                    this.sEField = value;
                    this.RaisePropertyChanged("SE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnCode {
            get {
                return this.returnCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.returnCodeField, value) != true)) {
                    this.returnCodeField = value;
                    this.RaisePropertyChanged("returnCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnMsg {
            get {
                return this.returnMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.returnMsgField, value) != true)) {
                    this.returnMsgField = value;
                    this.RaisePropertyChanged("returnMsg");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElectroniceStock", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    public class ElectroniceStock : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kP_NSRSBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sYFPFSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnMsgField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KP_NSRSBH {
            get {
                return this.kP_NSRSBHField;
            }
            set {
                if ((object.ReferenceEquals(this.kP_NSRSBHField, value) != true)) {
                    this.kP_NSRSBHField = value;
                    this.RaisePropertyChanged("KP_NSRSBH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SYFPFS {
            get {
                return this.sYFPFSField;
            }
            set {
                if ((object.ReferenceEquals(this.sYFPFSField, value) != true)) {
                    this.sYFPFSField = value;
                    this.RaisePropertyChanged("SYFPFS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnCode {
            get {
                return this.returnCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.returnCodeField, value) != true)) {
                    this.returnCodeField = value;
                    this.RaisePropertyChanged("returnCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnMsg {
            get {
                return this.returnMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.returnMsgField, value) != true)) {
                    this.returnMsgField = value;
                    this.RaisePropertyChanged("returnMsg");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElectroniceBatchQuery", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ElectroniceBatchQuery : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fP_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fP_HMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string gHF_MCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kPRQ_fromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string kPRQ_toField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string xHF_NSRSBHField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_DM {
            get {
                return this.fP_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.fP_DMField, value) != true)) {
                    this.fP_DMField = value;
                    this.RaisePropertyChanged("FP_DM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_HM {
            get {
                return this.fP_HMField;
            }
            set {
                if ((object.ReferenceEquals(this.fP_HMField, value) != true)) {
                    this.fP_HMField = value;
                    this.RaisePropertyChanged("FP_HM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_MC {
            get {
                return this.gHF_MCField;
            }
            set {
                if ((object.ReferenceEquals(this.gHF_MCField, value) != true)) {
                    this.gHF_MCField = value;
                    this.RaisePropertyChanged("GHF_MC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KPRQ_from {
            get {
                return this.kPRQ_fromField;
            }
            set {
                if ((object.ReferenceEquals(this.kPRQ_fromField, value) != true)) {
                    this.kPRQ_fromField = value;
                    this.RaisePropertyChanged("KPRQ_from");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string KPRQ_to {
            get {
                return this.kPRQ_toField;
            }
            set {
                if ((object.ReferenceEquals(this.kPRQ_toField, value) != true)) {
                    this.kPRQ_toField = value;
                    this.RaisePropertyChanged("KPRQ_to");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_NSRSBH {
            get {
                return this.xHF_NSRSBHField;
            }
            set {
                if ((object.ReferenceEquals(this.xHF_NSRSBHField, value) != true)) {
                    this.xHF_NSRSBHField = value;
                    this.RaisePropertyChanged("XHF_NSRSBH");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReturnElectroniceBatchList", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    public class ReturnElectroniceBatchList : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ReturnElectronice[] listField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string returnMsgField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ReturnElectronice[] list {
            get {
                return this.listField;
            }
            set {
                if ((object.ReferenceEquals(this.listField, value) != true)) {
                    this.listField = value;
                    this.RaisePropertyChanged("list");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnCode {
            get {
                return this.returnCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.returnCodeField, value) != true)) {
                    this.returnCodeField = value;
                    this.RaisePropertyChanged("returnCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string returnMsg {
            get {
                return this.returnMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.returnMsgField, value) != true)) {
                    this.returnMsgField = value;
                    this.RaisePropertyChanged("returnMsg");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
