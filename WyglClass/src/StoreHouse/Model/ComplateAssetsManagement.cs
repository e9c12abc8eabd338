/*
 * Carries one completion record for an asset request as plain get/set properties over private
 * fields. It has no validation, defaults or behaviour of its own. It ties to other records only
 * through long values (ManagementApplyID, AdminUserID, StartUserID, FileID), and nothing here
 * loads or checks them. An unset field keeps its language default (0, null or DateTime.MinValue),
 * which cannot be told apart from a field explicitly set to that value.
 */
using System;



namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// ComplateAssetsManagement:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class ComplateAssetsManagement
    {
        /// <summary>
        /// 领用管理单ID
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 领用管理单单号
        /// </summary>
        private string _managementcomplateno;
        public string ManagementComplateNo
        {
            get { return _managementcomplateno; }
            set { _managementcomplateno = value; }
        }
        /// <summary>
        /// 审批人ID
        /// </summary>
        private long _adminuserid;
        public long AdminUserID
        {
            get { return _adminuserid; }
            set { _adminuserid = value; }
        }
        /// <summary>
        /// 领用申请单单ID
        /// </summary>
        private long _managementapplyid;
        public long ManagementApplyID
        {
            get { return _managementapplyid; }
            set { _managementapplyid = value; }
        }
        /// <summary>
        /// 处理方式（8）
        /// </summary>
        private int _managementway;
        /// <summary>
        /// Any int is accepted; the setter does not limit it to a set of codes, so the caller must
        /// supply a value that the readers of this record recognise.
        /// </summary>
        public int ManagementWay
        {
            get { return _managementway; }
            set { _managementway = value; }
        }
        /// <summary>
        /// 处理描述
        /// </summary>
        private string _complatedescription;
        public string ComplateDescription
        {
            get { return _complatedescription; }
            set { _complatedescription = value; }
        }
        /// <summary>
        /// 提交人ID
        /// </summary>
        private long _startuserid;
        public long StartUserID
        {
            get { return _startuserid; }
            set { _startuserid = value; }
        }
        /// <summary>
        /// 提交人部门ID
        /// </summary>
        private string _departmentid;
        /// <summary>
        /// Kept as a string, unlike the long user IDs beside it, so comparing it with a numeric
        /// department key needs a conversion; it is null when unset.
        /// </summary>
        public string DepartmentID
        {
            get { return _departmentid; }
            set { _departmentid = value; }
        }
        /// <summary>
        /// 提交日期
        /// </summary>
        private DateTime _startdate;
        /// <summary>
        /// A DateTime value type, so it cannot be null; when never set it holds DateTime.MinValue,
        /// which a caller must check for if "not submitted" has to be told apart from a real date.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startdate; }
            set { _startdate = value; }
        }
        /// <summary>
        /// 领用申请单附件ID
        /// </summary>
        private long _fileid;
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }
    }
}
