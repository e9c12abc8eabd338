/*
 * Maintains reminder rules in System_WakeSetup: one row per reminder type (WakeType) and role,
 * with the role id held as text in Roles. TimeType chooses how an end date is derived, and
 * BeforeDays holds a day offset. GetWakeSetting and the two end-date methods find the rule for the
 * user in SystemUsers.UserID by joining Roles to System_RoleUser. When none of that user's roles
 * has a row, they fall back to the highest-ID row for the type. Writes either run hand-built
 * batches through DataSource, or fill the inherited Parameters collection and then call submit
 * with an OperatorType.
 */
using System;
using System.Data;
using BelleRia.Base;
using System.Web;
namespace BelleRia.Ado
{
	/// <summary>
	/// 系统角色提醒
	/// </summary>
	public class SystemWakeSetup : BusinessBase
	{
		public SystemWakeSetup():base("System_WakeSetup")
		{}

		/// <summary>
		/// DeskOverview交易函数
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public DataTable DeskOverviewProc(string UserID)
		{
			ParameterList p=new ParameterList();
			// The user id bound to the procedure is read from Session["UserID"] through
			// HttpContext.Current, so the call needs a live web request with session state.
			p.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["UserID"]));
			DataTable dtResult=new DataTable();
			// Any exception from the procedure is swallowed. Callers get whatever rows were
			// loaded, possibly none, instead of an error.
			try{
				int iResult = DataSource.RunProc("HomePage_Overview",p,dtResult).Code;
			}catch{}
			p.clareParameters();
			return dtResult	;
		}


		/// <summary>
		/// 角色提醒查询
		/// </summary>
		/// <returns></returns>
		public DataTable search()
		{
			string sql = "SELECT * From "+TableName+" WHERE 1=1 ";
			DataTable _dt = new DataTable();
			DataSource.Query(sql,null,_dt);

			return _dt;
		}

		/// <summary>
		/// 根据提醒类型查找角色提醒集合
		/// </summary>
		/// <param name="wakeType"></param>
		/// <returns></returns>
		public DataTable find(string wakeType)
		{
			string sql = "SELECT * From "+TableName+" WHERE 1=1 ";

			// Only null skips the filter; an empty string still filters on an empty WakeType.
			if(wakeType!=null)
			{
				sql = sql + "  AND wakeType = @WakeType\n";
			}
			ParameterList p = new ParameterList();
			// The parameter is always added, even when the query text does not use it, and null is
			// sent as an empty string.
			p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType ?? string.Empty);
			DataTable _dt = new DataTable();
			DataSource.Query(sql,p,_dt);

			return _dt;
		}

		public DataTable query(string Condition)
		{
			// Joins parameter values of one fixed ParamTypeID to get the type name. TimeType gets
			// the same label for null, 0 and unknown values, and separate labels for 1 and 2.
			// RoleName is the System_Roles name when Roles equals a RoleID converted to text;
			// otherwise it is the stored RolesName.
			string sql = @"Select A.*,P.ParamValueName As WakeTypeName,
Case When IsNull(TimeType,0)=0 Then '提前'
When TimeType=1 Then '本周' 
When TimeType=2 Then '本月' 
Else '提前' End As TimeTypeName,
 Case When R.RoleName Is Null Then A.RolesName 
Else R.RoleName End As RoleName  From system_wakeSetup A
Left Join system_paramvalue P 
On A.WakeType=P.ParamValueID And P.ParamTypeID=90100515
Left Join System_Roles R On A.Roles=Convert(varchar(20),R.RoleID) 
Where 1=1 
"; 

			// Condition follows WHERE 1=1 and a newline, so it must begin with AND, e.g. "AND
			// A.WakeType='3'". The Order By is appended after it.
			if(Condition!=null && !Condition.Equals(""))
			{
				sql+=Condition;
			}

			sql+=" Order By A.ID Desc \n";

			DataTable _dt = new DataTable();
			DataSource.Query(sql,null,_dt);

			return _dt;
		}


		/// <summary>
		/// 查询相关提醒人员
		/// </summary>
		/// <param name="wakeType"></param>
		/// <returns></returns>
		public DataTable findUser(string wakeType)
		{
			string sql =" select c.userid,c.userName from system_users c \n WHERE 1=1 ";

			if(wakeType!=null)
			{
				// Selects users who belong to any role listed in a setup row of the given type,
				// comparing RoleID with the text in Roles. A null wakeType drops the filter, so
				// every user is returned.
				sql+= " AND C.UserID IN( \n Select UserID From system_roleuser Where RoleID IN( Select Roles From system_wakeSetup Where "+
						"wakeType =@WakeType)  \n) \n";
			}
			ParameterList p = new ParameterList();
			p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType ?? string.Empty);
			DataTable _dt = new DataTable();
			DataSource.Query(sql,p,_dt);

			return _dt;
		}

		/// <summary>
		/// 根据提醒类型统计角色提醒数量
		/// </summary>
		/// <param name="wakeType"></param>
		/// <returns></returns>
		public string count(string wakeType)
		{
			// count(*) always produces one row, so Rows[0] exists. The count is returned as text.
			string sql = "SELECT count=ISNULL(count(*),0) From "+TableName+" WHERE 1=1 ";

			if(wakeType!=null)
			{
				sql = sql + "  AND wakeType = @WakeType\n";
			}

			ParameterList p = new ParameterList();
			p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType ?? string.Empty);
			DataTable _dt = new DataTable();
			DataSource.Query(sql,p,_dt);

			return _dt.Rows[0]["count"].ToString();
		}

        /// <summary>
        /// 提醒类型获取提前天数
        /// </summary>
        /// <param name="WakeType"></param>
        /// <param name="TimeType"></param>
        /// <param name="BeForeDays"></param>
        /// <returns></returns>
        public ReturnCode GetWakeSetting(int WakeType , out int TimeType , out int BeForeDays)
        {
            // The EXISTS test chooses between two result sets: the user's role-matched rows for
            // the type, or every row for the type when there are none. In both, the highest ID
            // comes first, and only that first row is read below.
            string sql = @"if exists( Select W.BeForeDays , W.TimeType From System_WakeSetup W 
Inner Join System_RoleUser R On cast (R.RoleID as varchar(50))=W.Roles and R.UserID=@UserID  
Where W.WakeType=@WakeType) 
 begin 
     Select W.BeForeDays , W.TimeType From System_WakeSetup W 
     Inner Join System_RoleUser R On cast (R.RoleID as varchar(50))=W.Roles and R.UserID=@UserID  
     Where W.WakeType=@WakeType Order By W.ID Desc  
 end 
 else 
 begin 
     Select W.BeForeDays ,W.TimeType 
     From System_WakeSetup W 
     Where W.WakeType=@WakeType  Order By W.ID Desc  
 end 
