/*
 * Describes a meter change by its IDs in both systems, the last degree and change date, and a
 * dynameter, base degree, maximum degree and install date. All of these are strings.
 */
namespace WyglClass.Charge.Entity
{
    public class MeterChangeRequest
    {
        public string OtherSysMeterID { get; set; }
        public string MeterID { get; set; }
        public string LastDegree { get; set; }
        public string ChangeDate { get; set; }
        public string Dynameter { get; set; }
        public string BaseDegree { get; set; }
        public string MaxDegree { get; set; }
        public string InstallDate { get; set; }
        
    }
}
