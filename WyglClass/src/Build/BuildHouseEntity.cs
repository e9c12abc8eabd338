/*
 * Holds one Wygl_Build_Build house row as plain get/set properties with no validation;
 * BuildHouse.ConvertEntity fills it and BuildHouse.Insert and Update read from it. The full
 * constructor sets every field except the one behind Amount, which stays 0 unless set through its
 * property.
 */
namespace WyglClass.Build
{
    /// <summary>
    /// 房屋实体类 Wygl_Build_Build
    /// </summary>
    public class BuildHouseEntity
    {
        #region 字段
        private long _ID;
        private long _ClassID;
        private long _HouseID;
        private string _BuildID;
        private string _BuildName;
        private string _Location;
        private long _IncumbentID;
        private string _IncumbentUserName;
        private string _HouseArea;
        private long _FileID;
        private string _Remark;
        /// <summary>
        /// Backing field for Amount; the parameterised constructor does not set it.
        /// </summary>
        private int bh;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BuildHouseEntity()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BuildHouseEntity(long iD, long classID, long houseID, string buildID, string buildName, string location, long incumbentID, string incumbentUserName, string houseArea, long fileID, string remark)
        {
            this._ID = iD;
            this._ClassID = classID;
            this._HouseID = houseID;
            this._BuildID = buildID;
            this._BuildName = buildName;
            this._Location = location;
            this._IncumbentID = incumbentID;
            this._IncumbentUserName = incumbentUserName;
            this._HouseArea = houseArea;
            this._FileID = fileID;
            this._Remark = remark;
        }
        #endregion

        #region 属性 ( Property )
        /// <summary>
        /// BuildHouse.Insert ignores ID and hands the new identity back through its out parameter
        /// instead.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string BuildID
        {
            get { return _BuildID; }
            set { _BuildID = value; }
        }

        public string BuildName
        {
            get { return _BuildName; }
            set { _BuildName = value; }
        }

        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        public long IncumbentID
        {
            get { return _IncumbentID; }
            set { _IncumbentID = value; }
        }

        /// <summary>
        /// Filled from the System_Users join in BuildHouse.Get; Insert and Update never write it
        /// back.
        /// </summary>
        public string IncumbentUserName
        {
            get { return _IncumbentUserName; }
            set { _IncumbentUserName = value; }
        }

        public string HouseArea
        {
            get { return _HouseArea; }
            set { _HouseArea = value; }
        }

        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public int Amount { get => bh; set => bh = value; }
        #endregion
    }

}
