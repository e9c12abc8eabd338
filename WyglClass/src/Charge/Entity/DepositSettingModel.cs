/*
 * Holds a flat record of one house's pre-deposit balance of one type. The record also names the
 * precinct and the operator and operation time. Unlike the point classes it has no header or
 * envelope, and nothing in it computes, checks or updates the balance.
 */
namespace WyglClass.Charge.Entity
{
    public class DepositSettingModel
    {
        /// <summary>
        /// HouseID, PrecinctID and UserID are long values, so when unset they read as 0, not null,
        /// and 0 cannot be told apart from a real ID of 0.
        /// </summary>
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        private long _PrecinctID;
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// 预存款类型
        /// </summary>
        private string _DepositType;
        /// <summary>
        /// DepositType is a string code and DepositTypeName its display text. The two are stored
        /// separately, so nothing keeps them consistent.
        /// </summary>
        public string DepositType
        {
            get { return _DepositType; }
            set { _DepositType = value; }
        }
        /// <summary>
        /// 预存款类型名称
        /// </summary>
        private string _DepositTypeName;
        public string DepositTypeName
        {
            get { return _DepositTypeName; }
            set { _DepositTypeName = value; }
        }
        /// <summary>
        /// 预存款余额
        /// </summary>
        private decimal _DepositBalance;
        /// <summary>
        /// DepositBalance is a decimal with no sign check, so a negative balance is held as given.
        /// </summary>
        public decimal DepositBalance
        {
            get { return _DepositBalance; }
            set { _DepositBalance = value; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        private string _OperationDate;
        /// <summary>
        /// OperationDate is a string, so its format is whatever the producer wrote, and no date
        /// parsing happens here.
        /// </summary>
        public string OperationDate
        {
            get { return _OperationDate; }
            set { _OperationDate = value; }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
    }
}
