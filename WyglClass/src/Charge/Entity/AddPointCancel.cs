/*
 * Describes the request and reply shapes for cancelling a points addition, laid out like the
 * add-points classes. A call is AddPointCancelEntity, then REQUEST, then an HRT_ATTRS header plus
 * a REQUEST_DATA body. A reply is AddPointCancelRetEntity, then RESPONSE, then RETURN_DATA. That
 * reply data adds a transactionUuid beside the AddPointDataDetail shared with AddPoint.cs.
 */
namespace WyglClass.Charge.Entity
{
    public class AddPointCancelEntity
    {
        public AddPointCancelRequest REQUEST;
    }

    public class AddPointCancelRequest
    {
        public CommonHeader HRT_ATTRS;
        public AddPointCancelRequestEntity REQUEST_DATA;
    }

    /// <summary>
    /// Has the same fields as AddPointRequestEntity apart from two changes: it has no transType and
    /// adds origOutReferNo.
    /// </summary>
    public class AddPointCancelRequestEntity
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
        /// origOutReferNo is separate from outReferNo; both are plain strings, and nothing checks
        /// that they are set or that they differ.
        /// </summary>
        private string _origOutReferNo;
        public string origOutReferNo
        {
            get { return _origOutReferNo; }
            set { _origOutReferNo = value; }
        }
        /// <summary>
        /// points is a decimal that defaults to 0, with no sign or range check.
        /// </summary>
        private decimal _points;
        public decimal points
        {
            get { return _points; }
            set { _points = value; }
        }

    }

    public class AddPointCancelRetEntity
    {
        public AddPointCancelResponse RESPONSE;
    }
    public class AddPointCancelResponse
    {
        /// <summary>
        /// Carries the same four envelope fields as AddPointResponse, but RETURN_DATA is typed
        /// AddPointCancelData, so the two response classes cannot be swapped for each other.
        /// </summary>
        private string _RETURN_CODE;
        public string RETURN_CODE
        {
            get { return _RETURN_CODE; }
            set { _RETURN_CODE = value; }
        }
        private string _RETURN_DESC;
        public string RETURN_DESC
        {
            get { return _RETURN_DESC; }
            set { _RETURN_DESC = value; }
        }

        private AddPointCancelData _RETURN_DATA;
        public AddPointCancelData RETURN_DATA
        {
            get { return _RETURN_DATA; }
            set { _RETURN_DATA = value; }
        }
        private string _RETURN_STAMP;
        public string RETURN_STAMP
        {
            get { return _RETURN_STAMP; }
            set { _RETURN_STAMP = value; }
        }

    }

    /// <summary>
    /// 使用积分响应实体2
    /// </summary> 
    public class AddPointCancelData
    {
        /// <summary>
        /// transactionUuid sits beside data rather than inside it. It is read as
        /// RETURN_DATA.transactionUuid, while the batch number is read as RETURN_DATA.data.referNo.
        /// </summary>
        private string _transactionUuid;
        public string transactionUuid
        {
            get { return _transactionUuid; }
            set { _transactionUuid = value; }
        }
        private AddPointDataDetail _data;
        public AddPointDataDetail data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
