/*
 * Reads and writes user-to-user messages in System_Message. A message counts as new when IsRead is
 * '0' and its WakeTime is empty or past. User IDs are converted with CNullToInt64 before being
 * concatenated into SQL text. The static Message hashtable caches, per user, a table of unread
 * counts grouped by sender. SetMessage fills that cache, and GetMessageUserCount and IsUserSend
 * read it for the session's user, so they see only what the last SetMessage stored. Sending and
 * reading go through stored procedures, while add computes its own next MessageID.
 */
using System;
using System.Data;
using BelleRia.Base;
using System.Collections;
using System.Web;

namespace BelleRia.Ado
{
    /// <summary>
    /// 消息表数据库表转换类SYS_MESSAGE
    ///</summary>
    public class SystemMessage : BusinessBase
    {
        public SystemMessage()
            : base("System_Message")
        {

        }
        /// <summary>
        /// 消息信息
        /// </summary>
        public static Hashtable Message = new Hashtable();
        /// <summary>
        /// 设置消息数
        /// </summary>
        public void SetMessage(string UserID)
        {
            // Keyed by the UserID string. The value is the grouped table from
            // getMessageGroundSendUser, replaced on every call.
            if (Message[UserID] != null) Message[UserID] = getMessageGroundSendUser(UserID);
            else Message.Add(UserID, getMessageGroundSendUser(UserID));
        }

        public static int GetMessageUserCount
        {
            get
            {
                // The session's UserID defaults to "0". The result is the number of distinct
                // senders with unread messages, not the number of messages.
                string UserID = HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0";
                DataTable dt = new DataTable();
                if (Message[UserID] != null) dt = (DataTable)Message[UserID];
                return dt != null ? dt.Rows.Count : 0;
            }
        }

        

