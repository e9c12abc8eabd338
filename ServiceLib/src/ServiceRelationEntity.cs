  /*
   * Holds one link between a user and a house, with the relation type, a parameter value, create
   * and update audit data, a history flag, and a begin and end date. Each field has a plain
   * get/set property, and the full constructor lets a whole row be filled in one call. Nothing
   * here checks values or ties one field to another.
   */
  using System;

namespace ServiceLib
{
    public class ServiceRelationEntity
    {
        /// <summary>
        /// The full constructor and the matching properties are the only code that sets these
        /// fields.
        /// </summary>
        private long _ID; //int
        private long _RelationUserID; //int
        private string _RelationUserName; //nvarchar(100)
        private string _HouseID; //nvarchar(100)
        private string _HouseName; //nvarchar(100)
        private string _Relation; //nvarchar(128)
        /// <summary>
        /// Stored as given, with no range enforced.
        /// </summary>
        private int _ParamValue; //int
        private long _CreateUserID; //int
        private string _CreateUserName; //nvarchar(128)
        /// <summary>
        /// With the parameterless constructor the DateTime fields start at DateTime.MinValue, never
        /// null, so callers must treat that value as unset.
        /// </summary>
        private DateTime _CreateDate; //datetime
        private long _UpdateUserID; //int
        private string _UpdateUserName;
        private DateTime _UpdateDate; //datetime
        /// <summary>
        /// IsHistory is an int rather than a bool, so any integer is accepted; the class does not
        /// limit it to 0 or 1.
        /// </summary>
        private int _IsHistory;  //int
        private DateTime _BeginDate; //datetime
        private DateTime _EndDate; //datetime

        /// <summary>
        /// Leaves all fields at their defaults so they can be filled through the properties.
        /// </summary>
        public ServiceRelationEntity()
        {

        }

        /// <summary>
        /// Arguments are copied by position into the sixteen fields. Several neighbours share a
        /// type: createUserID and updateUserID are both long, and four DateTime values sit close
        /// together. Swapping two such arguments still compiles, so callers must keep this exact
        /// order.
        /// </summary>
        public ServiceRelationEntity(long iD, long relationUserID, string relationUserName, string houseID, string houseName,
            string relation, int ParamValue,long createUserID, string createUserName,
            DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, int IsHistory, DateTime BeginDate, DateTime EndDate)
        {
            _ID = iD;
            _RelationUserID = relationUserID;
            _RelationUserName = relationUserName;
            _HouseID = houseID;
            _HouseName = houseName;
            _Relation = relation;
            _ParamValue = ParamValue;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
            _IsHistory = IsHistory;
            _BeginDate = BeginDate;
            _EndDate = EndDate;
        }

        /// <summary>
        /// 业务系统唯一表示
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 与房屋或客户ID绑定
        /// </summary>
        public long RelationUserID
        {
            get { return _RelationUserID; }
            set { _RelationUserID = value; }
        }

        /// <summary>
        /// 绑定人，如果用户取消，清空这个ID，则手工记录
        /// </summary>
        public string RelationUserName
        {
            get { return _RelationUserName; }
            set { _RelationUserName = value; }
        }

        /// <summary>
        /// 房屋系统ID
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 房屋名称或手工输入的名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 与用户的关系 业主、租户等等
        /// </summary>
        public string Relation
        {
            get { return _Relation; }
            set { _Relation = value; }
        }
        /// <summary>
        /// 参数值
        /// </summary>
        public int ParamValue
        {
            get { return _ParamValue; }
            set { _ParamValue = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 创建人名
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// 是否历史
        /// </summary>
        public int IsHistory
        {
            get { return _IsHistory; }
            set { _IsHistory = value; }
        }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime BeginDate
        {
            // Nothing checks that BeginDate comes before EndDate; the two are set independently.
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        /// <summary>
        /// 截止时间
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
    }
}
