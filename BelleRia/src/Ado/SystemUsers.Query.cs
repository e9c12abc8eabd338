/*
 * Runs read queries on System_Users, joined to department and parameter-value lookup tables, and
 * returns the rows as a DataTable, a bool, or whatever submit returns. Most methods start from a
 * fixed SELECT that ends in "WHERE 1=1", append a caller-supplied condition fragment as raw text,
 * add a fixed ORDER BY, and pass the text to DataSource.Query. Several methods limit users through
 * System_UserDepartmentRight, keyed by the UserID member, so results depend on who that member
 * identifies. QueryCheckUser(int, long, String) binds its @ID value as a parameter, and
 * QueryOperator calls a stored procedure instead of building SQL.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using BelleRia.Base;

namespace BelleRia.Ado

{
    public partial class SystemUsers : BusinessBase
    {
        public DataTable QueryCheckUser(int F, long ID,String Condition)
        {
            // The recursive CTE starts at department @ID and then adds every department whose
            // FatherDepartmentID is already in the set, which collects the whole subtree. Only
            // case 0 uses it, and there it is put in front of the SELECT because a WITH clause
            // must open the statement.
            string CTE = @"with depart as( 
	select DepartmentID,FatherDepartmentID
	from System_department d WITH(NOLOCK)
	where d.DepartmentID=@ID
	
	union all
	
	Select 
	d.DepartmentID,d.FatherDepartmentID
	From System_department d WITH(NOLOCK)
	inner join depart d1 on d1.DepartmentID=d.FatherDepartmentID
)";
            // {0} receives the case-specific join and WHERE text, and {1} receives Condition just
            // before ORDER BY. Every case writes a WHERE, so Condition must be empty or begin with
            // AND/OR. The DR join compares against the UserID member written in as a literal, so
            // only users in departments that user has rights on come back.
            string sql = @"
SELECT 
A.UserID,A.UserName,A.Account,A.DepartmentID,A.Business,D.DepartmentName,D.AncestorName,
P.ParamValueName As PostName,f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID
FROM System_Users A WITH(NOLOCK) 
inner join  System_UserDepartmentRight DR with(nolock) ON DR.DepartmentID=A.DepartmentID and DR.UserID='" + UserID + @"'
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
left join system_paramvalue e WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5'
inner join HR_WorkCheckUsers cu WITH(NOLOCK) on a.UserID = cu.UserID 
 " + @" {0} {1}
ORDER BY d.OrderStr,P.OrderId,g.OrderID,A.OrderID,A.workDate 
";
            string Where = string.Empty;
            switch (F)
            {
                case 1:
                    // Case 1 keeps a user only when System_RoleUser has a row linking that user to
                    // role @ID.
                    sql = string.Format(sql, @" WHERE Exists(
                          Select 1 From System_RoleUser R1  WITH(NOLOCK) Where R1.RoleID =@ID And R1.UserID=A.UserID 
                        ) ", Condition);
                    break;
                case 2:
                    // Case 2 matches System_GroupList rows for group @ID through ContactID, not
                    // UserID.
                    sql = string.Format(sql, @" WHERE Exists(
                         Select 1 From System_GroupList R1  WITH(NOLOCK) Where R1.GroupID =@ID And R1.ContactID=A.UserID 
                        ) ", Condition);
                    break;
                case 0:
                    // Case 0 accepts a user when either the main department is in the subtree (JT
                    // matched) or any secondary System_UserDepartment department is in it (u
                    // matched). Example: @ID=5 with child departments 7 and 9. A user whose main
                    // department is 9 passes through JT. A user in department 3 with a secondary
                    // row for 7 passes through u.
                    sql = CTE + string.Format(sql, @"   left join depart JT On JT.DepartmentID=A.DepartmentID 
left join (select UserID from System_UserDepartment ud WITH(NOLOCK) inner join depart jt on ud.departmentID = jt.DepartmentID) u
 on a.UserID = u.UserID
                    WHERE ( JT.DepartmentID is not null or u.UserID is not null)  ", Condition);
                    break;
                case 3:
                    // Case 3 checks only department @ID itself, with no descendants. It accepts
                    // main-department users and also users listed there in System_UserDepartment.
                    sql = string.Format(sql, @" WHERE (A.DepartmentID=@ID or A.UserID in (select UserID from System_UserDepartment WITH(NOLOCK) where DepartmentID =@ID)) ", Condition);
                    break;
                case 4:
                    // Case 4 compares A.Post with @ID, so the same long parameter here carries a
                    // post value instead of an ID.
                    sql = string.Format(sql, @" WHERE A.Post = @ID ", Condition);
                    break;
            }
            DataTable dt = new DataTable();
            // 添加并附加参数
            ParameterList pl = new ParameterList();
            // Every case refers to @ID, so this single BigInt parameter serves all of them.
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 绩效考核特殊处理查询,用户应该是当前部门的人员
        /// </summary>
        /// <param name="departmentId"></param>
        /// <returns></returns>
        public DataTable findByDId(string departmentId,string UserID)
        {
            // A checkUserID above zero chooses whose department rights limit the result. Any value
            // that converts to zero or less falls back to the static SystemUsers.UserID.
            long checkUserID = PublicFuction.CNullToInt64(UserID);
            // Only users with IsDifficulty 1 or 2 are returned. DISTINCT removes repeats produced
            // by the joins, and DR limits rows to departments the chosen user has rights for.
            string sql = String.Format(@"
Select DISTINCT A.*,
e.DepartmentName as DepartmentName,e.OrderStr,b.orderId,f.OrderID,g.OrderID 
From System_Users A WITH(NOLOCK)
Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID 
left join system_paramvalue b  WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = 30
left join system_paramvalue c  WITH(NOLOCK) on a.worktype = c.paramvalue and c.paramtypeid = 28
left join system_paramvalue d  WITH(NOLOCK) on a.isDifficulty = d.paramvalue and d.paramtypeid = 31
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = 10400501
left join system_department e  WITH(NOLOCK) on a.departmentid = e.departmentid
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = 27 
Where A.isDifficulty in (1,2) ", checkUserID > 0L ? checkUserID.ToString() : SystemUsers.UserID.ToString());

            if (departmentId != null && !departmentId.Equals(""))
            {
                // Skipped for null or "". Otherwise the comma list is rebuilt by ToIdList as
                // numbers before it is placed into the IN list.
                sql += " And a.DepartmentId in( " + ToIdList(departmentId) + ")  \n";
            }
            sql += " ORDER BY e.OrderStr,b.orderId,f.OrderID,g.OrderID,a.OrderID,a.workDate  \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;



        }

        /// <summary>
        /// Splits on commas, trims spaces and then single quotes from each piece, converts each
        /// piece to Int64 and joins them again. Example: "'12', 34" splits into "'12'" and " 34",
        /// which become "12" and "34", giving "12,34".
        /// </summary>
        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = PublicFuction.CNullToInt64(parts[i].Trim().Trim('\'')).ToString();
            }
            return string.Join(",", parts);
        }



        //根据部门ID以及姓名查询人员

        public int findbyConditon(string departmentId, string userName)
        {
            // The SELECT is handed to submit with OperatorType.update, and the int that submit
            // returns is passed straight back. A departmentId of "0" counts as no department
            // filter, the same as empty.
            string sql = "SELECT * FROM " + TableName + "  WHERE 1=1 ";
            if (departmentId != null && !departmentId.Equals("") && !departmentId.Equals("0"))
            {
                sql += " AND departmentId = " + PublicFuction.CNullToInt64(departmentId);
            }
            if (userName != null && !userName.Equals(""))
            {
                // Single quotes are doubled so the name stays inside the literal. The surrounding
                // % signs match the name anywhere within userName.
                sql += " AND userName LIKE '%" + userName.Replace("'", "''") + "%' ";
            }
            return submit(sql, OperatorType.update);
        }

        //根据用户ID查询
        public int findByUser(string userId)
        {
            // When userId is null or empty no WHERE is added, so the statement covers every row of
            // TableName.
            string sql = " SELECT * FROM " + TableName;

            if (userId != null && !userId.Equals(""))
            {
                sql = sql + " WHERE userId = '" + userId.Replace("'", "''") + "'";
            }
            return submit(sql, OperatorType.update);
        }
        //验证人员ID,姓名,职务
        public bool findUser(string userId, string UserName, string PostTitle)
        {
            // Each non-empty argument is trimmed, has its quotes doubled and is ANDed in. With all
            // three empty, the result is true whenever TableName holds any row.
            string sql = " SELECT * FROM " + TableName + " Where 1=1 \n";

            if (userId != null && !userId.Equals(""))
            {
                sql = sql + " And userId = '" + userId.Trim().Replace("'", "''") + "'";
            }
            if (UserName != null && !UserName.Equals(""))
            {
                sql = sql + " And UserName = '" + UserName.Trim().Replace("'", "''") + "'";
            }
            if (PostTitle != null && !PostTitle.Equals(""))
            {
                sql = sql + " And PostTitle = '" + PostTitle.Trim().Replace("'", "''") + "'";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Matches the bool overload's userId rule but returns the rows. A null or empty userId
        /// returns the whole table.
        /// </summary>
        public DataTable findUser(string userId)
        {
            string sql = " SELECT * FROM " + TableName;

            if (userId != null && !userId.Equals(""))
            {
                sql = sql + " WHERE userId = '" + userId.Replace("'", "''") + "'";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询用户权限范围内的用户
        /// </summary>
        public DataTable findCondition(string condition)
        {
            // {0} is the UserID member, and the DR join limits rows to departments that user has
            // rights on. The R join to System_RoleUser repeats a user once per role, and DISTINCT
            // folds those repeats back to one row. The condition text is appended as given and
            // must begin with AND/OR.
            string sql = String.Format(@"
SELECT 
DISTINCT 
A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName AS BusinessName,
CASE WHEN UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID
FROM System_Users A WITH(NOLOCK)
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID 
LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
LEFT JOIN System_RoleUser R  WITH(NOLOCK) ON A.UserID = R.UserID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
WHERE 1=1 ", UserID);
            if (condition != null)
            {
                sql += condition + "\n";
            }
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable findDeparmentInStop(string condition)
        {
            // The D.Status = 0 test in WHERE drops rows where the left join found no department.
            // In practice only users whose department has Status 0 are returned.
            String sql = @"
            SELECT 
            A.*,D.DepartmentName,D.AncestorName 
            FROM System_Users A WITH(NOLOCK)
            LEFT JOIN System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
            WHERE 1=1 and D.Status = 0";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            sql += " ORDER BY d.OrderStr,A.OrderID,A.workDate,D.DepartmentName,D.AncestorName  ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable Query(string condition, string DepartmentID)
        {
            // IsOtherDepartment is 1 when the user has a System_UserDepartment row in a department
            // whose path, built as AncestorID plus its own ID plus '|', contains "|DepartmentID|".
            // Example: a department with AncestorID '|1|5|' and ID 9 gives '|1|5|9|', which
            // matches DepartmentID 5 or 9. A match covers the department or any descendant. The R
            // join can repeat users, which DISTINCT removes.
            string sql = "SELECT DISTINCT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName, CASE WHEN UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName, D.OrderStr,P.OrderId,f.OrderID,g.OrderID,Case When UD.UserID Is Null Then 0 Else 1 End As IsOtherDepartment \n" +
"FROM System_Users A WITH(NOLOCK) \n" +
" LEFT JOIN System_RoleUser R  WITH(NOLOCK) ON A.UserID = R.UserID\n" +
" LEFT JOIN System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n" +
" Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId=30 \n" +
" left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n" +
" left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n" +
" left join ( Select DISTINCT UserID From System_UserDepartment  WITH(NOLOCK) Where  DepartmentID IN(  Select DepartmentID From System_Department  WITH(NOLOCK) Where AncestorID+Convert(varchar(20),DepartmentID)+'|' Like '%|" + (DepartmentID == null ? null : DepartmentID.Replace("'", "''")) + "|%' )) UD On A.UserID=UD.UserID \n" +
" WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            // When the session holds a non-blank ManageDepartmentsID, that text goes unchanged
            // into an IN list, further limiting users by main department. Reading
            // HttpContext.Current.Session means this method needs a live web request that has
            // session state.
            if (HttpContext.Current.Session["ManageDepartmentsID"] != null && HttpContext.Current.Session["ManageDepartmentsID"].ToString().Trim().Length > 0)
            {
                sql += " And A.DepartmentID IN (" + HttpContext.Current.Session["ManageDepartmentsID"].ToString() + ") \n";
            }
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 做班下拉菜单查询
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable QueryOperator(Hashtable ht)
        {
            // Fills in @UserID from the UserID member only when the caller left it out. This
            // changes the Hashtable the caller passed in. If the key is present with a null value,
            // Hashtable.Add throws, because the key already exists.
            if (ht["@UserID"] == null) ht.Add("@UserID", UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            // The rows come from the stored procedure System_Users_OperatorQuery. Parameter names
            // in the Hashtable must match what that procedure expects.
            DataSource.RunProc("System_Users_OperatorQuery", pl, dt);
            return dt;
        }

        /// <summary>
        /// The UserID parameter hides the UserID member, so the list passed in is what filters the
        /// rows. IsWaitingJoin is returned as 0 when it is null.
        /// </summary>
        public DataTable QuerySmart(String UserID) {
            String sql = "SELECT A.UserID,A.DepartmentID,A.UserName,A.Workdate,A.BeginWorkDate, \n" +
" A.Post,A.Business,A.SalaryLevel,A.IsDifficulty,A.GradeLevel,A.probationPost,ISNULL(IsWaitingJoin,0) AS IsWaitingJoin,A.BusinessLevel \n" +
" FROM System_Users A WITH(NOLOCK) \n" +
" WHERE A.UserID IN( " + PublicFuction.FormatIN(UserID) + ")\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable QuerySmartAdv(string Condition)
        {
            // Condition is placed through {0} right after "WHERE 1=1", so it must be empty or
            // begin with AND/OR.
            String sql = String.Format("SELECT A.UserID,A.DepartmentID,A.Account,A.UserName,A.posttitle,A.Email,A.Post,A.IsDifficulty \n" +
" FROM System_Users A WITH(NOLOCK) \n" +
" WHERE 1=1 {0}\n", Condition);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable QueryBusiness(string condition)
        {
            // Returns distinct business IDs with their names, ordered by the parameter OrderID.
            // Aliases D, P, g and e are joined without being selected, so an appended condition
            // can filter on them.
            string sql = @"
                    SELECT 
                    Distinct 
                    A.Business As BusinessID,
                    f.ParamValueName As BusinessName,
                    f.OrderID 
                    FROM System_Users A WITH(NOLOCK) 
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            sql += " ORDER BY f.OrderID,a.Business";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// A general user listing with lookup names and the same ordering as the other queries, but
        /// no department-rights join. The caller's condition is the only filter.
        /// </summary>
        public DataTable Query(string condition)
        {
            string sql = @"
SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID,ISNULL(A.IsWaitingJoin,0) AS IsWaitingJoin
FROM System_Users A WITH(NOLOCK) 
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #region//查询要做班的人员
        /// <summary>
        /// 查询要做班的人员 
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="IsCheckUser">1:同时查询当前用户</param>
        /// <returns></returns>
        public DataTable QueryCheckUser(string condition, string IsCheckUser)
        {
            // The first branch takes users in HR_WorkCheckUsers whose IsCompanyCheckUser is 1. The
            // condition is added to this branch only.
            string sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM System_Users A WITH(NOLOCK) 
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                    left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    inner join HR_WorkCheckUsers cu with(nolock) on a.UserID=cu.UserID and cu.IsCompanyCheckUser=1
                    WHERE 1=1   ";
            if (condition != null)
            {
                sql += condition;
            }
            // With IsCheckUser "1", a UNION adds the UserID member when that user is in
            // HR_WorkCheckUsers with IsCompanyCheckUser 0 or null, UserStatus 1 and IsDifficulty 0
            // to 2. The caller's condition does not restrict this branch. UNION removes rows that
            // are identical across both branches, and the final ORDER BY sorts the combined
            // result.
            if (IsCheckUser == "1")
            {
                sql = sql + " union SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,g.ParamValueName as SalaryLevelName, \n" +
" CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName, \n" +
" e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,D.OrderStr,P.OrderId,f.OrderID,g.OrderID  FROM System_Users A WITH(NOLOCK)  \n" +
" Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID \n" +
" Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' \n" +
" left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n" +
" left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n" +
" left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' \n" +
" inner join HR_WorkCheckUsers cu with(nolock) on a.UserID=cu.UserID and isnull(cu.IsCompanyCheckUser,0)=0 \n" +
" WHERE A.IsDifficulty in (0,1,2) And A.UserStatus=1 and A.UserID=" + UserID;
            }
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        public DataTable QueryForSelector(string condition)
        {
            // Wide selector query. Workdays counts days from Workdate to today. CensusRegister
            // joins the state and city area names, with a missing name counted as ''. Contract
            // begin and end dates are shown only when hc.Status is 1 and are '' otherwise.
            // AssuranceInfoName splits A.AssuranceInfo on commas through f_splitstr, joins the
            // matching names with FOR XML PATH, and STUFF removes the leading comma. Example:
            // values 1,3 give ",NameA,NameB", which becomes "NameA,NameB".
            string sql = @"
                SELECT A.*,DateDiff(day,A.Workdate,GetDate()) as Workdays,
                D.SalaryDepartmentID,
                D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,P.ParamText PostNameText ,f.ParamValueName As BusinessName,
                g.ParamValueName as SalaryLevelName,n.ParamValueName as BusinessLevelName,
                CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' 
                    WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                e.ParamValueName EduLevelName,
                D.OrderStr,P.OrderId,f.OrderID,g.OrderID,
                (isnull(s.AreaName,'') + isnull(s1.AreaName,'')) AS CensusRegister,
                h.ParamValueName as GradeLevelName,h.OrderID As GradeLevelOrderID,
                D.LevelID,j.ParamValueName as LevelIDName,k.ParamValueName AS sexName,
                l.ParamValueName as EvaluationName,ED.GraduateSchool,ED.GraduateMajor,
                e1.ParamValueName as FirstchangeLevelName, m.ParamValueName as firstdegreeName,
                CONVERT(VARCHAR(20),hc.BeginDate,23) + '~' + CONVERT(VARCHAR(20),hc.EndDate,23) as ContractDate,
                p1.ParamValueName as FinanceCompanyName, p2.ParamValueName as SectionName, 
                p3.ParamValueName as RedGreenPointName,hc.ContractSubjectName,hc.ContractSubjectID, contype.paramValueName as ContractTypeName, hc.ContractType,hcv.DimissionReason,
                CP.DepartmentName AS CompanyName,p4.ParamValueName AS postTypeName,CP.DepartmentID AS CompanyID,CP.Address,
                D.LegalUnitId,LU.Name as LegalUnitName,LU.City,LU.CityName,LU.RegAddress,A.ContractDepartID,LU1.Name as ContractDepartName,
                p5.ParamValueName as GroupsTypeName,D.ManageStyle,CONVERT(VARCHAR(20),hc.SignDate,23) as ContractSignDate,
                case when hc.Status=1 then CONVERT(VARCHAR(20),hc.BeginDate,23) else '' end as ContractBeginDate,p7.ParamValueName as AreaTypeName,
                case when hc.Status=1 then CONVERT(VARCHAR(20),hc.EndDate,23) else '' end as ContractEndDate,p6.ParamValueName as WorkTypeName,
                stuff((select ','+p8.paramvalueName from system_paramvalue p8  with (nolock)  where p8.paramtypeid = '10400503' and p8.paramvalue  in (select F1 from dbo.f_splitstr(a.AssuranceInfo,','))
                for xml path ('')),1,1,'') as AssuranceInfoName
                FROM System_Users A WITH(NOLOCK) 
                Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
                left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                left join system_paramvalue h  WITH(NOLOCK) on a.GradeLevel = h.paramvalue and h.paramtypeid = '1040051170' 
                left join system_paramvalue j  WITH(NOLOCK) on D.LevelID = j.paramvalue and j.paramtypeid = '90104002' 
                left join system_paramvalue l  WITH(NOLOCK) on A.Evaluation = l.paramvalue and l.paramtypeid = '1040051180' 
                left join system_paramvalue k  WITH(NOLOCK) on A.sex = k.paramvalue and k.paramtypeid = '6' 
                left join system_paramvalue n  WITH(NOLOCK) on A.BusinessLevel = n.paramvalue and n.paramtypeid = '1040051230'
                left join system_paramvalue p1  WITH(NOLOCK) on A.FinanceCompany = p1.paramvalue and p1.paramtypeid = '1040051244' 
                left join system_paramvalue p2  WITH(NOLOCK) on A.Section = p2.paramvalue and p2.paramtypeid = '1040051252'  
                left join system_paramvalue p3  WITH(NOLOCK) on A.RedGreenPoint = p3.paramvalue and p3.paramtypeid = '1040051254'
                LEFT JOIN system_paramvalue p4 WITH(NOLOCK) on A.postType = p4.paramvalue and p4.paramtypeid = '10400532'
                LEFT JOIN system_paramvalue p5 WITH(NOLOCK) on A.GroupsType = p5.paramvalue and p5.paramtypeid = '1040051160' 
                LEFT JOIN system_paramvalue p6 WITH(NOLOCK) on A.workType = p6.paramvalue and p6.paramtypeid = '28' 
                LEFT JOIN system_paramvalue p7 WITH(NOLOCK) on A.AreaType = p7.paramvalue and p7.paramtypeid = '10402006' 
                left join System_Area s  WITH(NOLOCK) on A.State =s.AreaCode And s.ParentAreaCode='0001'
                left join System_Area s1  WITH(NOLOCK) on A.City =s1.AreaCode 
                left join HR_Education ED  WITH(NOLOCK) on A.UserID =ED.UserID and isnull(ED.IsFirstDegree,0) = 1
                left join system_paramvalue e1  WITH(NOLOCK) on ED.changeLevel = e1.paramvalue and e1.paramtypeid = '5' 
                left join system_paramvalue m  WITH(NOLOCK) on ED.degree = m.paramvalue and m.paramtypeid = '10400535' 
                left join HR_Contract_View hc  WITH(NOLOCK) on hc.UserID=A.UserID
                left join hr_changedetail_view hcv WITH(NOLOCK) on hcv.UserID=A.UserID
                left Join System_Department CP WITH(NOLOCK) on D.CompanyID=CP.DepartmentID
                left Join BCRM_Legal_Unit LU WITH(NOLOCK) on D.LegalUnitId=LU.ID
                left Join BCRM_Legal_Unit LU1 WITH(NOLOCK) on A.contractDepartID=LU1.ID
                left join system_paramValue contype WITH(NOLOCK) on hc.ContractType = contype.paramValue and contype.paramTypeId='10405011'
                WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            sql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public DataTable QueryUserTree(string condition)
        {
            // UD is the UNION of each user's main department/business pair and their
            // System_UserDepartment pairs. UNION removes identical pairs, and a user comes back
            // once for each distinct pair. BusinessName follows the business of that pair, not
            // A.Business.
            string sql = @"
                    SELECT A.*,D.DepartmentName,D.AncestorName,P.ParamValueName As PostName,f.ParamValueName As BusinessName,
                    g.ParamValueName as SalaryLevelName,
                    CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
                    e.ParamValueName EduLevelName,
                    D.OrderStr,P.OrderId,f.OrderID,g.OrderID
                    FROM System_Users A WITH(NOLOCK) 
                    Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                    Left join (SELECT A.UserID,A.DepartmentID,A.Business AS BusinessID 
		                     FROM dbo.System_Users A WITH(NOLOCK)
		                     UNION
		                     SELECT B.UserID,B.DepartmentID,B.BusinessID AS BusinessID 
		                     FROM System_UserDepartment B WITH(NOLOCK)) UD on UD.UserID = A.UserID 
                    Left join System_Department D1 WITH(NOLOCK) ON UD.DepartmentID = D1.DepartmentID
                    Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                    Left join system_paramvalue f  WITH(NOLOCK) on UD.BusinessID = f.paramvalue and f.paramtypeid = '10400501'
                    Left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
                    Left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
                    WHERE 1=1 ";
            if (condition != null)
            {
                sql += condition + "\n";
            }
            // Users with IsDifficulty 0 are listed first, ordered by CreateTime. For everyone else
            // that key is null and has no effect. Rows then sort by the paired department's
            // D1.OrderStr and the usual lookup orders, which groups each user's rows under their
            // respective departments.
            sql += @" ORDER BY  CASE WHEN A.IsDifficulty = 0 THEN 1 ELSE 2 END, 
 CASE WHEN A.IsDifficulty = 0 THEN A.CreateTime END, 
 D1.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
