namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 销售订单导入返回的明细项（shead.ret 列表的元素）
    /// </summary>
    public class ret
    {
        /// <summary>
        /// 返回信息
        /// </summary>
        public string retMessage { get; set; }
    }

    /// <summary>
    /// 凭证分录信息（VoucherForLSModel.info 列表的元素）
    /// </summary>
    public class info
    {
    }

    /// <summary>
    /// 分录的辅助核算信息（details.ass 列表的元素）
    /// </summary>
    public class ass
    {
    }
}
