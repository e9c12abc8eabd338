/*
 * Holds the header of a cross-group transfer bill. It describes the sending side with an outgoing
 * department ID and the receiving group, company, department and house with names. It also holds
 * the people of both sides.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 跨集团调拨单
    /// </summary>
    public class AssetCrossGroupBillE : NSEntityBase
    {
        public string BillNo { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// These flags are ints, like the other entities' Is… fields.
        /// </summary>
        public int IsContainFixedAsset { get; set; }
        public int IsContainFinancialAccountAsset { get; set; }
        public string FinancialName { get; set; }
        public string FinancialAccount { get; set; }
        public long FileID { get; set; }
        /// <summary>
        /// The outgoing side is identified by IDs or codes, while the receiving side below is
        /// mostly stored as names.
        /// </summary>
        public string MoveOutHouse { get; set; }
        public string InvoiceBelongHouse { get; set; }
        public string OutDeptId { get; set; }
        public string InGroupName { get; set; }
        public string InCompanyName { get; set; }
        public string InDeptName { get; set; }
        public string InHouseName { get; set; }
        public string InReason { get; set; }
        /// <summary>
        /// Each receiving-side and sending-side role is stored as a pair of fields: an account or
        /// person value and its name.
        /// </summary>
        public string InDeptAssetManager { get; set; }
        public string InDeptAssetManagerAccount { get; set; }
        public string InDeptChargePerson { get; set; }
        public string InDeptChargePersonName { get; set; }
        public string InDeptCheckAccount { get; set; }
        public string InDeptCheckName { get; set; }
        public string InDeptFixManage { get; set; }
        public string InDeptFixManageName { get; set; }
        public string InDeptHeadPerson { get; set; }
        public string InDeptHeadPersonName { get; set; }
        public string OutDeptChargePerson { get; set; }
        public string OutDeptChargePersonName { get; set; }
        public string OutDeptCheckAccount { get; set; }
        public string OutDeptCheckName { get; set; }
        public string OutDeptFixManage { get; set; }
        public string OutDeptFixManageName { get; set; }
        public string OutDeptHeadPerson { get; set; }
        public string OutDeptHeadPersonName { get; set; }
    }
}
