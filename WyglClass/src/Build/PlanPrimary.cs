/*
 * Maps a maintenance plan header row to properties and gives it data access through BusinessBase's
 * DataSource. Insert and Update go through stored procedures, and Query builds the listing SQL
 * from session and caller filters. Audit, reverse audit and cascading delete run inline SQL
 * batches over a filtered ID list. The frequency methods hand plan, schedule and building lists to
 * stored procedures and read an error text back from the first parameter when the return code is
 * -9010 or lower. Several methods read UserID from the ASP.NET session, so they need a live
 * HttpContext; AddPrimaryPlan and EditPrimaryPlan instead queue parameters on the base class and
 * call submit.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using BelleRia;
using BelleRia.Base;


namespace WyglClass.Build
{
    /// <summary>
	/// 维保计划主表 对象类
	/// </summary>
    public class PlanPrimary : BusinessBase
    {
        /// <summary>
        /// Backing fields for the properties below. Insert and Update read values from the object
        /// passed in, not from this instance, so any instance can save another.
        /// </summary>
        private long _ID;
        private string _PlanName;
        private int _PlanDate;
        private long _HouseID;
        private long _PlanEditor;
        private DateTime _EditDate;
        private float _FinishStatus;
        private string _Remark;
        private int _PlanStatus;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private long _DepartmentID;

        /// <summary>
        ///构造函数
        /// </summary>
        public PlanPrimary() : base("WygL_Build_MaintainPlanPrimary")
        {
        }
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }
        public int PlanDate
        {
            get { return _PlanDate; }
            set { _PlanDate = value; }
        }
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        public long PlanEditor
        {
            get { return _PlanEditor; }
            set { _PlanEditor = value; }
        }
        public DateTime EditDate
        {
            get { return _EditDate; }
            set { _EditDate = value; }
        }
        public float FinishStatus
        {
            get { return _FinishStatus; }
            set { _FinishStatus = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public int PlanStatus
        {
            get { return _PlanStatus; }
            set { _PlanStatus = value; }
        }

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        public long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        /// <summary>
        /// 新增
        /// </summary>
        public ReturnCode Insert(PlanPrimary o,out long id)
        {
            // Parameter names, SQL types and sizes line up with the stored procedure's parameters,
            // so a new column needs a line here and a matching line in Update.
            ParameterList pl=new ParameterList();
            
            pl.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            pl.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            pl.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            pl.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // FinishStatus is always sent as 0, whatever o.FinishStatus holds, so a new plan
            // starts with a zero status.
            pl.addParameter("@FinishStatus", SqlDbType.Float, 8,0);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, o.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, o.PlanStatus);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, o.DepartmentID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Add",pl,dt);
            // The procedure is expected to return the new row's ID in the first cell. When it
            // returns no rows, id is set to 0, so callers should read 0 as "no ID".
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return code;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public ReturnCode Update(PlanPrimary o)
        {
            ParameterList pl = new ParameterList();
            // Same parameters as Insert plus @ID to pick the row. FinishStatus is again sent as 0,
            // and the result table is never read.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pl.addParameter("@PlanName", SqlDbType.NVarChar, 100, o.PlanName);
            pl.addParameter("@PlanDate", SqlDbType.Int, 4, o.PlanDate);
            pl.addParameter("@PlanEditor", SqlDbType.BigInt, 8, o.PlanEditor);
            pl.addParameter("EditDate", SqlDbType.DateTime, 8, o.EditDate);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            pl.addParameter("@FinishStatus", SqlDbType.Float, 8,0);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);
            pl.addParameter("@StartDate", SqlDbType.DateTime, 8, o.StartDate);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, o.PlanStatus);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, o.DepartmentID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Update",pl, dt);
            return code;
        }

        public DataTable Query(string strWhere, string ViewRight)
        {
            // Reads the current user from the session. ToString on a missing entry throws, so this
            // needs a request context with UserID set.
            string paId = HttpContext.Current.Session["UserID"].ToString();
            string BuildName="";
            // strWhere may carry a building name after a '∮' separator. For example, " and
            // A.PlanStatus=1∮Tower" yields the condition " and A.PlanStatus=1" and BuildName
            // "Tower". Text after a second '∮' is dropped.
            if (strWhere.Split('∮').Length > 1)
            {
                BuildName = strWhere.Split('∮')[1].Trim();
            }
            strWhere = strWhere.Split('∮')[0];
            // This prefix is used only when a building name is given. Through sp_executesql, it
            // fills #temp with the primaryPlanID of every detailed plan whose building name
            // contains the text.
            string strSql1 = " create table #temp (ID bigint) \n declare @tempSql nvarchar(4000) \n";
            strSql1 += "select @tempSql ='  \n";
            strSql1 += "select A.primaryPlanID from  Wygl_Build_MaintainPlan A with(nolock)   \n";
            strSql1 += "Left join Wygl_Build_Maintenance A2 with(nolock) on A.ID=A2.PlanID    \n";
            strSql1 += "Left Join Wygl_Build_Build B with(nolock) on A.BuildID=B.ID  \n";
            // Each quote becomes four because the name sits inside a literal within the @tempSql
            // literal. The outer parse turns '''' into '', and sp_executesql turns that into a
            // single quote.
            strSql1 += "where B.BuildName like ''%" + BuildName.Replace("'", "''''") + "%'' '  \n";
            strSql1 += "insert into #temp(ID )  \n";
            strSql1 += "EXEC sp_executesql @tempSql   \n";
            string strSql = "";
            // The main query returns plan headers with editor and auditor names, house name and
            // the plan's department name. Missing user and house names come back as empty strings,
            // but DepartmentName stays null.
            strSql += " Select A.*,\n";
            strSql += " IsNull(U.UserName ,'') PlanEditorName,IsNull(V.UserName ,'') AuditorName ,isnull(y.HouseName,'') HouseName,d2.DepartmentName \n";
            strSql += " From Wygl_Build_MaintainPlanPrimary A with(nolock) \n";
            strSql += " Left Join System_Users U with(nolock) On A.PlanEditor=U.UserID \n";
            strSql += " Left Join System_Users V with(nolock) On A.Auditor=v.UserID \n";
            strSql += " left join System_Department d with(nolock) on u.DepartmentID=d.DepartmentID \n";
            strSql += " Left Join CRM_HouseInfo y with(nolock) On A.HouseID=y.ID \n";
            strSql += " LEFT JOIN dbo.System_Department d2 with(nolock) ON d2.DepartmentID=a.DepartmentID \n";
            // Only user ID "1" sees every house. Other users get a join to their operator houses,
            // and the WHERE it opens means every later clause must start with "and".
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1")) //admin用户
            {
                // AncestorID holds pipe-delimited paths. A plan matches when its house lies under
                // an operator house, or the operator house lies under it. For y.id=7, x.AncestorID
                // '|1|7|12|' passes the first test. Likewise y.AncestorID '|1|3|' extends to
                // '|1|3|7|', which matches x.HouseID 3.
                strSql += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \n";
            }
            else
            {
                // 1=1 lets all appended conditions begin with "and".
                strSql += " Where 1=1 ";
            }
            // ViewRight "2" limits results to plans the user edited. "1" limits them to plans in
            // any department linked to the user through the three user-department tables. Any
            // other value adds no limit.
            if (ViewRight == "2") //权限控制（根据人员级别）,个人
            {
                strSql += " and a.PlanEditor = '" + paId + "'";
            }
            else if (ViewRight == "1") //部门
            {
                strSql += " and a.DepartmentID in ( ";
                strSql += "	select DepartmentID from system_users with(nolock) where UserID = '" + paId + "' ";
                strSql += "	union  ";
                strSql += "	select DepartmentID from system_userdepartment with(nolock) where UserID = '" + paId + "' ";
                strSql += "	union  ";
                strSql += "	select DepartmentID from System_UserDepartmentRight with(nolock) where UserID = '" + paId + "' ) ";
            }
            // strWhere is appended as raw SQL after the WHERE, so it must start with "and" or
            // another clause that fits there.
            if (strWhere != null)
            {
                strSql += strWhere;
            }

            // With a building name, the #temp setup goes before the main query and the ID filter
            // goes after the caller's condition, so both run in one batch.
            if (BuildName.Length > 0)
            {
                strSql = strSql1 + strSql;
                strSql += " and A.ID in(select ID from #temp)  \n";
            }
            // Rows come ordered by house, then by plan date.
            strSql += " Order By A.HouseID,A.PlanDate Asc ";
            DataTable dtNotifyType = new DataTable();
            DataSource.Query(strSql, null, dtNotifyType);
            return dtNotifyType;
        }

        /// <summary>
        /// Pages frequency rows through one of two procedures: type 1 uses the plan-level one, and
        /// any other value uses the building-level one. The page is read from the first returned
        /// table and the total from the first cell of the second. The return code is not checked
        /// before these reads.
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby,
			out int totalCount, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode code;
            if (type == 1)
            {
                code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_GetByQuery", pl, ds);
            }
            else
            {
                code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_Build_GetByQuery", pl, ds);
            }

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        public ReturnCode Frequency_Delete(string ids, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ids", SqlDbType.NVarChar, 4000, ids);
            pl.addParameter("@Type", SqlDbType.Int, 4, type);
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_Delete", pl);
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;
        }

        /// <summary>
        /// Adds frequency rows for one plan from a schedule ID list and a building ID list. The
        /// building list goes as varchar and the schedule list as nvarchar, both up to 4000
        /// characters.
        /// </summary>
        public ReturnCode Frequency_Add(long MaintainPlanPrimaryID, string ScheduleIDs, string BuildIDs)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, MaintainPlanPrimaryID);
            pl.addParameter("@ScheduleIDs", SqlDbType.NVarChar, 4000, ScheduleIDs);
            pl.addParameter("@BuildIDs", SqlDbType.VarChar, 4000, BuildIDs);
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_Add", pl);
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;
        }

        public ReturnCode Frequency_Add(long MaintainPlanPrimaryID, string ScheduleIDs)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, MaintainPlanPrimaryID);
            pl.addParameter("@ScheduleIDs", SqlDbType.NVarChar, 4000, ScheduleIDs);
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_Add", pl);
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;
        }

        /// <summary>
        /// Saves two strings whose format the procedure defines; type is passed through unchanged.
        /// Error text comes back as in Frequency_Delete.
        /// </summary>
        public ReturnCode Frequency_Save(string saveStr,string saveStr2, int type)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@SaveStr2", SqlDbType.NVarChar, -1, saveStr2);
            pl.addParameter("@Type", SqlDbType.Int, 4, type);
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_Frequency_Save", pl);
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;
        }

        /// <summary>
        /// Has the procedure generate plans from the saved frequencies of one primary plan, on
        /// behalf of the given user. Error text comes back as in Frequency_Delete.
        /// </summary>
        public ReturnCode GenerateByFrequency(long id, long userID)
        { 
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_GenerateByFrequency", pl);
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;

        }
        /// <summary>
        /// Returns the procedure's whole DataSet for the report. The return code is dropped, so
        /// callers can't tell a failure from an empty report.
        /// </summary>
        public DataSet QueryMaintainPlanPrimaryFrequencyReport(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaintainPlanPrimaryID", SqlDbType.BigInt, 8, id);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Build_MaintainPlanPrimary_FrequencyReport", pl, ds);
            return ds;

        }
        /// <summary>
        /// Reassigns frequency rows matching the condition text to the given user. The condition is
        /// passed as text for the procedure to apply.
        /// </summary>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode code = DataSource.RunProc("Wygl_MaintainPlanPrimary_Frequency_BuildChangeFrequencyUser", pl);
            return code;
        }
        /// <summary>
        /// 项目频次汇总月计划更改
        /// </summary>
        public ReturnCode MaintainPlanUpdate(long id, string planDate)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // planDate goes as text of up to 20 characters, not as a date, so its format is
            // whatever the procedure parses.
            pl.addParameter("@PlanDate", SqlDbType.VarChar, 20, planDate);
            ReturnCode code = DataSource.RunProc("Wygl_MaintainPlanPrimary_BuildMaintainPlanUpdate", pl);
            return code;
        }
        /// <summary>
        /// 项目删除月维保计划
        /// </summary>
        public ReturnCode MaintainPlanDelete(long id)
        {
            // Deletes one detailed plan row, not the primary plan. id is a long, so the
            // concatenated text is always a number.
            string strSql = " delete Wygl_Build_MaintainPlan WHERE ID="+id+"";
            DataTable dtNotifyType = new DataTable();
            ReturnCode code= DataSource.Query(strSql, null, dtNotifyType);
            return code;
        }
        #region 扩展方法
        /// <summary>
        /// Keeps only digits, commas, minus signs and spaces, so "12, 15;x" becomes "12, 15"; null
        /// stays null. The result is pasted into IN( ) lists by the methods below.
        /// </summary>
        private static string SafeIdList(string ids)
        {
            if (ids == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (char c in ids)
            {
                if ((c >= '0' && c <= '9') || c == ',' || c == '-' || c == ' ') sb.Append(c);
            }
            return sb.ToString();
        }

        public int Audit(string ID)
        {
            ID = SafeIdList(ID);
            string paId = HttpContext.Current.Session["UserID"].ToString();
            // Counts the chosen plans not yet audited, then marks those same rows audited by the
            // session user and resets CheckTaskID. The method returns that count: IDs "3,4,5" with
            // 4 already audited return 2.
            string strSql = " begin transaction \n Select Count(*) As Count From Wygl_Build_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)<>1 and ID IN( " + ID + ") \n";
            strSql += " update Wygl_Build_MaintainPlanPrimary set Auditor= " + paId + " ,IsAudit=1 ,AuditDate=getdate(),CheckTaskID=0 where  isnull(IsAudit,0)<>1 and  ID IN( " + ID + ") \ncommit transaction";
            DataTable dtNotifyType = new DataTable();
            DataSource.Query(strSql, null, dtNotifyType);
            return PublicFuction.CNullToInt(dtNotifyType.Rows[0][0]);
        }

        public int ReverseAudit(string ID)
        {
            ID = SafeIdList(ID);
            string paId = HttpContext.Current.Session["UserID"].ToString();
            string strSql = " begin transaction \n Select Count(*) As Count From Wygl_Build_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0)=1 and ID IN( " + ID + ") \n";
            // Mirrors Audit: counts and clears only audited rows, yet still records the current
            // user as Auditor and stamps AuditDate.
            strSql += " update Wygl_Build_MaintainPlanPrimary set Auditor= " + paId + " ,IsAudit=0 ,AuditDate=getdate(),CheckTaskID=0  where  isnull(IsAudit,0)=1 and  ID IN( " + ID + ") \ncommit transaction";
            DataTable dtNotifyType = new DataTable();
            DataSource.Query(strSql, null, dtNotifyType);
            return PublicFuction.CNullToInt(dtNotifyType.Rows[0][0]);
        }


        public int delete(string ID)
        {
            ID = SafeIdList(ID);

            // xact_abort makes any error roll back the whole batch, so a failure midway leaves
            // nothing half-deleted. The returned number is the count of unaudited matches; audited
            // plans are neither counted nor deleted.
            string strSql = " set xact_abort on begin transaction \n Select Count(*) As Count From Wygl_Build_MaintainPlanPrimary with(nolock) Where isnull(IsAudit,0) <>1  and ID IN( " + ID + ") \n";
            strSql += "declare @tempPlanPrimary table(PrimaryID bigint) \n";
            strSql += " declare @tmpPlan table(PlanID bigint) \n";
            // Table variables fix the set of unaudited headers and their detailed plans before any
            // row is removed.
            strSql += " insert into @tempPlanPrimary(PrimaryID) select  a.ID from WygL_Build_MaintainPlanPrimary a with(nolock) where  isnull(IsAudit,0) <>1 and a.ID IN( " + ID + ") \n";
            strSql += " insert into @tmpPlan (PlanID) select a.ID  from  Wygl_Build_MaintainPlan  a with(nolock),@tempPlanPrimary b  \n"; 
            strSql += "  where a.PrimaryPlanID=b.PrimaryID  \n";
            // Deletes from the outermost records inward: first man-hours and material links of
            // maintenance records, then the records, the detailed plans and both frequency tables,
            // and last the headers.
            strSql += "  Delete WygL_Build_MaintainManHour where MaintainID IN(select ID from Wygl_Build_Maintenance where PlanID IN( select PlanID from @tmpPlan ))--删除维保记录中的维护人员\n";
            strSql += "  Delete Wygl_Charge_Business_RefDetail where BusinessTableName ='Wygl_Build_Maintenance' and BusinessID IN(select ID from Wygl_Build_Maintenance where PlanID IN(select PlanID from @tmpPlan)) --删除维保记录中的物料使用的关联--\n";
            strSql += "  Delete Wygl_Build_Maintenance where PlanID IN(select PlanID from @tmpPlan) --维保记录\n";
            strSql += "  Delete Wygl_Build_MaintainPlan Where  ID IN( select PlanID from @tmpPlan) --详细维保计划\n";
            strSql += " delete WygL_Build_MaintainPlanPrimary_Frequency  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\n";
            strSql += " delete WygL_Build_MaintainPlanPrimary_Frequency_Build  where  MaintainPlanPrimaryID in (select PrimaryID from @tempPlanPrimary) --频次生产表\n";
            strSql += " Delete Wygl_Build_MaintainPlanPrimary Where isnull(IsAudit,0) <>1 and ID IN(select PrimaryID from @tempPlanPrimary) \n";
            strSql += "commit transaction";
            DataTable dtNotifyType = new DataTable();
            DataSource.Query(strSql, null, dtNotifyType);
            return PublicFuction.CNullToInt(dtNotifyType.Rows[0][0]);

        }

        /// <summary>
        /// Queues a parameter on the base class for submit. With IsSetBlankToNull, an empty or null
        /// value is sent as null. Without it, null is skipped entirely and an empty string is sent
        /// as is. Every call in this class passes false.
        /// </summary>
        private void AddParameter(string ColumnName, string Value, bool IsSetBlankToNull)
        {
            if (IsSetBlankToNull)
            {
                if (Value != null && !Value.Equals(""))
                    base.Parameters.addParameter("@" + ColumnName, Value);
                else
                    base.Parameters.addParameter("@" + ColumnName, (string)null);
            }
            else
            {
                if (Value != null)
                    base.Parameters.addParameter("@" + ColumnName, Value);
            }
        }

        /// <summary>
        /// 添加维保主计划

        /// </summary>
        public int AddPrimaryPlan(string PlanName, string PlanDate, string HouseID, string PlanEditor, string EditDate,
            string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark)
        {
            // The IsAudit, Auditor, AuditDate and FinishStatus arguments are never sent, and
            // FinishStatus is always "0". Null arguments leave their columns out.
            this.AddParameter("PlanName", PlanName, false);
            this.AddParameter("PlanDate", PlanDate, false);
            this.AddParameter("HouseID", HouseID, false);
            this.AddParameter("PlanEditor", PlanEditor, false);
            this.AddParameter("EditDate", EditDate, false);
            this.AddParameter("FinishStatus", "0", false);
            this.AddParameter("Remark", Remark, false);

            // submit sends the queued parameters as an add, logs an add, and its int result is
            // returned unchanged.
            int result = this.submit(OperatorType.Add, LoggerType.Add);
            return result;
        }

        /// <summary>
        /// 编辑项目维保主计划

        /// </summary>
        public int EditPrimaryPlan(string PlanName, string PlanDate, string HouseID, string PlanEditor, string EditDate,
            string IsAudit, string Auditor, string AuditDate, string FinishStatus, string Remark, string ID)
        {
            this.AddParameter("PlanName", PlanName, false);
            this.AddParameter("PlanDate", PlanDate, false);
            this.AddParameter("HouseID", HouseID, false);
            this.AddParameter("PlanEditor", PlanEditor, false);
            this.AddParameter("EditDate", EditDate, false);
            this.AddParameter("Remark", Remark, false);
            // The row is picked by ID after SafeIdList filtering. FinishStatus is not queued here,
            // and the update is logged with LoggerType.Add.
            base.Parameters.addConditions("AND", "ID=" + SafeIdList(ID));

            int result = this.submit(OperatorType.Update, LoggerType.Add);
            return result;
        }

        /// <summary>
        /// 根据ID获取项目主维护计划
        /// </summary>
        public DataTable GetPrimaryPlanByID(string PlanID)
        {
            // Reuses Query with ViewRight "0", so only the house-access filter applies. The
            // condition has no '∮', so no building filter is added.
            return Query(" and A.ID = " + SafeIdList(PlanID),"0");
        }


        /// <summary>
        /// 更新
        /// </summary>
        public ReturnCode UpadteInfo()
        {
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildMaintainPlanInfo",null);
            return code;
        }
        #endregion

    }
}
