/*
 * Reads and writes material requisition bills by building T-SQL text and running it through the
 * inherited DataSource. SaveApplyUserList deserializes a JSON bill header and gives it a generated
 * bill number if it has none. It then gets from GetUpdateSql one batch that inserts or updates the
 * header and rewrites its detail rows, and reads the bill ID from the batch's last result set. The
 * other public methods each build one query and return its rows for paging, bill lookup, stock
 * checks or form defaults. The class keeps no fields of its own, so calls do not depend on one
 * another.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Passes the SH_MaterialApplyUser table name to BusinessBase. All SQL below goes through the
    /// base class's DataSource.
    /// </summary>
    public class ApplyUser : BusinessBase
    {
        /// <summary>
        /// 领料
        /// </summary>
        public ApplyUser()
            : base("SH_MaterialApplyUser")
        {
        }

        /// <summary>
        /// Returns a DataSet with two tables: the total row count of SH_MaterialApplyUser, then one
        /// page of rows numbered by ApplyData descending.
        /// </summary>
        public DataSet Query(int PageSize, int PageIndex, string strWhere)
        {
            int startIndex = 1;
            int endIndex = 0;
            // Page bounds are 1-based and inclusive. For example, PageSize 20 and PageIndex 3 give
            // rows 41 to 60.
            if (PageIndex > 1)
            {
                startIndex = (PageIndex - 1) * PageSize + 1;
                endIndex = PageIndex * PageSize;
            }
            else
            {
                // For PageIndex 1 this gives rows 1 to PageSize. For PageIndex 0 or below,
                // endIndex is 0 or less, so the BETWEEN matches no rows.
                endIndex = PageIndex * PageSize;
            }

            StringBuilder strSql = new StringBuilder();
            // The count is taken over the whole table, not over the page, so callers can work out
            // the number of pages.
            strSql.AppendLine("SELECT COUNT(1) AS Total FROM SH_MaterialApplyUser WITH (NOLOCK); ");
            strSql.AppendLine("SELECT * FROM ( SELECT ROW_NUMBER() OVER (ORDER BY ApplyData desc) AS Row , ");
            strSql.AppendLine("apply.* ,");
            strSql.AppendLine("CASE WHEN apply.AuditResult=1 THEN '同意' WHEN apply.AuditResult=2 THEN '不同意' ELSE '未审批' END AS AuditResultName,");
            strSql.AppendLine("CASE WHEN apply.CheckStatus=1 THEN '未审核' WHEN apply.AuditResult=2 THEN '已审核' ELSE '' END AS CheckStatusName,");
            strSql.AppendLine("a.UserName AS ApplyUserName,b.UserName AS AuditorName , ");
            strSql.AppendLine("c.DepartmentName AS ApplyDeptName,d.DepartmentName AS CostBearDeptName, ");
            strSql.AppendLine("s.StoreHouseName AS StoreHouseName ");
            strSql.AppendLine("FROM SH_MaterialApplyUser apply WITH (NOLOCK) ");
            strSql.AppendLine("LEFT JOIN System_Users a   with (nolock) ON apply.ApplyUserID=a.UserID ");
            strSql.AppendLine("LEFT JOIN System_Users b   with (nolock) ON apply.ApplyUserID=b.UserID ");
            strSql.AppendLine("LEFT JOIN System_Department c   with (nolock) ON apply.ApplyDeptID=c.DepartmentID ");
            strSql.AppendLine("LEFT JOIN System_Department d   with (nolock) ON apply.CostBearDeptID=d.DepartmentID ");
            strSql.AppendLine("LEFT JOIN SH_StoreHouse s WITH (NOLOCK) ON apply.StoreHouseID=s.ID ");
            // ROW_NUMBER can't be filtered in the same SELECT that computes it, so the numbered
            // rows are wrapped in the derived table t and filtered there.
            strSql.AppendFormat(" )t WHERE Row BETWEEN {0} AND {1}  ", startIndex, endIndex);

            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="applyUserList"></param>
        /// <param name="applyUserDetailList"></param>
        /// <returns></returns>
        public ReturnCode SaveApplyUserList(long StoreHouseBillID, string applyUserList, string applyUserDetailList)
        {
            ReturnCode returnCode = new ReturnCode();

            try
            {
                // This default is replaced by the ReturnCode that DataSource.Query returns on the
                // normal path.
                returnCode.Code = 100;

                SH_StoreHouseBillEntity storeHouseBill = JsonConvert.DeserializeObject<SH_StoreHouseBillEntity>(applyUserList);

                if (string.IsNullOrEmpty(storeHouseBill.BillNo))
                {
                    // The number is "SL", then a 12-digit yyMMddHHmmss timestamp, then a two-digit
                    // random suffix from 10 to 98, since Next's upper bound is exclusive.
                    string billNo = "SL" + DateTime.Now.ToString("yyMMddHHmmss") + new Random().Next(10, 99);
                    storeHouseBill.BillNo = billNo;
                }

                string sql = GetUpdateSql(StoreHouseBillID, storeHouseBill, applyUserDetailList);
                DataTable dt = new DataTable();
                // The batch ends with SELECT ... AS StoreHouseBillID, so its last result holds the
                // bill's ID.
                returnCode = DataSource.Query(sql, null, dt);

                // When a row comes back, Code is set to the bill ID: the new identity on insert,
                // or the passed ID on update. Otherwise Code keeps what Query reported.
                if (dt.Rows.Count > 0)
                {
                    returnCode.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                // Any exception, including a JSON parse failure, gives Code -100 with the
                // exception message in Summary.
                returnCode.Code = -100;
                returnCode.Summary = e.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// 生成修改的Sql语句
        /// </summary>
        /// <param name="main">StoreHouseBillEntity</param>
        /// <param name="applyUserDetailList">StorehouseBillDetailEntity</param>
        /// <returns>拼接的IUD语句</returns>
        private string GetUpdateSql(long StoreHouseBillID, SH_StoreHouseBillEntity main, string applyUserDetailList)
        {
            ReturnCode returnCode = new ReturnCode();
            string sql = string.Empty;
            returnCode.Code = 100;
            try
            {
                // The detail JSON must be an array. If it deserializes to null, the Count access
                // below throws, and the catch turns the result into an empty string.
                List<StoreHouseBillDetailEntity> applyUserDetail = JsonConvert.DeserializeObject<List<StoreHouseBillDetailEntity>>(applyUserDetailList);
                
                long userID = SystemUsers.UserID;
                StringBuilder strSql = new StringBuilder();

                strSql.AppendLine("DECLARE @BatchNo VARCHAR(100),@MaterialID Bigint");

                // An ID of 0 means a new bill. Any other value updates the existing bill with that
                // ID.
                if (StoreHouseBillID == 0)
                {
                    strSql.AppendLine("DECLARE @StoreHouseBillID BIGINT");

                    strSql.AppendLine("INSERT INTO dbo.SH_StoreHouseBill(BillNo,StoreHouseID,BusinessFlag,DrawDepartmentID,DrawUserID,InOutOpdate,CostDeparmetID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,InOutUserID,InStoreHouseID)");
                    // BusinessFlag is always written as '9015'. DrawUserID is also stored as
                    // InOutUserID, and StoreHouseID is also stored as InStoreHouseID. Text values
                    // go through SqlText and sit inside quotes; numeric values are formatted
                    // unquoted.
                    strSql.AppendFormat("select '{0}',{1},'{2}','{3}',{4},'{5}','{6}',{7},getdate(),{8},GETDATE(),{9},{10}",
                        SqlText(main.BillNo), main.StoreHouseID, "9015", SqlText(main.DrawDepartmentID), main.DrawUserID, SqlText(main.InOutOpdate),
                        SqlText(main.CostDeparmetID), userID, userID, main.DrawUserID, main.StoreHouseID);
                    strSql.AppendLine("");
                    // SCOPE_IDENTITY captures the header's new ID right after its INSERT, so the
                    // detail inserts below can reference it.
                    strSql.AppendLine("SELECT @StoreHouseBillID=SCOPE_IDENTITY()");

                    int i = 0;
                    for (; i < applyUserDetail.Count; i++)
                    {
                        StoreHouseBillDetailEntity material = applyUserDetail[i];

                        // Each detail row is inserted by INSERT ... SELECT from SH_Material, which
                        // turns MaterialCode into MaterialID. A code with no matching material
                        // inserts nothing. OrderID is the 1-based list position.
                        strSql.AppendLine("INSERT INTO dbo.SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateUserID,UpdateDate,DrawUserID,FromDetialID)");
                        strSql.AppendFormat("Select @StoreHouseBillID,{0},ID,'{1}',{2},{3},{4},{5},GETDATE(),{6},{7}", i + 1, SqlText(material.BatchNo),
                                                             material.Amount, material.Price, material.Balance, userID, main.DrawUserID,
                                                             material.FromDetialID);
                        strSql.AppendFormat("FROM dbo.SH_Material WHERE MaterialCode='{0}'", SqlText(material.MaterialCode));
                    }
                    strSql.AppendLine("");
                    strSql.AppendLine("SELECT @StoreHouseBillID as StoreHouseBillID");
                }
                else
                {
                    // The update rewrites the same header columns that the insert sets, except
                    // BillNo, BusinessFlag and the create fields.
                    strSql.AppendLine("UPDATE dbo.SH_StoreHouseBill SET ");
                    strSql.AppendFormat("StoreHouseID={0}",main.StoreHouseID).AppendLine("");
                    strSql.AppendFormat(",DrawDepartmentID='{0}'",SqlText(main.DrawDepartmentID)).AppendLine("");
                    strSql.AppendFormat(",DrawUserID={0}",main.DrawUserID).AppendLine("");
                    strSql.AppendFormat(",InOutOpdate='{0}'",SqlText(main.InOutOpdate)).AppendLine("");
                    strSql.AppendFormat(",CostDeparmetID='{0}'",SqlText(main.CostDeparmetID)).AppendLine("");
                    strSql.AppendFormat(",InStoreHouseID={0}",main.StoreHouseID).AppendLine("");
                    strSql.AppendFormat(",InOutUserID={0}",main.DrawUserID).AppendLine("");
                     strSql.AppendLine("WHERE ID="+StoreHouseBillID);

                    // All existing detail rows are deleted and then reinserted from the list. The
                    // saved set always equals the submitted list, and the detail rows get new IDs.
                    strSql.AppendLine("delete from SH_StoreHouseBillDetail where StoreHouseBillID="+StoreHouseBillID);

                    int i = 0;
                    for (; i < applyUserDetail.Count; i++)
                    {
                        StoreHouseBillDetailEntity material = applyUserDetail[i];

                        strSql.AppendLine("INSERT INTO dbo.SH_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Amount,Price,Balance,UpdateUserID,UpdateDate,DrawUserID,FromDetialID)");
                        // This is the same insert as in the new-bill branch, except the bill ID is
                        // the literal argument ({7}) instead of @StoreHouseBillID.
                        strSql.AppendFormat("Select {7},{0},ID,'{1}',{2},{3},{4},{5},GETDATE(),{6},{8}", i + 1, SqlText(material.BatchNo),
                                                             material.Amount, material.Price, material.Balance, userID, main.DrawUserID,StoreHouseBillID,
                                                             material.FromDetialID);
                        strSql.AppendFormat("FROM dbo.SH_Material WHERE MaterialCode='{0}'", SqlText(material.MaterialCode));
                        strSql.AppendLine("");
                    }
                    strSql.AppendLine("");
                    // Returns the same one-column result shape as the insert branch, so
                    // SaveApplyUserList reads both branches the same way.
                    strSql.AppendFormat("SELECT {0} as StoreHouseBillID", StoreHouseBillID);
                }

                sql = strSql.ToString();
            }
            catch (Exception)
            {
                // On any exception the method returns an empty string, and no partial SQL is
                // returned.
                sql = "";
            }

            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // A null result formats as empty text in string.Format, so '{0}' becomes ''.
            if (value == null)
                return null;
            // Doubles each single quote so the value stays inside its quoted literal. For example,
            // O'Neil becomes O''Neil.
            return value.ToString().Replace("'", "''");
        }
                
        /// <summary>
        /// 查询用户可管理的部门ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", SqlDbType.VarChar, 100, UserID);
            string sql = "SELECT * FROM System_UserPermission WHERE UserID=@UserID";
            DataTable tb = new DataTable();

            DataSource.Query(sql, list, tb);

            // Exactly one permission row returns its ManageDepartmentsID. Zero rows or several
            // rows return the two-character SQL literal '', an empty string.
            if (tb.Rows.Count == 1)
            {
                return tb.Rows[0]["ManageDepartmentsID"].ToString();
            }
            else
                return "''";
        }

        /// <summary>
        /// 拼接中断的异常信息
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private string GetTranSql(string sql)
        {
            string strM = "select Error_number() as ErrorNumber, Error_severity() as ErrorSeverity,Error_state() as ErrorState ,Error_Procedure() as ErrorProcedure , Error_line() as ErrorLine,Error_message() as ErrorMessage \r\n";

            // If a statement fails, the CATCH block returns the error details as a result set and
            // rolls back. That leaves @@trancount at 0, so the final COMMIT only runs when the TRY
            // block completed.
            sql = "BEGIN TRANSACTION \r\nBEGIN TRY  \r\n" + sql + " \r\nEND TRY  \r\nbegin catch \r\n" + strM + "if(@@trancount>0)  rollback TRANSACTION \r\nend catch \r\nif(@@trancount>0) \r\nCOMMIT TRANSACTION";

            return sql;
        }

        /// <summary>
        /// Lists bills with flag '9015' that have a TaskID and TaskCheckStatus 2, and whose BillNo
        /// is not yet used as a detail BatchNo on bills with the listed flags. strWhere is spliced
        /// inside that subquery and condition after the outer WHERE, so both must start with their
        /// own keyword, such as AND or ORDER BY.
        /// </summary>
        public DataTable GetCheckedBillNo(string condition, string strWhere)
        {
            string sql = "\r\n                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName\r\n                FROM SH_StoreHouseBill a WITH(NOLOCK)\r\n                LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID\r\n                LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID\r\n                WHERE a.BusinessFlag='9015' AND ISNULL(a.TaskID,0) > 0 AND isnull(a.TaskCheckStatus,0)=2\r\n                AND a.BillNo NOT IN(\r\n\t                SELECT m.BatchNo FROM dbo.SH_StoreHouseBillDetail m\r\n\t                INNER JOIN SH_StoreHouseBill n ON m.StoreHouseBillID=n.ID\r\n\t                WHERE n.BusinessFlag IN('9005','9006','9007','9016','9017')" + strWhere + "\r\n                )\r\n            " + condition;

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 领料单查询单头领用部门信息
        /// </summary>
        /// <param name="storeHouseBillID"></param>
        /// <returns></returns>
        public DataTable GetCosDepartmentInfo(long storeHouseBillID)
        {
            // Returns the header of one bill with flag '9015': its draw and cost department names,
            // drawing user, storehouse ID and the CompanyName joined on StoreHouseID. If the ID is
            // missing or has another flag, no rows come back.
            StringBuilder strSql=new StringBuilder();
            strSql.AppendLine("SELECT a.DrawDepartmentID,c.AncestorName AS DrawDepartmentName,b.AncestorName as CostDeparmetName,a.CostDeparmetID,a.DrawUserID,u.UserName AS DrawUserName,a.StoreHouseID,e.CompanyName");
            strSql.AppendLine("FROM dbo.SH_StoreHouseBill a WITH(NOLOCK)");
            strSql.AppendLine("LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.CostDeparmetID=b.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Department c WITH(NOLOCK) ON a.DrawDepartmentID=c.DepartmentID");
            strSql.AppendLine("LEFT JOIN dbo.System_Users u ON u.UserID=a.DrawUserID");
            strSql.AppendLine("LEFT JOIN dbo.CRM_PurveyCompany e ON a.StoreHouseID=e.ID");
            strSql.AppendLine("WHERE a.BusinessFlag='9015' AND a.ID='" + storeHouseBillID + "'");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 领料单余额检查
        /// </summary>
        /// <param name="storeHouseBillID"></param>
        /// <returns></returns>
        public DataTable GetMaterialBalance(long storeHouseBillID)
        {
            // Copies the bill's detail rows into a table variable whose identity column numbers
            // them 1..n, then walks that table by index. Each line's BatchNo comes from the source
            // detail row it references through FromDetialID. For each line, the available amount
            // is balance Amount minus FreezeAmount minus the requested amount. The first line that
            // goes negative is returned as MaterialCode and MaterialName, and the loop stops. For
            // example, 10 - 3 - 8 = -1 is reported. An empty result means no shortfall was found.
            // ISNULL counts a NULL @LeftAmount as 0, so it is not reported.
            string sql = "DECLARE @TempDetail TABLE(\r\n                ID BIGINT IDENTITY,\r\n                StoreHouseID BIGINT,\r\n                MaterialID BIGINT,\r\n                Amount DECIMAL(18,4),\r\n                BatchNo VARCHAR(100),\r\n                MaterialCode VARCHAR(100),\r\n                MaterialName VARCHAR(100)\r\n            )\r\n            INSERT INTO @TempDetail(StoreHouseID,MaterialID,Amount,BatchNo,MaterialCode,MaterialName)\r\n            SELECT b.StoreHouseID,a.MaterialID,a.Amount,c.BatchNo,m.MaterialCode,m.MaterialName\r\n            FROM SH_StoreHouseBillDetail a\r\n            INNER JOIN SH_StoreHouseBill b ON a.StoreHouseBillID=b.ID\r\n            LEFT JOIN SH_StoreHouseBillDetail c ON c.ID=a.FromDetialID\r\n            LEFT JOIN dbo.SH_Material m ON m.ID=a.MaterialID\r\n            WHERE b.ID=" + storeHouseBillID + "\r\n\r\n            DECLARE @Count INT,@index INT\r\n            SELECT @Count=COUNT(*) FROM @TempDetail\r\n            SELECT @index=1\r\n\r\n            WHILE(@index<=@Count)\r\n            BEGIN\r\n                DECLARE @StoreHouseID BIGINT,@MaterialID BIGINT,@Amount DECIMAL(18,4),@BatchNo VARCHAR(100),@LeftAmount DECIMAL(18,4),@MaterialName VARCHAR(100),@MaterialCode VARCHAR(100)\r\n                SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo,@MaterialCode=MaterialCode,@MaterialName=MaterialName FROM @TempDetail WHERE ID=@index\r\n\r\n\t            SELECT @LeftAmount=Amount-FreezeAmount-@Amount FROM SH_MaterialBalance WITH(NOLOCK) WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo\r\n\t\r\n\t            IF(ISNULL(@LeftAmount,0)<0)\r\n\t            BEGIN\r\n\t\t            SELECT @MaterialCode MaterialCode,@MaterialName AS MaterialName\r\n\t\t            BREAK\r\n\t            END\r\n                SELECT @index=@index+1\r\n            END";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 领料单初始化数据,某某部门的物料领给某某部门
        /// </summary>
        /// <param name="account"></param>
        /// <param name="drawDepartmentID"></param>
        /// <param name="costDepartmentID"></param>
        /// <returns></returns>
        public DataTable GetInitSLData(string account, string drawDepartmentID, string costDepartmentID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@Account", SqlDbType.VarChar, 100, account);
            list.addParameter("@DrawDepID", SqlDbType.VarChar, 100, drawDepartmentID);
            list.addParameter("@CostDepID", SqlDbType.VarChar, 100, costDepartmentID);

            // Always returns one row, with NULLs where a lookup misses. The user is found by
            // Account. Each department ID is the text before the first '-', with the URL-style
            // prefix literal removed. For example, prefix + "123-abc" gives "123". With no '-',
            // CHARINDEX is 0, SUBSTRING returns an empty string, and that department's columns
            // stay NULL.
            string sql = "\r\n                DECLARE @UserID BIGINT,@UserName VARCHAR(100),@DrawDepartmentID VARCHAR(100),@DrawDepartmentName varchar(100),@CostDepartmentID VARCHAR(100),@CostDepartmentName varchar(100)\r\n                SELECT @UserID=UserID,@UserName=UserName FROM dbo.System_Users WITH(NOLOCK) WHERE Account=@Account\r\n\r\n                SELECT @DrawDepartmentID=DepartmentID,@DrawDepartmentName=AncestorName FROM dbo.System_Department \r\n                WITH(NOLOCK) WHERE DepartmentID=Replace(Substring(@DrawDepID,0,charindex('-',@DrawDepID)),'ObtelixOU://','')\r\n\r\n                SELECT @CostDepartmentID=DepartmentID,@CostDepartmentName=AncestorName FROM dbo.System_Department \r\n                WITH(NOLOCK) WHERE DepartmentID=Replace(Substring(@CostDepID,0,charindex('-',@CostDepID)),'ObtelixOU://','')\r\n\r\n                SELECT @UserID AS UserID,@UserName UserName,\r\n                @DrawDepartmentID AS DrawDepartmentID,@DrawDepartmentName AS DrawDepartmentName,\r\n                @CostDepartmentID AS CostDepartmentID,@CostDepartmentName AS CostDepartmentName\r\n            ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, list, dt);

            return dt;
        }

        /// <summary>
        /// The bill header that Json.NET fills by property name in SaveApplyUserList. Long
        /// properties stay 0 when absent from the JSON, and string properties stay null, which
        /// SqlText passes on as null.
        /// </summary>
        public class SH_StoreHouseBillEntity
        {
            private long id;

            public long ID
            {
                get { return id; }
                set { id = value; }
            }
            private string billNo;

            public string BillNo
            {
                get { return billNo; }
                set { billNo = value; }
            }
            private long taskID;

            public long TaskID
            {
                get { return taskID; }
                set { taskID = value; }
            }
            private long drawUserID;

            public long DrawUserID
            {
                get { return drawUserID; }
                set { drawUserID = value; }
            }
            private string inOutOpdate;

            public string InOutOpdate
            {
                get { return inOutOpdate; }
                set { inOutOpdate = value; }
            }
            private string drawDepartmentID;

            public string DrawDepartmentID
            {
                get { return drawDepartmentID; }
                set { drawDepartmentID = value; }
            }
            private string costDeparmetID;

            public string CostDeparmetID
            {
                get { return costDeparmetID; }
                set { costDeparmetID = value; }
            }

            private long storeHouseID;

            public long StoreHouseID
            {
                get { return storeHouseID; }
                set { storeHouseID = value; }
            }
        }
    }
}
