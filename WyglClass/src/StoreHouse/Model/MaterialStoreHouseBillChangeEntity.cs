/*
 * Represents the header of a change bill for a store-house bill: its number, the bill and store
 * house it targets, creation, update and check audit data, and two free-text notes. It derives
 * from BelleRia.Base.NSEntityBase. Its string ID has the same type as StoreHouseBillChangeID on
 * MaterialStoreHouseBillChangeDetailEntity. Every property is a plain pass-through with no
 * validation.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"MaterialStoreHouseBillChange"] 物资仓库单据修改单
    /// </summary>
    public class MaterialStoreHouseBillChangeEntity : BelleRia.Base.NSEntityBase
    {
        #region Property Members

        private string m_ID;
        private string m_BillNo;
        private string m_StoreHouseBillID;
        private string m_StoreHouseID;
        /// <summary>
        /// These DateTime fields are non-nullable, so a value that is never set reads as
        /// DateTime.MinValue rather than null, and code looking for a missing date has to compare
        /// against that.
        /// </summary>
        private System.DateTime m_CreateDateTime;
        private string m_CreateUserID;
        private System.DateTime m_UpdateDateTime;
        private string m_UpdateUserID;
        /// <summary>
        /// CreateDate is kept apart from CreateDateTime; setting either one leaves the other
        /// unchanged.
        /// </summary>
        private System.DateTime m_CreateDate;
        /// <summary>
        /// CheckDate and CheckUserID are not tied to IsCheck here; setting IsCheck does not fill in
        /// either of them.
        /// </summary>
        private System.DateTime m_CheckDate;
        private string m_CheckUserID;
        /// <summary>
        /// A string flag, so comparisons are made against text values rather than a bool or int.
        /// </summary>
        private string m_IsCheck;
        private string m_Memo;
        private string m_Remark;

        /// <summary>
        /// 修改单ID
        /// </summary>
        public string ID { get => m_ID; set =>m_ID=value; }

        /// <summary>
        /// 物资单据修改单编号
        /// </summary>
        public string BillNo { get => m_BillNo; set =>m_BillNo=value; }

        /// <summary>
        /// 物资仓库单据ID
        /// </summary>
        public string StoreHouseBillID { get => m_StoreHouseBillID; set =>m_StoreHouseBillID=value; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string StoreHouseID { get => m_StoreHouseID; set =>m_StoreHouseID=value; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreateDateTime { get => m_CreateDateTime; set =>m_CreateDateTime=value; }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public string CreateUserID { get => m_CreateUserID; set =>m_CreateUserID=value; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public System.DateTime UpdateDateTime { get => m_UpdateDateTime; set =>m_UpdateDateTime=value; }

        /// <summary>
        /// 更新人ID
        /// </summary>
        public string UpdateUserID { get => m_UpdateUserID; set =>m_UpdateUserID=value; }

        /// <summary>
        /// 制单日期
        /// </summary>
        public System.DateTime CreateDate { get => m_CreateDate; set =>m_CreateDate=value; }

        /// <summary>
        /// 审核日期
        /// </summary>
        public System.DateTime CheckDate { get => m_CheckDate; set =>m_CheckDate=value; }

        /// <summary>
        /// 审核人ID
        /// </summary>
        public string CheckUserID { get => m_CheckUserID; set =>m_CheckUserID=value; }

        /// <summary>
        /// 是否审核 1_是；0_否
        /// </summary>
        public string IsCheck { get => m_IsCheck; set =>m_IsCheck=value; }

        /// <summary>
        /// 记录员备注
        /// </summary>
        public string Memo { get => m_Memo; set =>m_Memo=value; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => m_Remark; set =>m_Remark=value; }

        #endregion

    }
}