        /// <summary>
        /// 是否好友发送
        /// </summary>
        /// <param name="SendUserID"></param>
        /// <returns></returns>
        public bool IsUserSend(string SendUserID)
        {

            string UserID = HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "0";
            DataTable dt = new DataTable();
            if (Message[UserID] != null)
            {
                dt = (DataTable)Message[UserID];
                // SendUserID goes straight into a DataTable.Select filter, so it must be a numeric
                // string. A match means that sender has unread messages in the cached table.
                if (dt.Select("SendUserID=" + SendUserID).Length > 0) return true;
                else return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取新消息个数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int getNewMessageCount(string userId)
        {

            // ISNULL(WakeTime,0) turns a missing WakeTime into SQL Server's day zero (1900-01-01),
            // which precedes getDate(), so unscheduled messages count at once. Messages with a
            // future WakeTime are held back.
            string strSql = " SELECT COUNT(*) AS NewMessageCount FROM " + TableName + "  WITH(NOLOCK) \n WHERE ToUserId = " + PublicFuction.CNullToInt64(userId) + "  AND IsRead = '0' AND((ISNULL(WakeTime,0)<getDate())) ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0].ItemArray[0]);
            }
            return 0;



        }

        /// <summary>
        /// 获取userId的所有未读消息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable getMessageByUser(string userId)
        {
            // Uses the same unread and WakeTime filter as getNewMessageCount. CONVERT style 120
            // renders the time as yyyy-mm-dd hh:mi:ss, wrapped in brackets.
            string strSql = " SELECT A.*,B.UserName,'['+CONVERT(VARCHAR(20),A.[Datetime],120)+']' AS [DateTime] FROM " + TableName + " A  WITH(NOLOCK) \n LEFT JOIN System_Users  B WITH(NOLOCK)  ON A.SendUserId = B.UserID \n WHERE ToUserId = " + PublicFuction.CNullToInt64(userId) + " AND isRead='0' AND((ISNULL(WakeTime,0)<getDate())) \n ORDER BY [DateTime]";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }


        /// <summary>
        /// 获取消息信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable getMessageById(string id)
        {
            string strSql = " SELECT A.*,B.UserName,B.Account FROM " + TableName + " A  WITH(NOLOCK) \n LEFT JOIN System_Users  B  WITH(NOLOCK) ON A.SendUserId = B.UserID \n WHERE MessageId = " + PublicFuction.CNullToInt64(id) + "\n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 设置已读消息
        /// </summary>
        /// <param name="id"></param>
        public int setMessageRead(string id)
        {
            // Returns the Code of the ReturnCode from DataSource.Execute; an unmatched id simply
            // updates nothing.
            string strSql = " UPDATE " + TableName + " SET isRead = '1' \n WHERE MessageId = " + PublicFuction.CNullToInt64(id) + "\n";
            ReturnCode rc = DataSource.Execute(strSql, null);
            return rc.Code;
        }

        /// <summary>
        /// 获取最大的ID
        /// </summary>
        /// <returns></returns>
        public override long getMaxBusinessId()
        {
            // ISNULL gives 0 for an empty table, so the first ID derived from this is 1.
            string strSql = " SELECT ISNULL(MAX(messageId),0) AS MaxID FROM " + TableName;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// 阅读消息
        /// </summary>
        /// <param name="SendUserID">对方UserID</param>
        /// <returns></returns>
        public DataTable ReadMessage(string SendUserID)
        {
            ParameterList pars = new ParameterList();
            // The current user is passed as the reader and SendUserID as the other party to
            // System_ReadMessage.
            pars.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            pars.addParameter("@SendUserID", SqlDbType.VarChar, 20, SendUserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("System_ReadMessage", pars, dt);
            return dt;
        }

        /// <summary>
        /// 获取UserID发送的消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable getMessageGroundSendUser( string userID)
        {
            // Returns one row per sender with that sender's unread count. WakeTime is not checked,
            // so messages scheduled for later are counted too.
            string strSql = " SELECT SendUserID,Count(*) as MessageCount  FROM " + TableName + " WITH(NOLOCK) \n WHERE ToUserId = " + PublicFuction.CNullToInt64(userID) + " AND isRead='0'  Group BY SendUserID  ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable getMessage(string userId, string catalog)
        {
            DataTable dt = new DataTable();
            int cat = 0;
            // catalog 0, or anything CNullToInt maps to 0, lists received messages, and 1 lists
            // sent ones. Any other value adds no WHERE clause and returns every message.
            cat = PublicFuction.CNullToInt(catalog);
            string strSql = " SELECT A.*,B.UserName AS SendUserName,C.UserName AS ToUserName, CASE WHEN isRead = '0' THEN '未阅读' ELSE '已阅读' END AS IsReadText  FROM System_Message A  WITH(NOLOCK) \n LEFT JOIN System_Users B  WITH(NOLOCK) ON A.SendUserId = B.UserId \n LEFT JOIN System_Users C  WITH(NOLOCK) ON A.ToUserId = C.UserId \n";
            switch (cat)
            {
                case 0: strSql += " WHERE ToUserId = " + PublicFuction.CNullToInt64(userId); break;
                case 1: strSql += " WHERE SendUserId = " + PublicFuction.CNullToInt64(userId); break;
            }
            // IsRead '0' sorts before '1', so unread messages come first, each group ordered by
            // date.
            strSql += " ORDER BY IsRead,[DateTime] ";
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable getHistoryMessage(string ToUserID,string SendUserID)
        {
            DataTable dt = new DataTable();
            long toUser = PublicFuction.CNullToInt64(ToUserID);
            long sendUser = PublicFuction.CNullToInt64(SendUserID);

            string strSql = " SELECT A.*,( CASE A.SendUserID  WHEN  B.UserID then B.UserName  ELSE C.UserName END ) AS UserName  FROM System_Message A  WITH(NOLOCK) \n LEFT JOIN System_Users B  WITH(NOLOCK) ON A.SendUserId = B.UserId \n LEFT JOIN System_Users C  WITH(NOLOCK) ON A.ToUserId = C.UserId \n";
            // Messages in both directions between the two users are included, newest ID first.
            strSql += " WHERE (ToUserId = " + toUser + " And SendUserId = " + sendUser + ") OR (ToUserID=" + sendUser + " And SendUserID=" + toUser + ") ";
            strSql += " ORDER BY A.ID Desc  ";
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 回复消息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SendMessage(Hashtable ht)
        {
            ParameterList pars = PublicFunction.Hashtable2Pl(ht);
            // SendUserID is always the current user, added after the parameters built from the
            // hashtable.
            pars.addParameter("@SendUserID", SqlDbType.VarChar, 20, SystemUsers.UserID);

            return DataSource.RunProc("System_SendMessage", pars);
        }

        /// <summary>
        /// 新增消息
        /// </summary>
        /// <param name="sendUserID"></param>
        /// <param name="content"></param>
        /// <param name="toUserId"></param>
        /// <returns></returns>
        public int add(string sendUserID, string content, string toUserId, string waketime, out long messageId1)
        {
            // One batch reads MAX(MessageID)+1, inserts with it (IsNull gives 1 for an empty
            // table) and selects the variable back. Content and waketime are escaped with
            // CStrToSqlStr, and the user IDs are forced numeric.
            string strSql = " Declare @MessageID bigint \nSelect @MessageID= MAX(MessageID)+1 FROM System_Message \nInsert Into System_Message(MessageID,SendUserID,[Content],ToUserID,[DateTime],WakeTime,IsRead) \nSelect  IsNull(@MessageID,1),"
                + PublicFuction.CNullToInt64(sendUserID) + ",'" + PublicFuction.CStrToSqlStr(content) + "'," + PublicFuction.CNullToInt64(toUserId) + ",getdate(),'" + PublicFuction.CStrToSqlStr(waketime) + "',0 \nSelect @MessageID As MessageID \n";
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(strSql, null, dt);
            // messageId1 is 0 when no row comes back.
            messageId1 = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return ret.Code;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int delete(string id)
        {
            // Earlier conditions and parameters on this instance are cleared first, so the delete
            // targets only this ID.
            Parameters.clareConditions();
            Parameters.clareParameters();
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return submit(OperatorType.Delete);
        }
    }
}
