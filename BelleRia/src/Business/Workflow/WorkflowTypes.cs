namespace BelleRia.Business.Workflow
{
    /// <summary>
    /// 环节处理状态（WF_SubProgress.OperatorStatus）：0、1、2、3 为未完成，4、5、6 为已结束
    /// </summary>
    public enum OperatorStatusType : short
    {
        Unknown = 0,
        /// <summary>等待处理（正要开始）</summary>
        Wait = 3,
        /// <summary>完成</summary>
        Finish = 4,
        /// <summary>挂起</summary>
        Pend = 5,
        /// <summary>终止</summary>
        Stop = 6,
        /// <summary>重复（退回起始环节）</summary>
        Repeat = 7
    }

    /// <summary>
    /// 流程状态（WF_MainProgress.ProgressStatus）：1 至 4 为进行中，5 完成
    /// </summary>
    public enum ProgressStatusType : short
    {
        /// <summary>等待启动</summary>
        Wait = 0,
        /// <summary>运行</summary>
        Run = 1,
        /// <summary>催办</summary>
        Hasten = 2,
        /// <summary>暂停</summary>
        Pause = 3,
        /// <summary>完成</summary>
        Finish = 5,
        /// <summary>作废</summary>
        Cancel = 6
    }

    /// <summary>
    /// 动作类型（WF_StepAction.ActionFlag）
    /// </summary>
    public enum ActionFlagType : short
    {
        Unknown = 0,
        /// <summary>状态变更，流程不跳转（JumpStep 为状态值）</summary>
        ChangeStatus = 1,
        /// <summary>继续流程</summary>
        GoForward = 2,
        /// <summary>继续流程，不可退回</summary>
        GoForwardNoBack = 3,
        /// <summary>重复，回到起始环节</summary>
        Repeat = 4,
        /// <summary>结束流程</summary>
        FinishFlow = 5
    }

    /// <summary>
    /// 环节类型（WF_FlowStep.StepFlag）
    /// </summary>
    public enum StepStepFlag : short
    {
        /// <summary>起始环节</summary>
        Begin = 1,
        /// <summary>中间环节</summary>
        Middle = 0,
        /// <summary>结束环节</summary>
        End = 2
    }
}
