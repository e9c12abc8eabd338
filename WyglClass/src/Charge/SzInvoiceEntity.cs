/*
 * Describes the request and reply shapes for issuing invoices. A content object owns a list of
 * line objects, while a wrapper pairs a tax number with the content held as a plain string. A
 * reply type and a single-field type share the GJC1 key with the content. All types are plain
 * holders whose properties read and write a private field without checks, so every reference
 * starts null. Line amounts are strings everywhere except in BillDetail, whose rate and amounts
 * are decimals that start at zero.
 */
using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// 平台重新开票参数
    /// </summary>
    public class ReInvoiceKp
    {

        private string _identity;
        /// <summary>
        /// order starts null, so a caller must create a ReInvoiceOrder before setting fpqqlsh or
        /// orderno through it; otherwise the access throws NullReferenceException.
        /// </summary>
        private ReInvoiceOrder _order;

        public string identity { get => _identity; set => _identity = value; }
        public ReInvoiceOrder order { get => _order; set => _order = value; }
    }
    /// <summary>
    /// 平台重新开票参数 Order
    /// </summary>
    public class ReInvoiceOrder
    {

        /// <summary>
        /// Both keys of the order are free text, and neither is checked for presence or format
        /// here.
        /// </summary>
        private string _fpqqlsh;
        private string _orderno;


        public string fpqqlsh { get => _fpqqlsh; set => _fpqqlsh = value; }
        public string orderno { get => _orderno; set => _orderno = value; }

    }
    /// <summary>
    /// 深圳增票传参
    /// </summary>
    public class SzAisinoDzfp
    {

        private string _QYSH;
        /// <summary>
        /// CONTENT is a string, not a SzAisinoDzfpContent, so putting a content object here means
        /// converting it to text first; the class keeps no typed link between the two.
        /// </summary>
        private string _CONTENT;

        /// <summary>
        /// 企业税号
        /// </summary>
        public string QYSH { get => _QYSH; set => _QYSH = value; }
        /// <summary>
        /// 增票参构内容
        /// </summary>
        public string CONTENT { get => _CONTENT; set => _CONTENT = value; }
    }
    /// <summary>
    /// 增票CONTENT
    /// </summary>
    public class SzAisinoDzfpContent
    {
        /// <summary>
        /// SFFFP is a string, so nothing here limits it to a fixed set of values.
        /// </summary>
        private string _SFFFP;
        /// <summary>
        /// The code and the number of the referenced blue invoice are independent strings; the
        /// class does not require both to be set or both to be empty.
        /// </summary>
        private string _HCSDYLZFPDM;
        private string _HCSDYLZFPHM;
        private string _GFQYMC;
        private string _GFQYSH;
        private string _GFYHZH;
        private string _GFDZDH;
        private string _BZ;
        /// <summary>
        /// The same property name GJC1 also appears on SzAisinoDzfpResult and SzAisinoDzfpQQz,
        /// which lets one value be copied between the request, the reply and the single-field
        /// object.
        /// </summary>
        private string _GJC1;
        private string _GJC2;
        private string _GFPHONE;
        private string _GFEMAIL;
        private string _FPLB;
        private string _KPR;
        private string _SKR;
        private string _FHR;
        private string _UID;
        /// <summary>
        /// details starts null, so a new List must be assigned before rows are added. An empty list
        /// is stored as is, and nothing here checks that rows exist.
        /// </summary>
        private List<SzAisinoDzfpDetail> _details;
        /// <summary>
        /// 是否是增票
        /// </summary>
        public string SFFFP { get => _SFFFP; set => _SFFFP = value; }
        /// <summary>
        /// 红字对应的蓝票代码
        /// </summary>
        public string HCSDYLZFPDM { get => _HCSDYLZFPDM; set => _HCSDYLZFPDM = value; }
        /// <summary>
        /// 红字对应的蓝票号码 
        /// </summary>
        public string HCSDYLZFPHM { get => _HCSDYLZFPHM; set => _HCSDYLZFPHM = value; }
        /// <summary>
        /// 购方企业名称
        /// </summary>
        public string GFQYMC { get => _GFQYMC; set => _GFQYMC = value; }
        /// <summary>
        /// 购方企业税号 
        /// </summary>
        public string GFQYSH { get => _GFQYSH; set => _GFQYSH = value; }
        /// <summary>
        /// 购房银行账号 
        /// </summary>
        public string GFYHZH { get => _GFYHZH; set => _GFYHZH = value; }
        /// <summary>
        /// 购方地址电话信息 
        /// </summary>
        public string GFDZDH { get => _GFDZDH; set => _GFDZDH = value; }
        /// <summary>
        /// 备注 
        /// 建议直接传合同编号
        /// </summary>
        public string BZ { get => _BZ; set => _BZ = value; }
        /// <summary>
        /// 动态KEY
        /// 类型：链表
        /// 返回平台流水号
        /// </summary>
        public string GJC1 { get => _GJC1; set => _GJC1 = value; }
        /// <summary>
        /// 动态Key
        /// </summary>
        public string GJC2 { get => _GJC2; set => _GJC2 = value; }
        /// <summary>
        /// 购方电话
        /// </summary>
        public string GFPHONE { get => _GFPHONE; set => _GFPHONE = value; }
        /// <summary>
        /// 购方邮件
        /// </summary>
        public string GFEMAIL { get => _GFEMAIL; set => _GFEMAIL = value; }
        /// <summary>
        /// 发票类别
        /// </summary>
        public string FPLB { get => _FPLB; set => _FPLB = value; }
        /// <summary>
        /// 开票人 
        /// </summary>
        public string KPR { get => _KPR; set => _KPR = value; }
        /// <summary>
        /// 收款人
        /// </summary>
        public string SKR { get => _SKR; set => _SKR = value; }
        /// <summary>
        /// 复核人
        /// </summary>
        public string FHR { get => _FHR; set => _FHR = value; }
        /// <summary>
        /// 业务流水号
        /// </summary>
        public string UID { get => _UID; set => _UID = value; }
        /// <summary>
        /// 明细列表
        /// </summary>
        public List<SzAisinoDzfpDetail> details { get => _details; set => _details = value; }
    }

    /// <summary>
    /// Each instance is one row of SzAisinoDzfpContent.details. Every field is text, including the
    /// rate, quantity and amounts, so a value such as "100.00" passes through unparsed and its
    /// format is set by whoever fills it.
    /// </summary>
    public class SzAisinoDzfpDetail
    {
        private string _KPMC;
        private string _GGXH;
        private string _SL;
        private string _KPSL;
        private string _RMBJE;
        private string _SPFWSSBM;
        private string _KPDW;
        /// <summary>
        /// ZKJE is kept apart from RMBJE; the class neither subtracts the discount nor relates the
        /// two amounts.
        /// </summary>
        private string _ZKJE;
        /// <summary>
        /// YHZCBS, LSLBS and ZZSTSGL are plain strings, so their combinations are not checked
        /// against each other here.
        /// </summary>
        private string _YHZCBS;
        private string _LSLBS;
        private string _ZZSTSGL;
        /// <summary>
        /// 回传系统商品名称，在蓝冲票红字时需要替换为真实商品名称，价税合计时输入项目名称
        /// </summary>
        public string KPMC { get => _KPMC; set => _KPMC = value; }
        /// <summary>
        /// 回传规格型号
        /// </summary>
        public string GGXH { get => _GGXH; set => _GGXH = value; }
        /// <summary>
        /// 发票明细行对应的税率
        /// </summary>
        public string SL { get => _SL; set => _SL = value; }
        /// <summary>
        /// 发票明细行开票数量
        /// </summary>
        public string KPSL { get => _KPSL; set => _KPSL = value; }
        /// <summary>
        /// 发票明细行含税开票平台
        /// </summary>
        public string RMBJE { get => _RMBJE; set => _RMBJE = value; }
        /// <summary>
        /// 回传开票编码 对应的商品编码，在蓝冲票红字时需要替换为真实对应商品编码，价税合计时输入项目编码
        /// </summary>
        public string SPFWSSBM { get => _SPFWSSBM; set => _SPFWSSBM = value; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string KPDW { get => _KPDW; set => _KPDW = value; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public string ZKJE { get => _ZKJE; set => _ZKJE = value; }
        /// <summary>
        /// 优惠政策标识 0非1享受
        /// </summary>
        public string YHZCBS { get => _YHZCBS; set => _YHZCBS = value; }
        /// <summary>
        /// 零税率备注
        /// </summary>
        public string LSLBS { get => _LSLBS; set => _LSLBS = value; }
        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string ZZSTSGL { get => _ZZSTSGL; set => _ZZSTSGL = value; }
    }
    /// <summary>
    /// 阿思奈诺开票返回
    /// </summary>
    public class SzAisinoDzfpResult
    {
        /// <summary>
        /// RETURNCODE and RETURNMSG are strings, and this class holds no rule for which code means
        /// success; any such test lies outside it.
        /// </summary>
        private string _RETURNMSG;
        private string _RETURNCODE;
        private string _GJC1;
        private string _GJC2;
        /// <summary>
        /// Every field from FPHM to PDFURL arrives as text, so any numeric or date value among them
        /// must be parsed before use.
        /// </summary>
        private string _FPHM;
        private string _FPDM;
        private string _FPJE;
        private string _KPRQ;
        private string _JYM;
        private string _PDFURL;
        public string RETURNMSG { get => _RETURNMSG; set => _RETURNMSG = value; }
        public string RETURNCODE { get => _RETURNCODE; set => _RETURNCODE = value; }
        public string GJC1 { get => _GJC1; set => _GJC1 = value; }
        public string GJC2 { get => _GJC2; set => _GJC2 = value; }
        public string FPHM { get => _FPHM; set => _FPHM = value; }
        public string FPDM { get => _FPDM; set => _FPDM = value; }
        public string FPJE { get => _FPJE; set => _FPJE = value; }
        public string KPRQ { get => _KPRQ; set => _KPRQ = value; }
        public string JYM { get => _JYM; set => _JYM = value; }
        public string PDFURL { get => _PDFURL; set => _PDFURL = value; }
    }

    /// <summary>
    /// BillDetail mixes types: unit price and quantity stay strings, while the rate and amounts are
    /// decimal. The decimals keep exact base-10 values, so 0.1m + 0.2m is exactly 0.3m.
    /// </summary>
    public class BillDetail
    {
        private string _GoodsTaxNo;
        private string _SPMC;
        private string _XMDJ;
        private string _XMSL;
        /// <summary>
        /// An unset TaxRate reads as 0m rather than null, so a missing rate cannot be told apart
        /// from a zero rate.
        /// </summary>
        private decimal _TaxRate;
        /// <summary>
        /// NotTaxAmount and TaxAmount are stored separately and are never derived from TaxRate
        /// here. For example, a caller that works out 100.00m × 0.06m = 6.00m must assign 6.00m to
        /// TaxAmount itself.
        /// </summary>
        private decimal _NotTaxAmount;
        private decimal _TaxAmount;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string GoodsTaxNo { get => _GoodsTaxNo; set => _GoodsTaxNo = value; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string SPMC { get => _SPMC; set => _SPMC = value; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string XMDJ { get => _XMDJ; set => _XMDJ = value; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string XMSL { get => _XMSL; set => _XMSL = value; }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get => _TaxRate; set => _TaxRate = value; }
        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NotTaxAmount { get => _NotTaxAmount; set => _NotTaxAmount = value; }
        /// <summary>
        /// 税额
        /// </summary>
        public decimal TaxAmount { get => _TaxAmount; set => _TaxAmount = value; }
    }

    /// <summary>
    /// Carries only GJC1, the key name that is also used on the content and result types.
    /// </summary>
    public class SzAisinoDzfpQQz
    {
        /// <summary>
        /// GJC1 starts null, so an instance whose key was never set carries no value at all.
        /// </summary>
        private string _GJC1;
        /// <summary>
        /// 请求标识唯一 (平台流水号)
        /// </summary>
        public string GJC1 { get => _GJC1; set => _GJC1 = value; }
    }
}
