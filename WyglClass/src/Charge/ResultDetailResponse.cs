namespace WyglClass.Charge

{
    /// <summary>
    /// One reconciliation result per fee item. Only AMOUNT is numeric, so FINTIME keeps whatever
    /// format the sender uses.
    /// </summary>
    public class ResultDetailResponse
    {

        /// <summary>
        /// 费项代码
        /// </summary>
        public string SN
        {
            get;
            set;
        }

        /// <summary>
        /// 返回码
        /// </summary>
        public string RET_CODE
        {
            get;
            set;
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ERR_MSG
        {
            get;
            set;
        }

        /// <summary>
        /// 对账时间
        /// </summary>
        public string FINTIME
        {
            get;
            set;
        }

        /// <summary>
        /// 交易成功总金额
        /// </summary>
        public decimal AMOUNT
        {
            get;
            set;
        }


    }
}
