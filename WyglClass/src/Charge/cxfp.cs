/*
 * Holds the data-only request and response shapes for issuing an invoice and then looking up the
 * resulting electronic invoice. A CxfServerKpOrder wraps a company identity and one
 * CxfServerKpOrderSync, which carries buyer, seller and control fields plus a list of
 * CxfServerKpDetail line items. The CxfServerKpResult answer returns a serial number, and that
 * serial number (or the order number) goes into QueryElectricKp or QueryElectricKp2 to fetch a
 * QueryElectricKpResult whose ElectricKp entries carry the issued invoice data. Every value,
 * including amounts, rates, counts and flags, is a string, so formatting and precision are set by
 * whoever fills the objects.
 */
using System.Collections.Generic;
//service
using System.Xml.Serialization;
//rest
using Newtonsoft.Json;
namespace WyglClass.Charge
{
    //发票开票接口配置第六章rest
    public class CxfServerKpOrder
    {
        /// <summary>
        /// The same identity value appears on the issue request, on both query requests and on the
        /// query result, so one company's calls can be matched through it.
        /// </summary>
        private string _identity;  //公司标识
        public string identity { get => _identity; set => _identity = value; }

        /// <summary>
        /// Left null until assigned, because the field has no initializer; a request built without
        /// setting it carries no order at all.
        /// </summary>
        private CxfServerKpOrderSync _order;  //待开票信息 
        public CxfServerKpOrderSync order { get => _order; set => _order = value; }

    }

    /// <summary>
    /// One invoice to issue, holding buyer details, seller details, control flags and the line
    /// items. Fields are never validated here, so the codes described in the comments are only
    /// honoured if the caller writes them exactly as strings.
    /// </summary>
    public class CxfServerKpOrderSync
    {
        private string _buyername;  //购方抬头

        public string buyername { get => _buyername; set => _buyername = value; }

        private string _taxnum;  //购方抬头税号
        public string taxnum { get => _taxnum; set => _taxnum = value; }

        private string _phone;  //购方电话  不填写则作废网登显示空值，且打印效果少电话行           
        public string phone { get => _phone; set => _phone = value; }

        private string _address;  //购方地址   不填写则作废网登显示空值，且打印效果少地址行       
        public string address { get => _address; set => _address = value; }

        private string _account;  //购方账号    不填写则作废网登显示空值，且打印效果少账号行         
        public string account { get => _account; set => _account = value; }


        /// <summary>
        /// The order number given here can later be used in QueryElectricKp2.orderno, and it comes
        /// back as ElectricKp.c_orderno.
        /// </summary>
        private string _orderno; //订单号
        public string orderno { get => _orderno; set => _orderno = value; }

        private string _invoicedate;  //开票日期
        public string invoicedate { get => _invoicedate; set => _invoicedate = value; }

        private string _clerk;  //开票人
        public string clerk { get => _clerk; set => _clerk = value; }

        private string _saleaccount;  //销方账号 不填写则打印效果会少一行
        public string saleaccount { get => _saleaccount; set => _saleaccount = value; }

        private string _salephone;  //销方电话  不填写则打印效果会少一行           
        public string salephone { get => _salephone; set => _salephone = value; }

        private string _saleaddress;  //销方地址  不填写则打印效果会少一行       
        public string saleaddress { get => _saleaddress; set => _saleaddress = value; }

        private string _saletaxnum;  //销方税号
        public string saletaxnum { get => _saletaxnum; set => _saletaxnum = value; }

        /// <summary>
        /// A string, not a number or enum, so the value must be the text "0" or "1".
        /// </summary>
        private string _kptype;  //开票类型  0 负数发票；1 正数发票
        public string kptype { get => _kptype; set => _kptype = value; }

        private string _message;  //备注信息
        public string message { get => _message; set => _message = value; }

        private string _payee;  //收款人信息
        public string payee { get => _payee; set => _payee = value; }

        private string _checker;  //复核人
        public string checker { get => _checker; set => _checker = value; }
        /// <summary>
        /// For a negative invoice, this pair is filled from the c_fpdm and c_fphm of the ElectricKp
        /// that describes the invoice being reversed.
        /// </summary>
        private string _fpdm;  //负数票专属上送字段，冲红依据的发票代码
        public string fpdm { get => _fpdm; set => _fpdm = value; }
        private string _fphm;  //负数票专属上送字段，冲红依据的发票号码  

        public string fphm {  get => _fphm; set => _fphm = value; }
        /// <summary>
        /// When tsfs selects mail, email supplies the destination; when it selects text message,
        /// telephone supplies the number.
        /// </summary>
        private string _tsfs;  //电子票交付方式 1：邮箱，2：短信       
        public string tsfs { get => _tsfs; set => _tsfs = value; }

