/*
 * Data carriers for a change to a purchase bill: BuyBillChangeEntity is the header, and its
 * DetailList holds BuyBillChangeDetailEntity lines; both derive from NSEntityBase. Most members
 * are plain get/set pairs over private fields, so an object holds exactly what the caller last
 * assigned. Each detail line keeps the changed values beside the plan bill's values (price,
 * quantity, supplier, tax), so one line carries both. The only conversion is the detail's
 * MaterialDeliveryDate, which turns its DateTime field into a date-only string and parses text
 * back on set. No totals are computed, and nothing checks one field against another.
 */
using BelleRia.Base;
using System;
using System.Collections.Generic;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 采购变更
    /// </summary>
    public class BuyBillChangeEntity : NSEntityBase
    {
        /// <summary>
        /// 单据号
        /// </summary>
        private string _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// 部门主键
        /// </summary>
        private long _DepartmentID;
        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        private string _DepartmentName;
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        /// <summary>
        /// 仓库主键
        /// </summary>
        private long _StoreHouseID;
        public long StoreHouseID
        {
            get { return _StoreHouseID; }
            set { _StoreHouseID = value; }
        }
        /// <summary>
        /// 采购金额
        /// </summary>
        private decimal _BuyPrice;
        /// <summary>
        /// Stored as given. It is not summed from DetailList, so a caller that changes line amounts
        /// has to set it again, or the header and the lines will disagree.
        /// </summary>
        public decimal BuyPrice
        {
            get { return _BuyPrice; }
            set { _BuyPrice = value; }
        }
        /// <summary>
        /// 采购日期
        /// </summary>
        private DateTime _BuyDate;
        /// <summary>
        /// Like every DateTime field in the header, this starts at DateTime.MinValue until it is
        /// set. Unlike the detail's MaterialDeliveryDate, no property here turns that default into
        /// an empty string, so callers see the raw minimum date.
        /// </summary>
        public DateTime BuyDate
        {
            get { return _BuyDate; }
            set { _BuyDate = value; }
        }
        /// <summary>
        /// 提交时间
        /// </summary>
        private DateTime _SubmitDateTime;
        public DateTime SubmitDateTime
        {
            get { return _SubmitDateTime; }
            set { _SubmitDateTime = value; }
        }
        /// <summary>
        /// 提交人编号
        /// </summary>
        private long _SubmitUserID;
        public long SubmitUserID
        {
            get { return _SubmitUserID; }
            set { _SubmitUserID = value; }
        }
        /// <summary>
        /// 审批完成时间
        /// </summary>
        private DateTime _CheckDate;
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }
        /// <summary>
        /// 审核人姓名
        /// </summary>
        private string _CheckUserName;
        public string CheckUserName
        {
            get { return _CheckUserName; }
            set { _CheckUserName = value; }
        }
        /// <summary>
        /// 审批状态：对应于TaskCheckStatus枚举
        /// </summary>
        private int _TaskCheckStatus;
        /// <summary>
        /// Kept as a raw int. TaskCheckStatusName below is a separate auto-property that nothing
        /// here fills from this value, so the two have to be assigned together to stay in step.
        /// </summary>
        public int TaskCheckStatus
        {
            get { return _TaskCheckStatus; }
            set { _TaskCheckStatus = value; }
        }
        /// <summary>
        /// 审批状态名称
        /// </summary>
        public string TaskCheckStatusName { get; set; }
        /// <summary>
        /// 流程号
        /// </summary>
        private long _ProcInstID;
        /// <summary>
        /// ProcInstUrl is not built from this id, and neither value is checked. Each holds whatever
        /// the caller assigned, defaulting to 0 and null.
        /// </summary>
        public long ProcInstID
        {
            get { return _ProcInstID; }
            set { _ProcInstID = value; }
        }
        /// <summary>
        /// 流程链接
        /// </summary>
        private string _ProcInstUrl;
        public string ProcInstUrl
        {
            get { return _ProcInstUrl; }
            set { _ProcInstUrl = value; }
        }
        /// <summary>
        /// 数据锁
        /// </summary>
        private long _KeyLock;
        /// <summary>
        /// Only stored and returned. The class neither checks this value nor changes it when other
        /// fields are set.
        /// </summary>
        public long KeyLock
        {
            get { return _KeyLock; }
            set { _KeyLock = value; }
        }
        /// <summary>
        /// 采购计划单主键
        /// </summary>
        private long _MaterialBuyBillID;
        /// <summary>
        /// The link to the plan bill is held both by key and by number, in two separate fields.
        /// Nothing here checks that MaterialBuyBillID and MaterialBuyBillNo name the same bill.
        /// </summary>
        public long MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }
        /// <summary>
        /// 采购计划单号
        /// </summary>
        private string _MaterialBuyBillNo;
        public string MaterialBuyBillNo
        {
            get { return _MaterialBuyBillNo; }
            set { _MaterialBuyBillNo = value; }
        }
        /// <summary>
        /// 采购计划制定人
        /// </summary>
        private string _MaterBuyBillUserName;
        public string MaterBuyBillUserName
        {
            get { return _MaterBuyBillUserName; }
            set { _MaterBuyBillUserName = value; }
        }
        /// <summary>
        /// 申领人
        /// </summary>
        private string _MaterialApplyerName;
        public string MaterialApplyerName
        {
            get { return _MaterialApplyerName; }
            set { _MaterialApplyerName = value; }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        private string _StoreHouseName;
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }
        /// <summary>
        /// 任务接收人
        /// </summary>
        private string _MaterialReceiveUserName;
        public string MaterialReceiveUserName
        {
            get { return _MaterialReceiveUserName; }
            set { _MaterialReceiveUserName = value; }
        }
        /// <summary>
        /// 计划提出部门
        /// </summary>
        private string _MaterialApplyDepartmentName;
        public string MaterialApplyDepartmentName
        {
            get { return _MaterialApplyDepartmentName; }
            set { _MaterialApplyDepartmentName = value; }
        }
        /// <summary>
        /// 任务接收联系方式
        /// </summary>
        private string _MaterialReceiveUserPhone;
        public string MaterialReceiveUserPhone
        {
            get { return _MaterialReceiveUserPhone; }
            set { _MaterialReceiveUserPhone = value; }
        }
        /// <summary>
        /// 任务接收地址
        /// </summary>
        private string _MaterialReceiveAddress;
        public string MaterialReceiveAddress
        {
            get { return _MaterialReceiveAddress; }
            set { _MaterialReceiveAddress = value; }
        }
        /// <summary>
        /// 明细列表
        /// </summary>
        private List<BuyBillChangeDetailEntity> _DetailList;
        /// <summary>
        /// Starts as null, not as an empty list, because the field has no initializer. Code that
        /// loops over the lines has to create the list or test for null first.
        /// </summary>
        public List<BuyBillChangeDetailEntity> DetailList
        {
            get { return _DetailList; }
            set { _DetailList = value; }
        }
    }

    /// <summary>
    /// 采购变更明细
    /// </summary>
    public class BuyBillChangeDetailEntity : NSEntityBase
    {
        /// <summary>
        /// 主键
        /// </summary>
        private long _MaterialBuyBillDetailID;
        public long MaterialBuyBillDetailID
        {
            get { return _MaterialBuyBillDetailID; }
            set { _MaterialBuyBillDetailID = value; }
        }
        /// <summary>
        /// 物料主键
        /// </summary>
        private long _MaterialID;
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        private string _MaterialCode;
        public string MaterialCode
        {
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        private string _MaterialName;
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }
        /// <summary>
        /// MaterialCategory
        /// </summary>
        private int _MaterialCategory;
        /// <summary>
        /// Int code with a separate display string in MaterialCategoryName. As with TaxRate and
        /// TaxRateName, nothing in the class maps one to the other.
        /// </summary>
        public int MaterialCategory
        {
            get { return _MaterialCategory; }
            set { _MaterialCategory = value; }
        }
        /// <summary>
        /// MaterialCategoryName
        /// </summary>
        private string _MaterialCategoryName;
        public string MaterialCategoryName
        {
            get { return _MaterialCategoryName; }
            set { _MaterialCategoryName = value; }
        }
        /// <summary>
        /// 品牌
        /// </summary>
        private string _Brand;
        public string Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        private string _Spec;
        public string Spec
        {
            get { return _Spec; }
            set { _Spec = value; }
        }
        /// <summary>
        /// 采购计量单位
        /// </summary>
        private string _UnitName;
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }
        /// <summary>
        /// 参考价
        /// </summary>
        private decimal _RefPrice;
        public decimal RefPrice
        {
            get { return _RefPrice; }
            set { _RefPrice = value; }
        }
        /// <summary>
        /// 采购计划单价格含税情况
        /// </summary>
        private int _TaxRate;
        /// <summary>
        /// TaxRate and TaxRateName hold the changed line's value. MaterialBuyBillTaxRate and
        /// MaterialBuyBillTaxRateName hold the plan bill's value, so each line carries both and
        /// they can differ.
        /// </summary>
        public int TaxRate
        {
            get { return _TaxRate; }
            set { _TaxRate = value; }
        }
        /// <summary>
        /// 采购计划单价格含税情况名称
        /// </summary>
        private string _TaxRateName;
        public string TaxRateName
        {
            get { return _TaxRateName; }
            set { _TaxRateName = value; }
        }
        /// <summary>
        /// 采购申请单价格含税情况
        /// </summary>
        private int _MaterialBuyBillTaxRate;
        public int MaterialBuyBillTaxRate
        {
            get { return _MaterialBuyBillTaxRate; }
            set { _MaterialBuyBillTaxRate = value; }
        }
        /// <summary>
        /// 采购申请单价格含税情况名称
        /// </summary>
        private string _MaterialBuyBillTaxRateName;
        public string MaterialBuyBillTaxRateName
        {
            get { return _MaterialBuyBillTaxRateName; }
            set { _MaterialBuyBillTaxRateName = value; }
        }
        /// <summary>
        /// Stored as an int with no range check. No member of this class reads it.
        /// </summary>
        private int _DetailType;
        public int DetailType
        {
            get { return _DetailType; }
            set { _DetailType = value; }
        }
        /// <summary>
        /// 采购变更单价
        /// </summary>
        private decimal _BuyPrice;
        /// <summary>
        /// Price after the change. The plan bill's price stays in MaterialBuyBillBuyPrice, and
        /// nothing forces the two to match or to differ.
        /// </summary>
        public decimal BuyPrice
        {
            get { return _BuyPrice; }
            set { _BuyPrice = value; }
        }
        /// <summary>
        /// 采购申请单采购单价
        /// </summary>
        private decimal _MaterialBuyBillBuyPrice;
        public decimal MaterialBuyBillBuyPrice
        {
            get { return _MaterialBuyBillBuyPrice; }
            set { _MaterialBuyBillBuyPrice = value; }
        }
        /// <summary>
        /// 采购变更数量
        /// </summary>
        private decimal _BuyMount;
        /// <summary>
        /// Quantity after the change, paired with MaterialBuyBillBuyMount for the plan bill's
        /// quantity. There is no check that it stays within that quantity or within ApplyBuyMount.
        /// </summary>
        public decimal BuyMount
        {
            get { return _BuyMount; }
            set { _BuyMount = value; }
        }
        /// <summary>
        /// 采购申请单采购数量
        /// </summary>
        private decimal _MaterialBuyBillBuyMount;
        public decimal MaterialBuyBillBuyMount
        {
            get { return _MaterialBuyBillBuyMount; }
            set { _MaterialBuyBillBuyMount = value; }
        }
        /// <summary>
        /// 采购变更金额
        /// </summary>
        private decimal _BuyTotalMoney;
        /// <summary>
        /// Stored, not computed. With BuyPrice 2.50 and BuyMount 4 this still holds whatever the
        /// caller set, so the caller has to write 10.00 itself to keep the line consistent.
        /// </summary>
        public decimal BuyTotalMoney
        {
            get { return _BuyTotalMoney; }
            set { _BuyTotalMoney = value; }
        }
        /// <summary>
        /// 已申请采购总数量
        /// </summary>
        private decimal _ApplyBuyMount;
        public decimal ApplyBuyMount
        {
            get { return _ApplyBuyMount; }
            set { _ApplyBuyMount = value; }
        }
        /// <summary>
        /// 在入库单中的主键，用于校验超量入库
        /// </summary>
        private decimal _CountInArrivalBill;
        /// <summary>
        /// Held as a decimal next to TotalInAmount. Neither value takes part in any check inside
        /// this class; both are only stored.
        /// </summary>
        public decimal CountInArrivalBill
        {
            get { return _CountInArrivalBill; }
            set { _CountInArrivalBill = value; }
        }
        /// <summary>
        /// 入库合计行
        /// </summary>
        private decimal _TotalInAmount;
        public decimal TotalInAmount
        {
            get { return _TotalInAmount; }
            set { _TotalInAmount = value; }
        }
        /// <summary>
        /// 供应商主键
        /// </summary>
        private long _PurveyID;
        /// <summary>
        /// Supplier after the change. MaterialBuyBillPurveyID and MaterialBuyBillPurveyName hold
        /// the plan bill's supplier, and nothing here requires PurveyChangeExplain to be filled
        /// when the two ids differ.
        /// </summary>
        public long PurveyID
        {
            get { return _PurveyID; }
            set { _PurveyID = value; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        private string _PurveyName;
        public string PurveyName
        {
            get { return _PurveyName; }
            set { _PurveyName = value; }
        }
        /// <summary>
        /// 供应商电话
        /// </summary>
        private string _PurveyPhone;
        public string PurveyPhone
        {
            get { return _PurveyPhone; }
            set { _PurveyPhone = value; }
        }
        /// <summary>
        /// 采购申请单主键
        /// </summary>
        private long _MaterialBuyBillPurveyID;
        public long MaterialBuyBillPurveyID
        {
            get { return _MaterialBuyBillPurveyID; }
            set { _MaterialBuyBillPurveyID = value; }
        }
        /// <summary>
        /// 采购申请单供应商
        /// </summary>
        private string _MaterialBuyBillPurveyName;
        public string MaterialBuyBillPurveyName
        {
            get { return _MaterialBuyBillPurveyName; }
            set { _MaterialBuyBillPurveyName = value; }
        }
        /// <summary>
        /// 关联的采购申请单号
        /// </summary>
        private string _BuyBillNo;
        public string BuyBillNo
        {
            get { return _BuyBillNo; }
            set { _BuyBillNo = value; }
        }
        /// <summary>
        /// 供应商变更原因
        /// </summary>
        private string _PurveyChangeExplain;
        /// <summary>
        /// Free text with no link to the supplier fields. It stays null unless the caller sets it.
        /// </summary>
        public string PurveyChangeExplain
        {
            get { return _PurveyChangeExplain; }
            set { _PurveyChangeExplain = value; }
        }
        /// <summary>
        /// 价格变更原因
        /// </summary>
        private string _PriceChangeExplain;
        /// <summary>
        /// Likewise optional. It is not required when BuyPrice and MaterialBuyBillBuyPrice differ.
        /// </summary>
        public string PriceChangeExplain
        {
            get { return _PriceChangeExplain; }
            set { _PriceChangeExplain = value; }
        }
        /// <summary>
        /// 物料送达时间
        /// </summary>
        private DateTime _MaterialDeliveryDate;
        /// <summary>
        /// The public type is string while the backing field is DateTime. Callers exchange text,
        /// and the property parses it on set and formats it on get.
        /// </summary>
        public string MaterialDeliveryDate
        {
            get
            {
                // Any value not later than the fixed cutoff reads back as an empty string. That
                // includes the DateTime.MinValue of a fresh object and a value set from empty
                // text. The cutoff text is parsed again on every get, using the current culture.
                if (_MaterialDeliveryDate > Convert.ToDateTime("1990-12-31"))
                {
                    // Drops the time of day. A value set with hours and minutes comes back as
                    // year-month-day only, so a set-then-get round trip loses the time.
                    return _MaterialDeliveryDate.ToString("yyyy-MM-dd");
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Null and empty both map to DateTime.MinValue, which the getter then turns back
                // into an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    _MaterialDeliveryDate = DateTime.MinValue;
                }
                else
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it cannot read. A bad value therefore fails on set
                    // and is never stored.
                    _MaterialDeliveryDate = Convert.ToDateTime(value);
                }
            }
        }
        /// <summary>
        /// 用途
        /// </summary>
        private string _Usage;
        public string Usage
        {
            get { return _Usage; }
            set { _Usage = value; }
        }
        /// <summary>
        /// 附件主键
        /// </summary>
        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
