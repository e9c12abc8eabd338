/*
 * This code keeps meeting-room bookings held by an external data service in step with a workflow's
 * booking form. BeforeStepApproved sends the room and times to OA_MEETING_validateMeeting and
 * blocks the step when the service refuses. DoCustomBusiness creates the meeting on 'post' and
 * stores the returned ID in the form's MeetingId, then on 'process' pushes updates or marks
 * completion. Reject, TaskDelete, Abort and Continue each report a flow status through
 * UpdateMeetingFlowStatus. Every path reloads the task's form row through GetByTaskID and needs
 * exactly one row. The MeetingId saved at creation is what the later update and status calls send
 * as id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using BelleRia;
using BelleRia.BPMWorkFlow;
using Obtelix.Interface;
using BelleRia.Base;
using BelleRia.Ado;

namespace PrideNex.Process.OA
{
    /// <summary>
    /// 会议室使用申请单
    /// </summary>
    public class Meeting : BelleRia.BPMWorkFlow.CustomBPMHandler
    {
        public Meeting()
        {
            this.processName = "会议室使用申请单";
        }

        public Meeting(int taskid)
            : base(taskid)
        {
            this.processName = "会议室使用申请单";
        }
        /// <summary>
        /// This constructor keeps the processName handed to the base instead of setting its own.
        /// </summary>
        public Meeting(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        /// <summary>
        /// Validation runs before each step is approved, using the data service rather than the
        /// local database.
        /// </summary>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            V9DataInterface dataInterface = new V9DataInterface();
            Hashtable param = new Hashtable();
            // For an existing task, each value is taken from the submitted XML when its node
            // exists and from the stored row otherwise, and the stored MeetingId is sent as id.
            if (base.TaskID > 0)
            {//编辑                
                DataRow dr = null;
                DataTable dt = GetByTaskID();
                if (dt != null && dt.Rows.Count == 1)
                {
                    dr = dt.Rows[0];
                }
                else
                {
                    // Unlike DoCustomBusiness, a missing row here throws, which stops the
                    // approval.
                    throw new NSBPMException("更新数据失败，找不到对应的流程信息。");
                }
                param.Add("id", PublicFuction.CNullToInt(dr["MeetingId"]));
                XmlNode xnMeetingRoomId = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/MeetingRoomId");
                if (xnMeetingRoomId != null)
                {
                    param.Add("meetingRoomId", PublicFuction.CNullToStr(xnMeetingRoomId.InnerText));
                }
                else
                {
                    // The XML branch adds meetingRoomId as a string, while this fallback adds an
                    // int, so the value's type depends on its source.
                    param.Add("meetingRoomId", PublicFuction.CNullToInt(dr["MeetingRoomId"]));
                }
                XmlNode xnMeetingTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/MeetingTime");
                if (xnMeetingTime != null)
                {
                    param.Add("meetingTimeStr", PublicFuction.CNullToStr(xnMeetingTime.InnerText));
                }
                else
                {
                    param.Add("meetingTimeStr", PublicFuction.CNullToStr(dr["MeetingTime"]));
                }
                XmlNode xnStartTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/StartTime");
                if (xnStartTime != null)
                {
                    param.Add("startTimeStr", PublicFuction.CNullToStr(xnStartTime.InnerText));
                }
                else
                {
                    param.Add("startTimeStr", PublicFuction.CNullToStr(dr["StartTime"]));
                }
                XmlNode xnEndTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/EndTime");
                if (xnEndTime != null)
                {
                    param.Add("endTimeStr", PublicFuction.CNullToStr(xnEndTime.InnerText));
                }
                else
                {
                    param.Add("endTimeStr", PublicFuction.CNullToStr(dr["EndTime"]));
                }
            }
            else
            {
                // With no task ID there is no stored row, so absent nodes are left out of param.
                XmlNode xnMeetingRoomId = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/MeetingRoomId");
                if (xnMeetingRoomId != null)
                {
                    param.Add("meetingRoomId", PublicFuction.CNullToStr(xnMeetingRoomId.InnerText));
                }
                XmlNode xnMeetingTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/MeetingTime");
                if (xnMeetingTime != null)
                {
                    param.Add("meetingTimeStr", PublicFuction.CNullToStr(xnMeetingTime.InnerText));
                }
                XmlNode xnStartTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/StartTime");
                if (xnStartTime != null)
                {
                    param.Add("startTimeStr", PublicFuction.CNullToStr(xnStartTime.InnerText));
                }
                XmlNode xnEndTime = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/EndTime");
                if (xnEndTime != null)
                {
                    param.Add("endTimeStr", PublicFuction.CNullToStr(xnEndTime.InnerText));
                }
            }
            string result = dataInterface.Submit("OA_MEETING_validateMeeting", param);
            // The reply must be a JSON list of exactly one ResultEntity. A false result throws
            // with the service message, a null list or any other count returns false, and a single
            // true result approves the step.
            List<ResultEntity> resultList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultEntity>>(result);
            if (resultList != null && resultList.Count == 1)
            {
                if (!resultList[0].result)
                {
                    throw new NSBPMException("创建会议信息失败，" + resultList[0].message);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            if ("post".Equals(Method.ToLower()) || "process".Equals(Method.ToLower()))
            {
                DataTable dt = GetByTaskID();
                DataRow dr = null;
                if (dt != null && dt.Rows.Count == 1)
                {
                    dr = dt.Rows[0];
                }
                else
                {
                    return "更新数据失败，找不到对应的流程信息。";
                }
                // 'post' is the first submission: the meeting is created in the service and its
                // new ID is saved into the form row.
                if ("post".Equals(Method.ToLower()))
                {
                    V9DataInterface dataInterface = new V9DataInterface();
                    Hashtable param = GetParams(dr);
                    string result = dataInterface.Submit("OA_MEETING_addMeeting", param);
                    // An empty reply and a null or empty list each return a failure message; only
                    // the first item's id is used.
                    if (!string.IsNullOrEmpty(result))
                    {
                        List<MeetingEntity> meetingList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MeetingEntity>>(result);
                        if (meetingList != null && meetingList.Count > 0)
                        {
                            // Saving the id into MeetingId lets the later update and status calls
                            // address this same meeting.
                            ReturnCode rc = UpdateMeetingID(meetingList[0].id);
                            if (rc.Code < 0)
                            {
                                return rc.Summary;
                            }
                        }
                        else
                        {
                            return "创建会议信息失败;";
                        }
                    }
                    else
                    {
                        return "创建会议出错;";
                    }
                }
                else
                {
                    XmlNode stepFlagNode = doc.SelectSingleNode("XForm/FormData/BPM_会议申请填报表单/StepFlag");
                    // StepFlag 1 pushes the current row to the service as an update; StepFlag 2
                    // marks the booking finished. An empty or refused update reply is reported.
                    if (stepFlagNode != null && PublicFuction.CNullToInt64(stepFlagNode.InnerText) == 1)
                    {
                        V9DataInterface dataInterface = new V9DataInterface();
                        Hashtable param = GetParams(dr);
                        // The update payload is the create payload plus the stored MeetingId.
                        param.Add("id", PublicFuction.CNullToInt(dr["MeetingId"]));
                        string result = dataInterface.Submit("OA_MEETING_updateMeeting", param);
                        if (string.IsNullOrEmpty(result))
                        {
                            return "更新会议出错;";
                        }
                        List<ResultEntity> resultList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultEntity>>(result);
                        // Only a single-item reply whose result is false is reported; any other
                        // parsed reply lets the step proceed.
                        if (resultList != null && resultList.Count == 1 && !resultList[0].result)
                        {
                            return "更新会议信息失败，" + resultList[0].message;
                        }
                    }
                    // Flag 2 is checked on its own, and the status call's message becomes the
                    // method's return value.
                    if (stepFlagNode != null && PublicFuction.CNullToInt64(stepFlagNode.InnerText) == 2)
                    {
                        return UpdateMeetingFlowStatus(2);
                    }
                }
                return "";
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Each workflow event maps to one status from the list on UpdateMeetingFlowStatus: reject
        /// 3, delete 5, abort 4 and continue 1. The message, which is empty on success, goes back
        /// to the workflow.
        /// </summary>
        public override string Reject(bool fromBPM)
        {
            return UpdateMeetingFlowStatus(3);
        }

        public override string TaskDelete(bool fromBPM)
        {
            return UpdateMeetingFlowStatus(5);
        }

        public override string Abort(bool fromBPM)
        {
            return UpdateMeetingFlowStatus(4);
        }

        public override string Continue(bool fromBPM)
        {
            return UpdateMeetingFlowStatus(1);
        }
        /// <summary>
        /// 更新申请单流程状态
        /// </summary>
        /// <param name="flowStatus">
        /// 1 正常
        /// 2 完成
        /// 3 驳回
        /// 4 终止
        /// 5 删除
        /// </param>
        private string UpdateMeetingFlowStatus(int flowStatus)
        {
            // An empty or refused service reply, or a missing form row, yields a message;
            // otherwise an empty string is returned.
            DataTable dt = GetByTaskID();
            DataRow dr = null;
            if (dt != null && dt.Rows.Count == 1)
            {
                dr = dt.Rows[0];
            }
            else
            {
                return "更新数据失败，找不到对应的流程信息。";
            }
            V9DataInterface dataInterface = new V9DataInterface();
            Hashtable param = new Hashtable();
            // The id sent is the MeetingId stored on the form row when the meeting was created.
            param.Add("id", PublicFuction.CNullToInt(dr["MeetingId"]));
            param.Add("userId", SystemUsers.UserID);
            param.Add("flowStatus", flowStatus);
            string result = dataInterface.Submit("OA_MEETING_updateMeetingFlowStatus", param);
            if (string.IsNullOrEmpty(result))
            {
                return "更新会议状态出错;";
            }
            List<ResultEntity> resultList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultEntity>>(result);
            if (resultList != null && resultList.Count == 1 && !resultList[0].result)
            {
                return "更新会议状态失败，" + resultList[0].message;
            }
            return "";
        }




        private ReturnCode UpdateMeetingID(long id)
        {
            // The long id is written into the statement, and the ReturnCode from Execute is
            // returned unchanged.
            string sql = "update BPM_会议申请填报表单 set MeetingId=" + id + " where TaskID=" + base.TaskID;
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Builds the payload for the create and update calls from the stored row. participants
        /// starts empty and is filled below with user IDs. totalPerson adds the internal and
        /// external head counts, e.g. 5 and 2 give 7.
        /// </summary>
        private Hashtable GetParams(DataRow dr)
        {
            Hashtable hashTable = new Hashtable()
            {
                {"meetingRoomId", PublicFuction.CNullToInt(dr["MeetingRoomId"])},
                {"topic",PublicFuction.CNullToStr(dr["Topic"])},
                {"meetingTimeStr",PublicFuction.CNullToStr(dr["MeetingTime"])},
                {"startTimeStr",PublicFuction.CNullToStr(dr["StartTime"])},
                {"endTimeStr",PublicFuction.CNullToStr(dr["EndTime"])},
                {"contactPhone",PublicFuction.CNullToStr(dr["ContactPhone"])},
                {"content",PublicFuction.CNullToStr(dr["Content"])},
                {"meetingResources",PublicFuction.CNullToStr(dr["MeetingResources"])},
                {"chargeUserId",PublicFuction.CNullToStr(dr["ChargeUserID"])},
                {"recordUserId",PublicFuction.CNullToStr(dr["RecordUserID"])},
                {"participants",""},
                {"participantsNames",PublicFuction.CNullToStr(dr["ParticipantsNames"])},
                {"otherParticipants",PublicFuction.CNullToStr(dr["OtherParticipants"])},
                {"needRemind",PublicFuction.CNullToStr(dr["NeedRemind"])},
                {"remindTime",PublicFuction.CNullToStr(dr["RemindTime"])},
                {"taskId",PublicFuction.CNullToStr(dr["TaskID"])},
                {"totalPerson",PublicFuction.CNullToInt(dr["内部人数"])+PublicFuction.CNullToInt(dr["外部人数"])},
                {"userId",SystemUsers.UserID}
            };

            string users = "";
            // Participants holds comma-separated accounts. Empty entries are skipped and single
            // quotes are doubled, so each account becomes a quoted SQL literal, e.g. 'a,,b' builds
            // 'a','b',.
            string accounts = PublicFuction.CNullToStr(dr["Participants"]);
            string strAccounts = "";
            if (accounts != "")
            {
                string[] accs = accounts.Split(',');
                for (int i = 0; i < accs.Length; i++)
                {
                    if (accs[i] != "")
                    {
                        strAccounts = strAccounts + "'" + accs[i].Replace("'", "''") + "',";
                    }
                }
                if (strAccounts != "")
                {
                    // '-1' follows the trailing comma, so 'a','b', becomes 'a','b','-1' and the IN
                    // list stays well-formed.
                    strAccounts += "'-1'";
                    DataTable dtUsers = new SystemUsers().Query(" and a.Account in(" + strAccounts + ")");
                    // The UserIDs of the matched users are joined with commas and no trailing
                    // comma; an account with no matching user adds nothing.
                    for (int i = 0; i < dtUsers.Rows.Count; i++)
                    {
                        if (i == dtUsers.Rows.Count - 1)
                            users += dtUsers.Rows[i]["UserID"];
                        else
                            users += dtUsers.Rows[i]["UserID"] + ",";
                    }
                }
            }
            hashTable["participants"] = users;

            return hashTable;
        }

        private DataTable GetByTaskID()
        {
            // The left joins keep the form row even when the charge or record account matches no
            // user, and in that case ChargeUserID or RecordUserID is null.
            string sql = "select a.*,b.UserID as ChargeUserID,c.UserID as RecordUserID from BPM_会议申请填报表单 a "
                            + "left join System_Users b on a.ChargeUserAccount = b.Account "
                            + "left join System_Users c on a.RecordUserAccount = c.Account where TaskID=" + base.TaskID;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            return dt;
        }

        private ReturnCode UpdateForFinish()
        {
            // Finds the training student linked to this task in another form table and sets that
            // student's memo process state to Approved, with TaskID passed as a parameter.
            string sql = @"
            declare @TrainingStudentID bigint
            select @TrainingStudentID = TrainingStudentID from BPM_见习经理实岗见习备案流程表 where TaskID=@TaskID
                update HR_Training_Student set  MemoProcessTaskState='Approved' where ID=@TrainingStudentID
            ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, base.TaskID);
            return DataSource.Execute(sql, parameters);
        }

        private ReturnCode UpdateTaskInfo(long grantConfirmDetailID)
        {
            // Records this task as the running memo process of the training student whose ID is
            // given.
            string sql = "update HR_Training_Student set MemoProcessTaskID = @TaskID , MemoProcessTaskState=@TaskStatus where ID=@TrainingStudentID ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, base.TaskID);
            parameters.addParameter("@TaskStatus", System.Data.SqlDbType.VarChar, 20, "Running");
            parameters.addParameter("@TrainingStudentID", System.Data.SqlDbType.BigInt, 0, grantConfirmDetailID);
            return DataSource.Execute(sql, parameters);
        }
    }

    /// <summary>
    /// Holds one item of the add-meeting reply; only id is read from it.
    /// </summary>
    public class MeetingEntity
    {
        private long _id;

        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

    }


}