";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID",System.Data.SqlDbType.BigInt,0,SystemUsers.UserID);
            p.addParameter("@WakeType", System.Data.SqlDbType.BigInt, 0, WakeType); 
            
            DataTable dtResult = new DataTable();
            ReturnCode cResult=  DataSource.Query(sql, p, dtResult);

            // Both outputs default to 0. A type with no rows and a row storing 0 and 0 therefore
            // give the same outputs.
            TimeType = 0;
            BeForeDays = 0;
            if (dtResult.Rows.Count > 0)
            {
                DataRow drTmp = dtResult.Rows[0];
                TimeType = PublicFuction.CNullToInt(drTmp["TimeType"]);
                BeForeDays = PublicFuction.CNullToInt(drTmp["BeForeDays"]);
            }

            return cResult;
        }
		/// <summary>
		/// 新增提醒角色
		/// </summary>
		/// <param name="wakeType"></param>
		/// <param name="roleIDs"></param>
		/// <param name="rolesName"></param>
		/// <param name="TimeType"></param>
		/// <param name="beforeDays"></param>
		/// <returns></returns>
		public	int add(string wakeType,string roleIDs,string rolesName,string TimeType,string beforeDays)
		{
			// roleIDs and rolesName are parallel comma lists. rolesName needs at least as many
			// items as roleIDs, or roleName[i] throws.
			string[] roleID = roleIDs.Split(','); 
			string[] roleName = rolesName.Split(','); 
            // Keeps beforeDays only when TimeType is "0" and beforeDays is non-empty; otherwise it
            // becomes "0". For example, TimeType "1" with beforeDays "5" gives "0". When TimeType
            // is "0", beforeDays must not be null.
            beforeDays = !(!(TimeType!="0") && !beforeDays.Equals("")) ? "0" : beforeDays;
			
			string sql = string.Empty;
			ParameterList p = new ParameterList();
			p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType ?? string.Empty);
			p.addParameter("@TimeType", SqlDbType.VarChar, 20, TimeType ?? string.Empty);
			p.addParameter("@BeforeDays", SqlDbType.VarChar, 20, beforeDays);
			for(int i = 0;i < roleID.Length;i++){
				// Emits one IF EXISTS upsert per role, each bound to its own @Roles{i} and
				// @RolesName{i}. For example, roleIDs "3,7" produces two blocks that run as one
				// batch and share @WakeType, @TimeType and @BeforeDays.
				sql += "if(Exists(Select * From System_WakeSetup Where WakeType=@WakeType And Roles=@Roles" + i + " ))\nBegin \n  Update System_WakeSetup Set beforeDays=@BeforeDays,TimeType=@TimeType  Where WakeType=@WakeType And Roles=@Roles" + i + " \nEnd \nElse \nBegin\n  Insert Into System_WakeSetup (WakeType,Roles,RolesName,TimeType,BeforeDays)Values(@WakeType,@Roles" + i + ",@RolesName" + i + ",@TimeType,@BeforeDays) \nEnd \n";
				p.addParameter("@Roles" + i, SqlDbType.VarChar, 50, roleID[i]);
				p.addParameter("@RolesName" + i, SqlDbType.VarChar, 500, roleName[i]);
			}
			if(!sql.Equals(string.Empty)){
				// Returns the Code of the ReturnCode from Execute.
				return	DataSource.Execute(sql,p).Code ;
			}
			return -100;
		}

		public	int add(string wakeType,string roles,string rolesName,string beforeDays)
		{
			// This overload fills the instance's Parameters collection for
			// submit(OperatorType.Add) and passes no TimeType.
			this.Parameters.addParameter("@wakeType",wakeType) ;
			this.Parameters.addParameter("@roles",roles) ;
			this.Parameters.addParameter("@rolesName",rolesName) ;
			// A null beforeDays leaves @beforeDays out entirely, while an empty one is stored as
			// "0".
			if(beforeDays!=null)
			{
				beforeDays = beforeDays.Equals("") ? "0":beforeDays;
				//提前天数
				this.Parameters.addParameter("@beforeDays",beforeDays) ;
			}
			
			return	this.submit(OperatorType.Add) ;
		}

		/// <summary>
		/// 删除提醒角色
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		public	int delete(string Id)
		{  
			// The id is converted to Int64 before concatenation, so the condition text holds only
			// a number.
			this.Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(Id));
			return	this.submit(OperatorType.Delete) ;
		}

		/// <summary>
		/// 删除全部提醒角色
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		public	int delall(string Id)
		{  
			// Each comma-separated id is trimmed and converted to Int64, so "5, 8" becomes the
			// condition ID IN(5,8). A null list is treated as an empty string.
			string[] ids = (Id ?? string.Empty).Split(',');
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = PublicFuction.CNullToInt64(ids[i].Trim()).ToString();
			}
			this.Parameters.addConditions("AND","ID IN("+string.Join(",", ids)+")");
			// Submitted with LoggerType.Detailed, unlike the single-row delete.
			return	this.submit(OperatorType.Delete,LoggerType.Detailed) ;
		}

		/// <summary>
		/// 更改提醒角色
		/// </summary>
		/// <param name="roles"></param>
		/// <param name="rolesName"></param>
		/// <param name="beforeDays"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public	int update(string roles,string rolesName,string beforeDays, string id)
		{
			// Handles a null or empty beforeDays the same way as the four-argument add. WakeType
			// and TimeType are not passed here, and the row is chosen by the Int64-converted id.
			this.Parameters.addParameter("@roles",roles) ;
			this.Parameters.addParameter("@rolesName",rolesName) ;
			if(beforeDays!=null)
			{
				beforeDays = beforeDays.Equals("") ? "0":beforeDays;
				//提前天数
				this.Parameters.addParameter("@beforeDays",beforeDays) ;
			}
			
			this.Parameters.addConditions("AND","ID=" + PublicFuction.CNullToInt64(id));
			return	this.submit(OperatorType.Update) ;
		}

        /// <summary>
        /// 是否管理员应用程序提醒
        /// </summary>
        /// <returns></returns>
        public string IsFireAppWake()
        {
            // Matches only setup rows whose WakeType is '56' and whose role the user holds, with
            // no fallback. Returns "1" when any such row exists and "0" otherwise.
            string sql = @"SELECT 1 FROM System_WakeSetup W
			                Inner Join System_RoleUser R On cast (R.RoleID as varchar(50))=W.Roles and R.UserID=@UserID
			                Where W.WakeType='56'";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            DataTable dtResult = new DataTable();
            DataSource.Query(sql,p,dtResult);

            string rlt = "0";
            if (dtResult.Rows.Count>0)
            {
                rlt = "1";
            }

            return rlt;
        }

        /// <summary>
        /// 根据系统提醒类型,返回时间字符
        /// </summary>
        /// <param name="wakeType"></param>
        /// <returns></returns>
        public string GetWakeEndDate(string wakeType)
        {
            // @BeForeDays is seeded with -1. If no role-matched row exists, or the matched row has
            // a null BeForeDays, the highest-ID row for the type across all roles is used instead.
            string sql = @"Declare @BeForeDays int ,
		                        @TimeType bigint
                        Select @BeForeDays=-1,@TimeType=-1
                        Select top 1
	                         @BeForeDays=W.BeForeDays ,
	                         @TimeType=W.TimeType 
	                        From System_WakeSetup W 
	                        Inner Join System_RoleUser R On cast (R.RoleID as varchar(50))=W.Roles and R.UserID=@UserID 
	                        Where W.WakeType=@WakeType
	                        Order By W.ID Desc 

                        IF(IsNull(@BeForeDays,-1)=-1)
                        Begin
	                        Select top 1 
	                        @BeForeDays=W.BeForeDays ,
	                        @TimeType=W.TimeType 
	                        From 
	                        System_WakeSetup W
	                        Where W.WakeType=@WakeType 
	                        Order By W.ID Desc
                        End

                        IF @TimeType='1'
                        BEGIN
	                        SELECT CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk,0,DATEADD(dd, -1, getdate()) ), 6),121) EndDate
                        END

                        IF @TimeType='2'
                        BEGIN
	                        SELECT  CONVERT(nvarchar(10),dateadd(dd,-day(getdate()),dateadd(m,1,getdate())),121) EndDate
                        END

                        IF @TimeType='0'
                        BEGIN
	                        SELECT CONVERT(nvarchar(10), DATEADD(day,@BeForeDays,GETDATE()),121) EndDate
                        END                        
                        ";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType);
            DataTable dtResult = new DataTable();
            DataSource.Query(sql, p, dtResult);

            // The method returns an empty string when the type has no rows or TimeType is not 0, 1
            // or 2, because no branch produces a row. TimeType 1 gives the Sunday that closes the
            // current Monday-to-Sunday week. TimeType 2 adds a month and then subtracts today's
            // day number, so day 10 of a 30-day month gives day 30. TimeType 0 adds BeforeDays to
            // today. Dates come back as yyyy-mm-dd.
            string rlt = "";
            if (dtResult.Rows.Count > 0)
            {
                rlt = dtResult.Rows[0]["EndDate"].ToString();
            }
            return rlt;
        }

        /// <summary>
        /// 根据系统提醒类型。TypeID类型，返回时间字符
        /// </summary>
        /// <param name="wakeType"></param>
        /// <param name="TypeID">类型：1 本月 2本周</param>
        /// <returns></returns>
        public string GetContractWakeEndDate(string wakeType,string TypeID)
        {
            // Uses the same rule lookup as GetWakeEndDate, but computes dates from @EndDate, which
            // starts as today in yyyy-mm-dd form.
            string sql = @"Declare @BeForeDays int ,
		                        @TimeType bigint,
                                @EndDate varchar(20)
                        Select @BeForeDays=-1,@TimeType=-1,@EndDate=Convert(varchar(20),getdate(),23)
                        Select top 1
	                         @BeForeDays=W.BeForeDays ,
	                         @TimeType=W.TimeType 
	                        From System_WakeSetup W 
	                        Inner Join System_RoleUser R On cast (R.RoleID as varchar(50))=W.Roles and R.UserID=@UserID 
	                        Where W.WakeType=@WakeType
	                        Order By W.ID Desc 

                        IF(IsNull(@BeForeDays,-1)=-1)
                        Begin
	                        Select top 1 
	                        @BeForeDays=W.BeForeDays ,
	                        @TimeType=W.TimeType 
	                        From 
	                        System_WakeSetup W
	                        Where W.WakeType=@WakeType 
	                        Order By W.ID Desc
                        End ";

            // Only TypeID "1" changes the base date, to the first of the current month built from
            // unpadded year and month numbers. Any other TypeID, including "2", keeps today.
            if (TypeID == "1")
            { // 本月第一天
                sql += @" Select @EndDate=convert(varchar(10),Year(getdate()))+'-'+convert(varchar(10),Month(getdate()))+'-01'";
            }

            // With the first-of-month base, TimeType 2 gives the last day of that month: one month
            // later, minus one day. TimeType 0 with BeForeDays 5 gives the 6th.
            sql += @" IF @TimeType='1'
                        BEGIN
	                        SELECT CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk,0,DATEADD(dd, -1, @EndDate) ), 6),121) EndDate
                        END

                        IF @TimeType='2'
                        BEGIN
	                        SELECT  CONVERT(nvarchar(10),dateadd(dd,-day(@EndDate),dateadd(m,1,@EndDate)),121) EndDate
                        END

                        IF @TimeType='0'
                        BEGIN
	                        SELECT CONVERT(nvarchar(10), DATEADD(day,@BeForeDays,@EndDate),121) EndDate
                        END                        
                        ";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            p.addParameter("@WakeType", SqlDbType.VarChar, 50, wakeType);
            DataTable dtResult = new DataTable();
            DataSource.Query(sql, p, dtResult);

            // Empty string when no branch produced a row.
            string rlt = "";
            if (dtResult.Rows.Count > 0)
            {
                rlt = dtResult.Rows[0]["EndDate"].ToString();
            }
            return rlt;
        }
	}
}
