/*
 * Re-checks electronic invoices and saves the ones that have been issued, and defines the plain
 * data classes used for invoice requests, responses and settings. DataSyncBillInput goes through
 * every database entry returned by GetDBAccessAll, builds a connection for each one that
 * qualifies, and passes it to FailBillInput. FailBillInput loads a table of rows through
 * QueryElectricKpFailInfo on that connection and hands the table to BillInputAgain. BillInputAgain
 * queries the status of each row and, for rows reported as issued, writes the invoice number,
 * code, file links and customer data through a stored procedure on the same connection. The
 * remaining classes hold values in backing fields behind get/set properties and contain no other
 * logic.
 */
using BelleRia;
using BelleRia.Base;
using BelleRia.Log;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// 电子发票处理类。
    /// </summary>
    public partial class BillTax
    {
        /// <summary>
        /// 电子发票信息录入
        /// </summary>
        public void BillInputAgain(DataTable dt, SqlConnection cnn)
        {

            // The whole row loop sits inside one try block, so a failure on any row ends
            // processing of the table, not just that row.
            try
            {
                // An empty table skips the loop and returns with nothing saved. A null table
                // throws here, and the catch below swallows that as well.
                if (dt.Rows.Count > 0)
                {
                    // Rows are handled strictly in order, one at a time. Each row gets its own
                    // status query and, if issued, its own save call.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // ID is the row key. It is used both in the status query and as @DzID,
                        // which links the saved record back to this row.
                        long ID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        string CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        string CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);
                        string CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);
                        string CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);
                        // Fpqqlsh, OrderNo and Identity identify the invoice request. They go into
                        // the status query below and are also stored unchanged by the save.
                        string Fpqqlsh = PublicFuction.CNullToStr(dt.Rows[i]["Fpqqlsh"]);
                        string OrderNo = PublicFuction.CNullToStr(dt.Rows[i]["OrderNo"]);
                        string TaxNo = PublicFuction.CNullToStr(dt.Rows[i]["TaxNo"]);
                        // The local Identity is read from the BillIdentity column, not from a
                        // column named Identity. It is passed on as @Identity.
                        string Identity = PublicFuction.CNullToStr(dt.Rows[i]["BillIdentity"]);
                        // Remark from the row becomes @BillRemark. Nothing from the status query
                        // replaces it.
                        string BillRemark = PublicFuction.CNullToStr(dt.Rows[i]["Remark"]);
                        // Uses CreateUserID when it converts to a non-zero value; otherwise it
                        // falls back to the current system user. For example, CreateUserID 57 is
                        // saved as 57, and 0 is saved as BelleRia.Ado.SystemUsers.UserID. The
                        // column is converted twice: once for the test and once for the value.
                        long UserID = PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]) == 0 ? BelleRia.Ado.SystemUsers.UserID : PublicFuction.CNullToInt64(dt.Rows[i]["CreateUserID"]);
                        // Each row triggers one status query keyed by identity, request serial,
                        // order number and row ID. Its result, list and item fields drive
                        // everything the save below writes.
                        QueryElectricKpResult zlts = QueryElectricKp(Identity, Fpqqlsh, OrderNo, ID);
                        // Only status "2" or "21" counts as issued and gets saved; other statuses
                        // leave the row pending for a later run. The check reads list[0] only, and
                        // an empty list leaves the row pending.
                        if (zlts.result == "success" && zlts.list.Any() && (zlts.list[0].c_status == "2" || zlts.list[0].c_status == "21"))
                        {
                            // A fresh parameter list and result table are built for every issued
                            // row, so no parameter values carry over between rows.
                            ParameterList pList = new ParameterList();
                            // dt1 only receives whatever the procedure returns; this method does
                            // not read it afterwards.
                            DataTable dt1 = new DataTable();
                            // Invoice number comes from c_fphm and invoice code from c_fpdm, both
                            // taken from list[0]. These are the same entry whose status was tested
                            // above.
                            pList.addParameter("@BillNum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(zlts.list[0].c_fphm));
                            pList.addParameter("@BillCode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(zlts.list[0].c_fpdm));
                            // The bill type does not come from the row or the query. It comes from
                            // GetDZBillType, so every row saved in this run gets the same type
                            // value.
                            pList.addParameter("@BillType", SqlDbType.VarChar, 10, GetDZBillType());
                            // The invoice title saved is the customer name from the row.
                            pList.addParameter("@BillTitle", SqlDbType.VarChar, 1000, CustomerName);
                            pList.addParameter("@DzID", SqlDbType.BigInt, 0, ID);
                            // The image link comes from c_jpg_url and the PDF link from c_url.
                            // Both are passed through CNullToStr like the number and code.
                            pList.addParameter("@BillJPGUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(zlts.list[0].c_jpg_url));
                            pList.addParameter("@BillPDFUrl", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(zlts.list[0].c_url));
                            pList.addParameter("@BillRemark", SqlDbType.VarChar, 1000, BillRemark);
                            pList.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, CustomerTaxCode);
                            pList.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, CustomerAddressPhone);
                            pList.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, CustomerBankAccount);
                            pList.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, Fpqqlsh);
                            pList.addParameter("@OrderNo", SqlDbType.VarChar, 1000, OrderNo);
                            pList.addParameter("@TaxNo", SqlDbType.VarChar, 1000, TaxNo);
                            pList.addParameter("@Identity", SqlDbType.VarChar, 1000, Identity);
                            // UserID is the value resolved above, so it is the row's creator or
                            // the system user, never zero unless that fallback is zero.
                            pList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                            // Runs on the caller's connection. Because each issued row is saved by
                            // its own call, rows saved before an exception stay saved when the
                            // catch ends the loop.
                            DataSource.RunProc(cnn, "Wygl_APP_Bill_InputSave", pList, dt1);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the query or the stored procedure is swallowed here and
                // stops the loop, so rows after the failing one are skipped until the next run.
                return;
            }
        }
        /// <summary>
        /// Reads the rows and retries them on one connection. That ties the lookup and the saves to
        /// the same database.
        /// </summary>
        public void FailBillInput(SqlConnection cnn)
        {
            // The table comes straight from QueryElectricKpFailInfo; its columns must match the
            // names BillInputAgain reads, such as ID, Fpqqlsh, BillIdentity and CreateUserID.
            DataTable dt = QueryElectricKpFailInfo(cnn);
            // Any exception raised inside BillInputAgain is caught there. This call only fails if
            // QueryElectricKpFailInfo itself throws.
            BillInputAgain(dt, cnn);
        }

        /// <summary>
        /// Runs the retry once per configured database entry. Entries are processed one after
        /// another, each on its own new connection.
        /// </summary>
        public void DataSyncBillInput()
        {
            // The entry list is fetched once at the start, so entries added during the run are not
            // seen until the next call.
            DBAccess[] list = new DBAccessPageUrl().GetDBAccessAll();
            // connStr is reused across loop passes and overwritten by each entry's decrypted
            // value.
            string connStr = string.Empty;
            foreach (DBAccess access in list)
            {
                // Stored connection strings are encrypted. Decrypt turns each one into the plain
                // form SqlConnection needs.
                connStr = PublicFuction.Decrypt(access.ConnStr);
                // An entry is skipped only when its string equals SysConfig.ConnectionString and
                // its DBAccessID is 1 or less. For example, ID 1 with the configured string is
                // skipped, ID 1 with another string runs, and ID 2 runs even with the configured
                // string.
                if (connStr != SysConfig.ConnectionString || access.DBAccessID > 1)
                {
                    // A new SqlConnection is created for each qualifying entry and given to
                    // FailBillInput. Nothing in this method opens or closes it.
                    SqlConnection tmpCnn = new SqlConnection(connStr);
                    FailBillInput(tmpCnn);
                }
            }
        }
        /// <summary>
        /// One DBLogger instance is held in a static field, so every BillTax instance shares the
        /// same logger.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
    }

    /// <summary>
    /// 房产方信息。
    /// </summary>
    public class HouseTaxInfo
    {
        /// <summary>
        /// Each property below has its own backing field. AppID and AppKey are the exception: their
        /// fields are declared at the end of the class.
        /// </summary>
        long _PrecinctID;
        string _CompanyName;
        string _TaxNo;
        string _Address;
        string _LinkPhone;
        string _BankName;
        string _BankNo;
        /// <summary>
        /// Holds the company's outgoing IP address as a plain string; no format is checked here.
        /// </summary>
        string _AppIPAddress;
        /// <summary>
        /// 小区编号
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 物业公司名称
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// 物业公司税号
        /// </summary>
        public string TaxNo
        {
            get { return _TaxNo; }
            set { _TaxNo = value; }
        }
        /// <summary>
        /// 物业公司地址
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// 物业公司联系电话
        /// </summary>
        public string LinkPhone
        {
            get { return _LinkPhone; }
            set { _LinkPhone = value; }
        }
        /// <summary>
        /// 物业公司开户银行
        /// </summary>
        public string BankName
        {
            get { return _BankName; }
            set { _BankName = value; }
        }
        /// <summary>
        /// 物业公司银行账号
        /// </summary>
        public string BankNo
        {
            get { return _BankNo; }
            set { _BankNo = value; }
        }
        /// <summary>
        /// 物业公司出口IP地址
        /// </summary>
        public string AppIPAddress
        {
            get { return _AppIPAddress; }
            set { _AppIPAddress = value; }
        }
        /// <summary>
        /// 物业公司Appid
        /// </summary>
        public string AppID
        {
            // Reads _AppID, which is declared further down. C# allows a field to be declared after
            // the members that use it.
            get { return _AppID; }
            set { _AppID = value; }
        }
        /// <summary>
        /// 物业公司AppKey
        /// </summary>
        public string AppKey
        {
            get { return _AppKey; }
            set { _AppKey = value; }
        }
        /// <summary>
        /// Backing fields for AppID and AppKey. They sit after the properties but behave the same
        /// as the fields above.
        /// </summary>
        string _AppID;
        string _AppKey;
    }

    /// <summary>
    /// 开票接口返回结果。
    /// </summary>
    public class DZFPResponse
    {
        /// <summary>
        /// ReturnCode is the only int in this class; every other result value, including BillDate,
        /// is kept as a string.
        /// </summary>
        int _ReturnCode;
        string _ReturnMsg;
        string _BillCode;
        string _BillNum;
        string _BillType;
        string _BillDate;
        string _BillPDFUrl;
        string _BillJPGUrl;
        /// <summary>
        /// 返回码
        /// </summary>
        public int ReturnCode
        {
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string ReturnMsg
        {
            get { return _ReturnMsg; }
            set { _ReturnMsg = value; }
        }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string BillCode
        {
            get { return _BillCode; }
            set { _BillCode = value; }
        }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string BillNum
        {
            get { return _BillNum; }
            set { _BillNum = value; }
        }
        /// <summary>
        /// 发票类型
        /// </summary>
        public string BillType
        {
            get { return _BillType; }
            set { _BillType = value; }
        }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; }
        }
        /// <summary>
        /// 发票PDF文件路径
        /// </summary>
        public string BillPDFUrl
        {
            get { return _BillPDFUrl; }
            set { _BillPDFUrl = value; }
        }
        /// <summary>
        /// 发票JPG文件路径
        /// </summary>
        public string BillJPGUrl
        {
            get { return _BillJPGUrl; }
            set { _BillJPGUrl = value; }
        }
    }

    /// <summary>
    /// 开票接口返回结果。
    /// </summary>
    public class WHHZMResponse
    {
        /// <summary>
        /// RETURNCODE and RETURNMESSAGE are the only properties in this class without a summary
        /// comment; their values are stored as given.
        /// </summary>
        string _RETURNCODE;
        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        string _RETURNMESSAGE;
        public string RETURNMESSAGE
        {
            get { return _RETURNMESSAGE; }
            set { _RETURNMESSAGE = value; }
        }
        /// <summary>
        /// The amount and tax totals are double, unlike the string date and code fields in this
        /// class.
        /// </summary>
        double _HJBHSJE;
        /// <summary>
        /// 合计商品金额
        /// </summary>
        public double HJBHSJE
        {
            get { return _HJBHSJE; }
            set { _HJBHSJE = value; }
        }
        double _HJSE;
        /// <summary>
        /// 合计明细税额
        /// </summary>
        public double HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }
        string _KPRQ;
        /// <summary>
        /// 开票日期
        /// </summary>
        public string KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }
        string _SSYF;
        /// <summary>
        /// 税收月份
        /// </summary>
        public string SSYF
        {
            get { return _SSYF; }
            set { _SSYF = value; }
        }
        string _FP_DM;
        /// <summary>
        /// 发票代码
        /// </summary>
        public string FP_DM
        {
            get { return _FP_DM; }
            set { _FP_DM = value; }
        }
        string _FP_HM;
        /// <summary>
        /// 发票号码
        /// </summary>
        public string FP_HM
        {
            get { return _FP_HM; }
            set { _FP_HM = value; }
        }
        string _XHQDBZ;
        /// <summary>
        /// 清单标志  0-无  1-有
        /// </summary>
        public string XHQDBZ
        {
            get { return _XHQDBZ; }
            set { _XHQDBZ = value; }
        }
        /// <summary>
        /// RETCODE is a separate string from RETURNCODE. Nothing in this class relates the two, so
        /// setting one leaves the other unchanged.
        /// </summary>
        string _RETCODE;
        public string RETCODE
        {
            get { return _RETCODE; }
            set { _RETCODE = value; }
        }
        /// <summary>
        /// Stored as an opaque string; this class does not parse or check the cipher text.
        /// </summary>
        string _FWMW;
        /// <summary>
        /// 密文
        /// </summary>
        public string FWMW
        {
            get { return _FWMW; }
            set { _FWMW = value; }
        }
        string _JYM;
        /// <summary>
        /// 检验码
        /// </summary>
        public string JYM
        {
            get { return _JYM; }
            set { _JYM = value; }
        }
        string _SZQM;
        /// <summary>
        /// 服务端数字签名信息
        /// </summary>
        public string SZQM
        {
            get { return _SZQM; }
            set { _SZQM = value; }
        }
        string _EWM;
        /// <summary>
        /// 打印票面二维码
        /// </summary>
        public string EWM
        {
            get { return _EWM; }
            set { _EWM = value; }
        }
        /// <summary>
        /// PDF_URL is the only file link in this class; there is no image link here, unlike
        /// DZFPResponse.
        /// </summary>
        string _PDF_URL;
        public string PDF_URL
        {
            get { return _PDF_URL; }
            set { _PDF_URL = value; }
        }
    }

    /// <summary>
    /// Holds the reply that carries the request serial FPQQLSH along with invoice code, number, PDF
    /// file, PDF link and return status, all as strings.
    /// </summary>
    public class WHHZMSignResponse
    {

        string _FPQQLSH;
        public string FPQQLSH
        {
            get { return _FPQQLSH; }
            set { _FPQQLSH = value; }
        }
        string _FP_DM;
        public string FP_DM
        {
            get { return _FP_DM; }
            set { _FP_DM = value; }
        }
        string _FP_HM;
        public string FP_HM
        {
            get { return _FP_HM; }
            set { _FP_HM = value; }
        }
        /// <summary>
        /// PDF_FILE and PDF_URL are kept apart, so a reply can carry file content, a link, or both.
        /// </summary>
        string _PDF_FILE;
        public string PDF_FILE
        {
            get { return _PDF_FILE; }
            set { _PDF_FILE = value; }
        }
        string _PDF_URL;
        public string PDF_URL
        {
            get { return _PDF_URL; }
            set { _PDF_URL = value; }
        }
        string _RETURNCODE;
        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        string _RETURNMESSAGE;
        public string RETURNMESSAGE
        {
            get { return _RETURNMESSAGE; }
            set { _RETURNMESSAGE = value; }
        }
    }

    /// <summary>
    /// Holds a remaining-count value as the string SYFPFS plus a return code and message.
    /// </summary>
    public class WHHZMRemainderResponse
    {
        string _SYFPFS;
        public string SYFPFS
        {
            get { return _SYFPFS; }
            set { _SYFPFS = value; }
        }
        string _RETURNCODE;
        public string RETURNCODE
        {
            get { return _RETURNCODE; }
            set { _RETURNCODE = value; }
        }
        /// <summary>
        /// The message property is spelled RETURNMSG here, not RETURNMESSAGE as in the other two
        /// WHHZM classes. Any code that maps these by name must use this spelling.
        /// </summary>
        string _RETURNMSG;
        public string RETURNMSG
        {
            get { return _RETURNMSG; }
            set { _RETURNMSG = value; }
        }

    }

    /// <summary>
    /// 开票接口请求参数。
    /// </summary>
    public class TCISDZFPRequest
    {
        /// <summary>
        /// Every property in this request is a string except taxType, which is an int.
        /// </summary>
        string _xfnsrsbh;
        public string xfnsrsbh
        {
            get { return _xfnsrsbh; }
            set { _xfnsrsbh = value; }
        }
        string _gfnsrsbh;
        public string gfnsrsbh
        {
            get { return _gfnsrsbh; }
            set { _gfnsrsbh = value; }
        }
        string _gfmc;
        public string gfmc
        {
            get { return _gfmc; }
            set { _gfmc = value; }
        }
        string _gfyhmczh;
        public string gfyhmczh
        {
            get { return _gfyhmczh; }
            set { _gfyhmczh = value; }
        }
        string _gfdzdh;
        public string gfdzdh
        {
            get { return _gfdzdh; }
            set { _gfdzdh = value; }
        }
        /// <summary>
        /// jehj is a string, so any amount must be formatted as text before it is assigned.
        /// </summary>
        string _jehj;
        public string jehj
        {
            get { return _jehj; }
            set { _jehj = value; }
        }
        /// <summary>
        /// spobj is typed as string, not as the Spobj class below, so item lines have to be held in
        /// text form in this property.
        /// </summary>
        string _spobj;
        public string spobj
        {
            get { return _spobj; }
            set { _spobj = value; }
        }
        string _phone;
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        string _email;
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        string _wechat;
        public string wechat
        {
            get { return _wechat; }
            set { _wechat = value; }
        }
        string _kpr;
        public string kpr
        {
            get { return _kpr; }
            set { _kpr = value; }
        }
        string _skr;
        public string skr
        {
            get { return _skr; }
            set { _skr = value; }
        }
        string _fhr;
        public string fhr
        {
            get { return _fhr; }
            set { _fhr = value; }
        }
        string _memo;
        public string memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
        /// <summary>
        /// pkey also appears on ObjectResponse, queryKpResult and GetfpRequest under the same name.
        /// </summary>
        string _pkey;
        public string pkey
        {
            get { return _pkey; }
            set { _pkey = value; }
        }
        string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// taxType defaults to 0 when not set, because it is a value type; the string properties
        /// default to null.
        /// </summary>
        int _taxType;
        public int taxType
        {
            get { return _taxType; }
            set { _taxType = value; }
        }
    }

    /// <summary>
    /// 商品类型
    /// </summary>
    public class Spobj
    {
        /// <summary>
        /// All nine properties of Spobj are strings, so any numeric value must already be in text
        /// form when it is set.
        /// </summary>
        string _spmc;
        public string spmc
        {
            get { return _spmc; }
            set { _spmc = value; }
        }
        string _spbm;
        public string spbm
        {
            get { return _spbm; }
            set { _spbm = value; }
        }
        string _ggxh;
        public string ggxh
        {
            get { return _ggxh; }
            set { _ggxh = value; }
        }
        string _dw;
        public string dw
        {
            get { return _dw; }
            set { _dw = value; }
        }
        string _sl;
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }
        string _dj;
        public string dj
        {
            get { return _dj; }
            set { _dj = value; }
        }
        string _je;
        public string je
        {
            get { return _je; }
            set { _je = value; }
        }
        string _slv;
        public string slv
        {
            get { return _slv; }
            set { _slv = value; }
        }
        string _se;
        public string se
        {
            get { return _se; }
            set { _se = value; }
        }
    }

    /// <summary>
    /// 开票接口返回结果。
    /// </summary>
    public class TCISDZFPResponse
    {
        /// <summary>
        /// code and message are strings, unlike DZFPResponse, where the return code is an int.
        /// </summary>
        string _code;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        string _message;
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
        ObjectResponse _object;
        public ObjectResponse @object
        {
            get { return _object; }
            set { _object = value; }
        }
        ObjectResponse _map;
        public ObjectResponse map
        {
            get { return _map; }
            set { _map = value; }
        }
        /// <summary>
        /// url exists both here and on ObjectResponse, so a reply can carry a link at either level.
        /// </summary>
        string _url;
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }

    /// <summary>
    /// 调用发票接口返回结果子元素。
    /// </summary>
    public class ObjectResponse
    {
        /// <summary>
        /// Holds the invoice details nested in a TCISDZFPResponse, all as strings, including the
        /// expires value.
        /// </summary>
        string _id;
        /// <summary>
        /// 发票ID
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        string _fpdm;
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        string _fphm;
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        string _kpr;
        /// <summary>
        /// 开票人
        /// </summary>
        public string kpr
        {
            get { return _kpr; }
            set { _kpr = value; }
        }
        string _kprId;
        /// <summary>
        /// 开票人id
        /// </summary>
        public string kprId
        {
            get { return _kprId; }
            set { _kprId = value; }
        }
        string _nsrmc;
        /// <summary>
        /// 纳税人名称
        /// </summary>
        public string nsrmc
        {
            get { return _nsrmc; }
            set { _nsrmc = value; }
        }
        string _nsrsbh;
        /// <summary>
        /// 税号
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// expires is kept as a string; no time parsing happens in this class.
        /// </summary>
        string _expires;
        /// <summary>
        /// 超时时间
        /// </summary>
        public string expires
        {
            get { return _expires; }
            set { _expires = value; }
        }
        string _pkey;
        /// <summary>
        /// 唯一识别码
        /// </summary>
        public string pkey
        {
            get { return _pkey; }
            set { _pkey = value; }
        }
        string _url;
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }

    /// <summary>
    /// 开票信息状态查询返回。
    /// </summary>
    public class queryKpResult
    {
        /// <summary>
        /// The class name starts with a lowercase letter, unlike the other classes here. It holds
        /// an id, a tax number and pkey, all strings.
        /// </summary>
        string _id;
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        string _nsrsbh;
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        string _pkey;
        public string pkey
        {
            get { return _pkey; }
            set { _pkey = value; }
        }
    }

    /// <summary>
    /// 获取从服务端获取Token请求参数。
    /// </summary>
    public class GetTokenRequest
    {
        /// <summary>
        /// appId and appSecret are sent together as the credential pair for getting a token; this
        /// class only stores them.
        /// </summary>
        string _appId;
        /// <summary>
        /// 提供给接入方的应用Id
        /// </summary>
        public string appId
        {
            get { return _appId; }
            set { _appId = value; }
        }
        string _appSecret;
        /// <summary>
        /// 提供给接入方的应用密钥
        /// </summary>
        public string appSecret
        {
            get { return _appSecret; }
            set { _appSecret = value; }
        }
    }

    /// <summary>
    /// Uses the property names fpdm, fphm, nsrsbh and pkey, which also appear on ObjectResponse, so
    /// values can be copied across by name.
    /// </summary>
    public class GetfpRequest
    {
        string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        string _nsrsbh;
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// pkey here matches the pkey field returned in ObjectResponse and queryKpResult.
        /// </summary>
        string _pkey;
        public string pkey
        {
            get { return _pkey; }
            set { _pkey = value; }
        }
    }
}
