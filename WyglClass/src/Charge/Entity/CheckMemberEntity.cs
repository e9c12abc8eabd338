namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 客户注册实体类
    /// </summary>
    public class CheckMemberEntity
    {
        /// <summary>
        /// Public field rather than property. Field-based serializers pick it up under this exact
        /// name.
        /// </summary>
        public CheckMemberRequest REQUEST;
    }

    /// <summary>
    /// 客户注册返回实体类
    /// </summary>
    public class CheckMemberRetEntity
    {
        /// <summary>
        /// Reply counterpart of the request wrapper, using the same field naming.
        /// </summary>
        public CheckMemberResponse RESPONSE;//会员验证返回结果集
    }

    /// <summary>
    /// 客户注册请求体
    /// </summary>
    public class CheckMemberRequest
    {
        /// <summary>
        /// Common header field. Its name is kept exactly as written for the exchanged format.
        /// </summary>
        public CommonHeader HRT_ATTRS;	//HRT系统请求公共头  
        public VipCheckRequestEntity REQUEST_DATA;//会员验证请求体
    }
}
