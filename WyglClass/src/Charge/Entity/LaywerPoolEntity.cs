/*
 * Describes one entry in a pool of law offices and lawyers. It holds the office's name, phone,
 * area code, level and cooperation type, and the lawyer's name, phone and strength type. It also
 * holds a remark, contract, address, and case province and city. All values are strings with no
 * checks.
 */
namespace WyglClass.Charge.Entity
{
    public class LaywerPoolEntity
    {
        public string OfficeName { get; set; }

        public string OfficePhone { get; set; }

        public string AreaCode { get; set; }

        public string OfficeLevel { get; set; }

        public string CooperationType { get; set; }

        public string LaywerName { get; set; }

        public string LaywerPhone { get; set; }

        public string LaywerStrenthType { get; set; }

        public string Remark { get; set; }

        public string Contract { get; set; }
        public string Address { get; set; }
        public string CaseProvince { get; set; }
        public string CaseCity { get; set; }
    }
}
