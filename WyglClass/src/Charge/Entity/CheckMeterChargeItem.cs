/*
 * Holds one meter charge item's main data code, meter degree ID and database ID, all as strings.
 */
using Newtonsoft.Json.Linq;
namespace WyglClass.Charge.Entity
{
    public class CheckMeterChargeItem
    {
        public string MainDataCode { get; set; }
        public string MeterDegreeID { get; set; }
        public string DBID { get; set; }
    }
}
