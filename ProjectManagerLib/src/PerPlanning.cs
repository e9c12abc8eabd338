/*
 * Reads and writes daily work-plan rows in Project_PerPlanning through the BusinessBase framework,
 * plus a few raw SQL paths. Queries build SQL text, bind values in a ParameterList and fill a
 * fresh DataTable through DataSource. Inserts, updates and deletes instead add values and AND
 * conditions to the instance's shared Parameters collection and then call submit with an operation
 * type, so everything one operation needs must be added before its submit call. New planningId
 * values are the current maximum plus one, taken under a static lock. The date-range week query
 * also records a view, once per viewer, viewed user and start date.
 */
using System;
using System.Data ;
using System.Collections;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    /// <summary>
	/// 每日工作计划单
	/// </summary>
	public class PerPlanning : BusinessBase
	{
		/// <summary>
		/// Shared by every instance. Within one process only one add at a time can read the current
		/// maximum planningId and insert with the next value. Without it, two concurrent adds could
		/// both read 41 and both write 42.
		/// </summary>
		private static readonly object AddLock = new object();

		/// <summary>
		/// Binds this object to the Project_PerPlanning table; TableName in the queries below
		/// resolves to it.
		/// </summary>
		public PerPlanning() : base("Project_PerPlanning")
		{

		}

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long CalenderID)
        {
            // Builds one UPDATE for every row sharing CalenderID from the hashtable's columns and
            // runs it directly through DataSource, bypassing Parameters and submit. Because
            // CalenderID is a long, only digits and a sign reach the WHERE clause.
            string strSql = "";
            System.Text.StringBuilder objSql = new System.Text.StringBuilder();
            objSql.Append("Update Project_PerPlanning set \n");
            objSql.Append(PublicFunction.HashTable2UpdateSql(ht));
            objSql.Append(" Where CalenderID=" + CalenderID.ToString());

            strSql = objSql.ToString();
            return DataSource.Execute(strSql, null);
        }

        #region 查询相关


        /// <summary>
        /// 根据日期和用户id查询相应的周工作规划
        /// 
        /// </summary>
        /// <param name="date"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable findByWeek(string date, string userId) {
            // Style 120 renders a date as yyyy-mm-dd hh:mi:ss. VARCHAR(10) keeps yyyy-mm-dd and
            // Right(...,5) keeps mm-dd, which gives the short Start and EndA labels.
            string sql = " SELECT *,Right(Convert(VARCHAR(10),RealBeginDate,120),5) as Start, \n";
            sql += " Right(Convert(VARCHAR(10),RealEndDate,120),5) as EndA \n";
              
            // "WHERE 1=1" lets every optional filter below begin with AND, whichever of them
            // apply.
            sql += " FROM " + TableName + " WHERE 1=1";
            ParameterList pl = new ParameterList();
            // Overlap test for a single day. A plan is returned when its real range ends on or
            // after the day's first second and starts on or before its last second, so a plan that
            // began earlier and runs across the day still matches. A null or empty date skips the
            // filter.
            if (date != null && !date.Equals("")) {
                sql += " AND RealEndDate >= @BeginDate";
                sql += " AND RealBeginDate <= @EndDate";
                pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, date + " 00:00:00");
                pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, date + " 23:59:59");
            }
            // A null or empty userId leaves the result unfiltered by user.
            if (userId != null && !userId.Equals("")) {
                sql += " AND userId = @UserID";
                pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 根据条件查询相应的周工作规划
        /// 
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable queryWeek(string Conditon)
        {
            // Merges conclusions without a linked planning (PlanningID null or 0, Flag 'C') with
            // all plannings (Flag 'P'), then adds the creator's name. UNION drops rows that are
            // identical in every column.
            string sql = @" Select A.*,B.UserName From ( 
 Select Topic,Status,BeginDate,EndDate,RealBeginDate,RealEndDate,UserID,CreateUserID,'C' As Flag,PlanningID,ID,PercentRate,ChangeDate as ChangeDate from Project_PerConclude  WITH(NOLOCK) Where IsNull(PlanningID,0)=0 
 union 
 Select Topic,Status,BeginDate,EndDate,RealBeginDate,RealEndDate,UserID,CreateUserID,'P' As Flag,PlanningID,ID,PercentRate,ChangeDate as ChangeDate from Project_PerPlanning  WITH(NOLOCK) 
) A  
 Left Join  System_Users B  WITH(NOLOCK) On A.CreateUserID=B.UserID  
 Where 1=1 
";
            // The condition text is appended unchanged after "Where 1=1". It must therefore start
            // with AND and refer to the merged columns through alias A, as the DateTime overload
            // below does.
            if (Conditon != null)
            {
                sql += Conditon;
            }
            sql += " Order By A.RealBeginDate \n";


            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据日期和用户id查询相应的周工作规划
        /// 
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="userID"></param>
        /// <param name="currUserID"></param>
        /// <returns></returns>
        public DataTable queryWeek(DateTime beginDate,DateTime endDate,long userID,long currUserID)
        {
            // Keeps rows whose BeginDate day lies between beginDate and endDate inclusive;
            // DateDiff counts day boundaries only, so the time on endDate has no effect. Example:
            // for a Monday-to-Sunday week, a Wednesday start gives -2 against Monday (<=0) and 4
            // against Sunday (>=0), so the row is kept.
            string sql = " And DateDiff(d,A.BeginDate,'"+beginDate.ToString("yyyy-MM-dd")+"')<=0 \n" 
				+ " And DateDiff(d,A.BeginDate,'"+endDate.ToString("yyyy-MM-dd 23:59:59")+"')>=0 \n"
				+ " And A.UserID="+userID+" \n";
            DataTable dt = queryWeek(sql);
			// A view is logged only when rows were found; an empty week leaves no log entry.
			if(dt!=null && dt.Rows.Count>0)
			{
				AddViewLog(currUserID,userID,beginDate,endDate);
			}
			return dt;
        }
		/// <summary>
		/// Records that currUserID viewed perPlanningUserID's plans for the period starting at
		/// beginDate. IF NOT EXISTS keys on viewer, viewed user and begin date. A repeated view
		/// keeps the first row and its first ViewDateTime, and a different endDate with the same
		/// begin adds no row.
		/// </summary>
		private ReturnCode AddViewLog(long currUserID,long perPlanningUserID
                        ,DateTime beginDate,DateTime endDate)
		{
			string strSql = @"if not exists(select 1 from Project_PerPlanning_ViewLog 
	where UserID=@UserID and BeginDate=@BeginDateTime 
	and  PerPlanningUserID = @PerPlanningUserID)
begin
	insert into Project_PerPlanning_ViewLog(
		UserID,			PerPlanningUserID,		BeginDate,
		EndDate,	ViewDateTime
	)values(
		@UserID,		@PerPlanningUserID,		@BeginDateTime,
		@EndDateTime,	getdate()
	)
end";
			ParameterList objPl = new ParameterList();
			objPl.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,currUserID);
			objPl.addParameter("@PerPlanningUserID",System.Data.SqlDbType.BigInt,0,perPlanningUserID);
            objPl.addParameter("@BeginDateTime",System.Data.SqlDbType.DateTime,0,beginDate);
            objPl.addParameter("@EndDateTime",System.Data.SqlDbType.DateTime,0,endDate);

            return DataSource.Execute(strSql,objPl);
		}

		/// <summary>
		/// Uses the same overlap test as the one-day findByWeek, but each bound is optional on its
		/// own. Only BeginDate returns every plan still running on or after that day; only EndDate
		/// returns every plan started by the end of that day. The creator's UserName is added and
		/// rows are ordered by real start.
		/// </summary>
		public DataTable findByWeek(string BeginDate, string EndDate, string userId) {
            string sql = " SELECT A.*,B.UserName As UserName ,Right(Convert(VARCHAR(10),A.RealBeginDate,120),5) as Start, \n" +
                    " Right(Convert(VARCHAR(10),A.RealEndDate,120),5) as EndA \n" +
                    " FROM " + TableName + " A Left Join System_Users B  WITH(NOLOCK) On A.CreateUserID=B.UserID \n" +
                    " Where 1=1 ";
			ParameterList pl = new ParameterList();
			if (BeginDate != null && !BeginDate.Equals("")) {
                sql += " AND A.RealEndDate >= @BeginDate";
                pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, BeginDate + " 00:00:00");
			}
			if (EndDate != null && !EndDate.Equals("")) {
                sql += " AND A.RealBeginDate <=@EndDate";
                pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, EndDate + " 23:59:59");
			}
			if (userId != null && !userId.Equals("")) {
                sql += " AND A.userId = @UserID ";
                pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
			}
            sql += " Order By A.RealBeginDate ";
			DataTable dt = new DataTable();
			DataSource.Query(sql, pl, dt);
			return dt;
		}

		/// <summary>
		/// 根据条件查询所有未阅读的每日计划(系统查询)
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="beginDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public DataTable QueryUnRead(long UserID,DateTime beginDate,DateTime endDate)
		{
			// The filtering happens in the stored procedure Project_PerPlanning_UnReadQuery; this
			// method only passes the reader and the period as typed parameters.
			ParameterList pl = new ParameterList();
			pl.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,UserID);
			pl.addParameter("@BeginDate",System.Data.SqlDbType.DateTime,0,beginDate);
			pl.addParameter("@EndDate",System.Data.SqlDbType.DateTime,0,endDate);
			DataTable dt = new DataTable();
			DataSource.RunProc("Project_PerPlanning_UnReadQuery",pl,dt);
			return dt;
		}

		/// <summary>
		/// Unlike findByWeek, both bounds test RealBeginDate, so only plans that start inside the
		/// range come back. A plan that started before date1 and is still running is excluded.
		/// </summary>
		public DataTable findByWeek2(string date1, string date2, string userId) {
            string sql = " SELECT * FROM " + TableName + " WHERE 1=1";
			ParameterList pl = new ParameterList();
			if (date1 != null && !date1.Equals("")) {
				sql += " AND RealBeginDate >= @BeginDate";
				pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 50, date1 + " 00:00:00");
			}
			if (date2 != null && !date2.Equals("")) {
				sql += " AND RealBeginDate <= @EndDate";
				pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 50, date2 + " 23:59:59");
			}
			if (userId != null && !userId.Equals("")) {
				sql += " AND userId = @UserID";
				pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
			}
            sql += " Order By RealBeginDate ";
			DataTable dt = new DataTable();
			DataSource.Query(sql, pl, dt);
			return dt;
		}


		/// <summary>
		/// Runs the base class's query operation with whatever Parameters have been set, adding no
		/// conditions of its own.
		/// </summary>
		public override int findAll()
		{
			return submit(OperatorType.Query);
		}

		/// <summary>
		/// 根据服务ID查询信息 
		/// </summary>
		/// <param name="CalenderID"></param>
		/// <returns></returns>
		public DataTable findByCalenderID(string CalenderID) {
            // With a null or empty CalenderID no WHERE is added and the whole table is returned.
            string sql = " SELECT * From " + TableName;
			ParameterList pl = new ParameterList();
			if (CalenderID != null && !CalenderID.Equals("")) {
				sql += " WHERE CalenderID = @CalenderID";
				pl.addParameter("@CalenderID", System.Data.SqlDbType.VarChar, 50, CalenderID);
			}
			DataTable dt = new DataTable();
			DataSource.Query(sql, pl, dt);
			return dt;
		}
        /// <summary>
        /// 根据每日事项ID查询信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable findID(string ID)
        {
            // Joins System_Users twice, once for the owner and once for the creator, and takes the
            // status display name from System_ParamValue with ParamTypeID '21'. The owner's name
            // comes back as UserName and the creator's as CreateUserName. A null or empty ID
            // returns every row. The change-detecting update below reads Topic, status,
            // percentRate, realBeginDate, realEndDate and remark from this result.
            string sql = @"  select  pc.*,pvStatus.ParamValueName as StatusName,u.UserName as CreateUserName ,uOwner.UserName
 from Project_PerPlanning pc  WITH(NOLOCK) 
 left join System_Users uOwner  WITH(NOLOCK) on uOwner.UserID = pc.UserID
 left join System_Users u  WITH(NOLOCK) on u.UserID = pc.CreateUserID
 left join System_ParamValue pvStatus  WITH(NOLOCK) on pvStatus.ParamValue = pc.Status and pvStatus.ParamTypeID='21'
 ";
            ParameterList pl = new ParameterList();
            if (ID!=null && !ID.Equals(""))
            {
                sql += " WHERE pc.ID = @ID ";
                pl.addParameter("@ID", System.Data.SqlDbType.VarChar, 50, ID);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
		#endregion

		#region 插入,删除,更新
		public override long getMaxBusinessId()
		{
			// ISNULL turns the MAX of an empty table into 0, so the first planning gets id 1.
			string sql = " SELECT ISNULL(MAX(planningId),0) AS MaxID "+
					" FROM "+TableName;
			DataTable dt = new DataTable();
			DataSource.Query(sql,null, dt);
			// Reads the single aggregate value, and falls back to the base class's value if no row
			// came back.
			if(dt!=null && dt.Rows.Count>0)
			{
				return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
			}
			return base.getMaxBusinessId();
		}


		/// <summary>
		/// 得到查看人员的人员列表
		/// </summary>
		/// <param name="userID"></param>
		/// <returns></returns>
		public DataTable GetUnderlingUsers( long userID , DateTime BeginDate,DateTime EndDate)
		{
			// The dates are sent as text produced by DateTimeExtend.ToSqlDateTimeString in
			// VarChar(20) parameters, not as DateTime. The procedure Project_Underlings_Query
			// decides which users are returned.
			ParameterList pl = new ParameterList();
			pl.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,userID);
			pl.addParameter("@BeginDate",System.Data.SqlDbType.VarChar,20
                                ,DateTimeExtend.ToSqlDateTimeString(BeginDate));
			pl.addParameter("@EndDate",System.Data.SqlDbType.VarChar,20
                                ,DateTimeExtend.ToSqlDateTimeString(EndDate));
			DataTable dt = new DataTable();
			DataSource.RunProc("Project_Underlings_Query",pl,dt);
			return dt;
		}

		/// <summary>
		/// Inserts a plan whose real dates start equal to its planned dates and takes the creator
		/// from the web session. It returns the new planningId when submit returns more than zero,
		/// and otherwise submit's own result.
		/// </summary>
		public long add(string calenderId, string topic,
			string status, string beginDate, string endDate,
			string userId) {

			// 主键不用自动获得，必须先取出用nextValue，否则title的父纪录的Id和子纪录的Id户不同
			int i = 0;

			//取出ID	
			long Id;
			// Computing the id and submitting inside one lock keeps the read of the maximum and
			// the insert together. Example: with maximum 41 this call writes 42, and the next call
			// sees 42 and writes 43.
			lock (AddLock) {
			Id = getMaxBusinessId()+1;

			Parameters.addParameter("@planningId", Id.ToString());
			Parameters.addParameter("@calenderId", calenderId);
			Parameters.addParameter("@topic", topic);
			Parameters.addParameter("@status", status);
			Parameters.addParameter("@beginDate", beginDate);
			Parameters.addParameter("@endDate", endDate);
			// The real dates start as copies of the planned dates; the update overloads change the
			// real ones later.
			Parameters.addParameter("@realBeginDate", beginDate);
			Parameters.addParameter("@realEndDate", endDate);
			Parameters.addParameter("@userId", userId);
			Parameters.addParameter("@planningDate", PublicFuction.CDateToStr(DateTime.Now));

			// Uses HttpContext.Current, so calling this without a current HTTP context with
			// session state throws. The creator id, and a remark set to the user's name, are added
			// only when both UserID and UserName are in the session; otherwise those columns are
			// left out of the insert.
			System.Web.HttpContext ctx = System.Web.HttpContext.Current;
			if(System.Web.HttpContext.Current.Session["UserID"]!=null && System.Web.HttpContext.Current.Session["UserName"]!=null) {
				Parameters.addParameter("@CreateUserID", ctx.Session["UserID"].ToString());
				Parameters.addParameter("@remark", ctx.Session["UserName"].ToString());
			}
			Parameters.addParameter("@CreateDateTime", PublicFuction.CDateToStr(DateTime.Now));
			// ChangeDate is formatted with DateTime.ToString in the current culture, while the
			// other dates go through PublicFuction.CDateToStr.
			Parameters.addParameter("@ChangeDate", DateTime.Now.ToString());

			i = submit(OperatorType.Add,LoggerType.Add);
			}

			if (i > 0) {
				return Id;
			} else {
				return i;
			}
		}

        /// <summary>
		/// 2006-09-02 由于新版计划需要有默认值，所以传入方法进行插入
		/// </summary>
		/// <param name="calenderId"></param>
		/// <param name="topic"></param>
		/// <param name="status"></param>
		/// <param name="beginDate"></param>
		/// <param name="endDate"></param>
		/// <param name="userId"></param>
		/// <param name="createUserID"></param>
		/// <returns></returns>
		public long add(string calenderId, string topic,
			string status, string beginDate, string endDate,
			string userId,long createUserID) {

			// 主键不用自动获得，必须先取出用nextValue，否则title的父纪录的Id和子纪录的Id户不同
			int i = 0;

			//取出ID	
			long Id;
			// Uses the same lock and id scheme as the session-based add, but the creator comes
			// from createUserID, so no web session is read. No remark and no ChangeDate are
			// written.
			lock (AddLock) {
			Id = getMaxBusinessId()+1;

			Parameters.addParameter("@planningId", Id.ToString());
			Parameters.addParameter("@calenderId", calenderId);
			Parameters.addParameter("@topic", topic);
			Parameters.addParameter("@status", status);
			Parameters.addParameter("@beginDate", beginDate);
			Parameters.addParameter("@endDate", endDate);
			Parameters.addParameter("@realBeginDate", beginDate);
			Parameters.addParameter("@realEndDate", endDate);
			Parameters.addParameter("@userId", userId);
			Parameters.addParameter("@planningDate", PublicFuction.CDateToStr(DateTime.Now));
			Parameters.addParameter("@CreateUserID", createUserID.ToString());
			Parameters.addParameter("@CreateDateTime", PublicFuction.CDateToStr(DateTime.Now));

			i = submit(OperatorType.Add,LoggerType.Add);
			}

			if (i > 0) {
				return Id;
			} else {
				return i;
			}
		}


		/// <summary>
		/// 根据ID删除
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		public int delete(string Id) {
            // NumericId is evaluated before the condition is added, so an Id that does not parse
            // throws before anything reaches Parameters.
            Parameters.addConditions("AND", "ID=" + NumericId(Id));

			return submit(OperatorType.Delete,LoggerType.Add);
		}

        /// <summary>
        /// 根据计划ID删除
        /// </summary>
        /// <param name="planningId"></param>
        /// <returns></returns>
        public int deleteByplanningId(string planningId)
        {
            // Removes every row carrying this planningId, not just one.
            Parameters.addConditions("AND", "planningId=" + NumericId(planningId));

            return submit(OperatorType.Delete,LoggerType.Add);
        }

		/// <summary>
		/// 更新数据
		/// </summary>
		/// <param name="topic"></param>
		/// <param name="status"></param>
		/// <param name="percentRate"></param>
		/// <param name="realBeginDate"></param>
		/// <param name="realEndDate"></param>
		/// <param name="remark"></param>
		/// <param name="Id"></param>
		/// <returns></returns>
		public int update(string topic, string status,string percentRate,
			  string realBeginDate,  string realEndDate, string remark,
			 string Id) {
			// Topic and status are always written. The other columns are written only when
			// non-null, so null keeps the stored value while an empty string is passed on as
			// given.
			Parameters.addParameter("@topic", topic);
			Parameters.addParameter("@status", status);
			
			if (percentRate != null)
				Parameters.addParameter("@percentRate", percentRate);

			if (realBeginDate != null) 
				Parameters.addParameter("@realBeginDate", realBeginDate);
			

			if (realEndDate != null)
				Parameters.addParameter("@realEndDate", realEndDate);

			if (remark != null) 
				Parameters.addParameter("@remark", remark);
			

            Parameters.addConditions("AND", "ID=" + NumericId(Id));

			return submit(OperatorType.Update,LoggerType.Add);
		}

		/// <summary>
		/// 更新数据
		/// </summary>
		/// <param name="topic"></param>
		/// <param name="status"></param>
		/// <param name="percentRate"></param>
		/// <param name="realBeginDate"></param>
		/// <param name="realEndDate"></param>
		/// <param name="remark"></param>
		/// <param name="UserID"></param>
		/// <param name="Id"></param>
		/// <returns></returns>
		public int update(string topic, string status,string percentRate,
			string realBeginDate,  string realEndDate, string remark,string UserID,
			string Id) {
			// Compares the stored row from findID with the new values. If nothing differs it skips
			// the write and returns 100. Each check runs only until the first difference is found.
			bool bupdate = false;
			//如果有变更的记录，则记录以前的 判断是否修改过内容
			DataTable dt = findID(Id);
			// When findID returns no row, bupdate stays false, so the method returns 100 without
			// writing anything.
			if(dt.Rows.Count>0)
			{
				if(!bupdate && !dt.Rows[0]["Topic"].ToString().Equals(topic))
				{
					bupdate = true;
				}
				if(!bupdate && !dt.Rows[0]["status"].ToString().Equals(status))
				{
					bupdate = true;
				}
				// A database value's ToString never equals null, so passing null for percentRate
				// always counts as a change.
				if(!bupdate && !dt.Rows[0]["percentRate"].ToString().Equals(percentRate))
				{
					bupdate = true;
				}
				// Stored dates are reduced to ToShortDateString in the current culture. The
				// caller's realBeginDate and realEndDate must use that same short format to
				// compare equal; a time part or another format counts as a change.
				if(!bupdate &&
					!PublicFuction.CNullToDate(dt.Rows[0]["realBeginDate"]).ToShortDateString().Equals(realBeginDate))
				{
					bupdate = true;
				}
				if(!bupdate &&
					!PublicFuction.CNullToDate(dt.Rows[0]["realEndDate"]).ToShortDateString().Equals(realEndDate))
				{
					bupdate = true;
				}
				if(!bupdate && !dt.Rows[0]["remark"].ToString().Equals(remark))
				{
					bupdate = true;
				}
			}
			//没有修改的信息直接返回
			if(!bupdate)
				return 100;

			// When both session keys exist, CreateUserID is overwritten with the session user, and
			// that user's name is appended to remark. For example, "done" becomes "done" followed
			// by the name, and a null remark becomes just the name.
			System.Web.HttpContext ctx = System.Web.HttpContext.Current;
			if(System.Web.HttpContext.Current.Session["UserID"]!=null && System.Web.HttpContext.Current.Session["UserName"]!=null && bupdate) {
				Parameters.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
				remark+= System.Web.HttpContext.Current.Session["UserName"].ToString();
			}

			
			Parameters.addParameter("@topic", topic);
			Parameters.addParameter("@status", status);
			
			if (percentRate != null)
				Parameters.addParameter("@percentRate", percentRate);

			if (realBeginDate != null) 
				Parameters.addParameter("@realBeginDate", realBeginDate);
			

			if (realEndDate != null)
				Parameters.addParameter("@realEndDate", realEndDate);

			if (remark != null) 
				Parameters.addParameter("@remark", remark);
            // ChangeDate is set only on this path, which is reached only when some value differs.
            Parameters.addParameter("@ChangeDate", DateTime.Now.ToString());

            Parameters.addConditions("AND", "ID=" + NumericId(Id));
			
			return submit(OperatorType.Update,LoggerType.Add);
		}

		/// <summary>
		/// 2006-09-04 更新数据,增加了开始时间和结束时间
		/// </summary>
		/// <param name="topic"></param>
		/// <param name="status"></param>
		/// <param name="percentRate"></param>
		/// <param name="realBeginDate"></param>
		/// <param name="realEndDate"></param>
		/// <param name="beginDate"></param>
		/// <param name="endDate"></param>
		/// <param name="remark"></param>
		/// <param name="UserID"></param>
		/// <param name="Id"></param>
		/// <returns></returns>
		public int update(string topic, string status,string percentRate,
			string realBeginDate,  string realEndDate,string beginDate, string endDate,string remark,string UserID,
			string Id)
		{
			//首先取出以前的修改信息

			DataTable dt = findID(Id);
			

			Parameters.addParameter("@topic", topic);
			Parameters.addParameter("@status", status);
			
			if (percentRate != null)
				Parameters.addParameter("@percentRate", percentRate);
            // Each date is written only when it is non-null and CNullToDate does not map it to
            // DateTime.MinValue; a value that maps to MinValue leaves the column as it is.
            if (realBeginDate != null && PublicFuction.CNullToDate(realBeginDate) != DateTime.MinValue)
				Parameters.addParameter("@realBeginDate", realBeginDate);

            if (realEndDate != null && PublicFuction.CNullToDate(realEndDate) != DateTime.MinValue)
				Parameters.addParameter("@realEndDate", realEndDate);

            // This overload can also change the planned beginDate and endDate, which the other
            // update overloads never touch.
            if (beginDate != null && PublicFuction.CNullToDate(beginDate) != DateTime.MinValue)
                Parameters.addParameter("@beginDate", beginDate);

            if (endDate != null && PublicFuction.CNullToDate(endDate) != DateTime.MinValue)
                Parameters.addParameter("@endDate", endDate);

			if (remark != null) 
				Parameters.addParameter("@remark", remark);
			

			Parameters.addConditions("AND", "ID=" + NumericId(Id));
			
			return submit(OperatorType.Update,LoggerType.Add);
		}

		/// <summary>
		/// 根据CalenderID更新数据
		/// </summary>
		/// <param name="topic"></param>
		/// <param name="realBeginDate"></param>
		/// <param name="realEndDate"></param>
		/// <param name="remark"></param>
		/// <param name="calenderId"></param>
		/// <returns></returns>
		public int update(string topic,
			   string realBeginDate, string realEndDate, string remark,
			string calenderId) {
			// Updates every row sharing this CalenderID. Topic is always written; null real dates
			// or remark keep their stored values.
			Parameters.addParameter("@topic", topic);

			if (realBeginDate != null) 
				Parameters.addParameter("@realBeginDate", realBeginDate);
			
			if (realEndDate != null)
				Parameters.addParameter("@realEndDate", realEndDate);

			if (remark != null) 
				Parameters.addParameter("@remark", remark);
			
            Parameters.addConditions("AND", "CalenderID=" + NumericId(calenderId));

			return submit(OperatorType.Update,LoggerType.Add);
		}

		/// <summary>
		/// Normalizes an id before it is concatenated into a condition. NumberStyles.Integer allows
		/// surrounding whitespace and a leading sign, so " +007 " becomes "7". Null throws
		/// ArgumentNullException, text such as "7a" throws FormatException, and values outside the
		/// long range throw OverflowException.
		/// </summary>
		private static string NumericId(string value)
		{
			return long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture)
				.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		#endregion
	}

   

   
}
