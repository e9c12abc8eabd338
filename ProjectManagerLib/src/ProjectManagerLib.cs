/*
 * Reads and writes department weekly plans: a header table keyed by planningId, a detail table of
 * plan items keyed by both detailId and row ID, and leader remarks attached to a plan period. Each
 * class passes its table name to BusinessBase. Writes stage values in the inherited Parameters
 * collection and then call submit. Reads build SQL text and fill a DataTable through
 * DataSource.Query or a stored procedure. New planningId and detailId values are the table's
 * current maximum plus one, read and inserted while holding a static lock. Detail rows point to
 * their header through planningId, and detail queries join system_paramValue with paramTypeId 21
 * to get a status name.
 */
using System;
using System.Data;
using System.Data.SqlClient; 
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Web;

namespace ProjectManagerLib
{
    /// <summary>
    /// 部门周计划主表业务逻辑组件
    /// </summary>
    public class DepWeekPlanning : BusinessBase
    {
        /// <summary>
        /// Static, so every instance in the process shares it; it makes the read-max-then-insert
        /// sequence in add run one call at a time within this process only.
        /// </summary>
        private static readonly object planningIdLock = new object();

        public DepWeekPlanning()
            : base("Project_DepWeekPlanning")
        {
        }

        /// <summary>
        /// Returns header rows whose BeginDate falls on the same calendar day as the argument.
        /// DateDiff(d, ...)=0 compares whole days, so the time of day on either side does not
        /// matter.
        /// </summary>
        public DataTable getPlan(DateTime BeginDate, string dutyCell)
        {
            string sql = " select * from Project_DepWeekPlanning where 1=1  \n";
            ParameterList parameters = new ParameterList();
            // 根据开始时间进行过滤
            sql += " and DateDiff(d,BeginDate , '" + BeginDate + "')=0";
            // A null or empty dutyCell adds no department filter, so headers for that day from
            // every department come back.
            if (dutyCell != null && !dutyCell.Equals(""))
            {
                sql += " AND dutyCell = @dutyCell";
                parameters.addParameter("@dutyCell", SqlDbType.VarChar, 16, dutyCell);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameters, dt);

            return dt;
        }




        /// <summary>
        /// Returns detail items that overlap the seven-day window starting at BeginDate, plus
        /// yyyy-mm-dd text dates, the status name and some header fields. The window end is
        /// exclusive: if BeginDate is midnight, the window runs up to midnight seven days later but
        /// does not include it.
        /// </summary>
        public DataTable findby(DateTime BeginDate, string dutyCell)
        {
            // Style 120 cut to varchar(10) gives yyyy-mm-dd. The left joins keep an item even when
            // it has no matching header, status value or department.
            string sql = " select a.*,convert(varchar(10),a.begindate,120) as startdate, \n convert(varchar(10),a.enddate,120) as finalDate,c.paramValueName as StatusName, \n b.ryear,b.begindate,b.dutycell \n from Project_DepWeekPlanningdetail a \n left join Project_DepWeekPlanning b on a.planningId = b.planningId \n left join system_paramValue c on a.status = c.paramValue and c.paramTypeId = 21  \n left join system_department d on b.dutycell = d.departmentId where 1=1 \n";
            DateTime endDate = BeginDate.AddDays(7);
            ParameterList parameters = new ParameterList();

            // 根据开始时间进行过滤   不包含endDate那天
            sql += " AND ((a.BeginDate >= '" + BeginDate.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.BeginDate < '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
            sql += "    OR (a.BeginDate <= '" + BeginDate.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.EndDate > '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
            sql += "    OR (a.EndDate >= '" + BeginDate.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.EndDate < '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "')) ";

            if (dutyCell != null && !dutyCell.Equals(""))
            {
                // Besides the department's own items, this also returns items from its child
                // departments (d.fatherdepartmentId equals dutyCell), but only those with
                // iscombine=1, the flag set by DepWeekPlanningDetail.update(isCombine, id).
                sql += " AND (b.dutyCell = @dutyCell or ( d.fatherdepartmentId=@dutyCell and a.iscombine=1 ))  ";
                parameters.addParameter("@dutyCell", SqlDbType.VarChar, 16, dutyCell);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameters, dt);

