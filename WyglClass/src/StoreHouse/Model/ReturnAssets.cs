/*
 * Holds one asset return record: the return number, the registering admin, the drafter, department
 * and draft time, an attachment file ID, and the ID of the requisition it came from. Every
 * property stores and returns its value unchanged.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"ReturnAssets"]
    /// </summary>
    public class ReturnAssets
    {
        #region Property Members

        private long m_ID;
        private string m_ReturnNo;
        private long m_AdminID;
        private string m_Remark;
        private long m_StartUserID;
        /// <summary>
        /// DepartmentID is a string while the user IDs are long, so comparing it with numeric IDs
        /// needs a conversion.
        /// </summary>
        private string m_DepartmentID;
        /// <summary>
        /// Non-nullable DateTime; if it is never set it reads as DateTime.MinValue.
        /// </summary>
        private System.DateTime m_StartDate;
        private long m_FileID;
        /// <summary>
        /// Kept as a string reference to the source record, not as a long like ID.
        /// </summary>
        private string m_FromAssertsApplyUseID;

        /// <summary>
        /// 领用ID
        /// </summary>
        public long ID { get => m_ID; set =>m_ID=value; }

        /// <summary>
        /// 还库单号
        /// </summary>
        public string ReturnNo { get => m_ReturnNo; set =>m_ReturnNo=value; }

        /// <summary>
        /// 登记人ID
        /// </summary>
        public long AdminID { get => m_AdminID; set =>m_AdminID=value; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => m_Remark; set =>m_Remark=value; }

        /// <summary>
        /// 起草人
        /// </summary>
        public long StartUserID { get => m_StartUserID; set =>m_StartUserID=value; }

        /// <summary>
        /// 起草部门
        /// </summary>
        public string DepartmentID { get => m_DepartmentID; set =>m_DepartmentID=value; }

        /// <summary>
        /// 起草时间
        /// </summary>
        public System.DateTime StartDate { get => m_StartDate; set =>m_StartDate=value; }

        /// <summary>
        /// 附件上传
        /// </summary>
        public long FileID { get => m_FileID; set =>m_FileID=value; }

        /// <summary>
        /// 来源领用单ID
        /// </summary>
        public string FromAssertsApplyUseID { get => m_FromAssertsApplyUseID; set =>m_FromAssertsApplyUseID=value; }

        #endregion

    }
}
