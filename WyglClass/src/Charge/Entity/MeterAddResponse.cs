/*
 * Carries a meter ID back together with a string return code and return message.
 */
namespace WyglClass.Charge.Entity
{
    public class MeterAddResponse
    {
        public string MeterID { get; set; }
        public string RetCode { get; set; }
        public string RetMsg { get; set; }
    }
}
