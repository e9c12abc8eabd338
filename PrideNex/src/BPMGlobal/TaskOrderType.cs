namespace PrideNex.BPMGlobal
{
    /// <summary>
    /// 待办任务列表的排序方式（NSBPMTaskListCollection.Sort）
    /// </summary>
    public enum TaskOrderType
    {
        /// <summary>
        /// 创建时间，新的在前
        /// </summary>
        CreateTimeDesc = 0,
        /// <summary>
        /// 接收时间，新的在前
        /// </summary>
        ReveiceTimeDesc = 1,
        /// <summary>
        /// 紧急程度，高的在前，同级按接收时间新的在前
        /// </summary>
        UrgentLevelDesc = 2,
        /// <summary>
        /// 调度时间：紧急程度高的在前，同级按创建时间先后
        /// </summary>
        CreateTimeAsc = 3
    }
}
