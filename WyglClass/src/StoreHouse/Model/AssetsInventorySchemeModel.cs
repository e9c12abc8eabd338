/*
 * Holds one counted asset row of an inventory check as a plain mutable object, linked by the long
 * InventoryPlanDetailID to a plan-department row. Almost every value is kept as a string,
 * including money, dates, class, type and the status codes. A row therefore carries whatever text
 * the code filling it wrote, and any sum, date comparison or numeric test needs parsing first.
 * Each property reads and writes its own private field with no checks.
 */
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 设备盘点表
    /// </summary>
    public class AssetsInventorySchemeModel
    {
        #region Model
        /// <summary>
        /// 盘点表ID
        /// </summary>		
        private long _id;
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 盘点计划_部门跳转表ID
        /// </summary>		
        private long _inventoryplandetailid;
        public long InventoryPlanDetailID
        {
            set { _inventoryplandetailid = value; }
            get { return _inventoryplandetailid; }
        }
        /// <summary>
        /// 设备编号
        /// </summary>		
        private int _assetsid;
        /// <summary>
        /// An int, so ids above 2147483647 do not fit. Filling it from a long needs an explicit
        /// cast.
        /// </summary>
        public int AssetsID
        {
            set { _assetsid = value; }
            get { return _assetsid; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>		
        private string _createdate;
        /// <summary>
        /// Dates are text, so sorting or comparing them is a string comparison. That matches time
        /// order only when every value uses one fixed-width, year-first layout.
        /// </summary>
        public string CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 品牌
        /// </summary>		
        private string _brand;
        public string Brand
        {
            set { _brand = value; }
            get { return _brand; }
        }
        /// <summary>
        /// 规格型号
        /// </summary>		
        private string _spetype;
        public string SpeType
        {
            set { _spetype = value; }
            get { return _spetype; }
        }
        /// <summary>
        /// 设备分类
        /// </summary>		
        private string _assetsclass;
        public string AssetsClass
        {
            set { _assetsclass = value; }
            get { return _assetsclass; }
        }
        /// <summary>
        /// 设备类型
        /// </summary>		
        private string _assetstype;
        public string AssetsType
        {
            set { _assetstype = value; }
            get { return _assetstype; }
        }
        /// <summary>
        /// 原值
        /// </summary>		
        private string _originalworth;
        /// <summary>
        /// Numbers are stored as text, so summing needs decimal.Parse or TryParse. A value written
        /// with one culture's decimal separator may fail or be misread when parsed under another
        /// culture.
        /// </summary>
        public string OriginalWorth
        {
            set { _originalworth = value; }
            get { return _originalworth; }
        }
        /// <summary>
        /// 含税单价
        /// </summary>		
        private string _buyprice;
        public string BuyPrice
        {
            set { _buyprice = value; }
            get { return _buyprice; }
        }
        /// <summary>
        /// 入账日期
        /// </summary>		
        private string _accountdate;
        public string AccountDate
        {
            set { _accountdate = value; }
            get { return _accountdate; }
        }
        /// <summary>
        /// 净值
        /// </summary>		
        private string _netvalue;
        public string NetValue
        {
            set { _netvalue = value; }
            get { return _netvalue; }
        }
        /// <summary>
        /// 折旧年限
        /// </summary>		
        private string _depreciationtime;
        public string DepreciationTime
        {
            set { _depreciationtime = value; }
            get { return _depreciationtime; }
        }
        /// <summary>
        /// SAP资产编码
        /// </summary>		
        private string _sapassetscode;
        public string SAPAssetsCode
        {
            set { _sapassetscode = value; }
            get { return _sapassetscode; }
        }
        /// <summary>
        /// 闲置地点
        /// </summary>		
        private string _location;
        public string Location
        {
            set { _location = value; }
            get { return _location; }
        }
        /// <summary>
        /// 存储现状 0正常 1异常 -1待查
        /// </summary>		
        private string _assetsstatus;
        /// <summary>
        /// The status codes in the summary are held as text, so tests must compare with string
        /// literals such as "-1", not the int -1. A row that was never set reads null rather than
        /// any of the codes.
        /// </summary>
        public string AssetsStatus
        {
            set { _assetsstatus = value; }
            get { return _assetsstatus; }
        }
        /// <summary>
        /// 录入人
        /// </summary>		
        private string _entryusername;
        /// <summary>
        /// The property EnterUserID is backed by _entryusername and is a string, so it keeps
        /// whatever text is assigned rather than a numeric key.
        /// </summary>
        public string EnterUserID
        {
            set { _entryusername = value; }
            get { return _entryusername; }
        }
        /// <summary>
        /// 最后修改日期
        /// </summary>		
        private string _updatedate;
        public string UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }

        /// <summary>
        /// 盘点结果：1-盘盈 2-盘亏
        /// </summary>		
        private string _inventoryresult;
        /// <summary>
        /// Uses the same string-coded scheme as AssetsStatus. A row with no result holds null here,
        /// which matches neither listed code.
        /// </summary>
        public string InventoryResult
        {
            set { _inventoryresult = value; }
            get { return _inventoryresult; }
        }

        /// <summary>
        /// 差异原因：0-无差异 1-账外资产 2-账实不符 3-账卡不符 4-已清理 5-其他
        /// </summary>		
        private string _differencereason;
        /// <summary>
        /// The codes are text, and "0" is a listed value distinct from null. A check for no
        /// difference should test both if rows can be saved without this field.
        /// </summary>
        public string DifferenceReason
        {
            set { _differencereason = value; }
            get { return _differencereason; }
        }
        #endregion Model

    }
}
