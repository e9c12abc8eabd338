/*
 * Partial SystemUsers class that reads and maintains user records in SQL Server by building SQL
 * text, or calling stored procedures, and running them through BelleRia.DataSource into DataTables
 * or return codes. Read methods combine System_Users with department and System_ParamValue lookups
 * and append caller-supplied condition fragments directly after "WHERE 1=1", so those fragments
 * must begin with AND. Only QueryUserTreeByDepartment caches its result, in CacheManage. add,
 * delete and update clear department-user cache entries by a key built from the department ID. add
 * and update fill the inherited Parameters collection before calling submit, and add and delete
 * also write a history row through HistoryInsert.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.IO;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.Tools.NSCache.CacheKey;
using BelleRia.Tools.NSCache;
using System.Linq;

namespace BelleRia.Ado
{
    /// <summary>
    /// 用户表
    /// </summary>
    public partial class SystemUsers : BusinessBase
    {
        #region 获取部门及人员（包括兼职人员）面向门户（OA客户端功能使用）

        /// <summary>
        /// 获取部门及人员（包括兼职人员）面向门户
        /// </summary>
        /// <param name="ParentID">上级部门(一个或多个部门IN) 例如：ParentID='100,101'</param>
        /// <param name="AllUStatus">应用范围(1:1,2:2,3:4,4:10)</param>
        /// <param name="BusinessID">业务类型</param>
        /// <param name="Action">操作方向：alls:全部人员、own:普通人员、underlings:下级人员</param>
        /// <returns></returns>
        public NSList<SystemUsersQueryByDepartmentE> QueryUserTreeByDepartment(string ParentID, string AllUStatus, int BusinessID, string Action)
        {
            //加缓存
            string CacheKey = CacheKey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, ParentID, AllUStatus, BusinessID.ToString(), Action, UserID.ToString());
            // The cache key combines every argument with the current UserID, because the
            // "underlings" action depends on who is asking. An empty cached list counts as a miss,
            // so a department with no matching users is queried again on every call.
            NSList<SystemUsersQueryByDepartmentE> list = CacheManage.GetList<SystemUsersQueryByDepartmentE>(CacheKey);
            if (list == null || list.Count == 0)
            {
                // The UD subquery unions each user's primary department with the rows in
                // System_UserDepartment. A user who belongs to two of the requested departments
                // therefore comes back as two rows, and BusinessName is taken from each
                // membership's own BusinessID.
                string strSql = @"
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

                // Rows with IsDifficulty 0 pass only when ShowState is null or 0. Rows with any
                // other non-zero IsDifficulty pass whatever their ShowState is.
                string strWhereCondition = " AND ((A.IsDifficulty = 0 AND ISNULL(A.ShowState,0) = 0) OR ISNULL(A.IsDifficulty,'') <>0) \n";
                //总合同管理员权限
                if (new SystemParamValue().getParamValue("104001", "2").Equals("0"))
                {
                    // When this system parameter lookup returns "0", rows with IsDifficulty 3 are
                    // dropped whatever AllUStatus asks for.
                    strWhereCondition += " And A.IsDifficulty<>3 ";
                }
                // AllUStatus "1" adds no status filter at all. "2" drops IsDifficulty 3 and keeps
                // status 1 or null, "4" only drops IsDifficulty 3, and "10" is the attendance case
                // below. Any other value, and a null or empty one, keeps status 1 or null.
                if (!string.IsNullOrEmpty(AllUStatus))
                {
                    if (AllUStatus.Equals("1"))
                    {
                    }
                    else if (AllUStatus.Equals("2"))
                    {
                        strWhereCondition += " And A.IsDifficulty<>3 And IsNull(A.UserStatus,1)=1  \n";
                    }
                    else if (AllUStatus.Equals("4"))
                    {
                        strWhereCondition += " And A.IsDifficulty<>3 \n";
                    }
                    else if (AllUStatus.Equals("10"))//必签考勤人员
                    {
                        // Unlike the other branches this one requires UserStatus to be exactly 1,
                        // so rows with a null status are excluded. The user must also have a row
                        // in HR_WorkCheckUsers.
                        strWhereCondition += "  And A.IsDifficulty in (0,1,2) And A.UserStatus=1 and exists(select wu.UserID from HR_WorkCheckUsers wu with(nolock) where wu.UserID=a.UserID) \n";
                    }
                    else
                    {
                        strWhereCondition += " And IsNull(A.UserStatus,1)=1 \n";
                    }
                }
                else
                {
                    strWhereCondition += " And IsNull(A.UserStatus,1)=1 \n";
                }

                // A negative BusinessID turns the business filter off. A value of 0 also matches
                // users whose Business is null, because of the IsNull.
                if (!(BusinessID < 0))
                {
                    strWhereCondition += string.Format(" And IsNull(A.Business,0)={0}", BusinessID);
                }

                string strWhereActionCondition = "";
                //全部人员
                if (Action.Equals("alls"))
                {
                    // "alls" keeps only users with a non-empty Account. Any other value except
                    // "underlings" adds nothing here. Action must not be null, since Equals is
                    // called on it.
                    strWhereActionCondition = " And Len(A.Account)>0 \n";
                }
                //下级人员
                if (Action.Equals("underlings"))
                {
                    // Reads the current user's own row. Its UnderLings comma list goes straight
                    // into an IN clause. If the row is not found, no restriction is added.
                    DataTable tmpUserSet = new SystemUsers().Query(" And A.UserID=" + UserID);
                    if (tmpUserSet != null && tmpUserSet.Rows.Count > 0)
                    {
                        strWhereActionCondition += " And A.UserID in (" + tmpUserSet.Rows[0]["UnderLings"].ToString() + ") \n";
                    }
                }
                // The user must belong to one of the ParentID departments, either as primary
                // department or as a System_UserDepartment row. The UD membership row itself must
                // also be one of them, which keeps each user's other departments out of the
                // result.
                string strWhereTable = string.Format(@"  And A.UserID IN(
              Select A.UserID From System_Users A WITH(NOLOCK) Where A.DepartmentID IN({0})
              Union 
              Select UserID From System_UserDepartment WITH(NOLOCK) Where DepartmentID IN({0}) 
            ) AND UD.DepartmentID IN({0}) {1} {2}", PublicFuction.FormatIN(ParentID), strWhereCondition, strWhereActionCondition);

                if (strWhereTable != null) { strSql += strWhereTable + "\n"; }
    
                // Rows with a non-zero IsDifficulty sort first, because the CASE gives them 2 and
                // the order is descending. Rows with IsDifficulty 0 follow, ordered by CreateTime,
                // and the department order of each membership comes after that.
                strSql += @" ORDER BY  CASE WHEN A.IsDifficulty = 0 THEN 1 ELSE 2 END desc, 
 CASE WHEN A.IsDifficulty = 0 THEN A.CreateTime END, 
 D1.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";

                DataTable DataSource = new DataTable();
                BelleRia.DataSource.Query(strSql, null, DataSource);
                // The built list is stored even when it is empty, and then returned.
                NSList<SystemUsersQueryByDepartmentE> OutList = new NSList<SystemUsersQueryByDepartmentE>(DataSource);
                //给结果加缓存
                CacheManage.AddList<SystemUsersQueryByDepartmentE>(CacheKey, OutList);
                return OutList;
            }
            else
            {
                return list;
            }
        }
        #endregion

        /// <summary>
        /// 获取当前用户管理的人员
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryManageUsersTop(int Top, string condition)
        {
            // {2} becomes for example "Top 20" when Top is 20, and nothing when Top is 0 or less.
            // The inner join keeps only users whose primary department appears in the current
            // UserID's System_UserDepartmentRight rows.
            string strSql = string.Format(@"
SELECT 
{2}
A.UserID,
A.Sex,
A.Account,
A.UserName,
A.MobilePhone,
A.DepartmentID,
D.DepartmentName,
D.AncestorName,
P.ParamValueName As PostName,
f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
e.ParamValueName EduLevelName
FROM System_Users A WITH(NOLOCK)
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'
left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5'
WHERE 1=1 {1}
ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ", UserID,
                (string.IsNullOrEmpty(condition) ? string.Empty : condition), Top > 0 ? string.Format("Top {0}", Top) : string.Empty);
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            return DataSource;
        }

        /// <summary>
        /// 获取当前用户管理的人员
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryManageUsers(string condition)
        {
            // Same department-right filter and lookups as QueryManageUsersTop, but every
            // System_Users column is returned and there is no row limit.
            string strSql = string.Format(@"
SELECT A.*,
D.DepartmentName,
D.AncestorName,
P.ParamValueName As PostName,
f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
e.ParamValueName EduLevelName
FROM System_Users A WITH(NOLOCK)
Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'
left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5'
WHERE 1=1 {1}
ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ", UserID,
    (string.IsNullOrEmpty(condition) ? string.Empty : condition));
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            return DataSource;
        }

        /// <summary>
        /// 获取需要考勤的用户
        /// </summary>
        /// <param name="condition"></param>
        public DataTable QueryCheckUser(string condition)
        {
            // Adds an inner join to HR_WorkCheckUsers, so only users listed there are returned.
            // They must also have IsDifficulty 0 to 2 and status 1 or null.
            string strSql = string.Format(@"
                            SELECT A.*,
                            D.DepartmentName,
                            D.AncestorName,
                            P.ParamValueName As PostName,
                            f.ParamValueName As BusinessName,
                            g.ParamValueName as SalaryLevelName,
                            e.ParamValueName EduLevelName
                            FROM System_Users A WITH(NOLOCK)
                            Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID
                            Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                            Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                            left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
                            left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'
                            left join system_paramvalue e  WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5'
                            inner join HR_WorkCheckUsers cu WITH(NOLOCK) on a.UserID = cu.UserID 
                            WHERE A.IsDifficulty in (0,1,2) And IsNull(A.UserStatus,1)=1  {1}
                            ORDER BY d.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ", UserID,
                    (string.IsNullOrEmpty(condition) ? string.Empty : condition));
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            return DataSource;
        }

        /// <summary>
        /// 查找文档部门的人员
        /// </summary>
        /// <param name="condition">附加条件</param>
        /// <returns>返回结果集</returns>
        public DataTable findDocCondition(string condition)
        {
            // The LEFT JOIN to System_RoleUser yields one row per role, and DISTINCT collapses
            // them again. The join lets condition filter on R columns. Only accounts with a
            // non-empty name and status 1 are included.
            string strSql = "SELECT DISTINCT A.*,D.DepartmentName,P.ParamValueName As PostName, D.OrderStr,P.OrderId,f.OrderID,g.OrderID FROM System_Users A  WITH(NOLOCK) \n LEFT JOIN System_RoleUser R  WITH(NOLOCK) ON A.UserID = R.UserID\n LEFT JOIN System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID\n Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId=30 \n left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' \n left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' \n WHERE Len(A.Account)>0 And A.UserStatus=1 ";
            // The condition is appended before the department restriction and needs a leading AND.
            // A null condition is skipped, and an empty one adds nothing.
            if (condition != null) { strSql += condition + "\n"; }

            // Restricts the result to the current user's document departments. When the formatted
            // list is empty, no department restriction is applied.
            string DocDepartmentsID = new SystemUserPermission().getDocDepartmentsID(UserID.ToString());
            DocDepartmentsID = PublicFuction.FormatIN(DocDepartmentsID);
            if (!string.IsNullOrEmpty(DocDepartmentsID))
            {
                strSql += " And a.DepartmentID IN (" + DocDepartmentsID + ") \n";
            }
            strSql += " ORDER BY D.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ";
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            return DataSource;
        }
        /// <summary>
        /// 通用条件查找
        /// </summary>
        /// <param name="condition">附加条件</param>
        /// <param name="Power">角色限制</param>
        /// <returns>返回结果集</returns>
        public DataTable findCondition(string condition, string Power)
        {
            // Runs the three-argument overload with an empty ParameterList, so condition must not
            // refer to named parameters.
            return findCondition(condition, Power, new ParameterList());
        }
        public DataTable findCondition(string condition, string Power, ParameterList pl)
        {
            // Only the exact, case-sensitive string "YES" for Power puts the department-right
            // inner join into {1}. pl is passed to the query so that condition can use named
            // parameters.
            string strSql = string.Format(@"
SELECT DISTINCT A.*,D.DepartmentName,P.ParamValueName As PostName,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID 
FROM System_Users A WITH(NOLOCK) 
{1}
LEFT JOIN System_Department D  WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
LEFT JOIN System_RoleUser R  WITH(NOLOCK) ON A.UserID = R.UserID
Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId=30 
left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
left join system_paramvalue g  WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27'
WHERE 1=1 {0}
ORDER BY D.OrderStr,P.OrderId,f.OrderID,g.OrderID,A.OrderID,A.workDate ", !string.IsNullOrEmpty(condition) ? condition : string.Empty,
                (!string.IsNullOrEmpty(Power) && Power.Equals("YES")) ? string.Format(" Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID={0} And A.DepartmentID=DR.DepartmentID ", UserID) : string.Empty);
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, DataSource);
            return DataSource;
        }
        /// <summary>
        /// 根据工作代理人的组条件查找 参考流程中根据组条件程序
        /// </summary>
        /// <param name="Condition">附加条件</param>
        /// <returns>返回结果集</returns>
        public DataTable SearchUser(string Condition)
        {
            // No status or IsDifficulty filter is applied here. Everything beyond the joins comes
            // from Condition, which is appended as given.
            string strSql = @"
                SELECT a.Sex, A.UserID,A.UserName,A.Account,a.MobilePhone,D.DepartmentName,D.AncestorName,A.DepartmentID,
                 P.ParamValueName As PostName,f.ParamValueName As BusinessName,A.Business
                   FROM System_Users A WITH(NOLOCK)
                 Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
                 Left join System_ParamValue P  WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
                 left join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501' 
                 WHERE 1=1  ";

            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }

            strSql += " ORDER BY d.OrderStr,P.OrderId,f.OrderID,A.OrderID";
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            return DataSource;
        }


        /// <summary>
        /// 查找用户情况
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <returns>返回结果集</returns>
        public DataTable SearchUser1(string keyword)
        {
            // Passes only @UserName to the stored procedure. The other parameters used by the
            // overload below are not sent.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserName", SqlDbType.VarChar, 50, keyword);
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.RunProc("System_Users_GetByUserName_PDA", pl, DataSource);
            return DataSource;
        }
        /// <summary>
        /// A null UserStatus is sent as an empty string, and an empty rolerange is sent as an empty
        /// string. rolerange must not be null, since ToString is called on it.
        /// </summary>
        public DataTable SearchUser1(string keyword, string UserStatus, string rolerange = "", string Action = "")
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserName", SqlDbType.VarChar, 50, keyword);
            pl.addParameter("@UserStatus", SqlDbType.VarChar, -1, UserStatus != null ? PublicFuction.CStrToSqlStr(UserStatus.ToString()) : string.Empty);
            pl.addParameter("@RoleRange", SqlDbType.VarChar, -1, rolerange != "" ? PublicFuction.CStrToSqlStr(rolerange.ToString()) : string.Empty);
            pl.addParameter("@Action", SqlDbType.VarChar, -1, Action);
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.RunProc("System_Users_GetByUserName_PDA", pl, DataSource);
            return DataSource;
        }
        /// <summary>
        /// 查找所有下属及领导
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>返回结果集</returns>
        public DataTable findByManager(string userId)
        {
            // Builds a T-SQL batch in which @a holds the UnderLings list wrapped in parentheses.
            // For example, '101,102' becomes '(101,102)'. When userId is null no lookup is added,
            // so @a stays null.
            string strSql = " declare @a varchar(8000) \n";
            ParameterList pl = null;
            if (userId != null)
            {
                pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.VarChar, 50, userId);
                strSql += "  select @a ='('+IsNull(Underlings,'') +')' from System_Users  where  UserID = @UserID \n";
            }

            // An empty or missing list is replaced by '(0)', so the dynamic statement always gets
            // a valid IN list and returns only a user with ID 0, if any. Results skip IsDifficulty
            // 3 and keep status 1 or null.
            strSql += " if IsNull(@a,'') IN('','()') \nBegin \n Select @a='(0)' \nEnd \nexec ('select A.* from System_Users A WITH(NOLOCK)  \nleft join system_paramvalue f  WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = 10400501 \nleft join system_paramvalue b  WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = 30  \nwhere  IsNull(A.isdifficulty,0) Not IN (3) And IsNull(A.UserStatus,1)=1 And convert(varchar(8),A.userID) in '+ @a+ ' Order By F.OrderID,B.OrderID ') \n";
            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, DataSource);
            return DataSource;
        }
        /// <summary>
        /// 获得当前表的最新业务ID
        /// </summary>
        /// <returns></returns>
        public override long getMaxBusinessId()
        {
            // With ISNULL around MAX the query returns one row, holding 0 for an empty table. The
            // base fallback is used only when no row comes back.
            string strSql = " SELECT ISNULL(MAX(UserID),0) AS MaxID FROM " + TableName;

            DataTable DataSource = new DataTable();
            BelleRia.DataSource.Query(strSql, null, DataSource);
            if (DataSource != null && DataSource.Rows.Count > 0)
            {
                return Convert.ToInt64(DataSource.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }
        /// <summary>
        /// AttendDepartment
        /// </summary>
        /// <param name="UserIDS"></param>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        public ReturnCode AttendDepartment(string UserIDS, long DepartmentID)
        {
            // Adds a System_UserDepartment row for each listed user that exists and is not yet in
            // DepartmentID. Because rows are selected from System_Users, repeated or unknown IDs
            // add nothing extra. An empty UserIDS becomes IN(0).
            string strSql = "Insert Into System_UserDepartment(UserID,DepartmentID)" +
                "\nSelect UserID," + DepartmentID + " From System_Users Where UserID IN(" + (string.IsNullOrEmpty(UserIDS) ? "0" : PublicFuction.FormatIN(UserIDS)) + ") \n And UserID Not IN(Select UserID From System_UserDepartment Where DepartmentID=" + DepartmentID + ") \n";
            return BelleRia.DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// Move
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        public ReturnCode Move(long UserID, long DepartmentID)
        {
            // Deletes the user's System_UserDepartment rows for DepartmentID and every department
            // below it. If department 9 has AncestorID '|1|5|', the tested string is '|1|5|9|',
            // which matches a move with DepartmentID 5. System_Users.DepartmentID is not changed.
            string strSql = @"Delete System_UserDepartment Where 
  UserID=" + UserID + @" 
 And  DepartmentID IN( 
  Select DepartmentID From System_Department Where   AncestorID+Convert(varchar(20),DepartmentID)+'|' Like '%|" + DepartmentID + @"|%' 
)
";
            return BelleRia.DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 兼容之前系统
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public long DealPhoto(long UserID)
        {
            // Returns the stored PhotoID when it is non-zero. A new file ID is created only when
            // PhotoID is 0 and EmployeePicPath is set. A missing user returns 0.
            long fileId = 0;
            DataTable table = this.findUser(UserID.ToString());
            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                fileId = PublicFuction.CNullToInt64(row["PhotoID"]);
                string fname = row["EmployeePicPath"].ToString();
                if (fileId == 0 && !string.IsNullOrEmpty(fname))
                {
                    // This value becomes both the FileID of the new SystemFile record and the
                    // user's PhotoID.
                    fileId = FileUoload.GetMaxFileID;
                    // Needs a live HttpContext, because the upload folder is resolved with
                    // Server.MapPath.
                    string savePath0 = HttpContext.Current.Server.MapPath("~") + "\\upload\\user\\";
                    string savePath = new SystemParamValue().getParamValue("90100511", "7");
                    long fileSize = 0;
                    if (!string.IsNullOrEmpty(savePath))
                    {
                        if (savePath.Length > 1)
                        {
                            if (savePath.Substring(savePath.Length - 1, 1).Equals("\\")) savePath = savePath + "\\";
                        }
                    }

                    if (System.IO.File.Exists(savePath0 + fname))
                    {
                        FileStream file = System.IO.File.OpenRead(savePath0 + fname);
                        fileSize = file.Length;
                        file.Close();
                        file.Dispose();
                    }

                    Hashtable ht = new Hashtable();
                    ht.Add("FileID", fileId.ToString());
                    ht.Add("FileName", fname);
                    ht.Add("SavePath", savePath);
                    ht.Add("URL", "upload/user/" + fname);
                    ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    ht.Add("FileSize", fileSize.ToString());
                    // The file record is added before the user's PhotoID is updated.
                    new SystemFile().Add(ht);
                    Hashtable h = new Hashtable();
                    h.Add("PhotoID", fileId);
                    upInfo(h, UserID.ToString());
                }
            }
            return fileId;
        }

        /// <summary>
        /// 改变下属，违反五层原则不成功
        /// </summary>
        /// <param name="DirectSupervisor"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode AddUnderlings(string DirectSupervisor, string UserName, long UserID)
        {
            // Appends the new user's ID and name to the supervisor's comma lists. An empty list
            // takes the value without a leading comma: '' becomes '205', and '101' becomes
            // '101,205'. Calling this twice for the same user appends the entry twice.
            string strSql = @"Update System_Users 
Set 
underlings=Case When Isnull(underlings,'')='' Then @UnderlingID Else underlings+','+@UnderlingID End, 
UnderLingName=Case When Isnull(UnderLingName,'')='' Then @UnderlingName Else UnderLingName+','+@UnderlingName End 
 Where UserID=@DirectSupervisor";

            ParameterList pl = new ParameterList();
            pl.addParameter("@UnderlingID", SqlDbType.VarChar, 20, UserID.ToString());
            pl.addParameter("@UnderlingName", SqlDbType.NVarChar, -1, UserName ?? string.Empty);
            pl.addParameter("@DirectSupervisor", SqlDbType.VarChar, 50, DirectSupervisor);
            return BelleRia.DataSource.Execute(strSql, pl);
        }
        /// <summary>
        /// 添加新用到的方法
        /// @modify 添加EHRID参数
        /// </summary>
        public int add(string account, string AgentID, string password, string userName, string postTitle, string departmentID, string userStatus,
            string ValidityDate, string directSupervisor, string underlings, string underlingName, string roleId, string type,
            string departmentsName, string departmentsID, string manageDepartmentsName, string manageDepartmentsID, string DocDepartmentsID,
            string DocDepartmentsName, string accountForThirdSystem, string ShowState, string Isdifficulty, string OwnerCompanyID, string OwnerGroupID,
            string IDType, string DocSendUserNames, string DocSendUserID, string DisCountQuota, string UserUnitIds, string CertificateName,
            string MobilePhone, string IsCrossModal,string EHRID,string Email="")
        {
            // The new UserID comes from the role code generated for "10400502", with '&' removed,
            // and ConfirmRoleCode is called before the insert. Convert.ToInt64 throws if what
            // remains is not numeric.
            int returnValue = -999;
            string roleCode = PublicFuction.GetRoleCode("10400502");
            string roleNo = roleCode.Replace("&", "");
            PublicFuction.ConfirmRoleCode("10400502", "", "", "");
            long userId = Convert.ToInt64(roleNo);
            // Parameters is the inherited collection that submit reads. AgentID, underlings,
            // underlingName and CertificateName are left out when absent, and the other parameters
            // are always added.
            Parameters.addParameter("@userID", System.Convert.ToString(userId));
            Parameters.addParameter("@Account", account);
            if (!string.IsNullOrEmpty(AgentID))
            {
                Parameters.addParameter("@AgentID", AgentID);
            }
            Parameters.addParameter("@postTitle", postTitle);
            Parameters.addParameter("@Password", password);
            Parameters.addParameter("@UserName", userName);
            Parameters.addParameter("@DepartmentID", departmentID);
            Parameters.addParameter("@UserStatus", userStatus);
            // A null or empty ValidityDate is stored as null.
            if (ValidityDate != null && !ValidityDate.Equals(""))
            {
                Parameters.addParameter("@ValidityDate", ValidityDate);
            }
            else
            {
                Parameters.addParameter("@ValidityDate", null);
            }
            if (underlings != null)
            {
                Parameters.addParameter("@underlings", underlings);
            }
            if (underlingName != null)
            {
                Parameters.addParameter("@underlingName", underlingName);
            }
            SystemCompany SC = new SystemCompany();
            Parameters.addParameter("@CompanyID", SC.CompanyID.ToString());
            Parameters.addParameter("@AccountForThirdSystem", accountForThirdSystem);
            Parameters.addParameter("@ShowState", ShowState);
            Parameters.addParameter("@Isdifficulty", Isdifficulty);
            Parameters.addParameter("@OwnerCompanyID", OwnerCompanyID);
            Parameters.addParameter("@OwnerGroupID", OwnerGroupID);
            Parameters.addParameter("@IDType", IDType);
            Parameters.addParameter("@DocSendUserNames", DocSendUserNames);
            Parameters.addParameter("@DocSendUserID", DocSendUserID);
            Parameters.addParameter("@DisCountQuota", DisCountQuota);
            Parameters.addParameter("@MobilePhone", MobilePhone);
            Parameters.addParameter("@IsCrossModal", IsCrossModal);
            Parameters.addParameter("@EHRID",EHRID);
            if (CertificateName != null)
            {
                Parameters.addParameter("@CertificateName", CertificateName);
            }
            Parameters.addParameter("@Email", Email);
            // The insert is submitted with Json logging. The follow-up steps below run only when
            // it returns a positive value.
            returnValue = submit(OperatorType.Insert, LoggerType.Json);
            if (returnValue > 0)
            {
                // The cache is cleared with a key built from the department ID alone, unlike the
                // multi-part keys QueryUserTreeByDepartment builds. Which entries are removed
                // depends on how DeleteLike matches that key.
                List<string> cacheKeys = new List<string>();
                string deptUserCacheKey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, departmentID);
                cacheKeys.Add(deptUserCacheKey);
                CacheManage.DeleteLike(cacheKeys);//清除部门人员对应的缓存
                // The new user is added to a supervisor's underling lists only when
                // directSupervisor converts to a number greater than 0.
                if (PublicFuction.CNullToInt64(directSupervisor) > 0)
                {
                    this.AddUnderlings(directSupervisor, userName, userId);
                }
                // returnValue is overwritten with the role-assignment code. If the permission add
                // then returns 0 or less, that code is returned instead of the new user ID, even
                // though the user row already exists.
                returnValue = new SystemRoleUser().add(roleId, Convert.ToString(userId)).Code;
                int r = new SystemUserPermission().add(Convert.ToString(userId), type, directSupervisor, departmentsName, departmentsID,
                    manageDepartmentsName, manageDepartmentsID, DocDepartmentsID, DocDepartmentsName, UserUnitIds: UserUnitIds);
                if (r > 0)
                {
                    // A failed history insert returns its negative code. Otherwise the method
                    // returns the new user ID converted to int.
                    ReturnCode rc = this.HistoryInsert(userId, "", "", EUserHistoryChangeType.Create, "", "");
                    if (rc.Code < 0)
                    {
                        return rc.Code;
                    }
                    return PublicFuction.CNullToInt((Object)userId);
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 删除用户（逻辑删除）
        /// </summary>
        /// <param name="id">用户ID</param>
        /// <returns>是否成功\数据</returns>
        public ReturnCode delete(long Id)
        {
            // Loads the user into the inherited Datatable before the procedure runs. That row
            // supplies the department for cache clearing after the delete.
            this.findByUser(Id.ToString());
            DataTable dt = new DataTable();
            ParameterList plist = new ParameterList();
            plist.addParameter("@DelID", System.Data.SqlDbType.BigInt, 0, Id);
            plist.addParameter("@IP", System.Data.SqlDbType.VarChar, 200, UserHostAddress);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            // The procedure receives the deleted ID, the client address and the operator's UserID.
            // Data2Code then derives the code from the returned table, and the history row is
            // written only when that code is positive.
            ReturnCode rCode = BelleRia.DataSource.RunProc("System_Users_DelUser", plist, dt);
            rCode = PublicFunction.Data2Code(dt, ref rCode);
            if (rCode.Code > 0)
            {
                rCode = this.HistoryInsert(Id, "", "", EUserHistoryChangeType.Delete, "", "");
            }
            // The department cache is cleared whenever the pre-delete row was found, even if the
            // delete failed.
            if (Datatable != null && Datatable.Rows.Count > 0)
            {
                string deptid = PublicFuction.CNullToStr(Datatable.Rows[0]["departmentID"]);
                List<string> cacheKeys = new List<string>();
                string deptUserCacheKey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, deptid);
                cacheKeys.Add(deptUserCacheKey);
                CacheManage.DeleteLike(cacheKeys);//清除部门人员对应的缓存
            }
            return rCode;
        }
        /// <summary>
        /// Join
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode Join(long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            // The operator ID is read from Session["UserID"]. This throws when there is no session
            // or the key is missing.
            pl.addParameter("@AUserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
            return BelleRia.DataSource.RunProc("HR_User_Join", pl);
        }
        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int emptyPWD(long userID, long opUserID)
        {
            // Resets the password to the fixed value "123456" with the current time, passes 2 and
            // the operator to UpdatePassword, and returns its Code.
            return UpdatePassword(userID, "123456", System.DateTime.Now, 2, opUserID).Code;
        }

        /// <summary>
        /// Same as the overload above, but with a password chosen by the caller.
        /// </summary>
        public int emptyPWD(long userID, long opUserID, string pwd)
        {
            return UpdatePassword(userID, pwd, System.DateTime.Now, 2, opUserID).Code;
        }
        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="account">登陆名称</param>
        /// <param name="password">登陆密码</param>
        /// <param name="userName">用户名称</param>
        /// <param name="departmentID">所属部门ID</param>
        /// <param name="id">用户ID</param>
        /// <returns>是否成功\数据</returns>
        public int update(string account, string password, string userName, string departmentID, string userStatus, string underlings, string underlingName, string id)
        {
            //修改前，获取原来保存的部门ID
            this.findById(id);
            // Reads the current department before Parameters are filled, so the cache keys for
            // both the old and the new department can be cleared. When the row is not found the
            // old key is built from null.
            string OldDepertmentID = Datatable != null && Datatable.Rows.Count > 0 ? PublicFuction.CNullToStr(Datatable.Rows[0]["departmentID"]) : null;

            Parameters.addParameter("@Account", account);
            Parameters.addParameter("@Password", password);
            Parameters.addParameter("@UserName", userName);
            if (departmentID != null)
            {
                Parameters.addParameter("@DepartmentID", departmentID);
            }
            Parameters.addParameter("@UserStatus", userStatus);
            if (underlings != null) Parameters.addParameter("@underlings", underlings);
            if (underlingName != null) Parameters.addParameter("@underlingName", underlingName);
            // The row is picked by the ID condition built from the numeric conversion of id. The
            // @DepartmentID, @underlings and @underlingName parameters are sent only when their
            // values are not null.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));

            List<string> cacheKeys = new List<string>();
            if (departmentID != null)
            {
                string deptUserCacheKey1 = KeyRule.GenKey(SystemCacheKey.DepartmentUser, departmentID);
                cacheKeys.Add(deptUserCacheKey1);
            }
            string deptUserCacheKey = KeyRule.GenKey(SystemCacheKey.DepartmentUser, OldDepertmentID);
            cacheKeys.Add(deptUserCacheKey);
            // The caches are cleared before submit runs, so they are cleared whether or not the
            // update succeeds.
            CacheManage.DeleteLike(cacheKeys);//清除部门人员对应的缓存
            return submit(OperatorType.Update);
        }
    }
}
