
/*
 * Defines two plain data holders for material stock by batch. MaterialBatchE records an amount of
 * one material in a storehouse against a receipt bill, and MaterialBatchEQ carries batch
 * quantities and prices. All quantities and prices are decimal, so fractional amounts keep exact
 * base-10 values, and every field defaults to 0 or null until set. Neither class computes
 * anything: related values sit side by side, and whoever fills them keeps them consistent.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// MaterialBatchE:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class MaterialBatchE
    {
        private long _storeHouseID;
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }
        private string _materialCode;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialCode; }
            set { _materialCode = value; }
        }
        /// <summary>
        /// A string ID, unlike the long StoreHouseID and StoreHouseBillID, so matching on material
        /// compares text rather than numbers.
        /// </summary>
        private string _materialID;
        /// <summary>
        /// 物料ID
        /// </summary>
        public string MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        private decimal _amount;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        private long _storeHouseBillID;
        /// <summary>
        /// 入库单ID
        /// </summary>
        public long StoreHouseBillID
        {
            get { return _storeHouseBillID; }
            set { _storeHouseBillID = value; }
        }
    }
    /// <summary>
    /// 物料批次查询条件实体
    /// </summary>
    public class MaterialBatchEQ
    {
        private string _batchNo;
        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNO
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }
        private decimal _availableAmount;
        /// <summary>
        /// 发放数量
        /// </summary>
        public decimal AvailableAmount
        {
            get { return _availableAmount; }
            set { _availableAmount = value; }
        }
        private decimal _availableBalance;
        /// <summary>
        /// 可用余额
        /// </summary>
        public decimal AvailableBalance
        {
            get { return _availableBalance; }
            set { _availableBalance = value; }
        }
        private decimal _yamount;
        /// <summary>
        /// 在途量
        /// </summary>
        public decimal YAmount
        {
            get { return _yamount; }
            set { _yamount = value; }
        }
        private decimal _price;
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        private decimal _noTaxPrice;
        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal NoTaxPrice
        {
            get { return _noTaxPrice; }
            set { _noTaxPrice = value; }
        }
        /// <summary>
        /// Not derived from AvailableAmount and NoTaxPrice: after setting AvailableAmount to 10 and
        /// NoTaxPrice to 2.5, this still reads 0 until 25 is assigned explicitly.
        /// </summary>
        private decimal _availableNoTaxAmount;
        /// <summary>
        /// 可用不含税金额
        /// </summary>
        public decimal AvailableNoTaxAmount
        {
            get { return _availableNoTaxAmount; }
            set { _availableNoTaxAmount = value; }
        }
        /// <summary>
        /// The name is spelled as it stands; the value is 0 when no receipt detail row was
        /// assigned.
        /// </summary>
        private long _fromDetialID;
        /// <summary>
        /// 关联入库订单明细
        /// </summary>
        public long FromDetialID
        {
            get { return _fromDetialID; }
            set { _fromDetialID = value; }
        }
    }

}
