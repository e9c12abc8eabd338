/*
 * Adds two direct edits of the BPM instance tables for the 工作联系单 process. On a save of a form that
 * has already been saved, DoCustomBusiness closes a pending 抄送部门处理 step through
 * DoWorkContactCarbonCopy. DoWorkContactSign, which is called separately, can clone the step that
 * a 签收回复 step routes to when another step already routes there. Both run on a connection built
 * from HandleMinoFenOA.BPMConnectionString, treat any return code other than 100 as failure and
 * return that code's message.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.BPMWorkFlow;
using Obtelix.Interface;
using System.Data.SqlClient;
using BelleRia.Base;
namespace PrideNex.Process
{
    /// <summary>
    /// 工作联系单流程
    /// </summary>
    public class WorkContact : CustomBPMHandler
    {
        public WorkContact()
        {
            this.processName = "工作联系单";
        }
        public WorkContact(int taskid)
            : base(taskid)
        {
            this.processName = "工作联系单";
        }
        public WorkContact(int taskid, string processName)
            : base(taskid, processName)
        { }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            ReturnCode rc = null;
            // Only a save with isSaved "1" and a step ID triggers the carbon-copy close; posts and
            // first saves return an empty string.
            if (Method.ToLower() == "save")
            {
                if (isSaved == "1" && StepID != "")
                {
                    rc = DoWorkContactCarbonCopy(StepID);
                    if (rc.Code != 100)
                    {
                        return rc.Message;
                    }
                }
            }
            return "";
        }


        /// <summary>
        /// 更新抄送部门处理节点为完结
        /// </summary>
        /// <param name="stepid"></param>
        /// <returns></returns>
        private ReturnCode DoWorkContactCarbonCopy(string stepid)
        {
            // Acts only when the step is still open and belongs to the 抄送部门处理 node of this
            // process. It sets FinishAt to the current time and records a routing row from -1 to
            // the step itself. For any other step the batch changes nothing.
            string sqlstr = @"if (exists (select 1 from BPMInstProcSteps where StepID = @stepid and FinishAt is null and ProcessName ='工作联系单' and NodeName ='抄送部门处理')) 
begin 
     update BPMInstProcSteps set FinishAt = getdate() where StepID = @stepid 
     insert into BPMInstRouting(TaskID,FromStepID,ToStepID) 
     select TaskID,-1,StepID from BPMInstProcSteps where StepID = @stepid 
end ";
            ParameterList paramlist = new ParameterList();
            paramlist.addParameter("@stepid", SqlDbType.Int, 0, stepid);
            string conn = HandleMinoFenOA.BPMConnectionString;
            SqlConnection sqlConnection = new SqlConnection(conn);
            ReturnCode rc = DataSource.Execute(sqlConnection, sqlstr, paramlist);
            return rc;
        }

        /// <summary>
        /// 自动签收回复
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="Method"></param>
        /// <param name="IsFinished"></param>
        /// <param name="doc"></param>
        /// <param name="isSaved"></param>
        public string DoWorkContactSign(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // Runs only for a non-save method on an unsaved, unfinished form that has a step ID
            // and a TaskID of "-1"; every other call returns an empty string.
            if (Method.ToLower() != "save" && isSaved == "0" && IsFinished == "0" && StepID != "" && TaskID == "-1")
            {
                // The copy happens only when the 签收回复 step's target is also reached from some
                // other step that is not -1. In that case one target step, chosen by TOP 1 with no
                // ordering, is copied as a new step received now, and SCOPE_IDENTITY gives its new
                // ID. Every routing row from this step is then pointed at the copy, so this branch
                // gets its own target.
                string sqlCommand = @"if (exists (select 1 from BPMInstProcSteps where StepID = @stepid and ProcessName = '工作联系单' and NodeName = '签收回复' )) 
begin 
     if (exists (select * from BPMInstRouting where ToStepID in (select ToStepID from BPMInstRouting where FromStepID = @stepid ) and FromStepID <> @stepid and FromStepID <> -1  )) 
     begin 
         declare @ReturnStepID int  
         insert into BPMInstProcSteps(TaskID,ProcessName,NodeName,OwnerPositionID,OwnerAccount,ReceiveAt,SelAction,Share,Memo,HumanStep,AgentAccount,HandlerAccount) 
         select TaskID,ProcessName,NodeName,OwnerPositionID,OwnerAccount,getdate(),SelAction,Share,Memo,HumanStep,AgentAccount,HandlerAccount from BPMInstProcSteps 
         where StepID in (select top 1 ToStepID from BPMInstRouting where FromStepID = @stepid) 
         set @ReturnStepID = SCOPE_IDENTITY() 
         update BPMInstRouting set ToStepID = @ReturnStepID where FromStepID = @stepid  
     end  
end ";
                ParameterList paramlist = new ParameterList();
                paramlist.addParameter("@stepid", SqlDbType.Int, 0, StepID);
                string conn = HandleMinoFenOA.BPMConnectionString;
                SqlConnection sqlConnection = new SqlConnection(conn);
                ReturnCode rc = DataSource.Execute(sqlConnection, sqlCommand, paramlist);
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
            }
            return "";
        }

    }
}
