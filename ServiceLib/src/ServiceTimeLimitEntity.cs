/*
 * Carries one time-limit standard between ServiceTimeLimit and its callers. It holds the stored
 * columns of SR_Service_TimeLimit plus the creator, updater and service type names that are filled
 * from joined tables on reads. Every property is a plain get/set over a backing field except
 * ServiceLevelName, which is computed from ServiceLevelID.
 */
using System;

namespace ServiceLib
{
    public class ServiceTimeLimitEntity
    {
        private string _ServiceTypeName;

        public string ServiceTypeName
        {
            get { return _ServiceTypeName; }
            set { _ServiceTypeName = value; }
        }

        /// <summary>
        /// Computed on each read, with no backing field. Levels 1, 2 and 3 map to 一般, 紧急 and 重要.
        /// Any other value gives an empty string, including the -1 used for a NULL level and the 0
        /// left when the column was NULL.
        /// </summary>
        public string ServiceLevelName
        {
            get
            {
                string value = "";
                switch (ServiceLevelID)
                {
                    case 1:
                        value = "一般";
                        break;
                    case 2:
                        value = "紧急";
                        break;
                    case 3:
                        value = "重要";
                        break;
                    default:
                        break;
                }

                return value;
            }
        }


        /// <summary>
        /// Leaves every field at its default, which ConvertEntity relies on for NULL columns.
        /// </summary>
        public ServiceTimeLimitEntity()
        {
        }

        /// <summary>
        /// Sets every stored field and both user names. ServiceTypeName is not a parameter, so it
        /// stays null until it is set.
        /// </summary>
        public ServiceTimeLimitEntity(long iD, long precinctID, string serviceTypeID, long serviceLevelID, int completeTimeLimit, int backTimeLimit, int feedBackTimeLimit, int followTimeLimit, DateTime createDateTime, long createUserID, string createUserName, DateTime updateDateTime, long updateUserID, string updateUserName, string remark)
        {
            _ID = iD;
            _PrecinctID = precinctID;
            _ServiceTypeID = serviceTypeID;
            _ServiceLevelID = serviceLevelID;
            _CompleteTimeLimit = completeTimeLimit;
            _BackTimeLimit = backTimeLimit;
            _FeedBackTimeLimit = feedBackTimeLimit;
            _FollowTimeLimit = followTimeLimit;
            _CreateDateTime = createDateTime;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _UpdateDateTime = updateDateTime;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _Remark = remark;
        }
        private long _ID;
        //主键
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _PrecinctID;
        //小区编号
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }

        }
        /// <summary>
        /// Kept as a string even though the table column is written as BigInt. The entity Insert
        /// converts it with CNullToInt64 before use.
        /// </summary>
        private string _ServiceTypeID;
        //服务类型编号
        public string ServiceTypeID
        {
            get { return _ServiceTypeID; }
            set { _ServiceTypeID = value; }

        }
        /// <summary>
        /// -1 means no level: ServiceTimeLimit writes it as NULL and looks it up with 'is null'. A
        /// NULL read back from the table arrives as 0.
        /// </summary>
        private long _ServiceLevelID;
        //服务级别编号
        public long ServiceLevelID
        {
            get { return _ServiceLevelID; }
            set { _ServiceLevelID = value; }

        }
        private int _CompleteTimeLimit;
        //结案时限
        public int CompleteTimeLimit
        {
            get { return _CompleteTimeLimit; }
            set { _CompleteTimeLimit = value; }

        }
        private int _BackTimeLimit;
        //回访时限
        public int BackTimeLimit
        {
            get { return _BackTimeLimit; }
            set { _BackTimeLimit = value; }

        }
        private int _FeedBackTimeLimit;
        //回馈短信发送时限
        public int FeedBackTimeLimit
        {
            get { return _FeedBackTimeLimit; }
            set { _FeedBackTimeLimit = value; }

        }
        private int _FollowTimeLimit;
        //追踪时间隔
        public int FollowTimeLimit
        {
            get { return _FollowTimeLimit; }
            set { _FollowTimeLimit = value; }

        }
        private DateTime _CreateDateTime;
        //创建日期
        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }

        }
        private long _CreateUserID;
        //创建人
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        private string _CreateUserName;
        //创建人
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// When Insert finds a row for the same type and level, it copies CreateDateTime and
        /// CreateUserID into this field and UpdateUserID before updating.
        /// </summary>
        private DateTime _UpdateDateTime;
        //修改日期
        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }

        }
        private long _UpdateUserID;
        //修改人
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }

        }
        private string _UpdateUserName;
        //修改人
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        private string _Remark;
        //备注
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }

        }
    }
}
