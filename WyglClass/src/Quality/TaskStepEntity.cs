/*
 * A plain data holder for one task step: each private field backs one public property with no
 * checks, and the full constructor sets every field. Its StepStatus, StepName and OpDate share
 * names with Quality_TaskStep columns that Task reads: Task.Delete refuses to remove tasks that
 * have any step with a StepStatus above 0, and Task.Get takes StepName and OpDate from the joined
 * step row.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// 任务步骤实体类
    /// </summary>
    public class TaskStepEntity
    {
        private long _ID;
        /// <summary>
        /// Holds a task ID as a plain long. Task.Delete removes step rows by their TaskID column
        /// before it removes the task itself.
        /// </summary>
        private long _TaskID;
        /// <summary>
        /// Holds another step's ID as a plain long; nothing here checks that the target exists, and
        /// it is 0 when unset.
        /// </summary>
        private long _NextStepID;
        private string _StepName;
        /// <summary>
        /// Ordering value kept as an int; the class neither sorts nor validates it.
        /// </summary>
        private int _OrderID;
        /// <summary>
        /// Task.Delete treats any StepStatus above 0 on a task's steps as a reason to refuse
        /// deletion.
        /// </summary>
        private byte _StepStatus;
        private long _OpUserID;
        private string _OpUserName;
        /// <summary>
        /// DateTime fields default to DateTime.MinValue until they are set.
        /// </summary>
        private DateTime _OpDate;
        private string _OpRemark;
        private long _FollowUserID;
        private string _FollowUserName;
        /// <summary>
        /// Typed as long here while TaskEntity.FileID is a string, so copying a value between the
        /// two needs a conversion.
        /// </summary>
        private long _FileID;
        private byte _OpResult;
        private string _Rectification;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;

        /// <summary>
        /// Leaves numbers at 0, strings null and dates at DateTime.MinValue.
        /// </summary>
        public TaskStepEntity() { }

        /// <summary>
        /// Assigns all 21 fields in declaration order from the matching parameters.
        /// </summary>
        public TaskStepEntity(long iD, long taskID, long nextStepID, string stepName, int orderID, byte stepStatus, long opUserID, string opUserName, DateTime opDate, string opRemark, long followUserID, string followUserName, long fileID, byte opResult, string rectification, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            this._ID = iD;
            this._TaskID = taskID;
            this._NextStepID = nextStepID;
            this._StepName = stepName;
            this._OrderID = orderID;
            this._StepStatus = stepStatus;
            this._OpUserID = opUserID;
            this._OpUserName = opUserName;
            this._OpDate = opDate;
            this._OpRemark = opRemark;
            this._FollowUserID = followUserID;
            this._FollowUserName = followUserName;
            this._FileID = fileID;
            this._OpResult = opResult;
            this._Rectification = rectification;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        public long ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        public long TaskID
        {
            get { return this._TaskID; }
            set { this._TaskID = value; }
        }
        public long NextStepID
        {
            get { return this._NextStepID; }
            set { this._NextStepID = value; }
        }
        public string StepName
        {
            get { return this._StepName; }
            set { this._StepName = value; }
        }
        public int OrderID
        {
            get { return this._OrderID; }
            set { this._OrderID = value; }
        }
        public byte StepStatus
        {
            get { return this._StepStatus; }
            set { this._StepStatus = value; }
        }
        public long OpUserID
        {
            get { return this._OpUserID; }
            set { this._OpUserID = value; }
        }
        public string OpUserName
        {
            get { return this._OpUserName; }
            set { this._OpUserName = value; }
        }
        public DateTime OpDate
        {
            get { return this._OpDate; }
            set { this._OpDate = value; }
        }
        public string OpRemark
        {
            get { return this._OpRemark; }
            set { this._OpRemark = value; }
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
        public long FileID
        {
            get { return this._FileID; }
            set { this._FileID = value; }
        }
        public byte OpResult
        {
            get { return this._OpResult; }
            set { this._OpResult = value; }
        }
        public string Rectification
        {
            get { return this._Rectification; }
            set { this._Rectification = value; }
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
    }
}
