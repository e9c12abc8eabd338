/*
 * Reads and writes call-center duty log rows in the CRM_CallCenter_DutyLog table through the
 * DataSource helper, in three styles: parameterized statements built from a DutyLogEntity, SQL
 * text assembled from a Hashtable of column names and values, and stored procedures for paging and
 * per-agent summaries. Reads go through the private Get and GetByQuery, and the private
 * ConvertEntity turns their rows into entities, so both must return the joined user-name columns.
 * The class keeps no fields, so each call is independent and builds its own parameter list and
 * command.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.CallCenter
{
    public class DutyLog
    {
        #region CRUD

        /// <summary>
        /// Binds every column except ID as a typed parameter, runs the insert and SCOPE_IDENTITY()
        /// as one batch, and reads the new identity from the single-cell result. The parameter
        /// names, the column list and the values list must stay in step, so a new column needs an
        /// entry in all three.
        /// </summary>
        public ReturnCode Insert(DutyLogEntity dutyLog, out long id)
        {
            ParameterList pl = new ParameterList();
            
            // The size arguments match the SQL types: 8 for BigInt and DateTime, 4 for Int, and
            // the string lengths 56 and 2000.
            pl.addParameter("@DutyUserID", SqlDbType.BigInt, 8, dutyLog.DutyUserID);
            pl.addParameter("@DutyAgentID", SqlDbType.VarChar, 56, dutyLog.DutyAgentID);
            pl.addParameter("@DutyBeginDateTime", SqlDbType.DateTime, 8, dutyLog.DutyBeginDateTime);
            pl.addParameter("@DutyEndDateTime", SqlDbType.DateTime, 8, dutyLog.DutyEndDateTime);
            pl.addParameter("@CallInNumber", SqlDbType.Int, 4, dutyLog.CallInNumber);
            pl.addParameter("@CallOutNumber", SqlDbType.Int, 4, dutyLog.CallOutNumber);
            pl.addParameter("@CallInDuration", SqlDbType.Int, 4, dutyLog.CallInDuration);
            pl.addParameter("@CallOutDuration", SqlDbType.Int, 4, dutyLog.CallOutDuration);
            pl.addParameter("@IdleDuration", SqlDbType.Int, 4, dutyLog.IdleDuration);
            pl.addParameter("@BusyDuration", SqlDbType.Int, 4, dutyLog.BusyDuration);
            pl.addParameter("@LeaveDuration", SqlDbType.Int, 4, dutyLog.LeaveDuration);
            pl.addParameter("@ReceiveComplaintCount", SqlDbType.Int, 4, dutyLog.ReceiveComplaintCount);
            pl.addParameter("@FeedbackComplaintCount", SqlDbType.Int, 4, dutyLog.FeedbackComplaintCount);
            pl.addParameter("@UrgeComplaintCount", SqlDbType.Int, 4, dutyLog.UrgeComplaintCount);
            pl.addParameter("@ReceiveSuggestCount", SqlDbType.Int, 4, dutyLog.ReceiveSuggestCount);
            pl.addParameter("@FeedbackSuggestCount", SqlDbType.Int, 4, dutyLog.FeedbackSuggestCount);
            pl.addParameter("@UrgeSuggestCount", SqlDbType.Int, 4, dutyLog.UrgeSuggestCount);
            pl.addParameter("@ReceiveOtherCount", SqlDbType.Int, 4, dutyLog.ReceiveOtherCount);
            pl.addParameter("@FeedbackOtherCount", SqlDbType.Int, 4, dutyLog.FeedbackOtherCount);
            pl.addParameter("@UrgeOtherCount", SqlDbType.Int, 4, dutyLog.UrgeOtherCount);
            pl.addParameter("@ErrorInfo", SqlDbType.NVarChar, 2000, dutyLog.ErrorInfo);
            pl.addParameter("@ExceptionInfo", SqlDbType.NVarChar, 2000, dutyLog.ExceptionInfo);
            pl.addParameter("@EquFailureInfo", SqlDbType.NVarChar, 2000, dutyLog.EquFailureInfo);
            pl.addParameter("@LearnInfo", SqlDbType.NVarChar, 2000, dutyLog.LearnInfo);
            pl.addParameter("@SysImproveSuggest", SqlDbType.NVarChar, 2000, dutyLog.SysImproveSuggest);
            pl.addParameter("@FlowSuggest", SqlDbType.NVarChar, 2000, dutyLog.FlowSuggest);
            pl.addParameter("@SpeechSuggest", SqlDbType.NVarChar, 2000, dutyLog.SpeechSuggest);
            pl.addParameter("@RemindFlowSuggest", SqlDbType.NVarChar, 2000, dutyLog.RemindFlowSuggest);
            pl.addParameter("@NextDutyPerson", SqlDbType.NVarChar, 2000, dutyLog.NextDutyPerson);
            pl.addParameter("@AuditDateTime", SqlDbType.DateTime, 8, dutyLog.AuditDateTime);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, dutyLog.CreateUserID);
            pl.addParameter("@CreateDateTime", SqlDbType.DateTime, 8, dutyLog.CreateDateTime);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, dutyLog.UpdateUserID);
            pl.addParameter("@UpdateDateTime", SqlDbType.DateTime, 8, dutyLog.UpdateDateTime);
            
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  CRM_CallCenter_DutyLog(DutyUserID,DutyAgentID,DutyBeginDateTime,DutyEndDateTime,CallInNumber,CallOutNumber,CallInDuration,CallOutDuration,IdleDuration,BusyDuration,LeaveDuration,ReceiveComplaintCount,FeedbackComplaintCount,UrgeComplaintCount,ReceiveSuggestCount,FeedbackSuggestCount,UrgeSuggestCount,ReceiveOtherCount,FeedbackOtherCount,UrgeOtherCount,ErrorInfo,ExceptionInfo,EquFailureInfo,LearnInfo,SysImproveSuggest,FlowSuggest,SpeechSuggest,RemindFlowSuggest,NextDutyPerson,AuditDateTime,CreateUserID,CreateDateTime,UpdateUserID,UpdateDateTime)");
            strSql.AppendLine("     values(@DutyUserID,@DutyAgentID,@DutyBeginDateTime,@DutyEndDateTime,@CallInNumber,@CallOutNumber,@CallInDuration,@CallOutDuration,@IdleDuration,@BusyDuration,@LeaveDuration,@ReceiveComplaintCount,@FeedbackComplaintCount,@UrgeComplaintCount,@ReceiveSuggestCount,@FeedbackSuggestCount,@UrgeSuggestCount,@ReceiveOtherCount,@FeedbackOtherCount,@UrgeOtherCount,@ErrorInfo,@ExceptionInfo,@EquFailureInfo,@LearnInfo,@SysImproveSuggest,@FlowSuggest,@SpeechSuggest,@RemindFlowSuggest,@NextDutyPerson,@AuditDateTime,@CreateUserID,@CreateDateTime,@UpdateUserID,@UpdateDateTime)");
            // SCOPE_IDENTITY() returns the identity made by this insert in the same scope, so
            // identities created by triggers on other tables don't change the id read below.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt=new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), pl,dt);

            // When the batch gives back no row, id is set to 0, while result still carries
            // DataSource's own status for the caller to check.
            if (dt.Rows.Count > 0)
            {
                id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return result;
        }

        /// <summary>
        /// Writes all editable columns of the row whose ID matches dutyLog.ID. CreateUserID and
        /// CreateDateTime are neither bound nor set, so the creator fields keep their inserted
        /// values.
        /// </summary>
        public ReturnCode Update(DutyLogEntity dutyLog)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, dutyLog.ID);
            pl.addParameter("@DutyUserID", SqlDbType.BigInt, 8, dutyLog.DutyUserID);
            pl.addParameter("@DutyAgentID", SqlDbType.VarChar, 56, dutyLog.DutyAgentID);
            pl.addParameter("@DutyBeginDateTime", SqlDbType.DateTime, 8, dutyLog.DutyBeginDateTime);
            pl.addParameter("@DutyEndDateTime", SqlDbType.DateTime, 8, dutyLog.DutyEndDateTime);
            pl.addParameter("@CallInNumber", SqlDbType.Int, 4, dutyLog.CallInNumber);
            pl.addParameter("@CallOutNumber", SqlDbType.Int, 4, dutyLog.CallOutNumber);
            pl.addParameter("@CallInDuration", SqlDbType.Int, 4, dutyLog.CallInDuration);
            pl.addParameter("@CallOutDuration", SqlDbType.Int, 4, dutyLog.CallOutDuration);
            pl.addParameter("@IdleDuration", SqlDbType.Int, 4, dutyLog.IdleDuration);
            pl.addParameter("@BusyDuration", SqlDbType.Int, 4, dutyLog.BusyDuration);
            pl.addParameter("@LeaveDuration", SqlDbType.Int, 4, dutyLog.LeaveDuration);
            pl.addParameter("@ReceiveComplaintCount", SqlDbType.Int, 4, dutyLog.ReceiveComplaintCount);
            pl.addParameter("@FeedbackComplaintCount", SqlDbType.Int, 4, dutyLog.FeedbackComplaintCount);
            pl.addParameter("@UrgeComplaintCount", SqlDbType.Int, 4, dutyLog.UrgeComplaintCount);
            pl.addParameter("@ReceiveSuggestCount", SqlDbType.Int, 4, dutyLog.ReceiveSuggestCount);
            pl.addParameter("@FeedbackSuggestCount", SqlDbType.Int, 4, dutyLog.FeedbackSuggestCount);
            pl.addParameter("@UrgeSuggestCount", SqlDbType.Int, 4, dutyLog.UrgeSuggestCount);
            pl.addParameter("@ReceiveOtherCount", SqlDbType.Int, 4, dutyLog.ReceiveOtherCount);
            pl.addParameter("@FeedbackOtherCount", SqlDbType.Int, 4, dutyLog.FeedbackOtherCount);
            pl.addParameter("@UrgeOtherCount", SqlDbType.Int, 4, dutyLog.UrgeOtherCount);
            pl.addParameter("@ErrorInfo", SqlDbType.NVarChar, 2000, dutyLog.ErrorInfo);
            pl.addParameter("@ExceptionInfo", SqlDbType.NVarChar, 2000, dutyLog.ExceptionInfo);
            pl.addParameter("@EquFailureInfo", SqlDbType.NVarChar, 2000, dutyLog.EquFailureInfo);
            pl.addParameter("@LearnInfo", SqlDbType.NVarChar, 2000, dutyLog.LearnInfo);
            pl.addParameter("@SysImproveSuggest", SqlDbType.NVarChar, 2000, dutyLog.SysImproveSuggest);
            pl.addParameter("@FlowSuggest", SqlDbType.NVarChar, 2000, dutyLog.FlowSuggest);
            pl.addParameter("@SpeechSuggest", SqlDbType.NVarChar, 2000, dutyLog.SpeechSuggest);
            pl.addParameter("@RemindFlowSuggest", SqlDbType.NVarChar, 2000, dutyLog.RemindFlowSuggest);
            pl.addParameter("@NextDutyPerson", SqlDbType.NVarChar, 2000, dutyLog.NextDutyPerson);
            pl.addParameter("@AuditDateTime", SqlDbType.DateTime, 8, dutyLog.AuditDateTime);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, dutyLog.UpdateUserID);
            pl.addParameter("@UpdateDateTime", SqlDbType.DateTime, 8, dutyLog.UpdateDateTime);
            
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update CRM_CallCenter_DutyLog set DutyUserID=@DutyUserID,DutyAgentID=@DutyAgentID,DutyBeginDateTime=@DutyBeginDateTime,DutyEndDateTime=@DutyEndDateTime,CallInNumber=@CallInNumber,CallOutNumber=@CallOutNumber,CallInDuration=@CallInDuration,CallOutDuration=@CallOutDuration,IdleDuration=@IdleDuration,BusyDuration=@BusyDuration,LeaveDuration=@LeaveDuration,ReceiveComplaintCount=@ReceiveComplaintCount,FeedbackComplaintCount=@FeedbackComplaintCount,UrgeComplaintCount=@UrgeComplaintCount,ReceiveSuggestCount=@ReceiveSuggestCount,FeedbackSuggestCount=@FeedbackSuggestCount,UrgeSuggestCount=@UrgeSuggestCount,ReceiveOtherCount=@ReceiveOtherCount,FeedbackOtherCount=@FeedbackOtherCount,UrgeOtherCount=@UrgeOtherCount,ErrorInfo=@ErrorInfo,ExceptionInfo=@ExceptionInfo,EquFailureInfo=@EquFailureInfo,LearnInfo=@LearnInfo,SysImproveSuggest=@SysImproveSuggest,FlowSuggest=@FlowSuggest,SpeechSuggest=@SpeechSuggest,RemindFlowSuggest=@RemindFlowSuggest,NextDutyPerson=@NextDutyPerson,AuditDateTime=@AuditDateTime,UpdateUserID=@UpdateUserID,UpdateDateTime=@UpdateDateTime");
            strSql.AppendLine("where ID=@ID");

            // The ReturnCode from DataSource.Execute is the only outcome reported, and an ID that
            // matches no row is not told apart here.
            ReturnCode result = DataSource.Execute(strSql.ToString(), pl);
            return result;
        }

        /// <summary>
        /// Accepts a comma-separated id list and rebuilds it from parsed numbers, so only text
        /// produced by long.ToString reaches the IN clause. Example: "12, '34',abc" splits into
        /// "12", " '34'" and "abc". The first two become 12 and 34, and the third fails TryParse
        /// and is dropped, giving in(12,34).
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode ret = new ReturnCode();
            List<string> safeIds = new List<string>();
            // A null list is treated as an empty string before splitting.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                // Whitespace is trimmed first and then single quotes, so a quoted id such as '7'
                // still parses.
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    safeIds.Add(value.ToString());
                }
            }
            ret = DataSource.Execute("Delete from CRM_CallCenter_DutyLog where id in(" + string.Join(",", safeIds.ToArray()) + ")",null);
            return ret;
        }

        /// <summary>
        /// Routes through the string overload, so a single id takes the same parse and IN-clause
        /// path; 5 becomes in(5).
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        #endregion
        
        #region Query

        /// <summary>
        /// Loads the row and its joined user names via Get, then maps the first row of the result
        /// through ConvertEntity.
        /// </summary>
        public DutyLogEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        /// Fetches one page through the stored-procedure GetByQuery and maps each row. totalCount
        /// is passed straight through from the procedure's second result set.
        /// </summary>
        public List<DutyLogEntity> GetListByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition,orderby,out totalCount);

            List<DutyLogEntity> entities = new List<DutyLogEntity>();
            DutyLogEntity entity;
            // Rows are converted in the order the procedure returns them, so any sorting from
            // orderby carries into the list.
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                entities.Add(entity);
            }
            return entities;
        }

        #endregion

        #region 动态sql

        /// <summary>
        /// 添加数据库记录（动态加载参数）
        /// </summary>
        /// <param name="ht">包含字段名称和数据的哈希对象</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator itor = ht.GetEnumerator();                                //遍历哈希列表  
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            // The field and value for one entry are appended in the same iteration. The column and
            // value lists therefore stay aligned even though Hashtable enumeration order is
            // unspecified.
            while (itor.MoveNext())
            {
                // The key goes into brackets after its spaces are stripped and any ] is doubled.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(itor.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
              
                    // Only an exactly empty string maps to Null here. Unlike Update(Hashtable), a
                    // whitespace-only value is not trimmed and is written as quoted text.
                    if (!itor.Value.ToString().Equals(""))
                    {
                        sbValue.Append("'" + PublicFuction.CStrToSqlStr(itor.Value.ToString()) +
                                       "',");
                    }
                    else
                    {
                        sbValue.Append("Null,");
                    }
               
            }
            // Each entry added a trailing comma, so Substring(0, Length - 1) drops only the last
            // one from each list; for entries A and B the field list reads [A],[B].
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into CRM_CallCenter_DutyLog ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // The identity query runs in the same batch, so the first cell of the result is
                // the new row's id.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }

        /// <summary> 
        /// 更新数据库记录 
        /// </summary> 
        /// <param name="ht">包含字段名称和数据的哈希对象</param> 
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();                                      //创建sql语句接收容器
            IDictionaryEnumerator itor = ht.GetEnumerator();                                //遍历哈希列表
            sbSql.AppendLine("Update CRM_CallCenter_DutyLog Set");
            // count only marks the first pass. On the first entry no comma is written and count
            // rises to 2, and every later entry is prefixed with a comma. For example, {A:"x",
            // B:""} yields [A]='x',[B]=Null, in whichever order the Hashtable enumerates.
            int count = 1;
            while (itor.MoveNext())
            {
                if (count > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    count++;
                }
                // The key goes into brackets with ] doubled and is otherwise unchanged; unlike
                // Insert(Hashtable), spaces are kept.
                sbSql.Append("[" + itor.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for the emptiness test, so "  " becomes Null while " a
                // " is written with its spaces. Single quotes are doubled, so O'Neil becomes
                // 'O''Neil'.
                if (!itor.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + itor.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            if (sbSql.Length > 0)
            {
                // id is a long, so its text is only digits and an optional minus sign. This clause
                // limits the update to that one row.
                sbSql.AppendLine(" where ID=" +id);
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);

            return rc;
        }

        /// <summary>
        /// 获取坐席的值班数据汇总
        /// </summary>
        public DataTable GetDutyWorkflowData(string agentId, string beginDateTime, string endDateTime)
        {
            // The dates and the agent id go as VarChar(20) text, so the procedure receives strings
            // rather than DateTime values and works with them as given.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDateTime);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, endDateTime);
            pl.addParameter("@AgentID", SqlDbType.VarChar, 20, agentId);

            DataTable dt = new DataTable();
            // The ReturnCode from RunProc is dropped, so the caller sees only the filled table.
            DataSource.RunProc("CRM_CallCenter_DutyDataSummary", pl, dt);

            return dt;
        }

        #endregion

        #region private

        /// <summary>
        /// Builds the row query with three left joins to System_Users, one each for the duty,
        /// creating and updating user, aliased to the DutyUserName, CreateUserName and
        /// UpdateUserName columns that ConvertEntity reads. The left joins keep the log row when a
        /// user id has no match; that name is then DBNull and maps to an empty string.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a1.UserName as DutyUserName,a31.UserName as CreateUserName,a33.UserName as UpdateUserName from CRM_CallCenter_DutyLog a ");
            strSql.AppendLine("          left join System_Users a1 on a.DutyUserID=a1.UserID ");
            strSql.AppendLine("          left join System_Users a31 on a.CreateUserID=a31.UserID ");
            strSql.AppendLine("          left join System_Users a33 on a.UpdateUserID=a33.UserID ");
            // id is a long, so concatenation puts only a number into the SQL text.
            strSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Maps a row onto a new entity by column name, so any row passed in needs every column
        /// read here, including the three joined names; a missing column makes the DataRow indexer
        /// throw. DBNull.ToString() is empty, so a null numeric or date column is skipped and its
        /// property keeps its default, while a null text column becomes an empty string.
        /// </summary>
        private DutyLogEntity ConvertEntity(DataRow dr)
        {
            DutyLogEntity dutyLog = new DutyLogEntity();
            
            if (dr["ID"].ToString() != "")
            {
                dutyLog.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["DutyUserID"].ToString() != "")
            {
                dutyLog.DutyUserID = long.Parse(dr["DutyUserID"].ToString());
            }
            dutyLog.DutyUserName = dr["DutyUserName"].ToString();
            dutyLog.DutyAgentID = dr["DutyAgentID"].ToString();
            if (dr["DutyBeginDateTime"].ToString() != "")
            {
                // Dates round-trip through their current-culture string form. The default format
                // carries whole seconds, so fractional seconds don't reach the entity.
                dutyLog.DutyBeginDateTime = DateTime.Parse(dr["DutyBeginDateTime"].ToString());
            }
            if (dr["DutyEndDateTime"].ToString() != "")
            {
                dutyLog.DutyEndDateTime = DateTime.Parse(dr["DutyEndDateTime"].ToString());
            }
            if (dr["CallInNumber"].ToString() != "")
            {
                dutyLog.CallInNumber = int.Parse(dr["CallInNumber"].ToString());
            }
            if (dr["CallOutNumber"].ToString() != "")
            {
                dutyLog.CallOutNumber = int.Parse(dr["CallOutNumber"].ToString());
            }
            if (dr["CallInDuration"].ToString() != "")
            {
                dutyLog.CallInDuration = int.Parse(dr["CallInDuration"].ToString());
            }
            if (dr["CallOutDuration"].ToString() != "")
            {
                dutyLog.CallOutDuration = int.Parse(dr["CallOutDuration"].ToString());
            }
            if (dr["IdleDuration"].ToString() != "")
            {
                dutyLog.IdleDuration = int.Parse(dr["IdleDuration"].ToString());
            }
            if (dr["BusyDuration"].ToString() != "")
            {
                dutyLog.BusyDuration = int.Parse(dr["BusyDuration"].ToString());
            }
            if (dr["LeaveDuration"].ToString() != "")
            {
                dutyLog.LeaveDuration = int.Parse(dr["LeaveDuration"].ToString());
            }
            if (dr["ReceiveComplaintCount"].ToString() != "")
            {
                dutyLog.ReceiveComplaintCount = int.Parse(dr["ReceiveComplaintCount"].ToString());
            }
            if (dr["FeedbackComplaintCount"].ToString() != "")
            {
                dutyLog.FeedbackComplaintCount = int.Parse(dr["FeedbackComplaintCount"].ToString());
            }
            if (dr["UrgeComplaintCount"].ToString() != "")
            {
                dutyLog.UrgeComplaintCount = int.Parse(dr["UrgeComplaintCount"].ToString());
            }
            if (dr["ReceiveSuggestCount"].ToString() != "")
            {
                dutyLog.ReceiveSuggestCount = int.Parse(dr["ReceiveSuggestCount"].ToString());
            }
            if (dr["FeedbackSuggestCount"].ToString() != "")
            {
                dutyLog.FeedbackSuggestCount = int.Parse(dr["FeedbackSuggestCount"].ToString());
            }
            if (dr["UrgeSuggestCount"].ToString() != "")
            {
                dutyLog.UrgeSuggestCount = int.Parse(dr["UrgeSuggestCount"].ToString());
            }
            if (dr["ReceiveOtherCount"].ToString() != "")
            {
                dutyLog.ReceiveOtherCount = int.Parse(dr["ReceiveOtherCount"].ToString());
            }
            if (dr["FeedbackOtherCount"].ToString() != "")
            {
                dutyLog.FeedbackOtherCount = int.Parse(dr["FeedbackOtherCount"].ToString());
            }
            if (dr["UrgeOtherCount"].ToString() != "")
            {
                dutyLog.UrgeOtherCount = int.Parse(dr["UrgeOtherCount"].ToString());
            }
            dutyLog.ErrorInfo = dr["ErrorInfo"].ToString();
            dutyLog.ExceptionInfo = dr["ExceptionInfo"].ToString();
            dutyLog.EquFailureInfo = dr["EquFailureInfo"].ToString();
            dutyLog.LearnInfo = dr["LearnInfo"].ToString();
            dutyLog.SysImproveSuggest = dr["SysImproveSuggest"].ToString();
            dutyLog.FlowSuggest = dr["FlowSuggest"].ToString();
            dutyLog.SpeechSuggest = dr["SpeechSuggest"].ToString();
            dutyLog.RemindFlowSuggest = dr["RemindFlowSuggest"].ToString();
            dutyLog.NextDutyPerson = dr["NextDutyPerson"].ToString();
            if (dr["AuditDateTime"].ToString() != "")
            {
                dutyLog.AuditDateTime = DateTime.Parse(dr["AuditDateTime"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                dutyLog.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            dutyLog.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDateTime"].ToString() != "")
            {
                dutyLog.CreateDateTime = DateTime.Parse(dr["CreateDateTime"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                dutyLog.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            dutyLog.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDateTime"].ToString() != "")
            {
                dutyLog.UpdateDateTime = DateTime.Parse(dr["UpdateDateTime"].ToString());
            }
            
            return dutyLog;
        }

        /// <summary>
        /// The procedure is read as returning two result sets: Tables[0] holds the page rows and
        /// the first cell of Tables[1] holds the total count. currentPage and pageSize are passed
        /// as given. condition and orderby go as text of up to 1000 and 250 characters for the
        /// procedure to apply.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_CallCenter_DutyLog_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Runs the same query for callers that don't need the total; the count is still read, then
        /// discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            return GetByQuery(pageSize, currentPage, condition,  orderby, out totalCount);
        }

        /// <summary>
        /// Runs the count-only procedure with the same condition text and returns the first cell of
        /// its first result set as an int.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_CallCenter_DutyLog_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion
        
    }
}
