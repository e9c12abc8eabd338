/*
 * Row shape for the people returned by a query grouped by department: each row carries the user's
 * numeric IDs and account, plus the display names of the department, post, business, salary level,
 * status and education level.
 */
using System;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    ///  类名：SystemUsersQueryByDepartmentE.cs
    ///  功能：按部门查询的人员（QueryUserTreeByDepartment 的结果行）
    /// </summary>
    [Serializable]
    public class SystemUsersQueryByDepartmentE
    {
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string Account { get; set; }
        public long DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public string AncestorName { get; set; }
        public string PostName { get; set; }
        public string BusinessName { get; set; }
        public string SalaryLevelName { get; set; }
        public string StatusName { get; set; }
        public string EduLevelName { get; set; }
    }
}
