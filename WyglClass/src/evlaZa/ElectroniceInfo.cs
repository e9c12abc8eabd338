using System.Diagnostics;
using System.Runtime.Serialization;
using System;
using System.ComponentModel;

namespace WyglClass.evlaZa {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElectroniceInfo", Namespace="http://pojo.hessian.companyInterface.dzfp.fp.aisinogd.com")]
    public class ElectroniceInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BMB_BBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CHYYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CZDMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DDHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DKBZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DSPTBMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EMAILField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EWMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FHRField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPQQLSHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FPZTField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FP_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FP_HMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FP_MWField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHFQYLXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_DZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_EMAILField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_GDDHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_MCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_NSRSBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_SFField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_SJField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GHF_YHZHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double HJBHSJEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double HJSEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HY_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HY_MCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JQBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JYMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double KPHJJEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KPLXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KPRField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KPRQField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KPXMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KP_NSRMCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KP_NSRSBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NSRDZDAHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PYDMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SJField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SKRField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SWJG_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TSCHBZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TSFSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XHF_DHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XHF_DZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XHF_MCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XHF_NSRSBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string XHF_YHZHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string YFP_DMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string YFP_HMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string appIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string authorizationCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string codeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string contentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dataExchangeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ElectroniceDetail[] detailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string encryptCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string interfaceCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string passWordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string requestCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string responseCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string terminalCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string userNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string versionField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BMB_BBH {
            get {
                return this.BMB_BBHField;
            }
            set {
                if ((object.ReferenceEquals(this.BMB_BBHField, value) != true)) {
                    this.BMB_BBHField = value;
                    this.RaisePropertyChanged("BMB_BBH");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BZ {
            get {
                return this.BZField;
            }
            set {
                if ((object.ReferenceEquals(this.BZField, value) != true)) {
                    this.BZField = value;
                    this.RaisePropertyChanged("BZ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CHYY {
            get {
                return this.CHYYField;
            }
            set {
                if ((object.ReferenceEquals(this.CHYYField, value) != true)) {
                    this.CHYYField = value;
                    this.RaisePropertyChanged("CHYY");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CZDM {
            get {
                return this.CZDMField;
            }
            set {
                if ((object.ReferenceEquals(this.CZDMField, value) != true)) {
                    this.CZDMField = value;
                    this.RaisePropertyChanged("CZDM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DDH {
            get {
                return this.DDHField;
            }
            set {
                if ((object.ReferenceEquals(this.DDHField, value) != true)) {
                    this.DDHField = value;
                    this.RaisePropertyChanged("DDH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DKBZ {
            get {
                return this.DKBZField;
            }
            set {
                if ((object.ReferenceEquals(this.DKBZField, value) != true)) {
                    this.DKBZField = value;
                    this.RaisePropertyChanged("DKBZ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DSPTBM {
            get {
                return this.DSPTBMField;
            }
            set {
                if ((object.ReferenceEquals(this.DSPTBMField, value) != true)) {
                    this.DSPTBMField = value;
                    this.RaisePropertyChanged("DSPTBM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string EMAIL {
            get {
                return this.EMAILField;
            }
            set {
                if ((object.ReferenceEquals(this.EMAILField, value) != true)) {
                    this.EMAILField = value;
                    this.RaisePropertyChanged("EMAIL");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string EWM {
            get {
                return this.EWMField;
            }
            set {
                if ((object.ReferenceEquals(this.EWMField, value) != true)) {
                    this.EWMField = value;
                    this.RaisePropertyChanged("EWM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FHR {
            get {
                return this.FHRField;
            }
            set {
                if ((object.ReferenceEquals(this.FHRField, value) != true)) {
                    this.FHRField = value;
                    this.RaisePropertyChanged("FHR");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FPQQLSH {
            get {
                return this.FPQQLSHField;
            }
            set {
                if ((object.ReferenceEquals(this.FPQQLSHField, value) != true)) {
                    this.FPQQLSHField = value;
                    this.RaisePropertyChanged("FPQQLSH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FPZT {
            get {
                return this.FPZTField;
            }
            set {
                if ((object.ReferenceEquals(this.FPZTField, value) != true)) {
                    this.FPZTField = value;
                    this.RaisePropertyChanged("FPZT");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_DM {
            get {
                return this.FP_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.FP_DMField, value) != true)) {
                    this.FP_DMField = value;
                    this.RaisePropertyChanged("FP_DM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_HM {
            get {
                return this.FP_HMField;
            }
            set {
                if ((object.ReferenceEquals(this.FP_HMField, value) != true)) {
                    this.FP_HMField = value;
                    this.RaisePropertyChanged("FP_HM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FP_MW {
            get {
                return this.FP_MWField;
            }
            set {
                if ((object.ReferenceEquals(this.FP_MWField, value) != true)) {
                    this.FP_MWField = value;
                    this.RaisePropertyChanged("FP_MW");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHFQYLX {
            get {
                return this.GHFQYLXField;
            }
            set {
                if ((object.ReferenceEquals(this.GHFQYLXField, value) != true)) {
                    this.GHFQYLXField = value;
                    this.RaisePropertyChanged("GHFQYLX");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_DZ {
            get {
                return this.GHF_DZField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_DZField, value) != true)) {
                    this.GHF_DZField = value;
                    this.RaisePropertyChanged("GHF_DZ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_EMAIL {
            get {
                return this.GHF_EMAILField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_EMAILField, value) != true)) {
                    this.GHF_EMAILField = value;
                    this.RaisePropertyChanged("GHF_EMAIL");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_GDDH {
            get {
                return this.GHF_GDDHField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_GDDHField, value) != true)) {
                    this.GHF_GDDHField = value;
                    this.RaisePropertyChanged("GHF_GDDH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_MC {
            get {
                return this.GHF_MCField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_MCField, value) != true)) {
                    this.GHF_MCField = value;
                    this.RaisePropertyChanged("GHF_MC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_NSRSBH {
            get {
                return this.GHF_NSRSBHField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_NSRSBHField, value) != true)) {
                    this.GHF_NSRSBHField = value;
                    this.RaisePropertyChanged("GHF_NSRSBH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_SF {
            get {
                return this.GHF_SFField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_SFField, value) != true)) {
                    this.GHF_SFField = value;
                    this.RaisePropertyChanged("GHF_SF");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_SJ {
            get {
                return this.GHF_SJField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_SJField, value) != true)) {
                    this.GHF_SJField = value;
                    this.RaisePropertyChanged("GHF_SJ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GHF_YHZH {
            get {
                return this.GHF_YHZHField;
            }
            set {
                if ((object.ReferenceEquals(this.GHF_YHZHField, value) != true)) {
                    this.GHF_YHZHField = value;
                    this.RaisePropertyChanged("GHF_YHZH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double HJBHSJE {
            get {
                return this.HJBHSJEField;
            }
            set {
                if ((this.HJBHSJEField.Equals(value) != true)) {
                    this.HJBHSJEField = value;
                    this.RaisePropertyChanged("HJBHSJE");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double HJSE {
            get {
                return this.HJSEField;
            }
            set {
                if ((this.HJSEField.Equals(value) != true)) {
                    this.HJSEField = value;
                    this.RaisePropertyChanged("HJSE");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string HY_DM {
            get {
                return this.HY_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.HY_DMField, value) != true)) {
                    this.HY_DMField = value;
                    this.RaisePropertyChanged("HY_DM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string HY_MC {
            get {
                return this.HY_MCField;
            }
            set {
                if ((object.ReferenceEquals(this.HY_MCField, value) != true)) {
                    this.HY_MCField = value;
                    this.RaisePropertyChanged("HY_MC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string JQBH {
            get {
                return this.JQBHField;
            }
            set {
                if ((object.ReferenceEquals(this.JQBHField, value) != true)) {
                    this.JQBHField = value;
                    this.RaisePropertyChanged("JQBH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string JYM {
            get {
                return this.JYMField;
            }
            set {
                if ((object.ReferenceEquals(this.JYMField, value) != true)) {
                    this.JYMField = value;
                    this.RaisePropertyChanged("JYM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double KPHJJE {
            get {
                return this.KPHJJEField;
            }
            set {
                if ((this.KPHJJEField.Equals(value) != true)) {
                    this.KPHJJEField = value;
                    this.RaisePropertyChanged("KPHJJE");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KPLX {
            get {
                return this.KPLXField;
            }
            set {
                if ((object.ReferenceEquals(this.KPLXField, value) != true)) {
                    this.KPLXField = value;
                    this.RaisePropertyChanged("KPLX");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KPR {
            get {
                return this.KPRField;
            }
            set {
                if ((object.ReferenceEquals(this.KPRField, value) != true)) {
                    this.KPRField = value;
                    this.RaisePropertyChanged("KPR");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KPRQ {
            get {
                return this.KPRQField;
            }
            set {
                if ((object.ReferenceEquals(this.KPRQField, value) != true)) {
                    this.KPRQField = value;
                    this.RaisePropertyChanged("KPRQ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KPXM {
            get {
                return this.KPXMField;
            }
            set {
                if ((object.ReferenceEquals(this.KPXMField, value) != true)) {
                    this.KPXMField = value;
                    this.RaisePropertyChanged("KPXM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KP_NSRMC {
            get {
                return this.KP_NSRMCField;
            }
            set {
                if ((object.ReferenceEquals(this.KP_NSRMCField, value) != true)) {
                    this.KP_NSRMCField = value;
                    this.RaisePropertyChanged("KP_NSRMC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string KP_NSRSBH {
            get {
                return this.KP_NSRSBHField;
            }
            set {
                if ((object.ReferenceEquals(this.KP_NSRSBHField, value) != true)) {
                    this.KP_NSRSBHField = value;
                    this.RaisePropertyChanged("KP_NSRSBH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string NSRDZDAH {
            get {
                return this.NSRDZDAHField;
            }
            set {
                if ((object.ReferenceEquals(this.NSRDZDAHField, value) != true)) {
                    this.NSRDZDAHField = value;
                    this.RaisePropertyChanged("NSRDZDAH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PYDM {
            get {
                return this.PYDMField;
            }
            set {
                if ((object.ReferenceEquals(this.PYDMField, value) != true)) {
                    this.PYDMField = value;
                    this.RaisePropertyChanged("PYDM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SJ {
            get {
                return this.SJField;
            }
            set {
                if ((object.ReferenceEquals(this.SJField, value) != true)) {
                    this.SJField = value;
                    this.RaisePropertyChanged("SJ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SKR {
            get {
                return this.SKRField;
            }
            set {
                if ((object.ReferenceEquals(this.SKRField, value) != true)) {
                    this.SKRField = value;
                    this.RaisePropertyChanged("SKR");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SWJG_DM {
            get {
                return this.SWJG_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.SWJG_DMField, value) != true)) {
                    this.SWJG_DMField = value;
                    this.RaisePropertyChanged("SWJG_DM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TSCHBZ {
            get {
                return this.TSCHBZField;
            }
            set {
                if ((object.ReferenceEquals(this.TSCHBZField, value) != true)) {
                    this.TSCHBZField = value;
                    this.RaisePropertyChanged("TSCHBZ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TSFS {
            get {
                return this.TSFSField;
            }
            set {
                if ((object.ReferenceEquals(this.TSFSField, value) != true)) {
                    this.TSFSField = value;
                    this.RaisePropertyChanged("TSFS");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_DH {
            get {
                return this.XHF_DHField;
            }
            set {
                if ((object.ReferenceEquals(this.XHF_DHField, value) != true)) {
                    this.XHF_DHField = value;
                    this.RaisePropertyChanged("XHF_DH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_DZ {
            get {
                return this.XHF_DZField;
            }
            set {
                if ((object.ReferenceEquals(this.XHF_DZField, value) != true)) {
                    this.XHF_DZField = value;
                    this.RaisePropertyChanged("XHF_DZ");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_MC {
            get {
                return this.XHF_MCField;
            }
            set {
                if ((object.ReferenceEquals(this.XHF_MCField, value) != true)) {
                    this.XHF_MCField = value;
                    this.RaisePropertyChanged("XHF_MC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_NSRSBH {
            get {
                return this.XHF_NSRSBHField;
            }
            set {
                if ((object.ReferenceEquals(this.XHF_NSRSBHField, value) != true)) {
                    this.XHF_NSRSBHField = value;
                    this.RaisePropertyChanged("XHF_NSRSBH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string XHF_YHZH {
            get {
                return this.XHF_YHZHField;
            }
            set {
                if ((object.ReferenceEquals(this.XHF_YHZHField, value) != true)) {
                    this.XHF_YHZHField = value;
                    this.RaisePropertyChanged("XHF_YHZH");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string YFP_DM {
            get {
                return this.YFP_DMField;
            }
            set {
                if ((object.ReferenceEquals(this.YFP_DMField, value) != true)) {
                    this.YFP_DMField = value;
                    this.RaisePropertyChanged("YFP_DM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string YFP_HM {
            get {
                return this.YFP_HMField;
            }
            set {
                if ((object.ReferenceEquals(this.YFP_HMField, value) != true)) {
                    this.YFP_HMField = value;
                    this.RaisePropertyChanged("YFP_HM");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string appId {
            get {
                return this.appIdField;
            }
            set {
                if ((object.ReferenceEquals(this.appIdField, value) != true)) {
                    this.appIdField = value;
                    this.RaisePropertyChanged("appId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string authorizationCode {
            get {
                return this.authorizationCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.authorizationCodeField, value) != true)) {
                    this.authorizationCodeField = value;
                    this.RaisePropertyChanged("authorizationCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string codeType {
            get {
                return this.codeTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.codeTypeField, value) != true)) {
                    this.codeTypeField = value;
                    this.RaisePropertyChanged("codeType");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string content {
            get {
                return this.contentField;
            }
            set {
                if ((object.ReferenceEquals(this.contentField, value) != true)) {
                    this.contentField = value;
                    this.RaisePropertyChanged("content");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string dataExchangeId {
            get {
                return this.dataExchangeIdField;
            }
            set {
                if ((object.ReferenceEquals(this.dataExchangeIdField, value) != true)) {
                    this.dataExchangeIdField = value;
                    this.RaisePropertyChanged("dataExchangeId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ElectroniceDetail[] details {
            get {
                return this.detailsField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsField, value) != true)) {
                    this.detailsField = value;
                    this.RaisePropertyChanged("details");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string encryptCode {
            get {
                return this.encryptCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.encryptCodeField, value) != true)) {
                    this.encryptCodeField = value;
                    this.RaisePropertyChanged("encryptCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string interfaceCode {
            get {
                return this.interfaceCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.interfaceCodeField, value) != true)) {
                    this.interfaceCodeField = value;
                    this.RaisePropertyChanged("interfaceCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string passWord {
            get {
                return this.passWordField;
            }
            set {
                if ((object.ReferenceEquals(this.passWordField, value) != true)) {
                    this.passWordField = value;
                    this.RaisePropertyChanged("passWord");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string requestCode {
            get {
                return this.requestCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.requestCodeField, value) != true)) {
                    this.requestCodeField = value;
                    this.RaisePropertyChanged("requestCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string responseCode {
            get {
                return this.responseCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.responseCodeField, value) != true)) {
                    this.responseCodeField = value;
                    this.RaisePropertyChanged("responseCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string terminalCode {
            get {
                return this.terminalCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.terminalCodeField, value) != true)) {
                    this.terminalCodeField = value;
                    this.RaisePropertyChanged("terminalCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                if ((object.ReferenceEquals(this.userNameField, value) != true)) {
                    this.userNameField = value;
                    this.RaisePropertyChanged("userName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                if ((object.ReferenceEquals(this.versionField, value) != true)) {
                    this.versionField = value;
                    this.RaisePropertyChanged("version");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
