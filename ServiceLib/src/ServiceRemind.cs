/*
 * Stores, edits, deletes and reads service remind settings in SR_Service_Remind, and wraps the
 * stored procedures that run reminds and send their SMS messages. The typed Insert and Update bind
 * named parameters, while the Hashtable overloads build the SQL text from key/value pairs. Reads
 * go through Get or GetByQuery, which return DataTables, and ConvertEntity maps each row to a
 * ServiceRemindEntity. RunTimeSendSMS, SendFollowMessage and SendBackMessage all fetch rows from
 * SR_Service_Remind_GetSMS and hand each row to SendSMS, which sends it and then calls
 * ReadMessage. The static flag IsRunTime is shared by every caller: once RunTimeServiceRemind sees
 * a negative code, later calls return at once without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务提醒设置
    /// </summary>
    public class ServiceRemind
    {

        /// <summary>
        /// 增加服务提醒
        /// </summary>
        /// <param name="remind"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(ServiceRemindEntity remind,out long id)
        {
            // Parameters are bound by name, so their order need not match the column list below.
            // The size argument follows the SQL type: 8 for BigInt, 4 for Int.
            ParameterList param = new ParameterList();

            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, remind.PrecinctID);
            param.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, remind.ServiceTypeID);
            // A ServiceLevelID of -1 is stored as NULL rather than as -1. Update applies the same
            // rule, so callers pass -1 to mean "no level".
            if (remind.ServiceLevelID==-1) param.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, DBNull.Value);
            else param.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, remind.ServiceLevelID);
            param.addParameter("@TimeOutType", SqlDbType.Int, 4, remind.TimeOutType);
            param.addParameter("@TimeOutMinute", SqlDbType.Int, 4, remind.TimeOutMinute);
            param.addParameter("@RemindTargetType", SqlDbType.Int, 4, remind.RemindTargetType);

            param.addParameter("@RemindTargetID", SqlDbType.BigInt, 8, remind.RemindTargetID);
            param.addParameter("@RemindTargetDepartment", SqlDbType.VarChar, 20, remind.RemindTargetDepartment);
            param.addParameter("@IsSmsRemind", SqlDbType.Int, 4, remind.IsSmsRemind);
            param.addParameter("@IsPlatFormRemind", SqlDbType.Int, 4, remind.IsPlatFormRemind);
            param.addParameter("@IsMailRemind", SqlDbType.Int, 4, remind.IsMailRemind);

            // The creation time is sent as text from ToDateTimeString into a VarChar(20), so SQL
            // Server converts it to the column type. Update binds the same column as DateTime
            // instead.
            param.addParameter("@CreateDateTime", SqlDbType.VarChar, 20, remind.CreateDateTime.ToDateTimeString());
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, remind.CreateUserID);

            param.addParameter("@TimeInMinute", SqlDbType.BigInt, 8, remind.TimeInMinute);
            param.addParameter("@IntervalInMinute", SqlDbType.BigInt, 8, remind.IntervalInMinute);
            param.addParameter("@IntervalOutMinute", SqlDbType.BigInt, 8, remind.IntervalOutMinute);
            param.addParameter("@ChangeTargetType", SqlDbType.Int, 4, remind.ChangeTargetType);
            param.addParameter("@ChangeTargetID", SqlDbType.BigInt, 8, remind.ChangeTargetID);
            param.addParameter("@TimeOutRemindType", SqlDbType.Int, 4, remind.TimeOutRemindType);



            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  SR_Service_Remind(PrecinctID,ServiceTypeID,ServiceLevelID,TimeOutType,TimeOutMinute,RemindTargetType,RemindTargetID,RemindTargetDepartment," 
                                                                +"IsSmsRemind,IsPlatFormRemind,IsMailRemind,CreateDateTime,CreateUserID,TimeInMinute,IntervalInMinute,IntervalOutMinute,ChangeTargetType,ChangeTargetID,TimeOutRemindType)");
            strSql.AppendLine("     values(@PrecinctID,@ServiceTypeID,@ServiceLevelID,@TimeOutType,@TimeOutMinute,@RemindTargetType,@RemindTargetID,@RemindTargetDepartment," 
                                                        +"@IsSmsRemind,@IsPlatFormRemind,@IsMailRemind,@CreateDateTime,@CreateUserID,@TimeInMinute,@IntervalInMinute,@IntervalOutMinute,@ChangeTargetType,@ChangeTargetID,@TimeOutRemindType)");
            // SCOPE_IDENTITY in the same batch returns the identity created by this insert. It
            // comes back as the first cell of the result table.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(strSql.ToString(), param, dt);
            // When no row comes back, id is 0, so callers should check rs as well as id.
            if (dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else id = 0;
            return rs;

        }
        /// <summary>
        /// 更新服务提醒
        /// </summary>
        /// <param name="remind"></param>
        /// <returns></returns>
        public ReturnCode Update(ServiceRemindEntity remind)
        {

            ParameterList param = new ParameterList();
            // ID is used only in the WHERE clause. Every other column is overwritten, including
            // CreateDateTime and CreateUserID. The entity must therefore carry their current
            // values, for example from GetEntity, or they are replaced.
            param.addParameter("@ID", SqlDbType.BigInt, 8, remind.ID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, remind.PrecinctID);
            param.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, remind.ServiceTypeID);
            if (remind.ServiceLevelID==-1) param.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, DBNull.Value);
            else param.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, remind.ServiceLevelID);
            param.addParameter("@TimeOutType", SqlDbType.Int, 4, remind.TimeOutType);
            param.addParameter("@TimeOutMinute", SqlDbType.Int, 4, remind.TimeOutMinute);
            param.addParameter("@RemindTargetType", SqlDbType.Int, 4, remind.RemindTargetType);
            param.addParameter("@RemindTargetID", SqlDbType.BigInt, 8, remind.RemindTargetID);
            param.addParameter("@RemindTargetDepartment", SqlDbType.VarChar, 20, remind.RemindTargetDepartment);
            param.addParameter("@IsSmsRemind", SqlDbType.Int, 4, remind.IsSmsRemind);
            param.addParameter("@IsPlatFormRemind", SqlDbType.Int, 4, remind.IsPlatFormRemind);
            param.addParameter("@IsMailRemind", SqlDbType.Int, 4, remind.IsMailRemind);
            param.addParameter("@CreateDateTime", SqlDbType.DateTime, 8, remind.CreateDateTime);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, remind.CreateUserID);
            param.addParameter("@TimeInMinute", SqlDbType.BigInt, 8, remind.TimeInMinute);
            param.addParameter("@IntervalInMinute", SqlDbType.BigInt, 8, remind.IntervalInMinute);
            param.addParameter("@IntervalOutMinute", SqlDbType.BigInt, 8, remind.IntervalOutMinute);
            param.addParameter("@ChangeTargetType", SqlDbType.Int, 4, remind.ChangeTargetType);
            param.addParameter("@ChangeTargetID", SqlDbType.BigInt, 8, remind.ChangeTargetID);
            param.addParameter("@TimeOutRemindType", SqlDbType.Int, 4, remind.TimeOutRemindType);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update SR_Service_Remind set PrecinctID=@PrecinctID,ServiceTypeID=@ServiceTypeID,ServiceLevelID=@ServiceLevelID,TimeOutType=@TimeOutType,TimeOutMinute=@TimeOutMinute,RemindTargetType=@RemindTargetType,RemindTargetID=@RemindTargetID,RemindTargetDepartment=@RemindTargetDepartment,IsSmsRemind=@IsSmsRemind,IsPlatFormRemind=@IsPlatFormRemind,IsMailRemind=@IsMailRemind,CreateDateTime=@CreateDateTime,CreateUserID=@CreateUserID,TimeInMinute=@TimeInMinute,IntervalInMinute=@IntervalInMinute,IntervalOutMinute=@IntervalOutMinute,ChangeTargetType=@ChangeTargetType,ChangeTargetID=@ChangeTargetID,TimeOutRemindType=@TimeOutRemindType");
            strSql.AppendLine("where ID=@ID");

            ReturnCode rs = DataSource.Execute(strSql.ToString(), param);
            return rs;            
        }



        /// <summary>
        /// 删除服务提醒
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rs = new ReturnCode();

            // ids goes through ToIdList, so only parts that parse as long reach the IN list. For
            // example, "3, '7',x" becomes "3,7".
            rs = DataSource.Execute("Delete from SR_Service_Remind where id in(" + ToIdList(ids) + ")");

            return rs;
        }
        /// <summary>
        /// 删除服务提醒
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // A single id is turned into a one-item list and handled by the string overload.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 获取服务提醒
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ServiceRemindEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            // Returns null when no remind has this id. Otherwise only the first row is mapped.
            if (dt.Rows.Count == 0) return null;
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 读取所有服务提醒功能
        /// </summary>
        /// <returns></returns>
        public List<ServiceRemindEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is filled by GetByQuery from the procedure's second result table. The
            // rows of the current page are then mapped one by one.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ServiceRemindEntity> list = new List<ServiceRemindEntity>();
            ServiceRemindEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }

            return list;
        }
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="ht">插入值</param>
        /// <param name="id">返回ID</param>
        /// <returns></returns>
        public ReturnCode Insert( System.Collections.Hashtable ht, out long id)
        {
            // Hashtable order is not defined, but keys and values are appended in the same pass.
            // The column list and the value list therefore stay aligned position by position.
            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder KeyStr = new StringBuilder();
            StringBuilder valueStr = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // Spaces are removed from the key and "]" is doubled before the key is wrapped in
                // brackets to form the column name.
                KeyStr.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is exactly "" becomes SQL NULL. Any other value becomes a
                // quoted string literal, which SQL Server converts to the column type.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    valueStr.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    valueStr.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, and strSql stays empty.
            if (KeyStr.Length > 0)
            {
                strSql.AppendLine("Insert into SR_Service_Remind ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop. The value list below is
                // trimmed the same way.
                strSql.AppendLine(KeyStr.ToString().Substring(0, KeyStr.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(valueStr.ToString().Substring(0, valueStr.ToString().Length - 1));
                strSql.AppendLine(")");
                // The identity of the new row is returned as the first cell and read into id
                // below.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else id = 0;
            return rs;
        }
        /// <summary>
        /// 更新服务提醒
        /// </summary>
        /// <param name="ht">更新内容</param>
        /// <param name="id">适用ID</param>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {

            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            strSql.AppendLine("Update SR_Service_Remind Set");
            // fieldIndex only marks whether a field has been written yet. It puts a comma before
            // every field except the first.
            int fieldIndex = 1;
            while (enumerator.MoveNext())
            {
                if (fieldIndex > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    fieldIndex++;
                }
                // Unlike Insert, the key keeps its spaces. Only "]" is doubled, and the value has
                // only its single quotes doubled.
                strSql.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or whitespace after Trim become NULL. For example, " " is
                // written as Null here, while Insert treats only "" that way.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // strSql already holds the "Update ... Set" header, so this test is true in every case
            // and the WHERE clause is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rs = DataSource.Execute(strSql.ToString());
            return rs;
        }



        /// <summary>
        /// 读取服务提醒
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sbsql = new StringBuilder();

            // Joins lookup tables to resolve display names. RemindTargetType picks which join
            // supplies RemindTargetName: 6 gives a user name, 7 a parameter value name, 8 a
            // department name and 9 a role name, and any other value gives ''. Each conditional
            // join also tests the type, so non-matching joins stay null. For example, type 8 with
            // RemindTargetID 15 yields the name of department 15. ChangeTargetType works the same
            // way, with 3 for a parameter value and 4 for a user. The level name is matched
            // through the service type's StyleID.
            sbsql.AppendLine("SELECT    "
            +"    A.*,a13.UserName as CreateUserName,"
            +"    hi.HouseName as PrecinctName,"
            +"    st.ServiceTypeName,"
            +"    case RemindTargetType 	when 6 then uo.UserName"
            +"    	when 7 then pv.ParamValueName"
            +"    	when 8 then d.DepartmentName"
            +"    	when 9 then r.RoleName"
            +"    	else '' end as RemindTargetName, "
            +"    d1.DepartmentName as RemindTargetDepartmentName, "
            +"    case ChangeTargetType	when 3 then pv2.ParamValueName	when 4 then uo2.UserName else '' end as ChangeTargetName, "
            +"    sl.LevelName as ServiceLevelName "
            +" FROM"
            +"	[SR_Service_Remind] a  "
            +" left join System_Users a13 on a.CreateUserID=a13.UserID  "
            +" left join CRM_HouseInfo hi on hi.ID = a.PrecinctID  "
            +" left join SR_ServiceType st on st.ServiceTypeID = a.ServiceTypeID"
            +" left join SR_ServiceLevel sl on st.StyleID=sl.StyleID and sl.LevelID=a.ServiceLevelID "
            +" left join System_Users uo on a.RemindTargetID=uo.UserID and a.RemindTargetType=6 "
            +" left join System_ParamValue pv on a.RemindTargetID=pv.ParamValue and pv.ParamTypeID='10400501' and a.RemindTargetType=7 "
            +" left join System_Department d on a.RemindTargetID =d.DepartmentID and a.RemindTargetType=8"
            +" left join System_Roles r on r.RoleID =a.RemindTargetID and a.RemindTargetType=9"
            +" left join System_Department d1 on a.RemindTargetDepartment =d1.DepartmentID"
            +" left join System_Users uo2 on a.ChangeTargetID=uo2.UserID and a.ChangeTargetType=4 "
            +" left join System_ParamValue pv2 on a.ChangeTargetID=pv2.ParamValue and pv2.ParamTypeID='10400501' and a.ChangeTargetType=3 "
            +"where a.Id=" + id);

            DataTable dt = new DataTable();
            // The ReturnCode of Query is not checked, so callers see only the rows that come back.
            DataSource.Query(sbsql.ToString(), null, dt);

            return dt;
        }
        /// <summary>
        /// Every named column must exist in the row, because the DataRow indexer throws on an
        /// unknown column name. Rows from Get carry the joined name columns. Rows from GetByQuery
        /// must supply the same names.
        /// </summary>
        ServiceRemindEntity ConvertEntity(DataRow dr)
        {
            return new ServiceRemindEntity
            {
                ID = PublicFuction.CNullToInt64(dr["ID"]),
                PrecinctID = PublicFuction.CNullToInt64(dr["PrecinctID"]),
                ServiceTypeID = PublicFuction.CNullToInt64(dr["ServiceTypeID"]),
                ServiceLevelID = PublicFuction.CNullToInt64(dr["ServiceLevelID"]),
                TimeOutType = PublicFuction.CNullToInt(dr["TimeOutType"]),
                TimeOutMinute = PublicFuction.CNullToInt(dr["TimeOutMinute"]),
                RemindTargetType = PublicFuction.CNullToInt(dr["RemindTargetType"]),
                RemindTargetID = PublicFuction.CNullToInt64(dr["RemindTargetID"]),
                RemindTargetDepartment = PublicFuction.CNullToStr(dr["RemindTargetDepartment"]),
                IsSmsRemind = PublicFuction.CNullToInt(dr["IsSmsRemind"]),
                IsPlatFormRemind = PublicFuction.CNullToInt(dr["IsPlatFormRemind"]),
                IsMailRemind = PublicFuction.CNullToInt(dr["IsMailRemind"]),
                CreateDateTime = PublicFuction.CNullToDate(dr["CreateDateTime"]),
                CreateUserID = PublicFuction.CNullToInt64(dr["CreateUserID"]),
                PrecinctName = PublicFuction.CNullToStr(dr["PrecinctName"]),
                ServiceTypeName = PublicFuction.CNullToStr(dr["ServiceTypeName"]),
                RemindTargetName = PublicFuction.CNullToStr(dr["RemindTargetName"]),
                RemindTargetDepartmentName = PublicFuction.CNullToStr(dr["RemindTargetDepartmentName"]),
                CreateUserName = PublicFuction.CNullToStr(dr["CreateUserName"]),
                IntervalInMinute = PublicFuction.CNullToInt64(dr["IntervalInMinute"]),
                IntervalOutMinute = PublicFuction.CNullToInt64(dr["IntervalOutMinute"]),
                TimeInMinute = PublicFuction.CNullToInt64(dr["TimeInMinute"]),
                ChangeTargetType = PublicFuction.CNullToInt(dr["ChangeTargetType"]),
                ChangeTargetID = PublicFuction.CNullToInt64(dr["ChangeTargetID"]),
                TimeOutRemindType = PublicFuction.CNullToInt(dr["TimeOutRemindType"]),
                ChangeTargetName = PublicFuction.CNullToStr(dr["ChangeTargetName"]),
                ServiceLevelName =  PublicFuction.CNullToStr(dr["ServiceLevelName"])
            };
        }
        /// <summary>
        /// 读取当前当前角色安排的提醒任务
        /// </summary>
        /// <returns></returns>
        public DataTable GetServiceRemind()
        {
            // The stored procedure selects reminds for the user held in the static
            // SystemUsers.UserID, not for a user passed in.
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_Service_Remind_GetInfo", param, dt);
            return dt;
        }

        /// <summary>
        /// A static field shared by all callers. This class only sets it to false and never back to
        /// true.
        /// </summary>
        public static bool IsRunTime = true;
        /// <summary>
        /// 发送服务提醒
        /// </summary>
        /// <returns></returns>
        public static ReturnCode RunTimeServiceRemind()
        {
            // When the flag is cleared, an empty ReturnCode is returned and neither the procedure
            // nor the SMS batch runs.
            if(!IsRunTime)
                return new ReturnCode();
            ReturnCode rs = DataSource.RunProc("SR_Service_Remind_RunTime");

            // The SMS batch runs only when the local clock reads 10:00 to 10:30. For example,
            // 10:30 sends but 10:31 does not. It runs before rs is checked, so it also runs after
            // a failed procedure call.
            if (DateTime.Now.Hour == 10 && DateTime.Now.Minute <= 30)
            {
                RunTimeSendSMS();
            }

            // A negative code from the procedure disables every later call through IsRunTime.
            if (rs.Code < 0)
                IsRunTime = false;

            return rs;
        }
        /// <summary>
        /// 发送服务提醒日志
        /// </summary>
        /// <returns></returns>
        public static ReturnCode RunTimeServiceRemindLog()
        {
            // Runs the log procedure with no parameters and returns its ReturnCode unchanged.
            ReturnCode rs = DataSource.RunProc("Services_RemindLog_Insert");
            return rs;
        }

        /// <summary>
        /// 延时受理功能   受理时间的设定
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Services_AcceptDelayTime()
        {
            ParameterList param = new ParameterList();
            // The value read from SystemParamValue is converted to long and passed as
            // @TimeOutMinute.
            long systemValue = PublicFuction.CNullToInt64(new SystemParamValue().getParamValue("60203006", "5"));
            param.addParameter("@TimeOutMinute", SqlDbType.BigInt, 0, systemValue);
            ReturnCode rs = DataSource.RunProc("Services_AcceptDelayTime", param);
            return rs;
        }
        /// <summary>
        /// 单元格发送短信信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static ReturnCode SendSMS(DataRow dr)
        {
            MessageEntity entity = new MessageEntity();
            // The row must contain every column read below. DBNull values turn into "" through
            // ToString before they are converted.
            entity.ContactName = dr["ContactName"].ToString();
            entity.Phone = dr["Phone"].ToString();
            // The template text is rendered by ReportContentView using values from the same row.
            entity.TemplateContent = new PhoneMessage().ReportContentView(new StringBuilder(dr["TemplateContent"].ToString()), dr).ToString();
            entity.MessageType = PublicFuction.CNullToInt(dr["MessageType"].ToString());
            entity.BusinessID = PublicFuction.CNullToInt64(dr["BusinessID"].ToString());
            entity.BusinessStepID = PublicFuction.CNullToInt(dr["BusinessStepID"].ToString());
            entity.BusinessUserType = PublicFuction.CNullToInt(dr["BusinessUserType"].ToString());
            entity.PrecinctID = PublicFuction.CNullToInt64(dr["PrecinctID"].ToString());
            entity.HouseInfo = dr["CustomerRoomName"].ToString();
            entity.ID = PublicFuction.CNullToInt64(dr["ID"].ToString());

            ReturnCode rs = new ReturnCode( );
            // The phone is sent to only when it is longer than 5 characters after trimming. For
            // example, "12345" is skipped, and rs stays a fresh ReturnCode.
            if (!string.IsNullOrEmpty(entity.Phone.Trim()) && entity.Phone.Trim().Length>5)
            {
                rs = new SystemSendMobile().PrepareToSend(entity.ContactName, entity.Phone, entity.TemplateContent,
                    entity.MessageType, 1,
                    entity.BusinessID, entity.BusinessStepID, entity.BusinessUserType, entity.PrecinctID, entity.HouseInfo);
                // The message is marked read only after a non-negative send result, and only when
                // the row carries a positive ID.
                if (rs.Code >= 0 && entity.ID > 0)
                    ReadMessage(entity.ID);
            }

            return rs;
        }
        /// <summary>
        /// 定时自动发送短信服务
        /// </summary>
        /// <returns></returns>
        public static ReturnCode RunTimeSendSMS()
        {
            ReturnCode rs = new ReturnCode();
            ParameterList param = new ParameterList();
            // The scheduled batch passes StepID 7 and IsFinacial 1. SendFollowMessage and
            // SendBackMessage pass 2 and 3 instead, each with a BusinessID and the current user.
            param.addParameter("@StepID", SqlDbType.BigInt, 0, 7);
            param.addParameter("@IsFinacial", SqlDbType.BigInt, 0, 1);
            DataTable dt = new DataTable();
            rs = DataSource.RunProc("SR_Service_Remind_GetSMS", param, dt);

            // The log records how many rows were fetched, not how many messages were actually
            // sent.
            new SystemOperationLog().add(string.Format("调用自动发送短信功能,发送短信{0}条",dt.Rows.Count));
            for (int i = 0, len = dt.Rows.Count;i < len;i ++ )
            {
                // The results of SendSMS are not collected. The method returns the procedure's
                // ReturnCode.
                SendSMS(dt.Rows[i]);
            }
            return rs;
        }

        /// <summary>
        /// 发送后续服务短信信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SendFollowMessage(FollowAndFeedback fb)
        {
            ReturnCode rs = new ReturnCode();
            // A missing or non-positive BusinessID returns code -100 before any database call.
            if (fb.BusinessID <= 0)
            {
                rs.Code = -100;
                rs.Summary = "请指定BusinessID";
                return rs;
            }
            ParameterList param = new ParameterList();
            param.addParameter("@IsFinacial", SqlDbType.BigInt, 0, 2);
            param.addParameter("@BusinessID", SqlDbType.BigInt, 0, fb.BusinessID);
            param.addParameter("@StepID", SqlDbType.Int, 0, 7);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            rs = DataSource.RunProc("SR_Service_Remind_GetSMS", param, dt);

            // Each fetched row is sent separately through SendSMS, and its result is not added to
            // rs.
            for (int i = 0, len = dt.Rows.Count; i < len; i++)
            {
                SendSMS(dt.Rows[i]);
            }
            return rs;
        }

        /// <summary>
        /// 发送回访订单短信信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SendBackMessage(ServiceBackOrderEntity bc)
        {
            ReturnCode rs = new ReturnCode();
            // Same guard as SendFollowMessage, returning -100 without querying.
            if (bc.BusinessID <= 0)
            {
                rs.Code = -100;
                rs.Summary = "请指定BusinessID";
                return rs;
            }
            ParameterList param = new ParameterList();
            param.addParameter("@IsFinacial", SqlDbType.BigInt, 0, 3);
            param.addParameter("@BusinessID", SqlDbType.BigInt, 0, bc.BusinessID);
            param.addParameter("@StepID", SqlDbType.Int, 0, 7);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            rs = DataSource.RunProc("SR_Service_Remind_GetSMS", param, dt);

            for (int i = 0, len = dt.Rows.Count; i < len; i++)
            {
                SendSMS(dt.Rows[i]);
            }
            return rs;
        }
        /// <summary>
        /// 设置信息已读
        /// </summary>
        public static ReturnCode ReadMessage(long ID)
        {
            // ReadTime is taken from the database server's clock through GetDate, not from this
            // machine.
            string Sql = "Update SR_Service_Remind2User set ReadTime=GetDate() Where ID=@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute(Sql, param);
        }

        /// <summary>
        /// 处理时限提醒功能
        /// </summary>
        /// <returns></returns>
        public static ReturnCode Services_TreatmentLinkTime()
        {
            ReturnCode rs = DataSource.RunProc("Services_TreatmentLinkTime");
            return rs;
        }
        /// <summary>
        /// 分页读取服务提醒
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
        {

            ParameterList param = new ParameterList();

            // currentPage and pageSize are passed to the procedure unchanged, so its paging rules
            // apply.
            param.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Service_Remind_GetByQuery", param, ds);

            // The procedure must return two tables: the page rows first, then a single cell
            // holding the total count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Convenience overload that discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition,orderby, out totalCount);
        }
        /// <summary>
        /// Asks a separate procedure for the count alone and reads the first cell of its first
        /// table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList param = new ParameterList();

            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Service_Remind_GetByQueryCount", param, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes, and keeps only the parts that parse as
        /// long. For example, "5,'6', abc" becomes "5,6", and null or "" yields "".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value)) list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }


    }
    
}
