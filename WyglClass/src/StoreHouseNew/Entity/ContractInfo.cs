/*
 * Holds a material contract header as plain settable properties with no logic: the contract code
 * and validity dates, the department, the covered warehouses and the supplier's contact details.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 物料合同（合同物料的主表）
    /// </summary>
    public class ContractInfo : NSEntityBase
    {
        public string ContractCode { get; set; }
        /// <summary>
        /// The begin and end dates are stored as text, so nothing here parses them or checks that
        /// one comes before the other.
        /// </summary>
        public string ContractBeginDate { get; set; }
        public string ContractEndDate { get; set; }
        public string DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public string HouseIds { get; set; }
        public string HouseNames { get; set; }
        public int IsAreaGroup { get; set; }
        public string Supplier { get; set; }
        public string SupplierContact { get; set; }
        public string SupplierContactPerson { get; set; }
    }
}
