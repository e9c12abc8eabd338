/*
 * Describes the request and reply shapes for adding points to a member and holds values only, with
 * no validation or conversion. A call is built as AddPointEntity, then REQUEST, which pairs an
 * HRT_ATTRS header with a REQUEST_DATA body. A reply is read as AddPointRetEntity, then RESPONSE,
 * then RETURN_DATA, then data. Each link in that chain is a reference that starts out null. A
 * reader must therefore check every level before reaching referNo. All rules about codes, amounts
 * and references lie with whoever fills or reads these objects.
 */
namespace WyglClass.Charge.Entity
{
    public class AddPointEntity
    {
        /// <summary>
        /// REQUEST is a public field, not a property, so it stays null until the caller assigns a
        /// built AddPointRequest.
        /// </summary>
        public AddPointRequest REQUEST;
    }

    public class AddPointRequest
    {
        /// <summary>
        /// CommonHeader is declared in VipCheck.cs and is the same header type used by every
        /// request envelope in these entity files.
        /// </summary>
        public CommonHeader HRT_ATTRS;
        public AddPointRequestEntity REQUEST_DATA;
    }

    public class AddPointRequestEntity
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
        /// points is a decimal, so an unset value reads as 0 rather than missing, and nothing here
        /// rejects zero or negative amounts.
        /// </summary>
        private decimal _points;
        public decimal points
        {
            get { return _points; }
            set { _points = value; }
        }
        /// <summary>
        /// 1：消费累计，
        /// 2：金额换算，
        /// 3：其他累计，
        /// 4：分享。
        /// </summary>
        private string _transType;
        /// <summary>
        /// transType is a free string: the four codes listed above are not enforced, so any other
        /// text, or null, passes through unchanged.
        /// </summary>
        public string transType
        {
            get { return _transType; }
            set { _transType = value; }
        }

    }
    /// <summary>
    /// 订单明细
    /// </summary>
    public class OrderItem
    {
        private string _itemNo;
        public string itemNo
        {
            get { return _itemNo; }
            set { _itemNo = value; }
        }
        private string _categoryCode;
        public string categoryCode
        {
            get { return _categoryCode; }
            set { _categoryCode = value; }
        }
        private string _goodsCode;
        public string goodsCode
        {
            get { return _goodsCode; }
            set { _goodsCode = value; }
        }
        private string _skuCode;
        public string skuCode
        {
            get { return _skuCode; }
            set { _skuCode = value; }
        }
        private string _quantity;
        /// <summary>
        /// quantity, price and payAmount are held as strings, so no numeric parsing or range check
        /// happens in this type; anything that compares or sums them has to parse them first.
        /// </summary>
        public string quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }
        private string _price;
        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
        private string _payAmount;
        public string payAmount
        {
            get { return _payAmount; }
            set { _payAmount = value; }
        }
        private string _remark;
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// attr1 to attr3 are untyped strings with no meaning assigned in this code and are carried
        /// as given.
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

    public class AddPointRetEntity
    {
        /// <summary>
        /// RESPONSE is a public field and is null when nothing has been assigned to it.
        /// </summary>
        public AddPointResponse RESPONSE;
    }
    public class AddPointResponse
    {
        /// <summary>
        /// RETURN_CODE and RETURN_DESC are plain strings; nothing here interprets them, so success
        /// or failure is decided by the caller comparing the code.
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

        private AddPointData _RETURN_DATA;
        /// <summary>
        /// When RETURN_DATA is null, data and its detail cannot be reached, so it must be checked
        /// before the nested detail is read.
        /// </summary>
        public AddPointData RETURN_DATA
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
    public class AddPointData
    {
        private AddPointDataDetail _data;
        public AddPointDataDetail data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
      /// <summary>
      /// AddPointDataDetail is also the payload type of AddPointCancelData, so any change to its
      /// members changes both the add and the cancel replies.
      /// </summary>
      public class AddPointDataDetail
    {
        /// <summary>
        /// 积分渠道批次号
        /// </summary>
        private string _referNo;
        public string referNo
        {
            get { return _referNo; }
            set { _referNo = value; }
        }
        /// <summary>
        /// Has the same name and type as the outReferNo field of AddPointRequestEntity.
        /// </summary>
        private string _outReferNo;
        public string outReferNo
        {
            get { return _outReferNo; }
            set { _outReferNo = value; }
        }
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
