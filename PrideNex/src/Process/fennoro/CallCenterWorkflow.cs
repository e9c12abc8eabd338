/*
 * Drives a complaint-handling workflow against CRM records and sends text-message alerts to
 * handlers. DoCustomBusiness links the form's RecordID to the task and sets the record's status to
 * 2 while the task runs and 3 when it finishes. Outside the listed fill-in and submit steps, and
 * only on a non-save action, it also calls GetDataAndSendMsg. RecedeBack calls the same messaging
 * with an empty TaskID, which the query resolves from the step. TaskDelete clears the record's
 * task link and puts its status back to 1.
 */
using System;
using System.Text;
using BelleRia;


using System.Data;
using System.Xml;
using System.Data.SqlClient;
using BelleRia.BPMWorkFlow;
using System.Collections;
using Newtonsoft.Json;
using BelleRia.Ado;
using BelleRia.Base;
using ServiceLib.CallCenter;

namespace PrideNex.Process.fennoro
{
    public class CallCenterWorkflow : BelleRia.BPMWorkFlow.CustomBPMHandler
    {
        public CallCenterWorkflow()
        {
            this.processName = "投诉处理流程";
        }

        public CallCenterWorkflow(int taskid)
            : base(taskid)
        {
            this.processName = "投诉处理流程";
        }

        public CallCenterWorkflow(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        /// <summary>
        /// fromStepID is the step being left, and the query then looks for steps after it.
        /// </summary>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            
            GetDataAndSendMsg("", fromStepID.ToString());
            return "";
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            XmlNode node4 = doc.SelectSingleNode("XForm/Header/StepName");
            // The next if is the whole body of this one. Messages go out only when the step name
            // matches none of the listed names and the action is not a save.
            if (node4.InnerText!="填写投诉单"&& node4.InnerText != "填写表扬单" && node4.InnerText != "填写意见单" && node4.InnerText != "填写其他单" && node4.InnerText != "填写园区服务单" && node4.InnerText != "送审")
            if (isSaved == "0")
            {
                GetDataAndSendMsg(TaskID, StepID);
            }

    

            XmlNode recordIdNode = doc.SelectSingleNode("XForm/FormData/BPM_投诉处理单/RecordID");

            if (IsFinished.Equals("0"))
            {
               
                // Convert.ToInt32 throws on non-numeric text, so a malformed RecordID or TaskID
                // surfaces as an exception rather than a returned message.
                if (recordIdNode != null && !recordIdNode.InnerText.Equals("") && !TaskID.Equals("") && !TaskID.Equals("-1"))
                {
                    int id = Convert.ToInt32(recordIdNode.InnerText);
                    // The task link is written before the status change, so if the link fails the
                    // status stays as it was.
                    ReturnCode rc1 = UpdateRecordInfo(id, Convert.ToInt32(TaskID));

                    if (rc1.Code != 100)
                    {
                        return rc1.Message;
                    }

                    //将状态变更到处理中
                    ReturnCode rc = UpdateRecord(id, 2);
                    if (rc.Code != 100)
                    {
                        return rc.Message;
                    }
                }
            }

            if (IsFinished.Equals("1"))
            {
                // Unlike the running branch, this branch does not check TaskID.
                if (recordIdNode != null && !recordIdNode.InnerText.Equals(""))
                {
                    int id = Convert.ToInt32(recordIdNode.InnerText);
                    ReturnCode rc = UpdateRecord(id, 3);
                    if (rc.Code != 100)
                    {
                        return rc.Message;
                    }
                }
            }
            return "";
        }

        private ReturnCode UpdateRecord(int id, int Status)
        {
            Hashtable ht = new Hashtable();
            ht.Add("Status", Status);
            
            return new Record().Save(ht, PublicFuction.CNullToInt64(id));
        }

        


        private ReturnCode UpdateRecordInfo( int id,int taskId)
        {
           
            
            string sql = @"update CRM_Record set TaskID=@TaskID where ID=@RecordID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, taskId);
            pl.addParameter("@RecordID", System.Data.SqlDbType.BigInt, 0, id);
            return DataSource.Execute(sql, pl);
        }

        public override string TaskDelete(bool fromBPM)
        {

            DataTable dtRecordList = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {

                DataTable rtn = new DataTable();
                ParameterList pl = new ParameterList();
                // The task ID is sent as text and compared against CRM_Record.TaskID.
                pl.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 100, Convert.ToString(base.TaskID));
                DataSource.Query("select * from CRM_Record where TaskID=@TaskID", pl, rtn);

                long taskid = 0;
                // Only the first matching record is reset. With no match the ID stays 0, and Save
                // still runs with it.
                if (rtn.Rows.Count > 0)
                {
                    taskid = PublicFuction.CNullToInt64( rtn.Rows[0]["id"]);
                }

                Hashtable parameters = new Hashtable();

                parameters.Add("Status", 1);
                // Status 1 and an empty TaskID detach the record from the deleted task.
                parameters.Add("TaskID", "");
                rc = new Record().Save(parameters, taskid);
            }
            catch (Exception ee)
            {
                // Any exception becomes code -999 with a message from GetReplacedMessage, so the
                // caller gets text instead of an exception.
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(ee.Message);
            }


            if (rc.Code == 100)
            {
                return "";
            }

