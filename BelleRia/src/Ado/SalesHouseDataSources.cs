namespace BelleRia.Ado
{
    /// <summary>
    /// 售楼数据来源（客户资料导入）
    /// </summary>
    public class SalesHouseDataSources
    {
        /// <summary>
        /// 导入方式
        /// </summary>
        public enum UploadType
        {
            /// <summary>按样表分表导入客户信息</summary>
            seperateCustomerInfo = 0
        }
    }
}