        private string _email;  //邮箱地址             
        public string email { get => _email; set => _email = value; }

        /// <summary>
        /// Tied to detail below: the list-invoice value of qdbz only fits a single detail row, and
        /// qdxmmc is then filled as well.
        /// </summary>
        private string _qdbz;  //开票单据类型，单据类型为“2：清单发票”时，本字段填写为“1”    单据为普通发票时，本字段填写为“0”       
        public string qdbz { get => _qdbz; set => _qdbz = value; }

        private string _qdxmmc;  //单据类型为“2：清单发票”时，本字段填写项目名称：如：钢筋、混凝土、电脑等
        public string qdxmmc { get => _qdxmmc; set => _qdxmmc = value; }

        private string _telephone;  //电子发票上传时，该字段值上送11位手机号码，传值移动端收票下载短信链接中可带出客户手机号；            
        public string telephone { get => _telephone; set => _telephone = value; }
        private string _dkbz;  //代开标志
        public string dkbz { get => _dkbz; set => _dkbz = value; }
        private string _deptid;  //开票室标识
        public string deptid { get => _deptid; set => _deptid = value; }
        private string _clerkid;  //销方操作员标识
        public string clerkid { get => _clerkid; set => _clerkid = value; }
        /// <summary>
        /// Null by default, like every list in this file, so it must be assigned a new List before
        /// any row is added.
        /// </summary>
        private List<CxfServerKpDetail> _detail;  //商品明细，最多支持15行 明细行数和单据类型需要保持一致，明细存在多行的情况下，单据类型不允许为清单类型
        public List<CxfServerKpDetail> detail { get => _detail; set => _detail = value; }



    }

    /// <summary>
    /// One line item of an invoice. Quantity, price, rate and the three amount fields are all text,
    /// and nothing here checks that they agree with each other.
    /// </summary>
    public class CxfServerKpDetail
    {
        private string _goodsname;  //货物或应税劳务名称
        public string goodsname { get => _goodsname; set => _goodsname = value; }

        private string _num;  //数量
        public string num { get => _num; set => _num = value; }

        private string _price;  //单价
        public string price { get => _price; set => _price = value; }

        private string _hsbz;  //含税标志
        public string hsbz { get => _hsbz; set => _hsbz = value; }

        private string _taxrate;  //税率
        public string taxrate { get => _taxrate; set => _taxrate = value; }

        private string _spec;  //规格
        public string spec { get => _spec; set => _spec = value; }

        private string _unit;  //单位
        public string unit { get => _unit; set => _unit = value; }

        private string _spbm;  //商品编码
        public string spbm { get => _spbm; set => _spbm = value; }

        private string _zsbm;
        public string zsbm { get => _zsbm; set => _zsbm = value; }


        private string _fphxz;  //发票行性质
        public string fphxz { get => _fphxz; set => _fphxz = value; }

        private string _yhzcbs;  //是否使用优惠政策
        public string yhzcbs { get => _yhzcbs; set => _yhzcbs = value; }

        private string _zzstsgl;  //优惠政策
        public string zzstsgl { get => _zzstsgl; set => _zzstsgl = value; }

        private string _lslbs;  //零税率标志
        public string lslbs { get => _lslbs; set => _lslbs = value; }

        /// <summary>
        /// For a row with a zero rate, taxamt may be left empty or sent as "0", while taxfreeamt is
        /// still sent.
        /// </summary>
        private string _taxfreeamt;  //不含税金额  明细折扣行或者折扣行都须上送
        public string taxfreeamt { get => _taxfreeamt; set => _taxfreeamt = value; }

        private string _tax;  //含税金额  零税率时候，该字段可以不填写，必填时候，填写税额为0；明细折扣行或者折扣行都须上送；折扣行上送的税额和税率需要为多开（正数票）或者腾冲数（负数票）折扣行上送数据需要用发票折扣行返回的税额和税率
        public string tax { get => _tax; set => _tax = value; }


        private string _taxamt;  //税额  零税率时候，该字段可以不填写，必填时候，填写税额为0；明细折扣行或者折扣行都须上送；  
        public string taxamt { get => _taxamt; set => _taxamt = value; }

    }
    /// <summary>
    /// Reply to an issue request. Success is tested by comparing status with the string "0"; any
    /// other text means the invoice was not issued, and message then holds the description.
    /// </summary>
    public class CxfServerKpResult
    {
        private string _status; //当status=“0”，证明开具完成； 
        public string status { get => _status; set => _status = value; }

        private string _message; //描述
        public string message { get => _message; set => _message = value; }

