/*
 * Groups Url, Appid, Secret, ApiCode and ReqData as five plain settable strings with no
 * validation.
 */
namespace WyglClass.Charge.Entity
{
    public class ScoreBankAgentRequestEntity
    {
        public string Url { get; set; }

        public string Appid { get; set; }

        public string Secret { get; set; }

        public string ApiCode { get; set; }

        public string ReqData { get; set; }
    }
}
