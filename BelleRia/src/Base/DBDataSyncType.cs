namespace BelleRia.Base
{
    /// <summary>
    /// 数据同步方式（DBDataSync 构造参数，任一值都开启迁移模式）
    /// </summary>
    public enum DBDataSyncType
    {
        Update = 0,
        Add = 1
    }

    /// <summary>
    /// 数据同步结果（PrecinctDataSync 等返回 1 成功、0 失败）
    /// </summary>
    public enum DBDataSyncResultType
    {
        Fail = 0,
        Succeed = 1
    }
}
