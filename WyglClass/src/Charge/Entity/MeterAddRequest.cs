/*
 * Carries the data needed to add a meter. OtherSysMeterID sits beside the local MeterID, along
 * with the house it belongs to, its type, kind and usage flag, and the number of households. It
 * also holds the base and maximum degree, the install and base dates, and the position,
 * specification and line name. Every value travels as a string, numbers and dates included, so
 * parsing and validation fall to the code that reads it.
 */
namespace WyglClass.Charge.Entity
{
    public class MeterAddRequest
    {
        public string OtherSysMeterID { get; set; }
        public string MeterID { get; set; }
        public string MeterName { get; set; }
        public string HouseID { get; set; }
        public string MeterType { get; set; }
        public string IsUse { get; set; }
        public string MeterKind { get; set; }
        public string HouseHoldsNumber { get; set; }
        public string LicenseNumber { get; set; }
        public string Remark { get; set; }
        public string Dynameter { get; set; }
        public string BaseDegree { get; set; }
        public string MaxDegree { get; set; }
        public string InstallDate { get; set; }
        public string BaseDate { get; set; }
        public string Position { get; set; }
        public string Specification { get; set; }
        public string LineName { get; set; }
        
    }
}
