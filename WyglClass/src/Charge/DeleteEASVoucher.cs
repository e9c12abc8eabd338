using System.ServiceModel;

namespace WyglClass.Charge
{
    /// <summary>
    /// 请求数据
    /// </summary>
    public class DeleteBySourceIdRequest
    {
        /// <summary>
        /// All three fields start as null; the default constructor sets none of them, so callers
        /// must fill every property before sending.
        /// </summary>
        string _sourceBillId;
        string _sourceFunc;
        string _sourceSys;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DeleteBySourceIdRequest()
        {
            
        }

        /// <summary>
        /// 源头单据ID
        /// </summary>
        public string sourceBillId
        {
            get {
                return _sourceBillId;
            }
            set {
                _sourceBillId = value;
            }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string sourceFunc
        {
            get
            {
                return _sourceFunc;
            }
            set
            {
                _sourceFunc = value;
            }
        }

        /// <summary>
        /// 源头系统名
        /// </summary>
        public string sourceSys
        {
            get
            {
                return _sourceSys;
            }
            set
            {
                _sourceSys = value;
            }
        }
    }

    /// <summary>
    /// 返回数据
    /// </summary>
    public class DeleteBySourceIdResponse
    {
        /// <summary>
        /// Defaults to false and null, so a response whose fields never get filled reads as a
        /// failure with no message.
        /// </summary>
        bool _success;
        string _message;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DeleteBySourceIdResponse()
        {
            
        }

        /// <summary>
        /// A boolean to indicate whether this request is success.
        /// </summary>
        public bool success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
            }
        }


        /// <summary>
        /// If the request is successful, the returned message is "null". Otherwise, the returned message is a hint for failed 
        /// request.
        /// </summary>
        public string message
        {
            get
            {
                return _message;
            }
            // Per the summary above, a successful request carries a "null" message, so test
            // success rather than message to decide the outcome.
            set
            {
                _message = value;
            }
        }
    }
}
