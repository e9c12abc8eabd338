namespace ProjectManagerLib.WeekPlan.Common
{
    /// <summary>
    /// 计划状态
    /// </summary>
    public enum PlanStatus
    {
        /// <summary>
        /// 未指定
        /// </summary>
        None = 0,
        /// <summary>
        /// 草稿
        /// </summary>
        Draft = 1,
        /// <summary>
        /// 已发布
        /// </summary>
        Published = 2
    }

    /// <summary>
    /// 计划变更的类型
    /// </summary>
    public enum PlanChangeType
    {
        /// <summary>
        /// 计划内容
        /// </summary>
        Content = 1,
        /// <summary>
        /// 计划总结
        /// </summary>
        Summary = 2,
        /// <summary>
        /// 计划状态
        /// </summary>
        Status = 3
    }
}