        /// <summary>
        /// Empty on failure. On success, this value is what goes into QueryElectricKp.fpqqlsh to
        /// fetch the finished invoice, and it returns as ElectricKp.c_fpqqlsh.
        /// </summary>
        private string _fpqqlsh; //金税发票返回流水号 当开票失败时候返回空值
        public string fpqqlsh { get => _fpqqlsh; set => _fpqqlsh = value; }
    }

    /// <summary>
    /// Query keyed by issue serial numbers. A single call can carry several numbers in the list.
    /// </summary>
    public class QueryElectricKp
    {
        private string _identity;  //公司标识
        public string identity { get => _identity; set => _identity = value; }

        private List<string> _fpqqlsh;  //订单数组
        public List<string> fpqqlsh { get => _fpqqlsh; set => _fpqqlsh = value; }
    }

    /// <summary>
    /// Same query as QueryElectricKp, but keyed by the order numbers taken from
    /// CxfServerKpOrderSync.orderno instead of the serial numbers.
    /// </summary>
    public class QueryElectricKp2
    {
        private string _identity;  //公司标识
        public string identity { get => _identity; set => _identity = value; }

        private List<string> _orderno;  //订单数组
        public List<string> orderno { get => _orderno; set => _orderno = value; }
    }

    /// <summary>
    /// Reply to either query. The per-invoice data sits in list, one ElectricKp for each invoice
    /// the query matched, and list stays null if nothing assigns it.
    /// </summary>
    public class QueryElectricKpResult
    {
        private string _result;  //结果
        public string result { get => _result; set => _result = value; }

        private string _errorMsg;  //错误消息
        public string errorMsg { get => _errorMsg; set => _errorMsg = value; }

        private string _identity;  //公司标识
        public string identity { get => _identity; set => _identity = value; }

        private string _taxNo;  //销方税号
        public string taxNo { get => _taxNo; set => _taxNo = value; }

        private List<ElectricKp> _list;  //查询单据信息数组
        public List<ElectricKp> list { get => _list; set => _list = value; }
    }

    /// <summary>
    /// Result for one queried invoice. It carries c_orderno and c_fpqqlsh, so an entry can be
    /// matched back to whichever key was used in the query.
    /// </summary>
    public class ElectricKp
    {
        private string _c_orderno;  //订单号
        public string c_orderno { get => _c_orderno; set => _c_orderno = value; }

        /// <summary>
        /// Compared as text, so success means exactly the string "0"; the link, code and number
        /// fields are only meaningful on that path.
        /// </summary>
        private string _c_status;  //电子发票生成状态 成功：0
        public string c_status { get => _c_status; set => _c_status = value; }


        private string _c_msg;  //开票结果
        public string c_msg { get => _c_msg; set => _c_msg = value; }

        private string _c_url;  //PDF链接
        public string c_url { get => _c_url; set => _c_url = value; }

        private string _c_jpg_url;  //JPG链接
        public string c_jpg_url { get => _c_jpg_url; set => _c_jpg_url = value; }

        private string _c_kprq;  //开票日期
        public string c_kprq { get => _c_kprq; set => _c_kprq = value; }

        /// <summary>
        /// The value to use as fpdm, together with c_fphm as fphm, when a negative invoice later
        /// reverses this one.
        /// </summary>
        private string _c_fpdm;  //发票代码
        public string c_fpdm { get => _c_fpdm; set => _c_fpdm = value; }

        private string _c_fphm;  //发票号码
        public string c_fphm { get => _c_fphm; set => _c_fphm = value; }

        private string _c_bhsje;  //不含税金额
        public string c_bhsje { get => _c_bhsje; set => _c_bhsje = value; }

        private string _c_hjse;  //合计税额
        public string c_hjse { get => _c_hjse; set => _c_hjse = value; }

        private string _c_resultmsg;  //开票结果信息
        public string c_resultmsg { get => _c_resultmsg; set => _c_resultmsg = value; }

        private string _c_invoiceid;  //发票代码（发票唯一标识）
        public string c_invoiceid { get => _c_invoiceid; set => _c_invoiceid = value; }

        private string _c_buyername;  //抬头
        public string c_buyername { get => _c_buyername; set => _c_buyername = value; }

        private string _c_taxnum;  //购方税号
        public string c_taxnum { get => _c_taxnum; set => _c_taxnum = value; }

        private string _c_jym;  //校验码
        public string c_jym { get => _c_jym; set => _c_jym = value; }

        private string _c_fpqqlsh;  //发票请求单据号
        public string c_fpqqlsh { get => _c_fpqqlsh; set => _c_fpqqlsh = value; }

    }
}
