/*
 * A plain data holder for one task row: each private field backs one public property with no
 * checks, so any value can be stored. Task.ConvertEntity fills it from a query row, and the
 * TaskEntity overloads of Task.Insert and Task.Update read it into SQL parameters. The user names,
 * StepName, OpDate, HouseName, DepartmentName and TaskStatusName are only filled from joined or
 * computed columns and are never written to the table by those methods.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// 任务实体类
    /// </summary>
    public class TaskEntity
    {
        /// <summary>
        /// Identity assigned by the database. It stays 0 until ConvertEntity reads it from a row,
        /// and Task.Update uses it to select the row to change.
        /// </summary>
        private long _ID;
        private string _TaskCode;
        private string _TaskName;
        private string _TaskContent;
        /// <summary>
        /// Task.Get labels 1 and 2 in TaskStatusName and treats every other value as not handled.
        /// Task.Delete refuses to remove any task whose stored status is above 0.
        /// </summary>
        private byte _TaskStatus;
        private byte _TaskKind;
        private long _FollowUserID;
        private string _FollowUserName;
        /// <summary>
        /// DateTime fields stay at DateTime.MinValue when ConvertEntity meets a NULL column, so
        /// after a read MinValue means no date was stored.
        /// </summary>
        private DateTime _StartDate;
        private DateTime _EndDate;
        private long _SendUserID;
        private string _SendUserName;
        private DateTime _SendDate;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        private string _StepName;
        private long _TaskLayer;
        /// <summary>
        /// Held as text, not a number, and passed to Insert as nvarchar of up to 500 characters.
        /// ConvertEntity leaves it null when the column is empty.
        /// </summary>
        private string _FileID;
        /// <summary>
        /// Comes from the joined step row, so for a task with several steps it reflects whichever
        /// row Task.GetEntity converted.
        /// </summary>
        private DateTime _OpDate;
        private long _HouseID;
        private string _HouseName;
        private long _DepartmentID;
        private string _DepartmentName;
        /// <summary>
        /// Computed by the query in Task.Get rather than stored in Quality_Task.
        /// </summary>
        private string _TaskStatusName;

        public TaskEntity() { }

        /// <summary>
        /// Sets every field except OpDate and TaskStatusName, which keep their defaults.
        /// ConvertEntity does not use this constructor; it uses the parameterless one and the
        /// property setters.
        /// </summary>
        public TaskEntity(long iD, string taskCode, string taskName, string taskContent, byte taskStatus,byte taskKind, long followUserID, string followUserName, DateTime startDate, DateTime endDate, long sendUserID, string sendUserName, DateTime sendDate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate,string StepName,long TaskLayer,string FileID,long houseID, string houseName, long departmentID, string departmentName)
        {
            this._ID = iD;
            this._TaskCode = taskCode;
            this._TaskName = taskName;
            this._TaskContent = taskContent;
            this._TaskStatus = taskStatus;
            this._TaskKind = taskKind;
            this._FollowUserID = followUserID;
            this._FollowUserName = followUserName;
            this._StartDate = startDate;
            this._EndDate = endDate;
            this._SendUserID = sendUserID;
            this._SendUserName = sendUserName;
            this._SendDate = sendDate;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._StepName = StepName;
            this._TaskLayer = TaskLayer;
            this._FileID = FileID;
            this._HouseID = houseID;
            this._HouseName = houseName;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
        }

        public long ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        public string TaskCode
        {
            get { return this._TaskCode; }
            set { this._TaskCode = value; }
        }
        public string TaskName
        {
            get { return this._TaskName; }
            set { this._TaskName = value; }
        }
        public string TaskContent
        {
            get { return this._TaskContent; }
            set { this._TaskContent = value; }
        }
        public byte TaskStatus
        {
            get { return this._TaskStatus; }
            set { this._TaskStatus = value; }
        }
        public byte TaskKind
        {
            get { return this._TaskKind; }
            set { this._TaskKind = value; }
        }
        public long FollowUserID
        {
            get { return this._FollowUserID; }
            set { this._FollowUserID = value; }
        }
        public string FollowUserName
        {
            get { return this._FollowUserName; }
            set { this._FollowUserName = value; }
        }
        public DateTime StartDate
        {
            get { return this._StartDate; }
            set { this._StartDate = value; }
        }
        public DateTime EndDate
        {
            get { return this._EndDate; }
            set { this._EndDate = value; }
        }
        public long SendUserID
        {
            get { return this._SendUserID; }
            set { this._SendUserID = value; }
        }
        public string SendUserName
        {
            get { return this._SendUserName; }
            set { this._SendUserName = value; }
        }
        public DateTime SendDate
        {
            get { return this._SendDate; }
            set { this._SendDate = value; }
        }
        public long CreateUserID
        {
            get { return this._CreateUserID; }
            set { this._CreateUserID = value; }
        }
        public string CreateUserName
        {
            get { return this._CreateUserName; }
            set { this._CreateUserName = value; }
        }
        public DateTime CreateDate
        {
            get { return this._CreateDate; }
            set { this._CreateDate = value; }
        }
        public long UpdateUserID
        {
            get { return this._UpdateUserID; }
            set { this._UpdateUserID = value; }
        }
        public string UpdateUserName
        {
            get { return this._UpdateUserName; }
            set { this._UpdateUserName = value; }
        }
        public DateTime UpdateDate
        {
            get { return this._UpdateDate; }
            set { this._UpdateDate = value; }
        }
        /// <summary>
        /// 当前阶段名称
        /// </summary>
        public string StepName
        {
            get { return this._StepName; }
            set { this._StepName = value; }
        }
        /// <summary>
        /// 第几轮任务
        /// </summary>
        public long TaskLayer
        {
            get { return this._TaskLayer; }
            set { this._TaskLayer = value; }
        }
        /// <summary>
        /// 初次认领附件
        /// </summary>
        public string FileID
        {
            get { return this._FileID; }
            set { this._FileID = value; }
        }
        /// <summary>
        /// 任务流程启动时间OpDate
        /// </summary>
        public DateTime OpDate
        {
            get { return this._OpDate; }
            set { this._OpDate = value; }
        }
        public long HouseID
        {
            get { return this._HouseID; }
            set { this._HouseID = value; }
        }
        public string HouseName
        {
            get { return this._HouseName; }
            set { this._HouseName = value; }
        }
        public long DepartmentID
        {
            get { return this._DepartmentID; }
            set { this._DepartmentID = value; }
        }
        public string DepartmentName
        {
            get { return this._DepartmentName; }
            set { this._DepartmentName = value; }
        }
        public string TaskStatusName
        {
            get { return this._TaskStatusName; }
            set { this._TaskStatusName = value; }
        }
    }
}
