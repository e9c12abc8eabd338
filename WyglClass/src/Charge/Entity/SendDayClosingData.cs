using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 发送日结数据实体
    /// </summary>
    public class SendDayClosingData
    {
        /// <summary>
        /// Routing and identity fields for one daily-closing submission. oldrequestid presumably
        /// points back to an earlier submission that this one relates to.
        /// </summary>
        public string syscode { get; set; }
        public string workcode { get; set; }
        public string billType { get; set; }
        public string billId { get; set; }
        public string organization { get; set; }
        public string oldrequestid { get; set; }
        public SendDayClosingDataMain maininfo { get; set; }
        /// <summary>
        /// The dt1 list holds charge lines and the dt2 list holds invoice lines. Both are lists and
        /// may be null, so build them before sending even when they are empty.
        /// </summary>
        public List<SendDayClosingDataDetail> detailinfo_dt1 { get; set; }
        public List<SendDayClosingDataBillDetail> detailinfo_dt2 { get; set; }
    }

    /// <summary>
    /// Header of a closing. The dates and codes are strings, so their format is fixed by whoever
    /// fills them in, not by this type.
    /// </summary>
    public class SendDayClosingDataMain
    {
        /// <summary>
        /// 财务代码
        /// </summary>
        public string ejcw { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public string jsfs { get; set; }
        /// <summary>
        /// 经租日期
        /// </summary>
        public string jzrq { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string ywrq { get; set; }
        /// <summary>
        /// 摘要
        /// </summary>
        public string zy { get; set; }
        /// <summary>
        /// 凭证单位
        /// </summary>
        public string pzdw { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string yhzh { get; set; }
        /// <summary>
        /// 经租类型（2：应收转付款申请，4：开票金额冲销，5：收款红冲，6：提成冲销，7：日结红冲）
        /// </summary>
        public string jzlx { get; set; }
    }

    /// <summary>
    /// One charge line. Every amount, rate and date here is a string, so totals must be parsed. The
    /// text sent is exactly what was formatted, with no numeric rounding applied here.
    /// </summary>
    public class SendDayClosingDataDetail
    {
        /// <summary>
        /// 财务代码
        /// </summary>
        public string ejcw { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public string jsfs { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string ywrq { get; set; }
        /// <summary>
        /// 凭证单位
        /// </summary>
        public string pzdw { get; set; }
        /// <summary>
        /// 收费项目
        /// </summary>
        public string sfxm { get; set; }
        /// <summary>
        /// 收费项目描述
        /// </summary>
        public string sfxmzw { get; set; }
        /// <summary>
        /// 收费金额
        /// </summary>
        public string sfje { get; set; }
        /// <summary>
        /// 辅助核算
        /// </summary>
        public string fzhs { get; set; }
        /// <summary>
        /// 业务类别
        /// </summary>
        public string ywlb { get; set; }
        /// <summary>
        /// 房号
        /// </summary>
        public string fh { get; set; }
        /// <summary>
        /// 发生日期
        /// </summary>
        public string fsrq { get; set; }
        /// <summary>
        /// 计费周期
        /// </summary>
        public string jfzq { get; set; }
        /// <summary>
        /// 收费对象
        /// </summary>
        public string sfdx { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string je { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }
        /// <summary>
        /// 票号
        /// </summary>
        public string ph { get; set; }
    }

    /// <summary>
    /// 日结发票数据
    /// </summary>
    public class SendDayClosingDataBillDetail
    {
        /// <summary>
        /// 财务代码
        /// </summary>
        public string ejcw { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public string jsfs { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string ywrq { get; set; }
        /// <summary>
        /// 凭证单位
        /// </summary>
        public string pzdw { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }
        /// <summary>
        /// 不含税金额
        /// </summary>
        public string bhsje { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// 含税金额
        /// </summary>
        public string hsje { get; set; }
        /// <summary>
        /// 缴款单位
        /// </summary>
        public string jkdw { get; set; }
        /// <summary>
        /// 发票日期
        /// </summary>
        public string fprq { get; set; }
        /// <summary>
        /// 发票内容
        /// </summary>
        public string fpnr { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }
    }
}
