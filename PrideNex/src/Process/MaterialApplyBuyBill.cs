/*
 * Keeps the purchase-request bill rows in SH_MaterialApplyBuyBill in step with the BPM task that
 * approves them. DoCustomBusiness runs on workflow steps and reads the bill's RecordID from the
 * posted XForm. While the task is unfinished it links the bill to the task and sets IsCheck from
 * the IsEditMaterial flag. When the task finishes, it stamps the approval fields. Reject,
 * TaskDelete and RecedeRestart instead find the bill ID in the BPM form table by task ID and apply
 * one fixed status change each, and Approved does the same lookup before stamping approval. Every
 * override returns an empty string on success, or the Message of the first ReturnCode whose Code
 * is not 100.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using BelleRia.Ado;

namespace PrideNex.Process
{
    public class MaterialApplyBuyBill : CustomBPMHandler
    {
        public MaterialApplyBuyBill() { processName = ""; }

        public MaterialApplyBuyBill(int taskid) : base(taskid) { processName = ""; }

        public MaterialApplyBuyBill(int taskid, string processName) : base(taskid, processName) { processName = ""; }


        /// <summary>
        /// Rejection marks the bill as checked (IsCheck 1) with ApproveResult 0, and records the
        /// owner of the task's latest real step as both checker and approver.
        /// </summary>
        public override string Reject(bool fromBPM)
        {
            ReturnCode rc = UpdateRecord(Convert.ToInt32(TaskID), "Reject");
            if (rc.Code != 100)
            {
                return rc.Message;
            }
            return "";
        }
        /// <summary>
        /// Deleting the task detaches the bill: TaskID goes back to 0, IsCheck to 0 and
        /// ApproveResult to 100, and the check and approval dates and users are cleared.
        /// </summary>
        public override string TaskDelete(bool fromBPM)
        {
            ReturnCode rc = UpdateRecord(Convert.ToInt32(TaskID), "Delete");
            if (rc.Code != 100)
            {
                return rc.Message;
            }
            return "";
        }
        /// <summary>
        /// Restarting after a recede only returns IsCheck to 0 and leaves the approval columns as
        /// they were.
        /// </summary>
        public override string RecedeRestart(bool fromBPM)
        {
            ReturnCode rc = UpdateRecord(Convert.ToInt32(TaskID), "RecedeRestart");
            if (rc.Code != 100)
            {
                return rc.Message;
            }
            return "";
        }

        #region 自定义子程 2014/06/04
        /// <summary>
        /// The two blocks are independent and are chosen by IsFinished; any value other than "0" or
        /// "1" changes nothing and returns "". For example, with IsFinished "0", RecordID "15",
        /// TaskID "230" and IsEditMaterial "1", bill 15 gets TaskID 230 and then IsCheck 0.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // A missing node gives null here, and both blocks test for that before reading
            // InnerText.
            XmlNode RecordIDNode = doc.SelectSingleNode("XForm/FormData/BPM_标准_物料申购审核/RecordID");
            XmlNode EditMaterialNode = doc.SelectSingleNode("XForm/FormData/BPM_标准_物料申购审核/IsEditMaterial");
            // An empty TaskID or "-1" means no real task exists yet, so the bill is not linked or
            // touched in that case.
            if (IsFinished.Equals("0") && RecordIDNode != null && !RecordIDNode.InnerText.Equals("") && !TaskID.Equals("") && !TaskID.Equals("-1"))
            {
                // Convert.ToInt32 throws on non-numeric text, so RecordID must hold a plain
                // integer.
                int RecordID = Convert.ToInt32(RecordIDNode.InnerText);
                ReturnCode rc = new ReturnCode();
                // The task link is written first, and a failure here returns before IsCheck is
                // changed.
                rc = UpdateRecordInfo(RecordID, Convert.ToInt32(TaskID));
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
                // If IsEditMaterial is missing or holds anything but "", "0" or "1", the TaskID is
                // still stored but IsCheck keeps its value.
                if (EditMaterialNode != null)
                {
                    if (EditMaterialNode.InnerText.Equals("0") || EditMaterialNode.InnerText.Equals(""))
                    {
                        rc = UpdateRecord(RecordID, 2, TaskID, StepID);
                        if (rc.Code != 100)
                        {
                            return rc.Message;
                        }
                    }
                    else if (EditMaterialNode.InnerText.Equals("1"))
                    {
                        rc = UpdateRecord(RecordID, 0, TaskID, StepID);
                        if (rc.Code != 100)
                        {
                            return rc.Message;
                        }
                    }
                }
            }
            // The finishing block has no TaskID guard, because the approval overload filters on
            // the handler's own TaskID property.
            if (IsFinished.Equals("1") && RecordIDNode != null && !RecordIDNode.InnerText.Equals(""))
            {
                int ApproveResult = 1;
                int RecordID = Convert.ToInt32(RecordIDNode.InnerText);
                ReturnCode rc = new ReturnCode();
                // This calls the approval overload with Status 1 and ApproveResult 1.
                rc = UpdateRecord(RecordID, 1, TaskID, StepID, ApproveResult);
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
            }
            return "";
        }

        private ReturnCode UpdateRecordInfo(int id, int taskId)
        {
            string strSQL = "update SH_MaterialApplyBuyBill set TaskID=@TaskID where ID=@RecordID";
            ParameterList ParaList = new ParameterList();
            ParaList.addParameter("@TaskID", SqlDbType.Int, 0, taskId);
            // The int id is sent as BigInt to match the bill's ID column.
            ParaList.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(strSQL, ParaList);
        }

        private ReturnCode UpdateRecord(int id, int Status, string TaskID, string StepID)
        {
            SystemParamValue spv = new SystemParamValue();
            // The parameter value is a database name, which is concatenated as the prefix of the
            // cross-database "..BPMInstProcSteps" reference.
            string BPDNNmae = spv.getParamValue("100801", "2");

            string strSQL = "";
            strSQL += " declare @UserID bigint ";
            // @UserID comes from the owner account of the step with the highest StepID for this
            // task, skipping steps whose NodeName is one of the three flow-control names. That
            // account is matched to System_Users.Account. If no step or user matches, @UserID
            // stays NULL.
            strSQL += " select @UserID=UserID from System_Users a left join " + BPDNNmae + "..BPMInstProcSteps b on b.OwnerAccount = a.Account where b.TaskID=@TaskID and b.StepID=(select max(stepid) from "+BPMDBSetting.DBName+"..BPMInstProcSteps bb where bb.taskid= b.TaskID and bb.NodeName <>'合流'and bb.NodeName <>'分流'and bb.NodeName <>'结束') ";
            // Status arrives as 2 or 0 from DoCustomBusiness, depending on IsEditMaterial.
            strSQL += "update SH_MaterialApplyBuyBill set IsCheck=@Status where ID=@RecordID";
            ParameterList ParaList = new ParameterList();
            // TaskID is bound as a VarChar(100) string and compared against b.TaskID in the step
            // lookup.
            ParaList.addParameter("@TaskID", SqlDbType.VarChar, 100, TaskID);
            ParaList.addParameter("@Status", SqlDbType.Int, 0, Status);

            ParaList.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(strSQL, ParaList);
        }
        //审核
        private ReturnCode UpdateRecord(int id, int Status, string TaskIDstring, string StepID, int ApproveResult)
        {
            SystemParamValue spv = new SystemParamValue();
            string BPDNNmae = spv.getParamValue("100801", "2");

            string strSQL = "";
            strSQL += " declare @UserID bigint ";
            // The task filter inlines this.TaskID rather than the string argument, so Approved can
            // pass empty strings and still resolve the approver.
            strSQL += " select @UserID=UserID from System_Users a left join " + BPDNNmae + "..BPMInstProcSteps b on b.OwnerAccount = a.Account where b.TaskID=" + this.TaskID + " and b.StepID=(select max(stepid) from " + BPMDBSetting.DBName + "..BPMInstProcSteps bb where bb.taskid= b.TaskID and bb.NodeName <>'合流'and bb.NodeName <>'分流'and bb.NodeName <>'结束') ";
            // Checker and approver both receive the looked-up @UserID, both dates take the server
            // time, and ApproveResult is inlined as a number.
            strSQL += "update SH_MaterialApplyBuyBill set IsCheck=@Status,CheckDate=getdate(),CheckerID=@UserID,ApproveDate=getdate(),ApproveResult= " + ApproveResult + ",ApproverID=@UserID where ID=@RecordID;";
            if (new SystemParamValue().getParamValue("3050201515","1")=="1")//物料申购审核时 产生和成功价单价不一致的更新成功价单价的值
            {
                // This runs in the same batch after the header update, and copies each detail's
                // CheckPrice into Price, with a NULL CheckPrice becoming 0.
                strSQL += "update SH_MaterialApplyBuyBillDetail set Price=IsNull(CheckPrice,0) where MaterialApplyBuyBillID=@RecordID;";
            }
            // Only @Status and @RecordID are bound; @UserID is declared and filled inside the
            // batch itself.
            ParameterList ParaList = new ParameterList();
            
            ParaList.addParameter("@Status", SqlDbType.Int, 0, Status);

            ParaList.addParameter("@RecordID", SqlDbType.BigInt, 0, id);

            return DataSource.Execute(strSQL, ParaList);
        }
        /// <summary>
        /// 不通过不审核直接提交时用
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="TypeName"></param>
        /// <returns></returns>
        private ReturnCode UpdateRecord(int TaskID, string TypeName)
        {
            SystemParamValue spv = new SystemParamValue();
            string BPDNNmae = spv.getParamValue("100801", "2");

            string strSQL = "";
            strSQL += " declare @RecordID bigint ";
            // If the form table has no row for the task, @RecordID stays NULL and the update below
            // matches no bill.
            strSQL += " select @RecordID=RecordID from " + BPDNNmae + "..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID + " ";

            // TypeName picks at most one update statement; any other value runs only the lookup
            // and changes nothing.
            if (TypeName == "Reject")
            {
                strSQL += " declare @UserID bigint";
                strSQL += " select @UserID=UserID from System_Users a left join " + BPDNNmae + "..BPMInstProcSteps b on b.OwnerAccount = a.Account where b.TaskID=" + TaskID + " and b.StepID=(select max(stepid) from " + BPMDBSetting.DBName + "..BPMInstProcSteps bb where bb.taskid= b.TaskID and bb.NodeName <>'合流'and bb.NodeName <>'分流'and bb.NodeName <>'结束') ";
                // The quoted values '1' and '0' are converted by SQL Server to the numeric column
                // types.
                strSQL += "update SH_MaterialApplyBuyBill set IsCheck='1',CheckDate=getdate(),ApproveResult='0',ApproveDate=getdate(),ApproverID=@UserID,CheckerID=@UserID where ID=@RecordID";
            }// 退回
            if (TypeName == "Delete")
                strSQL += "update SH_MaterialApplyBuyBill set TaskID='0',IsCheck='0',CheckDate=null,ApproveResult='100',ApproveDate=null,ApproverID=null,CheckerID=null where ID=@RecordID"; //变更
            if (TypeName == "RecedeRestart")
            {
                strSQL += "update SH_MaterialApplyBuyBill set IsCheck='0' where ID=@RecordID";
                //回退--修改为未审核的状态
            }

            // The parameter list is empty because every value is either inlined or declared inside
            // the batch.
            ParameterList ParaList = new ParameterList();

            return DataSource.Execute(strSQL, ParaList);
        }
        #endregion
        /// <summary>
        /// Unlike the other lookups, this reads the form table from BPMDBSetting.DBName. It acts
        /// only when exactly one form row exists, so zero or several rows return "" without
        /// touching any bill.
        /// </summary>
        public override string Approved()
        {
            string strSQL1 = " select RecordID from " + BPMDBSetting.DBName + "..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID;
            DataTable dt1 = new System.Data.DataTable();
            DataSource.Query(strSQL1, null, dt1);

            int recordID = 0;
            if (dt1.Rows.Count == 1)
            {
                recordID = PublicFuction.CNullToInt(dt1.Rows[0][0]);
                // Status 1 and ApproveResult 1 give the same approval stamp as a finishing
                // DoCustomBusiness call.
                ReturnCode rc = UpdateRecord(recordID, 1, "", "", 1);
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
            }
            return "";
        }
    }
}
