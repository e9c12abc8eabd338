/*
 * Builds and sends SMS messages for the steps of a service request. For the chosen step,
 * GetMessage picks a query that joins the request, its contacts and the CRM_Template row for that
 * step and user type. Each row's template is filled by ReportContentView, which replaces
 * "(ColumnName)" placeholders with that row's own column values, and the rows are wrapped in an
 * NSList<MessageEntity>. Send passes each message to SystemSendMobile.PrepareToSend, gathers
 * failures into one result, and marks a reminder as read after it is sent. GetMessageList returns
 * the messages already recorded for a request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// Stateless apart from what BusinessBase provides; every method queries the database afresh.
    /// </summary>
    public class PhoneMessage : BelleRia.BusinessBase
    {
        public PhoneMessage()
        {
        }

        /// <summary>
        /// Dispatches on the step id. ID is used only by the feedback step (6) and by steps 7, 9,
        /// 11 and 12; step 3 and step 4 use only BusinessID.
        /// </summary>
        public NSList<MessageEntity> GetMessage(int StepID, long BusinessID, long ID)
        {
            switch (StepID)
            {
                //派工
                case 3:
                    return GetDispatching(StepID, BusinessID);
                //回退
                case 4:
                    return GetBack(StepID, BusinessID);
                //回访
                case 6:
                    return GetFeedBack(StepID, BusinessID, ID);
                case 7:
                case 9:
                case 11:
                case 12:
                    {
                        return GetFinishRemind(StepID, BusinessID, ID);
                    }
            }
            // Any other step yields an empty list rather than null, so callers can iterate the
            // result without checking.
            return new NSList<MessageEntity>(new DataTable());
        }

        /// <summary>
        /// Sends every message in order, even after a failure, so messages already sent stay sent.
        /// With three messages where the second fails, the result has Code -100 and a Summary
        /// naming the second contact, phone and reason. With no failures, the result is the last
        /// send's ReturnCode, or a fresh ReturnCode for an empty list.
        /// </summary>
        public ReturnCode Send(MessageListEntity nd)
        {
            ReturnCode rc = new ReturnCode();
            System.Text.StringBuilder err = new System.Text.StringBuilder();
            for (int i = 0, j = nd.List.Count; i < j; i++)
            {
                MessageEntity cell = nd.List[i];
                // When the message has no customer room name, its HouseInfo is passed in its
                // place.
                rc = new SystemSendMobile().PrepareToSend(cell.ContactName, cell.Phone,
                    cell.TemplateContent, cell.MessageType, 1,
                    cell.BusinessID, cell.BusinessStepID, cell.BusinessUserType,
                    cell.PrecinctID, 
                    string.IsNullOrEmpty(cell.CustomerRoomName) ? cell.HouseInfo : cell.CustomerRoomName);
                // A negative code marks a failure; its text is collected and the loop goes on.
                if (rc.Code < 0)
                {
                    err.Append(string.Format("{0}[{1}]发送失败，失败原因:{2}；",
                        cell.ContactName, cell.Phone, rc.Summary));
                }
                else if (cell.ID > 0)
                {
                    // Only a message with a positive ID that was sent without error is passed to
                    // ServiceRemind.ReadMessage.
                    ServiceRemind.ReadMessage(cell.ID);
                }
            }
            // Any failure replaces the whole result with code -100 and the joined reasons, which
            // hides the codes of successful sends.
            if (!string.IsNullOrEmpty(err.ToString()))
            {
                rc.Code = -100;
                rc.Summary = err.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public DataTable GetMessageList(long BusinessID)
        {
            // One row per stored message for the request, ordered by its ID. The left joins add
            // display names for message type, user type and step, and a user type with no match
            // shows a fixed fallback label.
            string sql = @"
Select 
A.*,
P.ParamValueName As MessageTypeName,
IsNull(P1.ParamValueName,'手工添加') As BusinessUserTypeName,
P2.ParamValueName As BusinessStepName,
U.UserName As CreateUserName
From CRM_MessageSend A WITH(NOLOCK) 
Left Join System_Users U  WITH(NOLOCK) On A.CreateUserID=U.UserID
Left Join System_ParamValue P  WITH(NOLOCK) On A.MessageType=P.ParamValue And P.ParamTypeID='60204004'
Left Join System_ParamValue P1  WITH(NOLOCK) On A.BusinessUserType=P1.ParamValue And P1.ParamTypeID='60204008'
Left Join System_ParamValue P2  WITH(NOLOCK) On A.BusinessStepID=P2.ParamValue And P2.ParamTypeID='60204007'
Where A.BusinessID=@BusinessID
Order By A.ID

";
            ParameterList pList = new ParameterList();
            pList.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            return dt;
        }

        /// <summary>
        /// Mutates and returns the same StringBuilder, since StringBuilder.Replace works in place.
        /// Each column whose "(Name)" appears in the text has every occurrence replaced: decimals
        /// go through CStrDelDot0, DateTime values through FormatDate, and other types through
        /// ToString. A placeholder with no column of that exact name stays unchanged.
        /// </summary>
        public System.Text.StringBuilder ReportContentView(System.Text.StringBuilder SwapContent,System.Data.DataRow dr) 
		{
			// An empty template (for example, no template row from a left join) is returned as is,
			// without scanning columns.
			if(SwapContent.Length==0)return SwapContent;
			System.Data.DataTable  dt = dr.Table;
			for (int i=0;i<dr.Table.Columns.Count;i++)
			{
				if(SwapContent.ToString().IndexOf("("+dr.Table.Columns[i].ColumnName+")")>=0)	
				{
                    if (!string.IsNullOrEmpty(dr[i].ToString()))
                    {
                        if (dt.Columns[i].DataType.ToString().Equals("System.Decimal"))
                        {
                            SwapContent = SwapContent.Replace("("
                                + dr.Table.Columns[i].ColumnName + ")", BelleRia.Base.PublicFuction.CStrDelDot0(dr[i].ToString()));
                        }
                        else if (dt.Columns[i].DataType.Name.Equals("DateTime"))
                        {
                            SwapContent = SwapContent.Replace("("
                                + dr.Table.Columns[i].ColumnName + ")", BelleRia.Base.PublicFunction.FormatDate(dr[i]));
                        }
                        else
                        { 
                            SwapContent = SwapContent.Replace("("
							+ dt.Columns[i].ColumnName + ")",dr[i].ToString());
                        } 
                    }
                    else
                    {
                        // An empty or DBNull value becomes "&nbsp;", so the filled text is meant
                        // for HTML display.
                        SwapContent = SwapContent.Replace("(" + dt.Columns[i].ColumnName + ")", "&nbsp;");
                    }
				}
			}	
			return SwapContent;

		}

        /// <summary>
        /// One row per CRM_Template row matching type 1, this step and user type 1, sent to the
        /// request's contact phone. The left join keeps the request row when no template exists,
        /// and its TemplateContent is then empty.
        /// </summary>
        public NSList<MessageEntity> GetBack(int StepID, long BusinessID)
        {
            string sql = @"
Select 
A.ID As BusinessID,
A.ServicesID,
A.ContactPhone As Phone,
H.HouseName As PrecinctName,
A.ContactName As ContactName,
A.CustomerName As CustomerName,
A.CustomerRoomName As CustomerRoomName,
A.PrecinctID,
A.Title,
A.Content,
B.TemplateContent,
B.MessageType,
P.ParamValueName As MessageTypeName,
@StepID As BusinessStepID,
1 As BusinessUserType,
P1.ParamValueName As BusinessUserTypeName
From SR_Services A WITH(NOLOCK) 
Left Join CRM_HouseInfo H  WITH(NOLOCK) On A.PrecinctID=H.ID
Left Join CRM_Template B  WITH(NOLOCK) On B.BusinessType=1 And B.BusinessStepID=@StepID And B.BusinessUserType=1
Left Join System_ParamValue P  WITH(NOLOCK) On B.MessageType=P.ParamValue And P.ParamTypeID='60204004'
Left Join System_ParamValue P1  WITH(NOLOCK) On B.BusinessUserType=P1.ParamValue And P1.ParamTypeID='60204008'
Where 
A.ID=@BusinessID
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);
            pList.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // The placeholders take their values from the same row, so "(Title)" in the template
            // becomes that request's Title.
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
            {
                var dr = dt.Rows[i];
                var msg = new System.Text.StringBuilder(dr["TemplateContent"].ToString());
                dt.Rows[i]["TemplateContent"] = ReportContentView(msg, dr);
            }
            NSList<MessageEntity> ret = new NSList<MessageEntity>(dt);
            return ret;
        }

        /// <summary>
        /// Rows come from the stored procedure, keyed by the current user's UserID and the step.
        /// </summary>
        public NSList<MessageEntity> GetFinishRemind(int StepID, long BusinessID, long ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_Service_Remind_GetSMS", pList, dt);
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
            {
                var dr = dt.Rows[i];
                var msg = new System.Text.StringBuilder(dr["TemplateContent"].ToString());
                // An empty template is replaced by a fixed notice text, so the user sees that no
                // SMS template is set.
                dt.Rows[i]["TemplateContent"] = string.IsNullOrEmpty(msg.ToString()) ? "未设置短信模板" : ReportContentView(msg, dr).ToString();
            }
            NSList<MessageEntity> ret = new NSList<MessageEntity>(dt);
            return ret;
        }

        public NSList<MessageEntity> GetFeedBack(int StepID, long BusinessID, long ID)
        {
            // FinishiTime is also exposed as FinishTime, so a template can fill either placeholder
            // spelling.
            string sql = @"
Select 
A.ID As BusinessID,
A.ServicesID,
Case When IsNull(FB.FBPhone,'')!='' Then FB.FBPhone When FB.LinkPhone!='' Then FB.LinkPhone Else  A.ContactPhone End As Phone,
H.HouseName As PrecinctName,
Case When IsNull(FB.FBCustomerName,'')!='' Then FB.FBCustomerName When FB.LinkCustomerName!='' Then FB.LinkCustomerName Else  A.ContactName End As ContactName,
FB.FinishiTime,
FB.FinishiTime As FinishTime,
FB.FollowTime,
FB.FBTime,
FB.FBUserName,
FB.ProcessInfo,
FB.FeedBackContent,
A.CustomerName As CustomerName,
A.CustomerRoomName As CustomerRoomName,
A.PrecinctID,
A.Title,
A.Content,
B.TemplateContent,
B.MessageType,
P.ParamValueName As MessageTypeName,
@StepID As BusinessStepID,
1 As BusinessUserType,
P1.ParamValueName As BusinessUserTypeName
From SR_Services_FollowAndFeedback FB WITH(NOLOCK) 
Left Join SR_Services A  WITH(NOLOCK) On FB.BusinessID=A.ID
Left Join CRM_HouseInfo H  WITH(NOLOCK) On A.PrecinctID=H.ID
Left Join CRM_Template B  WITH(NOLOCK) On B.BusinessType=1 And B.BusinessStepID=@StepID And B.BusinessUserType=1
Left Join System_ParamValue P  WITH(NOLOCK) On B.MessageType=P.ParamValue And P.ParamTypeID='60204004'
Left Join System_ParamValue P1  WITH(NOLOCK) On B.BusinessUserType=P1.ParamValue And P1.ParamTypeID='60204008'
Where 
FB.ID=@ID
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            pList.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);
            pList.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, StepID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
            {
                var dr = dt.Rows[i];
                var msg = new System.Text.StringBuilder(dr["TemplateContent"].ToString());
                // Feedback fields such as FBTime or FeedBackContent can appear as placeholders
                // here, because they are columns of this row.
                dt.Rows[i]["TemplateContent"] = ReportContentView(msg, dr);
            }
            NSList<MessageEntity> ret = new NSList<MessageEntity>(dt);
            return ret;
        }

        /// <summary>
        /// The StepID argument is not used in the query; the step is fixed at 3 in both halves.
        /// </summary>
        public NSList<MessageEntity> GetDispatching(int StepID, long BusinessID)
        {
            // The first half gives the request contact a row (user type 1). The second gives one
            // row per worker in the request's last dispatch (user type 2), using each worker's
            // MobilePhone and their own template. Because of the inner joins, a request with no
            // dispatch yields only the contact row, and UNION drops any fully identical rows.
            string sql = @"
Select 
A.ID As BusinessID,
A.ServicesID,
A.ContactPhone As Phone,
H.HouseName As PrecinctName,
A.ContactName As ContactName,
A.CustomerName As CustomerName,
A.CustomerRoomName As CustomerRoomName,
A.PrecinctID,
A.Title,
A.Content,
B.TemplateContent,
B.MessageType,
P.ParamValueName As MessageTypeName,
3 As BusinessStepID,
1 As BusinessUserType,
P1.ParamValueName As BusinessUserTypeName
From SR_Services A
Left Join CRM_HouseInfo H On A.PrecinctID=H.ID
Left Join CRM_Template B On B.BusinessType=1 And B.BusinessStepID=3 And B.BusinessUserType=1
Left Join System_ParamValue P On B.MessageType=P.ParamValue And P.ParamTypeID='60204004'
Left Join System_ParamValue P1 On B.BusinessUserType=P1.ParamValue And P1.ParamTypeID='60204008'
Where 
A.ID=@BusinessID
Union
Select 
A.ID As BusinessID,
A.ServicesID,
U.MobilePhone As Phone,
H.HouseName As PrecinctName,
U.UserName As ContactName,
A.CustomerName As CustomerName,
A.CustomerRoomName As CustomerRoomName,
A.PrecinctID,
A.Title,
A.Content,
B.TemplateContent,
B.MessageType,
P.ParamValueName As MessageTypeName,
3 As BusinessStepID,
2 As BusinessUserType,
P1.ParamValueName As BusinessUserTypeName
From SR_Services A WITH(NOLOCK) 
Left Join CRM_HouseInfo H  WITH(NOLOCK) On A.PrecinctID=H.ID
Inner Join SR_Services_Dispatching D  WITH(NOLOCK) On A.LastDispatchingID=D.ID
Inner Join SR_Services_DispatchingDetail DL  WITH(NOLOCK) On D.ID=DL.DispatchingID
Inner Join System_Users U  WITH(NOLOCK) On DL.OrderUserID=U.UserID
Left Join CRM_Template B  WITH(NOLOCK) On B.BusinessType=1 And B.BusinessStepID=3 And B.BusinessUserType=2
Left Join System_ParamValue P  WITH(NOLOCK) On B.MessageType=P.ParamValue And P.ParamTypeID='60204004'
Left Join System_ParamValue P1  WITH(NOLOCK) On B.BusinessUserType=P1.ParamValue And P1.ParamTypeID='60204008'
Where 
A.ID=@BusinessID
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // Each recipient row fills its own template, so the contact's text and each worker's
            // text can differ.
            for (int i = 0, j = dt.Rows.Count; i < j; i++)
			{
				var dr=dt.Rows[i];
                var msg = new System.Text.StringBuilder(dr["TemplateContent"].ToString());
                dt.Rows[i]["TemplateContent"] = ReportContentView(msg, dr);
			}
			NSList<MessageEntity> ret = new NSList<MessageEntity>(dt);
			return ret;
        }
    }
}
