/*
 * Holds one client-supplied material as flat properties: codes, name, category, brand, spec,
 * model, colour number, unit, price, supplier identity and version, supply cycle and place of use.
 */
using System;
using BelleRia.Base;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 甲供物料
    /// </summary>
    public class PartyAMaterialE : NSEntityBase
    {
        public string SAPCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string MaterialTypeName { get; set; }
        public string MaterialCatagory { get; set; }
        public string Brand { get; set; }
        public string Spec { get; set; }
        public string Model { get; set; }
        public string ColorNo { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// The conversion rate is a string, so any arithmetic on it has to parse the text first.
        /// </summary>
        public string UnitConvertRate { get; set; }
        public string SupplierCode { get; set; }
        public string Supplier { get; set; }
        public string SupplierVersion { get; set; }
        public string SupplyCycle { get; set; }
        public string UsePlace { get; set; }
        /// <summary>
        /// This MaterialType is a string, while the MaterialType enum is integer-backed, so no enum
        /// conversion happens on this property.
        /// </summary>
        public string MaterialType { get; set; }
    }
}
