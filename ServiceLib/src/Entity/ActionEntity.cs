namespace ServiceLib.Entity
{
    using System;
    using System.Collections.Generic;
    using BelleRia.Base;

    /// <summary>
    /// 实体类
    /// </summary>
    public class ActionEntity : NSEntityBase
    {
        #region 构造方法

        /// <summary>
        /// 构造类
        /// </summary>
        public ActionEntity() { }
        #endregion

        #region Property

        /// <summary>
        /// One workflow action; an instance can also serve as a step container whose Buttons list
        /// holds further ActionEntity objects.
        /// </summary>
        private Int64 flowid = 0;
        /// <summary>
        /// 流程ID
        /// </summary>
        public Int64 FlowId
        {
            get { return flowid; }
            set { flowid = value; }
        }

        private Int64 stepid = 0;
        /// <summary>
        /// 步骤ID
        /// </summary>
        public Int64 StepId
        {
            get { return stepid; }
            set { stepid = value; }
        }

        private Int64 actionid = 0;
        /// <summary>
        /// 动作ID
        /// </summary>
        public Int64 ActionId
        {
            get { return actionid; }
            set { actionid = value; }
        }

        private Int64 jumpstep = 0;
        /// <summary>
        /// 跳转的步骤ID
        /// </summary>
        public Int64 JumpStep
        {
            get { return jumpstep; }
            set { jumpstep = value; }
        }

        private String action_name = "";
        /// <summary>
        /// 动作名称
        /// </summary>
        public String ActionName
        {
            get { return action_name; }
            set { action_name = value; }
        }

        /// <summary>
        /// Free-text type code; per the summary a DISPOSAL action carries an external procedure
        /// whose call gets the flow, step and action IDs as parameters.
        /// </summary>
        private String actiontype = "";
        /// <summary>
        /// 动作类型 DISPOSAL 外部过程 解析过程和参数 (exec 1 流程ID 2步骤ID  3动作ID 4动作外部过程) LASTSTEP
        /// </summary>
        public String ActionType
        {
            get { return actiontype; }
            set { actiontype = value; }
        }

        private String actionflag = "";
        /// <summary>
        /// 按钮标志
        /// </summary>
        public String ActionFlag
        {
            get { return actionflag; }
            set { actionflag = value; }
        }
        private Int32 _fixstepuserway = 0;
        /// <summary>
        /// 步骤用户来源方式设置
        /// </summary>
        public Int32 FixStepUserWay
        {
            get { return _fixstepuserway; }
            set { _fixstepuserway = value; }
        }
        /// <summary>
        /// Kept as a string, not a number; the stored value may list several interface codes, as
        /// the comma-separated LIKE match on WF_FlowStep.InterfaceID in ServiceBusiness shows.
        /// </summary>
        private String _interfaceid = "";
        /// <summary>
        /// 动作对应的功能界面（1-分派处理 2-分包商预算列表 3-分包商预算审批 4-分派处理操作页面&amp;专业经理指派页面 7-第三方预算列表 8-新增第三方预算 9-第三方预算审批 10-提交预算 11-提交结算 12-确定结算 13-第三方结算申请 14-业主结算审批 15-客户服务专员确单界面  16-第三方审核申请 17-编辑处理状况 18-添加处理状况 19-请款单审核）
        /// </summary>
        public String InterfaceID
        {
            get { return _interfaceid; }
            set { _interfaceid = value; }
        }
        private String _stepflag = "";
        /// <summary>
        /// 步骤标志
        /// </summary>
        public String StepFlag
        {
            get { return _stepflag; }
            set { _stepflag = value; }
        }

        /// <summary>
        /// Child actions for a step; starts empty, not null.
        /// </summary>
        private List<ActionEntity> btns = new List<ActionEntity>();
        /// <summary>
        /// 按钮集合
        /// </summary>
        public List<ActionEntity> Buttons
        {
            get { return btns; }
            set { btns = value; }
        }
        #endregion
    }
}
