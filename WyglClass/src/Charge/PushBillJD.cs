/*
 * Moves billing data from the property charge databases to outside finance systems by three
 * routes. The first uses generated service clients fed by the Charge_API_Push*BillService
 * procedures. The second makes JSON calls that log in, look up a customer number and then save a
 * JDHead or JDHead2 payload. The third writes XML files in GetXmlFileName and posts them over
 * HTTP. Most push methods run one cycle: a procedure returns a header table and a detail table,
 * the code builds and sends a payload, then a procedure is called again with @IsPush and the
 * outcome; the Pre methods only run procedures and send nothing. Range overloads repeat a one-day
 * method for each date, list methods repeat a per-database push for each stored connection string,
 * and the static DBLog and mainConnStr are the only state shared between calls.
 */
using BelleRia;
using BelleRia.Ado;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using BelleRia.Base;
using ConsoleApp1;
using BelleRia.Log;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// 描述：推送财务接口类
    /// </summary>
    public class PushBillJD
    {

        /// <summary>
        /// One logger instance is shared by every PushBillJD object and every method. All push and
        /// prepare paths write their success and failure lines through LogDebugTime on it. The JSON
        /// and XML paths also write the same text to the operation log through InsertSystemLog, so
        /// entries in the two logs can be matched line by line.
        /// </summary>
        private static ILogger DBLog = new DBLogger();
        /// <summary>
        /// The connection string is read from config and decrypted once, when the class is first
        /// used. A missing key fails type initialization.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());


        #region 简单王
        /// <summary>
        /// Query arguments for the finance system's bill query call. The field order in FieldKeys
        /// sets the column order of each returned row.
        /// </summary>
        public class QueryDo
        {
            /// <summary>
            /// FieldKeys is a comma-separated field list. Every caller here passes "FNUMBER,FNAME"
            /// and then reads column 0 as the number and column 1 as the name of the first returned
            /// row. Reordering these keys would swap the two values silently, and the wrong value
            /// would be written into the payload.
            /// </summary>
            private string _fieldKeys;
            /// <summary>
            /// Callers build FilterString as FNAME='name' with single quotes doubled. The customer
            /// name therefore travels inside the expression text rather than as a separate
            /// argument, and the match is an exact equality on the name.
            /// </summary>
            private string _filterString;
            private string _formId;
            /// <summary>
            /// Limit and StartRow are 0 in every call made here. The callers read only the first
            /// row of the reply, so when several customers share a name, the row that the query
            /// service lists first is the one used.
            /// </summary>
            private int _limit;
            private string _orderString;
            private int _startRow;

            public string FieldKeys
            {
                get { return _fieldKeys; }
                set { _fieldKeys = value; }
            }

            public string FilterString
            {
                get { return _filterString; }
                set { _filterString = value; }
            }

            public string FormId
            {
                get { return _formId; }
                set { _formId = value; }
            }

            public int Limit
            {
                get { return _limit; }
                set { _limit = value; }
            }

            public string OrderString
            {
                get { return _orderString; }
                set { _orderString = value; }
            }

            public int StartRow
            {
                get { return _startRow; }
                set { _startRow = value; }
            }

            /// <summary>
            /// The arguments run fieldKeys, filterString, formId, limit, orderString, startRow. The
            /// lookups pass ("FNUMBER,FNAME", filter, "BD_CUSTOMER", 0, "", 0), so the empty string
            /// lands in OrderString and no sort order is requested.
            /// </summary>
            public QueryDo(string fieldKeys, string filterString, string formId, int limit, string orderString, int startRow)
            {
                this.FieldKeys = fieldKeys;
                this.FilterString = filterString;
                this.FormId = formId;
                this.Limit = limit;
                this.OrderString = orderString;
                this.StartRow = startRow;
            }
        }
        #endregion
        #region 金蝶实体类

        /// <summary>
        /// Save request envelope for receipt and refund bills. Property names are serialized as
        /// they stand, so they must match the receiving form's keys exactly.
        /// </summary>
        public class JDHead
        {

            /// <summary>
            /// No push in this class sets NeedUpDateFields or NeedReturnFields. Json.NET writes
            /// null properties by default, so both appear as null in every save request built from
            /// JDHead.
            /// </summary>
            private List<object> _needUpDateFields;
            /// <summary>
            /// 控制是否更新入参中的字段值，为空则默认为false
            /// </summary>
            public List<object> NeedUpDateFields
            {
                get { return _needUpDateFields; }
                set { _needUpDateFields = value; }
            }

            private List<object> _needReturnFields;
            /// <summary>
            /// 创建单据是否返回失败单据的字段值，为空则默认为false
            /// </summary>
            public List<object> NeedReturnFields
            {
                get { return _needReturnFields; }
                set { _needReturnFields = value; }
            }

            /// <summary>
            /// The option flags are strings, so they serialize as JSON strings such as "true"
            /// rather than as booleans. The receipt and refund pushes give all nine flags the same
            /// values: true for IsDeleteEntry, IsEntryBatchFill, ValidateFlag and NumberSearch,
            /// false for IsVerifyBaseDataField and IsAutoAdjustField, and empty strings for
            /// SubSystemId, InterationFlags and IgnoreInterationFlag.
            /// </summary>
            private string _isDeleteEntry;
            /// <summary>
            /// 创建动态表单是否删除序列号为null的明细，为空则默认为true
            /// </summary>
            public string IsDeleteEntry
            {
                get { return _isDeleteEntry; }
                set { _isDeleteEntry = value; }
            }

            private string _subSystemId;
            /// <summary>
            /// 创建动态表单使用的子系统，为空则默认为默认值
            /// </summary>
            public string SubSystemId
            {
                get { return _subSystemId; }
                set { _subSystemId = value; }
            }

            private string _isVerifyBaseDataField;
            /// <summary>
            /// 是否验证基础资料有效性，为空则默认为false
            /// </summary>
            public string IsVerifyBaseDataField
            {
                get { return _isVerifyBaseDataField; }
                set { _isVerifyBaseDataField = value; }
            }

            private string _isEntryBatchFill;
            /// <summary>
            /// 创建动态表单是否批量赋值，为空则默认为true
            /// </summary>
            public string IsEntryBatchFill
            {
                get { return _isEntryBatchFill; }
                set { _isEntryBatchFill = value; }
            }

            private string _validateFlag;
            /// <summary>
            /// 控制是否批量验证数据包校验，为空则默认为true
            /// </summary>
            public string ValidateFlag
            {
                get { return _validateFlag; }
                set { _validateFlag = value; }
            }

            private string _numberSearch;
            /// <summary>
            /// 控制是否自动匹配编码生成规则，为空则默认为true
            /// </summary>
            public string NumberSearch
            {
                get { return _numberSearch; }
                set { _numberSearch = value; }
            }

            private string _isAutoAdjustField;
            /// <summary>
            /// 用于自动处理数值精度
            /// </summary>
            public string IsAutoAdjustField
            {
                get { return _isAutoAdjustField; }
                set { _isAutoAdjustField = value; }
            }

            private string _interationFlags;
            /// <summary>
            /// 用于接口重复校验标识
            /// </summary>
            public string InterationFlags
            {
                get { return _interationFlags; }
                set { _interationFlags = value; }
            }

            private string _ignoreInterationFlag;
            /// <summary>
            /// 忽略交互标识
            /// </summary>
            public string IgnoreInterationFlag
            {
                get { return _ignoreInterationFlag; }
                set { _ignoreInterationFlag = value; }
            }

            /// <summary>
            /// Model holds the bill itself and is assigned just before SaveBill is called. SaveBill
            /// dereferences Model.FPAYUNIT and Model.FCONTACTUNIT, so both must be non-null.
            /// Otherwise the call throws a NullReferenceException instead of returning a failure
            /// text the caller can record.
            /// </summary>
            private Model _model;
            public Model Model
            {
                get { return _model; }
                set { _model = value; }
            }
        }
        /// <summary>
        /// Same envelope as JDHead, but carries a ModelJZ for the JZD bill types.
        /// </summary>
        public class JDHead2
        {

            /// <summary>
            /// JDHead2 repeats JDHead flag for flag. PushCollectionJZ sets the flags to the same
            /// values as the receipt and refund pushes, so the only difference in the request body
            /// is the shape of the Model object.
            /// </summary>
            private List<object> _needUpDateFields;
            /// <summary>
            /// 控制是否更新入参中的字段值，为空则默认为false
            /// </summary>
            public List<object> NeedUpDateFields
            {
                get { return _needUpDateFields; }
                set { _needUpDateFields = value; }
            }

            private List<object> _needReturnFields;
            /// <summary>
            /// 创建单据是否返回失败单据的字段值，为空则默认为false
            /// </summary>
            public List<object> NeedReturnFields
            {
                get { return _needReturnFields; }
                set { _needReturnFields = value; }
            }

            private string _isDeleteEntry;
            /// <summary>
            /// 创建动态表单是否删除序列号为null的明细，为空则默认为true
            /// </summary>
            public string IsDeleteEntry
            {
                get { return _isDeleteEntry; }
                set { _isDeleteEntry = value; }
            }

            private string _subSystemId;
            /// <summary>
            /// 创建动态表单使用的子系统，为空则默认为默认值
            /// </summary>
            public string SubSystemId
            {
                get { return _subSystemId; }
                set { _subSystemId = value; }
            }

            private string _isVerifyBaseDataField;
            /// <summary>
            /// 是否验证基础资料有效性，为空则默认为false
            /// </summary>
            public string IsVerifyBaseDataField
            {
                get { return _isVerifyBaseDataField; }
                set { _isVerifyBaseDataField = value; }
            }

            private string _isEntryBatchFill;
            /// <summary>
            /// 创建动态表单是否批量赋值，为空则默认为true
            /// </summary>
            public string IsEntryBatchFill
            {
                get { return _isEntryBatchFill; }
                set { _isEntryBatchFill = value; }
            }

            private string _validateFlag;
            /// <summary>
            /// 控制是否批量验证数据包校验，为空则默认为true
            /// </summary>
            public string ValidateFlag
            {
                get { return _validateFlag; }
                set { _validateFlag = value; }
            }

            private string _numberSearch;
            /// <summary>
            /// 控制是否自动匹配编码生成规则，为空则默认为true
            /// </summary>
            public string NumberSearch
            {
                get { return _numberSearch; }
                set { _numberSearch = value; }
            }

            private string _isAutoAdjustField;
            /// <summary>
            /// 用于自动处理数值精度
            /// </summary>
            public string IsAutoAdjustField
            {
                get { return _isAutoAdjustField; }
                set { _isAutoAdjustField = value; }
            }

            private string _interationFlags;
            /// <summary>
            /// 用于接口重复校验标识
            /// </summary>
            public string InterationFlags
            {
                get { return _interationFlags; }
                set { _interationFlags = value; }
            }

            private string _ignoreInterationFlag;
            /// <summary>
            /// 忽略交互标识
            /// </summary>
            public string IgnoreInterationFlag
            {
                get { return _ignoreInterationFlag; }
                set { _ignoreInterationFlag = value; }
            }

            /// <summary>
            /// SaveBillJZ reads Model.F_ora_KH.FNUMBER and then rewrites it. Model and its F_ora_KH
            /// must therefore both be set before the call, or the lookup throws.
            /// </summary>
            private ModelJZ _model;
            public ModelJZ Model
            {
                get { return _model; }
                set { _model = value; }
            }
        }
        /// <summary>
        /// Shared receipt and refund model. Only one of FRECEIVEBILLENTRY and FREFUNDBILLENTRY is
        /// filled. Unset reference fields serialize as null.
        /// </summary>
        public class Model
        {

            /// <summary>
            /// Every push sets FID to 0, so no existing record ID is sent with the save request.
            /// FBillNo, copied from the procedure's VoucherBatchGuid, is the only identifier taken
            /// from the local data.
            /// </summary>
            private int _fID;
            public int FID
            {
                get { return _fID; }
                set { _fID = value; }
            }

            /// <summary>
            /// PushCollection2 sets SKDLX02_SYS and PushCollectionTK sets SKTKDLX02_SYS. Together
            /// with the form ID chosen in SaveBill, these two fields decide which kind of document
            /// the save request describes.
            /// </summary>
            private FNUMBERObj _fBillTypeID;
            public FNUMBERObj FBillTypeID
            {
                get { return _fBillTypeID; }
                set { _fBillTypeID = value; }
            }

            private string _fBillNo;
            public string FBillNo
            {
                get { return _fBillNo; }
                set { _fBillNo = value; }
            }

            /// <summary>
            /// FDATE is CNullToStr of the VoucherDate column, so its text format follows that
            /// conversion of the column value. It is not forced into a pattern the way the
            /// service-client headers are, which go through CNullToDate and yyyy-MM-dd.
            /// </summary>
            private string _fDATE;
            public string FDATE
            {
                get { return _fDATE; }
                set { _fDATE = value; }
            }

            private string _fCONTACTUNITTYPE;
            public string FCONTACTUNITTYPE
            {
                get { return _fCONTACTUNITTYPE; }
                set { _fCONTACTUNITTYPE = value; }
            }

            private FNUMBERObj _fCONTACTUNIT;
            public FNUMBERObj FCONTACTUNIT
            {
                get { return _fCONTACTUNIT; }
                set { _fCONTACTUNIT = value; }
            }

            private string _fPAYUNITTYPE;
            public string FPAYUNITTYPE
            {
                get { return _fPAYUNITTYPE; }
                set { _fPAYUNITTYPE = value; }
            }

            private FNUMBERObj _fPAYUNIT;
            public FNUMBERObj FPAYUNIT
            {
                get { return _fPAYUNIT; }
                set { _fPAYUNIT = value; }
            }

            private FNUMBERObj _fCURRENCYID;
            public FNUMBERObj FCURRENCYID
            {
                get { return _fCURRENCYID; }
                set { _fCURRENCYID = value; }
            }

            private FNUMBERObj _fPAYORGID;
            public FNUMBERObj FPAYORGID
            {
                get { return _fPAYORGID; }
                set { _fPAYORGID = value; }
            }

            /// <summary>
            /// FSETTLERATE and FEXCHANGERATE are both set to 1. This matches the single PRE001 code
            /// used for the currency, settle currency and main book fields, so no conversion
            /// between currencies is expressed in the payload.
            /// </summary>
            private decimal _fSETTLERATE;
            public decimal FSETTLERATE
            {
                get { return _fSETTLERATE; }
                set { _fSETTLERATE = value; }
            }

            private FNUMBERObj _fSETTLEORGID;
            public FNUMBERObj FSETTLEORGID
            {
                get { return _fSETTLEORGID; }
                set { _fSETTLEORGID = value; }
            }

            private FNUMBERObj _fSALEORGID;
            public FNUMBERObj FSALEORGID
            {
                get { return _fSALEORGID; }
                set { _fSALEORGID = value; }
            }

            /// <summary>
            /// No method in this class assigns FDOCUMENTSTATUS or FCancelStatus, so both serialize
            /// as null. FBUSINESSTYPE is set to "3" only for refunds and stays null on receipts.
            /// </summary>
            private string _fDOCUMENTSTATUS;
            public string FDOCUMENTSTATUS
            {
                get { return _fDOCUMENTSTATUS; }
                set { _fDOCUMENTSTATUS = value; }
            }

            private string _fBUSINESSTYPE;
            public string FBUSINESSTYPE
            {
                get { return _fBUSINESSTYPE; }
                set { _fBUSINESSTYPE = value; }
            }

            /// <summary>
            /// FISINIT, FISB2C, FIsWriteOff and FISCARRYRATE are never assigned here. Because they
            /// are bool, they go out as false rather than null in every receipt and refund payload.
            /// </summary>
            private bool _fISINIT;
            public bool FISINIT
            {
                get { return _fISINIT; }
                set { _fISINIT = value; }
            }

            private decimal _fEXCHANGERATE;
            public decimal FEXCHANGERATE
            {
                get { return _fEXCHANGERATE; }
                set { _fEXCHANGERATE = value; }
            }

            private string _fCancelStatus;
            public string FCancelStatus
            {
                get { return _fCancelStatus; }
                set { _fCancelStatus = value; }
            }

            private FNUMBERObj _fSETTLECUR;
            public FNUMBERObj FSETTLECUR
            {
                get { return _fSETTLECUR; }
                set { _fSETTLECUR = value; }
            }

            private bool _fISB2C;
            public bool FISB2C
            {
                get { return _fISB2C; }
                set { _fISB2C = value; }
            }

            private bool _fIsWriteOff;
            public bool FIsWriteOff
            {
                get { return _fIsWriteOff; }
                set { _fIsWriteOff = value; }
            }

            private FNUMBERObj _fSETTLEMAINBOOKID;
            public FNUMBERObj FSETTLEMAINBOOKID
            {
                get { return _fSETTLEMAINBOOKID; }
                set { _fSETTLEMAINBOOKID = value; }
            }

            private bool _fISCARRYRATE;
            public bool FISCARRYRATE
            {
                get { return _fISCARRYRATE; }
                set { _fISCARRYRATE = value; }
            }

            /// <summary>
            /// Both Model and ModelJZ fill F_ora_WYXM with the header's Dept_Name, a name placed in
            /// the FNUMBER slot. The organisation fields take the Dep_Code column instead, so this
            /// is the one reference field that carries a display name.
            /// </summary>
            private FNUMBERObj _f_ora_WYXM;
            public FNUMBERObj F_ora_WYXM
            {
                get { return _f_ora_WYXM; }
                set { _f_ora_WYXM = value; }
            }

            /// <summary>
            /// F_ora_YZM is a plain string from CustomerName, not a reference object. The customer
            /// lookup in SaveBill works only on the unit fields, so this value is sent exactly as
            /// read.
            /// </summary>
            private string _f_ora_YZM;
            public string F_ora_YZM
            {
                get { return _f_ora_YZM; }
                set { _f_ora_YZM = value; }
            }

            private string _fREMARK;
            public string FREMARK
            {
                get { return _fREMARK; }
                set { _fREMARK = value; }
            }

            /// <summary>
            /// Both the receipt and the refund push set FRECEIVEBILLENTRY to an empty list before
            /// filling anything else. It is never null in a request, while FREFUNDBILLENTRY stays
            /// null on receipts.
            /// </summary>
            private List<SKDDetail> _fRECEIVEBILLENTRY;
            public List<SKDDetail> FRECEIVEBILLENTRY
            {
                get { return _fRECEIVEBILLENTRY; }
                set { _fRECEIVEBILLENTRY = value; }
            }

            private List<TKDDetail> _fREFUNDBILLENTRY;
            public List<TKDDetail> FREFUNDBILLENTRY
            {
                get { return _fREFUNDBILLENTRY; }
                set { _fREFUNDBILLENTRY = value; }
            }
            /// <summary>
            /// Nothing in this class fills Model.FEntity, because the JZD bills use
            /// ModelJZ.FEntity. On receipt and refund payloads this property therefore serializes
            /// as null.
            /// </summary>
            private List<JZDDetail> _fEntity;
            public List<JZDDetail> FEntity
            {
                get { return _fEntity; }
                set { _fEntity = value; }
            }
        }
        /// <summary>
        /// Payload model for the JZD bill types sent by PushCollectionJZ. It has one organisation
        /// field, F_ora_OrgId, and names its customer F_ora_KH. PushCollectionJZ fills F_ora_KH
        /// with a house name, and SaveBillJZ turns it into a customer number before the save
        /// request is sent.
        /// </summary>
        public class ModelJZ
        {

            private int _fID;
            public int FID
            {
                get { return _fID; }
                set { _fID = value; }
            }
            private string _fBillNo;
            public string FBillNo
            {
                get { return _fBillNo; }
                set { _fBillNo = value; }
            }
            private FNUMBERObj _f_ora_OrgId;
            public FNUMBERObj F_ora_OrgId
            {
                get { return _f_ora_OrgId; }
                set { _f_ora_OrgId = value; }
            }
            private FNUMBERObj _f_ora_WYXM;
            public FNUMBERObj F_ora_WYXM
            {
                get { return _f_ora_WYXM; }
                set { _f_ora_WYXM = value; }
            }
            private FNUMBERObj _f_ora_KH;
            public FNUMBERObj F_ora_KH
            {
                get { return _f_ora_KH; }
                set { _f_ora_KH = value; }
            }
            private string _f_ora_YZM;
            public string F_ora_YZM
            {
                get { return _f_ora_YZM; }
                set { _f_ora_YZM = value; }
            }
            private FNUMBERObj _f_ora_CurrencyID;
            public FNUMBERObj F_ora_CurrencyID
            {
                get { return _f_ora_CurrencyID; }
                set { _f_ora_CurrencyID = value; }
            }
            /// <summary>
            /// F_ora_Date is the header VoucherDate as text through CNullToStr, the same conversion
            /// that Model.FDATE gets in the receipt and refund pushes.
            /// </summary>
            private string _f_ora_Date;
            public string F_ora_Date
            {
                get { return _f_ora_Date; }
                set { _f_ora_Date = value; }
            }
            /// <summary>
            /// FBillTypeID holds JZD01, JZD02 or JZD03, chosen from voucherType in PushCollectionJZ
            /// before the payload is built.
            /// </summary>
            private FNUMBERObj _fBillTypeID;
            public FNUMBERObj FBillTypeID
            {
                get { return _fBillTypeID; }
                set { _fBillTypeID = value; }
            }
            private List<JZDDetail> _fEntity;
            public List<JZDDetail> FEntity
            {
                get { return _fEntity; }
                set { _fEntity = value; }
            }
        }
        /// <summary>
        /// Wraps a code the way the receiving side expects a base-data reference: {"FNUMBER": ...}.
        /// </summary>
        public class FNUMBERObj
        {

            private string _fNUMBER;
            public string FNUMBER
            {
                get { return _fNUMBER; }
                set { _fNUMBER = value; }
            }
        }
        /// <summary>
        /// One receipt line. PushCollection2 fills every property except FRECBANKID, which
        /// therefore serializes as null in every receipt request.
        /// </summary>
        public class SKDDetail
        {

            private FNUMBERObj _fSETTLETYPEID;
            public FNUMBERObj FSETTLETYPEID
            {
                get { return _fSETTLETYPEID; }
                set { _fSETTLETYPEID = value; }
            }

            private FNUMBERObj _fPURPOSEID;
            public FNUMBERObj FPURPOSEID
            {
                get { return _fPURPOSEID; }
                set { _fPURPOSEID = value; }
            }

            /// <summary>
            /// FRECTOTALAMOUNTFOR and FRECAMOUNTFOR_E both receive the gross amount, and
            /// FREALRECAMOUNTFOR_D receives the net. On every line, gross minus
            /// FSETTLEDISTAMOUNTFOR therefore equals the real received amount.
            /// </summary>
            private decimal _fRECTOTALAMOUNTFOR;
            public decimal FRECTOTALAMOUNTFOR
            {
                get { return _fRECTOTALAMOUNTFOR; }
                set { _fRECTOTALAMOUNTFOR = value; }
            }

            private decimal _fRECAMOUNTFOR_E;
            public decimal FRECAMOUNTFOR_E
            {
                get { return _fRECAMOUNTFOR_E; }
                set { _fRECAMOUNTFOR_E = value; }
            }

            private decimal _fSETTLEDISTAMOUNTFOR;
            public decimal FSETTLEDISTAMOUNTFOR
            {
                get { return _fSETTLEDISTAMOUNTFOR; }
                set { _fSETTLEDISTAMOUNTFOR = value; }
            }

            private decimal _fREALRECAMOUNTFOR_D;
            public decimal FREALRECAMOUNTFOR_D
            {
                get { return _fREALRECAMOUNTFOR_D; }
                set { _fREALRECAMOUNTFOR_D = value; }
            }

            private FNUMBERObj _fACCOUNTID;
            public FNUMBERObj FACCOUNTID
            {
                get { return _fACCOUNTID; }
                set { _fACCOUNTID = value; }
            }

            private string _fRECBANKID;
            public string FRECBANKID
            {
                get { return _fRECBANKID; }
                set { _fRECBANKID = value; }
            }

            /// <summary>
            /// The three F_ora_Amount fields hold the line's no-tax amount (no suffix), its tax
            /// amount (suffix 1) and its discount (suffix 2).
            /// </summary>
            private decimal _f_ora_Amount;
            public decimal F_ora_Amount
            {
                get { return _f_ora_Amount; }
                set { _f_ora_Amount = value; }
            }

            private decimal _f_ora_Amount1;
            public decimal F_ora_Amount1
            {
                get { return _f_ora_Amount1; }
                set { _f_ora_Amount1 = value; }
            }

            private decimal _f_ora_Amount2;
            public decimal F_ora_Amount2
            {
                get { return _f_ora_Amount2; }
                set { _f_ora_Amount2 = value; }
            }

            private decimal _fHANDLINGCHARGEFOR;
            public decimal FHANDLINGCHARGEFOR
            {
                get { return _fHANDLINGCHARGEFOR; }
                set { _fHANDLINGCHARGEFOR = value; }
            }

            private string _fPOSTDATE;
            public string FPOSTDATE
            {
                get { return _fPOSTDATE; }
                set { _fPOSTDATE = value; }
            }

            /// <summary>
            /// F_ora_ZQ carries the CalcDate column as text. The JZD line's F_ora_Text takes the
            /// same column.
            /// </summary>
            private string _f_ora_ZQ;
            public string F_ora_ZQ
            {
                get { return _f_ora_ZQ; }
                set { _f_ora_ZQ = value; }
            }

            private string _fNOTE;
            public string FNOTE
            {
                get { return _fNOTE; }
                set { _fNOTE = value; }
            }
        }

        /// <summary>
        /// One refund line. PushCollectionTK fills every property except FOURBANKID, which
        /// serializes as null.
        /// </summary>
        public class TKDDetail
        {

            private FNUMBERObj _fSETTLETYPEID;
            public FNUMBERObj FSETTLETYPEID
            {
                get { return _fSETTLETYPEID; }
                set { _fSETTLETYPEID = value; }
            }

            private FNUMBERObj _fPURPOSEID;
            public FNUMBERObj FPURPOSEID
            {
                get { return _fPURPOSEID; }
                set { _fPURPOSEID = value; }
            }

            private decimal _fREFUNDAMOUNTFOR;
            public decimal FREFUNDAMOUNTFOR
            {
                get { return _fREFUNDAMOUNTFOR; }
                set { _fREFUNDAMOUNTFOR = value; }
            }

            private decimal _fREFUNDAMOUNTFOR_E;
            public decimal FREFUNDAMOUNTFOR_E
            {
                get { return _fREFUNDAMOUNTFOR_E; }
                set { _fREFUNDAMOUNTFOR_E = value; }
            }

            private decimal _fREALREFUNDAMOUNTFOR_D;
            public decimal FREALREFUNDAMOUNTFOR_D
            {
                get { return _fREALREFUNDAMOUNTFOR_D; }
                set { _fREALREFUNDAMOUNTFOR_D = value; }
            }

            private FNUMBERObj _fACCOUNTID;
            public FNUMBERObj FACCOUNTID
            {
                get { return _fACCOUNTID; }
                set { _fACCOUNTID = value; }
            }

            private string _fOURBANKID;
            public string FOURBANKID
            {
                get { return _fOURBANKID; }
                set { _fOURBANKID = value; }
            }

            private decimal _f_ora_Amount;
            public decimal F_ora_Amount
            {
                get { return _f_ora_Amount; }
                set { _f_ora_Amount = value; }
            }

            private decimal _f_ora_Amount1;
            public decimal F_ora_Amount1
            {
                get { return _f_ora_Amount1; }
                set { _f_ora_Amount1 = value; }
            }

            private string _fNOTE;
            public string FNOTE
            {
                get { return _fNOTE; }
                set { _fNOTE = value; }
            }

            private decimal _fREFUNDAMOUNT_E;
            public decimal FREFUNDAMOUNT_E
            {
                get { return _fREFUNDAMOUNT_E; }
                set { _fREFUNDAMOUNT_E = value; }
            }

            private string _fPOSTDATE;
            public string FPOSTDATE
            {
                get { return _fPOSTDATE; }
                set { _fPOSTDATE = value; }
            }

            /// <summary>
            /// FISPOST is set true on every refund line, and FRuZhangType "1" and FPayType "A" are
            /// fixed codes. FByAgentBank and FOverseaPay are assigned false explicitly, although
            /// false is already their default.
            /// </summary>
            private bool _fISPOST;
            public bool FISPOST
            {
                get { return _fISPOST; }
                set { _fISPOST = value; }
            }

            private string _fRuZhangType;
            public string FRuZhangType
            {
                get { return _fRuZhangType; }
                set { _fRuZhangType = value; }
            }

            private string _fPayType;
            public string FPayType
            {
                get { return _fPayType; }
                set { _fPayType = value; }
            }

            private decimal _fNOTVERIFICATEAMOUNT;
            public decimal FNOTVERIFICATEAMOUNT
            {
                get { return _fNOTVERIFICATEAMOUNT; }
                set { _fNOTVERIFICATEAMOUNT = value; }
            }

            private bool _fByAgentBank;
            public bool FByAgentBank
            {
                get { return _fByAgentBank; }
                set { _fByAgentBank = value; }
            }

            private bool _fOverseaPay;
            public bool FOverseaPay
            {
                get { return _fOverseaPay; }
                set { _fOverseaPay = value; }
            }
        }
        /// <summary>
        /// One JZD line. F_ora_FSETTLEDISTAMOUNTFOR is filled only for JZD02 and F_ora_Customer
        /// only for voucher type 5, so for the other types they go out as 0 and null.
        /// </summary>
        public class JZDDetail
        {
            private FNUMBERObj _f_ora_SettleTypeID;
            public FNUMBERObj F_ora_SettleTypeID
            {
                get { return _f_ora_SettleTypeID; }
                set { _f_ora_SettleTypeID = value; }
            }
            private FNUMBERObj _f_ora_FPURPOSEID;
            public FNUMBERObj F_ora_FPURPOSEID
            {
                get { return _f_ora_FPURPOSEID; }
                set { _f_ora_FPURPOSEID = value; }
            }
            private decimal _f_ora_RECTOTALAMOUNTFOR;
            public decimal F_ora_RECTOTALAMOUNTFOR
            {
                get { return _f_ora_RECTOTALAMOUNTFOR; }
                set { _f_ora_RECTOTALAMOUNTFOR = value; }
            }
            private decimal _f_ora_Amount1;
            public decimal F_ora_Amount1
            {
                get { return _f_ora_Amount1; }
                set { _f_ora_Amount1 = value; }
            }
            private decimal _f_ora_Amount;
            public decimal F_ora_Amount
            {
                get { return _f_ora_Amount; }
                set { _f_ora_Amount = value; }
            }
            private string _f_ora_Text;
            public string F_ora_Text
            {
                get { return _f_ora_Text; }
                set { _f_ora_Text = value; }
            }
            private string _f_ora_Text1;
            public string F_ora_Text1
            {
                get { return _f_ora_Text1; }
                set { _f_ora_Text1 = value; }
            }

            private FNUMBERObj _f_ora_Customer;
            public FNUMBERObj F_ora_Customer
            {
                get { return _f_ora_Customer; }
                set { _f_ora_Customer = value; }
            }
            private decimal _f_ora_FSETTLEDISTAMOUNTFOR;
            public decimal F_ora_FSETTLEDISTAMOUNTFOR
            {
                get { return _f_ora_FSETTLEDISTAMOUNTFOR; }
                set { _f_ora_FSETTLEDISTAMOUNTFOR = value; }
            }
        }
        #endregion
        #region NC推送数据

        /// <summary>
        /// 推送收款结算单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushCollection(string ConnStr)
        {
            // Pushes daily collection bills for every synced precinct over the WCF service. It
            // returns 1 if any push in this database succeeded, otherwise 0, and exceptions are
            // logged, not thrown.
            int OKnum = 0;
            try
            {
                // One VoucherNo, stamped to the second, is shared by every batch this call
                // produces.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // This one SqlConnection object is passed to every Query and RunProc call in the
                // method. All reads and outcome writes for a run therefore go to the database
                // named by ConnStr rather than to the default one.
                SqlConnection conn = new SqlConnection(ConnStr);
                DataTable dtHouseInfo = new DataTable();//小区
                // isnull maps a missing IsSquareTypeID to 0, which sends the precinct down the
                // single-batch branch. Rows are read by position, with column 0 as ID and column 1
                // as the flag, so the select list order must not change.
                string sql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";

                DataSource.Query(conn, sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    // The query has no ORDER BY, so precincts are processed in whatever order the
                    // database returns them, and that order can differ between runs.
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        // Precincts flagged 1 are pushed once per settlement type from 30350002,
                        // each with its own batch key. Other precincts are pushed in one batch
                        // with no @SquareTypeID.
                        if (PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][1]) == 1)//附属
                        {
                            // The settlement-type list does not depend on the precinct, yet it is
                            // read again for each flagged precinct. Its ParamValue is read as a
                            // number through CNullToInt64 and passed on as @SquareTypeID, so the
                            // stored values must be numeric IDs.
                            sql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";

                            DataTable dtSquareID = new DataTable();//结算方式
                            DataSource.Query(conn, sql, null, dtSquareID);
                            if (dtSquareID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtSquareID.Rows.Count; j++)
                                {
                                    // GuidTo16String gives at most 16 hex characters, well inside
                                    // the VarChar(50) @VoucherBatchGuid. Making a new key for each
                                    // settlement type lets each batch be traced and recorded on
                                    // its own.
                                    string VoucherBatchGuid = GuidTo16String();

                                    ParameterList ParamList = new ParameterList();
                                    // @UserID is fixed at 1 in every procedure call in this
                                    // method, so records written here are not tied to a signed-in
                                    // user.
                                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                    ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    DataSet ResultDs = new DataSet();
                                    // The same procedure is called twice. Without @IsPush it
                                    // returns the header and detail tables. With @IsPush it
                                    // records the outcome for the same batch key, precinct and
                                    // settlement type, so those values must match between the two
                                    // calls.
                                    DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList, ResultDs);
                                    // With fewer than two tables, the service is not called and no
                                    // outcome is written for this precinct and settlement type,
                                    // and the loop moves on to the next one.
                                    if (ResultDs.Tables.Count > 1)
                                    {
                                        DataTable dtTitle = ResultDs.Tables[0];
                                        DataTable dtBody = ResultDs.Tables[1];
                                        //推送收款结算单
                                        WyglClass.PushCollectionBillService.PushCollectionBillBz PushData = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader Head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        // Only the first header row is read, and the header needs
                                        // at least one row when two tables come back.
                                        Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                        // VoucherDate goes through CNullToDate before formatting,
                                        // so the header date is always sent as yyyy-MM-dd,
                                        // whatever the column's type.
                                        Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        Head.fromsys = "jzwy";//来源系统
                                        // bbje and ybje both take VoucherAmount as text. The
                                        // header total is therefore whatever the procedure
                                        // computed, and it is not summed again from the detail
                                        // lines.
                                        Head.bbje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                        Head.ybje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                        // An empty detail table skips both the service call and
                                        // the outcome write, and the header built above is
                                        // dropped.
                                        if (dtBody.Rows.Count > 0)
                                        {
                                            // The array is sized to the row count and every slot
                                            // is filled in the loop, so no null element reaches
                                            // the service.
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] Body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtBody.Rows.Count];
                                            for (int k = 0; k < dtBody.Rows.Count; k++)
                                            {
                                                Body[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                                Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);//收费标准编码
                                                Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);//付款方式名称
                                                Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);//银行账号编码
                                                Body[k].dfbbje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].dfybje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].kxlb = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//款项来源类别
                                                // clientname and currency are fixed texts on every
                                                // line. The per-owner detail is carried by area and
                                                // project instead.
                                                Body[k].clientname = "业主";//客商依据
                                                Body[k].currency = "人民币";
                                                // The rate is fixed at 1.00 and the currency at RMB,
                                                // so the local and original amount fields carry the
                                                // same values.
                                                Body[k].bbhl = "1.00";
                                                Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                                Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                                Body[k].zjyw = "";
                                                Body[k].dfbbwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].dfybwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                            }
                                            PushData.CollectionBillBodyBz = Body;
                                            PushData.CollectionBillHeaderBz = Head;
                                            // A new service client is built for each batch. The
                                            // call is synchronous, so the response is in hand
                                            // before the next settlement type or precinct is
                                            // processed.
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient cltRq = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse cltRpse = cltRq.PushCollectionBillBz(PushData);
                                            // If the response or its BillReturnBz is null, reading
                                            // success throws. The catch at the end then stops the
                                            // whole run for this database.
                                            WyglClass.PushCollectionBillService.BillReturn rpse = cltRpse.BillReturnBz;
                                            // The service marks success with the string "1". On
                                            // success its message is stored as the NC bill number,
                                            // and on failure the same field stores the error text.
                                            if (rpse.success == "1")
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                                DataSet DataRs1 = new DataSet();
                                                // The tables returned by this recording call are not
                                                // read, because only the procedure's writes matter
                                                // here.
                                                DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");
                                                // Any single success sets the flag, so later
                                                // failures in the same run do not clear it.
                                                OKnum = 1;
                                            }
                                            else
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                                // Rows[0] exists here because this branch sits
                                                // inside the dtBody.Rows.Count > 0 check. The log
                                                // names only the first line's house, even when the
                                                // batch holds several houses.
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An unflagged precinct gets one batch key, and the procedure is
                            // called without @SquareTypeID, so one fetch and one push stand for
                            // the whole precinct.
                            string VoucherBatchGuid = GuidTo16String();

                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            DataSet ResultDs = new DataSet();
                            // This is the same fetch call as in the flagged branch, without the
                            // @SquareTypeID parameter.
                            DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 1)
                            {
                                DataTable dtTitle = ResultDs.Tables[0];
                                DataTable dtBody = ResultDs.Tables[1];
                                //推送收款结算单
                                WyglClass.PushCollectionBillService.PushCollectionBillBz PushData = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader Head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                Head.fromsys = "jzwy";//来源系统
                                Head.bbje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                Head.ybje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                if (dtBody.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] Body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtBody.Rows.Count];
                                    for (int k = 0; k < dtBody.Rows.Count; k++)
                                    {
                                        Body[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                        Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);//收费标准编码
                                        Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);//付款方式名称
                                        Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);//银行账号编码
                                        Body[k].dfbbje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].dfybje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].kxlb = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//款项来源类别
                                        Body[k].clientname = "业主";//客商依据
                                        Body[k].currency = "人民币";
                                        Body[k].bbhl = "1.00";
                                        Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                        Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                        Body[k].zjyw = "";
                                        Body[k].dfbbwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].dfybwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    }
                                    PushData.CollectionBillBodyBz = Body;
                                    PushData.CollectionBillHeaderBz = Head;
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient cltRq = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse cltRpse = cltRq.PushCollectionBillBz(PushData);
                                    WyglClass.PushCollectionBillService.BillReturn rpse = cltRpse.BillReturnBz;
                                    // The recording calls in this branch also omit @SquareTypeID,
                                    // as the fetch call above them does.
                                    if (rpse.success == "1")
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");
                                        OKnum = 1;
                                    }
                                    else
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc(conn, "Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception stops all remaining precincts in this database. The caller sees 0
                // only if nothing had succeeded before it.
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);
            }
            // OKnum is 0 in each of these cases: no precinct matched, no batch produced two
            // tables, every push failed, or an exception came before the first success.
            return OKnum;

        }


        /// <summary>
        /// 推送付款结算单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushPayment(string ConnStr)
        {
            int OKnum = 0;
            try
            {
                // Same flow as PushCollection, using the payment procedure and the payment
                // service.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // As in PushCollection, this connection to ConnStr is used for every query and
                // procedure call in the method.
                SqlConnection conn = new SqlConnection(ConnStr);
                DataTable dtHouseInfo = new DataTable();//小区
                string sql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";

                DataSource.Query(conn, sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        // The flagged-precinct test reads column 1 of the same two-column query
                        // the collection push uses.
                        if (PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][1]) == 1)//附属
                        {
                            sql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";

                            DataTable dtSquareID = new DataTable();//结算方式
                            DataSource.Query(conn, sql, null, dtSquareID);
                            if (dtSquareID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtSquareID.Rows.Count; j++)
                                {
                                    string VoucherBatchGuid = GuidTo16String();

                                    ParameterList ParamList = new ParameterList();
                                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                    ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    DataSet ResultDs = new DataSet();
                                    // Charge_API_PushPaymentBillService is used in two steps.
                                    // Without @IsPush it returns the header and detail tables, and
                                    // with @IsPush it records the result of the push.
                                    DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList, ResultDs);
                                    if (ResultDs.Tables.Count > 1)
                                    {
                                        DataTable dtTitle = ResultDs.Tables[0];
                                        DataTable dtBody = ResultDs.Tables[1];

                                        //推送付款结算单
                                        WyglClass.PushPaymentBillService.PushPaymentBillBz PushData = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader Head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                        Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        Head.fromsys = "jzwy";//来源系统
                                        // The payment header has a single total field, totle, in
                                        // place of the collection header's two amount fields. It
                                        // takes VoucherAmount as text.
                                        Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                                        // lrr and docno are sent as empty strings on every payment
                                        // header.
                                        Head.lrr = "";//制单人编号
                                        Head.docno = "";//关联单据号码
                                        if (dtBody.Rows.Count > 0)
                                        {
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] Body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtBody.Rows.Count];
                                            for (int k = 0; k < dtBody.Rows.Count; k++)
                                            {
                                                Body[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                                // digest, staffno, subject, dept and cbzx are sent
                                                // empty on every line. Only the charge item,
                                                // settlement type, bank account, area, project and
                                                // the three amount fields come from the data.
                                                Body[k].digest = "";
                                                Body[k].staffno = "";
                                                Body[k].subject = "";
                                                Body[k].dept = "";
                                                Body[k].cbzx = "";
                                                Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                                Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);
                                                Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);
                                                Body[k].clientname = "业主";
                                                Body[k].currency = "人民币";
                                                Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                                Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                                // amount and amountws carry the tax-inclusive and
                                                // no-tax totals. The payment body has no separate
                                                // local and original amount fields and no rate
                                                // field.
                                                Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                            }
                                            PushData.BzPaymentBillBodys = Body;
                                            PushData.BzPaymentBillHeader = Head;
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient cltRq = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse cltRpse = cltRq.PushPaymentBillBz(PushData);
                                            // Payment responses come back in BzPaymentBillReturn
                                            // rather than BillReturnBz, but success and message
                                            // are read the same way.
                                            WyglClass.PushPaymentBillService.BillReturn rpse = cltRpse.BzPaymentBillReturn;

                                            if (rpse.success == "1")
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口成功");
                                                OKnum = 1;
                                            }
                                            else
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An unflagged precinct gets one payment batch, sent without
                            // @SquareTypeID in both the fetch and the recording calls.
                            string VoucherBatchGuid = GuidTo16String();

                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            DataSet ResultDs = new DataSet();
                            DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 1)
                            {
                                DataTable dtTitle = ResultDs.Tables[0];
                                DataTable dtBody = ResultDs.Tables[1];

                                //推送付款结算单
                                WyglClass.PushPaymentBillService.PushPaymentBillBz PushData = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader Head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                Head.fromsys = "jzwy";//来源系统
                                Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                                Head.lrr = "";//制单人编号
                                Head.docno = "";//关联单据号码
                                if (dtBody.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] Body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtBody.Rows.Count];
                                    for (int k = 0; k < dtBody.Rows.Count; k++)
                                    {
                                        Body[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                        Body[k].digest = "";
                                        Body[k].staffno = "";
                                        Body[k].subject = "";
                                        Body[k].dept = "";
                                        Body[k].cbzx = "";
                                        Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                        Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);
                                        Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);
                                        Body[k].clientname = "业主";
                                        Body[k].currency = "人民币";
                                        Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                        Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                        Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    }
                                    PushData.BzPaymentBillBodys = Body;
                                    PushData.BzPaymentBillHeader = Head;
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient cltRq = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse cltRpse = cltRq.PushPaymentBillBz(PushData);
                                    WyglClass.PushPaymentBillService.BillReturn rpse = cltRpse.BzPaymentBillReturn;

                                    if (rpse.success == "1")
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");
                                        OKnum = 1;
                                    }
                                    else
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc(conn, "Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                    }
                                }

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the precinct loop for this database, including a column
                // missing from the procedure output. The message is logged and the OKnum reached
                // so far is returned.
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);
            }
            return OKnum;

        }


        /// <summary>
        /// 推送销售应收单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushReceivable(string ConnStr)
        {
            int OKnum = 0;
            try
            {
                // Receivables are never split by settlement type. There is one batch per precinct.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                SqlConnection conn = new SqlConnection(ConnStr);
                DataTable dtHouseInfo = new DataTable();//小区
                // Only ID is selected, and it is read as column 0 below. The IsSquareTypeID flag
                // is not needed because receivables are not split by settlement type.
                string sql = "SELECT  ID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";
        
                DataSource.Query(conn, sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        // One batch key is made per precinct and reused in the recording call
                        // below.
                        string VoucherBatchGuid = GuidTo16String();

                        ParameterList ParamList = new ParameterList();
                        ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                        ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                        ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                        ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                        DataSet ResultDs = new DataSet();
                        // Charge_API_PushReceivableBillService is called without @SquareTypeID in
                        // both the fetch call and the recording call.
                        DataSource.RunProc(conn, "Charge_API_PushReceivableBillService", ParamList, ResultDs);
                        if (ResultDs.Tables.Count > 1)
                        {
                            DataTable dtTitle = ResultDs.Tables[0];
                            DataTable dtBody = ResultDs.Tables[1];

                            //推送销售应收单
                            WyglClass.PushReceivableBillService.PushReceivableBillBz PushData = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader Head = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                            Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            Head.fromsys = "jzwy";//来源系统
                            // The receivable header sends VoucherAmount as totle, like the payment
                            // header does.
                            Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                            if (dtBody.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] Body = new WyglClass.PushReceivableBillService.ReceivableBillBody[dtBody.Rows.Count];
                                for (int k = 0; k < dtBody.Rows.Count; k++)
                                {
                                    Body[k] = new WyglClass.PushReceivableBillService.ReceivableBillBody();
                                    Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                    // costtype takes the Remark column, the same column the
                                    // collection push sends as kxlb.
                                    Body[k].costtype = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//费用类别
                                    Body[k].clientname = "业主";
                                    Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                    Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                    Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                    Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                    Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    // jylb is sent as an empty string on every receivable line.
                                    Body[k].jylb = "";
                                }
                                PushData.BzReceivableBillBodys = Body;
                                PushData.BzReceivableBillHeader = Head;
                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient cltRq = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();
                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse cltRpse = cltRq.PushReceivableBillBz(PushData);
                                // Receivable responses are read from BzReceivableReturn, the third
                                // name used for the same success and message pair.
                                WyglClass.PushReceivableBillService.BillReturn rpse = cltRpse.BzReceivableReturn;
                                if (rpse.success == "1")
                                {
                                    ParameterList ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc(conn, "Charge_API_PushReceivableBillService", ParamList1, DataRs1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");
                                    OKnum = 1;
                                }
                                else
                                {
                                    ParameterList ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc(conn, "Charge_API_PushReceivableBillService", ParamList1, DataRs1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                }
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // As in the other ConnStr pushes, an exception ends the precinct loop and the
                // current OKnum is returned.
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
            }
            return OKnum;

        }

        /// <summary>
        /// Builds a short batch key. It multiplies (byte + 1) over the 16 GUID bytes, lets the long
        /// wrap on overflow (C# is unchecked by default), subtracts the current ticks and prints
        /// the result in hex. For example, bytes 1 and 2 give factors 2 and 3. A negative result
        /// prints as 16 hex digits of two's complement. Uniqueness is likely but not guaranteed.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            // Each factor is a byte value plus one, so it lies between 1 and 256, and a 0 byte
            // contributes 1 instead of zeroing the product. Once the product passes the long
            // range, the multiplication wraps without any error.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // {0:x} prints lowercase hex without leading zeros, so keys vary in length from 1 to
            // 16 characters.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Reads one parameter value from the main database. It returns an empty string when the
        /// row does not exist.
        /// </summary>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            // This reads from the main database named in config, not from one of the per-database
            // connections.
            SqlConnection conn = new SqlConnection(mainConnStr);
            string sql = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first row's first column is used, and any further matching rows are
                // ignored. A DBNull value becomes an empty string through ToString.
                return dt.Rows[0][0].ToString().Trim();
            }
            return string.Empty;

        }

        /// <summary>
        /// 推送销售收款单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushCollectionlist()
        {
            // Runs PushCollection once for each connection string stored under 90100585, except
            // ParamValueID 1. It returns 1 only if every database reported a success.
            int result = 0;
            int num = 0;
            // Only the ParamValue column is read from SELECT *. ParamValueID 1 is excluded, and
            // the remaining rows are processed in OrderId order.
            string sql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable dt = new DataTable();
            // The database list is kept in the main database, and each pushed database is reached
            // only through its own decrypted string.
            SqlConnection conn = new SqlConnection(mainConnStr);
            DataSource.Query(conn, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The stored value is encrypted and must be decrypted before it can be used as
                    // a connection string.
                    string decryptStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]));
                    // PushCollection traps its own exceptions and returns 0, so a failing database
                    // lowers num without stopping this loop. For example, three databases
                    // returning 1, 0 and 1 give num 2. Since 2 is not 3, the result is 0.
                    num += PushCollection(decryptStr);
                }
                // Each call adds 0 or 1, so equality means every database had at least one
                // successful push. A database with nothing to send counts as a failure.
                if (num == dt.Rows.Count)
                {
                    result = 1;
                }
            }
            // With no stored connection strings, the method also returns 0.
            return result;

        }

        /// <summary>
        /// 推送付款结算单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushPaymentlist()
        {
            // This is the same aggregation as PushCollectionlist. The result is 1 only when every
            // listed database returned 1 from PushPayment.
            int result = 0;
            int num = 0;
            string sql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(mainConnStr);
            DataSource.Query(conn, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string decryptStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]));
                    // Databases are pushed one after another in OrderId order, each with its own
                    // VoucherNo stamped inside PushPayment.
                    num += PushPayment(decryptStr);
                }
                if (num == dt.Rows.Count)
                {
                    result = 1;
                }
            }
            return result;

        }

        /// <summary>
        /// 推送销售应收单到财务接口
        /// </summary>
        /// <returns></returns>
        public int PushReceivablelist()
        {
            // This is the same aggregation again, over PushReceivable, so one database with no
            // successful receivable push makes the whole result 0.
            int result = 0;
            int num = 0;
            string sql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(mainConnStr);
            DataSource.Query(conn, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string decryptStr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]));
                    // Each stored value is decrypted and pushed in turn. num counts the databases
                    // that had at least one successful receivable push.
                    num += PushReceivable(decryptStr);
                }
                if (num == dt.Rows.Count)
                {
                    result = 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Single-precinct collection push for one operating day. It uses the default connection
        /// and passes Opdate (yyyy-MM-dd, 10 characters) to both procedure calls. It returns "1",
        /// "0" when there was nothing to push, or the failure text.
        /// </summary>
        public string PushCollection(long PrecinctID, string Opdate)
        {
            string result = "0";
            try
            {
                // VoucherNo is stamped once per call, so every settlement-type batch of this day
                // shares it.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                // PrecinctID is a long, so only its digits enter the SQL text. A precinct that is
                // unknown, not ResKind 1 or not flagged IsDataSyncToCW returns no rows, and the
                // method returns "0".
                string sql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // This overload calls DataSource without a connection, so it works on the
                // library's default database rather than on a ConnStr.
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        if (PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][1]) == 1)//附属
                        {
                            sql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";

                            DataTable dtSquareID = new DataTable();//结算方式
                            DataSource.Query(sql, null, dtSquareID);
                            if (dtSquareID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtSquareID.Rows.Count; j++)
                                {
                                    string VoucherBatchGuid = GuidTo16String();

                                    ParameterList ParamList = new ParameterList();
                                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    // @Opdate is VarChar(10), exactly the length of yyyy-MM-dd as
                                    // the range overload formats it.
                                    ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                    DataSet ResultDs = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList, ResultDs);
                                    if (ResultDs.Tables.Count > 1)
                                    {
                                        DataTable dtTitle = ResultDs.Tables[0];
                                        DataTable dtBody = ResultDs.Tables[1];
                                        //推送收款结算单
                                        WyglClass.PushCollectionBillService.PushCollectionBillBz PushData = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader Head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                        Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        Head.fromsys = "jzwy";//来源系统
                                        Head.bbje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                        Head.ybje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                        if (dtBody.Rows.Count > 0)
                                        {
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] Body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtBody.Rows.Count];
                                            for (int k = 0; k < dtBody.Rows.Count; k++)
                                            {
                                                Body[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                                Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);//收费标准编码
                                                Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);//付款方式名称
                                                Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);//银行账号编码
                                                Body[k].dfbbje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].dfybje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].kxlb = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//款项来源类别
                                                Body[k].clientname = "业主";//客商依据
                                                Body[k].currency = "人民币";
                                                Body[k].bbhl = "1.00";
                                                Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                                Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                                Body[k].zjyw = "";
                                                Body[k].dfbbwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].dfybwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                            }
                                            PushData.CollectionBillBodyBz = Body;
                                            PushData.CollectionBillHeaderBz = Head;
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient cltRq = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse cltRpse = cltRq.PushCollectionBillBz(PushData);
                                            WyglClass.PushCollectionBillService.BillReturn rpse = cltRpse.BillReturnBz;
                                            if (rpse.success == "1")
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");
                                                // Unlike the ConnStr overload, success is reported
                                                // as the string "1". Each recording call also
                                                // carries @Opdate, matching the fetch call.
                                                result = "1";
                                            }
                                            else
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                                // The failure text overwrites any earlier "1", and a
                                                // later success overwrites it back. Only the last
                                                // settlement type's outcome is returned.
                                                result = "推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message; ;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string VoucherBatchGuid = GuidTo16String();

                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            // The unflagged branch also passes @Opdate to both procedure calls.
                            ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                            DataSet ResultDs = new DataSet();
                            DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 1)
                            {
                                DataTable dtTitle = ResultDs.Tables[0];
                                DataTable dtBody = ResultDs.Tables[1];
                                //推送收款结算单
                                WyglClass.PushCollectionBillService.PushCollectionBillBz PushData = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader Head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                Head.fromsys = "jzwy";//来源系统
                                Head.bbje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                Head.ybje = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);
                                if (dtBody.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] Body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtBody.Rows.Count];
                                    for (int k = 0; k < dtBody.Rows.Count; k++)
                                    {
                                        Body[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                        Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);//收费标准编码
                                        Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);//付款方式名称
                                        Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);//银行账号编码
                                        Body[k].dfbbje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].dfybje = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].kxlb = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//款项来源类别
                                        Body[k].clientname = "业主";//客商依据
                                        Body[k].currency = "人民币";
                                        Body[k].bbhl = "1.00";
                                        Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                        Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                        Body[k].zjyw = "";
                                        Body[k].dfbbwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].dfybwsje = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    }
                                    PushData.CollectionBillBodyBz = Body;
                                    PushData.CollectionBillHeaderBz = Head;
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient cltRq = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse cltRpse = cltRq.PushCollectionBillBz(PushData);
                                    WyglClass.PushCollectionBillService.BillReturn rpse = cltRpse.BillReturnBz;
                                    if (rpse.success == "1")
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");
                                        // An unflagged precinct row has a single batch, so this
                                        // "1" stands for that row's whole push.
                                        result = "1";
                                    }
                                    else
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushCollectionBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                        result = "推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);
                // The exception text replaces any earlier outcome, so the caller sees it even when
                // some settlement types were already pushed and recorded.
                result = "推送销售收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }


        /// <summary>
        /// 推送付款结算单到财务接口
        /// </summary>
        /// <returns></returns>
        public string PushPayment(long PrecinctID, string Opdate)
        {
            // Single-precinct payment push for one day. Same rules and return values as the
            // collection overload.
            string result = "0";
            try
            {

                // As in the collection overload, one VoucherNo covers every batch of this call,
                // and the default database is used.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                string sql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // A precinct that fails the ResKind or IsDataSyncToCW filter gives no rows, and
                // "0" is returned without any service call.
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        if (PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][1]) == 1)//附属
                        {
                            sql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";

                            DataTable dtSquareID = new DataTable();//结算方式
                            DataSource.Query(sql, null, dtSquareID);
                            if (dtSquareID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtSquareID.Rows.Count; j++)
                                {
                                    string VoucherBatchGuid = GuidTo16String();

                                    ParameterList ParamList = new ParameterList();
                                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                    ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    // @Opdate is passed to this fetch call and again to the
                                    // recording call below.
                                    ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                    DataSet ResultDs = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList, ResultDs);
                                    if (ResultDs.Tables.Count > 1)
                                    {
                                        DataTable dtTitle = ResultDs.Tables[0];
                                        DataTable dtBody = ResultDs.Tables[1];

                                        //推送付款结算单
                                        WyglClass.PushPaymentBillService.PushPaymentBillBz PushData = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader Head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                        Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        Head.fromsys = "jzwy";//来源系统
                                        Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                                        Head.lrr = "";//制单人编号
                                        Head.docno = "";//关联单据号码
                                        if (dtBody.Rows.Count > 0)
                                        {
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] Body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtBody.Rows.Count];
                                            for (int k = 0; k < dtBody.Rows.Count; k++)
                                            {
                                                Body[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                                Body[k].digest = "";
                                                Body[k].staffno = "";
                                                Body[k].subject = "";
                                                Body[k].dept = "";
                                                Body[k].cbzx = "";
                                                Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                                Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);
                                                Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);
                                                Body[k].clientname = "业主";
                                                Body[k].currency = "人民币";
                                                Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                                Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                                Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                                Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                                Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                            }
                                            PushData.BzPaymentBillBodys = Body;
                                            PushData.BzPaymentBillHeader = Head;
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient cltRq = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse cltRpse = cltRq.PushPaymentBillBz(PushData);
                                            WyglClass.PushPaymentBillService.BillReturn rpse = cltRpse.BzPaymentBillReturn;

                                            if (rpse.success == "1")
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口成功");
                                                // A later settlement type that fails replaces this
                                                // "1" with its failure text.
                                                result = "1";
                                            }
                                            else
                                            {
                                                ParameterList ParamList1 = new ParameterList();
                                                ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                                ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                                ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                                ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                                ParamList1.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                                                ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                                ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                                DataSet DataRs1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                                // The failure text returned to the caller repeats
                                                // the logged line. It names the first detail line's
                                                // house and gives the service message.
                                                result = "推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string VoucherBatchGuid = GuidTo16String();

                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                            DataSet ResultDs = new DataSet();
                            DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 1)
                            {
                                DataTable dtTitle = ResultDs.Tables[0];
                                DataTable dtBody = ResultDs.Tables[1];

                                //推送付款结算单
                                WyglClass.PushPaymentBillService.PushPaymentBillBz PushData = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader Head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                                Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                Head.fromsys = "jzwy";//来源系统
                                Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                                Head.lrr = "";//制单人编号
                                Head.docno = "";//关联单据号码
                                if (dtBody.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] Body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtBody.Rows.Count];
                                    for (int k = 0; k < dtBody.Rows.Count; k++)
                                    {
                                        Body[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                        Body[k].digest = "";
                                        Body[k].staffno = "";
                                        Body[k].subject = "";
                                        Body[k].dept = "";
                                        Body[k].cbzx = "";
                                        Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                        Body[k].paytype = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeName"]);
                                        Body[k].bankno = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]);
                                        Body[k].clientname = "业主";
                                        Body[k].currency = "人民币";
                                        Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                        Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                        Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                        Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                        Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    }
                                    PushData.BzPaymentBillBodys = Body;
                                    PushData.BzPaymentBillHeader = Head;
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient cltRq = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse cltRpse = cltRq.PushPaymentBillBz(PushData);
                                    WyglClass.PushPaymentBillService.BillReturn rpse = cltRpse.BzPaymentBillReturn;

                                    if (rpse.success == "1")
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");
                                        result = "1";
                                    }
                                    else
                                    {
                                        ParameterList ParamList1 = new ParameterList();
                                        ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                        ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                        ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                        ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                        ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                        ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                        DataSet DataRs1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList1, DataRs1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                        result = "推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message;
                                    }
                                }

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);
                // An exception replaces any earlier result with its message, and the method still
                // returns normally.
                result = "推送付款结算单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }


        /// <summary>
        /// 推送销售应收单到财务接口
        /// </summary>
        /// <returns></returns>
        public string PushReceivable(long PrecinctID, string Opdate)
        {
            // Single-precinct receivable push for one day. There is no settlement-type split.
            string result = "0";
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                // Only ID is selected. Receivables have no settlement-type split, so each matching
                // row gets exactly one batch.
                string sql = "SELECT  ID" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        string VoucherBatchGuid = GuidTo16String();

                        ParameterList ParamList = new ParameterList();
                        ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                        ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                        ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                        ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                        // @Opdate goes to both the fetch call and the recording call.
                        ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                        DataSet ResultDs = new DataSet();
                        DataSource.RunProc("Charge_API_PushReceivableBillService", ParamList, ResultDs);
                        if (ResultDs.Tables.Count > 1)
                        {
                            DataTable dtTitle = ResultDs.Tables[0];
                            DataTable dtBody = ResultDs.Tables[1];

                            //推送销售应收单
                            WyglClass.PushReceivableBillService.PushReceivableBillBz PushData = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader Head = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            Head.corp = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]);//业务单位编码
                            Head.filldate = PublicFuction.CNullToDate(dtTitle.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            Head.fromsys = "jzwy";//来源系统
                            Head.totle = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherAmount"]);//付款总额
                            if (dtBody.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] Body = new WyglClass.PushReceivableBillService.ReceivableBillBody[dtBody.Rows.Count];
                                for (int k = 0; k < dtBody.Rows.Count; k++)
                                {
                                    Body[k] = new WyglClass.PushReceivableBillService.ReceivableBillBody();
                                    Body[k].sfbz = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]);
                                    Body[k].costtype = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);//费用类别
                                    Body[k].clientname = "业主";
                                    Body[k].area = PublicFuction.CNullToStr(dtBody.Rows[k]["DepartmentName"]);//收费区域
                                    Body[k].project = PublicFuction.CNullToStr(dtBody.Rows[k]["HouseName"]);//收费项目
                                    Body[k].amount = PublicFuction.CNullToStr(dtBody.Rows[k]["TotalAmount"]);//含税金额
                                    Body[k].amountws = PublicFuction.CNullToStr(dtBody.Rows[k]["NotTaxAmount"]);//无税金额
                                    Body[k].taxrate = PublicFuction.CNullToStr(dtBody.Rows[k]["TaxRate"]);//产品的税率
                                    Body[k].jylb = "";
                                }
                                PushData.BzReceivableBillBodys = Body;
                                PushData.BzReceivableBillHeader = Head;
                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient cltRq = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();
                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse cltRpse = cltRq.PushReceivableBillBz(PushData);
                                WyglClass.PushReceivableBillService.BillReturn rpse = cltRpse.BzReceivableReturn;
                                if (rpse.success == "1")
                                {
                                    ParameterList ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                    ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", ParamList1, DataRs1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");
                                    // Each matching row overwrites result, so if several rows
                                    // match, only the last row's outcome is returned.
                                    result = "1";
                                }
                                else
                                {
                                    ParameterList ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                                    ParamList1.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    ParamList1.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][0]));
                                    ParamList1.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, rpse.message);
                                    ParamList1.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", ParamList1, DataRs1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message);
                                    result = "推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rpse.message;
                                }
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
                // As in the other one-day methods, an exception replaces result with its message
                // instead of propagating to the caller.
                result = "推送销售应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }

        /// <summary>
        /// Runs the one-day push for each day from BeginDate to EndDate inclusive. Only the last
        /// day's result is returned, so earlier failures are visible only in the logs. If BeginDate
        /// is later than EndDate, nothing runs and "0" is returned.
        /// </summary>
        public string PushCollection(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            // Both bounds go through CNullToDate on every loop test, but they come from the same
            // strings, so the range stays fixed. For example, a three-day range calls the one-day
            // method three times and returns the third call's result.
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                // Each day is formatted as yyyy-MM-dd to fit the VarChar(10) @Opdate of the
                // one-day method.
                result = PushCollection(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        /// <summary>
        /// Runs the one-day PushPayment for each day in the range. Only the last day's result is
        /// returned, and an inverted range returns "0".
        /// </summary>
        public string PushPayment(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                result = PushPayment(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        /// <summary>
        /// Runs the one-day PushReceivable for each day in the range and returns only the last
        /// day's result.
        /// </summary>
        public string PushReceivable(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                result = PushReceivable(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        private void InsertSystemLog(string message)
        {
            // Writes to the system operation log. Request and response bodies are logged in full
            // through this method.
            new BelleRia.Ado.SystemOperationLog().add(message);
        }
        
        /// <summary>
        /// Prepares payment bills only. The procedure is called with two fresh batch keys and its
        /// result is not pushed anywhere. "1" means the procedure returned at least one table. This
        /// query does not check IsDataSyncToCW.
        /// </summary>
        public string PrePayment(long PrecinctID, string Opdate)
        {
            string result = "0";
            try
            {

                // VoucherNo is stamped once and shared by every preparation call made for this
                // day.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                string sql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID,IsArea" +
                " FROM dbo.CRM_HouseInfo WHERE  ResKind=1  and ID=" + PrecinctID;
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtHouseInfo.Rows.Count; i++)
                    {
                        // The same IsSquareTypeID split as in the push methods decides between one
                        // call per settlement type and one call for the whole precinct.
                        if (PublicFuction.CNullToInt64(dtHouseInfo.Rows[i][1]) == 1)//附属
                        {
                            sql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";

                            DataTable dtSquareID = new DataTable();//结算方式
                            DataSource.Query(sql, null, dtSquareID);
                            if (dtSquareID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtSquareID.Rows.Count; j++)
                                {
                                    string VoucherBatchGuid = GuidTo16String();
                                    // Two separate keys are made and both are handed to the
                                    // procedure. This method never reads either one back.
                                    string VoucherBatchGuid2 = GuidTo16String();
                                    ParameterList ParamList = new ParameterList();
                                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@VoucherBatchGuid2", SqlDbType.VarChar, 50, VoucherBatchGuid2);
                            // The PrecinctID argument is passed directly rather than the row
                            // value. The query is filtered to that ID, so the two are equal.
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                                    ParamList.addParameter("@SquareTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtSquareID.Rows[j][0]));
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                                    ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                                    DataSet ResultDs = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList, ResultDs);
                                    // Any returned table counts as prepared, whereas the push
                                    // methods require two tables.
                                    if (ResultDs.Tables.Count > 0)
                                    {
                                        
                                        // Once "1" is set it stays, even if a later settlement
                                        // type returns no table.
                                        result = "1";
                                       
                                    }
                                }
                            }
                        }
                        else
                        {
                            string VoucherBatchGuid = GuidTo16String();
                            string VoucherBatchGuid2 = GuidTo16String();
                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@VoucherBatchGuid2", SqlDbType.VarChar, 50, VoucherBatchGuid2);
                            // The unflagged branch also passes the PrecinctID argument directly.
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                            DataSet ResultDs = new DataSet();
                            // This is the same payment procedure the push uses, but here
                            // @VoucherBatchGuid2 is added and @IsPush is left out.
                            DataSource.RunProc("Charge_API_PushPaymentBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 0)
                            {
                                
                                result = "1";
                               
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成付款结算单到财务接口失败,postUrl:" + ex.Message);
                // An exception replaces result with the message. The 生成 wording sets preparation
                // failures apart from push failures in the log.
                result = "生成付款结算单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }

        /// <summary>
        /// Prepares receivables for one precinct and day. Like PrePayment, it pushes nothing.
        /// </summary>
        public string PreReceivable(long PrecinctID, string Opdate)
        {
            string result = "0";
            try
            {
               
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                // This query reads with nolock and does not check IsDataSyncToCW. Any matching row
                // leads to exactly one procedure call, and the row values themselves are not read.
                string sql = "SELECT ID,IsArea FROM dbo.CRM_HouseInfo with(nolock)  WHERE ResKind=1 and ID=" + PrecinctID;
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                            // The keys are generated only after the precinct is found, so an
                            // unknown precinct causes no procedure call.
                            string VoucherBatchGuid = GuidTo16String();
                            string VoucherBatchGuid2 = GuidTo16String();
                            ParameterList ParamList = new ParameterList();
                            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                            ParamList.addParameter("@VoucherBatchGuid2", SqlDbType.VarChar, 50, VoucherBatchGuid2);
                            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                            ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                            ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                            DataSet ResultDs = new DataSet();
                            // Here the receivable procedure receives @VoucherBatchGuid2, a
                            // parameter the push methods never send to it.
                            DataSource.RunProc("Charge_API_PushReceivableBillService", ParamList, ResultDs);
                            if (ResultDs.Tables.Count > 0)
                            {
                              
                                result = "1";
                               
                            }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成销售应收单到财务接口失败,postUrl:" + ex.Message);
                result = "生成销售应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }

        /// <summary>
        /// Prepares discount bills through the discount procedure. "1" means the procedure returned
        /// at least one table.
        /// </summary>
        public string PreDiscount(long PrecinctID, string Opdate)
        {
            string result = "0";
            try
            {

                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                DataTable dtHouseInfo = new DataTable();//小区
                // This uses the same precinct check as PreReceivable: nolock, ResKind 1, and no
                // IsDataSyncToCW filter.
                string sql = "SELECT ID,IsArea FROM dbo.CRM_HouseInfo with(nolock)  WHERE ResKind=1 and ID=" + PrecinctID;
                DataSource.Query(sql, null, dtHouseInfo);
                if (dtHouseInfo.Rows.Count > 0)
                {
                    string VoucherBatchGuid = GuidTo16String();
                    string VoucherBatchGuid2 = GuidTo16String();
                    ParameterList ParamList = new ParameterList();
                    ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                    ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                    ParamList.addParameter("@VoucherBatchGuid2", SqlDbType.VarChar, 50, VoucherBatchGuid2);
                    ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                    ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                    ParamList.addParameter("@Opdate", SqlDbType.VarChar, 10, Opdate);
                    DataSet ResultDs = new DataSet();
                    // Charge_API_PushDisCountBillService has no push counterpart in this class,
                    // and no method here sends its output anywhere.
                    DataSource.RunProc("Charge_API_PushDisCountBillService", ParamList, ResultDs);
                    if (ResultDs.Tables.Count > 0)
                    {

                        result = "1";

                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成负数应收单到财务接口失败,postUrl:" + ex.Message);
                // The failure text uses its own wording, so discount preparation failures can be
                // told apart from the other Pre methods in the log.
                result = "生成负数应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }

        /// <summary>
        /// 收款单
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="VoucherType">1收款，2退款，3转预存,4预存款充值,5预存结算,6杂收款</param>
        /// <returns></returns>
        public string PreCollection(long PrecinctID, string BeginDate, string EndDate, int VoucherType)
        {
            string result = "0";
            try
            {
                // {0} receives only the long PrecinctID. The dates are real parameters. EndDate
                // has ' 23:59:59' appended so the whole end day is included.
                string sql = @"
select distinct BillNum,BillType,BillCode
from(
select BillNo as BillNum,BillType,BillCode 
from Wygl_Charge_ChargePayment a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.RealDoDate>=@BeginDate and a.RealDoDate<=@EndDate+' 23:59:59'
and isnull(a.BillNo,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNo,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_PrePaymentDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>=@BeginDate and a.OperatorDate<=@EndDate+' 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode 
union all
select BillNum,BillType,BillCode 
from Wygl_Charge_ChargeDepositDetail a with(nolock)
where a.IsPush=0 and a.PrecinctID={0} and a.OperatorDate>=@BeginDate and a.OperatorDate<=@EndDate+' 23:59:59'
and isnull(a.BillNum,'')<>'' and a.VoucherBatchGuid='' and a.IsDayClosing=1
group by BillNum,BillType,BillCode) gb
";
                // string.Format replaces every {0} with the long PrecinctID. The SQL holds no
                // other braces, so nothing else changes, and a literal brace added to the text
                // later would have to be doubled.
                sql = string.Format(sql, PrecinctID);
                ParameterList QueryParams = new ParameterList();
                // The dates are passed as VarChar(50). Inside the SQL, @EndDate+' 23:59:59' is
                // string concatenation, so EndDate must be a bare date such as yyyy-MM-dd for the
                // upper bound to form a full date and time.
                QueryParams.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate);
                QueryParams.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
                DataTable dtInfo = new DataTable();
                // distinct over the union keeps one row per BillNum, BillType and BillCode, even
                // when the same combination appears in several source tables. Only day-closed,
                // unpushed rows with an empty batch key are selected.
                DataSource.Query(sql, QueryParams, dtInfo);
                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    // Each selected bill gets its own procedure call and its own batch key. The
                    // calls share only the date range and VoucherType.
                    foreach (DataRow dr in dtInfo.Rows)
                    {
                        // VoucherNo and the batch key are stamped per bill inside the loop. Bills
                        // handled within the same minute get keys that differ only by BillNum.
                        string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");

                        string BillNum = PublicFuction.CNullToStr(dr[0]);
                        string BillType = PublicFuction.CNullToStr(dr[1]);
                        // Columns are read by position in select-list order: 0 is BillNum, 1 is
                        // BillType and 2 is BillCode.
                        string BillCode = PublicFuction.CNullToStr(dr[2]);
                        // The batch key is BillNum, "_" and the time to the minute. For example,
                        // BillNum 8801 gives 8801_ followed by 10 digits. The VarChar(50)
                        // parameter limits how long BillNum can be.
                        string VoucherBatchGuid = BillNum + "_" + System.DateTime.Now.ToString("yyMMddHHmm");


                        ParameterList ParamList = new ParameterList();
                        ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                        ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                        ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                        ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                        // The procedure receives the dates as VarChar(10), which is narrower than
                        // the VarChar(50) used for the selection query.
                        ParamList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
                        ParamList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
                        ParamList.addParameter("@BillNum", SqlDbType.VarChar, 200, BillNum);
                        ParamList.addParameter("@BillType", SqlDbType.VarChar, 200, BillType);
                        ParamList.addParameter("@BillCode", SqlDbType.VarChar, 200, BillCode);

                        // VoucherType passes through unchanged, and its list of values is in the
                        // parameter doc above.
                        ParamList.addParameter("@VoucherType", SqlDbType.Int, 0, VoucherType);

                        DataSet ResultDs = new DataSet();
                        // Charge_API_PushCollectionBillServiceJD builds bills here. In
                        // PushCollection2 and the other JSON pushes, the same procedure records
                        // push outcomes by @ID.
                        DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList, ResultDs);
                        if (ResultDs.Tables.Count > 0)
                        {
                            // "1" means at least one bill produced a table. A later exception
                            // replaces it with the failure text.
                            result = "1";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成收款单到财务接口失败,postUrl:" + ex.Message);
                // An exception stops the remaining bills and replaces result with its message.
                result = "生成收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }

        /// <summary>
        /// Runs the one-day PrePayment for each day in the range and returns only the last day's
        /// result.
        /// </summary>
        public string PrePayment(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                result = PrePayment(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        /// <summary>
        /// Runs PreReceivable for each day in the range and returns only the last day's result.
        /// </summary>
        public string PreReceivable(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                result = PreReceivable(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }
        /// <summary>
        /// Runs PreDiscount for each day in the range and returns only the last day's result.
        /// </summary>
        public string PreDiscount(long PrecinctID, string BeginDate, string EndDate)
        {
            string result = "0";
            for (DateTime OpenDate = PublicFuction.CNullToDate(BeginDate); OpenDate <= PublicFuction.CNullToDate(EndDate); OpenDate = OpenDate.AddDays(1))
            {
                result = PreDiscount(PrecinctID, OpenDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        /// <summary>
        /// Pushes collection bills by ID to the finance system's HTTP interface. paramString is a
        /// comma-separated list of bill IDs. Each ID is loaded, pushed and recorded on its own. The
        /// return value reflects only the last ID that reached the push step: "1" on success, or
        /// the failure text.
        /// </summary>
        public string PushCollection2(string paramString)
        {
            // result starts as "0" and keeps that value if no ID reaches SaveBill.
            string result = "0";
            //推送收退款单到金蝶
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string s in arr)
                {
                    //第1步：查询生成推送实体
                    ParameterList ParamList1 = new ParameterList();
                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                    // VoucherType 1 asks Charge_API_GetBillService for the collection shape:
                    // header rows in table 0 and detail rows in table 1.
                    ParamList1.addParameter("@VoucherType", SqlDbType.Int, 0, 1);
                    DataSet ResultDs = new DataSet();
                    // This method has no try block. An exception from a procedure or from SaveBill
                    // reaches the caller, and the remaining IDs are not processed.
                    DataSource.RunProc("Charge_API_GetBillService", ParamList1, ResultDs);
                    // If the procedure returns fewer than two tables, this ID is skipped silently
                    // and result keeps its previous value.
                    if (ResultDs.Tables.Count > 1)
                    {
                        DataTable dtTitle = ResultDs.Tables[0];
                        DataTable dtBody = ResultDs.Tables[1];
                        //推送收款结算单
                        if (dtTitle.Rows.Count > 0)
                        {
                            JDHead Json = new JDHead();
                            Json.IsDeleteEntry = "true";
                            Json.SubSystemId = "";
                            Json.IsVerifyBaseDataField = "false";
                            Json.IsEntryBatchFill = "true";
                            Json.ValidateFlag = "true";
                            Json.NumberSearch = "true";
                            Json.IsAutoAdjustField = "false";
                            Json.InterationFlags = "";
                            Json.IgnoreInterationFlag = "";

                            Model JsonSave = new Model();
                            JsonSave.FID = 0;
                            // The bill type number, the "BD_Customer" unit types and the "PRE001"
                            // codes are fixed values the finance side is expected to recognise.
                            // Changing them changes how the receiving form is filled.
                            JsonSave.FBillTypeID = new FNUMBERObj() { FNUMBER = "SKDLX02_SYS" };
                            // Dep_Code fills the pay, settle and sale organisations alike, so one
                            // precinct code stands for all three roles.
                            JsonSave.FPAYORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.FSETTLERATE = 1;
                            JsonSave.FSETTLEORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.FSALEORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.FEXCHANGERATE = 1;
                            // HouseName is only a placeholder here. SaveBill looks up the customer
                            // by this name and overwrites FPAYUNIT and FCONTACTUNIT with the
                            // number it finds, so the two must start equal.
                            JsonSave.FPAYUNIT = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["HouseName"]) };
                            JsonSave.FCONTACTUNITTYPE = "BD_Customer";
                            JsonSave.FCONTACTUNIT = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["HouseName"]) };
                            JsonSave.FPAYUNITTYPE = "BD_Customer";
                            // The procedure's VoucherBatchGuid becomes the bill number on the
                            // finance side.
                            JsonSave.FBillNo = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherBatchGuid"]);
                            JsonSave.FDATE = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherDate"]);
                            JsonSave.FCURRENCYID = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.FSETTLECUR = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.FSETTLEMAINBOOKID = new FNUMBERObj() { FNUMBER = "PRE001" };
                            // F_ora_WYXM and F_ora_YZM come from Dept_Name and CustomerName and
                            // are sent as read. Unlike the pay unit, they are not looked up.
                            JsonSave.F_ora_WYXM = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dept_Name"]) };
                            JsonSave.F_ora_YZM = PublicFuction.CNullToStr(dtTitle.Rows[0]["CustomerName"]);
                            JsonSave.FREMARK = PublicFuction.CNullToStr(dtTitle.Rows[0]["Remark"]);
                            // Starts empty so the serialized model always carries the entry list.
                            // The detail loop below replaces it.
                            JsonSave.FRECEIVEBILLENTRY = new List<SKDDetail>();
                            // With no detail rows, nothing is sent and no outcome is recorded for
                            // this ID.
                            if (dtBody.Rows.Count > 0)
                            {
                                List<SKDDetail> obj = new List<SKDDetail>();
                                for (int k = 0; k < dtBody.Rows.Count; k++)
                                {
                                    // The gross line amount is the paid amount plus the discount.
                                    // For example, TotalAmount 95.00 with Discount 5.00 gives
                                    // 100.00 for both total fields, 5.00 as the settle discount
                                    // and 95.00 as the real received amount.
                                    decimal a = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]) + PublicFuction.CNullToDec(dtBody.Rows[k]["Discount"]);
                                    SKDDetail DetailObj = new SKDDetail();
                                    DetailObj.FSETTLETYPEID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeCode"]) };
                                    DetailObj.FPURPOSEID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]) };
                                    DetailObj.FRECTOTALAMOUNTFOR = a;
                                    DetailObj.FRECAMOUNTFOR_E = a;
                                    DetailObj.FSETTLEDISTAMOUNTFOR = PublicFuction.CNullToDec(dtBody.Rows[k]["Discount"]);
                                    DetailObj.FREALRECAMOUNTFOR_D = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.FACCOUNTID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]) };
                                    DetailObj.F_ora_Amount = PublicFuction.CNullToDec(dtBody.Rows[k]["NotTaxAmount"]);
                                    DetailObj.F_ora_Amount1 = PublicFuction.CNullToDec(dtBody.Rows[k]["TaxAmount"]);
                                    DetailObj.F_ora_Amount2 = PublicFuction.CNullToDec(dtBody.Rows[k]["Discount"]);
                                    // The handling charge is fixed at 0 on every line.
                                    DetailObj.FHANDLINGCHARGEFOR = 0;
                                    DetailObj.F_ora_ZQ = PublicFuction.CNullToStr(dtBody.Rows[k]["CalcDate"]);
                                    // The post date is the run date, not the voucher date, so
                                    // pushing the same bill on another day sends a different
                                    // FPOSTDATE.
                                    DetailObj.FPOSTDATE = System.DateTime.Now.ToString("yyyy-MM-dd");
                                    DetailObj.FNOTE = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);
                                    obj.Add(DetailObj);
                                }
                                // The filled list replaces the empty one assigned earlier.
                                JsonSave.FRECEIVEBILLENTRY = obj;

                                Json.Model = JsonSave;
                                // This serialization is only for the request log. SaveBill
                                // serializes again after it has replaced the customer number.
                                string content = JsonConvert.SerializeObject(Json);

                                InsertSystemLog("推送收款单到财务接口请求:" + content);
                                // SaveBill returns either the raw save response or one of its own
                                // messages containing 失败. Both go through the substring test
                                // below, and the 失败 messages never contain the success marker.
                                string rs = SaveBill(Json, "收款单");
                                // Success is decided by a substring match on the raw response. Any
                                // change in the response's JSON spacing or casing makes every push
                                // look like a failure.
                                if (rs.Contains("IsSuccess\":true"))
                                {
                                    // ParamList1 is rebuilt rather than reused, so the outcome
                                    // call carries only @ID, @NcBillNo and @IsPush, without
                                    // @VoucherType.
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    // On success, @NcBillNo stores a fixed marker rather than a
                                    // number returned by the finance side.
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送成功");
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                    DataSet DataRs1 = new DataSet();
                                    // The outcome is written by @ID through
                                    // Charge_API_PushCollectionBillServiceJD, the same procedure
                                    // PreCollection calls to build bills.
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    InsertSystemLog("推送收款单到财务接口成功:" + rs);
                                    DBLog.LogDebugTime("推送收款单到财务接口成功:" + rs);
                                    // result is set for each ID, so the outcome of a later ID
                                    // replaces this one.
                                    result = "1";
                                }
                                else
                                {
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    // The whole response, or SaveBill's own failure text, is
                                    // stored so the reason can be read back from the bill record.
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送失败:" + rs);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    // The house name in the message is taken from the first detail
                                    // row. This branch is reached only when at least one detail
                                    // row exists.
                                    InsertSystemLog("推送收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    DBLog.LogDebugTime("推送收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    result = "推送收款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs;
                                }

                            }
                        }
                    }
                }
            }
            // When several IDs are given, the caller sees only the outcome of the last ID that was
            // pushed. Earlier failures remain in the bill records and the logs.
            return result;
        }

        /// <summary>
        /// Same flow as PushCollection2, but for refund bills. It uses VoucherType 2 and fills
        /// FREFUNDBILLENTRY instead of FRECEIVEBILLENTRY.
        /// </summary>
        public string PushCollectionTK(string paramString)
        {
            // result starts as "0" and keeps that value if no ID reaches SaveBill.
            string result = "0";
            //推送收退款单到金蝶
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string s in arr)
                {
                    //第1步：查询生成推送实体
                    ParameterList ParamList1 = new ParameterList();
                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                    // VoucherType 2 asks Charge_API_GetBillService for the refund shape, with
                    // header rows in table 0 and detail rows in table 1.
                    ParamList1.addParameter("@VoucherType", SqlDbType.Int, 0, 2);
                    DataSet ResultDs = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", ParamList1, ResultDs);
                    if (ResultDs.Tables.Count > 1)
                    {
                        DataTable dtTitle = ResultDs.Tables[0];
                        DataTable dtBody = ResultDs.Tables[1];
                        //推送退款单
                        if (dtTitle.Rows.Count > 0)
                        {
                            JDHead Json = new JDHead();
                            Json.IsDeleteEntry = "true";
                            Json.SubSystemId = "";
                            Json.IsVerifyBaseDataField = "false";
                            Json.IsEntryBatchFill = "true";
                            Json.ValidateFlag = "true";
                            Json.NumberSearch = "true";
                            Json.IsAutoAdjustField = "false";
                            Json.InterationFlags = "";
                            Json.IgnoreInterationFlag = "";

                            Model JsonSave = new Model();
                            JsonSave.FID = 0;
                            // This refund bill type, together with FBUSINESSTYPE "3" below, is
                            // what separates the refund document from the collection one on the
                            // receiving side.
                            JsonSave.FBillTypeID = new FNUMBERObj() { FNUMBER = "SKTKDLX02_SYS" };
                            JsonSave.FPAYORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.FSETTLERATE = 1;
                            JsonSave.FSETTLEORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.FSALEORGID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            // FBUSINESSTYPE is set only on refunds, and receipts leave it null.
                            JsonSave.FBUSINESSTYPE = "3";
                            JsonSave.FEXCHANGERATE = 1;
                            JsonSave.FPAYUNIT = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["HouseName"]) };
                            JsonSave.FCONTACTUNITTYPE = "BD_Customer";
                            JsonSave.FCONTACTUNIT = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["HouseName"]) };
                            JsonSave.FPAYUNITTYPE = "BD_Customer";
                            JsonSave.FBillNo = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherBatchGuid"]);
                            JsonSave.FDATE = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherDate"]);
                            JsonSave.FCURRENCYID = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.FSETTLECUR = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.FSETTLEMAINBOOKID = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.F_ora_WYXM = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dept_Name"]) };
                            JsonSave.F_ora_YZM = PublicFuction.CNullToStr(dtTitle.Rows[0]["CustomerName"]);
                            JsonSave.FREMARK = PublicFuction.CNullToStr(dtTitle.Rows[0]["Remark"]);
                            // FRECEIVEBILLENTRY is set to an empty list, so the refund payload
                            // still carries that key, with no entries.
                            JsonSave.FRECEIVEBILLENTRY = new List<SKDDetail>();
                            if (dtBody.Rows.Count > 0)
                            {
                                // Refund lines are built as TKDDetail objects and assigned to
                                // FREFUNDBILLENTRY.
                                List<TKDDetail> obj = new List<TKDDetail>();
                                for (int k = 0; k < dtBody.Rows.Count; k++)
                                {
                                    TKDDetail DetailObj = new TKDDetail();
                                    DetailObj.FSETTLETYPEID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeCode"]) };
                                    DetailObj.FPURPOSEID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]) };
                                    // Every refund amount field, including FNOTVERIFICATEAMOUNT,
                                    // gets the same TotalAmount. No discount is split out as it is
                                    // for collections.
                                    DetailObj.FREFUNDAMOUNTFOR = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.FREFUNDAMOUNTFOR_E = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.FREALREFUNDAMOUNTFOR_D = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.FACCOUNTID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["BankAccount"]) };
                                    DetailObj.F_ora_Amount = PublicFuction.CNullToDec(dtBody.Rows[k]["NotTaxAmount"]);
                                    DetailObj.F_ora_Amount1 = PublicFuction.CNullToDec(dtBody.Rows[k]["TaxAmount"]);
                                    DetailObj.FNOTE = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);
                                    DetailObj.FREFUNDAMOUNT_E = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    // As on receipts, the post date is the run date, not a date
                                    // taken from the bill.
                                    DetailObj.FPOSTDATE = System.DateTime.Now.ToString("yyyy-MM-dd");
                                    DetailObj.FISPOST = true;
                                    DetailObj.FRuZhangType = "1";
                                    DetailObj.FPayType = "A";
                                    DetailObj.FNOTVERIFICATEAMOUNT = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.FByAgentBank = false;
                                    DetailObj.FOverseaPay = false;
                                    obj.Add(DetailObj);
                                }
                                JsonSave.FREFUNDBILLENTRY = obj;

                                Json.Model = JsonSave;
                                // The request log line is written before SaveBill runs, so it
                                // still shows the house name in the unit fields.
                                string content = JsonConvert.SerializeObject(Json);

                                InsertSystemLog("推送退款单到财务接口请求:" + content);
                                // The "退款单" name makes SaveBill choose the refund form ID. The
                                // name must match exactly.
                                string rs = SaveBill(Json, "退款单");
                                // Success is decided by the same substring test as for receipts.
                                if (rs.Contains("IsSuccess\":true"))
                                {
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送成功");
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                    DataSet DataRs1 = new DataSet();
                                    // Refund outcomes go through the same JD procedure, with the
                                    // same parameters, as receipts, and only @ID tells them apart.
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    InsertSystemLog("推送退款单到财务接口成功:" + rs);
                                    DBLog.LogDebugTime("推送退款单到财务接口成功:" + rs);
                                    result = "1";
                                }
                                else
                                {
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送失败:" + rs);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    InsertSystemLog("推送退款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    DBLog.LogDebugTime("推送退款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    result = "推送退款单到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs;
                                }
                            }
                        }
                    }
                }
            }
            // Returns the outcome of the last ID that was pushed, or "0" if none was.
            return result;
        }

        /// <summary>
        /// Pushes carry-over style bills through the ModelJZ shape. voucherType picks the bill
        /// type: 4 gives JZD02, 5 gives JZD03, and any other value gives JZD01.
        /// </summary>
        public string PushCollectionJZ(string paramString, int voucherType)
        {
            // result starts as "0". For voucher type 5, the per-line customer lookup can also
            // return early with its own failure text.
            string result = "0";
            //推送收退款单到金蝶
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string s in arr)
                {
                    //第1步：查询生成推送实体
                    ParameterList ParamList1 = new ParameterList();
                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                    // voucherType goes to the bill procedure unchanged, so the same number picks
                    // the data shape there and the bill type below.
                    ParamList1.addParameter("@VoucherType", SqlDbType.Int, 0, voucherType);
                    DataSet ResultDs = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", ParamList1, ResultDs);
                    // The bill type is worked out before the table check. It is used in the
                    // payload, in the log text and as the dName passed to SaveBillJZ.
                    string billTypeName = "JZD01";
                    if (voucherType == 4) billTypeName = "JZD02";
                    if (voucherType == 5) billTypeName = "JZD03";
                    if (ResultDs.Tables.Count > 1)
                    {
                        DataTable dtTitle = ResultDs.Tables[0];
                        DataTable dtBody = ResultDs.Tables[1];
                        // An empty header table skips the ID without any record.
                        if (dtTitle.Rows.Count > 0)
                        {
                            // The JDHead2 flags get the same values as in the receipt and refund
                            // pushes.
                            JDHead2 Json = new JDHead2();
                            Json.IsDeleteEntry = "true";
                            Json.SubSystemId = "";
                            Json.IsVerifyBaseDataField = "false";
                            Json.IsEntryBatchFill = "true";
                            Json.ValidateFlag = "true";
                            Json.NumberSearch = "true";
                            Json.IsAutoAdjustField = "false";
                            Json.InterationFlags = "";
                            Json.IgnoreInterationFlag = "";

                            ModelJZ JsonSave = new ModelJZ();
                            JsonSave.FID = 0;
                            JsonSave.FBillNo = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherBatchGuid"]);
                            // F_ora_OrgId takes Dep_Code, the same column the receipt push uses
                            // for its three organisation fields.
                            JsonSave.F_ora_OrgId = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dep_Code"]) };
                            JsonSave.F_ora_WYXM = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["Dept_Name"]) };
                            // As in the other pushes, F_ora_KH starts as the house name.
                            // SaveBillJZ replaces it with the customer number it looks up.
                            JsonSave.F_ora_KH = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtTitle.Rows[0]["HouseName"]) };
                            JsonSave.F_ora_YZM = PublicFuction.CNullToStr(dtTitle.Rows[0]["CustomerName"]);
                            // The currency is fixed to PRE001, as on receipts and refunds.
                            JsonSave.F_ora_CurrencyID = new FNUMBERObj() { FNUMBER = "PRE001" };
                            JsonSave.F_ora_Date = PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherDate"]);
                            JsonSave.FBillTypeID = new FNUMBERObj() { FNUMBER = billTypeName };
                            JsonSave.FEntity = new List<JZDDetail>();
                            if (dtBody.Rows.Count > 0)
                            {
                                List<JZDDetail> obj = new List<JZDDetail>();
                                for (int k = 0; k < dtBody.Rows.Count; k++)
                                {
                                    JZDDetail DetailObj = new JZDDetail();
                                    DetailObj.F_ora_SettleTypeID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["SquareTypeCode"]) };
                                    DetailObj.F_ora_FPURPOSEID = new FNUMBERObj() { FNUMBER = PublicFuction.CNullToStr(dtBody.Rows[k]["ChargeItemCode"]) };
                                    // Only the total, the tax and no-tax amounts and, for JZD02,
                                    // the discount are carried. There is no gross and net split as
                                    // on receipt lines.
                                    DetailObj.F_ora_RECTOTALAMOUNTFOR = PublicFuction.CNullToDec(dtBody.Rows[k]["TotalAmount"]);
                                    DetailObj.F_ora_Amount1 = PublicFuction.CNullToDec(dtBody.Rows[k]["TaxAmount"]);
                                    DetailObj.F_ora_Amount = PublicFuction.CNullToDec(dtBody.Rows[k]["NotTaxAmount"]);
                                    // F_ora_Text takes CalcDate and F_ora_Text1 takes Remark, the
                                    // same columns that receipt lines send as F_ora_ZQ and FNOTE.
                                    DetailObj.F_ora_Text = PublicFuction.CNullToStr(dtBody.Rows[k]["CalcDate"]);
                                    DetailObj.F_ora_Text1 = PublicFuction.CNullToStr(dtBody.Rows[k]["Remark"]);
                                    // Only JZD02 carries the discount per line. The field stays 0
                                    // for the other types.
                                    if (billTypeName == "JZD02")
                                    {
                                        DetailObj.F_ora_FSETTLEDISTAMOUNTFOR = PublicFuction.CNullToDec(dtBody.Rows[k]["Discount"]);
                                    }
                                    // For type 5, each line's CustomerName is resolved to a
                                    // customer number, and each lookup logs in again.
                                    if (voucherType == 5)
                                    {
                                        string newCode = ChangeCode(PublicFuction.CNullToStr(dtBody.Rows[k]["CustomerName"]));
                                        // A failed lookup returns at once. The remaining lines and
                                        // all later IDs in paramString are not pushed, and no
                                        // outcome is recorded for the current ID.
                                        if (newCode.Contains("失败")) return "推送JZD03到接口" + newCode;

                                        DetailObj.F_ora_Customer = new FNUMBERObj() { FNUMBER = newCode };
                                    }
                                    obj.Add(DetailObj);
                                }
                                // The filled list replaces the empty FEntity assigned earlier.
                                JsonSave.FEntity = obj;

                                // Unlike the receipt and refund pushes, no request line is logged
                                // here before the save. SaveBillJZ logs the request itself after
                                // its lookup.
                                Json.Model = JsonSave;


                                // billTypeName doubles as dName, so the request log line shows
                                // JZD01, JZD02 or JZD03.
                                string rs = SaveBillJZ(Json, billTypeName);
                                if (rs.Contains("IsSuccess\":true"))
                                {
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送成功");
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                                    DataSet DataRs1 = new DataSet();
                                    // Outcomes for JZD bills go through the same JD procedure as
                                    // receipts and refunds.
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    InsertSystemLog("推送" + billTypeName + "到财务接口成功:" + rs);
                                    DBLog.LogDebugTime("推送" + billTypeName + "到财务接口成功:" + rs);
                                    result = "1";
                                }
                                else
                                {
                                    ParamList1 = new ParameterList();
                                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                                    ParamList1.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送失败:" + rs);
                                    ParamList1.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                                    DataSet DataRs1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillServiceJD", ParamList1, DataRs1);
                                    InsertSystemLog("推送" + billTypeName + "到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    DBLog.LogDebugTime("推送" + billTypeName + "到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs);
                                    // The failure text names the bill type and the first detail
                                    // line's house.
                                    result = "推送" + billTypeName + "到财务接口失败[" + PublicFuction.CNullToStr(dtBody.Rows[0]["HouseName"]) + "]：" + rs;
                                }

                            }
                        }
                    }
                }
            }
            // Returns one of three things: the outcome of the last ID pushed, "0" if none was
            // pushed, or an early JZD03 lookup failure.
            return result;
        }

        /// <summary>  
        /// 保存账单 6.收款单 7.退款单 
        /// </summary>  
        /// <param name="jd">账单json结构</param>  
        /// <param name="dName">账单类型</param>  
        /// <returns></returns>  
        public string SaveBill(JDHead jd, string dName)
        {
            // This is the default form ID. With dName "退款单" or "收款单" it is replaced below, so it
            // is used only for other names.
            string formId = "k4765eae4390f49c7bb72e8d47de67abe";//业务表单numver
            // The comparison is exact. PushCollection2 passes 收款单 and PushCollectionTK passes 退款单.
            if (dName == "退款单")
            {
                formId = "AR_REFUNDBILL";
            }
            else if (dName == "收款单")
            {
                formId = "AR_RECEIVEBILL";
            }

            // Three HTTP calls run in order on one client: login, customer lookup, then save.
            // Reusing the client only changes Url and Content between calls.
            HttpClient client1 = new HttpClient();
            // System_ParamValue type 303535158 holds the interface settings. Value 1 is the login
            // URL, 3 to 5 are the login arguments, 6 is the query URL and 2 is the save URL.
            client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "1");
            List<Object> info1 = new List<object>();
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "3"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "4"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "5"));
            // 2052 is the Windows locale ID for Simplified Chinese, sent as the last login
            // argument.
            info1.Add(2052);
            client1.Content = JsonConvert.SerializeObject(info1);
            // The login reply is parsed as a JSON object. A reply that is not a JSON object makes
            // JObject.Parse throw to the caller, and that caller has no catch.
            JObject res = JObject.Parse(client1.AsyncRequest());
            // Only LoginResultType 1 goes on to save. Any other value returns "失败" without a
            // reason. A response without this key makes the indexer return null, and the Value
            // call then throws to the caller.
            int num = res["LoginResultType"].Value<int>();
            // The query and the save below reuse client1, so they run after this login on the same
            // client object. The name looked up next is the house name the push placed in
            // FPAYUNIT, and it must equal a customer FNAME exactly.
            if (num == 1)
            {
                //查询客户编码
                string kHname = jd.Model.FPAYUNIT.FNUMBER;
                // Return text containing "失败" marks a failure for the callers. It never contains
                // IsSuccess":true, so callers record it as a failed push.
                if (string.IsNullOrEmpty(kHname)) return "失败，对应编码名称为空";

                // The customer name is embedded in the filter string with single quotes doubled.
                // For example, O'Neil becomes FNAME='O''Neil'.
                QueryDo qdo = new QueryDo("FNUMBER,FNAME", "FNAME='" + kHname.Replace("'", "''") + "'", "BD_CUSTOMER", 0, "", 0);
                List<Object> info2 = new List<object>();
                info2.Add(qdo);

                client1.Content = JsonConvert.SerializeObject(info2);
                client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "6");
                // The lookup posts the one-element array [QueryDo] to the query URL.
                string kh = client1.AsyncRequest();
                // The reply is deserialized as an array of rows. This line is outside the try
                // below, so a failure here reaches the caller.
                JArray j1 = JsonConvert.DeserializeObject<JArray>(kh);
                string name = "";
                string number = "";
                // The try covers an empty result or a short row. Indexing past the end throws, and
                // both values fall back to empty.
                try
                {
                    // The row layout follows the field order "FNUMBER,FNAME": column 0 is the
                    // number and column 1 is the name. Only the first matching row is used.
                    number = j1[0][0].ToString();
                    name = j1[0][1].ToString();
                }
                catch
                {
                    name = "";
                    number = "";
                }
                // An empty number or name returns a 失败 text naming the house, and nothing is
                // saved.
                if (name == "" || number == "") return "失败，没有找到" + kHname + "对应编码";

                // Both the pay unit and the contact unit are rewritten, because they were filled
                // with the same house name.
                jd.Model.FPAYUNIT.FNUMBER = number;
                jd.Model.FCONTACTUNIT.FNUMBER = number;

                // This is serialized after the number has been replaced, so the log shows exactly
                // what is sent.
                string content = JsonConvert.SerializeObject(jd);
                InsertSystemLog("推送" + dName + "到财务接口请求:" + content);

                info2 = new List<object>();

                // The save call takes two arguments: the form ID, then the whole JDHead with
                // Model.
                string apiUrl = formId;
                info2.Add(apiUrl);
                info2.Add(jd);
                // The save body is a two-element JSON array: formId as a string, then the whole
                // JDHead.
                client1.Content = JsonConvert.SerializeObject(info2);
                client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "2");
                // The reply is returned unparsed, and the callers decide success by a substring
                // test on it.
                string result = client1.AsyncRequest();
                return result;
            }
            else return "失败";
        }

        /// <summary>  
        /// 保存账单 营销三个
        /// </summary>  
        /// <param name="jd">账单json结构</param>  
        /// <param name="dName">账单类型</param>  
        /// <returns></returns>  
        public string SaveBillJZ(JDHead2 jd, string dName)
        {
            // Only this fixed form ID is used for all three JZ bill types. dName affects only the
            // log text.
            string formId = "k4765eae4390f49c7bb72e8d47de67abe";//业务表单numver

            // Login, lookup and save run in the same order, with the same settings, as in
            // SaveBill.
            HttpClient client1 = new HttpClient();
            client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "1");
            List<Object> info1 = new List<object>();
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "3"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "4"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "5"));
            info1.Add(2052);
            client1.Content = JsonConvert.SerializeObject(info1);
            JObject res = JObject.Parse(client1.AsyncRequest());
            // A missing LoginResultType key makes this line throw to PushCollectionJZ, which has
            // no catch.
            int num = res["LoginResultType"].Value<int>();
            if (num == 1)
            {
                //查询客户编码
                string kHname = jd.Model.F_ora_KH.FNUMBER;
                // The lookup name is F_ora_KH.FNUMBER, which PushCollectionJZ filled with the
                // header's HouseName.
                if (string.IsNullOrEmpty(kHname)) return "失败，对应编码名称为空";

                QueryDo qdo = new QueryDo("FNUMBER,FNAME", "FNAME='" + kHname.Replace("'", "''") + "'", "BD_CUSTOMER", 0, "", 0);
                List<Object> info2 = new List<object>();
                info2.Add(qdo);

                client1.Content = JsonConvert.SerializeObject(info2);
                client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "6");
                string kh = client1.AsyncRequest();
                // As in SaveBill, this deserialization is outside the try, so its failures reach
                // the caller.
                JArray j1 = JsonConvert.DeserializeObject<JArray>(kh);
                string name = "";
                string number = "";
                try
                {
                    number = j1[0][0].ToString();
                    name = j1[0][1].ToString();
                }
                catch
                {
                    name = "";
                    number = "";
                }
                if (name == "" || number == "") return "失败，没有找到" + kHname + "对应编码";

                // Only F_ora_KH is rewritten, because ModelJZ has no second unit field. For JZD03,
                // the line customers were already resolved by ChangeCode before this call.
                jd.Model.F_ora_KH.FNUMBER = number;

                string content = JsonConvert.SerializeObject(jd);
                // The request is logged after the rewrite. dName is JZD01, JZD02 or JZD03 here.
                InsertSystemLog("推送" + dName + "到财务接口请求:" + content);

                info2 = new List<object>();

                string apiUrl = formId;
                info2.Add(apiUrl);
                info2.Add(jd);
                // The save body is [formId, JDHead2], posted to the same save URL that SaveBill
                // uses.
                client1.Content = JsonConvert.SerializeObject(info2);
                client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "2");
                string result = client1.AsyncRequest();
                return result;
            }
            else return "失败";
        }

        /// <summary>
        /// Resolves a customer name to its number through its own login and query. It returns
        /// either the number or a message containing "失败". Callers tell the two apart by that
        /// substring.
        /// </summary>
        public string ChangeCode(string nameCode)
        {
            // Each call logs in again. A JZD03 bill with N lines therefore costs N logins and N
            // lookups before its own save.
            HttpClient client1 = new HttpClient();
            client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "1");
            List<Object> info1 = new List<object>();
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "3"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "4"));
            info1.Add(new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "5"));
            info1.Add(2052);
            client1.Content = JsonConvert.SerializeObject(info1);
            JObject res = JObject.Parse(client1.AsyncRequest());
            // A failed login returns plain 失败, which PushCollectionJZ treats as a lookup failure
            // for that line.
            int num = res["LoginResultType"].Value<int>();
            if (num == 1)
            {
                //查询客户编码
                if (string.IsNullOrEmpty(nameCode)) return "失败,对应编码名称为空";

                // Single quotes in the name are doubled inside the FNAME filter, as in SaveBill.
                QueryDo qdo = new QueryDo("FNUMBER,FNAME", "FNAME='" + nameCode.Replace("'", "''") + "'", "BD_CUSTOMER", 0, "", 0);
                List<Object> info2 = new List<object>();
                info2.Add(qdo);

                client1.Content = JsonConvert.SerializeObject(info2);
                client1.Url = new BelleRia.Ado.SystemParamValue().getParamValue("303535158", "6");
                string kh = client1.AsyncRequest();
                JArray j1 = JsonConvert.DeserializeObject<JArray>(kh);
                string name = "";
                string number = "";
                try
                {
                    number = j1[0][0].ToString();
                    name = j1[0][1].ToString();
                }
                catch
                {
                    name = "";
                    number = "";
                }
                // These messages use an ASCII comma where SaveBill uses a full-width one. The
                // callers look only for 失败, so both forms are recognised.
                if (name == "" || number == "") return "失败,没有找到" + nameCode + "对应编码";

                // On success only the number is returned. The name read alongside it is used only
                // for the emptiness check.
                return number;
            }
            else return "失败";
        }

        /// <summary>
        /// Writes a log record for a batch and returns the procedure's return code.
        /// </summary>
        public int AddLog(string voucherBatchGuid, int type, long userId, string reason)
        {
            // AddLog and GetLog call the same procedure with different parameter sets. AddLog
            // sends a batch key, reason, user and type, while GetLog sends a type, a precinct, a
            // date range and paging values.
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, voucherBatchGuid);
            ParamList.addParameter("@Reason", SqlDbType.VarChar, 5000, reason);
            ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            ParamList.addParameter("@Type", SqlDbType.Int, 0, type);
            // This RunProc overload returns only a ReturnCode, and no result tables are read.
            ReturnCode code = DataSource.RunProc("Charge_API_GetBillServiceLog", ParamList);
            return code.Code;
        }

        /// <summary>
        /// Reads one page of batch log records. The return code is ignored and only the tables are
        /// returned.
        /// </summary>
        public DataSet GetLog(long PrecinctID, string beginDate, string endDate, int pageSize, int currentPage, int type)
        {
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@Type", SqlDbType.Int, 0, type);
            ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            // The dates are VarChar(10), the length of yyyy-MM-dd.
            ParamList.addParameter("@BeginDate", SqlDbType.VarChar, 10, beginDate);
            ParamList.addParameter("@EndDate", SqlDbType.VarChar, 10, endDate);
            ParamList.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            ParamList.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Charge_API_GetBillServiceLog", ParamList, ds);
            return ds;

        }
        /// <summary>
        /// Prepares bills for the NC push through the JDND procedure. It passes an empty batch key,
        /// so the procedure is expected to assign its own. Only a first cell of 1 in the first
        /// returned row counts as success.
        /// </summary>
        public string PreCollectionND(long PrecinctID, string BeginClosingDate, string EndClosingDate, string ChargeArray, string BeginDate, string EndDate, string SquareTypeIDs, int VoucherType, string BillTypes)
        {
            string result = "0";
            try
            {

                // VoucherNo is stamped to the second at call time and passed as @VoucherNo.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                string VoucherBatchGuid = "";

                ParameterList ParamList = new ParameterList();
                // The current signed-in user is recorded here, unlike the other methods, which
                // pass user 1.
                ParamList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                ParamList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                ParamList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                ParamList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                ParamList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
                ParamList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
                ParamList.addParameter("@ChargeArray", SqlDbType.VarChar, 200, ChargeArray);
                // @IsNeedDeposit is fixed at 0 and @Flag at "0" for every call.
                ParamList.addParameter("@IsNeedDeposit", SqlDbType.Int, 0, 0);
                // BillTypes and SquareTypeIDs are declared with size 0, while ChargeArray is
                // capped at 200 characters.
                ParamList.addParameter("@BillTypes", SqlDbType.VarChar, 0, BillTypes);
                ParamList.addParameter("@Flag", SqlDbType.VarChar, 200, "0");
                ParamList.addParameter("@VoucherType", SqlDbType.Int, 0, VoucherType);
                ParamList.addParameter("@BeginClosingDate", SqlDbType.VarChar, 10, BeginClosingDate);
                ParamList.addParameter("@EndClosingDate", SqlDbType.VarChar, 10, EndClosingDate);
                ParamList.addParameter("@SquareTypeIDs", SqlDbType.VarChar, 0, SquareTypeIDs);
                DataTable newTab = new DataTable();
                DataSource.RunProc("Charge_API_PushCollectionBillServiceJDND", ParamList, newTab);
                if (newTab != null && newTab.Rows.Count > 0)
                {
                    // Only the first cell of the first row is checked. A converted value other
                    // than 1 leaves result at "0".
                    if (PublicFuction.CNullToInt(newTab.Rows[0][0]) == 1)
                        result = "1";
                }

            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成单据到财务接口失败,postUrl:" + ex.Message);
                // The exception message is logged and returned as the result, so this method
                // reports failures as text instead of throwing.
                result = "生成单据到财务接口失败,postUrl:" + ex.Message;
            }
            return result;

        }


        //推送收款单和销售应收单到NC
        public string PushCollectionND(string paramString, string vType)
        {
            // result starts as "0" and keeps that value if no ID produces two tables.
            string result = "0";
            string[] arr = paramString.Split(',');
            // The post URL is read once, before the loop, and used for every ID.
            string postUrl = new BelleRia.Ado.SystemParamValue().getParamValue("30320002", "1");
            string ResultCode = string.Empty;
            // ResultCode and VoucherNum are declared once and overwritten by each ID's parse.
            string VoucherNum = string.Empty;
            string reResultCode = string.Empty;
            if (arr.Length > 0)
            {
                foreach (string s in arr)
                {
                    //第1步：查询生成推送实体
                    ParameterList ParamList1 = new ParameterList();
                    // Each ID is looked up on its own through Charge_API_GetBillService. There is
                    // no try block, so an exception stops the remaining IDs.
                    ParamList1.addParameter("@ID", SqlDbType.BigInt, 0, s);
                    // vType is passed as a string into a BigInt... Int parameter. The same number
                    // selects the XML shape inside GetXmlFileName through the header's
                    // VoucherType.
                    ParamList1.addParameter("@VoucherType", SqlDbType.Int, 0, vType);
                    DataSet ResultDs = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", ParamList1, ResultDs);
                    
                    //第2步：生成XMl文件
                    XmlDocument doc = new XmlDocument();
                    // With fewer than two tables, no file is written, nothing is posted, and the
                    // ID is skipped without a record.
                    if (ResultDs.Tables.Count > 1)
                    {                       
                        doc = new XmlDocument();

                        // Encoding.Default reads the file with the system ANSI code page, although
                        // the file was written as UTF-8.
                        System.IO.StreamReader sr = new System.IO.StreamReader(GetXmlFileName(ResultDs) ?? "", System.Text.Encoding.Default);
                        // The whole file is read into memory, and this text is both logged and
                        // posted.
                        string value = sr.ReadToEnd();
                        // The reader is closed before the post, so the file is not held open
                        // during the HTTP call.
                        sr.Close();
                        
                        InsertSystemLog("推送云杉NC单据到财务接口请求:" + value+"");
                        DBLog.LogDebugTime("推送云杉NC单据到财务接口请求:" + value + "");

                        // DoHttpPost sends the file text as the body to postUrl, and the response
                        // text is then parsed as XML.
                        string Response = BelleRia.Service.DoPostHttps.DoHttpPost(value, postUrl);

                        InsertSystemLog("推送云杉NC单据到财务接口返回:" + Response + "");
                        DBLog.LogDebugTime("推送云杉NC单据到财务接口返回:" + Response + "");

                        doc = new XmlDocument();
                        // Clearing the resolver stops the response parser from fetching external
                        // DTDs or entities.
                        doc.XmlResolver = null;
                        // A response that is not well-formed XML throws out of this method.
                        // Nothing catches it here, so later IDs are not pushed.
                        doc.LoadXml(Response);
                        // SelectSingleNode("ufinterface") on the document finds the root element
                        // by name. If the root has another name, rootNode is null and the parse
                        // yields code "0", which counts as a failure.
                        XmlNode rootNode = doc.SelectSingleNode("ufinterface");
                        // The parse fills ResultCode with the merged code and VoucherNum with the
                        // last content text. Its return value holds all the description lines.
                        reResultCode = GetNodeValueFromParentNode(rootNode, out ResultCode, out VoucherNum);
                        // Success depends only on the merged result code. The accepted number in
                        // VoucherNum and the description text are not stored.
                        if (ResultCode == "1")
                        {
                            ParameterList ParamList2 = new ParameterList();
                            ParamList2.addParameter("@ID", SqlDbType.BigInt, 0, s);
                            ParamList2.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送成功");
                            ParamList2.addParameter("@IsPush", SqlDbType.Int, 0, 1);
                            DataSet ResultDs2 = new DataSet();
                            // The outcome is written by @ID through
                            // Charge_API_PushCollectionBillServiceJDND, the procedure
                            // PreCollectionND uses to build the bills.
                            DataSource.RunProc("Charge_API_PushCollectionBillServiceJDND", ParamList2, ResultDs2);
                            InsertSystemLog("推送云杉NC单据到财务接口成功:" + s + "");
                            DBLog.LogDebugTime("推送云杉NC单据到财务接口成功:" + s + "");
                            result = "1";
                        }
                        else
                        {
                            DataTable dtBody = ResultDs.Tables[1];
                            ParameterList ParamList2 = new ParameterList();                           
                            ParamList2.addParameter("@ID", SqlDbType.BigInt, 0, s);
                            // The full response XML is stored after the 推送失败: prefix.
                            ParamList2.addParameter("@NcBillNo", SqlDbType.VarChar, 0, "推送失败:" + Response + "");
                            ParamList2.addParameter("@IsPush", SqlDbType.Int, 0, 0);
                            DataSet ResultDs2 = new DataSet();
                            DataSource.RunProc("Charge_API_PushCollectionBillServiceJDND", ParamList2, ResultDs2);
                            InsertSystemLog("推送云杉NC单据到财务接口失败：" + Response + "");
                            DBLog.LogDebugTime("推送云杉NC单据到财务接口失败：" + Response + "");
                            result = "推送云杉NC单据到财务接口失败：" + Response + "";
                        }
                    }


                }
            }
            // Returns the outcome of the last ID that reached the post step, or "0" if none did.
            return result;
        }
       //定时推送收款单和销售应收单到NC
       public void PushCollectionNDGlobal()
        {
            // The batch first reads the last-run time, then stamps "now" into the same parameter
            // before selecting. A message created between the stamp and the select can be picked
            // up again on the next run. On the very first run the stamp is empty and all unsent
            // messages are selected.
            string sql = @"
declare @dtTime varchar(50)
select @dtTime=ParamValue from System_ParamValue with(nolock) where ParamTypeID='30350284' and ParamValueID=1
set @dtTime=isnull(@dtTime,'')
if(@dtTime='')
begin
    update System_ParamValue set ParamValue=convert(varchar(100),getdate(),120) where ParamTypeID='30350284' and ParamValueID=1
    select MainID from System_ND_Push_Msg with(nolock) where SendState=0
end
else
begin
    update System_ParamValue set ParamValue=convert(varchar(100),getdate(),120) where ParamTypeID='30350284' and ParamValueID=1
    select MainID from System_ND_Push_Msg with(nolock) where SendState=0 and CreateDate>=@dtTime
end";
            DataTable tabInfo = new DataTable();
            // The whole batch runs as one query. Because of the update inside it, even a run that
            // pushes nothing moves the stored time forward.
            DataSource.Query(sql, null, tabInfo);
            if (tabInfo != null && tabInfo.Rows.Count > 0)
            {
                // Each MainID is pushed on its own with voucher type "1". Neither this method nor
                // PushCollectionND catches exceptions, so one ID that throws ends this loop.
                for (int i = 0; i < tabInfo.Rows.Count; i++)
                {
                    // The result of each push is discarded. Failures are visible only through the
                    // log and the record written inside PushCollectionND.
                    PushCollectionND(PublicFuction.CNullToStr(tabInfo.Rows[i]["MainID"]), "1");
                }
            }
        }

        #region 生成XML
        /// <summary>
        /// Writes the bill as an XML interface file under ~/InterfaceFile/Send/ and returns its
        /// path. It needs a live HttpContext, so outside a web request Server.MapPath cannot be
        /// reached.
        /// </summary>
        public string GetXmlFileName(DataSet ds)
        {
            string filePath = System.Web.HttpContext.Current.Server.MapPath("~/InterfaceFile/Send/");
            InsertSystemLog("filePath:" + filePath + "");
            DBLog.LogDebugTime("filePath:" + filePath + "");
            string fileName = "";
            string billType = "";
            string PKBillType = "";//收款协议id
            string trType = "";//交易类型id
            // Both tables must have at least one row. The callers check only that two tables
            // exist, and Rows[0] of each is read below.
            DataTable dtTitle = ds.Tables[0];
            DataTable dtBody = ds.Tables[1];
            // The VoucherType in the header row chooses the document. 1 is a receipt, 2 is a
            // receivable, and any other value is an advance receipt. The advance receipt shares
            // the receipt bill type but uses its own trade type.
            int vType = PublicFuction.CNullToInt(dtTitle.Rows[0]["VoucherType"]);
            if (vType == 1)
            {
                // The name is stamped to the second. Two files of the same kind written within one
                // second get the same name, and the later one overwrites the earlier.
                fileName = "云杉收款单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                // billType goes into the root attribute, PKBillType into pk_billtype and trType
                // into pk_tradetype.
                billType = "F2_xsc";
                PKBillType = "F2";
                trType = "D2";
            }
            else if (vType == 2)
            {
                fileName = "云杉应收单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billType = "F0_xsc";
                PKBillType = "F0";
                trType = "D0";
            }
            else
            {
                fileName = "云杉预收单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billType = "F2_xsc";
                PKBillType = "F2";
                trType = "F2-Cxx-CR02";
            }
            string xmlPath = filePath + fileName;
            string encoding = "utf-8";
            // This constructor creates the file at xmlPath, replacing any file with the same name,
            // and writes it as UTF-8.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(xmlPath, Encoding.GetEncoding(encoding));
            InsertSystemLog("filePath:123");
            DBLog.LogDebugTime("filePath:123");
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            // The root element carries fixed attributes: sender xsc, isexchange and replace both
            // Y, billtype from above, and empty account, filename, groupcode and roottag.
            writer.WriteStartElement("ufinterface");
            writer.WriteAttributeString("account", "");
            writer.WriteAttributeString("billtype", billType);
            writer.WriteAttributeString("filename", "");
            writer.WriteAttributeString("groupcode", "");
            writer.WriteAttributeString("isexchange", "Y");
            writer.WriteAttributeString("replace", "Y");
            writer.WriteAttributeString("roottag", "");
            writer.WriteAttributeString("sender", "xsc");
            writer.WriteStartElement("bill");
            // The bill id and billno both carry VoucherBatchGuid. With replace="Y" set above, the
            // same GUID sent again is meant to replace the earlier bill rather than add a new one.
            writer.WriteAttributeString("id", PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherBatchGuid"]));
            writer.WriteStartElement("billhead");
            // The head values are taken from the first detail row, so the body table must not be
            // empty. The org and department both use NPrecinctID.
            writer.WriteElementString("pk_org", PublicFuction.CNullToStr(dtBody.Rows[0]["NPrecinctID"]));
            writer.WriteElementString("pk_deptid", PublicFuction.CNullToStr(dtBody.Rows[0]["NPrecinctID"]));
            writer.WriteElementString("pk_billtype", PKBillType);
            writer.WriteElementString("pk_tradetype", trType);
            // billdate is NVoucherDate as text, a different column from the VoucherDate the JSON
            // pushes use.
            writer.WriteElementString("billdate", PublicFuction.CNullToStr(dtTitle.Rows[0]["NVoucherDate"]));
            writer.WriteElementString("billmaker", PublicFuction.CNullToStr(dtBody.Rows[0]["PostTitle"]));
            writer.WriteElementString("pk_currtype", "CNY");
            writer.WriteElementString("billno", PublicFuction.CNullToStr(dtTitle.Rows[0]["VoucherBatchGuid"]));
            // The head subject code is the first line's ChargeItemCode, and each item below also
            // carries its own.
            writer.WriteElementString("pk_subjcode", PublicFuction.CNullToStr(dtBody.Rows[0]["ChargeItemCode"]));
            // billstatus is fixed at 0.
            writer.WriteElementString("billstatus", "0");
            InsertSystemLog("filePath:1234");
            DBLog.LogDebugTime("filePath:1234");
            writer.WriteStartElement("bodys");
            // Each detail row becomes one item element, in table order.
            foreach (DataRow dr in dtBody.Rows)
            {
                writer.WriteStartElement("item");
                //Head
                writer.WriteElementString("pk_org", PublicFuction.CNullToStr(dr["NPrecinctID"]));
                writer.WriteElementString("pk_deptid", PublicFuction.CNullToStr(dr["NPrecinctID"]));
                writer.WriteElementString("objtype", "0");
                // customer takes the CustomerTax column.
                writer.WriteElementString("customer", PublicFuction.CNullToStr(dr["CustomerTax"]));
                writer.WriteElementString("pk_currtype", "CNY");
                //body
                writer.WriteElementString("def4", PublicFuction.CNullToStr(dr["NHouseName"]));
                writer.WriteElementString("def5", PublicFuction.CNullToStr(dr["BillType"]));
                // The year and month of PaidDate and BillUsedDate go into separate def fields. For
                // example, 2023-07-15 gives def6 "2023" and def7 "07".
                writer.WriteElementString("def6", PublicFuction.CNullToDate(dr["PaidDate"]).ToString("yyyy"));
                writer.WriteElementString("def7", PublicFuction.CNullToDate(dr["PaidDate"]).ToString("MM"));
                writer.WriteElementString("def8", PublicFuction.CNullToDate(dr["BillUsedDate"]).ToString("yyyy"));
                writer.WriteElementString("def9", PublicFuction.CNullToDate(dr["BillUsedDate"]).ToString("MM"));
                writer.WriteElementString("def10", PublicFuction.CNullToStr(dr["SubjectCode"]));//凭证号
                writer.WriteElementString("invoiceno", PublicFuction.CNullToStr(dr["BankName"]));//发票号
                writer.WriteElementString("taxrate", PublicFuction.CNullToStr(dr["TaxRate"]));
                // Receipts and advance receipts are written on the credit side (_cr), receivables
                // on the debit side (_de). Other types get no amount fields.
                if (vType == 1 || vType == 3)
                {
                    writer.WriteElementString("money_cr", PublicFuction.CNullToStr(dr["TotalAmount"]));
                    writer.WriteElementString("local_tax_cr", PublicFuction.CNullToStr(dr["TaxAmount"]));
                    writer.WriteElementString("local_notax_cr", PublicFuction.CNullToStr(dr["NotTaxAmount"]));
                    writer.WriteElementString("pk_recpaytype", PublicFuction.CNullToStr(dr["SubjectName"]));//收款协议编码
                }
                else if (vType == 2)
                {
                    writer.WriteElementString("money_de", PublicFuction.CNullToStr(dr["TotalAmount"]));
                    writer.WriteElementString("local_tax_de", PublicFuction.CNullToStr(dr["TaxAmount"]));
                    writer.WriteElementString("local_notax_de", PublicFuction.CNullToStr(dr["NotTaxAmount"]));
                }
                // These fields are written for every voucher type, after the amount block.
                writer.WriteElementString("recaccount", PublicFuction.CNullToStr(dr["RecAccount"]));
                writer.WriteElementString("pk_subjcode", PublicFuction.CNullToStr(dr["ChargeItemCode"]));
                writer.WriteElementString("pk_balatype", PublicFuction.CNullToStr(dr["SquareTypeCode"]));
                writer.WriteElementString("scomment", PublicFuction.CNullToStr(dr["CalcDate"]));//计费期间
                // busidate takes SquareTypeName and paydate takes the raw BillUsedDate text. def8
                // and def9 above hold that same date split into year and month.
                writer.WriteElementString("busidate", PublicFuction.CNullToStr(dr["SquareTypeName"]));//表体摘要
                writer.WriteElementString("paydate", PublicFuction.CNullToStr(dr["BillUsedDate"]));//缴费开始日期
                // Closes the current item element.
                writer.WriteEndElement();
            }
            InsertSystemLog("filePath:12345");
            DBLog.LogDebugTime("filePath:12345");
            // The four end-element calls close bodys, billhead, bill and ufinterface in that
            // order. They must stay in step with the four start-element calls above.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush and Close must finish before the caller opens the file, or the reader may see
            // a partial document.
            writer.Flush();
            writer.Close();

            // The full local path is returned, and PushCollectionND opens it right away.
            return PublicFuction.CNullToStr(xmlPath);
        }
        /// <summary>
        /// 解析节点内容
        /// </summary>
        /// <param name="parentNode">父节点，xml元素包括ufinterface，ufinterface子节点resultmessage，resultmessage子节点content及其兄弟节点receiveresult</param>
        /// <param name="ResultCode">返回一个code，1表示成功</param>
        /// <param name="VoucherNum">返回的受理单号</param>
        /// <returns></returns> 

        private string GetNodeValueFromParentNode(XmlNode parentNode, out string ResultCode, out string VoucherNum)
        {
            string ErrorMessageString = "";
            // ResultString starts at "1" and changes only when a child reports a code other than
            // "1". Any non-1 code therefore wins, and the last one seen is kept. For example,
            // children reporting 1, 0, 1 give 0, while 1, 1 gives 1.
            string ResultString = "1";
            // hasResultCode tells an all-success answer apart from an answer that has no
            // resultcode at all.
            bool hasResultCode = false;
            VoucherNum = "";
            if (parentNode != null)
            {
                // Only direct children of the root are scanned. Each one is searched for its own
                // resultcode, resultdescription and content child elements.
                foreach (XmlNode node in parentNode.ChildNodes)
                {
                    XmlNode ResultCodeNode = node.SelectSingleNode("resultcode");
                    if (ResultCodeNode != null)
                    {
                        hasResultCode = true;
                        string ResultCodeString = ResultCodeNode.InnerText;
                        try
                        {
                            if ((ResultCodeString + "") != "1")
                            {
                                ResultString = ResultCodeString;
                            }
                        }
                        catch
                        {
                        }
                    }
                    XmlNode ResultMessageNode = node.SelectSingleNode("resultdescription");
                    if (ResultMessageNode != null)
                    {
                        string ResultMessageString = ResultMessageNode.InnerText;
                        // Each description is followed by CRLF, so two descriptions a and b give
                        // a, CRLF, b, CRLF.
                        ErrorMessageString += ResultMessageString + "\r\n";
                    }
                    XmlNode VoucherNumNode = node.SelectSingleNode("content");
                    if (VoucherNumNode != null)
                    {
                        // When several children have content, the last one wins.
                        VoucherNum = VoucherNumNode.InnerText;
                    }
                }
            }
            // No resultcode anywhere, or a null parentNode, gives "0", which PushCollectionND
            // treats as a failure.
            ResultCode = hasResultCode ? ResultString : "0";
            return ErrorMessageString;
        }
        #endregion
     

    }
    #endregion
}
