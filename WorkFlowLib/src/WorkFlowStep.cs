/*
 * Looks up which interfaces a workflow step acts on by reading the InterfaceID text of the
 * WF_FlowStep row that matches the given flow and step.
 */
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
        /// 步骤的作用界面（WF_FlowStep.InterfaceID：逗号分隔的界面编号，如 9 回访、21 先锋式流程），没有时为空串
        /// </summary>
        public string findPanel(string flowID, string stepID)
        {
            string strSQL = "Select InterfaceID From WF_FlowStep WITH(NOLOCK) Where FlowID=@FlowID And StepID=@StepID";
            ParameterList pm = new ParameterList();
            // Both IDs arrive as strings and are converted to 64-bit integers to match the BigInt
            // parameters.
            pm.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(flowID));
            pm.addParameter("@StepID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(stepID));
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pm, dt);
            // Only the first matching row is read, and with no match the result is an empty
            // string, never null.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["InterfaceID"]) : string.Empty;
        }
    }
}