            return rc.Summary;
        }

        /// <summary>
        /// 获得相应的信息，用于发送消息
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        private void GetDataAndSendMsg(string TaskID, string StepID)
        {
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();

            long stepId;
            // A StepID that does not parse as a number ends the method silently, and no message is
            // sent.
            if (!long.TryParse(StepID, out stepId))
            {
                return;
            }

            // The query first fills an empty @TaskID from the step table by StepID, which is how
            // the call from RecedeBack finds its task. It returns form rows only when a later step
            // is one of the two named handling nodes. The department user's phone is joined only
            // if a later step is the customer-service node, and the first-review user's phone only
            // if a later step is the quality-supervisor node. A precinctID of 0 gives the house
            // name '其他'.
            string sql = "";

            //退单的情况下，TaskID可能为空，从StepID可以获取到
            sql += @" IF (@TaskID='') SELECT @TaskID=TaskID FROM " + BPMDBSetting.DBName + @"..BPMInstProcSteps where StepID=@StepID     select a.*,b.UserID,b.MobilePhone,u2.UserID UserID2,u2.MobilePhone MobilePhone2,
case when a.precinctID=0 then '其他'else c.HouseName end as HouseName
     from " + BPMDBSetting.DBName + @"..BPM_投诉处理单 a
     inner join (select * from " + BPMDBSetting.DBName + @"..BPMInstProcSteps where TaskID = @TaskID and StepID > @StepID) aNew on a.TaskID = aNew.TaskID
     left join System_Users b on a.主责部门全称 = b.Account and exists(select 1 from " + BPMDBSetting.DBName + "..BPMInstProcSteps where TaskID = @TaskID and StepID > @StepID and NodeName = '物业服务中心客服专员处理' )     left join System_Users u2 on a.处理方案初审人帐号 = u2.Account and exists(select 1 from " + BPMDBSetting.DBName + @"..BPMInstProcSteps where TaskID = @TaskID and StepID > @StepID and NodeName = '质量主管处理' )
     left join CRM_HouseInfo c on a.precinctID=c.ID
     where  a.TaskID = @TaskID  
    and (aNew.NodeName = '质量主管处理' or aNew.NodeName='物业服务中心客服专员处理') 
";

            ParameterList pl = new ParameterList();


            pl.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 100, TaskID);
            pl.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, stepId);

            DataSource.Query(sql, pl, dt);


            // Only the first row is used, even if several later steps match.
            if (dt.Rows.Count > 0)
            {
                SystemParamValue spv = new SystemParamValue();
                //发送短信的通知
                if (spv.getParamValue("60302001", "1") != "0")
                {
                    SystemSendMobile ssm = new SystemSendMobile();//短信

                    #region 截取项目名称
                    string precinctName = dt.Rows[0]["HouseName"].ToString();
                    // Trims the house name to at most 20 bytes in the system default encoding by
                    // growing a prefix one character at a time. If a prefix overshoots, the
                    // previous prefix is kept. With two-byte characters, ten of them give exactly
                    // 20 bytes and the loop stops. A 19-byte prefix followed by a two-byte
                    // character gives 21 bytes, so that prefix is dropped and 19 bytes remain.
                    if (System.Text.Encoding.Default.GetByteCount(precinctName) > 20)
                    {
                        string pname = "";
                        int i = 1;
                        while (System.Text.Encoding.Default.GetByteCount(pname) < 20)
                        {
                            pname = precinctName.Substring(0, i);
                            if (System.Text.Encoding.Default.GetByteCount(pname) > 20)
                            {
                                pname = precinctName.Substring(0, i - 1);
                                break;
                            }
                            i++;
                        }
                        precinctName = pname;
                    }
                    #endregion
                    // Numbers shorter than 11 characters are skipped, and longer values are cut to
                    // their first 11.
                    if (dt.Rows[0]["MobilePhone"].ToString().Length < 11)
                    {
                    }
                    else
                    {
                        string mobile = dt.Rows[0]["MobilePhone"].ToString().Substring(0, 11);

                        try
                        {
                            // The parse only checks that the 11 characters are digits. A parse
                            // failure, or any error while preparing the message, is swallowed, and
                            // nothing is sent to that number.
                            Int64 value = Int64.Parse(mobile);

                            string smsg = spv.getParamValue("60302001", "1").ToString()
                                .Replace("(ServicesID)", dt.Rows[0]["ServicesID"].ToString())
                                .Replace("(PrecinctName)", precinctName);

                            ssm.PrepareToSend(mobile, smsg);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The second handler gets the same text. Each number is checked on its own, so
                    // either one may be sent without the other.
                    if (dt.Rows[0]["MobilePhone2"].ToString().Length < 11)
                    {
                    }
                    else
                    {

                        string mobile = dt.Rows[0]["MobilePhone2"].ToString().Substring(0, 11);

                        try
                        {
                            Int64 value = Int64.Parse(mobile);


                            string smsg = spv.getParamValue("60302001", "1").ToString()
                                            .Replace("(ServicesID)", dt.Rows[0]["ServicesID"].ToString())
                                            .Replace("(PrecinctName)", precinctName);

                            ssm.PrepareToSend(mobile, smsg);

                        }
                        catch (Exception)
                        {
                        }
                    }
                }

            }

        }
    }
}
