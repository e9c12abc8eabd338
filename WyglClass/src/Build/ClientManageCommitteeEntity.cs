/*
 * Holds one committee record in memory: its own ID, the ClientManageID it belongs to, a sort
 * position, a name, a start date and creator and updater audit values. Either build it empty and
 * set properties one at a time, or pass every value to the full constructor. Each property only
 * reads or writes its private field, with no validation and no derived values.
 */
using System;
using System.Web;

namespace WyglClass.Build
{
    /// <summary>
    /// ClientManageCommittee:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public partial class ClientManageCommitteeEntity
    {
        /// <summary>
        /// Leaves ID, ClientManageID, OrderNo and the user IDs at 0, CommitteeName at null and both
        /// dates at DateTime.MinValue until the setters assign them.
        /// </summary>
        public ClientManageCommitteeEntity()
        { }
        /// <summary>
        /// 带全部字段的构造函数
        /// </summary>
        public ClientManageCommitteeEntity(long ID, long ClientManageID, int OrderNo, string CommitteeName, DateTime StartDate, long CreateUserID, DateTime CreateDate, long UpdateUserID, DateTime UpdateDate)
        {
            // Copies each argument into its field by position, with no validation, so IDs, names
            // and dates are kept exactly as passed.
            this._ID = ID;
            this._ClientManageID = ClientManageID;
            this._OrderNo = OrderNo;
            this._CommitteeName = CommitteeName;
            this._StartDate = StartDate;
            this._CreateUserID = CreateUserID;
            this._CreateDate = CreateDate;
            this._UpdateUserID = UpdateUserID;
            this._UpdateDate = UpdateDate;
        }
        #region Model
        /// <summary>
        /// Backing fields. Because the class is [Serializable], binary serialization writes and
        /// restores these private fields, not the properties.
        /// </summary>
        private long _ID;
        private long _ClientManageID;
        private int _OrderNo;
        private string _CommitteeName;
        private DateTime _StartDate;
        private long _CreateUserID;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private DateTime _UpdateDate;
        /// <summary>
        /// Plain accessors with no side effects; ID has no description of its own.
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 业委会ID
        /// </summary>
        public long ClientManageID
        {
            set { _ClientManageID = value; }
            get { return _ClientManageID; }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderNo
        {
            set { _OrderNo = value; }
            get { return _OrderNo; }
        }
        /// <summary>
        /// 业委会名称
        /// </summary>
        public string CommitteeName
        {
            set { _CommitteeName = value; }
            get { return _CommitteeName; }
        }
        /// <summary>
        /// 委托开始日期
        /// </summary>
        public DateTime StartDate
        {
            set { _StartDate = value; }
            get { return _StartDate; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        /// <summary>
        /// 最后修改人ID
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            // No other setter touches UpdateDate or UpdateUserID, so callers must assign them
            // whenever they change the record.
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        #endregion Model

    }
}
