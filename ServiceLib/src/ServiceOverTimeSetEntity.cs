/*
 * Holds one overdue-time setting as plain get/set properties. These cover the style, service type
 * and service level it applies to, a day, hour and minute count for each of the acceptance,
 * dispatch, handling and review stages, audit IDs and times, and two display names.
 * ServiceOverTimeSet fills it from query rows and reads it to build SQL parameters. The class does
 * no validation, so a minute count of 90 stays 90 and is not carried into hours.
 */
using System.Data.SqlClient;

namespace ServiceLib
{
    #region 服务模块 — 服务业务定义 — 服务工作业务-超期时间设置实体类
    public class ServiceOverTimeSetEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 物业类型ID
        /// </summary>
        private string _styleid;
        public string StyleID
        {
            get { return _styleid; }
            set { _styleid = value; }
        }

        /// <summary>
        /// 服务类型ID
        /// </summary>
        private long _servicetypeid;
        /// <summary>
        /// Edit, GetList's filter and ConvertEntity use this single value as a BigInt; Insert
        /// ignores it and reads ServiceTypeIDs instead.
        /// </summary>
        public long ServiceTypeID
        {
            get { return _servicetypeid; }
            set { _servicetypeid = value; }
        }

        /// <summary>
        /// 服务类型ID列表（#分隔） 
        /// </summary>
        private string _servicetypeids;
        /// <summary>
        /// Only Insert reads this, sending the whole string as one varchar parameter. ConvertEntity
        /// never sets it, so an entity loaded by GetByID has it null.
        /// </summary>
        public string ServiceTypeIDs
        {
            get { return _servicetypeids; }
            set { _servicetypeids = value; }
        }

        /// <summary>
        /// 服务级别ID
        /// </summary>
        private long _servicelevelid;
        public long ServiceLevelID
        {
            get { return _servicelevelid; }
            set { _servicelevelid = value; }
        }

        /// <summary>
        /// 受理天数
        /// </summary>
        private int _acceptanceday;
        /// <summary>
        /// The twelve stage-limit properties from here to ReviewMin map one-to-one onto same-named
        /// SQL parameters and columns. Their names must match the column names ConvertEntity reads,
        /// or loading a row fails.
        /// </summary>
        public int AcceptanceDay
        {
            get { return _acceptanceday; }
            set { _acceptanceday = value; }
        }

        /// <summary>
        /// 受理小时
        /// </summary>
        private int _acceptancehour;
        public int AcceptanceHour
        {
            get { return _acceptancehour; }
            set { _acceptancehour = value; }
        }

        /// <summary>
        /// 受理分钟
        /// </summary>
        private int _acceptancemin;
        public int AcceptanceMin
        {
            get { return _acceptancemin; }
            set { _acceptancemin = value; }
        }

        /// <summary>
        /// 派工天数
        /// </summary>
        private int _dispatchday;
        public int DispatchDay
        {
            get { return _dispatchday; }
            set { _dispatchday = value; }
        }

        /// <summary>
        /// 派工小时
        /// </summary>
        private int _dispatchhour;
        public int DispatchHour
        {
            get { return _dispatchhour; }
            set { _dispatchhour = value; }
        }

        /// <summary>
        /// 派工分钟
        /// </summary>
        private int _dispatchmin;
        public int DispatchMin
        {
            get { return _dispatchmin; }
            set { _dispatchmin = value; }
        }

        /// <summary>
        /// 处理天数
        /// </summary>
        private int _handleday;
        public int HandleDay
        {
            get { return _handleday; }
            set { _handleday = value; }
        }

        /// <summary>
        /// 处理小时
        /// </summary>
        private int _handlehour;
        public int HandleHour
        {
            get { return _handlehour; }
            set { _handlehour = value; }
        }

        /// <summary>
        /// 处理分钟
        /// </summary>
        private int _handlemin;
        public int HandleMin
        {
            get { return _handlemin; }
            set { _handlemin = value; }
        }

        /// <summary>
        /// 回访天数
        /// </summary>
        private int _reviewday;
        public int ReviewDay
        {
            get { return _reviewday; }
            set { _reviewday = value; }
        }

        /// <summary>
        ///  回访小时
        /// </summary>
        private int _reviewhour;
        public int ReviewHour
        {
            get { return _reviewhour; }
            set { _reviewhour = value; }
        }

        /// <summary>
        ///  回访分钟
        /// </summary>
        private int _reviewmin;
        public int ReviewMin
        {
            get { return _reviewmin; }
            set { _reviewmin = value; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        private long _createuserid;
        /// <summary>
        /// Only Insert sends this; Edit leaves the stored creator unchanged.
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string _createtime;
        /// <summary>
        /// Held as a string rather than a DateTime, and ServiceOverTimeSet neither reads nor writes
        /// it.
        /// </summary>
        public string CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        private long _updateuserid;
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        private string _updatedatetime;
        /// <summary>
        /// Edit does not read this property; it binds the current server time instead.
        /// </summary>
        public string UpdateDateTime
        {
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }

        /// <summary>
        /// 关联物业类型名称
        /// </summary>
        private string _ancestorname;
        /// <summary>
        /// Filled only from the AncestorName column that GetByID joins in from SR_ServiceType;
        /// Insert and Edit do not send it.
        /// </summary>
        public string AncestorName
        {
            get { return _ancestorname; }
            set { _ancestorname = value; }
        }

        /// <summary>
        /// 服务类型名称
        /// </summary>
        private string _servicetypename;
        public string ServiceTypeName
        {
            get { return _servicetypename; }
            set { _servicetypename = value; }
        }

        /// <summary>
        /// Leaves every field at its default, 0 for numbers and null for strings, which is also
        /// what GetByID returns when no row matches.
        /// </summary>
        public ServiceOverTimeSetEntity()
        {
        }
    }
    #endregion
}
