/*
 * Reads and writes indicator fill-in data: Target_Data_List rows act as headers for a period and
 * an organisation level, and Target_Data_Detail rows hold their items, built over
 * System_ParamValue template items. Callers can load the item types, list the headers visible to
 * the current user one page at a time, load one header by ID, and load the item grid for a period
 * and level. They can also save through the BI_TargetData_Save procedure, delete headers together
 * with their details, and export detail rows with display headings. Several methods parse period
 * strings the same way: year then month for report type 0, year then a quarter digit for type 2,
 * and a bare year otherwise. All SQL runs through DataSource, and several methods read the current
 * user from SystemUsers.UserID.
 */
using System.Collections;
using System.Text;
using System.Data;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.DashBorad
{
    /// <summary>
    /// Holds no state of its own: each method builds its own parameters and SQL, so the methods can
    /// be called in any order.
    /// </summary>
    public class TargetDataFill
    {

        #region 获取指标项
        /// <summary>
        /// Returns the item-type list for parameter type 90001560, ordered by OrderId. The Excel
        /// export looks up detail TargetType values in the same parameter type to name each row's
        /// type.
        /// </summary>
        public DataTable GetTargetItemInfo()
        {
            DataTable dtTargetItem = new DataTable();
            string stSql = "SELECT ParamValue,ParamValueName FROM dbo.System_ParamValue WHERE ParamTypeID='90001560' ORDER BY OrderId";
            DataSource.Query(stSql, null, dtTargetItem);
            return dtTargetItem;
        }
        #endregion
        #region 获取指标填报列表

        /// <summary>
        /// 获取指标填报列表
        /// </summary>
        /// <param name="houseID">房屋ID</param>
        /// <returns>Datable</returns>
        public DataTable GetTargetItemList(string houseID, string departmentID, string companyID, string groupID, string fillData, int reportType)
        {
            ParameterList parm = new ParameterList();
            int fillYear = 0;
            int fillMonth = 0;
            int fillQuarter = 0;
            // fillData must match the slices for the report type. For type 0 the year is
            // characters 0 to 3 and the month is characters 5 and 6, so a yyyy-MM string works.
            // For type 2 the quarter is the single character at index 5. Any other type parses the
            // whole string as the year. A string shorter than the slice makes Substring throw.
            if (reportType == 0)//月报
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillMonth = PublicFuction.CNullToInt(fillData.Substring(5, 2));
            }
            else if (reportType == 2)//季报
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillQuarter = PublicFuction.CNullToInt(fillData.Substring(5, 1));
            }
            else//年报
            {
                fillYear = PublicFuction.CNullToInt(fillData);
            }
            // All eight parameters are registered up front, but the level branch below references
            // only the ID it uses.
            parm.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToInt64(houseID));
            parm.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, departmentID);
            parm.addParameter("@CompanyID", System.Data.SqlDbType.VarChar, 0, companyID);
            parm.addParameter("@GroupID", System.Data.SqlDbType.VarChar, 0, groupID);
            parm.addParameter("@ReportType", System.Data.SqlDbType.Int, 0, reportType);
            parm.addParameter("@FillYear", System.Data.SqlDbType.Int, 0, fillYear);
            parm.addParameter("@FillMonth", System.Data.SqlDbType.Int, 0, fillMonth);
            parm.addParameter("@FillQuarter", System.Data.SqlDbType.Int, 0, fillQuarter);
            StringBuilder stSql = new StringBuilder();
            stSql.AppendLine("DECLARE @TargetID BIGINT");
            // Finds the current header for the period. FillMonth is always compared, so quarterly
            // and yearly lookups only match headers whose FillMonth is 0, which is the value
            // fillMonth keeps for those types.
            stSql.AppendLine("SELECT @TargetID = ID FROM Target_Data_List WHERE FillYear=@FillYear AND FillMonth=@FillMonth AND ReportType=@ReportType AND IsCurrent=1");
            if (reportType == 2)//季报
            {
                stSql.AppendLine("AND ISNULL(FillQuarter,0)=@FillQuarter");
            }
            // The first non-empty ID, taken in the order house, department, company, group, sets
            // the level: TargetLevel 3, 0, 1 and 2 respectively. If all four are empty, no level
            // filter is added. If several headers match, SELECT @TargetID = ID leaves the variable
            // holding one of them.
            if (!string.IsNullOrEmpty(houseID))//网点层级
            {
                stSql.AppendLine("AND ISNULL(TargetLevel,0)=3 AND ISNULL(PrecinctID,0)=@HouseID");
            }
            else if (!string.IsNullOrEmpty(departmentID))//部门层级
            {
                stSql.AppendLine("AND ISNULL(TargetLevel,0)=0 AND DepartmentID=@DepartmentID");
            }
            else if (!string.IsNullOrEmpty(companyID))//公司层级
            {
                stSql.AppendLine("AND ISNULL(TargetLevel,0)=1 AND ISNULL(CompanyID,'')=@CompanyID");
            }
            else if (!string.IsNullOrEmpty(groupID))//集团层级
            {
                stSql.AppendLine("AND ISNULL(TargetLevel,0)=2 AND ISNULL(GroupID,'')=@GroupID");
            }
            // When no header is found, @TargetID stays NULL. Turning it into 0 gives every
            // returned row a numeric TargetID.
            stSql.AppendLine("SELECT @TargetID=ISNULL(@TargetID,0)");
            // Returns one row per template item of parameter type 90001555, left-joined to this
            // header's details on type and item name. A non-empty detail value wins; otherwise the
            // template value, or an empty string, is shown. DetailID 0 marks an item with no saved
            // detail. Two details matching the same item would repeat that template row.
            stSql.AppendLine("SELECT @TargetID AS TargetID,ISNULL(b.ID,0) AS DetailID,a.ParamValueID,");
            stSql.AppendLine("CASE WHEN ISNULL(b.TargetType,0) <> 0 THEN b.TargetType ELSE a.ParamValue END TargetType,");
            stSql.AppendLine("CASE WHEN ISNULL(b.TargetItem,'') <> '' THEN b.TargetItem ELSE a.ParamValueName END TargetItem,");
            stSql.AppendLine("CASE WHEN ISNULL(b.ShouldTarget,'') <> '' THEN b.ShouldTarget ELSE '' END ShouldTarget,");
            stSql.AppendLine("CASE WHEN ISNULL(b.ActualTarget,'') <> '' THEN b.ActualTarget ELSE '' END ActualTarget,");
            stSql.AppendLine("CASE WHEN ISNULL(b.Unit,'') <> '' THEN b.Unit ELSE '' END Unit,a.ParamText");
            stSql.AppendLine("FROM System_ParamValue a");
            stSql.AppendLine("LEFT JOIN Target_Data_Detail b ON a.ParamValue=b.TargetType AND a.ParamValueName=b.TargetItem AND b.TargetID=@TargetID");
            stSql.AppendLine("WHERE a.ParamTypeID=90001555 ");
            stSql.AppendLine("ORDER BY a.ParamValue,a.OrderId");
            DataTable dt = new DataTable();
            DataSource.Query(stSql.ToString(), parm, dt);
            return dt;
        }
        #endregion

        #region 指标填报列表
        /// <summary>
        /// 获取指标填报列表
        /// </summary>
        /// <param name="pageSize">每页行数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="totalCount">返回记录总个数</param>
        /// <returns>Datable</returns>
        public DataTable GetTargetDataList(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // condition is parsed into a Hashtable keyed by parameter names that keep their @
            // prefix. The optional filters below are added only when the parsed value is non-empty
            // or, for the house, greater than zero.
            Hashtable ht = PublicFunction.Str2HashTable(condition);
            long userID = SystemUsers.UserID;
            string departmentID = PublicFuction.CNullToStr(ht["@DepartmentID"]);
            string groupID = PublicFuction.CNullToStr(ht["@GroupID"]);
            string companyID = PublicFuction.CNullToStr(ht["@CompanyID"]);
            long houseID = PublicFuction.CNullToInt64(ht["@HouseID"]);
            string fillDate = PublicFuction.CNullToStr(ht["@FillDate"]);
            int reportType = PublicFuction.CNullToInt(ht["@ReportType"]);
            ParameterList parm = new ParameterList();
            parm.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userID);
            StringBuilder stSql = new StringBuilder();
            // RowIndex numbers the filtered rows by ascending header ID, and the outer query uses
            // it for paging.
            stSql.AppendLine("SELECT ROW_NUMBER() OVER(ORDER BY a.ID) RowIndex,a.ID,");
            // Quarterly lists put the quarter in the YearMonth column in place of the month. Both
            // are zero-padded to two digits, so quarter 3 shows as the year followed by -03.
            if (reportType == 2)
            {
                stSql.AppendLine("CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillQuarter),2) AS YearMonth,");

            }
            else
            {
                stSql.AppendLine("CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillMonth),2) AS YearMonth,");
            }
            stSql.AppendLine("b.AncestorName DepartmentName,c.AncestorName AS CompanyName,d.AncestorName AS GroupName,h.HouseName,");
            stSql.AppendLine("a.ReportType,a.Remark,a.UserName,a.CreateTime,a.TargetLevel,t.DepartmentID,a.FillYear FROM Target_Data_List a ");
            stSql.AppendLine("LEFT JOIN dbo.System_Department b ON b.DepartmentID=a.DepartmentID");
            stSql.AppendLine("LEFT JOIN dbo.System_Department c ON c.DepartmentID=a.CompanyID");
            stSql.AppendLine("LEFT JOIN dbo.System_Department d ON d.DepartmentID=a.GroupID");
            stSql.AppendLine("LEFT JOIN dbo.CRM_HouseInfo h ON h.ID=a.PrecinctID");
            // Joins the house's department through its ID, so that house-level headers can be
            // matched against the user's department rights.
            stSql.AppendLine("LEFT JOIN dbo.System_Department t ON t.ID=h.DepartmentID");
            // Lists only current, non-system headers. A header is visible when its department,
            // company, group or house department appears in #TempID. #TempID is created by the
            // outer batch, so this text runs only inside that batch.
            stSql.AppendLine("WHERE ISNULL(IsSystem,0)=0 AND IsCurrent=1");
            stSql.AppendLine("AND (ISNULL(a.DepartmentID,'') IN(SELECT DepartmentID FROM #TempID)");
            stSql.AppendLine("OR ISNULL(a.CompanyID,'') IN(SELECT DepartmentID FROM #TempID)");
            stSql.AppendLine("OR ISNULL(a.GroupID,'') IN(SELECT DepartmentID FROM #TempID)");
            stSql.AppendLine("OR ISNULL(t.DepartmentID,'') IN(SELECT DepartmentID FROM #TempID))");
            if (houseID > 0)
            {
                parm.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseID);
                stSql.AppendLine("AND a.PrecinctID=@HouseID");
            }
            if (!string.IsNullOrEmpty(departmentID))
            {
                parm.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, departmentID);
                stSql.AppendLine("AND ISNULL(a.DepartmentID,'')=@DepartmentID");
            }
            if (!string.IsNullOrEmpty(companyID))
            {
                parm.addParameter("@CompanyID", System.Data.SqlDbType.VarChar, 0, companyID);
                stSql.AppendLine("AND ISNULL(a.CompanyID,'')=@CompanyID");
            }
            if (!string.IsNullOrEmpty(groupID))
            {
                parm.addParameter("@GroupID", System.Data.SqlDbType.VarChar, 0, groupID);
                stSql.AppendLine("AND ISNULL(a.GroupID,'')=@GroupID");
            }
            parm.addParameter("@ReportType", System.Data.SqlDbType.Int, 0, reportType);
            // ReportType is always filtered, unlike the optional conditions above it.
            stSql.AppendLine("AND ISNULL(a.ReportType,0)=@ReportType ");

            // The period is parsed as in GetTargetItemList. FillMonth is always compared, so
            // quarterly and yearly filters match headers stored with month 0, and quarterly adds
            // the FillQuarter comparison.
            if (!string.IsNullOrEmpty(fillDate))
            {
                int fillYear = 0;
                int fillMonth = 0;
                int fillQuarter = 0;
                if (reportType == 0)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillMonth = PublicFuction.CNullToInt(fillDate.Substring(5, 2));
                }
                else if (reportType == 2)//季报
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillQuarter = PublicFuction.CNullToInt(fillDate.Substring(5, 1));
                }
                else
                {
                    fillYear = PublicFuction.CNullToInt(fillDate);
                }
                parm.addParameter("@FillYear", System.Data.SqlDbType.Int, 0, fillYear);
                parm.addParameter("@FillMonth", System.Data.SqlDbType.Int, 0, fillMonth);
                parm.addParameter("@FillQuarter", System.Data.SqlDbType.Int, 0, fillQuarter);
                if (reportType == 2)
                {
                    stSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth AND Isnull(a.FillQuarter,0)=@FillQuarter ");
                }
                else
                {
                    stSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth");
                }
            }

            DataSet ds = new DataSet();
            // currentPage is zero-based. With pageSize 20 and currentPage 2, the window is
            // RowIndex 41 to 60.
            int pageStart = currentPage * pageSize + 1;
            int pageEnd = (currentPage + 1) * pageSize;
            StringBuilder sql = new StringBuilder();
            // The batch first fills #TempID from the user's department rights. It then returns the
            // page as the first result set and the unpaged count as the second, and finally drops
            // the table. Both SELECTs reuse the same inner query and parameters.
            sql.AppendLine("SELECT DepartmentID INTO #TempID FROM System_UserDepartmentRight WHERE UserID=@UserID");
            sql.AppendLine("SELECT * FROM (");
            sql.AppendLine(stSql.ToString());
            sql.AppendLine(") t");
            sql.AppendLine("WHERE t.RowIndex BETWEEN " + pageStart + " AND " + pageEnd);
            sql.AppendLine("SELECT COUNT(*) CNT FROM (");
            sql.AppendLine(stSql.ToString());
            sql.AppendLine(") t");
            sql.AppendLine("DROP TABLE #TempID");
            DataSource.QueryDataSet(sql.ToString(), parm, ds);
            // Tables[1] holds the single COUNT row and Tables[0] holds the requested page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public ReturnCode doSave(long targetID, string houseID, string departmentID, string companyID, string groupID, string fillData, string remark, string saveList, int reportType)
        {
            // Parses fillData like the read methods. It then passes every value, including the raw
            // saveList string and the current user, to BI_TargetData_Save. That procedure decides
            // what is written and what the ReturnCode contains.
            int fillYear = 0;
            int fillMonth = 0;
            int fillQuarter = 0;
            if (reportType == 0)//月报
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillMonth = PublicFuction.CNullToInt(fillData.Substring(5, 2));
            }
            else if (reportType == 2)//季报
            {
                fillYear = PublicFuction.CNullToInt(fillData.Substring(0, 4));
                fillQuarter = PublicFuction.CNullToInt(fillData.Substring(5, 1));
            }
            else//年报
            {
                fillYear = PublicFuction.CNullToInt(fillData);
            }
            ParameterList parm = new ParameterList();
            parm.addParameter("@TargetID", System.Data.SqlDbType.BigInt, 0, targetID);
            // The house ID is converted to Int64 before it is sent, the same way GetTargetItemList
            // passes it.
            parm.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToInt64(houseID));
            parm.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, departmentID);
            parm.addParameter("@CompanyID", System.Data.SqlDbType.VarChar, 0, companyID);
            parm.addParameter("@GroupID", System.Data.SqlDbType.VarChar, 0, groupID);
            parm.addParameter("@FillYear", System.Data.SqlDbType.Int, 0, fillYear);
            parm.addParameter("@FillMonth", System.Data.SqlDbType.Int, 0, fillMonth);
            parm.addParameter("@FillQuarter", System.Data.SqlDbType.Int, 0, fillQuarter);
            parm.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, remark);
            parm.addParameter("@SaveList", System.Data.SqlDbType.VarChar, 0, saveList);
            parm.addParameter("@ReportType", System.Data.SqlDbType.Int, 0, reportType);
            parm.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("BI_TargetData_Save", parm);
            return rc;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="targetIDs">指标ID列表</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode doDelete(string targetIDs)
        {
            // targetIDs is a single comma-separated string that dbo.f_splitstr splits in SQL, so
            // one call can remove any number of headers.
            ParameterList parm = new ParameterList();
            parm.addParameter("@TargetIDs", System.Data.SqlDbType.VarChar, 0, targetIDs);
            StringBuilder sql = new StringBuilder();
            // Deletes details before their headers, so no detail row is left referring to a
            // deleted header ID.
            sql.AppendLine("DELETE From Target_Data_Detail WHERE TargetID IN(Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            sql.AppendLine("DELETE From Target_Data_List WHERE ID IN (Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            ReturnCode rc = DataSource.Execute(sql.ToString(), parm);
            return rc;
        }
        #endregion

        #region 根据ID加载指标数据
        /// <summary>
        /// 根据ID加载指标数据
        /// </summary>
        /// <param name="targetID">指标ID</param>
        /// <returns>Datable</returns>
        public DataTable GetTargetItemListByID(long targetID)
        {
            // Reads the header with the given ID plus the names of its department, company, group
            // and house. The left joins keep the header even when a name is missing, leaving those
            // columns null. The stored period, level, organisation IDs and report type are
            // returned as well.
            ParameterList parm = new ParameterList();
            parm.addParameter("@TargetID", System.Data.SqlDbType.BigInt, 0, targetID);
            StringBuilder stSql = new StringBuilder();
            stSql.AppendLine("SELECT b.AncestorName DepartmentName,c.AncestorName AS CompanyName,d.AncestorName AS GroupName,");
            stSql.AppendLine("h.HouseName,a.Remark,a.FillYear,a.FillMonth,a.FillQuarter,a.TargetLevel,");
            stSql.AppendLine("a.PrecinctID,a.DepartmentID,a.CompanyID,a.GroupID,a.ReportType");
            stSql.AppendLine("FROM Target_Data_List a");
            stSql.AppendLine("LEFT JOIN dbo.System_Department b ON b.DepartmentID=a.DepartmentID");
            stSql.AppendLine("LEFT JOIN dbo.System_Department c ON c.DepartmentID=a.CompanyID");
            stSql.AppendLine("LEFT JOIN dbo.System_Department d ON d.DepartmentID=a.GroupID");
            stSql.AppendLine("LEFT JOIN dbo.CRM_HouseInfo h ON h.ID=a.PrecinctID");
            stSql.AppendLine("WHERE a.ID=@TargetID");
            DataTable dt = new DataTable();
            DataSource.Query(stSql.ToString(), parm, dt);
            return dt;
        }
        #endregion

        #region 获取指标信息
        /// <summary>
        /// 获取指标信息
        /// </summary>
        /// <param name="departmentID">部门ID</param>
        /// <returns>Datable</returns>
        public DataTable GetTargetDataListToExcel(string departmentID, string fillDate, int reportType, string IDList)
        {
            // Columns carry display headings as aliases. The rows are limited to the current
            // user's department rights through @UserID.
            ParameterList parm = new ParameterList();
            parm.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            StringBuilder stSql = new StringBuilder();
            stSql.AppendLine("SELECT a.DepartmentName AS '单位名称',");
            // The period column shows the year with the padded month when ReportType is 0, and
            // only the year otherwise. Likewise, the type column reads 月报 for 0 and 年报 for every
            // other value.
            stSql.AppendLine("CASE WHEN a.ReportType=0 THEN CONVERT(VARCHAR(10),a.FillYear)+'-'+RIGHT('00'+CONVERT(VARCHAR(10),a.FillMonth),2) ELSE CONVERT(VARCHAR(10),a.FillYear) END AS '指标年月',");
            stSql.AppendLine("p1.ParamValueName AS '指标项类型',c.TargetItem AS '指标项', ");
            stSql.AppendLine("c.Unit AS '指标单位',c.ShouldTarget AS '目标值',c.ActualTarget AS '实际值',");
            stSql.AppendLine("CASE WHEN a.ReportType=0 THEN '月报' ELSE '年报' END AS '填报类型'");
            stSql.AppendLine("FROM Target_Data_List a ");
            // The inner join drops headers that have no details. The rights join is filtered on
            // @UserID in WHERE, so rows appear only when their DepartmentID is among the user's
            // rights, and only for headers with IsSave=1.
            stSql.AppendLine("INNER JOIN dbo.Target_Data_Detail c ON a.ID=c.TargetID");
            stSql.AppendLine("LEFT JOIN System_UserDepartmentRight b ON a.DepartmentID=b.DepartmentID");
            stSql.AppendLine("LEFT JOIN dbo.System_ParamValue p1 ON p1.ParamTypeID='90001560' AND p1.ParamValue=c.TargetType");
            stSql.AppendLine("WHERE a.IsSave=1 and b.UserID=@UserID");
            // A non-empty IDList narrows the export to those header IDs, split the same way as in
            // doDelete.
            if (!string.IsNullOrEmpty(IDList))
            {
                parm.addParameter("@TargetIDs", System.Data.SqlDbType.VarChar, 0, IDList);
                stSql.AppendLine(" AND a.ID in(Select F1 From dbo.f_splitstr(@TargetIDs,','))");
            }
            if (!string.IsNullOrEmpty(departmentID))
            {
                parm.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, departmentID);
                stSql.AppendLine("AND a.DepartmentID=@DepartmentID");
            }
            // Report type 2 adds no ReportType filter. A quarterly export therefore relies on the
            // FillQuarter condition below, and without fillDate it includes headers of every
            // report type.
            if (reportType != 2)
            {
                parm.addParameter("@ReportType", System.Data.SqlDbType.Int, 0, reportType);
                stSql.AppendLine("AND ISNULL(a.ReportType,0)=@ReportType ");
            }
            // FillMonth is always compared. It stays 0 for types 1 and 2, and any other type
            // leaves both year and month at 0.
            if (!string.IsNullOrEmpty(fillDate))
            {
                int fillYear = 0;
                int fillMonth = 0;
                if (reportType == 0)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    fillMonth = PublicFuction.CNullToInt(fillDate.Substring(5, 2));
                }
                else if (reportType == 1)
                {
                    fillYear = PublicFuction.CNullToInt(fillDate);
                }
                else if (reportType == 2)//季报
                {
                    fillYear = PublicFuction.CNullToInt(fillDate.Substring(0, 4));
                    parm.addParameter("@FillQuarter", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(fillDate.Substring(5, 1)));
                    stSql.AppendLine("AND Isnull(a.FillQuarter,0)=@FillQuarter ");
                }
                parm.addParameter("@FillYear", System.Data.SqlDbType.Int, 0, fillYear);
                parm.addParameter("@FillMonth", System.Data.SqlDbType.Int, 0, fillMonth);
                stSql.AppendLine("AND a.FillYear=@FillYear AND a.FillMonth=@FillMonth ");
            }
            // Orders the rows by header and then by detail ID, so each header's items stay
            // together in insertion order.
            stSql.AppendLine("ORDER BY a.ID,c.ID");
            DataTable dtim = new DataTable();
            DataSource.Query(stSql.ToString(), parm, dtim);
            return dtim;

        }
        #endregion
    }
}
