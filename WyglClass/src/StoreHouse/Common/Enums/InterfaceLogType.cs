namespace WyglClass.StoreHouse.Common.Enums
{
    /// <summary>
    /// NC接口日志类型（SH_InterfaceLog.InterfaceType）
    /// </summary>
    public enum InterfaceLogType
    {
        /// <summary>单据同步NC</summary>
        单据同步 = 1,
        /// <summary>资产同步NC</summary>
        资产同步 = 2,
        /// <summary>附件转存NC</summary>
        附件上传 = 3,
        /// <summary>附件上传财务共享影像</summary>
        影像上传 = 4
    }
}
