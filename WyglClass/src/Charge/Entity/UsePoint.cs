/*
 * Describes the request shape for spending a member's points. It is wrapped as UsePointEntity,
 * then REQUEST, then an HRT_ATTRS header plus a REQUEST_DATA body. The body has the same member,
 * merchant, store, system and reference fields as AddPointRequestEntity, without transType.
 */
namespace WyglClass.Charge.Entity
{
    public class UsePointEntity
    {
        public UsePointRequest REQUEST;
    }

    public class UsePointRequest
    {
        public CommonHeader HRT_ATTRS;
        public UsePointRequestEntity REQUEST_DATA;
    }

    /// <summary>
    /// Every string field starts null, and none is required or checked here.
    /// </summary>
    public class UsePointRequestEntity
    {
        private string _memberId;
        public string memberId {
            get { return _memberId; }
            set { _memberId = value; }
        }

        private string _merchantCode;
        public string merchantCode
        {
            get { return _merchantCode; }
            set { _merchantCode = value; }
        }
        private string _storeCode;
        public string storeCode
        {
            get { return _storeCode; }
            set { _storeCode = value; }
        }

        private string _sysId;
        public string sysId
        {
            get { return _sysId; }
            set { _sysId = value; }
        }
        private string _outReferNo;
        public string outReferNo
        {
            get { return _outReferNo; }
            set { _outReferNo = value; }
        }
        /// <summary>
        /// points is a decimal, so an unset value reads as 0. Nothing here compares it with a
        /// member's available points.
        /// </summary>
        private decimal _points;
        public decimal points
        {
            get { return _points; }
            set { _points = value; }
        }
        
       

    }
}
