using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WorkFlowLib
{
    /// <summary>
    /// 名称：流程步骤
    /// </summary>
    public class WorkFlowStep : BusinessBase
    {
        public WorkFlowStep() : base("WF_FlowStep")
        {
        }

        /// <summary>
        /// 步骤的作用角色：该步骤按“特定职位”（WF_StepUser.UserType=1，职位取参数10400501）设置的职位值，逗号分隔
        /// </summary>
        public string findPanel(string flowID, string stepID)
        {
            string strSQL = "Select UserID From WF_StepUser WITH(NOLOCK) Where FlowID=@FlowID And StepID=@StepID And UserType=1 Order By UserID";
            ParameterList pm = new ParameterList();
            pm.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(flowID));
            pm.addParameter("@StepID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(stepID));
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pm, dt);
            string roles = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                roles += (roles.Length > 0 ? "," : "") + PublicFuction.CNullToStr(dr["UserID"]);
            }
            return roles;
        }
    }
}
