/*
 * Keeps a purchase bill (SH_MaterialBuyBill) in step with its approval process by writing the
 * bill's TaskID, IsCheck, BillState, ApproveResult and approver fields. DoCustomBusiness runs on
 * each step: while the task is open it links the bill to the task, and once the task finishes it
 * records approval. Approved also records approval, after looking up the RecordID from the form
 * table by TaskID. Reject, TaskDelete and RecedeRestart pass an action name to UpdateRecord(int,
 * string), which finds the RecordID itself in SQL. Both the approval and the action paths read the
 * handler's own TaskID rather than a passed-in value.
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
    /// <summary>
    /// Keeps a purchase bill (SH_MaterialBuyBill) in step with its approval process. The bill's
    /// RecordID is read from the same BPM_标准_物料申购审核 form as the purchase request.
    /// </summary>
    public class MaterialBuyBill : CustomBPMHandler
    {
        public MaterialBuyBill() { processName = ""; }

        public MaterialBuyBill(int taskid) : base(taskid) { processName = ""; }

        public MaterialBuyBill(int taskid, string processName) : base(taskid, processName) { processName = ""; }


        /// <summary>
        /// Each of these three overrides passes the handler's TaskID and an action name to
        /// UpdateRecord(int, string). It returns the database message when Code is not 100, or an
        /// empty string on success.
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
        public override string TaskDelete(bool fromBPM)
        {
            ReturnCode rc = UpdateRecord(Convert.ToInt32(TaskID), "Delete");
            if (rc.Code != 100)
            {
                return rc.Message;
            }
            return "";
        }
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
        /// While the task is open, this only links the bill to the task and does not change
        /// IsCheck. When the task finishes, approval is recorded.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            XmlNode RecordIDNode = doc.SelectSingleNode("XForm/FormData/BPM_标准_物料申购审核/RecordID");
            // Linking needs IsFinished to be exactly "0". Any other text, such as an empty string,
            // skips this branch and also the finish branch below.
            if (IsFinished.Equals("0") && RecordIDNode != null && !RecordIDNode.InnerText.Equals("") && !TaskID.Equals("") && !TaskID.Equals("-1"))
            {
                // Convert.ToInt32 throws on non-numeric RecordID text.
                int RecordID = Convert.ToInt32(RecordIDNode.InnerText);
                ReturnCode rc = new ReturnCode();
                rc = UpdateRecordInfo(RecordID, Convert.ToInt32(TaskID));
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
            }
            // The TaskID and StepID passed on here are not read by the approval overload. It
            // builds its approver query from the handler's own TaskID.
            if (IsFinished.Equals("1") && RecordIDNode != null && !RecordIDNode.InnerText.Equals(""))
            {
                int ApproveResult = 1;
                int RecordID = Convert.ToInt32(RecordIDNode.InnerText);
                ReturnCode rc = new ReturnCode();
                rc = UpdateRecord(RecordID, 1, TaskID, StepID, ApproveResult);//审核通过
                if (rc.Code != 100)
                {
                    return rc.Message;
                }
            }
            return "";
        }

        /// <summary>
        /// Only the bill's TaskID is written here. IsCheck, approval fields and BillState stay as
        /// they are until the finish, reject, delete or restart paths change them.
        /// </summary>
        private ReturnCode UpdateRecordInfo(int id, int taskId)
        {
            string strSQL = "update SH_MaterialBuyBill set TaskID=@TaskID where ID=@RecordID";
            ParameterList ParaList = new ParameterList();
            ParaList.addParameter("@TaskID", SqlDbType.Int, 0, taskId);
            ParaList.addParameter("@RecordID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute(strSQL, ParaList);
        }

        private ReturnCode UpdateRecord(int id, int Status, string TaskID, string StepID)
        {
            SystemParamValue spv = new SystemParamValue();
            string BPDNNmae = spv.getParamValue("100801", "2");

            string strSQL = "";
            strSQL += "update SH_MaterialBuyBill set IsCheck=@Status where ID=@RecordID";
            ParameterList ParaList = new ParameterList();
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
            // The approver is the owner of the highest StepID that is not a merge, split or end
            // node and has an OwnerAccount. For example, if step 3 is an approval step owned by an
            // account and step 4 is 结束, step 3 is chosen. With no match, @UserID stays null and
            // ApproverID is cleared.
            strSQL += " select @UserID=UserID from System_Users a left join " + BPDNNmae + "..BPMInstProcSteps b on b.OwnerAccount = a.Account where b.TaskID=" + this.TaskID + " and b.StepID=(select max(stepid) from " + BPMDBSetting.DBName + "..BPMInstProcSteps bb where bb.taskid= b.TaskID and bb.NodeName <>'合流'and bb.NodeName <>'分流'and bb.NodeName <>'结束' and bb.OwnerAccount is not null) ";
            // BillState 1 is set on approval and on rejection alike, so BillState alone does not
            // tell the two apart; ApproveResult 1 or 0 does.
            strSQL += "update SH_MaterialBuyBill set BillState=1,IsCheck=@Status,ApproveDate=getdate(),ApproveResult= " + ApproveResult + ",ApproverID=@UserID where ID=@RecordID;";
            ParameterList ParaList = new ParameterList();

            // Only Status and RecordID go in as parameters. ApproveResult and TaskID are
            // concatenated into the SQL text.
            ParaList.addParameter("@Status", SqlDbType.Int, 0, Status);

            ParaList.addParameter("@RecordID", SqlDbType.BigInt, 0, id);

            return DataSource.Execute(strSQL, ParaList);
        }
        private ReturnCode UpdateRecord(int TaskID, string TypeName)
        {
            SystemParamValue spv = new SystemParamValue();
            string BPDNNmae = spv.getParamValue("100801", "2");

            string strSQL = "";
            strSQL += " declare @RecordID bigint ";
            // @RecordID comes from the form row for this task. With no row it stays null, so the
            // update that follows matches no bill. A TypeName other than the three handled runs
            // only this select.
            strSQL += " select @RecordID=RecordID from " + BPDNNmae + "..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID + " ";

            if (TypeName == "Reject")
            {
                strSQL += " declare @UserID bigint";
                strSQL += " select @UserID=UserID from System_Users a left join " + BPDNNmae + "..BPMInstProcSteps b on b.OwnerAccount = a.Account where b.TaskID=" + TaskID + " and b.StepID=(select max(stepid) from " + BPMDBSetting.DBName + "..BPMInstProcSteps bb where bb.taskid= b.TaskID and bb.NodeName <>'合流'and bb.NodeName <>'分流'and bb.NodeName <>'结束' and bb.OwnerAccount is not null) ";
                // On rejection the bill is marked checked with ApproveResult 0. The approver is
                // picked the same way as in the approval overload.
                strSQL += "update SH_MaterialBuyBill set BillState=1,IsCheck='1',ApproveResult='0',ApproveDate=getdate(),ApproverID=@UserID where ID=@RecordID";
            }// 退回
            // Delete resets TaskID to 0, IsCheck to 0 and ApproveResult to 100, and clears the
            // approval fields. BillState is left unchanged.
            if (TypeName == "Delete")
                strSQL += "update SH_MaterialBuyBill set TaskID='0',IsCheck='0',ApproveResult='100',ApproveDate=null,ApproverID=null where ID=@RecordID"; //变更
            // A send-back only sets IsCheck to 0. TaskID, BillState and the approval fields are
            // kept, so the bill stays linked to the task.
            if (TypeName == "RecedeRestart")
            {
                strSQL += "update SH_MaterialBuyBill set IsCheck='0' where ID=@RecordID";
                //回退--修改为未审核的状态
            }

            // The list stays empty because TaskID is written straight into the SQL text and
            // @RecordID is declared inside the batch.
            ParameterList ParaList = new ParameterList();

            return DataSource.Execute(strSQL, ParaList);
        }
        #endregion
        /// <summary>
        /// The bill is updated only when exactly one form row matches the task. Otherwise this
        /// returns success without changes.
        /// </summary>
        public override string Approved()
        {
            // The form table is read through BPMDBSetting.DBName here, whereas the action path
            // reads it through the database name taken from system parameter 100801.
            string strSQL1 = " select RecordID from " + BPMDBSetting.DBName + "..BPM_标准_物料申购审核 a where a.TaskID=" + TaskID;
            DataTable dt1 = new System.Data.DataTable();
            DataSource.Query(strSQL1, null, dt1);

            int recordID = 0;
            if (dt1.Rows.Count == 1)
            {
                recordID = PublicFuction.CNullToInt(dt1.Rows[0][0]);
                // The empty TaskID and StepID strings are not read by the overload. The approver
                // is still found through the handler's TaskID.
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
