/*
 * Describes the request and reply shapes for querying a member's points balance. The request is
 * QueryMemberPointEntity, then REQUEST, then HRT_ATTRS plus a body holding only memberId. The
 * reply is QueryMemberPointRetEntity, then RESPONSE, then RETURN_DATA as VipPointData, then data
 * as VipPointDataDetail, where the figures sit. Every link in that chain is a reference that may
 * be null.
 */
namespace WyglClass.Charge.Entity
{
    public class QueryMemberPointEntity
    {
        public QueryMemberPointRequest REQUEST;
    }

    public class QueryMemberPointRetEntity
    {
        public QueryMemberPointResponse RESPONSE;
    }

    public class QueryMemberPointRequest
    {
        public CommonHeader HRT_ATTRS;
        public QueryMemberPointRequestEntity REQUEST_DATA;
    }

    /// <summary>
    /// memberId is the only member of the query body and, like the others, starts as null.
    /// </summary>
    public class QueryMemberPointRequestEntity
    {
        private string _memberId;
        public string memberId
        {
            get { return _memberId; }
            set { _memberId = value; }
        }
    }

    /// <summary>
    /// 查询会员积分响应实体
    /// </summary>
    public class QueryMemberPointResponse
    {
        /// <summary>
        /// RETURN_CODE and RETURN_DESC are uninterpreted strings; the caller decides success from
        /// the code before trusting RETURN_DATA.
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

        private VipPointData _RETURN_DATA;
        public VipPointData RETURN_DATA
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
    /// 会员查询响应实体2
    /// </summary> 
    public class VipPointData
    {
        /// <summary>
        /// data is the wrapper's only member, so the balances are reached as RETURN_DATA.data
        /// rather than directly on RETURN_DATA.
        /// </summary>
        private VipPointDataDetail _data;
        public VipPointDataDetail data
        {
            get { return _data; }
            set { _data = value; }
        }
       
    }
    public class VipPointDataDetail
    {
        /// <summary>
        /// points, availablePoints, holdPoints and expiredPoints are separate decimals. Nothing
        /// here keeps any sum or ordering among them, and each reads 0 when absent.
        /// </summary>
        private decimal _points;
        public decimal points
        {
            get { return _points; }
            set { _points = value; }
        }
        private decimal _availablePoints;
        public decimal availablePoints
        {
            get { return _availablePoints; }
            set { _availablePoints = value; }
        }
        private decimal _holdPoints;
        public decimal holdPoints
        {
            get { return _holdPoints; }
            set { _holdPoints = value; }
        }
        private decimal _expiredPoints;
        public decimal expiredPoints
        {
            get { return _expiredPoints; }
            set { _expiredPoints = value; }
        }
        /// <summary>
        /// expiredDate is a string, so its format is whatever the reply carries.
        /// </summary>
        private string _expiredDate;
        public string expiredDate
        {
            get { return _expiredDate; }
            set { _expiredDate = value; }
        }
        /// <summary>
        /// attr1 to attr3 are opaque strings with no meaning given in this code.
        /// </summary>
        private string _attr1;
        public string attr1
        {
            get { return _attr1; }
            set { _attr1 = value; }
        }
        private string _attr2;
        public string attr2
        {
            get { return _attr2; }
            set { _attr2 = value; }
        }
        private string _attr3;
        public string attr3
        {
            get { return _attr3; }
            set { _attr3 = value; }
        }
        
    }

}
