using System;

namespace BelleRia.Ado
{
    /// <summary>
    ///  类名：UserChangeEventArgs.cs
    ///  功能：用户帐号变更事件参数（SystemUsers.UserChangeEvent）
    /// </summary>
    public class UserChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 原帐号
        /// </summary>
        public string OldAccount { get; set; }

        /// <summary>
        /// 新帐号
        /// </summary>
        public string NewAccount { get; set; }

        /// <summary>
        /// 原部门
        /// </summary>
        public string OldDepartmentID { get; set; }

        /// <summary>
        /// 新部门
        /// </summary>
        public string NewDepartmentID { get; set; }
    }
}
