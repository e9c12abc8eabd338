/*
 * Reads and maintains material return records in SQL Server that are tied to warehouse in/out
 * bills through BillNo. Query lists return headers, QueryMainByID loads one header, and
 * QueryDetail lists the lines of one source bill next to the quantities already returned against
 * them. QueryBillNo and GetRKCKBillNo list the checked bills a return can be raised against.
 * Saving and checking go through stored procedures, while deletion runs inline SQL that refuses
 * checked records. Query, QueryBillNo and GetRKCKBillNo read ManageDepartmentsID from the HTTP
 * session, so they need a live HttpContext with session state.
 */
using System;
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
    /// Holds no fields. Each method builds its own SQL text and ParameterList per call, so one
    /// instance can serve any number of calls.
    /// </summary>
    public class MaterialReturned
    {
        public MaterialReturned()
        {
        }

        #region base

        /// <summary>
        /// strWhere is appended as is after the department filter and before ORDER BY, so it must
        /// begin with " AND ..." and may use the aliases a1, a, c, f, k, l and m. The l and m joins
        /// are not selected and only matter to conditions in strWhere; because they can repeat a
        /// return once per bill line, DISTINCT folds those repeats back to one row per return.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            string sqlStr = "SELECT DISTINCT (a1.ID),a1.*,a.BillNo,a.StoreHouseID,a.InOutOpdate,\r\n" +
                        "                        c.StoreHouseName,f.UserName AS ReturnUserName,k.UserName AS UpdateUserName,a1.IsCheck\r\n" +
                        "                        FROM SH_Material_Returned a1 WITH(NOLOCK) \r\n" +
                        "                        LEFT JOIN SH_StoreHouseBill a WITH(NOLOCK) ON a1.BillNo=a.BillNo\r\n" +
                        "                        LEFT JOIN SH_StoreHouse c WITH(NOLOCK) ON a.StoreHouseID = c.ID\r\n" +
                        "                        LEFT JOIN System_Users f WITH(NOLOCK) ON a1.ReturnUserID=f.UserID\r\n" +
                        "                        LEFT JOIN System_Users k WITH(NOLOCK) ON a1.UserID = k.UserID\r\n" +
                        "                        LEFT JOIN SH_StoreHouseBillDetail l WITH(NOLOCK) ON a.ID = l.StoreHouseBillID\r\n" +
                        "                        LEFT JOIN SH_Material m WITH(NOLOCK) ON l.MaterialID = m.ID\r\n" +
                        "                        WHERE 1 = 1";
            // When the session value comes back empty, no department filter is added and returns
            // from every warehouse are listed.
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);

            ParameterList pList = new ParameterList();
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                // The filter uses the warehouse's department (alias c), and f_splitstr breaks the
                // comma list into rows. For example, "3,7" keeps returns whose warehouse belongs
                // to department 3 or 7.
                sqlStr = sqlStr + " And C.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                pList.addParameter("@ManageDepartmentsID", System.Data.SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            sqlStr += strWhere;
            sqlStr += " Order By a1.UpdateDate DESC";

            DataTable tbl = new DataTable();
            DataSource.Query(sqlStr, pList, tbl);
            return tbl;
        }

        /// <summary>
        /// 退货单明细
        /// </summary>
        /// <param name="StoreHouseBillID">入出库单ID</param>
        /// <returns></returns>
        public DataTable QueryDetail(string StoreHouseBillID, string ReturnID)
        {
            // fAmount is the bill line amount minus what other returns already hold, because the
            // sh subquery excludes @ReturnID. For example, a line of 10 with 3 returned elsewhere
            // shows fAmount 7. ReturnenfAmount shows this return's own quantity only when
            // @ReturnID > 0. A new return passes 0, so nothing is prefilled and every existing
            // return counts as "other". UserName falls back to DrawUserName when no System_Users
            // row matches.
            string sqlStr = @"SELECT DISTINCT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,
            d.UserID,CASE WHEN d.UserName IS NULL THEN a.DrawUserName ELSE d.UserName END AS UserName,
            b.Brand,p.ParamValueName AS UnitName,
            CASE WHEN ISNULL(sp.ReturnedID,0)=@ReturnID AND @ReturnID>0 THEN ISNULL(sp.Amount,0) ELSE 0 END AS ReturnenfAmount,
            a.Amount-ISNULL(sh.Amount,0) AS fAmount,sp.ReturnedID
            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
            LEFT JOIN SH_StoreHouseBill s WITH(NOLOCK) ON a.StoreHouseBillID = s.ID
            LEFT JOIN SH_Material b WITH(NOLOCK) ON a.MaterialID = b.ID        
            LEFT JOIN System_Users d WITH(NOLOCK) ON a.DrawUserID = d.UserID
            LEFT JOIN System_ParamValue p WITH(NOLOCK) ON p.ParamTypeID = '1060' AND p.ParamValueID = b.Unit
            LEFT JOIN (
                SELECT a.StoreHouseBillDetailID,SUM(a.Amount) Amount 
                FROM dbo.SH_Material_Returned_Detail a WITH(NOLOCK)
                INNER JOIN dbo.SH_Material_Returned b WITH(NOLOCK)ON a.ReturnedID=b.ID
                INNER JOIN dbo.SH_StoreHouseBillDetail c WITH(NOLOCK)ON c.ID=a.StoreHouseBillDetailID
                WHERE c.StoreHouseBillID=@StoreHouseBillID AND b.ID<>@ReturnID
                GROUP BY StoreHouseBillDetailID
            ) sh ON sh.StoreHouseBillDetailID=a.ID
            LEFT JOIN dbo.SH_Material_Returned_Detail sp WITH(NOLOCK)ON a.ID=sp.StoreHouseBillDetailID AND sp.ReturnedID=@ReturnID
            WHERE 1 = 1 AND a.StoreHouseBillID=@StoreHouseBillID 
            ORDER By A.OrderID,A.ID
            ";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ReturnID", System.Data.SqlDbType.BigInt, 0, ReturnID);
            pList.addParameter("@StoreHouseBillID", System.Data.SqlDbType.BigInt, 0, StoreHouseBillID);
            DataTable tbl = new DataTable();
            DataSource.Query(sqlStr, pList, tbl);

            return tbl;
        }

        /// <summary>
        /// 退货单查询主信息
        /// </summary>
        /// <param name="returnID"></param>
        /// <returns></returns>
        public DataTable QueryMainByID(long returnID)
        {
            // The detail join b is not selected and has no DISTINCT, so the header row repeats
            // once per detail line. It comes back once, with NULL StoreBillID, if no bill matches
            // BillNo. ReturnDate is cut to yyyy-mm-dd by style 121 and VARCHAR(10). returnID is a
            // long, so only a number can enter the WHERE text.
            string sqlStr = @"SELECT a.ID,a.BillNo,a.BillType,a.ReturnUserID,c.UserName AS ReturnUserName,
            a.Remark,CONVERT(VARCHAR(10),ReturnDate,121) AS ReturnDate,a.IsCheck,d.ID AS StoreBillID
            FROM SH_Material_Returned a WITH(NOLOCK)
            LEFT JOIN dbo.SH_Material_Returned_Detail b WITH(NOLOCK)ON a.ID=b.ReturnedID
            LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON c.UserID=a.ReturnUserID
            LEFT JOIN dbo.SH_StoreHouseBill d WITH(NOLOCK) ON a.BillNo=d.BillNo
            WHERE a.ID=" + returnID;
            DataTable tbl = new DataTable();
            DataSource.Query(sqlStr, null, tbl);
            return tbl;

        }

        /// <summary>
        /// 保存退货单信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveMaterialReturned(long ReturnID, string billNo, string returnOpDate, string returnUserID,
                                                    string remark, string BillDetails)
        {
            ReturnCode returnCode = new ReturnCode();
            // This number is built from the current local time on every call, including edits of
            // an existing return. Whether it is stored is decided inside SH_MaterialReturned_Save.
            string ReturnBillNo = DateTime.Now.ToString("yyyyMMddHHmmsssss");//退货单的单号,这里的单号拿当前时间格式化的数字以表示

            ParameterList pList = new ParameterList();
            pList.addParameter("@ReturnID", System.Data.SqlDbType.BigInt, 0, ReturnID);
            pList.addParameter("@ReturnBillNo", System.Data.SqlDbType.VarChar, 0, ReturnBillNo);
            pList.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 0, billNo);
            pList.addParameter("@ReturnOpDate", System.Data.SqlDbType.VarChar, 0, returnOpDate);
            pList.addParameter("@ReturnUserID", System.Data.SqlDbType.VarChar, 0, returnUserID);
            pList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, remark);
            // All detail lines travel as one text value. The caller and SH_MaterialReturned_Save
            // must agree on how that text is laid out.
            pList.addParameter("@BillDetails", System.Data.SqlDbType.VarChar, 0, BillDetails);
            // The operator comes from SystemUsers.UserID rather than from a parameter.
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The ReturnCode from the procedure is returned unchanged, so callers read success or
            // failure from its Code.
            returnCode = DataSource.RunProc("SH_MaterialReturned_Save", pList);
            return returnCode;
        }

        /// <summary>
        /// 删除 退货单
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode DeleteReturnInfo(string IDs)
        {
            // The delete is all or nothing. If any listed ID is checked (IsCheck=1), nothing is
            // removed and -2 is selected. Otherwise the detail rows go before their headers and
            // 100 is selected. For example, IDs "5,6" with 6 checked return -2 and keep both
            // records.
            string strSql = @"IF EXISTS (SELECT 1 FROM SH_Material_Returned WITH(NOLOCK) WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,',')) AND IsCheck=1)
                        BEGIN
	                        select -2
                        END
                        ELSE
                        BEGIN
	                        DELETE FROM dbo.SH_Material_Returned_Detail WHERE ReturnedID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,','))
	                        DELETE FROM dbo.SH_Material_Returned WHERE ID IN(SELECT F1 FROM dbo.f_splitstr(@IDs,','))
	
	                        select 100
                        END";
            ParameterList pList = new ParameterList();
            pList.addParameter("@IDs", System.Data.SqlDbType.VarChar, 0, IDs);
            DataTable tbl = new DataTable();
            // When the batch returns a row, the selected -2 or 100 replaces the Code that Query
            // reported.
            ReturnCode returnCode = DataSource.Query(strSql, pList, tbl);
            if (tbl.Rows.Count > 0)
            {
                returnCode.Code= PublicFuction.CNullToInt(tbl.Rows[0][0]);
            }
            return returnCode;
        }

        /// <summary>
        /// 查询 入出库单单号
        /// </summary>
        /// <returns></returns>
        public DataTable QueryBillNo(string strWhere)
        {
            // The inline comments mark the first branch as outbound and the second as inbound. An
            // inbound bill is kept only while no detail of such an outbound bill has a BatchNo
            // equal to its BillNo. UNION drops rows repeated across the branches. strWhere must
            // filter through alias m and its six columns.
            string sqlStr = @"SELECT * FROM (
	                        SELECT a.ID,a.BillNo,b.AncestorName AS DepartmentName,a.StoreHouseID,a.UpdateDate,c.DepartmentID
	                        FROM SH_StoreHouseBill a WITH(nolock)
	                        LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
	                        LEFT JOIN dbo.SH_StoreHouse c WITH(NOLOCK) ON c.ID=a.StoreHouseID
	                        WHERE a.BusinessFlag IN('9005','9006','9007','9016','9017')						--出库
	                        AND a.IsCheck=1
	                        UNION             
	                        SELECT a.ID,a.BillNo,b.AncestorName AS DepartmentName,a.StoreHouseID,a.UpdateDate,c.DepartmentID
	                        FROM SH_StoreHouseBill a WITH(nolock)
	                        LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
	                        LEFT JOIN dbo.SH_StoreHouse c WITH(NOLOCK) ON c.ID=a.StoreHouseID
	                        LEFT JOIN (
		                        SELECT a.ID,a.BatchNo FROM dbo.SH_StoreHouseBillDetail a
		                        INNER JOIN SH_StoreHouseBill b ON a.StoreHouseBillID=b.ID
		                        WHERE b.BusinessFlag IN('9005','9006','9007','9016','9017')					--排除已出库的
	                        ) d ON d.BatchNo=a.BillNo
	                        WHERE a.BusinessFlag IN('9001','9003','9004','9011','9012','9020','9021')		--入库
	                        AND a.IsCheck=1 AND d.ID IS NULL
                        ) m where 1=1 ";
            string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);

            ParameterList pList = new ParameterList();
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                // DepartmentID here is the warehouse's department, taken from SH_StoreHouse in
                // both branches.
                sqlStr = sqlStr + " And m.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                pList.addParameter("@ManageDepartmentsID", System.Data.SqlDbType.VarChar, 0, ManageDepartmentsID);
            }
            sqlStr += strWhere;
            sqlStr += " Order By m.UpdateDate DESC";

            DataTable tbl = new DataTable();
            DataSource.Query(sqlStr, pList, tbl);
            return tbl;
        }

        /// <summary>
        /// 退货单审核
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReturnedBillCheck(long returnID,int ischeck)
        {
            // ischeck is passed through unchanged, and its meaning is decided by
            // SH_MaterialReturned_Check.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ReturnID", System.Data.SqlDbType.BigInt, 0, returnID);
            pList.addParameter("@IsCheck", System.Data.SqlDbType.Int, 0, ischeck);
            pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode returnCode = DataSource.RunProc("SH_MaterialReturned_Check", pList);
            return returnCode;
        }
        #endregion

        #region user define

            /// <summary>
            /// 是否存在退货单
            /// </summary>
            /// <param name="StoreHouseBillID"></param>
            /// <returns>1：是，0，否</returns>
            public int IsRetunedBill(string StoreHouseBillID)
            {
                // The method returns 1 when the bill's BillNo appears on at least one return, and
                // 0 otherwise. The ID passes through CNullToInt64, so only a number reaches the
                // SQL text.
                int returnInt = 0;
                string strSql = @"SELECT * FROM dbo.SH_StoreHouseBill WITH(NOLOCK)
                           WHERE BillNo IN(SELECT BillNo FROM dbo.SH_Material_Returned WITH(NOLOCK))
                           AND ID=" + PublicFuction.CNullToInt64(StoreHouseBillID);
                DataTable tbl = new DataTable();
                DataSource.Query(strSql, null, tbl);
                if (tbl.Rows.Count > 0)
                {
                    returnInt = 1;
                }
                return returnInt;
            }

        #endregion

        #region 依赖

            /// <summary>
            /// condition is appended straight after the BusinessFlag list and before the department
            /// filter and ORDER BY. It must therefore begin with " AND ..." and may use a, b or c,
            /// where c is joined only for such conditions.
            /// </summary>
            public DataTable GetRKCKBillNo(string condition)
            {
                string sqlStr = @"
                SELECT a.BillNo,a.ID,b.AncestorName AS DepartmentName
                FROM SH_StoreHouseBill a WITH(NOLOCK)
                LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                LEFT JOIN dbo.System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                WHERE a.IsCheck=1 and a.BusinessFlag in('9001','9002','9003','9004','9009','9011','9012','9020','9021','9005','9006','9007','9008','9010','9016','9017')
            " + condition;
                string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);

                ParameterList pList = new ParameterList();
                if (!string.IsNullOrEmpty(ManageDepartmentsID))
                {
                    // Unlike Query and QueryBillNo, this restricts by the bill's drawing
                    // department (b.DepartmentID), not by the warehouse's department.
                    sqlStr = sqlStr + " And b.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,','))";
                    pList.addParameter("@ManageDepartmentsID", System.Data.SqlDbType.VarChar, 0, ManageDepartmentsID);
                }
                sqlStr += " Order By a.UpdateDate DESC";

                DataTable tbl = new DataTable();
                DataSource.Query(sqlStr, pList, tbl);
                return tbl;

            }
        #endregion
    }
}
