/*
 * Reads and writes roles in System_Roles and the tables tied to them. Lookups build T-SQL text and
 * fill a new DataTable through DataSource.Query. Inserts and updates stage values in the inherited
 * Parameters list and then call submit with an operator type. Deletes, copies and post changes run
 * a batch through DataSource.Execute or a stored procedure. New RoleID values come from
 * getMaxBusinessId plus one, so add and Copy rely on it. DataSyncRolesPostSetting and
 * DataSyncRolesPostRight repeat their work on each other database from DBAccessPageUrl when the
 * UsingDBAccess app setting is "1".
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Collections;
using BelleRia.Base;
using System.Configuration;
using BelleRia.Ado;

namespace BelleRia.Ado
{
    /// <summary>
    /// The table name given to the base class becomes base.TableName, which getMaxBusinessId reads
    /// and the generic submit calls act on.
    /// </summary>
    public class SystemRoles : BusinessBase
    {
        public SystemRoles()
            : base("System_Roles")
        {
        }

        /// <summary>
        /// Passes the find operator to the base submit and returns whatever that call returns.
        /// </summary>
        public override int findAll()
        {
            return submit(BusinessBase.OperatorType.find);
        }

        //根据条件取得角色
        public DataTable query(string Condition)
        {
            // The "Where 1=1" lets Condition be appended as raw text, so a non-empty Condition
            // must start with a connector such as " and ...". It is placed straight before the
            // Order By.
            string TSQL = " Select A.* From System_Roles A WITH(NOLOCK) Where 1=1 ";

            // A null Condition returns every role, ordered by OrderID.
            if (Condition != null)
                TSQL += Condition;

            TSQL += " Order By A.OrderID ";

            DataTable dataTable = new DataTable();

            // No parameters are passed here, so any values must already be written into Condition.
            // Query fills dataTable in place.
            DataSource.Query(TSQL , null, dataTable);
            return dataTable;
        }
        //加左连接职位
        public DataTable query2(string Condition)
        {
            // Returns each role with its creator's UserName, DepartmentName, a display name, the
            // joined post names, the home page name and a label for HouseRight.
            string TSQL = " select A.*,U.UserName,B.DepartmentName,case isnull(B.DepartmentName,'') when '' then A.RoleName else \n";
            // For company 2 the display name is always the bare RoleName. Otherwise it is
            // "Department-Role"; for example department "Sales" and role "Lead" give "Sales-Lead".
            // A null or empty department falls to the first CASE branch and shows RoleName in both
            // cases.
            if(new SystemCompany().CompanyID == 2)
            {
                TSQL +=" A.RoleName end as DepartmentRoleName, \n";
            }else
            {
                TSQL += " (B.DepartmentName + '-' + A.RoleName ) end as DepartmentRoleName, \n";
            }
            // The FOR XML list in K ends with a comma, which Left(...,Len-1) removes:
            // "Clerk,Guard," becomes "Clerk,Guard". A null or empty value is returned unchanged,
            // so Len-1 is never applied to it.
            TSQL += " CASE WHEN ISNULL(K.PostName,'')='' THEN K.PostName ELSE Left(K.PostName,Len(K.PostName)-1) END AS PostName, \n";
            // HouseRight codes '1' to '4' map to fixed text labels. Any other value, including
            // NULL, gives an empty string.
            TSQL += " P.ParamValueName HomePageName,CASE WHEN ISNULL(A.HouseRight,'')='1' THEN '全部' \n";
            TSQL += " WHEN ISNULL(A.HouseRight,'')='2' THEN '所在分子公司' \n";
            TSQL += " WHEN ISNULL(A.HouseRight,'')='3' THEN '所在项目' \n";
            TSQL += " WHEN ISNULL(A.HouseRight,'')='4' THEN '自定义' \n";
            TSQL += " ELSE '' END AS HouseRightName \n";
            TSQL += "from System_Roles A \n";
            TSQL += "left join System_Department B  WITH (NOLOCK) on A.DepartmentID = B.DepartmentID \n";
            // Home page names are the System_ParamValue rows of type '100' whose ParamValueID
            // equals A.HomePage.
            TSQL += "left join System_ParamValue P  WITH (NOLOCK) on P.ParamTypeID='100' And ParamValueID=A.HomePage \n";
            TSQL += "left join System_Users U WITH (NOLOCK) on A.CreateUserID=U.UserID \n";
            // Derived table K gives one row per role. Its correlated subquery joins that role's
            // System_RolesPost rows to post names of param type '30', orders them by OrderId then
            // ParamValue, and FOR XML PATH('') folds them into one string.
            TSQL += "LEFT JOIN ( \n";
            TSQL += "    SELECT (SELECT B.ParamValueName +','  \n";
            TSQL += "            FROM System_RolesPost T \n";
            TSQL += "            Left Join dbo.System_ParamValue B WITH (NOLOCK) ON T.PostID = B.ParamValue AND B.ParamTypeID='30' \n";
            TSQL += "            WHERE T.RoleID=A.RoleID	 \n";
            TSQL += "            Order By B.OrderId,B.ParamValue  \n";
            TSQL += "            FOR XML PATH('')) AS PostName,A.RoleID FROM dbo.System_Roles A WITH (NOLOCK) \n";
            TSQL += "   )K ON A.RoleID = K.RoleID \n";

            // Condition is appended after this line and may refer to the aliases A, B, P, U and K.
            TSQL += "Where 1=1 ";

            if (Condition != null)
                TSQL += Condition;

            TSQL += " order by A.OrderID ";

            DataTable dataTable = new DataTable();

            DataSource.Query(TSQL, null, dataTable);
            return dataTable;
        }

        //根据条件取得角色
        public DataTable query(string Condition, string DepartmentID)
        {
            // This overload adds DepartmentName and can filter on a department.
            string TSQL = " Select A.*,B.DepartmentName From System_Roles A WITH(NOLOCK) left join System_Department B WITH(NOLOCK) on A.DepartmentID = B.DepartmentID Where 1=1 ";

            ParameterList ppl = new ParameterList();
            // An empty DepartmentID skips the filter. DepartmentID must not be null, because
            // Equals is called on it.
            if (!DepartmentID.Equals(string.Empty))
            {
                TSQL = TSQL + " and A.DepartmentID = @DepartmentID ";
                // The department is bound as a VarChar(50) parameter, while Condition is still
                // appended as text.
                ppl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, DepartmentID);
            }

            if (Condition != null)
                TSQL += Condition;

            TSQL += " order by A.OrderID";

            DataTable dataTable = new DataTable();

            DataSource.Query(TSQL , ppl, dataTable);
            return dataTable;
        }

        //取得MaxID
        public override long getMaxBusinessId()
        {
            // ISNULL(...,0) makes an empty table return 0, so the first role added gets RoleID 1.
            string TSQL = " SELECT ISNULL(MAX(roleId),0) AS MaxID FROM " + base.TableName;

            DataTable dataTable = new DataTable();

            DataSource.Query(TSQL , null, dataTable);
            // If no row comes back, the base class result is used.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // ItemArray[0] is the single MaxID column.
                return Convert.ToInt64(dataTable.Rows[0].ItemArray[0]);
            }
            else
                return base.getMaxBusinessId();
        }

        //复制角色
        public ReturnCode Copy(long Id)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                // Copy builds one batch. It reads the source row by surrogate ID and adds the copy
                // suffix to its name. Then it raises @i until no other row has that name. For
                // example, if the suffixed name is already taken, @i becomes 2 and the digit 2 is
                // appended, then 3, and so on.
                string Sql = " --判断角色名称是否已经存在 \n" +
                    "Declare @i int,@RoleName varchar(500),@RoleID int,@RoleIDNew int \n" +
                    "select @i = 1,@RoleName=RoleName+'-复制',@RoleID=RoleID from System_Roles where ID="+Id+" \n" +
                    "select @RoleIDNew = "+(this.getMaxBusinessId() + 1)+" \n" +
                    "While Exists( \n" +
                    "	Select 1 From System_Roles Where RoleName=@RoleName+case when isnull(@i,0)<=1 then '' else convert(varchar,@i) end And ID<>"+Id+" \n" +
                    ") \n" +
                    "Begin \n" +
                    "	Select @i=IsNull(@i,0)+1 \n" +
                    "End \n" +
                    "Select @RoleName=@RoleName+case when isnull(@i,0)<=1 then '' else convert(varchar,@i) end \n" +
                    "";

                // Copies the role row with fresh Create and Modified dates. HouseRight and
                // CreateUserID are not in the column list, so the copy does not carry them.
                Sql += "Insert Into System_Roles(RoleID,RoleName,Description,CreateDate,ModifiedDate,Status,HomePage,DepartmentID,ShowMode,OrderID) \n" +
                    " Select @RoleIDNew,@RoleName,Description,GetDate(),GetDate(),Status,HomePage,DepartmentID,ShowMode,OrderID \n" +
                    " From System_Roles Where ID = " + Id + " \n";


                // Menu rights are read under the source's RoleID, captured in @RoleID, and written
                // under the new RoleID.
                Sql += "Insert Into System_RoleRight(RoleID,MenuID,MenuRight,ViewRight) \n" +
                    " Select @RoleIDNew,MenuID,MenuRight,ViewRight \n" +
                    " From System_RoleRight Where RoleID = @RoleID \n";

                // Execute's ReturnCode is returned as it is. Any exception becomes Code -100 with
                // the exception message as Summary.
                return DataSource.Execute(Sql , null);
            }
            catch (Exception ex)
            {
                returnCode.Code = -100;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
        }

        //增加记录
        public int add(string roleName, string description, string status)
        {
            // Each add overload takes max RoleID + 1 as the new id and stages its values in
            // Parameters before submit. createDate joins the short date and long time strings, so
            // its format follows the current culture.
            long maxBusinessId = this.getMaxBusinessId() + 1;
            Parameters.addParameter("@roleId", System.Convert.ToString(maxBusinessId));
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@createDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            
            return submit(BusinessBase.OperatorType.add);
        }

        //增加记录
        public int add(string roleName, string description, string status, string homePage)
        {
            // Same as the three-argument add, plus homePage.
            long maxBusinessId = this.getMaxBusinessId() + 1;
            Parameters.addParameter("@roleId", System.Convert.ToString(maxBusinessId));
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@homePage", homePage);
            Parameters.addParameter("@createDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));

            return submit(BusinessBase.OperatorType.add);
        }

        //增加记录
        public int add(string roleName, string description, string status, string homePage,string departmentID, string OrderID, string HouseRight)
        {
            // The fullest add overload. It also sets department, OrderID, HouseRight and the
            // creator's id, and asks submit to log with LoggerType.system.
            long maxBusinessId = this.getMaxBusinessId() + 1;
            Parameters.addParameter("@roleId", System.Convert.ToString(maxBusinessId));
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@departmentID", departmentID);
            Parameters.addParameter("@homePage", homePage);
            Parameters.addParameter("@createDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));

            // An empty OrderID leaves the parameter out, so the insert does not set that column.
            if (OrderID != "")
                Parameters.addParameter("@OrderID", OrderID);
            Parameters.addParameter("@HouseRight", HouseRight);
            // The creator is the static SystemUsers.UserID, meaning the current user.
            Parameters.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            return submit(BusinessBase.OperatorType.add, BusinessBase.LoggerType.system);
        }

        //删除记录
        public int delete(long Id)
        {
            try
            {
                ParameterList ppl = new ParameterList();
                // Resolves the role's RoleId from the surrogate Id. It then deletes the rows keyed
                // by that RoleId in four linked tables, and deletes the role row last so @RoleId
                // can still be read while the others are removed.
                string TSQL = " declare @RoleId int \n" +
                    " select @RoleId = RoleId from System_Roles where Id = @DelID \n" +
                    " delete from System_RoleDesk where RoleID = @RoleId \n" +
                    " delete from System_RoleSpecialValue where RoleID = @RoleId \n" +
                    " delete from System_RoleChargeItem where RoleID = @RoleId \n" +
                    " delete from System_UserRoleRight where RoleID = @RoleId \n" +
                    " delete from System_Roles where Id =@DelID \n" +
                    "";
                // Id is bound as BigInt. An Id with no match leaves @RoleId NULL, so no rows are
                // deleted.
                ppl.addParameter("@DelID", SqlDbType.BigInt, 0, Id);

                // Returns Execute's Code. Any exception returns -100 instead.
                return DataSource.Execute(TSQL,ppl).Code;
            }
            catch
            {
                return -100;
            }
        }

        //变更记录
        public int update(string roleName, string description, string status, long id)
        {
            // The update overloads match rows on the surrogate ID, not on RoleID, and stamp
            // modifiedDate in the same culture-dependent format used by add.
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@modifiedDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            
            // The condition is plain text; for example, id 42 gives "ID=42".
            Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));

            return submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.system);
        }

        //变更记录
        public int update(string roleName, string description, string status, string homePage, long id)
        {
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@homePage", homePage);
            Parameters.addParameter("@modifiedDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));

            Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));

            return submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.system);
        }

        //变更记录 根据Hash表
        public int update(System.Collections.Hashtable ht, long id)
        {
            // Each Hashtable key is used as the parameter name, and each value is passed through
            // CStrToSqlStr. A null value would throw on ToString before submit runs.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            while (myEnumerator.MoveNext())
            {
                Parameters.addParameter(myEnumerator.Key.ToString(), PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()));
            }

            Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));

            return submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.system);
        }

        //变更记录
        public int update(string roleName, string description, string status, string homePage, string departmentID, string OrderID, long id,string HouseRight)
        {
            Parameters.addParameter("@roleName", roleName);
            Parameters.addParameter("@description", description);
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@departmentID", departmentID);
            Parameters.addParameter("@homePage", homePage);
            Parameters.addParameter("@modifiedDate", PublicFuction.CNullToStr(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString()));
            // Unlike add, an empty OrderID here writes NULL, which clears the stored order.
            if (OrderID != "")
                Parameters.addParameter("@OrderID", OrderID);
            else
                Parameters.addParameter("@OrderID", (string)null);
            Parameters.addParameter("@HouseRight", HouseRight);
            Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));

            return submit(BusinessBase.OperatorType.update, BusinessBase.LoggerType.system);
        }

        public DataTable GetSpecialRole(string typeid, long userid)
        {
            // Returns the TypeValue of every special-value row for typeid that belongs to a role
            // the user holds. There is one row per matching role value.
            string sql = @"
SELECT  TypeValue
FROM    dbo.System_RoleSpecialValue a with(nolock) 
        LEFT JOIN System_RoleUser b with(nolock) ON a.RoleID = b.RoleID
WHERE   b.UserID = @userid
        AND TypeID = @typeid";
            ParameterList ppl = new ParameterList();
            ppl.addParameter("@userid", SqlDbType.BigInt, 0, userid);
            ppl.addParameter("@typeid", SqlDbType.VarChar, 0, typeid);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql.ToString(), ppl, dataTable);
            return dataTable;
            
        }

        /// <summary>
        /// True as soon as any of the current user's values for typeid is exactly "1". With no
        /// rows, or no "1", it returns false.
        /// </summary>
        public bool SpecialRole(string typeid)
        {
            DataTable dataTable = this.GetSpecialRole(typeid, SystemUsers.UserID);
            bool flag = false;
            foreach (DataRow dataRow in dataTable.Rows)
            {
                if (dataRow[0].ToString() == "1")
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// 获取自定义类型值,用于单据权限控制
        /// </summary>
        /// <param name="TypeID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable GetSpecialRoleTypeValue(string TypeID, string UserID)
        {
            // Lists the user's special values for one type with the type name, ordered by value.
            // TypeValue is ISNULL'd to an empty string.
            string sql = @"select isnull(b.TypeValue,'') as TypeValue,b.TypeID,a.TypeName 
                            from System_RoleSpecialTypeName a with(nolock) 
                            left join System_RoleSpecialValue b with(nolock) on b.TypeID = a.TypeID  
                            where a.TypeID=@TypeID AND b.RoleID IN (SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID=@UserID )
                            ORDER BY  b.TypeValue";

            ParameterList ppl = new ParameterList();
            ppl.addParameter("@TypeID", SqlDbType.BigInt, 0, TypeID);
            ppl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            DataTable dataTable = new DataTable();
            DataSource.Query(sql.ToString(), ppl, dataTable);

            // Returns null rather than an empty table when nothing matches, so callers must check
            // for null.
            if(dataTable!=null&&dataTable.Rows.Count>0)
            {
                return dataTable;
            }

            return null;

        }

        /// <summary>
        /// Builds a string of the form "names&amp;ids". The first query fills the comma-joined post
        /// names, and the second fills the comma-joined PostIDs, each with its trailing comma
        /// removed by LEFT(...,LEN-1).
        /// </summary>
        public string queryPost(string RoleID)
        {
            string TSQL = "SELECT LEFT(B.PostName,LEN(B.PostName)-1) AS PostName FROM (SELECT (SELECT B.ParamValueName +','  \n" +
            "            FROM System_RolesPost T \n" +
            "            Left Join dbo.System_ParamValue B ON T.PostID = B.ParamValue AND B.ParamTypeID='30' \n" +
            "            WHERE T.RoleID=@RoleID \n" +
            "            Order By B.OrderId,B.ParamValue  \n" +
            "            FOR XML PATH('')) AS PostName,A.RoleID FROM dbo.System_Roles A) B \n";

            ParameterList ppl = new ParameterList();
            // A null RoleID is sent as an empty string.
            ppl.addParameter("@RoleID", SqlDbType.VarChar, 50, RoleID ?? string.Empty);
            DataTable dataTable = new DataTable();
            DataSource.Query(TSQL, ppl, dataTable);

            string reStr = "";
            if (dataTable.Rows.Count > 0)
            {
                reStr = dataTable.Rows[0]["PostName"].ToString() ;
            }

            // The second query joins the raw PostID values of System_RolesPost for the role, in
            // the order the server returns them.
            TSQL = "SELECT LEFT(B.PostID,LEN(B.PostID)-1) AS PostID FROM (SELECT(SELECT T.PostID +','  \n" +
            "            FROM System_RolesPost T \n" +
            "            WHERE T.RoleID=@RoleID \n" +
            "            FOR XML PATH('')) AS PostID ) B \n";

            ppl = new ParameterList();
            ppl.addParameter("@RoleID", SqlDbType.VarChar, 50, RoleID ?? string.Empty);
            DataSource.Query(TSQL, ppl, dataTable);
            // The "&" is always appended, so the result still has the separator when either part
            // is empty.
            reStr = reStr + "&";
            if (dataTable.Rows.Count > 0)
            {
                reStr = reStr + dataTable.Rows[0]["PostID"].ToString();
            }
            return reStr;
        }

        /// <summary>
        /// Replaces a role's posts: it deletes all of the role's rows, then inserts one row per
        /// item that f_splitstr gets from splitting PostID on commas. An empty PostID only deletes,
        /// which clears the role's posts. PostID must not be null, because its Length is read.
        /// </summary>
        public int DataSyncRolesPostSetting(string RoleID,string PostID)
        {
            ReturnCode rc = new ReturnCode();
            int flag = 0;
            string tsql = "";

            tsql = "DELETE FROM System_RolesPost WHERE RoleID=@RoleID \n";

            ParameterList ppl = new ParameterList();
            // RoleID is converted to Int64 by CNullToInt64 before it is bound.
            ppl.addParameter("@RoleID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RoleID));

            if (PostID.Length>0)
            {
                tsql += @"INSERT INTO System_RolesPost(RoleID,PostID,CreateUserID)
                            SELECT @RoleID,A.F1,@UserID FROM (SELECT F1 FROM dbo.f_splitstr(@PostID,',')) A";
                ppl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                // A size of -1 binds PostID as varchar(max), so long lists are not cut off.
                ppl.addParameter("@PostID", SqlDbType.VarChar, -1, PostID);
            }
            
            // Only positive Codes are added to flag. The return value is the sum over the local
            // run and every remote run.
            rc = DataSource.Execute(tsql, ppl);
            if(rc.Code>0)
            {
                flag = flag + rc.Code;
            }

            //分公司和项目管理版同步
            if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null &&
                System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                // Each DBAccess entry holds an encrypted connection string. It is decrypted and
                // skipped when it equals SysConfig.ConnectionString, so the local database is not
                // written a second time.
                DBAccess[] dbAccessArr = new DBAccessPageUrl().GetDBAccessAll();
                string ConnectionString = string.Empty;


                foreach (DBAccess item in dbAccessArr)
                {
                    ConnectionString = PublicFuction.Decrypt(item.ConnStr);
                    if (ConnectionString != SysConfig.ConnectionString)
                    {
                        SqlConnection conn = new SqlConnection(ConnectionString);
                        // The same tsql is sent to each target with a new ParameterList that has
                        // the same values. The parameters depend on whether PostID is empty, just
                        // as the batch text does.
                        ppl = new ParameterList();
                        ppl.addParameter("@RoleID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RoleID));

                        if (PostID.Length > 0)
                        {
                            ppl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                            ppl.addParameter("@PostID", SqlDbType.VarChar, -1, PostID);
                        }
                        
                        // This Execute overload runs the batch on the given SqlConnection instead
                        // of the default one.
                        rc = DataSource.Execute(conn,tsql, ppl);
                        if (rc.Code > 0)
                        {
                            flag = flag + rc.Code;
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Runs the System_RolesPostRight procedure with the old and new department and post, the
        /// affected user UUserID, and the current user. It then repeats the call on each other
        /// configured database.
        /// </summary>
        public int DataSyncRolesPostRight(string OldDepartmentID, string NewDepartmentID, string OldPostID, string NewPostID, string UUserID)
        {
            ReturnCode rc = new ReturnCode();
            int flag = 0;
            ParameterList ppl = new ParameterList();
            ppl.addParameter("@OldDepartmentID", SqlDbType.VarChar,50, OldDepartmentID);
            ppl.addParameter("@NewDepartmentID", SqlDbType.VarChar, 50, NewDepartmentID);
            ppl.addParameter("@OldPostID", SqlDbType.VarChar, 50, OldPostID);
            ppl.addParameter("@NewPostID", SqlDbType.VarChar, 50, NewPostID);
            ppl.addParameter("@UUserID", SqlDbType.BigInt, 0,UUserID);
            ppl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dataTable = new DataTable();
            // The local RunProc result is not kept, so flag counts only the positive Codes from
            // the remote runs.
            DataSource.RunProc("System_RolesPostRight", ppl);

            //分公司和项目管理版同步
            if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null &&
                System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccess[] dbAccessArr = new DBAccessPageUrl().GetDBAccessAll();
                string ConnectionString = string.Empty;


                foreach (DBAccess item in dbAccessArr)
                {
                    ConnectionString = PublicFuction.Decrypt(item.ConnStr);
                    if (ConnectionString != SysConfig.ConnectionString)
                    {
                        // A fresh parameter list is built for each target database, with the same
                        // six values as the local call.
                        SqlConnection conn = new SqlConnection(ConnectionString);
                        ppl = new ParameterList();
                        ppl.addParameter("@OldDepartmentID", SqlDbType.VarChar,50, OldDepartmentID);
                        ppl.addParameter("@NewDepartmentID", SqlDbType.VarChar, 50, NewDepartmentID);
                        ppl.addParameter("@OldPostID", SqlDbType.VarChar,50, OldPostID);
                        ppl.addParameter("@NewPostID", SqlDbType.VarChar,50, NewPostID);
                        ppl.addParameter("@UUserID", SqlDbType.BigInt, 0, UUserID);
                        ppl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                        // This overload takes the connection and the shared dataTable. Only
                        // rc.Code is read from it here.
                        rc = DataSource.RunProc(conn, "System_RolesPostRight", ppl, dataTable);
                        if (rc.Code > 0)
                        {
                            flag = flag + rc.Code;
                        }
                    }
                }
            }

            // Returns 0 when UsingDBAccess is not "1" or no remote run returns a positive Code.
            return flag;
        }
    }
}
