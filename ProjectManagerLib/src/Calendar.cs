/*
 * Reads and writes rows of the Project_Calender table through the BusinessBase data source, and
 * keeps the matching reminder rows in System_TimeMessage in step. The Hashtable-based Add and Edit
 * build one T-SQL batch from column names and values. When IsSmsRemind is 1, they also create or
 * refresh a TypeID '1' reminder whose WorkID is the row's CalenderID, and Del removes that
 * reminder before the row. The string-based add and update overloads hand the entry to
 * CalendarDaily and, when a reminder is wanted, write reminders of types 1 and 2 through
 * SystemTimeMessage, keyed by the id CalendarDaily returns, or by the given CalenderId on update.
 * Every query runs as parameterised SQL and returns a DataTable or a ReturnCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ProjectManagerLib
{
    /// <summary>
    /// The finder queries read TableName, while Add, Edit and Del name Project_Calender directly in
    /// their SQL.
    /// </summary>
    public class Calendar : BusinessBase
    {
        public Calendar()
            : base("Project_Calender")
        {

        }
        /// <summary>
        /// Returns at most seven rows, each with an extra Start column holding the begin time as
        /// hh:mi. Style 108 gives hh:mi:ss and char(5) cuts it, so 14:30:00 becomes 14:30. WHERE
        /// 1=1 lets every optional filter begin with AND.
        /// </summary>
        public DataTable findByDay(String date, String userId)
        {
            string sql = " SELECT Top 7 *,Convert(char(5),BeginDate,108) As Start FROM " + TableName + " WHERE 1=1";
            var pl = new ParameterList();
            if (date != null && !date.Equals(""))
            {
                // date must be a bare day string, because the two bounds append 00:00:00 and
                // 23:59:59 to it and so cover that whole day.
                sql += " AND BeginDate >= @BeginFrom";
                sql += " AND BeginDate <= @BeginTo";
                pl.addParameter("@BeginFrom", SqlDbType.VarChar, 0, date + " 00:00:00");
                pl.addParameter("@BeginTo", SqlDbType.VarChar, 0, date + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                // ORDER BY is appended only together with the user filter, so without a userId the
                // seven rows are not sorted.
                sql += " AND SendUserID = @SendUserID Order By BeginDate  Desc \n";
                pl.addParameter("@SendUserID", SqlDbType.VarChar, 0, userId);
            }
            DataTable myTable = new DataTable();
            DataSource.Query(sql, pl, myTable);
            return myTable;
        }

        /// <summary>
        /// 检查指定状态
        /// </summary>
        public DataTable findStatus(String Status, String userId)
        {
            // Start here is month-day: style 120 gives yyyy-mm-dd, and characters 6 to 10 keep
            // mm-dd. StatusName comes from the LEFT JOIN on paramTypeId 21 and is NULL when no
            // value matches. The DateDiff test keeps only rows whose BeginDate is today or
            // earlier.
            string sql = " SELECT A.*,substring(Convert(char(10),BeginDate,120),6,5) As Start ,c.paramValueName as StatusName FROM " + TableName + " A \n Left Join System_paramValue c on a.status = c.paramValue and c.paramTypeId = 21 \n Where DateDiff(day,BeginDate,getDate())>=0 ";
            var pl = new ParameterList();
            if (Status != null && !Status.Equals(""))
            {
                var names = new List<string>();
                // Status is a comma list whose items may be wrapped in single quotes. Each item is
                // trimmed of spaces and quotes and bound as its own parameter, so "'1', '2'" gives
                // @Status0 = 1, @Status1 = 2 and the clause Status in (@Status0,@Status1).
                foreach (var s in Status.Split(','))
                {
                    string name = "@Status" + names.Count;
                    pl.addParameter(name, SqlDbType.VarChar, 0, s.Trim().Trim('\''));
                    names.Add(name);
                }
                sql += " And  Status in (" + string.Join(",", names) + ") ";
            }
            if (userId != null && !userId.Equals(""))
            {
                // As in findByDay, sorting (ascending here) happens only when a userId is given.
                sql += " AND SendUserID = @SendUserID Order By BeginDate  Asc \n";
                pl.addParameter("@SendUserID", SqlDbType.VarChar, 0, userId);
            }
            DataTable myTable = new DataTable();
            DataSource.Query(sql, pl, myTable);
            return myTable;
        }

        /// <summary>
        /// 修改 
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        public void Edit(Hashtable ht, long ID)
        {
            if (ht == null || ht.Count < 0) return;
            StringBuilder sbSql = new StringBuilder();
            // @ID is set from the numeric ID and @T is declared only to be assigned below. ID is a
            // long, so concatenating it adds nothing but digits.
            sbSql.Append(" Declare @T int ,@ID bigint \n" + "Select @ID=" + ID + " \n" + "Update Project_Calender set \n");
            var pl = new ParameterList();
            int index = 0;
            IDictionaryEnumerator dic = ht.GetEnumerator();
            // Every key, IsSmsRemind included, is written as a bracket-quoted column set to a
            // numbered NVarChar parameter. ht must therefore hold only Project_Calender column
            // names and no null values, since Value.ToString() is called on each.
            while (dic.MoveNext())
            {
                string name = "@Field" + index++;
                sbSql.Append(QuoteName(dic.Key.ToString()) + "=" + name + ",");
                pl.addParameter(name, SqlDbType.NVarChar, 0, dic.Value.ToString());
            }
            // Assigning @T=1 last gives the loop's trailing comma a target, so the SET list stays
            // valid even when ht is empty.
            sbSql.Append(" " + "@T=1 Where ID=@ID  \n");
            // When IsSmsRemind is 1, the same batch reads the row's CalenderID. It inserts a
            // TypeID '1' reminder for it if none exists, or else updates that reminder's content,
            // wake time and remark. The link embeds BeginDate formatted yyyy-MM-dd. ht must
            // contain Topic, and a current HTTP session holding UserName is required.
            if (PublicFuction.CNullToInt(ht["IsSmsRemind"]) == 1)
            {
                sbSql.Append("Declare @Location varchar(500),@CalenderID bigint \n" + "Select @Location='javascript:top.ActionPerform(''10051508'',''区域总监工作日志'',''ProjectManager/ManagerWorkLog.aspx?Date=" + PublicFuction.CNullToDate(ht["BeginDate"], "yyyy-MM-dd") + "'');' \n" + "Select @CalenderID=CalenderID From Project_Calender Where ID=@ID \n" + "IF Not Exists(Select 1 From System_TimeMessage Where   WorkID=Convert(varchar(20),@CalenderID) And TypeID='1') \n" + "Begin \n"
                    + "Insert Into System_TimeMessage([ToUserID],[SendUserID],[Content],[Location],[TypeID],[WorkID],[WakeDateTime],[BusinessDateTime],[Reamrk],[SendDateTime],[IsWake],[IsRead]) \n" + "Select @SendUserID,@CreateUserID,@Topic, @Location,'1',Convert(varchar(20),@CalenderID),@BeginDate,@BeginDate,'区域总监工作日志添加提醒',GetDate(),0,0 \n" + "End \n" + "Else \n"
                    + "Begin \n" + "Update System_TimeMessage Set [Content]=@Topic,[WakeDateTime]=@BeginDate,[Reamrk]=@UserName+'最后修改' Where WorkID=Convert(varchar(20),@CalenderID) And TypeID='1' \n" + "End");
                pl.addParameter("@SendUserID", SqlDbType.NVarChar, 0, Convert.ToString(ht["SendUserID"]));
                pl.addParameter("@CreateUserID", SqlDbType.NVarChar, 0, Convert.ToString(ht["CreateUserID"]));
                pl.addParameter("@Topic", SqlDbType.NVarChar, 0, ht["Topic"].ToString());
                pl.addParameter("@BeginDate", SqlDbType.NVarChar, 0, Convert.ToString(ht["BeginDate"]));
                pl.addParameter("@UserName", SqlDbType.NVarChar, 0, HttpContext.Current.Session["UserName"].ToString());
            }
            DataSource.Execute(sbSql.ToString(), pl);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht, out long ID)
        {
            ReturnCode rt = new ReturnCode();
            StringBuilder sbFieldName = new StringBuilder();
            StringBuilder sbFieldValue = new StringBuilder();
            StringBuilder sbSql = new StringBuilder();
            // CalenderID is the current maximum plus one, or 1 when the table is empty, and is
            // inserted alongside the caller's columns.
            sbSql.Append("Declare @CalenderID bigint \n" + "Select @CalenderID=Max(CalenderID)+1 From Project_Calender \n" + "Select  @CalenderID=IsNull( @CalenderID,1) \n");
            sbSql.Append("Insert Into Project_Calender\n(");
            var pl = new ParameterList();
            int index = 0;
            IDictionaryEnumerator dic = ht.GetEnumerator();
            while (dic.MoveNext())
            {
                sbFieldName.Append(QuoteName(dic.Key.ToString()) + ",");
                // Empty values are written as a literal NULL with no parameter, and index advances
                // only for bound values. Values A, empty, B therefore give @Field0,NULL,@Field1.
                if (!dic.Value.ToString().Equals(""))
                {
                    string name = "@Field" + index++;
                    sbFieldValue.Append(name + ",");
                    pl.addParameter(name, SqlDbType.NVarChar, 0, dic.Value.ToString());
                }
                else
                {
                    sbFieldValue.Append("NULL,");
                }
            }
            // Appending [CalenderID] keeps both lists non-empty, so the Substring below always
            // drops a real trailing comma.
            sbFieldName.Append("[CalenderID],");
            sbFieldValue.Append("@CalenderID,");
            if (!sbFieldName.ToString().Equals(""))
            {
                sbSql.Append(sbFieldName.ToString().Substring(0, sbFieldName.ToString().Length - 1) + "\n" + ")Values(\n" + sbFieldValue.ToString().Substring(0, sbFieldValue.ToString().Length - 1) + ")\n");
            }
            // The identity value of the inserted row is the batch's first result set, and it is
            // read back below as ID.
            sbSql.Append("Select SCOPE_IDENTITY() \n");
            // Unlike Edit, this branch only inserts a reminder, and it uses the new @CalenderID
            // directly as WorkID.
            if (PublicFuction.CNullToInt(ht["IsSmsRemind"]) == 1)
            {
                sbSql.Append("Declare @Location varchar(500) \n" + "Select @Location='javascript:top.ActionPerform(''10051508'',''区域总监工作日志'',''ProjectManager/ManagerWorkLog.aspx?Date=" + PublicFuction.CNullToDate(ht["BeginDate"], "yyyy-MM-dd") + "'');' \n");
                sbSql.Append("Insert Into System_TimeMessage([ToUserID],[SendUserID],[Content],[Location],[TypeID],[WorkID],[WakeDateTime],[BusinessDateTime],[Reamrk],[SendDateTime],[IsWake],[IsRead]) \n" + "Select @SendUserID,@CreateUserID,@Topic, @Location,'1',@CalenderID,@BeginDate,@BeginDate,'区域总监工作日志添加提醒',GetDate(),0,0");
                pl.addParameter("@SendUserID", SqlDbType.NVarChar, 0, Convert.ToString(ht["SendUserID"]));
                pl.addParameter("@CreateUserID", SqlDbType.NVarChar, 0, Convert.ToString(ht["CreateUserID"]));
                pl.addParameter("@Topic", SqlDbType.NVarChar, 0, ht["Topic"].ToString());
                pl.addParameter("@BeginDate", SqlDbType.NVarChar, 0, Convert.ToString(ht["BeginDate"]));
            }
            DataTable dt = new DataTable();
            rt = DataSource.Query(sbSql.ToString(), pl, dt);
            // ID falls back to 0 when the batch returns no rows, and rt carries the data source's
            // own result code.
            if (dt.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                ID = 0;
            }
            return rt;
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles each closing bracket, so a]b becomes [a]]b]
        /// and stays one identifier.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        public ReturnCode Del(long ID)
        {
            // The row's CalenderID is read first because reminders are keyed by it, and they are
            // deleted before the calendar row. If no row has this ID, both variables stay NULL and
            // neither delete matches anything.
            string sql = "Declare @CalenderID bigint ,@ID bigint \n" + "Select @CalenderID=CalenderID,@ID=ID From Project_Calender Where ID=" + ID + " \n" + "Delete System_TimeMessage Where TypeID='1' And WorkID=convert(varchar(20),@CalenderID) \n" + "Delete Project_Calender Where ID=@ID";
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Saves the entry through CalendarDaily, passing "1" as its wake flag only when isWake is
        /// not "0", and returns the id that call yields. isWake must not be null, and toTime must
        /// not be null when a reminder is wanted.
        /// </summary>
        public long add(String topic, String address, String content, String beginDate, String endDate, String toTime, String isWake, String userId,String isTo)
        {
            long I_rtn = 0;
            if (isWake.Equals("0"))
            {
                I_rtn = new CalendarDaily().add(topic, address, content, beginDate, endDate, "0", "0", userId, isTo);
            }
            else
            {
                I_rtn = new CalendarDaily().add(topic, address, content, beginDate, endDate, "1", "0", userId, isTo);
                SystemTimeMessage st = new SystemTimeMessage();
                String startWakeTime = beginDate;
                // toTime is a number of minutes before the start, applied only when non-empty and
                // shorter than six characters. With beginDate at 09:00 and toTime 15, the wake
                // time is 08:45; otherwise the wake time stays beginDate.
                if (!toTime.Equals("") && toTime.Length < 6)
                {
                    DateTime d = PublicFuction.CStrToDate(beginDate);
                    d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                    startWakeTime = d.ToString();
                }
                // The link opens the entry's view page by the returned id, which both reminders
                // also use as WorkID.
                String strLocation = "javascript:window.open('../OfficeManagement/ProjectManager/CalendarViewEvents.aspx?CalenderID=" + I_rtn + "','','height=360px,width=480px,top=60px,left=300px,help=no,status=no,scrollbars=no,resizable=no');";
                //工作提醒
                st.add(userId, null, topic, strLocation, "1", I_rtn.ToString(), startWakeTime, beginDate, "我的日志中添加的工作提醒！");

                // The type 2 reminder wakes toTime minutes before endDate. When the toTime test
                // fails, startWakeTime still holds beginDate, and both calls pass beginDate as the
                // business time.
                if (!toTime.Equals("") && toTime.Length < 6)
                {
                    DateTime d = PublicFuction.CStrToDate(endDate);
                    d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                    startWakeTime = d.ToString();
                }
                st.add(userId, null, topic, strLocation, "2", I_rtn.ToString(), startWakeTime, beginDate, "我的日志中添加的工作提醒！");

            }
            return I_rtn;
        }

        
        /// <summary>
        /// 添加 
        /// </summary>
        /// <param name="topic">标题</param>
        /// <param name="address">地点</param>
        /// <param name="content">内容</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isWake">是否提醒</param>
        /// <param name="toTime">提前时间</param>
        /// <param name="userId">发送人</param>
        /// <param name="isTo">是否周期</param>
        /// <param name="Status">状态</param>
        /// <returns></returns>
        public long add(String topic, String address, String content, String beginDate, String endDate, String toTime, String isWake, String userId, String isTo, String Status)
        {
            // Same flow as the nine-argument add, with Status passed on to CalendarDaily.
            long I_rtn = 0;
            if (isWake.Equals("0"))
            {
                I_rtn = new CalendarDaily().add(topic, address, content, beginDate, endDate, "0", "0", userId, isTo, Status);
            }
            else
            {
                I_rtn = new CalendarDaily().add(topic, address, content, beginDate, endDate, "1", "0", userId, isTo, Status);
                SystemTimeMessage st = new SystemTimeMessage();
                String startWakeTime = beginDate;
                if (!toTime.Equals("") && toTime.Length < 6)
                {
                    DateTime d = PublicFuction.CStrToDate(beginDate);
                    d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                    startWakeTime = d.ToString();
                }
                
                String strLocation = "javascript:window.open('../OfficeManagement/ProjectManager/CalendarViewEvents.aspx?CalenderID=" + I_rtn + "','','height=360px,width=480px,top=60px,left=300px,help=no,status=no,scrollbars=no,resizable=no');";
                //工作提醒
                st.add(userId, null, topic, strLocation, "1", I_rtn.ToString(), startWakeTime, beginDate, "我的日志中添加的工作提醒！");

                // As above, the end-based wake time replaces the start-based one only under the
                // same toTime test.
                if (!toTime.Equals("") && toTime.Length < 6)
                {
                    DateTime d = PublicFuction.CStrToDate(endDate);
                    d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                    startWakeTime = d.ToString();
                }
                st.add(userId, null, topic, strLocation, "2", I_rtn.ToString(), startWakeTime, beginDate, "我的日志中添加的工作提醒！");

            }
            return I_rtn;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="topic">标题</param>
        /// <param name="address">地点</param>
        /// <param name="content">内容</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="waketime">提前时间</param>
        /// <param name="isSMSRemind">是否提醒</param>
        /// <param name="userId">发送者</param>
        /// <param name="isTo">是否循环</param>
        /// <param name="id">主键</param>
        public int update(String topic, String address, String content, String beginDate, String endDate, String waketime, String isSMSRemind, String userId, String isTo, String id)
        {
            // Hands the edit to CalendarDaily with both flags fixed at "0" and returns its result;
            // no reminder is touched here.
            int I_rtn = -999;
            I_rtn = new CalendarDaily().update(topic, address, content, beginDate, endDate, "0", "0", userId, isTo, id);            

            return I_rtn;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="topic">标题</param>
        /// <param name="address">地点</param>
        /// <param name="content">内容</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="toTime">提前时间</param>
        /// <param name="isWake">是否提醒</param>
        /// <param name="userId">发送人</param>
        /// <param name="isTo">是否周期</param>
        /// <param name="Status">状态</param>
        /// <param name="id">主键</param>
        /// <param name="CalenderId">日程Id</param>
        public int update(String topic, String address, String content, String beginDate, String endDate, String toTime, String isWake, String userId, String isTo,String Status, String id, String CalenderId)
        {
            // Starts from the parsed id, but both branches replace it with CalendarDaily's result.
            int I_rtn = PublicFuction.CStrToInt(id); 
                if (isWake.Equals("0"))
                {
                    I_rtn = new CalendarDaily().update(topic, address, content, beginDate, endDate, "0", "0", userId, isTo, Status, id);
                }
                else
                {
                    // With a reminder wanted, the reminders of types 1 and 2 keyed by CalenderId
                    // are updated through SystemTimeMessage, using the same wake-time rules as
                    // add. Their remark gets the current time appended.
                    I_rtn = new CalendarDaily().update(topic, address, content, beginDate, endDate, "1", "0", userId, isTo, Status, id);
                    SystemTimeMessage st = new SystemTimeMessage();
                    String startWakeTime = beginDate;
                    if (!toTime.Equals("") && toTime.Length < 6)
                    {
                        DateTime d = PublicFuction.CStrToDate(beginDate);
                        d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                        startWakeTime = d.ToString();
                    }
                    st.update(null, topic, startWakeTime, beginDate, "我的日志中添加的工作提醒！修改于" + System.DateTime.Now.ToString(), "1", CalenderId);

                    if (!toTime.Equals("") && toTime.Length < 6)
                    {
                        DateTime d = PublicFuction.CStrToDate(endDate);
                        d = d.AddMinutes((double)(-PublicFuction.CStrToInt(toTime)));
                        startWakeTime = d.ToString();
                    }
                    st.update(null, topic, startWakeTime, beginDate, "我的日志中添加的工作提醒！修改于" + System.DateTime.Now.ToString(), "2", CalenderId);
                }
            

            return I_rtn;
        }
    }


}
