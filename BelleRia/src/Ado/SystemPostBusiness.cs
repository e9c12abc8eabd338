/*
 * Reads and writes the post, business and grade level setup kept in System_PostBusiness,
 * System_PostBusinessDetail and the grade level tables. Queries return DataTables and writes
 * return ReturnCode. Display names come from System_ParamValue, with one join per kind of code and
 * each join filtered by a fixed ParamTypeID. The tree methods drill down from group type to post
 * to business to grade level, and each level's HasChild column checks the table the next level
 * reads. Most queries splice a raw SQL Condition into their text, so it must start with AND and
 * use that statement's aliases.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
namespace BelleRia.Ado
{
    /// <summary>
    /// 岗位业务配置
    /// </summary>
    public class SystemPostBusiness : BusinessBase
    {
        /// <summary>
        /// Only the table name is passed to BusinessBase; this class keeps no fields of its own.
        /// </summary>
        public SystemPostBusiness()
            : base("System_PostBusiness")
        {

        }
        /// <summary>
        /// 岗位业务 配置 查询
        /// </summary>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Posts drive the result. The left joins keep a post that has no detail rows (its B
            // columns are null), and keep a business that has no grade level row (GradeLevelID is
            // null). So a post yields one row per business per grade level, or one row of nulls.
            String strSql = @"SELECT A.PostID,A.GroupsTypeID,B.ID,B.CreateUserID,B.CreateDateTime,B.BusinessID,C.GradeLevelID,
                            P1.ParamValueName AS PostName,P2.ParamValueName AS BusinessName,
                            P3.ParamValueName AS GroupsTypeName,P4.ParamValueName AS BelongSystemName,
                            P5.ParamValueName AS GradeLevelName,U.UserName
                            FROM System_PostBusiness A WITH(NOLOCK) 
                            LEFT JOIN System_PostBusinessDetail B  WITH(NOLOCK) ON A.PostID = B.PostID
                            LEFT JOIN System_BusinessGradeLevel C  WITH(NOLOCK) ON B.BusinessID = C.BusinessID
                            LEFT JOIN dbo.System_ParamValue P1  WITH(NOLOCK) ON A.PostID = P1.ParamValue AND P1.ParamTypeID='30'
                            LEFT JOIN dbo.System_ParamValue P2  WITH(NOLOCK) ON B.BusinessID = P2.ParamValue AND P2.ParamTypeID='10400501'
                            LEFT JOIN dbo.System_ParamValue P3  WITH(NOLOCK) ON A.GroupsTypeID = P3.ParamValue AND P3.ParamTypeID='1040051160'
                            LEFT JOIN dbo.System_ParamValue P4  WITH(NOLOCK) ON A.BelongSystemID = P4.ParamValue AND P4.ParamTypeID='1040051175'
                            LEFT JOIN dbo.System_ParamValue P5  WITH(NOLOCK) ON C.GradeLevelID = P5.ParamValue AND P5.ParamTypeID='1040051170'
                            LEFT JOIN dbo.System_Users U  WITH(NOLOCK) ON B.CreateUserID = U.UserID
                            Where 1=1 ";

            // A null Condition adds nothing and an empty one adds only whitespace. Any other text
            // follows 'Where 1=1', so it must begin with AND or OR and may use the aliases A, B,
            // C, P1 to P5 and U.
            if (Condition != null)
            {
                strSql += Condition + " \n";
            }
            // The sort follows each lookup's OrderId before PostID. A row whose lookup join found
            // nothing has a null OrderId, and SQL Server sorts nulls first in ascending order.
            strSql += " Order By P1.OrderId,P2.OrderId,P3.OrderId,P4.OrderId,P5.OrderId,A.PostID";
            DataTable dt = new DataTable();
            // No parameters are passed, so every value the Condition filters on has to be written
            // into the SQL text.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 岗位业务 配置 查询
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPost(string Condition)
        {
            // This uses the same header table and lookups as Query but leaves out the detail,
            // grade and user joins. Each System_PostBusiness row therefore yields one row, as long
            // as each lookup value is unique within its ParamTypeID.
            String strSql = @"	SELECT A.PostID,A.GroupsTypeID,P1.ParamValueName AS PostName,
                            P3.ParamValueName AS GroupsTypeName,P4.ParamValueName AS BelongSystemName
                            FROM System_PostBusiness A   WITH(NOLOCK) 
                            LEFT JOIN dbo.System_ParamValue P1  WITH(NOLOCK)  ON A.PostID = P1.ParamValue AND P1.ParamTypeID='30'
                            LEFT JOIN dbo.System_ParamValue P3  WITH(NOLOCK)  ON A.GroupsTypeID = P3.ParamValue AND P3.ParamTypeID='1040051160'
                            LEFT JOIN dbo.System_ParamValue P4  WITH(NOLOCK)  ON A.BelongSystemID = P4.ParamValue AND P4.ParamTypeID='1040051175'               
                            Where 1=1 ";
            if (Condition != null)
            {
                strSql += Condition + " \n";
            }
            strSql += " Order By P1.OrderId,P3.OrderId,P4.OrderId,A.PostID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 岗位业务 配置 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            // The caller's hashtable is turned into the parameter list for
            // System_PostBusinessSave. The keys must match that procedure's parameter names.
            ParameterList parameter = PublicFunction.Hashtable2Pl(ht);
            // @UserID always comes from SystemUsers.UserID and is added after the hashtable
            // entries, so callers never supply it themselves.
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("System_PostBusinessSave", parameter);
        }

        /// <summary>
        /// 岗位业务 配置 删除
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode Delete(string IDs)
        {
            ParameterList parameter = new ParameterList();
            // The whole ID list travels as one VarChar value, and the procedure decides how to
            // split it.
            parameter.addParameter("@IDs", SqlDbType.VarChar, 0, IDs);
            parameter.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // This runs the detail-table delete procedure, System_PostBusinessDetailDelete, even
            // though the class is built on System_PostBusiness.
            return DataSource.RunProc("System_PostBusinessDetailDelete", parameter);

        }
        /// <summary>
        /// 查询岗位组类型树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryGroupsTypeTree()
        {

            // HasChild is 1 when at least one System_PostBusiness row uses this group type. For
            // example, a group value used by two posts gives 1, and an unused one gives 0. The
            // tree uses this flag to decide whether QueryPostTree has anything to load.
            String strSql = @"SELECT A.*,CASE WHEN EXISTS(SELECT 1 FROM System_PostBusiness B WITH(NOLOCK) 
                            WHERE A.ParamValue = B.GroupsTypeID ) THEN 1 ELSE 0 END AS HasChild 
                            FROM System_ParamValue A  WITH(NOLOCK) 
                            WHERE A.ParamTypeID='1040051160' ";
            strSql += " Order By A.OrderId,A.ParamValue";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }
        /// <summary>
        /// 查询岗位树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryNoPostTree()
        {
            // This is an anti-join. A post value is listed only if it is active and no
            // System_PostBusiness row has that PostID, so it leaves this list once it is saved.
            // HasChild is fixed at 0 because these are picker leaves.
            String strSql = @"SELECT A.*,0 AS HasChild 
                            FROM System_ParamValue A WITH(NOLOCK) 
                            LEFT JOIN System_PostBusiness B WITH(NOLOCK)  ON A.ParamValue = B.PostID
                            WHERE A.ParamTypeID='30' AND B.ID IS NULL And A.Status = 1";
            strSql += " Order By A.OrderId,A.ParamValue";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询业务树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryNoBusinessTree()
        {
            // This uses the same anti-join pattern against System_PostBusinessDetail: it lists
            // active business values that no detail row uses yet.
            String strSql = @"SELECT A.*,0 AS HasChild 
                            FROM System_ParamValue A WITH(NOLOCK) 
                            LEFT JOIN System_PostBusinessDetail B  WITH(NOLOCK) ON A.ParamValue = B.BusinessID
                            WHERE A.ParamTypeID='10400501' AND B.ID IS NULL And A.Status = 1";
            strSql += " Order By A.OrderId,A.ParamValue";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询岗位树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPostTree(string GroupsTypeID)
        {
            // SELECT DISTINCT collapses repeated post rows within the group. SQL Server requires
            // ORDER BY columns to appear in a DISTINCT select list, which is why P1.OrderId and
            // P2.OrderId are selected. HasChild is 1 when the post has detail rows, which is what
            // QueryBusinessTree returns.
            String strSql = @"SELECT DISTINCT A.GroupsTypeID,A.PostID ,P1.ParamValueName AS PostName,
                            P2.ParamValueName AS GroupsTypeName,CASE WHEN EXISTS(SELECT 1 FROM dbo.System_PostBusinessDetail C
                            WHERE A.PostID = C.PostID) THEN 1 ELSE 0 END AS HasChild,
                            P1.OrderId,P2.OrderId
                            FROM dbo.System_PostBusiness A WITH(NOLOCK) 
                            LEFT JOIN dbo.System_ParamValue P1  WITH(NOLOCK) ON A.PostID = P1.ParamValue AND P1.ParamTypeID='30'
                            LEFT JOIN dbo.System_ParamValue P2  WITH(NOLOCK) ON A.GroupsTypeID = P2.ParamValue AND P2.ParamTypeID='1040051160'
                            WHERE A.GroupsTypeID=@GroupsTypeID ";
            strSql += " Order By P1.OrderId,P2.OrderId,A.PostID,A.GroupsTypeID";
            DataTable dt = new DataTable();
            ParameterList parameter = new ParameterList();
            // GroupsTypeID goes in as a real parameter rather than spliced text. A null or
            // unmatched value gives an empty table.
            parameter.addParameter("@GroupsTypeID", SqlDbType.VarChar, 0, GroupsTypeID);
            DataSource.Query(strSql, parameter, dt);
            return dt;
        }
        /// <summary>
        /// 查询业务树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryBusinessTree(string PostID)
        {
            // The left join means a post with no detail rows still returns one row with a null
            // BusinessID. EXISTS cannot match null, so HasChild is 0 for that row. Otherwise
            // HasChild reports whether System_BusinessGradeLevel, the table QueryGradeLevelTree
            // reads, has rows for the business.
            String strSql = @"SELECT B.BusinessID,A.PostID ,P1.ParamValueName AS PostName,
                            P2.ParamValueName AS BusinessName,CASE WHEN EXISTS(SELECT 1 FROM dbo.System_BusinessGradeLevel C
                            WHERE B.BusinessID = C.BusinessID) THEN 1 ELSE 0 END AS HasChild,
                            P1.orderID,P2.OrderId
                            FROM dbo.System_PostBusiness A WITH(NOLOCK) 
                            Left Join System_PostBusinessDetail B  WITH(NOLOCK) ON A.PostID = B.PostID
                            LEFT JOIN dbo.System_ParamValue P1  WITH(NOLOCK) ON A.PostID = P1.ParamValue AND P1.ParamTypeID='30'
                            LEFT JOIN dbo.System_ParamValue P2  WITH(NOLOCK) ON B.BusinessID = P2.ParamValue AND P2.ParamTypeID='10400501'
                            WHERE A.PostID=@PostID ";
            strSql += " Order By P1.OrderId,P2.OrderId,A.PostID,A.BusinessID";
            DataTable dt = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PostID", SqlDbType.VarChar, 0, PostID);
            DataSource.Query(strSql, parameter, dt);
            return dt;
        }
        /// <summary>
        /// 查询职级树
        /// </summary>
        /// <returns></returns>
        public DataTable QueryGradeLevelTree(string BusinessID)
        {
            // Grade levels are the last tree level, so HasChild is always 0. The rows come
            // straight from System_BusinessGradeLevel filtered by @BusinessID.
            String strSql = @"SELECT A.* ,P1.ParamValueName AS BusinessName,
                            P2.ParamValueName AS GradeLevelName,
                            0 AS HasChild
                            FROM dbo.System_BusinessGradeLevel A WITH(NOLOCK) 
                            LEFT JOIN dbo.System_ParamValue P1  WITH(NOLOCK) ON A.BusinessID = P1.ParamValue AND P1.ParamTypeID='10400501'
                            LEFT JOIN dbo.System_ParamValue P2  WITH(NOLOCK) ON A.GradeLevelID = P2.ParamValue AND P2.ParamTypeID='1040051170'
                            WHERE A.BusinessID=@BusinessID ";
            strSql += " Order By P1.OrderId,P2.OrderId,A.GradeLevelID,A.BusinessID";
            DataTable dt = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@BusinessID", SqlDbType.VarChar, 0, BusinessID);
            DataSource.Query(strSql, parameter, dt);
            return dt;
        }
        /// <summary>
        /// 查询职级
        /// </summary>
        /// <returns></returns>
        public DataTable QueryBypost(string PostID)
        {
            // Returns zero or one row. There is no ORDER BY, so if several rows share the PostID,
            // the one returned is not fixed.
            String strSql = @"SELECT top 1 A.*
                            FROM System_PostBusiness A WITH(NOLOCK) 
                            Where A.PostID=@PostID ";
            DataTable dt = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PostID", SqlDbType.VarChar, 0, PostID);
            DataSource.Query(strSql, parameter, dt);
            return dt;
        }
        /// <summary>
        /// 岗位查询
        /// <param name="Condition">查询条件</param>
        /// </summary>
        /// <returns></returns>
        public DataTable QueryByPostName(string Condition)
        {
            string sql = @"SELECT  A.ParamValue,A.ParamValueName FROM System_ParamValue A
                            Where A.ParamTypeID=30 And A.Status=1 ";
            // Only "" is tested, but C# treats a null operand of + as empty, so null also leaves
            // the SQL unchanged. No ORDER BY is added, so the Condition may supply one.
            if (Condition != "") { sql = sql + Condition; }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 业务查询
        /// <param name="Condition">查询条件</param>
        /// </summary>
        /// <returns></returns>
        public DataTable QueryBusiness(string Condition)
        {
            // B is left-joined but not selected, so a Condition can filter on B columns. DISTINCT
            // collapses the duplicate rows that several matching B rows would produce. Rows with a
            // null or empty PostID are excluded by the isnull test.
            string strSql = @"	Select distinct A.BusinessID as ParamValue,A.BusinessName as ParamValueName,A.OrderId,A.PostID From System_PostBusinessDetail A with(nolock) 
                            LEFT JOIN System_PostBusinessGradeLevel B With(nolock) on A.BusinessID=B.BusinessID Where A.State=0 and isnull(a.PostID,'')<>'' ";
            if (Condition != null)
            {
                // The Condition sits between the WHERE clause and the ORDER BY, so it must begin
                // with AND.
                strSql = strSql + Condition;
            }
            strSql += " Order By A.OrderID,A.PostID,A.BusinessID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }
        /// <summary>
        /// 查询岗位
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryPostName(string Condition)
        {
            // The ternary drops a null or empty Condition. Otherwise the text lands after
            // 'A.State=0' on its own line, before the ORDER BY.
            string strSql = @"Select A.PostID,A.PostName From System_PostBusiness A with(nolock) Where A.State=0 
" + ((!string.IsNullOrEmpty(Condition)) ? Condition : "") + " Order By A.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }

        /// <summary>
        /// 查询职级
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryGradeLevel(string Condition)
        {
            // Testing P1.ParamValue for not null makes the two left joins act as inner joins. Only
            // details whose business has a grade level with a matching lookup row survive.
            string strSql = @"select distinct P1.ParamValue,P1.ParamValueName,P1.OrderID from System_PostBusinessDetail A With(nolock) 
                           LEFT JOIN System_PostBusinessGradeLevel B With(nolock) on A.BusinessID=B.BusinessID 
                           LEFT JOIN dbo.System_ParamValue P1 ON B.GradeLevelID = P1.ParamValue AND P1.ParamTypeID='1040051170'                        
                           where P1.ParamValue is not null and A.State=0 ";
            // With no Condition, the whole statement is replaced by a plain list of active grade
            // levels that ignores details and State. The ORDER BY added below still works because
            // both statements use the alias P1.
            if (string.IsNullOrEmpty(Condition))
            {
                strSql = @"Select P1.ParamValue,P1.ParamValueName From System_ParamValue P1  where P1.ParamTypeID='1040051170' and P1.Status=1 
";
            }
            else
            {
                strSql = strSql + Condition;
            }
            strSql += " Order By P1.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 岗位查询-组别
        /// <param name="Condition">查询条件</param>
        /// </summary>
        /// <returns></returns>
        public DataTable QueryGroupsType(string Condition)
        {
            // The Condition is spliced inside the System_Department subquery, so it must filter
            // sd. It must also narrow the result to at most one CompanyID, because the subquery is
            // compared with =.
            string sql = @"select sp.ParamValue as GroupsTypeID,sp.ParamValueName as GroupsTypeName 
 from System_GroupsRights sg with(nolock) 
 left join System_ParamValue sp with(nolock) on ParamTypeID='1040051160' and sp.ParamValue=sg.GroupsTypeID  where sp.Status=1 and sg.CompanyID = (select sd.CompanyID from System_Department sd with(nolock) where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            // The closing parenthesis ends the subquery. For example, a Condition that matches no
            // department makes the subquery null, the = comparison matches nothing, and the
            // fallback below runs.
            sql += " ) Order By sp.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // The fallback runs only when the first query returned no rows. It reuses the same
            // empty table.
            if (dt.Rows.Count == 0)
            {
                // The fallback lists group rights that have a null or empty CompanyID. It takes no
                // Condition and does not check Status.
                sql = @"select sp.ParamValue as GroupsTypeID,sp.ParamValueName as GroupsTypeName 
 from System_GroupsRights sg with(nolock) 
 left join System_ParamValue sp with(nolock) on ParamTypeID='1040051160' and sp.ParamValue=sg.GroupsTypeID  where isnull(sg.CompanyID,'')='' 
";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 岗位查询-组别
        /// <param name="Condition">查询条件</param>
        /// </summary>
        /// <returns></returns>
        public DataTable QueryGroupsType2(string Condition,string Condition1)
        {
            string sql = @"select sp.ParamValue as GroupsTypeID,sp.ParamValueName as GroupsTypeName 
 from System_GroupsRights sg with(nolock) 
 left join System_ParamValue sp with(nolock) on ParamTypeID='1040051160' and sp.ParamValue=sg.GroupsTypeID  where sp.Status=1 and sg.CompanyID = (select sd.CompanyID from System_Department sd with(nolock) where 1=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            // Everything after this parenthesis belongs to the outer query. Condition filters the
            // department subquery, and Condition1 filters the sg and sp rows, for example by
            // group.
            sql += " ) ";
            if (!string.IsNullOrEmpty(Condition1))
            {
                sql += Condition1;
            }
            sql += " Order By sp.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // An empty result falls back to the rights that have no company, and Condition1 is not
            // applied to the fallback.
            if (dt.Rows.Count == 0)
            {
                sql = @"select sp.ParamValue as GroupsTypeID,sp.ParamValueName as GroupsTypeName 
 from System_GroupsRights sg with(nolock) 
 left join System_ParamValue sp with(nolock) on ParamTypeID='1040051160' and sp.ParamValue=sg.GroupsTypeID  where isnull(sg.CompanyID,'')='' 
";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 岗位查询-组别
        /// <param name="Condition">查询条件</param>
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPostByGroups(string Condition)
        {
            // The inner join to System_PostRights drops any post that has no rights row. A post
            // with several rights rows appears once per row.
            string sql = @"Select A.PostID,A.PostName From System_PostBusiness A with(nolock)  inner join System_PostRights sr with(nolock) on a.PostID=sr.PostID Where A.State=0 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order By A.OrderID" ;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // When nothing matches, the fallback lists posts with an empty GroupsTypeID and takes
            // their names from the lookup instead of PostName. Condition is not used.
            if (dt.Rows.Count == 0)
            {
                sql = @"Select A.PostID,sp.ParamValueName as PostName From System_PostBusiness A with(nolock)  left join System_ParamValue sp with(nolock) on sp.ParamTypeID='30' and sp.ParamValue=A.PostID  where isnull(A.GroupsTypeID,'')='' Order By sp.OrderID 
";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// This follows the same pattern one level down: details joined to System_BusinessRights,
        /// with a fallback to details whose PostID is null or empty.
        /// </summary>
        public DataTable QueryBusinessByPost(string Condition)
        {
            string sql = @"Select A.BusinessID,A.BusinessName From System_PostBusinessDetail A with(nolock)  inner join System_BusinessRights sr with(nolock) on a.BusinessID=sr.BusinessID Where A.State=0 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order By A.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 0)
            {
                // Fallback names come from System_ParamValue. A BusinessID with no lookup row
                // still appears, with a null BusinessName.
                sql = @"Select A.BusinessID,sp.ParamValueName as BusinessName From System_PostBusinessDetail A with(nolock)  left join System_ParamValue sp with(nolock) on sp.ParamTypeID='10400501' and sp.ParamValue=A.BusinessID  where isnull(A.PostID,'')='' Order By sp.OrderID 
";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        public DataTable QueryGradeLevelByBusiness(string Condition)
        {
            // The Status test on the left-joined sp means grade levels without an active lookup
            // row are dropped, as with an inner join.
            string sql = @" Select A.GradeLevelID,sp.ParamValueName as GradeLevelName From System_PostBusinessGradeLevel A with(nolock) 
  left join System_ParamValue sp with(nolock) on sp.ParamTypeID='1040051170' and A.GradeLevelID=sp.ParamValue  Where sp.Status=1 
";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            sql += " Order By sp.OrderId";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            if (dt.Rows.Count == 0)
            {
                // Any empty result, whether from a Condition that matches nothing or from an empty
                // table, falls back to every active grade level.
                sql = @"Select sp.ParamValue as GradeLevelID,sp.ParamValueName as GradeLevelName From System_ParamValue sp with(nolock)  where sp.ParamTypeID='1040051170' and sp.Status=1 Order By sp.OrderID 
";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }
        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode update(Hashtable ht, long ID)
        {
            // PublicFunction builds the UPDATE text for System_PostBusiness from the hashtable and
            // ID. The text runs with no parameters, and the ReturnCode is passed back as is.
            string sql = PublicFunction.GetUpdateSql(ht, "System_PostBusiness", ID);
            return DataSource.Execute(sql, null);
        }
        #endregion
        #region  新增
        /// <summary>
        /// 新增
        /// </summary>
        public ReturnCode add(Hashtable ht)
        {
            // The INSERT text comes from the hashtable's entries for System_PostBusiness. The keys
            // must be column names of that table.
            string sql = PublicFunction.GetInsertSql(ht, "System_PostBusiness");
            return DataSource.Execute(sql, null);
        }
        #endregion
        #region  查询
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectParam(string Condition)
        {
            // Only rows with State=0 are returned. The Condition is spliced after that test, so a
            // null adds nothing and any other text must start with AND.
            string sql = @" Select * From System_PostBusiness WITH(NOLOCK) 
Where State=0 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectParamAll(string Condition)
        {
            // This matches selectParam but uses 1=1 in place of the State filter, so rows in every
            // State are returned.
            string sql = @" Select * From System_PostBusiness WITH(NOLOCK) 
Where 1=1 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectBusiness(string Condition)
        {
            // This queries the detail table the same way, limited to rows with State=0.
            string sql = @" Select * From System_PostBusinessDetail WITH(NOLOCK) 
Where State=0 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectBusinessAll(string Condition)
        {
            // This queries every detail row regardless of State, narrowed only by the spliced
            // Condition.
            string sql = @" Select * From System_PostBusinessDetail WITH(NOLOCK) 
Where 1=1 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #endregion
        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode updateBusiness(Hashtable ht, long ID)
        {
            // This updates System_PostBusinessDetail through the same hashtable-to-SQL builder
            // that update uses.
            string sql = PublicFunction.GetUpdateSql(ht, "System_PostBusinessDetail", ID);
            return DataSource.Execute(sql, null);
        }

        #endregion
        #region  新增
        /// <summary>
        /// 新增
        /// </summary>
        public ReturnCode addBusiness(Hashtable ht)
        {
            // This inserts into System_PostBusinessDetail. Save and Delete use stored procedures
            // instead, while this path runs generated text.
            string sql = PublicFunction.GetInsertSql(ht, "System_PostBusinessDetail");
            return DataSource.Execute(sql, null);
        }
        #endregion
        #region  查询
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectGrade(string Condition)
        {
            // This reads System_PostBusinessGradeLevel rows with State=0. The tree methods read
            // System_BusinessGradeLevel instead.
            string sql = @" Select * From System_PostBusinessGradeLevel WITH(NOLOCK) 
Where State=0 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询
        /// </summary>
        public DataTable selectGradeAll(string Condition)
        {
            // This reads every System_PostBusinessGradeLevel row in any State, ordered by OrderID.
            string sql = @" Select * From System_PostBusinessGradeLevel WITH(NOLOCK) 
Where 1=1 " + Condition + @" 
Order By OrderID 
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        #endregion
        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode updateGrade(Hashtable ht, long ID)
        {
            // This updates System_PostBusinessGradeLevel with generated SQL keyed by ID.
            string sql = PublicFunction.GetUpdateSql(ht, "System_PostBusinessGradeLevel", ID);
            return DataSource.Execute(sql, null);
        }

        #endregion
        #region  新增
        /// <summary>
        /// 新增
        /// </summary>
        public ReturnCode addGrade(Hashtable ht)
        {
            // This inserts one System_PostBusinessGradeLevel row built from the hashtable's keys
            // and values.
            string sql = PublicFunction.GetInsertSql(ht, "System_PostBusinessGradeLevel");
            return DataSource.Execute(sql, null);
        }
        #endregion
    }
}
