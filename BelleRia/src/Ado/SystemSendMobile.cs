/*
 * Records outgoing SMS messages in CRM_MessageInfo and keeps the company quota in MSG_CompanyInfo
 * and the per-user quota in MSG_UserInfo in step with an encrypted PowerCode check value. The
 * public SysSend and UserSend overloads split a phone list with PhoneSubGroup and hand each number
 * to a private Send or UserSend, which checks length, batch repeats and quota and inserts the row.
 * Each outcome is then turned into text by ReturnErrorMessage, logged by AddOperationLog and, in
 * some overloads, by AddMessageInfoLog. Send charges the company quota in the same SQL batch,
 * while UserSend returns segment counts that UpdagteSendMessage can charge later, and Delete adds
 * pending messages back to the quota. The operator comes from the web session or
 * SystemUsers.UserID, so calls need a live request context.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Collections.Generic;
using log4net;
using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// Data-access class for SMS sending, built on BusinessBase, whose DataSource runs all the SQL
    /// below. Every quota change it makes updates PowerNum, the split counters and PowerCode
    /// together, so the check in CheckMessageInfo still holds afterwards.
    /// </summary>
    public class SystemSendMobile : BusinessBase
    {
        public SystemSendMobile()
            : base("Crm_MessageInfo")
        {

        }

        /// <summary>
        /// 获取企业短信设置
        /// </summary>
        /// <returns>企业短信的详细信息</returns>
        public DataTable getMessageInfo()
        {
            DataTable da = new DataTable();
            // Reads only the first row, and every method here that uses the result treats
            // dt.Rows[0] as the single company SMS setting.
            string Query = " Select top 1 * From MSG_CompanyInfo";
            DataSource.Query(Query, null, da);
            return da;
        }

        /// <summary>
        /// 获取企业员工短信设置
        /// </summary>
        /// <returns>企业员工短信的详细信息</returns>
        public DataTable getUserMessageInfo()
        {
            DataTable da = new DataTable();
            // Returns at most one row, for the user in SystemUsers.UserID. An empty table means
            // the user has no personal quota row, which Delete handles by skipping the user check
            // and refunding the system part of the company quota.
            string Query = " Select top 1 * From MSG_UserInfo Where UserID=" + SystemUsers.UserID;
            DataSource.Query(Query, null, da);
            return da;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal in the
            // concatenated SQL. For example, O'Neil becomes O''Neil, and a null stays null, which
            // concatenates as nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值型参数转换为SQL数值文本
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Null or empty input is returned unchanged, so the callers that need a SQL Null for a
            // missing number put it in themselves before calling this.
            if (string.IsNullOrEmpty(value)) return value;
            long number;
            // Trims the value and parses it as a 64-bit integer with the invariant culture. For
            // example, " 42 " becomes 42, while "4a" or a value too large for long falls through
            // and becomes the SQL keyword Null.
            if (long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            return "Null";
        }

        //相同批次，相同号码避免重复发送
        private Boolean IsSameBatchPhone(string BatchID, string MobilePhone)
        {
            // An empty, null or "0" batch means the message has no batch, so no repeat check is
            // made.
            if (BatchID == "" || BatchID == null || BatchID == "0") return false;
            DataTable da = new DataTable();
            // Looks for any existing message that has this batch number and the same destination
            // text. Finding one row is enough to report a repeat.
            string Query = " Select top 1 1 From CRM_MessageInfo where BatchID=" + SqlNumber(BatchID) + " And Destination='" + SqlText(MobilePhone) + "'";
            DataSource.Query(Query, null, da);
            if (da != null && da.Rows.Count > 0) return true;
            return false;
        }

        /// <summary>
        /// 检查企业短信设置
        /// </summary>
        /// <param name="dr">信息数据</param>
        /// <returns>真或假</returns>
        public bool CheckMessageInfo(DataRow dr)
        {
            try
            {
                // A CheckFlag of "0" turns the check off and accepts the row at once. Any other
                // value, or a DBNull, goes on to the PowerCode comparison.
                if (dr["CheckFlag"] != null && dr["CheckFlag"].ToString().Equals("0")) return true;
                // The stored PowerCode is decrypted to a number that must match the plain
                // counters. For example, PowerNum 500 with SysPowerNum 300 and UserPowerNum 200
                // passes only if PowerCode decrypts to 500.
                long PowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
                if (PowerCode == PublicFuction.CNullToInt64(dr["PowerNum"])
                    && PowerCode == PublicFuction.CNullToInt64(dr["SysPowerNum"]) + PublicFuction.CNullToInt64(dr["UserPowerNum"])) return true;
            }
            catch
            {
                // A missing column, a value that cannot be decrypted, or a failed conversion is
                // treated as a failed check instead of an exception.
                return false;
            }
            return false;
        }

        /// <summary>
        /// 检查企业用户短信设置
        /// </summary>
        /// <param name="dr">信息数据</param>
        /// <returns>真或假</returns>
        public bool CheckUserMessageInfo(DataRow dr)
        {
            try
            {
                // A user row is valid only when its decrypted PowerCode equals its own PowerNum.
                // Unlike the company check, this one has no CheckFlag bypass.
                long PowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
                if (PowerCode == PublicFuction.CNullToInt64(dr["PowerNum"])) return true;
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// 分割多个手机号为多个手机号码
        /// </summary>
        /// <param name="Phone">手机号</param>
        /// <returns>分割后的手机号</returns>
        public static string[] PhoneSubGroup(string Phone)
        {
            //初始化要分割的内存数据
            string[] phonegroup = new string[10000];
            // LastNum is the next free slot in the 10000-slot array, so pieces from every level of
            // splitting land one after another.
            long LastNum = 0;
            foreach (string Phone1 in Phone.Split(','))
            {
                foreach (string Phone2 in Phone1.Split('|'))
                {
                    foreach (string Phone3 in Phone2.Split(';'))
                    {
                        // After splitting on comma, then '|', then ';', each piece is split on
                        // spaces and copied in at LastNum. For example, "a,b c;d" fills slots 0 to
                        // 2 with a, b and c;d... more exactly a, b, c, d, and the rest stay null.
                        // Empty pieces from doubled separators stay as "".
                        Phone3.Split(' ').CopyTo(phonegroup, LastNum);
                        LastNum += Phone3.Split(' ').Length;
                    }
                }
            }
            return phonegroup;
        }
        /// <summary>
        /// 增加操作日志
        /// </summary>
        /// <param name="Code">发送状态代码</param>
        /// <param name="phoneNum">发送的手机号</param>
        public void AddOperationLog(int Code, string phoneNum)
        {
            string summary = string.Empty;
            summary = ReturnErrorMessage(Code, phoneNum);
            // Only negative codes are written to the operation log, so success (100) and the
            // positive segment counts some callers pass here are not logged.
            if (Code < 0)
                new SystemOperationLog().add(summary);
        }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        public string ReturnErrorMessage(int Code, string phoneNum)
        {
            string summary = string.Empty;
            // Maps the send codes used in this class to logged text. The -65 batch-repeat and 100
            // success codes appear here but not in GetSummary, and any other code, including 0,
            // gets the generic error text.
            switch (Code)
            {
                case -9:
                    {
                        summary = "发送短信出错：" + phoneNum + "号码不正确";
                        break;
                    }
                case -10:
                    {
                        summary = "发送短信出错：未初始化企业短信设置";
                        break;
                    }
                case -20:
                    {
                        summary = "发送短信出错：短信设置校验出错";
                        break;
                    }
                case -30:
                    {
                        summary = "发送短信出错：系统可发送短信余量不足";
                        break;
                    }
                case -35:
                    {
                        summary = "发送短信出错：Sql执行失败可能数据库未升级";
                        break;
                    }
                case -40:
                    {
                        summary = "发送短信出错：员工短信发送权限权限未设置";
                        break;
                    }
                case -50:
                    {
                        summary = "发送短信出错：员工短信设置校验出错";
                        break;
                    }
                case -60:
                    {
                        summary = "发送短信出错：员工短信可发送余量不足";
                        break;
                    }
                case -65:
                    {
                        summary = "发送短信出错：存在相同批次的相同号码，无需重复发送";
                        break;
                    }
                case 100:
                    {
                        summary = "短信发送成功";
                        break;
                    }
                default:
                    {
                        summary = "发送短信出错：其他意外的错误";
                        break;
                    }
            }
            return summary;
        }
        /// <summary>
        /// 删除已发送的短信
        /// </summary>
        /// <param name="Condition">删除条件</param>
        /// <returns>全局返回代码</returns>
        public ReturnCode Delete(string Condition)
        {
            ReturnCode dRet = new ReturnCode();
            string sql = "";
            //检查基本的授权信息
            DataTable dt = getMessageInfo();
            // With no company settings row there is nothing to refund against, so -10 is returned
            // before any SQL changes data.
            if (dt.Rows.Count < 1)
            {
                dRet.Code = -10;
                dRet.Summary = "未初始化企业短信设置";
                return dRet;
            }
            DataRow dr = dt.Rows[0];
            if (!CheckMessageInfo(dr))
            {
                dRet.Code = -20;
                dRet.Summary = "企业短信设置检验出错";
                return dRet;
            }
            //检查员工的信息
            long SysPowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
            dt = getUserMessageInfo();
            long UserPowerCode = 0;
            // If the user has no MSG_UserInfo row, UserPowerCode stays 0 and the refund SQL below
            // takes its system branch, because it checks for the same row again.
            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
                if (!CheckUserMessageInfo(dr))
                {
                    dRet.Code = -50;
                    dRet.Summary = "员工短信设置检验出错";
                    return dRet;
                }
                // The user's decrypted PowerCode is kept so the user row's check value can be
                // raised by the same refund as its PowerNum.
                UserPowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
            }
            //计算发送的相应的数量
            sql = @" Declare @SendCount bigint 
 Select Sum(MessageCount) From (Select  Case When Convert(decimal(9,2),Len(MessageContent)/70.00)=Convert(decimal(9,2),Len(MessageContent)/70) Then Len(MessageContent)/70 
 Else (Len(MessageContent)/70)+1 
 End As MessageCount From CRM_MessageInfo where MessageStatus IN(-1,0) " + Condition + @"
 ) A ";
            // The query just built counts 70-character segments for each message still in status
            // -1 or 0 that matches Condition, rounding each message up. For example, lengths 70,
            // 71 and 140 give 1, 2 and 2, so the sum is 5. Condition is appended as raw SQL, so it
            // must begin with And.
            DataTable dt1 = new DataTable();
            DataSource.Query(sql, null, dt1);
            long SendCount = 0;
            if (dt1.Rows.Count > 0)
            {
                // An aggregate Sum always yields one row, so this branch is normally taken. The
                // value is the number of segments to give back to the quota.
                SendCount = PublicFuction.CNullToInt64(dt1.Rows[0][0]);
            }
            else
            {
                return dRet;
            }
            // Refunds SendCount segments. With a user row, the company's PowerNum and UserPowerNum
            // and the user's PowerNum are raised and the send counters lowered. Without one, the
            // company's PowerNum and SysPowerNum are raised. Only status -1 and 0 messages were
            // counted, but the final delete uses Condition alone, and unread CRM_MessageSend rows
            // for those messages are removed first.
            sql = @"IF Exists(Select * From Msg_UserInfo Where UserID=" + HttpContext.Current.Session["UserID"].ToString() + @")
Begin 
   Update Msg_CompanyInfo 
   Set PowerNum=PowerNum+" + SendCount + @",PowerCode='" + PublicFuction.Encrypt((SysPowerCode + SendCount).ToString()) + @"',UserPowerNum=UserPowerNum+" + SendCount + @",
       SendNum=SendNum-" + SendCount + @",UserSendNum=UserSendNum-" + SendCount + @"
   Update Msg_UserInfo 
   Set PowerNum=PowerNum+" + SendCount + @",PowerCode='" + PublicFuction.Encrypt((UserPowerCode + SendCount).ToString()) + @"',
       SendNum=SendNum-" + SendCount + @"
      Where UserID=" + HttpContext.Current.Session["UserID"].ToString() + @"
  End 
  Else 
  Begin 
   Update Msg_CompanyInfo 
   Set PowerNum=PowerNum+" + SendCount + @",PowerCode='" + PublicFuction.Encrypt((SysPowerCode + SendCount).ToString()) + @"',SysPowerNum=SysPowerNum+" + SendCount + @",
       SendNum=SendNum-" + SendCount + @",SysSendNum=SysSendNum-" + SendCount + @"
 End 
Delete from CRM_MessageSend where ReadStatus = 0 And MessageID IN (Select ID From CRM_MessageInfo Where 1=1 " + Condition + @" )
Delete from CRM_MessageInfo where 1=1 " + Condition + @"
";
            // The refund, the PowerCode rewrites and both deletes run as one batch, and the
            // ReturnCode from Execute is handed back unchanged.
            return DataSource.Execute(sql, null);
        }
        /// <summary>
        /// 企业短信发送
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <returns>全局返回代码</returns>
        public int SysSend(string phoneNum, string content)
        {
            // Each number found in the list is sent through the system quota. Only the last result
            // is returned, and a negative result for one number does not stop the loop.
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                // The first null slot marks the end of the pieces PhoneSubGroup filled in, so the
                // loop stops there.
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // A null SendTime makes Send store the message with a null send time.
                    errortype = Send(phoneArr[i], content, null);
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }
            return errortype;
        }
        /// <summary>
        /// 企业短信发送
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="SendTime">发送时间</param>
        /// <returns>全局返回代码</returns>
        public int SysSend(string phoneNum, string content, DateTime SendTime)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // The send time is passed as text, and Send keeps it only when it parses to a
                    // moment after now.
                    errortype = Send(phoneNum, content, SendTime.ToString());
                    AddOperationLog(errortype, phoneNum);
                }
            }
            return errortype;
        }
        /// <summary>
        /// 读取代码的含义
        /// </summary>
        /// <param name="Code">全局执行代码</param>
        /// <returns>含义代码</returns>
        public ReturnCode GetSummary(Int32 Code)
        {
            // Builds a ReturnCode that carries both the original code and text for it. Any code of
            // zero or above, including segment counts, is reported as success.
            ReturnCode dRet = new ReturnCode();
            dRet.Code = Code;
            if (Code < 0)
            {
                switch (Code)
                {
                    case -9:
                        {
                            dRet.Summary = "手机号码不能超过13位";
                            break;
                        }
                    case -10:
                        {
                            dRet.Summary = "未初始化企业短信设置13位";
                            break;
                        }
                    case -20:
                        {
                            dRet.Summary = "短信设置检验出错";
                            break;
                        }
                    case -30:
                        {
                            dRet.Summary = "系统可发送短信余量不足";
                            break;
                        }
                    case -35:
                        {
                            dRet.Summary = "短信发送SQL出错";
                            break;
                        }
                    case -110:
                        {
                            dRet.Summary = "其他意外错误";
                            break;
                        }
                    default:
                        {
                            // Codes with no fixed text, such as -65, are reported as the number
                            // itself.
                            dRet.Summary = string.Format("错误代码：{0}", Code);
                            break;
                        }
                }
                return dRet;
            }
            dRet.Summary = "发送成功";
            return dRet;
        }
        /// <summary>
        /// 系统发送在特定的时间以前后发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="SendTime">发送时间</param>
        /// <returns>全局返回代码</returns>
        private int Send(string phoneNum, string content, String SendTime)
        {
            try
            {
                // More than 13 characters is refused with -9 before any database call is made.
                if (phoneNum.Length > 13) return -9;
                //检查基本的授权信息
                DataTable dt = getMessageInfo();
                if (dt.Rows.Count < 1) { return -10; }
                DataRow dr = dt.Rows[0];
                if (!CheckMessageInfo(dr)) return -20;
                // The company settings must pass the PowerCode check and still have at least one
                // system segment left. The exact segment count is checked again inside the SQL.
                if (PublicFuction.CNullToInt64(dr["SysPowerNum"]) < 1) return -30;
                //检查每个授权信息状态
                long SysPowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
                // A send time is kept as a quoted literal only if it parses to a moment after now.
                // A missing or past time is stored as Null.
                if (SendTime != null && PublicFuction.CNullToDate(SendTime) > DateTime.Now)
                {
                    SendTime = ("'" + SendTime + "'");
                }
                else
                {
                    SendTime = "Null";
                }
                // Segments are counted in 70-character units, rounded up, by comparing the exact
                // quotient with the integer quotient. For example, 140 characters gives 2, 141
                // gives 3, and empty content gives 0.
                Decimal Number = content.Length / 70.0 == content.Length / 70 ? content.Length / 70 : content.Length / 70 + 1;
                // Inserts the message with status 9 and charges the company's PowerNum and
                // SysPowerNum by Number, but only when SysPowerNum covers it. The new PowerCode is
                // the old decrypted value minus Number, so 500 with 2 segments becomes an
                // encryption of 498. Select 100 runs only on that branch.
                string Sql = @"Declare @SysPowerNum bigint	 
Select @SysPowerNum=SysPowerNum From Msg_CompanyInfo
 Declare @MessageContent varchar(8000),@MessageCount bigint 
Set @MessageContent=@Content
IF(IsNull(@SysPowerNum,0)-" + Number + @">=0)
Begin
   Insert Into Crm_MessageInfo(Destination,MessageContent,OperatorCode,SendTime,MessageStatus)Values
       ('" + SqlText(phoneNum) + @"',@MessageContent,'" + HttpContext.Current.Session["UserID"].ToString() + @"'," + SendTime + @",9)
   Update Msg_CompanyInfo 
   Set PowerNum=PowerNum-" + Number + @",PowerCode='" + PublicFuction.Encrypt((SysPowerCode - Number).ToString()) + @"',SysPowerNum=SysPowerNum-" + Number + @",
       SendNum=SendNum+" + Number + @",SysSendNum=SysSendNum+" + Number + @"
Select 100
End
";
                ParameterList pl = new ParameterList();
                // The content is bound as a VarChar(8000) parameter, so it is the one value in
                // this batch that is not concatenated into the SQL text.
                pl.addParameter("@Content", SqlDbType.VarChar, 8000, content);
                dt = new DataTable();
                DataSource.Query(Sql, pl, dt);
                // A result row exists only when the quota branch ran and reached Select 100. No
                // row means the quota was too small or the batch stopped early, and both give -35.
                if (dt.Rows.Count > 0)
                {
                    return 100;
                }
                return -35;
            }
            catch (Exception ex)
            {
                // Any exception, including a missing session UserID, becomes -110.
                return -110;
            }
        }
        /// <summary>
        /// 系统发送短信信息
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <returns>全局返回代码</returns>
        public int UserSend(string phoneNum, string content)
        {
            // Sends each number with no template, batch, customer or send time. The private
            // UserSend returns a segment count on success, so the value returned here is the last
            // number's segment count or error code, not 100.
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // With MessageType 0 and no CustomerID or DestinationName, the row gets status
                    // '0' and null customer and name columns.
                    errortype = UserSend(phoneArr[i], content, null, null, null, null, null, null, 0);
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }
            return errortype;
        }


        /// <summary>
        /// 系统发送短信信息
        /// </summary>
        /// <param name="customerId">客户id</param>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <returns>全局返回代码</returns>
        public int UserSend(string customerId, string phoneNum, string content)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // TemplateID and BatchID are passed as "0". This gives a template number of 0
                    // and makes IsSameBatchPhone skip the repeat check.
                    errortype = UserSend(phoneArr[i], content, null, null, "0", "0", customerId, null, 0);
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }
            return errortype;
        }

        /// <summary>
        /// 以业务的方式发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <returns>全局返回代码</returns>

        public int UserSend(string phoneNum, string content, string TemplateID, string BatchID, string DestinationName)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // Passes the template, batch and recipient name through. A number already
                    // stored in the same batch is refused with -65.
                    errortype = UserSend(phoneArr[i], content, null, null, TemplateID, BatchID, null, DestinationName, 0);
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }
            return errortype;
        }
        /// <summary>
        /// 以业务的方式发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <returns>全局返回代码</returns>
        public int UserSend(string phoneNum, string content, string TemplateID, string BatchID, string CustomerID, string DestinationName)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            // sendTotal adds up the segments of every accepted number, so a caller can charge them
            // all at once through UpdagteSendMessage.
            int sendTotal = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    errortype = UserSend(phoneArr[i], content, null, null, TemplateID, BatchID, CustomerID, DestinationName, 0);
                    // A positive result is a segment count. It is added to the total and turned
                    // into 100, so the log text below reads as success and the log status is "1".
                    // For example, results 2 and 1 give sendTotal 3.
                    if (errortype > 0) { sendTotal += errortype; errortype = 100; }
                    // Every attempted number gets a CRM_MessageInfoLog row with the text and a
                    // status of "1" or "0". Empty content returns 0, which is neither counted nor
                    // marked as success.
                    AddMessageInfoLog(phoneArr[i], content, TemplateID, BatchID, CustomerID, DestinationName, ReturnErrorMessage(errortype, phoneArr[i]), errortype > 0 ? "1" : "0");
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }

            return sendTotal;
        }
        /// <summary>
        /// 以业务的方式发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="MessageType">短信类型(普通短信0,紧急短信1)</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="SendTime">发送时间</param>
        /// <param name="HouseName">物业信息</param>
        /// <param name="BusinessType">业务类型</param>       
        /// <returns>全局返回代码</returns>
        public int UserSend(string phoneNum, string content, string TemplateID, string BatchID, string CustomerID, string DestinationName, int MessageType, string PrecinctID, string SendTime, string HouseName, string BusinessType)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            // Works the same way as the six-argument overload, and adds the send time, message
            // type, precinct, house and business-type columns.
            int sendTotal = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // TemplateCode is passed as "0" and TemplateParamJson as empty, and
                    // MessageStatus is null, so the row is stored with status '0'.
                    errortype = UserSend(phoneArr[i], content, SendTime, null, TemplateID, "0", string.Empty, BatchID, CustomerID, DestinationName, MessageType, PrecinctID, HouseName, BusinessType);
                    if (errortype > 0) { sendTotal += errortype; errortype = 100; }
                    AddMessageInfoLog(phoneArr[i], content, TemplateID, BatchID, CustomerID, DestinationName, ReturnErrorMessage(errortype, phoneArr[i]), errortype > 0 ? "1" : "0");
                    AddOperationLog(errortype, phoneArr[i]);                    
                }
            }
            return sendTotal;
        }

        /// <summary>
        /// 以业务的方式发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板ID</param>
        /// <param name="TemplateCode">短信模板编码</param>
        /// <param name="TemplateParamJson">模板参数</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="MessageType">短信类型(普通短信0,紧急短信1)</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="SendTime">发送时间</param>
        /// <param name="HouseName">物业信息</param>
        /// <param name="BusinessType">业务类型</param>       
        /// <returns>全局返回代码</returns>
        public int UserSend(string phoneNum, string content, string TemplateID, string TemplateCode, string TemplateParamJson, string BatchID, string CustomerID, string DestinationName, int MessageType, string PrecinctID, string SendTime, string HouseName, string BusinessType)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            // This is the full overload, which also carries a template code and JSON parameters
            // into both the message row and its log row.
            int sendTotal = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null)
                {
                    break;
                }

                if (!phoneArr[i].Trim().Equals(""))
                {
                    errortype = UserSend(phoneArr[i], content, SendTime, null, TemplateID, TemplateCode, TemplateParamJson, BatchID, CustomerID, DestinationName, MessageType, PrecinctID, HouseName, BusinessType);
                    if (errortype > 0)
                    {
                        // The segment count is added before errortype is turned into 100, so
                        // sendTotal keeps the real number of segments.
                        sendTotal += errortype;
                        errortype = 100;
                    }

                    // Uses the log overload that also records TemplateCode and TemplateParamJson.
                    AddMessageInfoLog(phoneArr[i], content, TemplateID, TemplateCode, TemplateParamJson, BatchID, CustomerID, DestinationName, ReturnErrorMessage(errortype, phoneArr[i]), errortype > 0 ? "1" : "0");
                    AddOperationLog(errortype, phoneArr[i]);
                }
            }
            return sendTotal;
        }
        /// <summary>
        /// 系统发送在特定的时间以前后发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="SendTime">发送时间</param>
        /// <param name="MessageStatus">发送状态</param>
        /// <param name="TemplateID">短信模板ID</param>
        /// <param name="TemplateCode">短信模板编码</param>
        /// <param name="TemplateParamJson">短信模板参数</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="MessageType">短信类型(普通短信0,紧急短信1)</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="HouseName">物业信息</param>
        /// <param name="BusinessType">业务类型</param>
        private int UserSend(string phoneNum, string content, String SendTime, String MessageStatus, string TemplateID, string TemplateCode, string TemplateParamJson, string BatchID, string CustomerID, string DestinationName, int MessageType, string PrecinctID, string HouseName, string BusinessType)
        {
            // An empty precinct becomes the empty-string literal '' instead of Null. Other values
            // go through SqlNumber, so a non-numeric value becomes Null.
            if (string.IsNullOrEmpty(PrecinctID)) { PrecinctID = "''"; }
            else { PrecinctID = SqlNumber(PrecinctID); }
            // Template and batch IDs become Null when missing and are numeric literals otherwise.
            // These conversions run before the try block.
            TemplateID = string.IsNullOrEmpty(TemplateID) ? "Null" : SqlNumber(TemplateID);
            BatchID = string.IsNullOrEmpty(BatchID) ? "Null" : SqlNumber(BatchID);
            try
            {
                if (phoneNum.Length > 13) { return -9; }
                if (BatchID != "")
                {
                    // IsSameBatchPhone receives the converted BatchID. A number already stored
                    // under that batch is refused before anything is written.
                    if (IsSameBatchPhone(BatchID, phoneNum)) { return -65; }
                }
                // As in Send, only a send time after now is kept, quoted, and anything else is
                // stored as Null.
                if (SendTime != null && PublicFuction.CNullToDate(SendTime) > DateTime.Now)
                {
                    SendTime = ("'" + SendTime + "'");
                }
                else
                {
                    SendTime = "Null";
                }
                // A given status is quoted as text, and a missing one defaults to '0'.
                if (MessageStatus != null && !MessageStatus.Equals(""))
                {
                    MessageStatus = ("'" + MessageStatus + "'");
                }
                else
                {
                    MessageStatus = "'0'";
                }
                // An empty customer or "0" is stored as Null, so 0 never appears as a real
                // customer reference.
                if (CustomerID != null && !CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    CustomerID = ("'" + SqlText(CustomerID) + "'");
                }
                else
                {
                    CustomerID = "Null";
                }
                if (DestinationName != null && !DestinationName.Equals(""))
                {
                    DestinationName = ("'" + SqlText(DestinationName) + "'");
                }
                else
                {
                    DestinationName = "Null";
                }
                // Same 70-character rounding as Send. Here the count is both the amount checked
                // against the user's PowerNum and the success value returned.
                int Number = content.Length / 70.0 == content.Length / 70 ? content.Length / 70 : content.Length / 70 + 1;
                // If the session user has a MSG_UserInfo row, the message is inserted only when
                // that user's PowerNum covers Number. Without a row, it is inserted with no quota
                // check. No quota counter changes in this batch.
                string Sql = @"Declare @PowerNum bigint	 
Select @PowerNum=PowerNum From Msg_UserInfo Where  UserID=" + HttpContext.Current.Session["UserID"].ToString() + @"
IF Exists(Select * From Msg_UserInfo Where UserID=" + HttpContext.Current.Session["UserID"].ToString() + @")
Begin 
 IF(IsNull(@PowerNum,0)-" + Number + @">=0)
 Begin
   Insert Into Crm_MessageInfo(TemplateID,TemplateCode,TemplateParamJson,BatchID,Destination,DestinationName,MessageContent,OperatorCode,SendTime,MessageStatus,CustomerID,MessageType,PrecinctID,HouseInfo,BusinessType)Values
       (" + TemplateID + ",'" + SqlText(TemplateCode) + "','" + SqlText(TemplateParamJson) + "'," + BatchID + ",'" + SqlText(phoneNum) + "'," + DestinationName + ",'" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "'," + SendTime + "," + MessageStatus + "," + CustomerID + "," + MessageType + "," + PrecinctID + @",'" + SqlText(HouseName) + @"','" + SqlText(BusinessType) + @"')
    Select 100
 End
End 
Else 
Begin
   Insert Into Crm_MessageInfo(TemplateID,TemplateCode,TemplateParamJson,BatchID,Destination,DestinationName,MessageContent,OperatorCode,SendTime,MessageStatus,CustomerID,MessageType,PrecinctID,HouseInfo,BusinessType)Values
       (" + TemplateID + ",'" + SqlText(TemplateCode) + "','" + SqlText(TemplateParamJson) + "'," + BatchID + ",'" + SqlText(phoneNum) + "'," + DestinationName + ",'" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "'," + SendTime + "," + MessageStatus + "," + CustomerID + "," + MessageType + "," + PrecinctID + @",'" + SqlText(HouseName) + @"','" + SqlText(BusinessType) + @"')
  Select 100 
End
";
                DataTable dt = new DataTable();
                DataSource.Query(Sql, null, dt);
                // A result row means Select 100 ran and the message was stored. No row means the
                // user's quota was too small and gives -35.
                if (dt.Rows.Count > 0)
                {
                    // Returns the segment count, not 100, which the public overloads add up and
                    // turn into 100 for logging.
                    return Number;
                }
                return -35;
            }
            catch (Exception ex)
            {
                return -110;
            }
        }
        /// <summary>
        /// 系统发送在特定的时间以前后发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="MessageType">短信类型(普通短信0,紧急短信1)</param>       
        public int UserSend(string phoneNum, string content, string TemplateID, string BatchID, string CustomerID, string DestinationName, int MessageType)
        {
            string[] phoneArr = PhoneSubGroup(phoneNum);
            int errortype = 0;
            int sendTotal = 0;
            for (int i = 0; i < phoneArr.Length; i++)
            {
                if (phoneArr[i] == null) { break; }
                if (!phoneArr[i].Trim().Equals(""))
                {
                    // SendTime and MessageStatus are null, so the row has no scheduled time and
                    // status '0'. MessageType is the only column this overload adds beyond the
                    // six-argument one.
                    errortype = UserSend(phoneNum, content, null, null, TemplateID, BatchID, CustomerID, DestinationName, MessageType);
                    if (errortype > 0) { sendTotal += errortype; errortype = 100; }
                    AddMessageInfoLog(phoneNum, content, TemplateID, BatchID, CustomerID, DestinationName, ReturnErrorMessage(errortype, phoneNum), errortype > 0 ? "1" : "0");
                    AddOperationLog(errortype, phoneNum);
                }
            }

            // Returns the summed segment count, so 0 means nothing was counted as sent.
            return sendTotal;
        }
        /// <summary>
        /// 写入短信日志
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="summary">错误日志</param>
        /// <returns>全局返回代码</returns>
        public ReturnCode AddMessageInfoLog(string phoneNum, string content, string TemplateID, string BatchID, string CustomerID, string DestinationName, string summary, string MessageStatus)
        {
            ReturnCode retCode = new ReturnCode();
            DataTable dt = new DataTable();
            // TemplateID, BatchID and MessageStatus are written as numbers through SqlNumber, so a
            // non-numeric value becomes Null. Text values are quote-escaped, and the operator is
            // the session UserID.
            string sql = @"   Insert Into CRM_MessageInfoLog(TemplateID,BatchID,Destination,DestinationName,MessageContent,OperatorCode,CustomerID,summary,MessageStatus)Values
       (" + SqlNumber(TemplateID) + "," + SqlNumber(BatchID) + ",'" + SqlText(phoneNum) + "','" + SqlText(DestinationName) + "','" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "','" + SqlText(CustomerID) + "','" + SqlText(summary) + "'," + SqlNumber(MessageStatus) + @")
";
            // Only writes the log row. No quota or message table is touched.
            retCode = DataSource.Execute(sql, null);
            return retCode;
        }

        /// <summary>
        /// 写入短信日志
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="TemplateCode">模板编码</param>
        /// <param name="TemplateParamJson">模板参数</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户ID</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="summary">错误日志</param>
        /// <returns>全局返回代码</returns>
        public ReturnCode AddMessageInfoLog(string phoneNum, string content, string TemplateID, string TemplateCode, string TemplateParamJson, string BatchID, string CustomerID, string DestinationName, string summary, string MessageStatus)
        {
            ReturnCode retCode = new ReturnCode();
            DataTable dt = new DataTable();
            // Same insert as the eight-value overload, with TemplateCode and TemplateParamJson
            // added as escaped text.
            string sql = @"   Insert Into CRM_MessageInfoLog(TemplateID,TemplateCode,TemplateParamJson,BatchID,Destination,DestinationName,MessageContent,OperatorCode,CustomerID,summary,MessageStatus)Values
       (" + SqlNumber(TemplateID) + ",'" + SqlText(TemplateCode) + "','" + SqlText(TemplateParamJson) + "'," + SqlNumber(BatchID) + ",'" + SqlText(phoneNum) + "','" + SqlText(DestinationName) + "','" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "','" + SqlText(CustomerID) + "','" + SqlText(summary) + "'," + SqlNumber(MessageStatus) + @")
";
            retCode = DataSource.Execute(sql, null);
            return retCode;
        }

        /// <summary>
        /// 删除短信日志
        /// </summary>
        /// <param name="UserID">操作员ID</param>
        /// <returns>全局返回代码</returns>
        public ReturnCode DeleteMessageLog(string UserID)
        {
            ReturnCode retCode = new ReturnCode();
            DataTable dt = new DataTable();
            // Removes every log row written by the given operator, whatever its status or batch.
            string sql = @"   delete from CRM_MessageInfoLog where OperatorCode='" + SqlText(UserID) + @"'";
            retCode = DataSource.Execute(sql, null);
            return retCode;
        }

        /// <summary>
        /// 系统发送在特定的时间以前后发送短信
        /// </summary>
        /// <param name="phoneNum">发送的手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="SendTime">发送时间</param>
        /// <param name="MessageStatus">发送状态</param>
        /// <param name="TemplateID">短信模板</param>
        /// <param name="BatchID">批次ID</param>
        /// <param name="CustomerID">CRM客户</param>
        /// <param name="DestinationName">接受者姓名</param>
        /// <param name="MessageType">短信类型(普通短信0,紧急短信1)</param>
        private int UserSend(string phoneNum, string content, String SendTime, String MessageStatus, string TemplateID, string BatchID, string CustomerID, string DestinationName, int MessageType)
        {
            try
            {
                // This is the older private form without template code, precinct, house or
                // business type. Apart from that, the checks and SQL match the fourteen-argument
                // UserSend.
                if (phoneNum.Length > 13) return -9;
                TemplateID = string.IsNullOrEmpty(TemplateID) ? "Null" : SqlNumber(TemplateID);
                // Missing template or batch IDs become Null, and others pass through SqlNumber
                // before the batch-repeat check.
                BatchID = string.IsNullOrEmpty(BatchID) ? "Null" : SqlNumber(BatchID);
                if (BatchID != "")
                {
                    if (IsSameBatchPhone(BatchID, phoneNum)) return -65;
                }
                if (SendTime != null && PublicFuction.CNullToDate(SendTime) > DateTime.Now)
                {
                    SendTime = ("'" + SendTime + "'");
                }
                else
                {
                    SendTime = "Null";
                }
                if (MessageStatus != null && !MessageStatus.Equals(""))
                {
                    MessageStatus = ("'" + MessageStatus + "'");
                }
                else
                {
                    MessageStatus = "'0'";
                }
                if (CustomerID != null && !CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    CustomerID = ("'" + SqlText(CustomerID) + "'");
                }
                else
                {
                    CustomerID = "Null";
                }
                if (DestinationName != null && !DestinationName.Equals(""))
                {
                    DestinationName = ("'" + SqlText(DestinationName) + "'");
                }
                else
                {
                    DestinationName = "Null";
                }
                // Example: 75 characters gives 75/70.0 ≈ 1.07, which is not 1, so Number is 2.
                int Number = content.Length / 70.0 == content.Length / 70 ? content.Length / 70 : content.Length / 70 + 1;
                // Same quota branches as the fuller UserSend. The user's PowerNum is checked but
                // not lowered, and users with no MSG_UserInfo row are inserted without a check.
                string Sql = @"Declare @PowerNum bigint	 
Select @PowerNum=PowerNum From Msg_UserInfo Where  UserID=" + HttpContext.Current.Session["UserID"].ToString() + @"
IF Exists(Select * From Msg_UserInfo Where UserID=" + HttpContext.Current.Session["UserID"].ToString() + @")
Begin 
 IF(IsNull(@PowerNum,0)-" + Number + @">=0)
 Begin
   Insert Into Crm_MessageInfo(TemplateID,BatchID,Destination,DestinationName,MessageContent,OperatorCode,SendTime,MessageStatus,CustomerID,MessageType)Values
       (" + TemplateID + "," + BatchID + ",'" + SqlText(phoneNum) + "'," + DestinationName + ",'" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "'," + SendTime + "," + MessageStatus + "," + CustomerID + "," + MessageType + @")
    Select 100
 End
End 
Else 
Begin
   Insert Into Crm_MessageInfo(TemplateID,BatchID,Destination,DestinationName,MessageContent,OperatorCode,SendTime,MessageStatus,CustomerID,MessageType)Values
       (" + TemplateID + "," + BatchID + ",'" + SqlText(phoneNum) + "'," + DestinationName + ",'" + PublicFuction.CStrToSqlStr(content) + "','" + HttpContext.Current.Session["UserID"].ToString() + "'," + SendTime + "," + MessageStatus + "," + CustomerID + "," + MessageType + @")
  Select 100 
End
";
                DataTable dt = new DataTable();
                DataSource.Query(Sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return Number;
                }
                return -35;
            }
            catch (Exception ex)
            {
                return -110;
            }
        }

        /// <summary>
        /// 准备发送短信
        /// </summary>
        /// <param name="phoneNum">手机号</param>
        /// <param name="content">短信内容</param>
        /// <param name="TemplateCode">短信模板编码</param>
        /// <param name="TemplateParamJson">短信模板参数</param>        
        /// <returns>结果</returns>
        public ReturnCode PrepareToSend(string phoneNum, string content, string TemplateCode = "", string TemplateParamJson = "")
        {
            // Only numbers longer than 11 characters are cleaned. Shorter input, including input
            // with separators, is stored as given.
            if (phoneNum.Length > 11)
            {
                phoneNum = phoneNum.Trim();
                // For each mark in turn, the number is cut at its first occurrence. For example,
                // "12345678901/98765432109" becomes "12345678901" at the '/'.
                char[] SplitMark = new char[] { '\\', '/', '-', '_', '-', '—', ',', ' ', '、', '，' };
                int p = 0;
                for (int i = 0; i < SplitMark.Length; i++)
                {
                    p = phoneNum.IndexOf(SplitMark[i]);
                    if (p > -1)
                        phoneNum = phoneNum.Substring(0, p);
                }

                // If no separator shortened the number enough, it is cut to its first 11
                // characters, which fits the 12-character Destination parameter.
                if (phoneNum.Length > 11)
                {
                    phoneNum = phoneNum.Substring(0, 11);
                }
            }

            // Unlike the UserSend methods, this insert binds every value as a parameter and writes
            // to the CRM_MessageSend table.
            string Query = @"insert into CRM_MessageSend(Destination,MessageContent,TemplateCode,TemplateParamJson)values(@Destination,@MessageContent,@TemplateCode,@TemplateParamJson)";
            ParameterList pList = new ParameterList();
            pList.addParameter("@Destination", SqlDbType.VarChar, 12, phoneNum);
            // The content and JSON parameters are sized one character beyond their values, so
            // TemplateParamJson must not be null. It defaults to empty.
            pList.addParameter("@MessageContent", SqlDbType.VarChar, content.Length + 1, content);
            pList.addParameter("@TemplateCode", SqlDbType.VarChar, 50, TemplateCode);
            pList.addParameter("@TemplateParamJson", SqlDbType.VarChar, TemplateParamJson.Length + 1, TemplateParamJson);
            return DataSource.Execute(Query, pList);

        }

        /// <summary>
        /// 准备发送短信
        /// </summary>
        /// <param name="phoneNum">手机号</param>
        /// <param name="content">短信内容</param>
        /// <param name="MessageType">短信类型 普通0紧急1</param>
        /// <param name="BusinessType">业务类型(1缴费通知2费用单生成通知)</param>
        /// <param name="BusinessID">缴费编号</param>
        /// <param name="BusinessStepID">签收ID FeeSignID</param>
        /// <param name="BusinessUserType">短信接受人类型(0业主,1物业,3其他)</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="HouseInfo">物业信息</param>
        /// <returns>结果</returns>
        public ReturnCode PrepareToSend(string LinkName, string phoneNum, string content, int MessageType, int BusinessType, Int64 BusinessID, int BusinessStepID, int BusinessUserType, Int64 PrecinctID, string HouseInfo)
        {
            // Same phone cleanup as the four-argument PrepareToSend, keeping the text before the
            // first separator and at most 11 characters.
            if (phoneNum.Length > 11)
            {
                phoneNum = phoneNum.Trim();
                char[] SplitMark = new char[] { '\\', '/', '-', '_', '-', '—', ',', ' ', '、', '，' };
                int p = 0;
                for (int i = 0; i < SplitMark.Length; i++)
                {
                    p = phoneNum.IndexOf(SplitMark[i]);
                    if (p > -1)
                        phoneNum = phoneNum.Substring(0, p);
                }

                if (phoneNum.Length > 11)
                {
                    phoneNum = phoneNum.Substring(0, 11);
                }
            }

            // Adds the business context to the queued message: the recipient name, message and
            // business types, business IDs, recipient type, creator, precinct and house.
            string Query = @"
insert into CRM_MessageSend(Destination,MessageContent,LinkName,MessageType,BusinessType,BusinessID,BusinessStepID,BusinessUserType,CreateUserID,PrecinctID,HouseInfo)
values(@Destination,@MessageContent,@LinkName,@MessageType,@BusinessType,@BusinessID,@BusinessStepID,@BusinessUserType,@CreateUserID,@PrecinctID,@HouseInfo)";
            ParameterList pList = new ParameterList();
            pList.addParameter("@Destination", SqlDbType.VarChar, 12, phoneNum);
            pList.addParameter("@MessageContent", SqlDbType.VarChar, 0, content);
            pList.addParameter("@LinkName", SqlDbType.NVarChar, 0, LinkName);
            pList.addParameter("@MessageType", SqlDbType.Int, 0, MessageType);
            pList.addParameter("@BusinessType", SqlDbType.Int, 0, BusinessType);
            pList.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            pList.addParameter("@BusinessStepID", SqlDbType.Int, 0, BusinessStepID);
            pList.addParameter("@BusinessUserType", SqlDbType.Int, 0, BusinessUserType);
            // The creator is taken from SystemUsers.UserID, not from the session value the
            // UserSend methods use.
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@HouseInfo", SqlDbType.NVarChar, 0, HouseInfo);
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            return DataSource.Execute(Query, pList);

        }

        /// <summary>
        /// 统一更新CRM短信发送笔数
        /// </summary>
        /// <param name="SendTotal">发送成功笔数</param>
        public void UpdagteSendMessage(int SendTotal)
        {
            // The total is made positive, so a negative count still charges the quota.
            SendTotal = System.Math.Abs(SendTotal);
            DataTable dt = getMessageInfo();
            // Both the company and the user settings rows must exist, because Rows[0] on an empty
            // table throws.
            DataRow dr = dt.Rows[0];
            long SysPowerCode = PublicFuction.CNullToInt64(PublicFuction.Decrypt(dr["PowerCode"].ToString()));
            dt = getUserMessageInfo();
            dr = dt.Rows[0];
            // The user's new check value starts from the plain PowerNum, not from the decrypted
            // PowerCode as on the company side.
            long UserPowerCode = PublicFuction.CNullToInt64(dr["PowerNum"]);
            // Charges SendTotal segments. With a user row whose PowerNum covers it, company
            // PowerNum and UserPowerNum and user PowerNum go down and the send counters go up. A
            // user row without enough quota changes nothing. Without a user row, company PowerNum
            // and SysPowerNum are charged. For example, 500 = 300 + 200 minus 3 user segments
            // gives 497 = 300 + 197, and PowerCode is encrypted as 497.
            string Sql = @"Declare @PowerNum bigint	 
Select @PowerNum=PowerNum From Msg_UserInfo Where  UserID=" + SystemUsers.UserID + @"
IF Exists(Select * From Msg_UserInfo Where UserID=" + SystemUsers.UserID + @")
Begin 
 IF(IsNull(@PowerNum,0)-" + SendTotal + @">=0)
 Begin
   Update Msg_CompanyInfo 
   Set PowerNum=PowerNum-" + SendTotal + @",PowerCode='" + PublicFuction.Encrypt((SysPowerCode - SendTotal).ToString()) + @"',UserPowerNum=UserPowerNum-" + SendTotal + @",
       SendNum=SendNum+" + SendTotal + @",UserSendNum=UserSendNum+" + SendTotal + @"
   Update Msg_UserInfo 
   Set PowerNum=PowerNum-" + SendTotal + @",PowerCode='" + PublicFuction.Encrypt((UserPowerCode - SendTotal).ToString()) + @"',
       SendNum=SendNum+" + SendTotal + @"
      Where UserID=" + SystemUsers.UserID + @"
    Select 100
 End
End 
Else 
Begin
   Update Msg_CompanyInfo 
   Set PowerNum=PowerNum-" + SendTotal + @",PowerCode='" + PublicFuction.Encrypt((SysPowerCode - SendTotal).ToString()) + @"',SysPowerNum=SysPowerNum-" + SendTotal + @",
       SendNum=SendNum+" + SendTotal + @",SysSendNum=SysSendNum+" + SendTotal + @"
  Select 100 
End
";
            // The ReturnCode from Execute is not returned, and the method returns nothing.
            DataSource.Execute(Sql, null);
        }

        /// <summary>
        /// 获取短语
        /// </summary>
        /// <returns>返回短语</returns>
        public string GetBadWords()
        {
            string strRegex = "";
            string sql = @"select top 1 BadWords from System_BadWords";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Because the query uses top 1, a count of 1 simply means a row exists. The method
            // then returns the BadWords column of the first row as text.
            if (dt != null && dt.Rows.Count == 1)
            {
                strRegex = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            // When no row exists, the result is an empty string.
            return strRegex;
        }
    }

}
