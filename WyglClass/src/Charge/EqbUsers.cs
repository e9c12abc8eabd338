/*
 * Reads and writes rows of Wygl_System_EqbUsers through the DataSource inherited from
 * BusinessBase. The paged lookup turns an ampersand-separated filter string into bound SQL
 * parameters. It expands the chosen departments and all their descendants into a temporary table
 * through a recursive CTE. It then runs a count batch and a ROW_NUMBER page batch, and each batch
 * builds and drops that table itself. The other methods load one record by ID, insert or update a
 * record and return the result code with any new identity, delete a comma-separated list of IDs,
 * and map between a department's ID and DepartmentID columns.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public class EqbUsers : BusinessBase
    {
        #region 构造函数
        public EqbUsers()
            : base("Wygl_System_EqbUsers") { }
        #endregion
        #region 分页查询

        /// <summary>
        /// Count gets the total number of matches from its own query and is not tied to the page
        /// size. A failed page query returns an empty table rather than throwing.
        /// </summary>
        public DataTable findEqbUsers(string Condition,int PageSize, int CurrentPage, out int Count)
        {
            // Page bounds are 1-based and inclusive on RowID: PageSize 20 and CurrentPage 3 give
            // start 41 and end 60. A CurrentPage of 0 or less gives bounds at or below zero, so no
            // row matches.
            int start = PageSize * (CurrentPage - 1) + 1;
            int end = PageSize * (CurrentPage);
            // Keys are found with Contains, so they are matched as substrings. A segment's value
            // is the text between its first and second '=', because Split('=')[1] takes only the
            // second piece. A matched segment with no '=' throws IndexOutOfRangeException.
            string[] conditonList = Condition.Split('&');
            string feeCharactor = "";
            string departmentCondition = string.Empty;
            ParameterList plCount = new ParameterList();
            ParameterList pl = new ParameterList();
            // This counter is shared by every key and added to each parameter name, so repeated
            // keys get distinct names such as @AccountID0 and @AccountID1 instead of colliding.
            int paramIndex = 0;
            // The checks are independent ifs, so one segment can match more than one key, and each
            // match adds its own clause and parameter.
            foreach (var item in conditonList)
            {
                if (item.Contains("DepartmentId"))
                {
                    string name = "@DepartmentId" + paramIndex++;
                    // Several DepartmentId segments are joined with AND, so two different values
                    // leave the CTE with no seed department.
                    departmentCondition += " and DepartmentID = " + name + " ";
                    // The count and page queries run as separate commands, so each one gets its
                    // own copy of every parameter.
                    plCount.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                    pl.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                }
                if (item.Contains("AccountID"))
                {
                    string name = "@AccountID" + paramIndex++;
                    // This is a partial match: the % wildcards are joined to the value inside SQL,
                    // so the value itself stays a bound parameter.
                    feeCharactor += " AND eu.AccountID LIKE '%' + " + name + " + '%' ";
                    plCount.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                    pl.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                }
                if (item.Contains("CertID"))
                {
                    string name = "@CertID" + paramIndex++;
                    feeCharactor += " AND eu.CertID LIKE '%' + " + name + " + '%' ";
                    plCount.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                    pl.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                }
                if (item.Contains("SealID"))
                {
                    string name = "@SealID" + paramIndex++;
                    feeCharactor += " AND eu.SealID LIKE '%' + " + name + " + '%' ";
                    plCount.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                    pl.addParameter(name, SqlDbType.VarChar, 1000, item.Split('=')[1]);
                }
            }
            string strDepartment = String.Empty;
            // Seeds the CTE with the matching departments, then recursively adds every child
            // through FatherDepartmentID, and DISTINCT removes repeats. With no DepartmentId
            // segment, every department seeds the CTE.
            strDepartment = @" ;WITH cte as 
 ( 
 SELECT DepartmentID FROM System_Department WITH(nolock) WHERE 1=1 " + departmentCondition + @"
 UNION ALL 
 SELECT a.DepartmentID FROM System_Department a WITH(nolock) 
 INNER JOIN cte b ON a.FatherDepartmentID = b.DepartmentID 
 )  
 SELECT DISTINCT cte.DepartmentID INTO #TabDepartment FROM cte  
";
            // The INNER JOIN on #TabDepartment keeps only users whose department is in the
            // expanded set, even though the join before it is LEFT. The trailing DROP lets the
            // page batch recreate the same temporary table name.
            string sqlCountstr = strDepartment + @" SELECT Count(0)  FROM 
 dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) 
 LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID 
 INNER JOIN #TabDepartment td ON sd.DepartmentID = td.DepartmentID 
 LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.UserID where 1=1 " + feeCharactor + @"
 DROP TABLE #TabDepartment ";
            // The inner query filters first, ROW_NUMBER then numbers the survivors by eu.ID, and
            // the outer WHERE keeps the page range. FatherDepartmentName comes from the department
            // whose DepartmentID equals sd.CompanyID, and it is blank when there is none.
            string sqlstr = strDepartment + @" select * from (" + @" SELECT   ROW_NUMBER() OVER(ORDER BY eu.ID) AS RowID,eu.ID,eu.AccountID,eu.CertID,eu.SealID,eu.CreateTime,eu.Remark,eu.DepartmentID,sd.DepartmentName, u.UserName, 
 ISNULL(f_sd.DepartmentName,'') AS FatherDepartmentName  
 FROM 
 dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) 
 LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID 
 LEFT JOIN dbo.System_Department f_sd WITH(NOLOCK) ON sd.CompanyID = f_sd.DepartmentID 
 INNER JOIN #TabDepartment td ON sd.DepartmentID = td.DepartmentID 
 LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.UserID where 1=1 " + feeCharactor + ") t where t.RowID BETWEEN " + start + @" AND " + end + @"
 DROP TABLE #TabDepartment "; 

            DataTable dtCount = new DataTable();
            DataSource.Query(sqlCountstr, plCount, dtCount);
            // The first cell is read without checking the ReturnCode, so a count batch that
            // returns no rows makes Rows[0] throw.
            Count = PublicFuction.CNullToInt(dtCount.Rows[0][0]);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sqlstr, pl, dt);
            // A negative ReturnCode marks failure, and the caller then receives a new empty table.
            if (rc.Code < 0)
            {
                dt = new DataTable();
            }
            return dt;
        }

        #endregion
        #region 按ID查询

        /// <summary>
        /// The int ID is joined into the SQL text, and the ReturnCode is not checked. When no row
        /// matches, the table comes back with no rows.
        /// </summary>
        public DataTable findEqbUsers(int ID)
        {
            string sqlstr = @" SELECT eu.DepartmentID,sd.DepartmentName,eu.AccountID,eu.CertID,eu.SealID,eu.Remark,u.UserName FROM " +
 @" dbo.Wygl_System_EqbUsers eu WITH(NOLOCK) " +
 @" LEFT JOIN System_Department sd WITH(NOLOCK) ON eu.DepartmentID = sd.DepartmentID " +
 @" LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON eu.CreateUserID = u.ID where 1=1 and eu.ID = "+ID;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sqlstr, null, dt);
            return dt;
        }

        #endregion


        #region   新增或修改
        /// <summary>
        /// 新增或修改
        /// </summary>
        public string AddOrUpdate(int ID, string DepartmentId,string AccountID,string CertID,string SealID, string Remark)
        {
            string sqlstr = "";
            // The current user is recorded as CreateUserID on insert and as UpdateUserID on
            // update.
            long userid = SystemUsers.UserID; 
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentId", SqlDbType.VarChar, 1000,DepartmentId);
            pl.addParameter("@AccountID", SqlDbType.VarChar, 1000, AccountID);
            pl.addParameter("@CertID", SqlDbType.VarChar, 1000, CertID);
            pl.addParameter("@SealID", SqlDbType.VarChar, 1000, SealID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
            // An ID above zero updates that row; zero or a negative ID inserts a new one.
            if (ID > 0)
            {
                pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, userid);
                pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, DateTime.Now);
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                sqlstr = "UPDATE Wygl_System_EqbUsers SET  AccountID=@AccountID,CertID=@CertID,SealID=@SealID,UpdateUserID=@UpdateUserID,UpdateTime=@UpdateTime,Remark = @Remark,DepartmentID=@DepartmentId WHERE ID = @ID";
            }
            else
            {
                pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, userid);
                pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, DateTime.Now);
                // The new identity is returned as column euID, so an insert fills dt with one row,
                // while the UPDATE returns none.
                sqlstr = @"Declare @BusinessID bigint
                INSERT dbo.Wygl_System_EqbUsers(  AccountID,CertID ,SealID ,CreateUserID ,CreateTime ,Remark ,DepartmentID)VALUES  (@AccountID,@CertID,@SealID,@CreateUserID,@CreateTime,@Remark,@DepartmentId) 
                SET @BusinessID = SCOPE_IDENTITY()
                select @BusinessID euID";
            }


            ReturnCode rc = DataSource.Query(sqlstr, pl, dt);

            // The result is the ReturnCode as text, followed by '|' and the new ID after an
            // insert. For example, code C and new ID 125 give "C|125", while an update gives just
            // "C".
            string ret = rc.Code.ToString();
            if (dt != null && dt.Rows.Count > 0)
            {
                ret = ret + "|" + dt.Rows[0][0].ToString();
            }

            return ret;
        }
        #endregion
        #region DelAll -批量删除
        /// <summary>
        /// 批量删除
        /// </summary>
        public int DelAll(string IDs)
        {
            // f_splitstr turns the comma list into rows in column F1, so "3,7,9" deletes IDs 3, 7
            // and 9. IDs with no matching row are ignored, and the result is the ReturnCode.
            string sqlstr = @" DELETE Wygl_System_EqbUsers WHERE ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs,','))";

            ParameterList pl = new ParameterList();
            pl.addParameter("@IDs", SqlDbType.VarChar, 1000, IDs);
            ReturnCode rc = DataSource.Execute(sqlstr, pl);
            return rc.Code;
        }
        #endregion
        #region GetDepartmentID - 通过ID查找DepartmentID
        /// <summary>
        /// 通过ID查找DepartmentID
        /// </summary>
        public string GetDepartmentID(int ID)
        {
            // Looks up the department by its ID column. A negative code throws with rc.Summary,
            // and when no row matches, Rows[0] throws.
            string sqlstr = @" SELECT DepartmentID FROM dbo.System_Department with(nolock) WHERE ID = " + ID;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sqlstr, null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt.Rows[0][0].ToString();
        }
        #endregion
        #region GetDepartmentID - 通过DepartmentID查找ID
        /// <summary>
        /// 通过DepartmentID查找ID
        /// </summary>
        public string GetDepartmentID(string DepartmentID)
        {
            // This is the reverse lookup: it finds the ID column from a DepartmentID and returns
            // it as a string, failing the same way as the int overload.
            string sqlstr = @" SELECT ID FROM dbo.System_Department with(nolock) WHERE DepartmentID = @DepartmentID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 1000, DepartmentID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sqlstr, pl, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt.Rows[0][0].ToString();
        }
        #endregion
    }
}
