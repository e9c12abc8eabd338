namespace ServiceLib
{
    /// <summary>
    /// 服务单受理条件
    /// </summary>
    public class ServiceAcceptState
    {
        /// <summary>
        /// A new instance has IsCanAccept false and CanNotAcceptReason at the enum's default value.
        /// </summary>
        public ServiceAcceptState() { }

       

       

        #region 受理属性

        


        /// <summary>
        /// 是否可受理
        /// </summary>
        public bool IsCanAccept { get; set; }

        /// <summary>
        /// 不可受理原因
        /// </summary>
        public ECanNotAcceptReason CanNotAcceptReason { get; set; }

        #endregion

    }
}
