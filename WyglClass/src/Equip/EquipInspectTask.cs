/*
 * Keeps one equipment inspection task record and moves it to and from the database.
 * EquipInspectTaskEntity is a plain holder of fields. EquipInspectTask builds parameter lists from
 * it and calls stored procedures to save, update, copy, delete, distribute and page through tasks.
 * It runs hand-built SQL for the hashtable-driven insert and update and for single-record reads.
 * Every read ends in a DataTable that ConvertEntity turns into entities column by column. After a
 * successful save or update, the entity's PlanList string is read as pairs of plan id and class
 * plan id, and each pair is written back to the plan table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Equip
{
    /// <summary>
    /// Holds one task row. Every field has a matching get/set property with no checks, and
    /// ConvertEntity is the shown code that fills one from a query row.
    /// </summary>
    public class EquipInspectTaskEntity
    {
        private long _ID;
        /// <summary>
        /// 管辖区编号
        /// </summary>
        private long _PrecinctID;
        /// <summary>
        /// Not sent by any save procedure here. Get fills it from the house table joined on
        /// PrecinctID.
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 任务号
        /// </summary>
        private string _TaskNo;
        /// <summary>
        /// 任务名称
        /// </summary>
        private string _TaskName;
        /// <summary>
        /// Sent as NVarChar with size 100 by Insert, Update and InsertCopy.
        /// </summary>
        private string _TaskRemark;
        /// <summary>
        /// 计划日期
        /// </summary>
        private DateTime _TaskDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _BeginHour;
        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime _EndHour;
        /// <summary>
        /// Only this id is sent on save. FirstUserName is filled when reading, through Get's join
        /// to System_Users.
        /// </summary>
        private long _FirstUserID;
        /// <summary>
        /// 责任人
        /// </summary>
        private string _FirstUserName;
        /// <summary>
        /// Read back by ConvertEntity but not sent by Insert, Update or InsertCopy.
        /// </summary>
        private long _SecondUserID;
        /// <summary>
        /// 协助人
        /// </summary>
        private string _SecondUserName;
        /// <summary>
        /// 巡检状态 0未巡检；1已完成
        /// </summary>
        private byte _InspectStatus;
        /// <summary>
        /// 开始巡检日期
        /// </summary>
        private DateTime _InspectStartDate;
        /// <summary>
        /// 巡检完成日期
        /// </summary>
        private DateTime _InspectEndDate;
        /// <summary>
        /// Sent on save, update and copy together with IsSend.
        /// </summary>
        private DateTime _SendExpireDate;
        /// <summary>
        /// Delete refuses the whole id list if any of the tasks has this column equal to 1.
        /// </summary>
        private byte _IsSend;
        /// <summary>
        /// Like the send user fields below, this is only read back by ConvertEntity and is never
        /// sent by the save methods here.
        /// </summary>
        private DateTime _SendDate;
        private long _SendUserID;
        private string _SendUserName;
        private long _TaskUserID;
        private string _TaskUserName;
        /// <summary>
        /// EquipCount and CompCount are filled from the row by ConvertEntity, and no procedure call
        /// here sends them.
        /// </summary>
        private int _EquipCount;
        private int _CompCount;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        /// <summary>
        /// Sent as NVarChar with size -1 (max length), so a long list of equipment ids is not cut.
        /// </summary>
        private string _TaskEquipsID;
        /// <summary>
        /// ConvertEntity sets 0 when the PID column text is empty.
        /// </summary>
        private long _PID; //父id计划
        /// <summary>
        /// Comma-separated pairs of plan id then class plan id, e.g. "12,A,15,B". ConvertEntity
        /// fills it only when the result has a PlanList column, so otherwise it stays null.
        /// </summary>
        private string _PlanList;

        

        /// <summary>
        /// Leaves every field at its default (0, null or DateTime.MinValue). ConvertEntity relies
        /// on this for columns it skips when they are empty.
        /// </summary>
        public EquipInspectTaskEntity()
        {
        }

        /// <summary>
        /// Sets every field except PID and PlanList, which keep their defaults. The last parameter
        /// has the same name as the field, so the this. prefix is what makes the assignment target
        /// the field.
        /// </summary>
        public EquipInspectTaskEntity(long iD, long precinctID, string HouseName, string taskNo,
            string taskName, string taskRemark, DateTime taskDate, DateTime beginHour,
            DateTime endHour, long firstUserID, string firstUserName, long secondUserID,
            string secondUserName, byte inspectStatus, DateTime inspectStartDate, DateTime inspectEndDate,
            DateTime sendExpireDate, byte isSend, DateTime sendDate, long sendUserID,
            string sendUserName, long taskUserID, string taskUserName, int equipCount,
            int compCount, long createUserID, string createUserName, DateTime createDate,string _TaskEquipsID)
        {
            this._ID = iD;
            this._PrecinctID = precinctID;
            this._HouseName = HouseName;
            this._TaskNo = taskNo;
            this._TaskName = taskName;
            this._TaskRemark = taskRemark;
            this._TaskDate = taskDate;
            this._BeginHour = beginHour;
            this._EndHour = endHour;
            this._FirstUserID = firstUserID;
            this._FirstUserName = firstUserName;
            this._SecondUserID = secondUserID;
            this._SecondUserName = secondUserName;
            this._InspectStatus= inspectStatus;
            this._InspectStartDate = inspectStartDate;
            this._InspectEndDate = inspectEndDate;
            this._SendExpireDate = sendExpireDate;
            this._IsSend = isSend;
            this._SendDate = sendDate;
            this._SendUserID = sendUserID;
            this._SendUserName = sendUserName;
            this._TaskUserID = taskUserID;
            this._TaskUserName = taskUserName;
            this._EquipCount = equipCount;
            this._CompCount = compCount;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._TaskEquipsID = _TaskEquipsID;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        public string TaskNo
        {
            get { return _TaskNo; }
            set { _TaskNo = value; }
        }

        public string TaskName
        {
            get { return _TaskName; }
            set { _TaskName = value; }
        }

        public string TaskRemark
        {
            get { return _TaskRemark; }
            set { _TaskRemark = value; }
        }

        public DateTime TaskDate
        {
            get { return _TaskDate; }
            set { _TaskDate = value; }
        }

        public DateTime BeginHour
        {
            get { return _BeginHour; }
            set { _BeginHour = value; }
        }

        public DateTime EndHour
        {
            get { return _EndHour; }
            set { _EndHour = value; }
        }

        public long FirstUserID
        {
            get { return _FirstUserID; }
            set { _FirstUserID = value; }
        }

        public string FirstUserName
        {
            get { return _FirstUserName; }
            set { _FirstUserName = value; }
        }

        public long SecondUserID
        {
            get { return _SecondUserID; }
            set { _SecondUserID = value; }
        }

        public string SecondUserName
        {
            get { return _SecondUserName; }
            set { _SecondUserName = value; }
        }

        public byte InspectStatus
        {
            get { return _InspectStatus; }
            set { _InspectStatus = value; }
        }

        public DateTime InspectStartDate
        {
            get { return _InspectStartDate; }
            set { _InspectStartDate = value; }
        }

        public DateTime InspectEndDate
        {
            get { return _InspectEndDate; }
            set { _InspectEndDate = value; }
        }

        public DateTime SendExpireDate
        {
            get { return _SendExpireDate; }
            set { _SendExpireDate = value; }
        }

        public byte IsSend
        {
            get { return _IsSend; }
            set { _IsSend = value; }
        }

        public DateTime SendDate
        {
            get { return _SendDate; }
            set { _SendDate = value; }
        }

        public long SendUserID
        {
            get { return _SendUserID; }
            set { _SendUserID = value; }
        }

        public string SendUserName
        {
            get { return _SendUserName; }
            set { _SendUserName = value; }
        }

        public long TaskUserID
        {
            get { return _TaskUserID; }
            set { _TaskUserID = value; }
        }

        public string TaskUserName
        {
            get { return _TaskUserName; }
            set { _TaskUserName = value; }
        }

        public int EquipCount
        {
            get { return _EquipCount; }
            set { _EquipCount = value; }
        }

        public int CompCount
        {
            get { return _CompCount; }
            set { _CompCount = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }


        public string TaskEquipsID
        {
            get { return _TaskEquipsID; }
            set { _TaskEquipsID = value; }
        }

        public long PID //父id计划
        {
            get { return _PID; }
            set { _PID = value; }
        }

        public string PlanList
        {
            get { return _PlanList; }
            set { _PlanList = value; }
        }


    }
    /// <summary>
    /// Has no instance state. Each call builds its own ParameterList and goes through the static
    /// DataSource, so nothing carries over between calls.
    /// </summary>
    public class EquipInspectTask
    {

        #region  用存储过程

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="equipInspectTask"></param>
        /// <returns></returns>
        public ReturnCode Insert(EquipInspectTaskEntity equipInspectTask)
        {
            // The save procedure gets only these columns. ID, the second user, the send details
            // and the inspect fields are not sent.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, equipInspectTask.PrecinctID);
            parameters.addParameter("@TaskNo", SqlDbType.NVarChar, 80, equipInspectTask.TaskNo);
            parameters.addParameter("@TaskName", SqlDbType.NVarChar, 80, equipInspectTask.TaskName);
            parameters.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, equipInspectTask.TaskRemark);
            parameters.addParameter("@TaskDate", SqlDbType.DateTime, 8, equipInspectTask.TaskDate);
            parameters.addParameter("@BeginHour", SqlDbType.DateTime, 8, equipInspectTask.BeginHour);
            parameters.addParameter("@EndHour", SqlDbType.DateTime, 8, equipInspectTask.EndHour);
            parameters.addParameter("@FirstUserID", SqlDbType.BigInt, 8, equipInspectTask.FirstUserID);
            parameters.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, equipInspectTask.SendExpireDate);
            parameters.addParameter("@IsSend", SqlDbType.TinyInt, 1, equipInspectTask.IsSend);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectTask.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, equipInspectTask.CreateDate);

            // A size of -1 means NVarChar(max), so the equipment id list has no length cap.
            parameters.addParameter("@TaskEquipsID", SqlDbType.NVarChar,-1, equipInspectTask.TaskEquipsID);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectTask_Save", parameters);

            // Plan updates run only when the procedure reports a Code above zero and PlanList is
            // non-empty. A failed save therefore leaves the plan table untouched.
            if (result.Code > 0 && equipInspectTask.PlanList != null && equipInspectTask.PlanList.Length > 0)
            {
                string sql = "";
                ParameterList planParameters = new ParameterList();
                // The split gives alternating entries: an even index holds a plan ID and the
                // following odd index holds its class plan id.
                string[] Planlist = equipInspectTask.PlanList.Split(',');

                // Integer division drops a trailing unpaired entry. For example "7,X,9" has length
                // 3, so the loop runs once and 9 is ignored.
                for (int i = 0; i < (Planlist.Length / 2); i++)
                {
                    // Each pair gets its own numbered parameter names (@ClassPlanID0, @PlanID0,
                    // @ClassPlanID1, ...). This lets all the updates run as one batch in a single
                    // Execute.
                    sql += ("update Wygl_Equip_EquipInspectPlan set ClassPlanID=@ClassPlanID" + i + " where ID=@PlanID" + i + " ;");
                    planParameters.addParameter("@ClassPlanID" + i, SqlDbType.NVarChar, 50, Planlist[i * 2 + 1]);
                    planParameters.addParameter("@PlanID" + i, SqlDbType.NVarChar, 50, Planlist[i * 2]);
                }
                // sql stays empty when PlanList had fewer than two entries, and then Execute is
                // not called.
                if (sql != "")
                    DataSource.Execute(sql, planParameters); 
            }

            // The outcome of the plan batch is not folded into result, so callers see only the
            // save procedure's code.
            return result;
        }


        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="equipInspectTask"></param>
        /// <returns></returns>
        public ReturnCode Update(EquipInspectTaskEntity equipInspectTask)
        {
            // Same columns as Insert, plus @ID, which picks the row the procedure updates.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, equipInspectTask.ID);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, equipInspectTask.PrecinctID);
            parameters.addParameter("@TaskNo", SqlDbType.NVarChar, 80, equipInspectTask.TaskNo);
            parameters.addParameter("@TaskName", SqlDbType.NVarChar, 80, equipInspectTask.TaskName);
            parameters.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, equipInspectTask.TaskRemark);
            parameters.addParameter("@TaskDate", SqlDbType.DateTime, 8, equipInspectTask.TaskDate);
            parameters.addParameter("@BeginHour", SqlDbType.DateTime, 8, equipInspectTask.BeginHour);
            parameters.addParameter("@EndHour", SqlDbType.DateTime, 8, equipInspectTask.EndHour);
            parameters.addParameter("@FirstUserID", SqlDbType.BigInt, 8, equipInspectTask.FirstUserID);
            parameters.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, equipInspectTask.SendExpireDate);
            parameters.addParameter("@IsSend", SqlDbType.TinyInt, 1, equipInspectTask.IsSend);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectTask.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, equipInspectTask.CreateDate);

            parameters.addParameter("@TaskEquipsID", SqlDbType.NVarChar,-1, equipInspectTask.TaskEquipsID);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectTask_Update", parameters);

            // Same guard as in Insert: pairs are applied only after the update procedure reports a
            // Code above zero.
            if (result.Code > 0 && equipInspectTask.PlanList != null && equipInspectTask.PlanList.Length > 0)
            {
                string[] Planlist = equipInspectTask.PlanList.Split(',');

                // Unlike Insert, each pair runs its own statement followed by the rate procedure
                // for that plan. That is why the parameter names need no index here.
                for (int i = 0; i < (Planlist.Length / 2); i++)
                {
                    string sql = "update Wygl_Equip_EquipInspectPlan set ClassPlanID=@ClassPlanID where ID=@PlanID ;";
                    ParameterList planParameters = new ParameterList();
                    planParameters.addParameter("@ClassPlanID", SqlDbType.NVarChar, 50, Planlist[i * 2 + 1]);
                    planParameters.addParameter("@PlanID", SqlDbType.NVarChar, 50, Planlist[i * 2]);
                    // ClassPlanID is written first, so the rate procedure below runs against the
                    // new value for that plan.
                    DataSource.Execute(sql, planParameters);

                    ParameterList parameter = new ParameterList();
                    parameter.addParameter("@EquipInspectPlanID", SqlDbType.BigInt, 8, Planlist[i * 2]);
                    // Called once per plan id in the list, and its return code is discarded.
                    DataSource.RunProc("Wygl_Equip_EquipInspectPlan_CalcRate", parameter);
                } 
            }

            return result;
        }


        /// <summary>
        /// 复制任务
        /// </summary>
        /// <param name="equipInspectTask"></param>
        /// <returns></returns>
        public ReturnCode InsertCopy(EquipInspectTaskEntity equipInspectTask)
        {
            // The entity's ID goes in as @OldTaskID to name the task being copied, and the
            // remaining values describe the new task. PlanList is not processed here.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@OldTaskID", SqlDbType.BigInt, 8, equipInspectTask.ID);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, equipInspectTask.PrecinctID);
            parameters.addParameter("@TaskNo", SqlDbType.NVarChar, 80, equipInspectTask.TaskNo);
            parameters.addParameter("@TaskName", SqlDbType.NVarChar, 80, equipInspectTask.TaskName);
            parameters.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, equipInspectTask.TaskRemark);
            parameters.addParameter("@TaskDate", SqlDbType.DateTime, 8, equipInspectTask.TaskDate);
            parameters.addParameter("@BeginHour", SqlDbType.DateTime, 8, equipInspectTask.BeginHour);
            parameters.addParameter("@EndHour", SqlDbType.DateTime, 8, equipInspectTask.EndHour);
            parameters.addParameter("@FirstUserID", SqlDbType.BigInt, 8, equipInspectTask.FirstUserID);
            parameters.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, equipInspectTask.SendExpireDate);
            parameters.addParameter("@IsSend", SqlDbType.TinyInt, 1, equipInspectTask.IsSend);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectTask.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, equipInspectTask.CreateDate);

            parameters.addParameter("@TaskEquipsID", SqlDbType.NVarChar,-1, equipInspectTask.TaskEquipsID);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectTask_Copy", parameters);
            return result;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // On a refusal only Summary is set on this fresh ReturnCode, and Code is not assigned
            // in this method.
            ReturnCode res = new ReturnCode();
            // ToIdList keeps only the entries that parse as long, so the IN (...) list below holds
            // digits and commas only. For example " 3, x,5" becomes "3,5".
            string idList = ToIdList(ids);
            //检查是否已派发 。如果已派发不允许删除
            string sql1 = "SELECT count(ID) FROM Wygl_Equip_EquipInspectTask with(nolock) WHERE IsSend=1 and ID in(" + idList + ") ";
            DataTable dt1 = new DataTable();
            // The count query returns a single row with a single cell.
            BelleRia.DataSource.Query(sql1, null, dt1);

            // Any distributed task among the ids blocks the whole delete, and this check runs
            // before the inspect-status check.
            if (dt1 != null && dt1.Rows.Count > 0 && int.Parse(dt1.Rows[0][0].ToString()) > 0)
            {
                res.Summary = "选中的任务项有已派发记录，无法删除！";
                return res;
            }

            //检查是否已巡检 。如果已巡检不允许删除
            string sql2 = "SELECT count(ID) FROM Wygl_Equip_EquipInspectTask with(nolock) WHERE InspectStatus>0 and ID in(" + idList + ") ";
            DataTable dt2 = new DataTable();
            BelleRia.DataSource.Query(sql2, null, dt2);

            if (dt2 != null && dt2.Rows.Count > 0 && int.Parse(dt2.Rows[0][0].ToString()) > 0)
            {
                res.Summary = "选中的任务项有巡检状态已改变记录，无法删除！";
                return res;
            }
            ParameterList parameters = new ParameterList();
            // The delete procedure gets the raw ids string, not the filtered idList, passed as an
            // unbounded NVarChar so a long list is not cut.
            parameters.addParameter("@TaskIDs", SqlDbType.NVarChar, -1, ids);

            res = DataSource.RunProc("Wygl_Equip_EquipInspectTask_Delete", parameters); 
            return res;
        }   
        

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Converts the id to a string and reuses the string overload, so both refusal checks
            // run for a single id too.
            return Delete(id.ToString());
        } 
        
         

        /// <summary>
        /// id is the comma-separated task id list, sent as NVarChar with size 3000. Both strings go
        /// straight to the procedure, with no send or inspect checks made here.
        /// </summary>
        public ReturnCode Distribute(string id, string userid)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, userid);
            parameters.addParameter("@TaskIDs", SqlDbType.NVarChar, 3000, id);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectTask_Distribute", parameters);
            return result;
        }


        /// <summary>
        /// 获取记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EquipInspectTaskEntity GetEntity(long id)
        {
            // Get returns at most the matching row joined with the house and user names. If no row
            // matches, Rows[0] throws IndexOutOfRangeException instead of returning null.
            DataTable dt = this.Get(id);

            return this.ConvertEntity(dt.Rows[0]);
        }


        //获取对象列表
        public List<EquipInspectTaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            // userID goes to the procedure as @UserID. totalCount comes from the second result
            // set, read in GetByQuery.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby,userID, out totalCount);
            List<EquipInspectTaskEntity> list = new List<EquipInspectTaskEntity>();

            foreach (DataRow dr in dt.Rows)
            {
                EquipInspectTaskEntity model = this.ConvertEntity(dr);
                list.Add(model);
            }

            return list;
        }

        public List<EquipInspectTaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Sends -1 as the user id, and the procedure decides what that value means.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, -1, out totalCount);
            List<EquipInspectTaskEntity> list = new List<EquipInspectTaskEntity>();

            foreach (DataRow dr in dt.Rows)
            {
                EquipInspectTaskEntity model = this.ConvertEntity(dr);
                list.Add(model);
            }

            return list;
        }  
        #endregion

        #region 以下为实现采用手写SQL

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Each key becomes a bracket-quoted column and each value either a numbered parameter
            // or a literal Null. Both are appended in the same loop pass, so columns and values
            // stay aligned.
            IDictionaryEnumerator tableHash = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;


            while (tableHash.MoveNext())
            {
                // The key goes through CStrToSqlStr, has its spaces removed and is then wrapped by
                // QuoteColumn.
                fields.Append(QuoteColumn(PublicFuction.CStrToSqlStr(tableHash.Key.ToString()).Replace(" ", "")) + ",");
                // Only an exact empty string counts as empty here. Update trims first, so a value
                // of spaces is sent as text here but becomes Null there.
                if (!tableHash.Value.ToString().Equals(""))
                {
                    // paramIndex grows only for non-empty values, so the names run @p0, @p1, ...
                    // with no gaps even when some columns are Null.
                    string paramName = "@p" + paramIndex++;
                    values.Append(paramName + ",");
                    // Every value is sent as NVarChar(max) text, whatever the column's real type
                    // is.
                    parameters.addParameter(paramName, SqlDbType.NVarChar, -1, tableHash.Value.ToString());
                }
                else
                {
                    values.Append("Null" + ",");
                }
            }
            if (fields.Length > 0)
            {
                sql.AppendLine("Insert into Wygl_Equip_EquipInspectTask ");
                sql.AppendLine("(");
                // Substring drops the trailing comma left by the loop. The values list below is
                // trimmed the same way.
                sql.AppendLine(fields.ToString().Substring(0, fields.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(values.ToString().Substring(0, values.ToString().Length - 1));
                sql.AppendLine(")");

                // Because it runs in the same batch, SCOPE_IDENTITY returns the identity created
                // by this insert, and it comes back as the only cell of the result.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rcode = DataSource.Query(sql.ToString(), parameters, dt);

            // CNullToInt64 turns that single cell into the new row id returned through id.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rcode;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht,long id)
        {
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator tableHash = ht.GetEnumerator();
            
            //修改
            //UPDATE table_name SET column1=value1,column2=value2,... WHERE some_column=some_value
            sql.AppendLine("Update Wygl_Equip_EquipInspectTask Set");
            ParameterList parameters = new ParameterList();
            int paramIndex = 0;
            // count only marks the first pair: no comma goes before the first assignment and one
            // goes before each later one.
            int count = 1;
            while (tableHash.MoveNext())
            {
                if (count > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    count++;
                }

                // Unlike Insert, the key is not passed through CStrToSqlStr and keeps its spaces.
                // Only QuoteColumn escapes it.
                sql.Append(QuoteColumn(tableHash.Key.ToString()) + "=");
                // A value that is empty after Trim becomes Null. A non-empty value is sent
                // untrimmed, as NVarChar(max), under the next @p name.
                if (!tableHash.Value.ToString().Trim().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    sql.Append(paramName);
                    parameters.addParameter(paramName, SqlDbType.NVarChar, -1, tableHash.Value.ToString());
                }
                else
                {
                    sql.Append("Null");
                }
            }

            if (sql.Length > 0)
            {
                // id is a long, so concatenating it adds only a number, and exactly one row ID is
                // targeted.
                sql.AppendLine(" where ID="+id);
            }
             
            ReturnCode rcode = DataSource.Execute(sql.ToString(), parameters);
            return rcode;
        }

        /// <summary>
        /// 获取任务记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {

            StringBuilder sql = new StringBuilder();
            // Left joins keep the task row even when the house or a user id has no match. Those
            // name columns then come back as DBNull, which ConvertEntity turns into empty strings.
            sql.AppendLine("select a.*,b.HouseName,a8.UserName as FirstUserName,a9.UserName as SecondUserName,a16.UserName as SendUserName,a17.UserName as TaskUserName,a20.UserName as CreateUserName from Wygl_Equip_EquipInspectTask a with(nolock) ");
            sql.AppendLine("          left join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID ");
            sql.AppendLine("          left join System_Users a8 with(nolock) on a.FirstUserID=a8.UserID ");
            sql.AppendLine("          left join System_Users a9 with(nolock) on a.SecondUserID=a9.UserID ");
            sql.AppendLine("          left join System_Users a16 with(nolock) on a.SendUserID=a16.UserID ");
            sql.AppendLine("          left join System_Users a17 with(nolock) on a.TaskUserID=a17.UserID ");
            sql.AppendLine("          left join System_Users a20 with(nolock) on a.CreateUserID=a20.UserID ");
            // id is a long, so the concatenated filter is a plain number.
            sql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 数据行转对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private EquipInspectTaskEntity ConvertEntity(DataRow dr)
        {
            // Each number or date column is parsed only when its text is non-empty. A DBNull,
            // whose ToString gives "", therefore leaves the default 0 or DateTime.MinValue.
            EquipInspectTaskEntity entity = new EquipInspectTaskEntity();

            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }

            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }

            // Text columns are copied with ToString, so DBNull becomes "" and never null. Every
            // column read here must exist in the row, so a query feeding this method must also
            // return the joined name columns.
            entity.HouseName = dr["HouseName"].ToString();

            entity.TaskNo = dr["TaskNo"].ToString();

            entity.TaskName = dr["TaskName"].ToString();

            entity.TaskRemark = dr["TaskRemark"].ToString();

            if (dr["TaskDate"].ToString() != "")
            {
                entity.TaskDate = DateTime.Parse(dr["TaskDate"].ToString());
            }

            if (dr["BeginHour"].ToString() != "")
            {
                entity.BeginHour = DateTime.Parse(dr["BeginHour"].ToString());
            }

            if (dr["EndHour"].ToString() != "")
            {
                entity.EndHour = DateTime.Parse(dr["EndHour"].ToString());
            }

            if (dr["FirstUserID"].ToString() != "")
            {
                entity.FirstUserID = long.Parse(dr["FirstUserID"].ToString());
            }

            entity.FirstUserName = dr["FirstUserName"].ToString();

            if (dr["SecondUserID"].ToString() != "")
            {
                entity.SecondUserID = long.Parse(dr["SecondUserID"].ToString());
            }

            entity.SecondUserName = dr["SecondUserName"].ToString();

            if (dr["InspectStatus"].ToString() != "")
            {
                // Parsed as a byte, so the stored value must fit 0–255.
                entity.InspectStatus = Byte.Parse(dr["InspectStatus"].ToString());
            }

            if (dr["InspectStartDate"].ToString() != "")
            {
                entity.InspectStartDate = DateTime.Parse(dr["InspectStartDate"].ToString());
            }

            if (dr["InspectEndDate"].ToString() != "")
            {
                entity.InspectEndDate = DateTime.Parse(dr["InspectEndDate"].ToString());
            }

            if (dr["SendExpireDate"].ToString() != "")
            {
                entity.SendExpireDate = DateTime.Parse(dr["SendExpireDate"].ToString());
            }

            if (dr["IsSend"].ToString() != "")
            {
                entity.IsSend = byte.Parse(dr["IsSend"].ToString());
            }

            if (dr["SendDate"].ToString() != "")
            {
                entity.SendDate = DateTime.Parse(dr["SendDate"].ToString());
            }

            if (dr["SendUserID"].ToString() != "")
            {
                entity.SendUserID = long.Parse(dr["SendUserID"].ToString());
            }

            entity.SendUserName = dr["SendUserName"].ToString();

            if (dr["TaskUserID"].ToString() != "")
            {
                entity.TaskUserID = long.Parse(dr["TaskUserID"].ToString());
            }

            entity.TaskUserName = dr["TaskUserName"].ToString();

            if (dr["EquipCount"].ToString() != "")
            {
                entity.EquipCount = int.Parse(dr["EquipCount"].ToString());
            }

            if (dr["CompCount"].ToString() != "")
            {
                entity.CompCount = int.Parse(dr["CompCount"].ToString());
            }

            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }

            entity.CreateUserName = dr["CreateUserName"].ToString();

            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }

            // The PID column must exist, because the DataRow indexer throws ArgumentException for
            // an unknown column. An empty value gives 0.
            if (dr["PID"] != null && dr["PID"].ToString() != "")
            {
                 entity.PID = int.Parse(dr["PID"].ToString());
            }
            else
            {
                entity.PID = 0;
            }

            // PlanList is the only optional column. Columns.Contains lets rows from queries
            // without it through, and PlanList then stays null.
            if (dr.Table.Columns.Contains("PlanList") && dr["PlanList"] != null)
            {
                entity.PlanList = dr["PlanList"].ToString();
            }

            return entity;
        }


        /// <summary>
        /// Expects the procedure to return two result sets: the page of rows in the first table and
        /// a single-cell total in the second.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,long userID, out int totalCount)
        {
            
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // condition and orderby are passed as parameters of up to 1000 and 250 characters, and
            // the procedure decides how to apply them.
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby); 
            parameters.addParameter("@UserID", SqlDbType.BigInt, 4, userID);
         
            DataSet ds = new DataSet();
            ReturnCode rcode = DataSource.RunProc("Wygl_Equip_EquipInspectTask_GetByQuery", parameters, ds);
            // CNullToInt reads the first cell of the second table as the total row count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
            
        }

        /// <summary>
        /// For callers that don't need the total: the count is still read and then dropped.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, long userID)
        {
            int count = 0;
            return this.GetByQuery(pageSize, currentPage, condition, orderby, userID, out count);
        }

        /// <summary>
        /// Uses a separate count-only procedure that takes just the condition, and returns the
        /// first cell of its first table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rcode = DataSource.RunProc("Wygl_Equip_EquipInspectTask_GetByQueryCount", parameters, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any ] inside it. For example a]b becomes
        /// [a]]b], the T-SQL form of a delimited identifier.
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Null or empty input gives "". Each entry is trimmed and kept only if it parses as long,
        /// then written back with ToString, so "007" becomes "7".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(), out value))
                        list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

        #endregion 
    }
}
