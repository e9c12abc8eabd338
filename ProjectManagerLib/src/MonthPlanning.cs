/*
 * Reads and writes monthly work plans and their leader markings by combining SQL text with a
 * ParameterList and running it through DataSource, or by adding values to the inherited Parameters
 * collection and calling submit on the base class. The query methods append optional filters: a
 * null or empty argument adds no filter for that field, and some of them span a whole day by
 * adding " 00:00:00" and " 23:59:59". Saving goes through stored procedures or a single batch. The
 * three-argument-plus update first reads the stored row by ID and only writes when a compared
 * field differs. The add and update methods append the session user's name and a timestamp to the
 * remark.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    /// <summary>
    /// 月计划
    /// </summary>
    public class MonthPlanning : BusinessBase
    {

        public MonthPlanning()
            : base("Project_MonthPlanning")
        {
        }
        /// <summary>
        /// 保存修改月计划[参数含月计划详情]
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            // Each entry of the Hashtable, including the plan detail items, becomes a procedure
            // parameter. The current user's ID is added as @ActionUserID so the procedure knows
            // who acted.
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            pl.addParameter("@ActionUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Project_MyMonthPlan_Save", pl);
            // Only these two return codes get their Summary replaced: one says the plan needs at
            // least one item, the other says the department does not exist. Any other code is
            // returned unchanged.
            if (-9010 == rc.Code) rc.Summary = "计划内容至少一项!";
            if (-9020 == rc.Code) rc.Summary = "部门不存在!";
            return rc;
        }
        public ReturnCode SaveFileID(string BeginDate, string EndDate, string UserID, long FileID)
        {
            // Passes the date range, user and file ID to the stored procedure and returns its
            // ReturnCode as is.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", BeginDate);
            pl.addParameter("EndDate", EndDate);
            pl.addParameter("@UserID", UserID);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, FileID);
            ReturnCode rc = DataSource.RunProc("Project_MyMonthPlan_SaveFileID", pl);
            return rc;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="date">某个月的某一天</param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable findByWeek(string date, string userId)
        {
            // Style 120 renders a date as yyyy-mm-dd, and Right(...,5) keeps only mm-dd. The
            // result is short Start and EndA labels for display.
            string sql = " SELECT *,Right(Convert(VARCHAR(10),RealBeginDate,120),5) as Start, \n";
            sql += " Right(Convert(VARCHAR(10),RealEndDate,120),5) as EndA \n";
            sql += " FROM " + this.TableName + " WHERE 1=1";
            ParameterList pl = new ParameterList();
            // This is an overlap test against one day D. A plan matches when it ends at or after D
            // 00:00:00 and begins at or before D 23:59:59, so a plan spanning several days appears
            // on every day it covers.
            if (date != null && !date.Equals(""))
            {
                sql += " AND RealEndDate >= @BeginTime";
                sql += " AND RealBeginDate <= @EndTime";
                pl.addParameter("@BeginTime", date + " 00:00:00");
                pl.addParameter("@EndTime", date + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += " AND userId = @userId";
                pl.addParameter("@userId", userId);
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 根据日期查询月工作计划
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable findByDate(string BeginDate, string EndDate, string userId)
        {
            // Adds the creator and updater names, a status name looked up in System_Paramvalue for
            // parameter type 21, and a flag that shows 是 when IsAssess is above 0 and 否 otherwise.
            // The two date columns are formatted as yyyy-mm-dd.
            string sql = " SELECT A.*,Case When A.IsAssess>0 Then '是' Else '否' End IsAssessName,Convert(varchar(20),A.AssessScore) AssessScoreStr, B.UserName As UserName ,Convert(VARCHAR(10),A.RealBeginDate,120) as BeginLongDate, \n Convert(VARCHAR(10),A.RealEndDate,120) as EndLongDate, \n C.ParamValueName as StatusName,D.UserName UpdateUserName \n FROM " + this.TableName + " A  WITH(NOLOCK) Left Join System_Users B  WITH(NOLOCK) On A.CreateUserID=B.UserID \n Left Join System_Paramvalue C  WITH(NOLOCK) on A.Status = C.ParamValue and C.ParamTypeid =21 \n Left Join System_Users D  WITH(NOLOCK) On A.UpdateUserID=D.UserID \n Where 1=1 ";
            ParameterList pl = new ParameterList();
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                // This is a range overlap test. A plan matches when it ends on or after BeginDate
                // and starts on or before EndDate. Leaving either bound empty leaves that side of
                // the range open.
                sql += " AND A.RealEndDate >= @BeginDate";
                pl.addParameter("@BeginDate", BeginDate + " 00:00:00");
            }
            if (EndDate != null && !EndDate.Equals(""))
            {
                sql += " AND A.RealBeginDate <=@EndDate";
                pl.addParameter("@EndDate", EndDate + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += " AND A.userId = @userId ";
                pl.addParameter("@userId", userId);
            }
            // Ordering by ID after the start date gives a stable order for plans that start at the
            // same moment.
            sql += " Order By A.RealBeginDate,A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }


        public DataTable findByWeek2(string date1, string date2, string userId)
        {
            // Unlike findByDate, this method tests only RealBeginDate. A plan that began before
            // date1 but still runs into the range is not returned.
            string sql = " SELECT * FROM " + this.TableName + " WHERE 1=1";
            ParameterList pl = new ParameterList();
            if (date1 != null && !date1.Equals(""))
            {
                sql += " AND RealBeginDate >= @BeginDate";
                pl.addParameter("@BeginDate", date1 + " 00:00:00");
            }
            if (date2 != null && !date2.Equals(""))
            {
                sql += " AND RealBeginDate <= @EndDate";
                pl.addParameter("@EndDate", date2 + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += " AND userId = @userId";
                pl.addParameter("@userId", userId);
            }
            sql += " Order By RealBeginDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public override int findAll()
        {
            return this.submit(OperatorType.query);
        }
        /// <summary>
        /// 按传入的学习计划日历ID查询是否有月计划
        /// </summary>
        /// <param name="CalenderID">学习计划日历ID</param>
        /// <returns></returns>
        public DataTable findByCalenderID(string CalenderID)
        {
            string sql = " SELECT * From " + this.TableName;
            ParameterList pl = new ParameterList();
            // With a null or empty CalenderID no WHERE clause is added, and every row of the table
            // comes back.
            if (CalenderID != null && !CalenderID.Equals(""))
            {
                sql += " WHERE CalenderID = @CalenderID";
                pl.addParameter("@CalenderID", CalenderID);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public DataTable findByPlantID(string ID)
        {
            string sql = " SELECT * From " + this.TableName;
            ParameterList pl = new ParameterList();
            // As in findByCalenderID, a null or empty ID drops the filter and the whole table is
            // returned.
            if (ID != null && !ID.Equals(""))
            {
                sql += " WHERE ID = @ID";
                pl.addParameter("@ID", ID);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 添加领导月计划评分
        /// </summary>
        /// <param name="ID">评分Id</param>
        /// <param name="PType">计划类型</param>
        /// <param name="currID">当前计划ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="Remark">领导评分</param>
        /// <returns></returns>
        public ReturnCode writeLeaderMarking(string ID, string PType, string currID, string BeginDate, string EndDate, string Remark, string loginUserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamPType", PType);
            pl.addParameter("@ParamPID", currID);
            // The two dates are widened to whole days: BeginDate starts at midnight and EndDate
            // ends at 23:59:59.
            pl.addParameter("@ParamBeginDate", BeginDate + " 00:00:00");
            pl.addParameter("@ParamEndDate", EndDate + " 23:59:59");
            // A null Remark is stored as an empty string, so the nvarchar variable in the batch is
            // never set from a missing parameter.
            pl.addParameter("@ParamRemark", Remark ?? "");

                    // ID is converted to an integer and placed straight into the batch, together
                    // with the current user's ID. When it is 0 a new marking is inserted with the
                    // type, plan ID, dates and creator. Otherwise only Remark and the update user
                    // and time change on that row, and PType, PID and the dates are ignored.
                    string strSql = @" DECLARE @ID bigint, @PType int,@PID bigint,@PBeginDate DateTime,@PEndDate DateTime,@Remark nvarchar(max),@CreateUserID bigint 
 SELECT @ID=" + PublicFuction.CNullToInt(ID) + ",@PType=@ParamPType,@PID=@ParamPID,@PBeginDate=@ParamBeginDate,@PEndDate=@ParamEndDate,    @Remark=@ParamRemark,@CreateUserID=" + BelleRia.Ado.SystemUsers.UserID + @" 
 IF(@ID=0) 
 BEGIN 
     INSERT INTO Project_PlanningLeaderMarking(PType,PID,PBeginDate,PEndDate,Remark,CreateUserID,CreateDate) 
     VALUES (@PType,@PID,@PBeginDate,@PEndDate,@Remark,@CreateUserID,GETDATE()) 
 END 
 ELSE 
 BEGIN 
     UPDATE Project_PlanningLeaderMarking SET 
         Remark=@Remark, 
         UpdateDate=GETDATE(), 
         UpdateUserID=@CreateUserID 
     WHERE ID=@ID 
 END 
";
                                   
                    ReturnCode rc = DataSource.Execute(strSql, pl);
            return rc;
        }

        public DataTable findLeaderMarking(string pType, string BeginDate, string EndDate, string PID, string id)
        {
            // Each marking is joined to its creator's and updater's names and to the AncestorName
            // of each user's department. These values come through left joins, so they are null
            // when the user is missing.
            string strSql = @" SELECT A.*,B.UserName AS CreateUserName,C.UserName AS UpdateUserName,D.AncestorName CreateDept,E.AncestorName UpdateDept  FROM Project_PlanningLeaderMarking A  WITH(NOLOCK)
 LEFT JOIN System_Users B  WITH(NOLOCK) ON A.CreateUserID= B.UserID
 LEFT JOIN System_Users C  WITH(NOLOCK) ON A.UpdateUserID= C.UserID
 LEFT JOIN System_Department D  WITH(NOLOCK) ON B.DepartmentID = D.DepartmentID
 LEFT JOIN System_Department E  WITH(NOLOCK) ON C.DepartmentID = E.DepartmentID
 Where 1=1 ";
            ParameterList pl = new ParameterList();
            if (id != null && !id.Equals(""))
            {
                strSql += " AND A.id = @id";
                pl.addParameter("@id", id);
            }
            if (pType != null && !pType.Equals(""))
            {
                strSql += " AND A.pType = @pType";
                pl.addParameter("@pType", pType);
            }
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                // Unlike the plan queries, the date filters here require containment: the
                // marking's period must start on or after BeginDate and end on or before EndDate.
                strSql += " AND A.PBeginDate >= @BeginDate";
                pl.addParameter("@BeginDate", BeginDate + " 00:00:00");
            }
            if (EndDate != null && !EndDate.Equals(""))
            {
                strSql += " AND A.PEndDate <= @EndDate";
                pl.addParameter("@EndDate", EndDate + " 23:59:59");
            }
            if (PID != null && !PID.Equals(""))
            {
                strSql += " AND A.PID = @PID";
                pl.addParameter("@PID", PID);
            }
            strSql += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        public int LeaderMarkDelete(long ID)
        {
            // The ID is a long, so concatenating it yields only a number. The caller receives only
            // the ReturnCode's Code.
            String strSql = " DELETE FROM Project_PlanningLeaderMarking WHERE ID = " + ID + " \n";
            ReturnCode rc = DataSource.Execute(strSql);
            return rc.Code;
        }

        public int Del(long DeptDetailID)
        {
            // Removes every month plan linked to this department detail row, not a single plan.
            String strSql = " DELETE FROM Project_MonthPlanning WHERE DeptDetailID = " + DeptDetailID + " \n";
            ReturnCode rc = DataSource.Execute(strSql);
            return rc.Code;
        }

        public long add(string calenderId, string topic, string status, string beginDate, string endDate, string userId,
             string Scale, string IsAssess, string AssessScore, string Account, string Remark, string Schedule, long DetailID)
        {
            // Holds the value returned by submit, which is widened to long on return.
            int id = 0;
            // The optional fields calenderId, Scale, AssessScore, Account and Remark are added
            // only when non-empty, so missing values are left out of the insert.
            if (calenderId != null && !calenderId.Equals(""))
                this.Parameters.addParameter("@calenderId", calenderId);
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            this.Parameters.addParameter("@beginDate", beginDate);
            this.Parameters.addParameter("@endDate", endDate);
            // A new plan's real dates start equal to its planned dates. The update methods change
            // them later.
            this.Parameters.addParameter("@realBeginDate", beginDate);
            this.Parameters.addParameter("@realEndDate", endDate);
            this.Parameters.addParameter("@userId", userId);
            this.Parameters.addParameter("@planningDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            // Only the exact string "1" sets the bit to 1. Null, empty or any other text stores 0.
            if (IsAssess != null && !IsAssess.Equals("") && IsAssess.Equals("1"))
            {
                this.Parameters.addParameter("@isAssess", SqlDbType.Bit, 1, 1);
            }
            else {
                this.Parameters.addParameter("@isAssess", SqlDbType.Bit, 1, 0);
            }
            if (Scale != null && !Scale.Equals(""))
                this.Parameters.addParameter("@Scale", Scale);
            if (AssessScore != null && !AssessScore.Equals(""))
                this.Parameters.addParameter("@AssessScore", AssessScore);
            if (Account != null && !Account.Equals(""))
                this.Parameters.addParameter("@Account", Account);
            HttpContext objContext = HttpContext.Current;
            // This needs an active HttpContext with session state. When both session keys are
            // present, the creator ID is recorded and the remark gets the user name, 添加于 and the
            // current time appended. For example, remark "R" becomes "R" + name + "添加于" + time.
            if (HttpContext.Current.Session["UserID"] != null && HttpContext.Current.Session["UserName"] != null)
            {
                this.Parameters.addParameter("@CreateUserID", objContext.Session["UserID"].ToString());
                Remark = Remark + objContext.Session["UserName"].ToString() + "添加于" + DateTime.Now.ToString();
            }
            if (Remark != null && !Remark.Equals(""))
                this.Parameters.addParameter("@Remark", Remark);
            this.Parameters.addParameter("@CreateDateTime", DateTime.Now.ToString());
            // Schedule is sent as NVarChar with size 4000 even when it is null.
            this.Parameters.addParameter("@Schedule", SqlDbType.NVarChar, 4000,Schedule);
            this.Parameters.addParameter("@DeptDetailID", DetailID.ToString());
            id = this.submit(OperatorType.add, LoggerType.update);
            return id;
        }

        public int delete(string Id)
        {
            // The ID goes through CNullToInt64 before it is concatenated, so the condition holds a
            // numeric value.
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.delete);
        }
        public int update(string topic, string status, string percentRate, string realBeginDate, string realEndDate,
            string remark, string Id)
        {
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            // In this update a null argument leaves that column out, so its stored value is kept.
            // An empty string is still written.
            if (percentRate != null)
                this.Parameters.addParameter("@percentRate", percentRate);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            // Stamps ChangeDate with the current time in the SQL date-time text form on every
            // update.
            this.Parameters.addParameter("@ChangeDate", BelleRia.Base.DateTimeExtend.ToSqlDateTimeString(DateTime.Now));
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.update, LoggerType.update);
        }

        public int update(string topic, string realBeginDate, string realEndDate, string remark, string calenderId)
        {
            this.Parameters.addParameter("@topic", topic);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            // The condition is on CalenderID, so every plan row linked to that calendar entry is
            // updated together.
            this.Parameters.addConditions("AND", "CalenderID=" + PublicFuction.CNullToInt64(calenderId));
            return this.submit(OperatorType.update, LoggerType.update);
        }
        /// <summary>
        /// 更新月工作计划
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="status"></param>
        /// <param name="realBeginDate"></param>
        /// <param name="realEndDate"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public int update(string topic, string status, string realBeginDate, string realEndDate,
            string IsAssess, string Scale, string Schedule, string AssessScore, string Account, string Remark, string ID)
        {
            // Loads the stored row and compares fields one by one. The first difference sets
            // isChange, and the remaining checks are then skipped by the !isChange guard.
            bool isChange = false;
            DataTable dt = findByPlantID(ID);
            // When no row has this ID, isChange stays false and the method returns 100 without
            // writing anything.
            if (dt.Rows.Count > 0)
            {
                if (!isChange && !dt.Rows[0]["topic"].ToString().Equals(topic))
                {
                    isChange = true;
                }
                if (!isChange && !dt.Rows[0]["status"].ToString().Equals(status))
                {
                    isChange = true;
                }
                if (!isChange && !dt.Rows[0]["IsAssess"].ToString().Equals(IsAssess))
                {
                    isChange = true;
                }
                // Stored dates are compared through ToShortDateString, which follows the current
                // culture. A caller must pass an unchanged date in that same short format for it
                // to count as unchanged.
                if (!isChange && !PublicFuction.CNullToDate(dt.Rows[0]["realBeginDate"]).ToShortDateString().Equals(realBeginDate))
                {
                    isChange = true;
                }
                if (!isChange && !PublicFuction.CNullToDate(dt.Rows[0]["realEndDate"]).ToShortDateString().Equals(realEndDate))
                {
                    isChange = true;
                }
                if (!isChange && !PublicFuction.CNullToStr(dt.Rows[0]["Schedule"]).Equals(Schedule))
                {
                    isChange = true;
                }
                if (!isChange && !PublicFuction.CNullToStr(dt.Rows[0]["Scale"]).Equals(Scale))
                {
                    isChange = true;
                }
                if (!isChange && !PublicFuction.CNullToStr(dt.Rows[0]["AssessScore"]).Equals(AssessScore))
                {
                    isChange = true;
                }
                if (!isChange && !PublicFuction.CNullToStr(dt.Rows[0]["Account"]).Equals(Account))
                {
                    isChange = true;
                }
            }
            // 100 means that no compared field differs, so no update was submitted.
            if (!isChange) return 100;
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (IsAssess != null && !IsAssess.Equals("") && IsAssess.Equals("1"))
            {
                this.Parameters.addParameter("@isAssess", SqlDbType.Bit, 1, 1);
            }
            else
            {
                this.Parameters.addParameter("@isAssess", SqlDbType.Bit, 1, 0);
            }
            this.Parameters.addParameter("@Schedule", SqlDbType.NVarChar, 4000,Schedule);
            if (Scale != null && !Scale.Equals(""))
                this.Parameters.addParameter("@Scale", Scale);
            if (AssessScore != null && !AssessScore.Equals(""))
                this.Parameters.addParameter("@AssessScore", AssessScore);
            if (Account != null && !Account.Equals(""))
                this.Parameters.addParameter("@Account", Account);
            HttpContext objContext = HttpContext.Current;
            // When both session keys are present, the updater ID and time are recorded and the
            // remark gets the user name, 修改于 and the time appended. Remark itself is not part of
            // the change check.
            if (HttpContext.Current.Session["UserID"] != null && HttpContext.Current.Session["UserName"] != null)
            {

                this.Parameters.addParameter("@UpdateUserID", objContext.Session["UserID"].ToString());
                this.Parameters.addParameter("@UpdateDateTime", SqlDbType.DateTime2, 30, DateTime.Now);
                Remark = Remark + objContext.Session["UserName"].ToString() + "修改于" + DateTime.Now.ToString();
            }
            if (Remark != null && !Remark.Equals(""))
                this.Parameters.addParameter("@Remark", Remark);
            this.Parameters.addParameter("@ChangeDate", BelleRia.Base.DateTimeExtend.ToSqlDateTimeString(DateTime.Now));
            // Only the row with this ID is updated, after all the parameters above have been
            // collected.
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(ID));
            return this.submit(OperatorType.update, LoggerType.update);
        }
    }
}
