namespace BelleRia
{
    /// <summary>
    /// 用户变更历史类型（System_Users_HistoryInsert 的 @ChangeType）
    /// </summary>
    public enum EUserHistoryChangeType
    {
        Create = 1,
        Modify = 2,
        Delete = 3
    }

    /// <summary>
    /// 部门变更历史类型（System_Department_HistroyInsert 的 @ChangeType）
    /// </summary>
    public enum EDepartmentHistoryChangeType
    {
        Create = 1,
        Modify = 2,
        Delete = 3
    }
}
