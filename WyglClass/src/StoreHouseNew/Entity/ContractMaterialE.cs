/*
 * Describes one material line of a contract as plain properties: a ContractID key, material and
 * contract codes, name, brand, spec, unit, price, minimum order and supply cycle.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 合同物料
    /// </summary>
    public class ContractMaterialE : NSEntityBase
    {
        public long ContractID { get; set; }
        public string MaterialCode { get; set; }
        public string ContractMaterialCode { get; set; }
        public string ContractMaterialName { get; set; }
        public string Brand { get; set; }
        public string Spec { get; set; }
        public string Model { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Price and MinOrder are decimals, so these values carry no binary floating-point
        /// rounding.
        /// </summary>
        public decimal Price { get; set; }
        public decimal MinOrder { get; set; }
        public string SupplyCycle { get; set; }
        public int ISDel { get; set; }
    }
}
