/*
 * Declares CommonHeader, the header type each point request envelope in these entity files carries
 * as HRT_ATTRS. Also holds the request and reply shapes for checking a member. The check request
 * takes a memberCode. Its reply returns CheckMemberData directly as RETURN_DATA, one level
 * shallower than the points replies, which nest their figures under data.
 */
namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Every header field is a plain string stored as set; nothing here computes or checks the
    /// timestamp or signature.
    /// </summary>
    public class CommonHeader
    {
        private string _App_Sub_ID;
        public string App_Sub_ID
        {
            get { return _App_Sub_ID; }
            set { _App_Sub_ID = value; }
        }
        private string _App_Token;
        public string App_Token
        {
            get { return _App_Token; }
            set { _App_Token = value; }
        }
        private string _Api_ID;
        public string Api_ID
        {
            get { return _Api_ID; }
            set { _Api_ID = value; }
        }
        private string _Api_Version;
        public string Api_Version
        {
            get { return _Api_Version; }
            set { _Api_Version = value; }
        }
        /// <summary>
        /// Time_Stamp is a string, so its format is whatever the caller supplies.
        /// </summary>
        private string _Time_Stamp;
        public string Time_Stamp
        {
            get { return _Time_Stamp; }
            set { _Time_Stamp = value; }
        }
        private string _Sign_Method;
        public string Sign_Method
        {
            get { return _Sign_Method; }
            set { _Sign_Method = value; }
        }
        /// <summary>
        /// Sign and Sign_Method are stored as given, so the signature is only as correct as the
        /// value the caller computes and assigns.
        /// </summary>
        private string _Sign;
        public string Sign
        {
            get { return _Sign; }
            set { _Sign = value; }
        }
        private string _Format;
        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }
        private string _Partner_ID;
        public string Partner_ID
        {
            get { return _Partner_ID; }
            set { _Partner_ID = value; }
        }
        /// <summary>
        /// Sys_ID sits in the header, while the request bodies also carry their own sysId. The two
        /// are set independently and nothing keeps them equal.
        /// </summary>
        private string _Sys_ID;
        public string Sys_ID
        {
            get { return _Sys_ID; }
            set { _Sys_ID = value; }
        }
        /// <summary>
        /// App_Pub_ID is a separate field from App_Sub_ID; both are plain strings.
        /// </summary>
        private string _App_Pub_ID;
        public string App_Pub_ID
        {
            get { return _App_Pub_ID; }
            set { _App_Pub_ID = value; }
        }
    }
    /// <summary>
    /// 查询会员验证接口请求
    /// </summary>
    public class VipCheckRequestEntity
    {
        /// <summary>
        /// The check request is keyed by memberCode, whereas the points requests take memberId;
        /// CheckMemberData returns a memberId.
        /// </summary>
        private string _memberCode;
        public string memberCode
        {
            get { return _memberCode; }
            set { _memberCode = value; }
        }
    }
    /// <summary>
    /// Has the same four envelope fields as the other responses, but here RETURN_DATA holds the
    /// member record itself rather than a wrapper with a data member.
    /// </summary>
    public class CheckMemberResponse
    {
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

       private CheckMemberData _RETURN_DATA;
        public CheckMemberData RETURN_DATA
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
    /// 会员验证实体
    /// </summary>
    public class CheckMemberData
    {
        private string _memberId;
        public string memberId
        {
            get { return _memberId; }
            set { _memberId = value; }
        }
        private string _memberName;
        public string memberName
        {
            get { return _memberName; }
            set { _memberName = value; }
        }
        private string _gender;
        public string gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        /// <summary>
        /// memberLevel and memberStatus are strings with no codes defined in this code, so they
        /// pass through uninterpreted.
        /// </summary>
        private string _memberLevel;
        public string memberLevel
        {
            get { return _memberLevel; }
            set { _memberLevel = value; }
        }
        private string _memberStatus;
        public string memberStatus
        {
            get { return _memberStatus; }
            set { _memberStatus = value; }
        }
        /// <summary>
        /// birthDay is a string; no date parsing or validation happens here.
        /// </summary>
        private string _birthDay;
        public string birthDay
        {
            get { return _birthDay; }
            set { _birthDay = value; }
        }
    }

}
