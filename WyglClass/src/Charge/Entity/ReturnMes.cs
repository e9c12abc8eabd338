namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// Reply to a daily-closing submission. success is text, not a bool, so test it by string
    /// value.
    /// </summary>
    public class ReturnMes
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public string success { get; set; }
        /// <summary>
        /// 日结请求ID
        /// </summary>
        public string requestid { get; set; }
        /// <summary>
        /// 注解
        /// </summary>
        public string message { get; set; }
    }
}
