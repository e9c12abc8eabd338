/*
 * Defines the nested request shape for an ESB gateway message: ESBReqEntity wraps I_REQUEST, which
 * pairs a REQ_BASEINFO header with a MESSAGE body holding one REQ_ITEM. Every leaf value is a
 * string, counts, flags and times included, so callers format numbers, booleans and timestamps
 * before assigning. Each level starts as null, so objects must be created top down (ESBReqEntity,
 * I_REQUEST, REQ_BASEINFO, MESSAGE, REQ_ITEM) before any field is set, or a chained access such as
 * entity.I_REQUEST.MESSAGE throws NullReferenceException. No attributes rename anything, so
 * name-based mapping sees the property names exactly as spelled.
 */
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Header fields for the request; each is a string with no default, so any field left
    /// unassigned stays null.
    /// </summary>
    public class REQ_BASEINFO
    {
        private string _REQ_TRACE_ID;

        public string REQ_TRACE_ID
        {
            get { return _REQ_TRACE_ID; }
            set { _REQ_TRACE_ID = value; }
        }
        private string _REQ_SEND_TIME;

        public string REQ_SEND_TIME
        {
            get { return _REQ_SEND_TIME; }
            set { _REQ_SEND_TIME = value; }
        }
        private string _REQ_SRC_SYS;

        public string REQ_SRC_SYS
        {
            get { return _REQ_SRC_SYS; }
            set { _REQ_SRC_SYS = value; }
        }
        private string _REQ_TAR_SYS;

        public string REQ_TAR_SYS
        {
            get { return _REQ_TAR_SYS; }
            set { _REQ_TAR_SYS = value; }
        }
        private string _REQ_SERVER_NAME;

        public string REQ_SERVER_NAME
        {
            get { return _REQ_SERVER_NAME; }
            set { _REQ_SERVER_NAME = value; }
        }
        private string _REQ_SYN_FLAG;

        public string REQ_SYN_FLAG
        {
            get { return _REQ_SYN_FLAG; }
            set { _REQ_SYN_FLAG = value; }
        }
        private string _REQ_BSN_ID;

        public string REQ_BSN_ID
        {
            get { return _REQ_BSN_ID; }
            set { _REQ_BSN_ID = value; }
        }
        /// <summary>
        /// Held as text like COUNT below: a retry count of 3 has to be stored as "3", and reading
        /// it back as a number needs int.Parse or int.TryParse.
        /// </summary>
        private string _REQ_RETRY_TIMES;

        public string REQ_RETRY_TIMES
        {
            get { return _REQ_RETRY_TIMES; }
            set { _REQ_RETRY_TIMES = value; }
        }
        private string _REQ_REPEAT_FLAG;

        public string REQ_REPEAT_FLAG
        {
            get { return _REQ_REPEAT_FLAG; }
            set { _REQ_REPEAT_FLAG = value; }
        }
        private string _REQ_REPEAT_CYCLE;

        public string REQ_REPEAT_CYCLE
        {
            get { return _REQ_REPEAT_CYCLE; }
            set { _REQ_REPEAT_CYCLE = value; }
        }
        private string _BIZTRANSACTIONID;

        public string BIZTRANSACTIONID
        {
            get { return _BIZTRANSACTIONID; }
            set { _BIZTRANSACTIONID = value; }
        }
        private string _COUNT;

        public string COUNT
        {
            get { return _COUNT; }
            set { _COUNT = value; }
        }
    }
    /// <summary>
    /// Body of the message, in string form only. bSuccess is a string rather than a bool, so a
    /// success flag is written as text, and null is a third state that a reader has to handle.
    /// </summary>
    public class REQ_ITEM
    {
        private string _strBTID;

        public string strBTID
        {
            get { return _strBTID; }
            set { _strBTID = value; }
        }
        private string _strBOID;

        public string strBOID
        {
            get { return _strBOID; }
            set { _strBOID = value; }
        }
        private string _bSuccess;

        public string bSuccess
        {
            get { return _bSuccess; }
            set { _bSuccess = value; }
        }
        private string _iProcInstID;

        public string iProcInstID
        {
            get { return _iProcInstID; }
            set { _iProcInstID = value; }
        }
        private string _procURL;

        public string procURL
        {
            get { return _procURL; }
            set { _procURL = value; }
        }
        private string _strMessage;

        public string strMessage
        {
            get { return _strMessage; }
            set { _strMessage = value; }
        }
        private string _strStepName;

        public string strStepName
        {
            get { return _strStepName; }
            set { _strStepName = value; }
        }
        private string _strApproverId;

        public string strApproverId
        {
            get { return _strApproverId; }
            set { _strApproverId = value; }
        }
        private string _eAction;

        public string eAction
        {
            get { return _eAction; }
            set { _eAction = value; }
        }
        private string _strComment;

        public string strComment
        {
            get { return _strComment; }
            set { _strComment = value; }
        }
        /// <summary>
        /// A time carried as text; no format is fixed here, so the sender and the reader must agree
        /// on one.
        /// </summary>
        private string _dtTime;

        public string dtTime
        {
            get { return _dtTime; }
            set { _dtTime = value; }
        }
        private string _eProcessInstanceResult;

        public string eProcessInstanceResult
        {
            get { return _eProcessInstanceResult; }
            set { _eProcessInstanceResult = value; }
        }
    }
    /// <summary>
    /// Wraps exactly one REQ_ITEM rather than a collection, so one request carries one item. The
    /// property shares its type's name, which C# allows; the compiler resolves which one is meant
    /// from context.
    /// </summary>
    public class MESSAGE
    {
        private REQ_ITEM _REQ_ITEM;

        public REQ_ITEM REQ_ITEM
        {
            get { return _REQ_ITEM; }
            set { _REQ_ITEM = value; }
        }
    }
    /// <summary>
    /// Pairs header and body; both start as null and are assigned independently of each other.
    /// </summary>
    public class I_REQUEST
    {
        private REQ_BASEINFO _REQ_BASEINFO;

        public REQ_BASEINFO REQ_BASEINFO
        {
            get { return _REQ_BASEINFO; }
            set { _REQ_BASEINFO = value; }
        }
        private MESSAGE _MESSAGE;

        public MESSAGE MESSAGE
        {
            get { return _MESSAGE; }
            set { _MESSAGE = value; }
        }
    }

    /// <summary>
    /// ESB综合网关Json打包
    /// </summary>
    public class ESBReqEntity
    {
        /// <summary>
        /// The single member of the root object, null until a new I_REQUEST is assigned.
        /// </summary>
        private I_REQUEST _I_REQUEST;

        public I_REQUEST I_REQUEST
        {
            get { return _I_REQUEST; }
            set { _I_REQUEST = value; }
        }
    }
}
