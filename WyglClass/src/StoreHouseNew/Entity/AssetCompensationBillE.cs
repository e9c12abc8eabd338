/*
 * Holds the header of an asset compensation bill. It records the company, house and store
 * location, the applicant, the compensator, and the accounts and names of the people in each role.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 资产赔偿单（SH_AssetCompensationBill）
    /// </summary>
    public class AssetCompensationBillE : NSEntityBase
    {
        public string BillNo { get; set; }
        public string Title { get; set; }
        public int KeyLock { get; set; }
        public string CompanyId { get; set; }
        public string HouseId { get; set; }
        public int HouseType { get; set; }
        public long StoreHouseId { get; set; }
        public string ApplyDeptId { get; set; }
        public long ApplyUserID { get; set; }
        public string ApplyUserName { get; set; }
        /// <summary>
        /// Flag-style fields such as IsContainFixedAsset and HasEMSAccount are ints, not bools.
        /// </summary>
        public int IsContainFixedAsset { get; set; }
        public int IsContainFinanceAccountAsset { get; set; }
        public int InvoiceType { get; set; }
        /// <summary>
        /// Compensator identity is kept twice, as a user ID and as a display name.
        /// </summary>
        public long CompensatorUserID { get; set; }
        public string CompensatorUserName { get; set; }
        public int HasEMSAccount { get; set; }
        public string CompensatorDeptID { get; set; }
        public string CompensatorDeptName { get; set; }
        /// <summary>
        /// From here on, people are stored in account and name pairs, one pair per role.
        /// </summary>
        public string CompensatorDeptManagerAccount { get; set; }
        public string CompensatorDeptManagerName { get; set; }
        public int CompensationWay { get; set; }
        public string SalarySpecialistAccount { get; set; }
        public string SalarySpecialistName { get; set; }
        public string FinanceDeptAssetACCTAccount { get; set; }
        public string FinanceDeptAssetACCTName { get; set; }
        public string ServiceCenterManagerAccount { get; set; }
        public string ServiceCenterManagerName { get; set; }
        public string AreaMaintainerAccount { get; set; }
        public string AreaMaintainerName { get; set; }
        public string AreaLeaderAccount { get; set; }
        public string AreaLeaderName { get; set; }
        public string GroupLeaderAccount { get; set; }
        public string GroupLeaderName { get; set; }
        /// <summary>
        /// FileID links the bill to its attachment record.
        /// </summary>
        public long FileID { get; set; }
    }
}
