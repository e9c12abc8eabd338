
/*
 * Holds one asset line in an inventory count. InventoryPlanDetailID, a long like
 * InventoryPlanDetail.ID, ties it to a department's plan row. The other fields carry the asset's
 * description, value and location, alongside the counted result and any reason for a difference.
 * Every property is a plain get/set pair, and apart from the ID fields all values, money and dates
 * included, are strings. Arithmetic or sorting on them needs parsing first, and null or
 * non-numeric text makes decimal.Parse throw.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Scheme:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class Scheme
    {
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 盘点计划明细ID
        /// </summary>
        private long _inventoryplandetailid;
        public long InventoryPlanDetailID
        {
            get { return _inventoryplandetailid; }
            set { _inventoryplandetailid = value; }
        }
        /// <summary>
        /// 资产ID
        /// </summary>
        private int _assetsid;
        /// <summary>
        /// An int, narrower than the long IDs on this class, so an asset ID copied from a long
        /// source needs a cast and must stay within int range.
        /// </summary>
        public int AssetsID
        {
            get { return _assetsid; }
            set { _assetsid = value; }
        }
        /// <summary>
        /// 资产录入日期
        /// </summary>
        private string _createdate;
        public string CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        /// <summary>
        /// 品牌
        /// </summary>
        private string _brand;
        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        /// <summary>
        /// 型号
        /// </summary>
        private string _spetype;
        public string SpeType
        {
            get { return _spetype; }
            set { _spetype = value; }
        }
        /// <summary>
        /// 资产一级分类
        /// </summary>
        private string _assetsclass;
        public string AssetsClass
        {
            get { return _assetsclass; }
            set { _assetsclass = value; }
        }
        /// <summary>
        /// 资产类别(折旧期限判断)
        /// </summary>
        private string _assetstype;
        public string AssetsType
        {
            get { return _assetstype; }
            set { _assetstype = value; }
        }
        /// <summary>
        /// 资产原值
        /// </summary>
        private string _originalworth;
        /// <summary>
        /// Money as text: an ordinal string comparison puts "1000" before "900", so values must be
        /// converted to decimal before ordering or summing.
        /// </summary>
        public string OriginalWorth
        {
            get { return _originalworth; }
            set { _originalworth = value; }
        }
        /// <summary>
        /// 购置单价
        /// </summary>
        private string _buyprice;
        public string BuyPrice
        {
            get { return _buyprice; }
            set { _buyprice = value; }
        }
        /// <summary>
        /// 财务入账日期
        /// </summary>
        private string _accountdate;
        public string AccountDate
        {
            get { return _accountdate; }
            set { _accountdate = value; }
        }
        /// <summary>
        /// 净值
        /// </summary>
        private string _netvalue;
        /// <summary>
        /// Stored, not computed: nothing here derives it from OriginalWorth or DepreciationTime, so
        /// the caller updates it whenever either of those changes.
        /// </summary>
        public string NetValue
        {
            get { return _netvalue; }
            set { _netvalue = value; }
        }
        /// <summary>
        /// 折旧时限
        /// </summary>
        private string _depreciationtime;
        public string DepreciationTime
        {
            get { return _depreciationtime; }
            set { _depreciationtime = value; }
        }
        private string _sapassetscode;
        public string SAPAssetsCode
        {
            get { return _sapassetscode; }
            set { _sapassetscode = value; }
        }
        /// <summary>
        /// 地点
        /// </summary>
        private string _location;
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
        /// <summary>
        /// 资产状态
        /// </summary>
        private string _assetsstatus;
        public string AssetsStatus
        {
            get { return _assetsstatus; }
            set { _assetsstatus = value; }
        }
        /// <summary>
        /// 录入人
        /// </summary>
        private string _enteruserid;
        public string EnterUserID
        {
            get { return _enteruserid; }
            set { _enteruserid = value; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        private string _updatedate;
        public string UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        /// <summary>
        /// 盘点情况（盘点出来）
        /// </summary>
        private string _inventoryresult;
        /// <summary>
        /// Null until set, and nothing ties it to DifferenceReason below, so a difference reason
        /// can exist without a result, and a result without a reason.
        /// </summary>
        public string InventoryResult
        {
            get { return _inventoryresult; }
            set { _inventoryresult = value; }
        }
         /// <summary>
        /// 差异原因
        /// </summary>
        private string _differencereason;
        public string DifferenceReason
        {
            get { return _differencereason; }
            set { _differencereason = value; }
        }
    }
}