            return dt;
        }

        /// <summary>
        /// ISNULL turns an empty table into 0, so the first header gets planningId 1. The base
        /// method is used only when the query returns no row at all.
        /// </summary>
        private long GetMaxBusinessId()
        {
            string sql = " SELECT ISNULL(MAX(planningId),0) AS MaxID FROM " + this.TableName;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0][0]);
            }
            else
                return base.getMaxBusinessId();
        }

        //保存
        public long add(string flowId, string userId, string topic, DateTime BeginDate, string dutyCell)
        {
            // The lock covers both the max read and the insert. If it were released between them,
            // two callers could compute the same planningId.
            lock (planningIdLock)
            {
            long maxPlanningId = GetMaxBusinessId() + 1;

            // The key is supplied here rather than generated by the database, which is why the
            // max+1 read is needed first.
            Parameters.addParameter("@planningId", PublicFuction.CNullToStr(maxPlanningId));
            Parameters.addParameter("@flowId", flowId);
            Parameters.addParameter("@userId", userId);
            Parameters.addParameter("@topic", topic);
            Parameters.addParameter("@planningDate", PublicFuction.CDateToStr(DateTime.Now));
            Parameters.addParameter("@RYear", BeginDate.Year.ToString());
            // The plan spans seven days inclusive: EndDate is BeginDate plus 6, so a plan starting
            // on a Monday ends on the Sunday. RYear is taken from BeginDate, not from today.
            Parameters.addParameter("@BeginDate", BeginDate.ToDateString());
            Parameters.addParameter("@EndDate", BeginDate.AddDays(6).ToDateString());
            Parameters.addParameter("@dutyCell", dutyCell);
            Parameters.addParameter("@closeFlag", "0");
            long result = 0;
            result = submit(OperatorType.Add, LoggerType.Log);
            // A non-negative submit result counts as success and is replaced by the new
            // planningId, so callers get the key they need to attach detail rows. A negative
            // result is returned unchanged.
            if (result >= 0)
            {
                result = maxPlanningId;
            }

            return result;
            }
        }

        //删除
        public int delete(string planningId)
        {

            // Convert.ToInt64 throws FormatException on non-numeric text before anything is
            // submitted. A null string converts to 0, giving the condition planningId=0. Only a
            // number ever reaches the condition text.
            Parameters.addConditions("AND", "planningId=" + Convert.ToInt64(planningId));
            return submit(OperatorType.Delete, LoggerType.Log);
        }


        //修改
        public int update(string flowId, string planningId)
        {
            // Only flowId is changed; every other header column is left as it is.
            Parameters.addParameter("@flowId", flowId);

            Parameters.addConditions("AND", "planningId=" + Convert.ToInt64(planningId));
            return submit(OperatorType.Update, LoggerType.Log);
        }



    }

    //部门周计划明细业务逻辑组件
    public class DepWeekPlanningDetail : BusinessBase
    {

        private static readonly object detailIdLock = new object();

        public DepWeekPlanningDetail()
            : base("Project_DepWeekPlanningDetail")
        {
        }

        /// <summary>
        /// Same max+1 scheme as the header: an empty table gives 0, so the first item gets detailId
        /// 1.
        /// </summary>
        public long getMaxBusinessId()
        {

            string sql = " SELECT ISNULL(MAX(detailId),0) AS MaxID FROM " + this.TableName;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return Convert.ToInt64(dt.Rows[0][0]);
            }
            else
                return base.getMaxBusinessId();
        }

        //添加
        public int add(string planningID, string content, string remark,
            string joinPerson, string joinPerName, string status, string scale,
            string beginDate, string endDate, string layer, string parentId,
            string userId)
        {

            // Holds the same lock as the other add overload, so both overloads take detailIds one
            // at a time.
            lock (detailIdLock)
            {
            long maxDetailId = getMaxBusinessId() + 1;
            Parameters.addParameter("@detailId", Convert.ToString(maxDetailId));
            Parameters.addParameter("@planningID", planningID);
            Parameters.addParameter("@content", content);
            // A null remark, joinPerson or joinPerName is not passed at all, while an empty string
            // is passed. The remaining fields are passed even when they are null.
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }

            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@layer", layer);
            Parameters.addParameter("@parentId", parentId);
            Parameters.addParameter("@userId", userId);
            // Returns submit's result, not the new detailId; callers that need the id use the
            // overload with the out DetailID parameter.
            return submit(OperatorType.Add, LoggerType.Log);
            }
        }


        //添加
        public int add(string planningID, string content, string remark,
            string joinPerson, string joinPerName, string status, string scale, string Schedule,
            string beginDate, string endDate, string layer, string parentId,
            string userId, string DepartmentID, string CreateDepartmentID,
            out long DetailID)
        {

            lock (detailIdLock)
            {
            long maxDetailId = getMaxBusinessId() + 1;
            // The out value is set before the insert, so it holds the computed id even when submit
            // reports failure.
            DetailID = maxDetailId;
            Parameters.addParameter("@detailId", Convert.ToString(maxDetailId));
            Parameters.addParameter("@planningID", planningID);
            Parameters.addParameter("@content", content);
            HttpContext listen = HttpContext.Current;
            // Because && short-circuits, HttpContext.Current and its Session are only touched when
            // CreateDepartmentID is non-null, and a request with a session is then required. The
            // CreateDepartmentID value is stored in the CreateUserID column.
            if (CreateDepartmentID != null && HttpContext.Current.Session["UserName"] != null)
            {
                Parameters.addParameter("@CreateUserID", CreateDepartmentID);
                // When no remark is given and the session has a UserName, the remark becomes the
                // user name, a fixed label and the current local time. A null remark concatenates
                // as empty text.
                if (string.IsNullOrEmpty(remark))
                    remark = remark + listen.Session["UserName"].ToString() + "添加于" + DateTime.Now;
            }
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            if (Schedule != null)
            {
                // Schedule is the only value passed with an explicit type and size,
                // NVarChar(4000). The other values use the untyped addParameter overload.
                Parameters.addParameter("@Schedule", SqlDbType.NVarChar, 4000, Schedule);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@layer", layer);
            Parameters.addParameter("@parentId", parentId);
            Parameters.addParameter("@userId", userId);
            return submit(OperatorType.Add, LoggerType.Log);
            }
        }

        //删除
        public int delete(long Id)
        {
            // Deletes by the row ID column, not by detailId. It calls submit without a LoggerType,
            // unlike add and update.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.Delete);
        }
        public int delete(string planningId)
        {

            // Removes every item of one plan; DepWeekPlanning.delete takes the same planningId
            // text for the header row.
            Parameters.addConditions("AND", "planningId=" + Convert.ToInt64(planningId));
            return submit(OperatorType.Delete);
        }

        //修改
        public int update(string content, string remark,
            string joinPerson, string joinPerName, string status, string scale,
            string beginDate, string endDate, string userId, string id)
        {

            // The target row is chosen by row ID. planningID, layer and parentId cannot be changed
            // through this overload.
            Parameters.addParameter("@content", content);
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }

            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@userId", userId);
            Parameters.addConditions("AND", "ID=" + Convert.ToInt64(id));
            return submit(OperatorType.Update, LoggerType.Log);
        }

        //修改
        public int update(string content, string remark,
            string joinPerson, string joinPerName, string status, string scale, string Schedule,
            string beginDate, string endDate, string userId, string DepartmentID, string CreateDepartmentID, string id)
        {

            Parameters.addParameter("@content", content);
            HttpContext listen = HttpContext.Current;
            // Same session rule as the add overload. An empty remark is filled with the user name,
            // a label for the change and the current time.
            if (CreateDepartmentID != null && HttpContext.Current.Session["UserName"] != null)
            {
                Parameters.addParameter("@CreateUserID", CreateDepartmentID);
                if (string.IsNullOrEmpty(remark))
                    remark = remark + listen.Session["UserName"].ToString() + "修改于" + DateTime.Now;
            }
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            if (Schedule != null)
            {
                Parameters.addParameter("@Schedule", SqlDbType.NVarChar, 4000, Schedule);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@userId", userId);
            Parameters.addConditions("AND", "ID=" + Convert.ToInt64(id));
            return submit(OperatorType.Update, LoggerType.Log);
        }

        //修改
        public int update(string isCombine, string id)
        {
            // Changes only isCombine. findby uses this flag to decide whether a child department's
            // item also appears under its parent department.
            Parameters.addParameter("@isCombine", isCombine);
            Parameters.addConditions("AND", "ID=" + Convert.ToInt64(id));
            return submit(OperatorType.Update, LoggerType.Log);
        }


        //数据保存       
        public ReturnCode  DepplanningSave(string deptID, DateTime planingDate, long userID, string saveStr)
        {
            // The whole save is handed to a stored procedure. saveStr is sent as NVarChar with
            // size -1, which means nvarchar(max), so it is not cut off.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@DeptID", SqlDbType.VarChar, 16, deptID);
            parameters.addParameter("@PlaningDate", SqlDbType.DateTime, 8, planingDate);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameters.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);         
            ReturnCode returnCode = DataSource.RunProc("Project_DepWeekPlanning_Save", parameters);
            // Two procedure codes are given readable messages: -9010 means at least one plan item
            // is required, and -9020 means the department does not exist. Any other code keeps the
            // procedure's own Summary.
            if(returnCode.Code == -9010)
                returnCode.Summary = "计划内容至少一项!";
            if(returnCode.Code == -9020)
                returnCode.Summary = "部门不存在!";
            return returnCode; 
        }

        //获取DetailID
        public string GetTopDetailID(int top)
        {
            
            string retStr = "";
            // Takes the newest top rows by ID descending; the loop then walks them backwards, so
            // the output lists them in ascending ID order. Example: IDs 10, 9, 8 come back and are
            // joined as the DetailIDs of 8, 9 and 10.
            string SQL = "select top " + top + " DetailID From Project_DepWeekPlanningDetail(nolock) Order By ID Desc" ;

            DataTable dtID = new DataTable();
            DataSource.Query(SQL, new ParameterList(), dtID);
            for (int i = dtID.Rows.Count - 1; i >= 0; i--)
            {
                retStr += dtID.Rows[i][0] + ",";
            }
            
            // Drops the trailing comma. No rows gives an empty string.
            return retStr.Length > 0 ? retStr.Substring(0, retStr.Length - 1) : "";
        }

        //获取部门本周的DetailID
        public string GetDetailID(string depID, string CurrentDate)
        {
            string retStr = "";
            // Matches plans by PlanningDate, the creation time that DepWeekPlanning.add sets to
            // now, not by BeginDate. So it returns the items of plans the department created on
            // CurrentDate's day.
            string SQL = "select DetailID From Project_DepWeekPlanningDetail(nolock) Where PlanningID IN"
                + "(Select PlanningID From Project_DepWeekPlanning(nolock) Where DutyCell=@depID And DateDiff(D,PlanningDate,@CurrentDate)=0 )";
            ParameterList parameters = new ParameterList();
            // Null arguments are sent as empty strings. CurrentDate travels as text and the server
            // converts it for DateDiff.
            parameters.addParameter("@depID", SqlDbType.VarChar, 16, depID ?? "");
            parameters.addParameter("@CurrentDate", SqlDbType.VarChar, 32, CurrentDate ?? "");
              
            DataTable dtID = new DataTable();
            DataSource.Query(SQL, parameters, dtID);
            foreach (DataRow dr in dtID.Rows)
            {
                retStr += dr[0] + ",";
            }
            
            return retStr.Length > 0 ? retStr.Substring(0, retStr.Length - 1) : "";
        }

        public DataTable Get(string deptID,string  beginDate, string condition)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@deptID", SqlDbType.VarChar, 16, deptID);
            // beginDate is sent as varchar(16) and turned into a datetime on the server with
            // CONVERT, so it must be in a format SQL Server can parse, such as yyyy-MM-dd.
            parameters.addParameter("@beginDate", SqlDbType.VarChar, 16, beginDate);
            string SQL = "declare @PlanningID bigint \r\n" +
                "select @PlanningID=PlanningID from Project_DepWeekPlanning where [dutyCell]=@DeptID and DateDiff(D,[beginDate],CONVERT(datetime , @beginDate))=0\r\n" +
                "select a.ID,a.DetailID,a.PlanningID,a.Content,a.Remark,a.JoinPerson,a.Status,a.Scale,Convert(varchar(10),a.BeginDate,120) BeginDate,\r\n" +
                "      Convert(varchar(10),a.EndDate,120)EndDate,a.JoinPerName,a.ParentId,a.Layer,a.userId,a.IsCombine,a.CreateUserID,c.paramValueName as StatusName\r\n" +
                " from Project_DepWeekPlanningDetail a  \r\n" +
                " left join system_paramValue c on a.status = c.paramValue and c.paramTypeId = 21 " +
                "  where a.PlanningID= @PlanningID " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(SQL, parameters , dt);
            return dt;
        }

        /// <summary>
        /// The print layout is produced entirely by the Project_DepWeekPlanning_Print procedure;
        /// this method only passes the department and start date.
        /// </summary>
        public DataTable GetPrint(string deptID, DateTime BeginDate)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@deptID", SqlDbType.VarChar, 16, deptID);
            parameters.addParameter("@BeginDate", SqlDbType.DateTime, 8, BeginDate);
            DataTable ret = new DataTable();
            DataSource.RunProc("Project_DepWeekPlanning_Print", parameters, ret);
            return ret;
        }

    }

    /// <summary>
    /// Leader remarks on a plan period. Each record holds a PType, a PID, begin and end dates, and
    /// remark text, together with who created and who last updated it.
    /// </summary>
    public class WeekPlanningLeaderMarking : BusinessBase
    {
        public WeekPlanningLeaderMarking()
            : base("Project_WeekPlanningLeaderMarking")
        {
        }


        /// <summary>
        /// 批复 保存
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public ReturnCode writeLeaderMarking(string ID, string PType, string currID, string BeginDate, string EndDate, string Remark, string loginUserID)
        {
            // When @ID is 0 the batch inserts a new remark; otherwise it updates only Remark,
            // UpdateDate and UpdateUserID of that row, and PType, PID and the dates are ignored.
            // SystemUsers.UserID is recorded as the creator on insert and as the updater on
            // update. The begin date gets ' 00:00:00' and the end date ' 23:59:59' added, so
            // date-only text covers whole days.
            string str = " DECLARE @ID bigint, @PType int,@PID bigint,@PBeginDate DateTime,@PEndDate DateTime,@Remark nvarchar(max),@CreateUserID bigint \n" +
            "  SELECT @ID=" + PublicFuction.CNullToInt(ID) + ",@PType=@PTypeValue,@PID=@PIDValue,@PBeginDate= @BeginDateValue + ' 00:00:00'," +
              "@PEndDate= @EndDateValue + ' 23:59:59'," +
              "    @Remark=@RemarkValue,@CreateUserID=" + SystemUsers.UserID + " \n" +
"  IF(@ID=0) \n" +
"  BEGIN \n" +
"      INSERT INTO Project_WeekPlanningLeaderMarking(PType,PID,PBeginDate,PEndDate,Remark,CreateUserID,CreateDate) \n" +
"      VALUES (@PType,@PID,@PBeginDate,@PEndDate,@Remark,@CreateUserID,GETDATE()) \n" +
"  END \n" +
"  ELSE \n" +
"  BEGIN \n" +
"      UPDATE Project_WeekPlanningLeaderMarking SET \n" +
"          Remark=@Remark, \n" +
"          UpdateDate=GETDATE(), \n" +
"          UpdateUserID=@CreateUserID \n" +
"      WHERE ID=@ID \n" +
"  END \n";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PTypeValue", SqlDbType.VarChar, 32, PType ?? "");
            parameters.addParameter("@PIDValue", SqlDbType.VarChar, 32, currID ?? "");
            parameters.addParameter("@BeginDateValue", SqlDbType.VarChar, 32, BeginDate ?? "");
            parameters.addParameter("@EndDateValue", SqlDbType.VarChar, 32, EndDate ?? "");
            // Size -1 sends the remark as nvarchar(max). Null arguments become empty strings.
            parameters.addParameter("@RemarkValue", SqlDbType.NVarChar, -1, Remark ?? "");

            ReturnCode rst = DataSource.Execute(str, parameters);
            return rst;
        }

        /// <summary>
        /// 领导批复查询
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable findLeaderMarking(string pType, string BeginDate, string EndDate, string PID, string id)
        {
            // Each filter is added only when its argument is non-empty; with all of them empty,
            // every remark is returned. The creator's and updater's AncestorName is taken from
            // their departments.
            string sql = " SELECT A.*,B.UserName AS CreateUserName,C.UserName AS UpdateUserName,D.AncestorName CreateDept,E.AncestorName UpdateDept " +
            " FROM Project_WeekPlanningLeaderMarking A  WITH(NOLOCK) \n" +
            " LEFT JOIN System_Users B  WITH(NOLOCK) ON A.CreateUserID= B.UserID \n" +
            " LEFT JOIN System_Users C  WITH(NOLOCK) ON A.UpdateUserID= C.UserID \n" +
            " LEFT JOIN System_Department D  WITH(NOLOCK) ON B.DepartmentID = D.DepartmentID \n" +
            " LEFT JOIN System_Department E  WITH(NOLOCK) ON C.DepartmentID = E.DepartmentID \n" +
            " Where 1=1 ";
            ParameterList parameters = new ParameterList();

            if (id != null && !id.Equals(""))
            {
                sql += " AND A.id = @id";
                parameters.addParameter("@id", SqlDbType.VarChar, 32, id);
            }
            if (pType != null && !pType.Equals(""))
            {
                sql += " AND A.pType = @pType";
                parameters.addParameter("@pType", SqlDbType.VarChar, 32, pType);
            }
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                // Together with the EndDate filter, this keeps only periods lying entirely inside
                // the given day range: they start on or after BeginDate's midnight and end by
                // EndDate's 23:59:59.
                sql += " AND A.PBeginDate >= @BeginDate + ' 00:00:00'";
                parameters.addParameter("@BeginDate", SqlDbType.VarChar, 32, BeginDate);

            }
            if (EndDate != null && !EndDate.Equals(""))
            {
                sql += " AND A.PEndDate <= @EndDate + ' 23:59:59'";
                parameters.addParameter("@EndDate", SqlDbType.VarChar, 32, EndDate);

            }
            if (PID != null && !PID.Equals(""))
            {
                sql += " AND A.PID = @PID";
                parameters.addParameter("@PID", SqlDbType.VarChar, 32, PID);
            }
            // Rows come back in ascending ID order.
            sql += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameters, dt);

            return dt;
        }

        /// <summary>
        /// 删除批复
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int LeaderMarkDelete(long ID)
        {
            // ID is a long, so only a number reaches the SQL text. Only the ReturnCode's Code is
            // returned to the caller.
            string str = " DELETE FROM Project_WeekPlanningLeaderMarking WHERE ID = " + ID + " \n";
            ReturnCode rst = DataSource.Execute(str, null);
            return rst.Code;
        }


    }


}
