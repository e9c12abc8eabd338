/*
 * Manages monthly closing records of type 'SH' in System_MonthClosing, one per department, year
 * and month, together with the SH_ClosingBalance rows of those months. DoPreMonthClosing creates
 * an open record (IsClosing=0), and CanDoMonthClosing reports whether unchecked bills remain.
 * Stored procedures then close records, while the unclosing methods reset IsClosing and delete the
 * balances. delete removes open records and their balances. The static IsThisMonthClosing and
 * IsLastMonthClosing test closing state for two warehouses and a date. Query, and GetMonthData
 * through it, read UserID from the HTTP session, and only user "1" skips the department filter.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Transactions;
using System.Drawing.Imaging;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;

using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// The base constructor receives the table name System_MonthClosing.
    /// </summary>
    public class MonthClosing : BusinessBase
    {
        public MonthClosing()
            : base("System_MonthClosing")
        {
        }

        #region base

        /// <summary>
        /// A department list is returned only when exactly one permission row exists. Otherwise
        /// "''" comes back, and Query turns it into IN(''), which matches no records. A single row
        /// whose column is NULL yields "", which Query treats as no filter. The value is spliced
        /// into IN(...), so it must already be a valid SQL list.
        /// </summary>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            string mySql = "SELECT * FROM System_UserPermission  with (nolock)  WHERE UserID=" + PublicFuction.CNullToInt64(UserID);
            DataTable dt = new DataTable();
            DataSource.Query(mySql, null, dt);
            if (dt.Rows.Count == 1)
                return dt.Rows[0]["ManageDepartmentsID"].ToString();
            else
                return "''";
        }

        /// <summary>
        /// 查询月结记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable Query(string strWhere)
        {
            string mySql = " SELECT a.*,CASE a.IsClosing WHEN 0 THEN '否' ELSE '是' END as IsClosingDes,b.DepartmentName,c.UserName as UpdateUserName " +
                                " FROM system_monthclosing a   with (nolock)  LEFT JOIN System_Department b  with (nolock)  ON a.DepartmentID=b.DepartmentID " +
                                " LEFT JOIN System_Users c   with (nolock) ON a.UpdateUserID=c.UserID ";

            // Session["UserID"] must be set, since it is read with ToString(). The user "1" goes
            // to the else branch and sees every department.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                string userID = HttpContext.Current.Session["UserID"].ToString();
                string UserManageDepartmentsID = this.QueryUserManageDepartmentsID(userID);

                // Both branches start a WHERE with ClosingType='SH', so strWhere can always be
                // appended as " AND ...".
                mySql += "  WHERE ClosingType='SH'";
                if (!string.IsNullOrEmpty(UserManageDepartmentsID))
                {
                    mySql += " AND A.DepartmentID IN(" + UserManageDepartmentsID + ")";
                }
            }
            else
            {
                mySql += " Where 1=1 AND ClosingType='SH'";
            }

            // A null strWhere is allowed here and simply adds nothing.
            if (strWhere != null)
            {
                mySql += strWhere;
            }
            mySql += " Order By A.ClosingYear desc,A.ClosingMonth desc";
            DataTable tbl = new DataTable();
            DataSource.Query(mySql, null, tbl);
            return tbl;
        }

        /// <summary>
        /// The method returns true when the department of either warehouse has a closed 'SH' record
        /// for OpDate's year and month. OpDate goes through DateTime.Parse with the current
        /// culture, so unparsable text throws. A March date gives Month "03", which SQL compares
        /// numerically as 3.
        /// </summary>
        public static bool IsThisMonthClosing(string OpDate, string StoreHouseID1, string StoreHouseID2)
        {
            string Year = DateTime.Parse(OpDate).ToString("yyyy");
            string Month = DateTime.Parse(OpDate).ToString("MM");
            string mySql = "SELECT COUNT(A.ID) as count FROM System_MonthClosing A  with (nolock)  LEFT JOIN SH_StoreHouse B  with (nolock)  ON A.DepartmentID=B.DepartmentID" +
                            "  WHERE A.ClosingType='SH' AND A.IsClosing=1 AND A.ClosingYear=" + Year + " AND A.ClosingMonth=" + Month +
                            " AND(B.ID=" + PublicFuction.CNullToInt64(StoreHouseID1) + " OR B.ID=" + PublicFuction.CNullToInt64(StoreHouseID2) + ")";
            DataTable tbl = new DataTable();
            DataSource.Query(mySql, null, tbl);
            // COUNT returns an int, so the unboxing cast holds. "Count" finds the column aliased
            // "count" because DataTable column lookup falls back to a case-insensitive match.
            int thisMonthClosing = (int)tbl.Rows[0]["Count"];
            if (thisMonthClosing == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The method returns false only when the warehouses' departments have a closed record in
        /// some month but the month before OpDate is not closed. A department that has never closed
        /// anything passes. For example, month 5 checks month "4" of the same year, and month 1
        /// checks month "12" of the year before.
        /// </summary>
        public static bool IsLastMonthClosing(string OpDate, string StoreHouseID1, string StoreHouseID2)
        {
            string Year = DateTime.Parse(OpDate).ToString("yyyy");
            string Month = DateTime.Parse(OpDate).ToString("MM");
            string thisYear = Year, lastMonth = (int.Parse(Month) - 1).ToString();
            if (int.Parse(Month) == 1)
            {
                thisYear = (int.Parse(Year) - 1).ToString();
                lastMonth = "12";
            }

            string mySql;
            mySql = "SELECT COUNT(A.ID) as count FROM System_MonthClosing A  with (nolock)  LEFT JOIN SH_StoreHouse B   with (nolock) ON A.DepartmentID=B.DepartmentID" +
                            "  WHERE A.ClosingType='SH' AND A.IsClosing=1 AND(B.ID=" + PublicFuction.CNullToInt64(StoreHouseID1) + " OR B.ID=" + PublicFuction.CNullToInt64(StoreHouseID2) + ")";
            DataTable tbl = new DataTable();
            DataSource.Query(mySql, null, tbl);
            int thisMonthClosing = (int)tbl.Rows[0]["Count"];

            // last month
            mySql = "SELECT COUNT(A.ID) as count FROM System_MonthClosing A  with (nolock)  LEFT JOIN SH_StoreHouse B   with (nolock) ON A.DepartmentID=B.DepartmentID" +
                            "  WHERE A.ClosingType='SH' AND A.IsClosing=1 AND A.ClosingYear=" + thisYear + " AND A.ClosingMonth=" + lastMonth +
                            " AND(B.ID=" + PublicFuction.CNullToInt64(StoreHouseID1) + " OR B.ID=" + PublicFuction.CNullToInt64(StoreHouseID2) + ")";
            tbl = new DataTable();
            DataSource.Query(mySql, null, tbl);
            int lastMonthClosing = (int)tbl.Rows[0]["Count"];
            if (thisMonthClosing != 0 && lastMonthClosing == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The record is inserted open (IsClosing=0) and only if none exists yet for that
        /// department, year and month. Repeated calls therefore leave a single row. The department
        /// is looked up from the warehouse inside the same batch.
        /// </summary>
        public int DoPreMonthClosing(string Year, string Month, string UpdateUserID, string StoreHouseID)
        {
            string mySql = "";

            mySql = " DECLARE @DepartmentID VARCHAR(16) \n" +
                    " SELECT @DepartmentID=DepartmentID FROM SH_StoreHouse   with (nolock) WHERE ID=" + PublicFuction.CNullToInt64(StoreHouseID);

            mySql += " IF NOT Exists(SELECT 1 FROM System_MonthClosing   with (nolock) WHERE ClosingType='SH' AND DepartmentID=@DepartmentID " +
                     " AND ClosingYear=" + PublicFuction.CNullToInt(Year) + " AND ClosingMonth=" + PublicFuction.CNullToInt(Month) + ") \n";


            mySql += " INSERT INTO System_MonthClosing(DepartmentID,ClosingType,ClosingYear,ClosingMonth,IsClosing,UpdateUserID) " +
                     "VALUES(@DepartmentID,'SH'," + PublicFuction.CNullToInt(Year) + "," + PublicFuction.CNullToInt(Month) + ",0," + PublicFuction.CNullToInt64(UpdateUserID) + ")";


            // The lookup, existence test and insert run as one transaction batch, and the Code of
            // the Execute result is returned.
            mySql = "BEGIN TRANSACTION \r\n" + mySql + " \r\nCOMMIT TRANSACTION";

            return DataSource.Execute(mySql, null).Code;


        }


        /// <summary>
        /// The method returns false when any unchecked bill of the department's warehouses falls in
        /// the month, apart from the three excluded BusinessFlag values. YearMonth must look like
        /// "yyyy-MM" to equal the first seven characters of style 120.
        /// </summary>
        public bool CanDoMonthClosing(string DepartmentID, string YearMonth)
        {
            string mysql = "SELECT 1 FROM [SH_StoreHouseBill]  with (nolock)  WHERE [IsCheck]=0 AND CONVERT(VARCHAR(7),InOutOpdate,120)=@YearMonth \r\n" +
            " AND StoreHouseID IN ( SELECT ID FROM SH_StoreHouse   with (nolock) Where DepartmentID = " + PublicFuction.CNullToInt64(DepartmentID) + ") \r\n " +
            " AND BusinessFlag NOT IN ('9008','9009','9010') \r\n";

            ParameterList pList = new ParameterList();
            pList.addParameter("@YearMonth", SqlDbType.VarChar, 0, YearMonth);
            DataTable tbl = new DataTable();
            DataSource.Query(mysql, pList, tbl);
            if (tbl.Rows.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 结账操作
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="UpdateUserID"></param>
        /// <returns></returns>
        public int DoMonthClosingByIDs(string CID, string UpdateDate, string UpdateUserID)
        {
            // CID is one comma-separated list of record IDs handed to SH_DoMonthClosingByIDs.
            ParameterList pList = new ParameterList();
            pList.addParameter("@Ids", SqlDbType.VarChar, 8000, CID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, UpdateUserID);
            return DataSource.RunProc("SH_DoMonthClosingByIDs", pList).Code;
        }

        /// <summary>
        /// Each ID is loaded through Query, so IDs outside the user's departments or already open
        /// are skipped. The updates and balance deletes for every remaining ID collect into one
        /// batch that runs in a single transaction.
        /// </summary>
        public int DoMonthUnClosingByIDs(string CID, string UpdateDate, string UpdateUserID)
        {
            string mySql = "";
            string ClosingDepartmentID = "", ClosingYear = "", ClosingMonth = "";
            int doCount = 0;
            string[] cidArray = CID.Split(new char[] { ',' });

            for (int i = 0; i < cidArray.Length; i++)
            {
                string cid = cidArray[i];

                DataTable tbl = this.Query(" AND A.ID=" + PublicFuction.CNullToInt64(cid));

                if (tbl.Rows.Count > 0)
                {
                    // Records that are already open need no work and do not count toward doCount.
                    if (tbl.Rows[0]["IsClosing"].ToString() == "0") continue;

                    ClosingDepartmentID = tbl.Rows[0]["DepartmentID"].ToString();
                    ClosingYear = tbl.Rows[0]["ClosingYear"].ToString();
                    ClosingMonth = tbl.Rows[0]["ClosingMonth"].ToString();

                    mySql += " Update System_MonthClosing SET IsClosing=0,UpdateUserID=" + PublicFuction.CNullToInt64(UpdateUserID) + ",UpdateDate=@UpdateDate WHERE ID=" + PublicFuction.CNullToInt64(cid);

                    // This deletes that year and month's balances for every warehouse of the
                    // record's department, not only for one warehouse.
                    mySql += " DELETE A FROM SH_ClosingBalance A LEFT JOIN SH_StoreHouse B ON A.StoreHouseID=B.ID  WHERE ClosingYear=" + ClosingYear +
                                " AND ClosingMonth=" + ClosingMonth + " AND B.DepartmentID='" + ClosingDepartmentID + "' ";

                    doCount++;
                }
            }

            // -1 means none of the IDs needed unclosing, and nothing was executed.
            if (doCount == 0) return -1;



            mySql = "BEGIN TRANSACTION \r\n" + mySql + " \r\nCOMMIT TRANSACTION";

            ParameterList pList = new ParameterList();
            pList.addParameter("@UpdateDate", SqlDbType.VarChar, 0, UpdateDate);
            return DataSource.Execute(mySql, pList).Code;
        }

        /// <summary>
        /// 结账操作
        /// </summary>
        /// <param name="ClosingDepartmentID"></param>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <param name="UpdateUserID"></param>
        /// <returns></returns>
        public int DoMonthClosing(string ClosingDepartmentID, string Year, string Month, string UpdateUserID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ClosingDepartmentID", SqlDbType.VarChar, 16, ClosingDepartmentID);
            pList.addParameter("@Year", SqlDbType.Int, 8, Year);
            pList.addParameter("@Month", SqlDbType.Int, 8, Month);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, UpdateUserID);
            return DataSource.RunProc("SH_DoMonthClosing", pList).Code;

        }

        /// <summary>
        /// Unlike DoMonthUnClosingByIDs, this reopens every 'SH' record of the year and month
        /// across all departments. It also deletes all of that month's balances with no department
        /// or user filter.
        /// </summary>
        public int DoMonthUnClosing(string Year, string Month, string UpdateUserID, string UpdateDate)
        {
            string mySql = "";

            mySql = " UPDATE System_MonthClosing SET IsClosing=0,UpdateUserID=" + PublicFuction.CNullToInt64(UpdateUserID) + ",UpdateDate=@UpdateDate" +
                    " WHERE ClosingType='SH' AND ClosingYear=" + PublicFuction.CNullToInt(Year) + " AND ClosingMonth=" + PublicFuction.CNullToInt(Month);

            mySql += " DELETE FROM SH_ClosingBalance WHERE ClosingYear=" + PublicFuction.CNullToInt(Year) + " AND ClosingMonth=" + PublicFuction.CNullToInt(Month);

            mySql = "BEGIN TRANSACTION \r\n" + mySql + " \r\nCOMMIT TRANSACTION";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UpdateDate", SqlDbType.VarChar, 0, UpdateDate);
            return DataSource.Execute(mySql, pList).Code;
        }

        /// <summary>
        /// The leading SELECT counts the listed records that are open before anything is deleted,
        /// and that count is the return value. Closed records are neither deleted nor counted. For
        /// each ID, the open record's year, month and department are captured, then the record and
        /// that department's balances for the month are deleted.
        /// </summary>
        public int delete(string CID)
        {

            string mySql = " declare @ClosingYear int " + 
            " declare @ClosingMonth int  declare @DepartmentID varchar(16) ";
            mySql = mySql + " Select Count(*) As Count From System_MonthClosing Where IsClosing= 0 AND ID IN(SELECT F1 FROM dbo.f_splitstr(@CID,',')) \n";

            string[] cidArray = CID.Split(new char[] { ',' });

            for (int i = 0; i < cidArray.Length; i++)
            {
                long cid = PublicFuction.CNullToInt64(cidArray[i]);
                mySql = mySql + " SELECT @ClosingYear=ClosingYear,@ClosingMonth=ClosingMonth ,@DepartmentID = DepartmentID FROM System_MonthClosing   with (nolock) WHERE IsClosing= 0 AND ID=" + cid;
                mySql += " DELETE FROM System_MonthClosing WHERE IsClosing= 0 AND ID=" + cid;
                mySql += " DELETE FROM SH_ClosingBalance WHERE ClosingYear=@ClosingYear AND ClosingMonth=@ClosingMonth and StoreHouseID in ( select ID from SH_StoreHouse where DepartmentID = @DepartmentID ) ";
            }
            mySql = "BEGIN TRANSACTION \r\n" + mySql + " \r\nCOMMIT TRANSACTION";

            ParameterList pList = new ParameterList();
            pList.addParameter("@CID", SqlDbType.VarChar, 0, CID);
            DataTable tbl = new DataTable();
            DataSource.Query(mySql, pList, tbl);
            // The first result set of the batch is the count, so Rows[0][0] is read from it.
            return PublicFuction.CNullToInt(tbl.Rows[0][0]);
        }

        /// <summary>
        /// The method builds an export table with Chinese headers from Query's rows, so it shares
        /// Query's session-based department filter. 序号 is a 1-based row number. 结账年月 joins year and
        /// month, so year Y and month 3 give "Y年3月".
        /// </summary>
        public DataTable GetMonthData(string strwhere)
        {
            DataTable results = this.Query(strwhere);
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("序号", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("部门名称", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("结账年月", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("是否结账", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("操作人", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("操作日期", System.Type.GetType("System.String")));

            for (int i = 0; i < results.Rows.Count; i++)
            {
                DataRow r = dt.NewRow();
                r["序号"] = (i + 1).ToString();
                r["部门名称"] = results.Rows[i]["DepartmentName"].ToString();
                r["结账年月"] = results.Rows[i]["ClosingYear"].ToString() + "年" + results.Rows[i]["ClosingMonth"].ToString() + "月";
                r["是否结账"] = results.Rows[i]["IsClosingDes"].ToString();
                r["操作人"] = results.Rows[i]["UpdateUserName"].ToString();
                r["操作日期"] = results.Rows[i]["UpdateDate"].ToString();

                dt.Rows.Add(r);
            }

            return dt;
        }
        #endregion
    }
}
