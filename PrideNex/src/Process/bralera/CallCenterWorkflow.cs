/*
 * Handles a complaint workflow's side effects on the CRM_Record row named by the form's RecordID.
 * When isSaved is "0", DoCustomBusiness first texts the owner of the latest step. While the task
 * runs it links the record to the TaskID and sets Status 2; once finished it sets Status 3. Status
 * writes are also passed to the ESB interface of ServiceLib.CallCenter.Record. TaskDelete clears
 * the link, resets the record to Status 1 and reports that status the same way. Database calls
 * signal success with Code 100, and a non-empty return string is the error shown to the workflow.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;

namespace PrideNex.Process.bralera
{
    public class CallCenterWorkflow : CustomBPMHandler
    {

        public CallCenterWorkflow()
            : base()
        {
            processName = "投诉处理流程";
        }

        public CallCenterWorkflow(int taskid)
            : base(taskid)
        {
            processName = "投诉处理流程";
        }

        public CallCenterWorkflow(int taskid, string processName)
            : base(taskid,processName)
        {
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished,
                                                System.Xml.XmlDocument doc, string isSaved)
        {

            // The SMS step runs before, and apart from, the record updates, so a later update
            // failure does not stop a message that was already sent.
            if (isSaved == "0")
            {
                GetDataAndSendMsg(TaskID, StepID);
            }

            XmlNode recordID = doc.SelectSingleNode("XForm/FormData/BPM_投诉处理单/RecordID");

            // A TaskID of "" or "-1" leaves the record neither linked nor moved to Status 2.
            // Convert.ToInt32 throws if RecordID is not a whole number.
            if (IsFinished.Equals("0")  && recordID != null
                && !recordID.InnerText.Equals("")   && !TaskID.Equals("")  && !TaskID.Equals("-1"))
            {
                int id = Convert.ToInt32(recordID.InnerText);

                // If the link fails with any code but 100, the status is left unchanged and the
                // database message is returned.
                ReturnCode resultcode = UpdateRecordInfo(id, Convert.ToInt32(TaskID));
                if (resultcode.Code != 100)
                {
                    return resultcode.Message;
                }

                ReturnCode result = UpdateRecord(id, 2); //处理中
                if (result.Code != 100)
                {
                    return result.Message;
                }
            }

            // When the task is finished, only a non-empty RecordID is required, since TaskID is
            // not checked here, and the record moves to Status 3.
            if (IsFinished.Equals("1") && recordID != null
                && !recordID.InnerText.Equals(""))
            {
                int id = Convert.ToInt32(recordID.InnerText);
                ReturnCode result = UpdateRecord(id, 3);
                if (result.Code != 100)
                {
                    return result.Message;
                }

            }

           
            return "";
        }


        #region 修改状态

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        private ReturnCode UpdateRecord(int id, int Status)
        {
            string sql;
            ParameterList Parameters;

            sql = "update CRM_Record set Status=@Status where ID=@RecordID";
            Parameters = new ParameterList();
            Parameters.addParameter("@Status", System.Data.SqlDbType.Int, 0, Status);
            Parameters.addParameter("@RecordID", System.Data.SqlDbType.BigInt, 0, id);
            CallCenter myclass = new CallCenter();
            ReturnCode mycod = new ReturnCode();
            mycod = DataSource.Execute(sql, Parameters);

            // The ESB call passes the new status and record ID and runs for any positive result
            // code; callers separately check for exactly 100.
            if (mycod.Code > 0)
            {

                new ServiceLib.CallCenter.Record().ESBInterFace(Status, id);

            }


            return mycod;
        }

        /// <summary>
        /// 修改与TaskId关联关系
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private ReturnCode UpdateRecordInfo(int id, int taskId)
        {
            string sql;
            ParameterList Parameters;

            sql = "update CRM_Record set TaskID=@TaskID where ID=@RecordID";
            Parameters = new ParameterList();
            Parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, taskId);
            Parameters.addParameter("@RecordID", System.Data.SqlDbType.BigInt, 0, id);

            ReturnCode mycod = new ReturnCode();
            mycod = DataSource.Execute(sql, Parameters);

            return mycod;
        }


        #endregion


        //终止流程时更新记录状态
        public override string TaskDelete(bool fromBPM)
        {
            DataTable tbl_record = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {

                DataTable tb = new DataTable();

                // The record ID must be read before the update below, because that update clears
                // TaskID and the record could no longer be found by it. With no matching row the
                // ID stays 0, and that 0 is still sent to the ESB.
                DataSource.Query(
                    "select * from CRM_Record where TaskID='" + TaskID + "'", null,
                    tb);
                long RecordId = 0;
                if (tb.Rows.Count > 0)
                    RecordId = PublicFuction.CNullToInt64(tb.Rows[0]["id"]);

                // Status 1 with a NULL TaskID returns the record to its unlinked state, the
                // counterpart of the link made in DoCustomBusiness.
                string sql = "update CRM_Record set TaskID=null,Status=1 where TaskID=@TaskID";
                ParameterList Parameters = new ParameterList();
                Parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, TaskID);
                returnCode = DataSource.Execute(sql, Parameters);
                if (returnCode.Code != 100)
                    return returnCode.Message;
                new ServiceLib.CallCenter.Record().ESBInterFace(1,RecordId);

            }
            catch (Exception w)
            {
                // Any exception from the query, the update or the ESB call becomes code -999, with
                // its message passed through GetReplacedMessage. The method then returns that text
                // instead of throwing.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(w.Message);
                returnCode.Code = -999;
            }

            if (returnCode.Code == 100)
            {
                return "";
            }
            else
            {
                return returnCode.Summary;
            }
        }



        /// <summary>
        /// 接收到投诉后的约定时发短信通知处理人
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        private void GetDataAndSendMsg(string TaskID, string StepID)
        {
            DataTable dtUser = new DataTable();   //用户信息表
            DataTable dtPatrol = new DataTable();
            DataTable dtAssessor = new DataTable();
            string sql = "";
            //投诉单
            sql = "select a.*,b.UserID,b.MobilePhone,case when a.precinctID=0 then '其他'else c.HouseName end as HouseName " +
                "     from " + BPMDBSetting.DBName + "..BPM_投诉处理单 a " +
                "     inner join (select top 1 * from " + BPMDBSetting.DBName + "..BPMInstProcSteps where TaskID = " + PublicFuction.CNullToInt64(TaskID) + " and NodeName not in('生成维修处理单','流程审核','生成投诉处理单') order by StepID desc) aNew on a.TaskID = aNew.TaskID " +
                "     left join System_Users b on aNew.OwnerAccount = b.Account " +
                "     left join CRM_HouseInfo c on a.precinctID=c.ID " +
                "     where  a.TaskID = " + PublicFuction.CNullToInt64(TaskID) + " and a.ProcessType = 0  \n" +
                "    \n";
            DataSource.Query(sql, null, dtUser);

            if (dtUser.Rows.Count > 0)
            {
                SystemParamValue paramValueClass = new SystemParamValue();

                // A parameter value of "0" turns the SMS off. Any other value is the message
                // template, with (ServicesID) and (PrecinctName) replaced below.
                if (paramValueClass.getParamValue("60302001", "1") != "0")
                {
                    SystemSendMobile mySendMobile = new SystemSendMobile();
                    string PrecinctName = dtUser.Rows[0]["HouseName"].ToString();
                    // Grows the name one character at a time until its Encoding.Default byte count
                    // reaches 20, dropping the last character if it overshoots. For example, with
                    // 2-byte characters, 10 characters give exactly 20 bytes and the loop stops. A
                    // 19-byte prefix followed by a 2-byte character gives 21, so the 19-byte
                    // prefix is kept.
                    if (Encoding.Default.GetByteCount(PrecinctName) > 20) //字节限制20个，将房屋名称进行截取
                    {
                        string shortName = "";
                        int num = 1;
                        while (Encoding.Default.GetByteCount(shortName) < 20)
                        {
                            shortName = PrecinctName.Substring(0, num);
                            if (Encoding.Default.GetByteCount(shortName) > 20)
                            {
                                shortName = PrecinctName.Substring(0, num - 1);
                                break;
                            }
                            num++;
                        }
                        PrecinctName = shortName;
                    }
                    // Numbers shorter than 11 characters end the method without sending; longer
                    // values are cut to their first 11 characters.
                    if (dtUser.Rows[0]["MobilePhone"].ToString().Length < 11)
                    {
                        return;
                    }
                    string mobile = dtUser.Rows[0]["MobilePhone"].ToString().Substring(0, 11);

                    long mytel = 0;
                    try
                    {
                        // The parsed value serves only as a check: if the 11 characters do not
                        // parse as a long, the method returns without sending.
                        mytel = long.Parse(mobile);
                    }
                    catch
                    {
                        return;
                    }
                    string message = paramValueClass.getParamValue("60302001", "1").ToString().Replace("(ServicesID)", dtUser.Rows[0]["ServicesID"].ToString()).Replace("(PrecinctName)", PrecinctName);
                    mySendMobile.PrepareToSend(mobile, message);
                }
            }
        }
    }

}
