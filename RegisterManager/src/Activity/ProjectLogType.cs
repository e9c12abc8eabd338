namespace RegisterManager.Activity
{
    /// <summary>
    /// 开发商（企业）项目操作日志类别
    /// </summary>
    public enum ProjectLogType
    {
        /// <summary>培训活动填报审核</summary>
        TrainingActivity = 1,
        /// <summary>信用信息预填报审核</summary>
        CreditInfoPre = 2,
        /// <summary>修改填报状态</summary>
        EdituReportingStatus = 3
    }
}
