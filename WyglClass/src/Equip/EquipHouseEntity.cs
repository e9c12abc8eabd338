/*
 * Plain data holder for one equipment item and where it is placed: the house, the exact location,
 * the responsible person, the area used, an attachment ID and a remark. The full constructor sets
 * every field except _Amount, which stays 0 until the Amount property is set.
 */
namespace WyglClass.Equip
{
    /// <summary>
    /// 设施设备管理实体对象
    /// </summary>
    public class EquipHouseEntity
    {
        /// <summary>
        /// 实体变量
        /// </summary>
        private long _ID;
        /// <summary>
        /// The long IDs default to 0 when an object is created with the empty constructor.
        /// </summary>
        private long _ClassID;
        private long _HouseID;
        private string _EquipID;
        private string _EquipName;
        private string _Location;
        /// <summary>
        /// Holds the responsible person's numeric ID, and _IncumbentUserName holds that person's
        /// name as text. The two are set independently, and nothing keeps them consistent.
        /// </summary>
        private long _IncumbentID;
        private string _IncumbentUserName;
        /// <summary>
        /// The occupied area is kept as a string, so any unit or format in the text is not checked
        /// here.
        /// </summary>
        private string _HouseArea;
        /// <summary>
        /// The attachment file ID is a long, where 0 is the default.
        /// </summary>
        private long _FileID;
        private string _Remark;
        /// <summary>
        /// _Amount is an int, unlike the long IDs. It has no constructor parameter and is set only
        /// through the Amount property.
        /// </summary>
        private int _Amount;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public EquipHouseEntity()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public EquipHouseEntity(long iD, long classID, long houseID, string equipID, string equipName, string location, long incumbentID, string incumbentUserName,
            string houseArea, long fileID, string remark)
        {
            // Each argument is copied straight into its field without validation, so null strings
            // stay null.
            this._ID = iD;
            this._ClassID = classID;
            this._HouseID = houseID;
            this._EquipID = equipID;
            this._EquipName = equipName;
            this._Location = location;
            this._IncumbentID = incumbentID;
            this._IncumbentUserName = incumbentUserName;
            this._HouseArea = houseArea;
            this._FileID = fileID;
            this._Remark = remark;
        }
        #endregion

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 所属分类
        /// </summary>
        public long ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }
        /// <summary>
        /// 放置位置
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        /// <summary>
        /// 设施编号
        /// </summary>
        public string EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }
        /// <summary>
        /// 设施名称
        /// </summary>
        public string EquipName
        {
            get { return _EquipName; }
            set { _EquipName = value; }
        }
        /// <summary>
        /// 详细摆放位置
        /// </summary>
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
        /// <summary>
        /// 责任人
        /// </summary>
        public long IncumbentID
        {
            get { return _IncumbentID; }
            set { _IncumbentID = value; }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        public string IncumbentUserName
        {
            get { return _IncumbentUserName; }
            set { _IncumbentUserName = value; }
        }
        /// <summary>
        /// 占用场地(㎡)
        /// </summary>
        public string HouseArea
        {
            get { return _HouseArea; }
            set { _HouseArea = value; }
        }
        /// <summary>
        /// 附件
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// Unlike the other properties, Amount is not set by the full constructor.
        /// </summary>
        public int Amount
        {
            get
            {
                return _Amount;
            }

            set
            {
                _Amount = value;
            }
        }
    }
}
