/*
 * Builds and runs the SQL Server queries and updates behind the list of charge reminder letters.
 * It covers the filtered arrears list, each letter's follow-up history, investigation records and
 * charge breakdown, bad-debt marking, bulk follow-up entries and deletion. A filter string given
 * to SetWhereSql is turned by GetStandardWhereSql into WHERE text plus the KeyValuePair table.
 * GetWhereAddSql then reads that table either as extra AND clauses or as stored-procedure
 * parameters, so SetWhereSql has to run first. List queries keep only letters that are not bad
 * debts and still have an unpaid balance across their linked charge details. Most write methods
 * catch exceptions and hand them back as a ReturnCode with Code -999.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace WyglClass.Charge
{
    /// <summary>
    /// Reminder-letter list query built on PaginationQuery: the constructor registers the select,
    /// from/join, where and order sections, and the bind and buffer methods combine them with the
    /// filters parsed from the caller's condition string.
    /// </summary>
    public class ChargeRemiderLetterList : PaginationQuery
    {
        /// <summary>
        /// Filter values parsed from the last condition string, keyed by field name such as
        /// CustomerName or BeginDate; it starts empty, so until SetWhereSql runs, both
        /// GetWhereAddSql overloads add nothing.
        /// </summary>
        Hashtable KeyValuePair = new Hashtable();
        /// <summary>
        /// Only the two-argument constructor sets the business key and SQL sections; an instance
        /// made here has none of them set by this class.
        /// </summary>
        public ChargeRemiderLetterList() { }
        public ChargeRemiderLetterList(string SessionID, string UserID)
        {
            this.UserID = UserID;
            // The buffer key is built from the session ID, so each session gets its own cached key
            // table in DataBuffer.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            // This where section is the starting value that SetWhereSql later appends to.
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }
        /// <summary>
        /// 得到语句的 Select 关键字工作区段，该段将被用于设置主键缓冲区时的SQL
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            // Key-only select used by GetBufferKeyNew; distinct is needed because the joins below
            // return one row per linked charge detail.
            return "select distinct a.ID\r\n";
        }
        /// <summary>
        /// 得到语句的 Select 数据工作区段，该段将被用于设置主键缓冲区时的SQL
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            // Display columns for the paged list. Phone joins the three phone numbers with spaces,
            // with a missing number becoming an empty string. AccountAge counts calendar-year
            // boundaries crossed since the earliest calc start date, so a start late in a year
            // counts as one year a few days into the next.
            return "select distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName, IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,convert(varchar(10),a.LastOperatorDate,121) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName, p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,a.LastDetailReason,  CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,I.LackChargeSum , DATEDIFF(YEAR,I.calcstartdate,GETDATE()) as AccountAge,du.UserName as DealUserName   \r\n";
        }
        /// <summary>
        /// 得到语句的 From 与 Join 关键字工作区段，该段将被用于设置主键缓冲区时的SQL
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            // Several joins repeat a letter once per linked charge detail, so callers pair this
            // with select distinct. Join x matches an operator house when the house ID appears in
            // x.AncestorID's pipe-delimited path, or when x.HouseID appears in the house's own
            // path with its ID added; for example, AncestorID |1|5| and ID 9 give |1|5|9|, which
            // matches HouseID 5. Subquery i sums ActualChargeSum minus PaidChargeSum per letter,
            // so details of 100 paid 40 and 50 paid 50 give 60.
            return "FROM Wygl_Charge_ChargeReminderLetter a \r\nLEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON a.CustomerID=b.ID \r\nLEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\nLEFT JOIN Wygl_Charge_ReminderAndCharge c  with (nolock) ON a.ID = c.ReminderID \r\nLEFT JOIN [Wygl_Charge_CustomerChargeDetail] d  with (nolock) ON c.ChargeDetailID = d.ID \r\nLEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus\r\nLEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult\r\nLEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType\r\nLEFT JOIN System_Users e  with (nolock) ON a.LastUserID = e.UserID \r\nLEFT JOIN System_Users du  with (nolock) ON a.DealUserID = du.UserID \r\nLEFT JOIN CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID\r\nLEFT JOIN CRM_OperatorHouse x  with (nolock) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\nLEFT JOIN Wygl_Charge_ReminderAndCharge g  with (nolock) ON a.ID = g.ReminderID \r\nLEFT JOIN [Wygl_Charge_CustomerChargeDetail] h  with (nolock) ON g.ChargeDetailID = h.ID \r\nLEFT JOIN \r\n ( \r\n   SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum FROM Wygl_Charge_ReminderAndCharge a  with (nolock) \r\n   LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.ChargeDetailID=b.id \r\n   GROUP BY a.ReminderID \r\n ) i ON i.ReminderID=a.id \r\n";
        }
        /// <summary>
        /// 得到语句的 Where 关键字工作区段，该段将被用于设置主键缓冲区时的SQL
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            // The LackChargeSum>0 test drops fully paid letters. It also drops letters with no
            // linked details, because their i columns are NULL and the comparison is not true.
            return "where 1 = 1 AND a.IsBadDebt=0 AND I.LackChargeSum>0 \r\n";
        }
        /// <summary>
        /// 得到语句的 Order By 关键字工作区段，该段将被用于设置主键缓冲区时的SQL
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            // Ordering by ID keeps the cached key table in a stable order.
            return "order by a.ID";
        }
        /// <summary>
        /// 设置语句的查询条件过滤SQL
        /// </summary>
        /// <param name="BindCondition">字符串形式的查询条件过滤SQL</param>
        public override void SetWhereSql(string BindCondition)
        {
            // GetStandardWhereSql fills KeyValuePair through its out parameter, replacing the
            // previous table. Its WHERE text is appended to the current WhereSql rather than
            // replacing it, so repeated calls on one instance accumulate conditions.
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);
            DefineWhereSql(WhereSql);
        }
        /// <summary>
        /// 得到语句工作区中的查询条件过滤SQL 
        /// </summary>
        /// <returns></returns>
        private string GetWhereAddSql()
        {
            // Turns KeyValuePair into extra AND clauses that use the b, h and a aliases, so it
            // only fits queries that join those aliases. With no keys present it returns an empty
            // string.
            string retVal = string.Empty;
            if (KeyValuePair.ContainsKey("CustomerName"))
            {
                // SqlText doubles single quotes inside the literal, so a name of O'Neil becomes
                // LIKE '%O''Neil%'.
                retVal += " and b.CustomerName LIKE '%" + SqlText(KeyValuePair["CustomerName"].ToString()) + "%' \r\n";
            }
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                // Both sides are compared as yyyy-mm-dd text (style 120), so the filter values are
                // expected in that format for the string comparison to order correctly.
                retVal += "and convert(varchar(10),h.ShouldChargeDate,120) >= '" + SqlText(KeyValuePair["BeginDate"].ToString()) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                retVal += "and convert(varchar(10),h.ShouldChargeDate,120) <= '" + SqlText(KeyValuePair["EndDate"].ToString()) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                retVal += "and convert(varchar(10),h.CalcStartDate,120) >= '" + SqlText(KeyValuePair["CalcStartDate"].ToString()) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                retVal += "and convert(varchar(10),h.CalcEndDate,120) <= '" + SqlText(KeyValuePair["CalcEndDate"].ToString()) + "'\r\n";
            }
            // A value of "0" means no item was chosen and skips the filter. The value may be a
            // comma list such as 3,7, which fits the IN clause.
            if (KeyValuePair.ContainsKey("ChargeItemID") && KeyValuePair["ChargeItemID"].ToString() != "0")
            {
                retVal += "and h.ChargeItemID in (" + SqlNumber(KeyValuePair["ChargeItemID"].ToString()) + ") \r\n";
            }
            if (KeyValuePair.ContainsKey("LastOperatorStartDate"))
            {
                // A NULL PaidDate becomes the empty string, which SQL Server converts to its base
                // date 1900-01-01, so unpaid rows compare as the earliest date.
                retVal += "and convert(varchar(10),isnull(h.PaidDate,''),120) >= '" + SqlText(KeyValuePair["LastOperatorStartDate"].ToString()) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("LastOperatorEndDate"))
            {
                retVal += "and convert(varchar(10),isnull(h.PaidDate,''),120) <= '" + SqlText(KeyValuePair["LastOperatorEndDate"].ToString()) + "'\r\n";
            }
            if (KeyValuePair.ContainsKey("ProgressStatus") && KeyValuePair["ProgressStatus"].ToString() != "0")
            {
                retVal += "and a.LastProgressStatus =" + SqlNumber(KeyValuePair["ProgressStatus"].ToString()) + "\r\n";
            }
            // ReminderResult must be present, non-zero and non-empty; an empty value would
            // otherwise produce IN ().
            if (KeyValuePair.ContainsKey("ReminderResult") && KeyValuePair["ReminderResult"].ToString() != "0" && KeyValuePair["ReminderResult"].ToString().Length > 0)
            {
                retVal += "and a.LastReminderResult in (" + SqlNumber(KeyValuePair["ReminderResult"].ToString()) + ")\r\n";
            }
            // The user filter applies only when both the ID and the display name were supplied, so
            // an ID left over after the name is cleared is ignored.
            if (KeyValuePair.ContainsKey("UserID") && KeyValuePair.ContainsKey("UserName") && KeyValuePair["UserID"].ToString() != "0" && KeyValuePair["UserName"].ToString() != "")
            {
                retVal += "and a.LastUserID =" + SqlNumber(KeyValuePair["UserID"].ToString()) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("BeginAccount") && KeyValuePair["BeginAccount"].ToString() != "")
            {
                // The age bounds repeat the AccountAge formula but apply it per charge detail h
                // rather than to the letter's earliest date in i.
                retVal += "and DATEDIFF(YEAR,h.calcstartdate,GETDATE()) >=" + SqlNumber(KeyValuePair["BeginAccount"].ToString()) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("EndAccount") && KeyValuePair["EndAccount"].ToString() != "")
            {
                retVal += "and DATEDIFF(YEAR,h.calcstartdate,GETDATE()) <=" + SqlNumber(KeyValuePair["EndAccount"].ToString()) + "\r\n";
            }
            if (KeyValuePair.ContainsKey("DealUserID") && KeyValuePair.ContainsKey("DealUserName") && KeyValuePair["DealUserID"].ToString() != "0" && KeyValuePair["DealUserName"].ToString() != "")
            {
                retVal += "and a.DealUserID in (" + SqlNumber(KeyValuePair["DealUserID"].ToString()) + " )  \r\n";
            }
            // Each appended clause ends in a line break, so the result can be placed directly
            // before the ORDER BY text.
            return retVal;
        }
        /// <summary>
        /// Parameter form of the same filters for the stored procedure, written into the given list
        /// and returned. Unlike the string overload, most keys are added whenever present, even
        /// with a value of "0", so the procedure receives them and decides what to ignore. HouseID,
        /// ReminderList and the LastOperatorDate range keys are handled only here.
        /// </summary>
        private ParameterList GetWhereAddSql(ParameterList pl)
        {
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToStr(KeyValuePair["HouseID"]));
            }
            if (KeyValuePair.ContainsKey("CustomerName"))
            {
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(KeyValuePair["CustomerName"]).Trim());
            }
            if (KeyValuePair.ContainsKey("BeginDate"))
            {
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginDate"]));
            }
            if (KeyValuePair.ContainsKey("EndDate"))
            {
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndDate"]));
            }
            if (KeyValuePair.ContainsKey("CalcStartDate"))
            {
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcStartDate"]));
            }
            if (KeyValuePair.ContainsKey("CalcEndDate"))
            {
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["CalcEndDate"]));
            }
            if (KeyValuePair.ContainsKey("ChargeItemID"))
            {
                pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(KeyValuePair["ChargeItemID"]));
            }
            if (KeyValuePair.ContainsKey("LastOperatorStartDate"))
            {
                pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["LastOperatorStartDate"]));
            }
            if (KeyValuePair.ContainsKey("LastOperatorEndDate"))
            {
                pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["LastOperatorEndDate"]));
            }
            if (KeyValuePair.ContainsKey("ProgressStatus"))
            {
                pl.addParameter("@ProgressStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ProgressStatus"]));
            }
            if (KeyValuePair.ContainsKey("ReminderResult"))
            {
                pl.addParameter("@ReminderResult", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(KeyValuePair["ReminderResult"]));
            }
            if (KeyValuePair.ContainsKey("UserID") && KeyValuePair.ContainsKey("UserName") && KeyValuePair["UserID"].ToString() != "0" && KeyValuePair["UserName"].ToString() != "")
            {
                // The user filter is passed under the name @ReminderUserID and, as in the string
                // overload, only when both the ID and the name are non-empty.
                pl.addParameter("@ReminderUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToStr(KeyValuePair["UserID"]));
            }
            if (KeyValuePair.ContainsKey("BeginAccount"))
            {
                pl.addParameter("@BeginAccount", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginAccount"]));
            }
            if (KeyValuePair.ContainsKey("EndAccount"))
            {
                pl.addParameter("@EndAccount", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndAccount"]));
            }
            if (KeyValuePair.ContainsKey("DealUserID") && KeyValuePair.ContainsKey("DealUserName") && KeyValuePair["DealUserID"].ToString() != "0" && KeyValuePair["DealUserName"].ToString() != "")
            {
                pl.addParameter("@DealUserID", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(KeyValuePair["DealUserID"]));
            }
            if (KeyValuePair.ContainsKey("ReminderList") && KeyValuePair["ReminderList"].ToString() != "")
            {
                pl.addParameter("@ReminderList", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(KeyValuePair["ReminderList"]));
            }
            if (KeyValuePair.ContainsKey("BeginLastOperatorDate"))
            {
                pl.addParameter("@BeginLastOperatorDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["BeginLastOperatorDate"]));
            }
            if (KeyValuePair.ContainsKey("EndLastOperatorDate"))
            {
                pl.addParameter("@EndLastOperatorDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(KeyValuePair["EndLastOperatorDate"]));
            }
            return pl;
        }
        /// <summary>
        /// 根据查询条件，返回查询所有记录
        /// </summary>
        /// <param name="BindCondition">查询条件</param>
        /// <returns></returns>
        public DataTable BindDataNew(string BindCondition)
        {
            // Runs the full unpaged list directly. SetWhereSql is called only to fill
            // KeyValuePair; the base query below carries its own WHERE section instead of
            // WhereSql.
            string sql = "";
            SetWhereSql(BindCondition);
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                // A recursive CTE that starts from the chosen house and follows ParentID down to
                // every descendant. The leading semicolon satisfies T-SQL's rule that the
                // statement before WITH must be terminated.
                sql += ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID=" + SqlNumber(PublicFuction.CNullToStr(KeyValuePair["HouseID"])) + " union all \t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ";
            }
            else
            {
                // Without a house filter, the tree starts from the houses linked to
                // SystemUsers.UserID in CRM_OperatorHouse and again adds all their descendants.
                sql += " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + "\tUNION ALL\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    ";
            }
            // lastPaidDate is shown as an empty string when it equals 1900-01-01, the value SQL
            // Server gives when a blank is stored as a date.
            sql += " SELECT distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName, IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,convert(varchar(10),a.LastOperatorDate,121) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName, a.HouseID , p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,a.LastDetailReason,CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,I.LackChargeSum\r\n"
                + ",case when convert(varchar(10),i.lastPaidDate,120)='1900-01-01' then '' else convert(varchar(10),i.lastPaidDate,120) end as lastPaidDate,DATEDIFF(YEAR,I.calcstartdate,GETDATE()) as AccountAge,du.UserName as DealUserName  \r\n";
            // The inner join on cte keeps only letters whose house is in the tree. The aggregate i
            // counts only charge details whose own house is also in that tree, so LackChargeSum
            // reflects those houses alone.
            sql += " FROM Wygl_Charge_ChargeReminderLetter a with (nolock) \r\n"
                + "LEFT JOIN [Wygl_Tenement_CustomerInfo] b with (nolock) ON a.CustomerID=b.ID \r\n"
                + "LEFT JOIN Wygl_Tenement_IndividualInfo b2 with (nolock) ON b.ID = b2.CustomerID \r\n"
                + "LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus\r\n"
                + "LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult\r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType\r\n"
                + "LEFT JOIN System_Users e with (nolock) ON a.LastUserID = e.UserID \r\n"
                + "LEFT JOIN System_Users du with (nolock) ON a.DealUserID = du.UserID \r\n"
                + "LEFT JOIN CRM_HouseInfo f with (nolock) on f.ID = a.HouseID\r\n"
                + "inner JOIN cte on cte.ID = a.HouseID\r\n"
                + "LEFT JOIN Wygl_Charge_ReminderAndCharge g with (nolock) ON a.ID = g.ReminderID \r\n"
                + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail]  h with (nolock) ON g.ChargeDetailID = h.ID \r\n"
                + "LEFT JOIN \r\n"
                + " (  SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,  SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum,MAX(PaidDate) as lastPaidDate FROM Wygl_Charge_ReminderAndCharge a with (nolock) \r\n"
                + "   inner JOIN [Wygl_Charge_CustomerChargeDetail]  b with (nolock) ON a.ChargeDetailID=b.id \r\n"
                + "    where b.HouseID in(select ID from cte)  \r\n"
                + "   GROUP BY a.ReminderID \r\n"
                + " ) i ON i.ReminderID=a.id \r\n";
            sql += "where 1 = 1 AND a.IsBadDebt=0 AND I.LackChargeSum>0 \r\n";
            // The string overload of GetWhereAddSql supplies the user's filters; it relies on the
            // h alias joined above.
            sql += GetWhereAddSql();
            // Groups rows by house, with the oldest debts first inside each house.
            sql += "  order by  a.HouseID , AccountAge desc";
            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(sql, null, dt);
            // A Code of zero or below is treated as failure and raised as an exception carrying
            // the summary text.
            if (rs.Code <= 0)
            {
                throw new Exception(rs.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="BindCondition">查询条件</param>
        /// <param name="pageSize">每页显示的行数</param>
        /// <param name="curPage">当前页数</param>
        /// <param name="total">总行数</param>
        /// <returns></returns>
        public DataTable BindDataNew(string BindCondition, int pageSize, int curPage, out int total)
        {
            // Paged version that passes the filters and page settings to a stored procedure
            // instead of building SQL text.
            total = 0;
            ParameterList pl = new ParameterList();
            SetWhereSql(BindCondition);
            pl = GetWhereAddSql(pl);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_BindChargeReminderLetter", pl, ds);
            // The procedure's first result set is the page and the second is the total row count
            // in its first cell. With any other number of result sets, an empty table and a total
            // of 0 are returned.
            if (ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }
        /// <summary>
        /// 返回主键缓冲区
        /// </summary>
        /// <param name="Restart"></param>
        /// <param name="BindCondition">查询条件</param>
        /// <returns></returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {

            // Restart rebuilds the cached key list. Otherwise the table stored earlier under
            // BusinessKey is returned, which is null if nothing was stored or the stored value is
            // not a DataTable.
            DataTable dtBuffer = new DataTable();
            if (Restart)
            {
                SetWhereSql(BindCondition);
                // The key query combines the fixed select and join sections, the accumulated
                // WhereSql and the extra filter clauses; GetWhereAddSql ends each clause in a line
                // break, so ORDER BY can follow directly.
                string sql = GetSelectKeySql() + "\r\n" + GetFromAndJoinSql() + "\r\n" + WhereSql + "\r\n" + GetWhereAddSql() + GetOrderSql();
                ReturnCode rs = DataSource.Query(sql, null, dtBuffer);
                if (rs.Code <= 0)
                {
                    throw new Exception(rs.Summary);
                }
                // The key table is stored under the session's business key. The saved condition
                // text leaves out the GetWhereAddSql clauses, so it does not hold the full filter.
                DataBuffer.Instance.SetData(BusinessKey, dtBuffer);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", (SelectKeySql + FromAndJoinSql + WhereSql));

            }
            else
            {
                dtBuffer = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dtBuffer;
        }
        /// <summary>
        /// Runs Charge_ReminderBatchAdd for one house and calc period, taking the acting user from
        /// the web session.
        /// </summary>
        public ReturnCode Charge_Reminder_BatchAdd(string HouseID, string CalcStartDate, string CalcEndDate)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 10, HouseID);
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                // This needs a current HTTP context with a UserID session entry; if either is
                // missing, the resulting exception is caught below and returned as Code -999.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                code = DataSource.RunProc("Charge_ReminderBatchAdd", pl);
                pl.clareParameters();
            }
            catch (Exception err)
            {
                // Exceptions are turned into a failed ReturnCode, so callers check Code rather
                // than catching.
                code.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                code.Code = -999;
            }
            return code;
        }

        #region 催款单办理,逾期详细信息
        /// <summary>
        /// 获取指定催款单信息
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <returns></returns>
        public DataTable GetReminderInfo(string ReminderID)
        {
            // Loads a single letter by ID. It has no IsBadDebt or balance filter, so bad-debt and
            // fully paid letters are still returned, with IsBadDebt and CustomerID included for
            // the caller.
            string strSql = "select distinct a.ID, e.UserName as LastUserName,f.HouseName,b.CustomerName,\r\n"
                + "IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,\r\n"
                + "convert(varchar(20),a.LastOperatorDate,120) as LastOperatorDate, p1.ParamValueName as LastProgressStatusName,\r\n"
                + "p2.ParamValueName as LastReminderResultName,p3.ParamValueName as LastRejectReasonTypeName,\r\n"
                + "a.LastDetailReason,CONVERT(VARCHAR(10),I.calcstartdate,102) + '~' + CONVERT(VARCHAR(10),I.calcenddate,102) AS CalcPeriod,\r\n"
                + "I.LackChargeSum,a.IsBadDebt,a.CustomerID \r\n"
                + "FROM Wygl_Charge_ChargeReminderLetter a  with (nolock) \r\n"
                + "LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON a.CustomerID=b.ID \r\n"
                + "LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n"
                + "LEFT JOIN Wygl_Charge_ReminderAndCharge c  with (nolock) ON a.ID = c.ReminderID \r\n" +
                "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] d  with (nolock) ON c.ChargeDetailID = d.ID \r\n"
                + "LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.LastProgressStatus \r\n"
                + "LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.LastReminderResult \r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.LastRejectReasonType \r\n"
                + "LEFT JOIN System_Users e  with (nolock) ON a.LastUserID = e.UserID \r\n"
                + "LEFT JOIN CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID \r\n"
                + "LEFT JOIN CRM_OperatorHouse x  with (nolock) on x.AncestorID like '%|' + convert(varchar(20),f.ID) + '|%' or f.AncestorID + convert(varchar(20),f.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%' \r\n"
                + "LEFT JOIN Wygl_Charge_ReminderAndCharge g  with (nolock) ON a.ID = g.ReminderID \r\n" +
                "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] h  with (nolock) ON g.ChargeDetailID = h.ID \r\n"
                + "LEFT JOIN \r\n"
                + "( \r\n"
                + "   SELECT ReminderID, MIN(b.calcstartdate) AS calcstartdate ,max(b.calcenddate) AS calcenddate,SUM(ActualChargeSum-PaidChargeSum) AS LackChargeSum FROM Wygl_Charge_ReminderAndCharge a  with (nolock) \r\n"
                + "   LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.ChargeDetailID=b.id \r\n"
                + "   GROUP BY a.ReminderID  \r\n"
                + ") i ON i.ReminderID=a.id \r\n"
                + "where a.ID =" + SqlNumber(ReminderID);

            DataTable dt = new DataTable();
            // The ReturnCode from Query is not inspected here; the caller gets only the rows
            // placed in dt.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取对应的催款单催缴记录
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <returns></returns>
        public DataTable GetReminderDetailInfo(string ReminderID)
        {
            // FileCount counts System_File rows sharing the entry's FileID, and only when that ID
            // is positive, so entries with FileID 0 or below show 0.
            string strSql = "SELECT a.ID,CONVERT(VARCHAR(20),a.[OperatorDate],120) AS OperatorDate,p1.[ParamValueName] AS ProgressStatusName,\r\n"
                + "p2.[ParamValueName] AS ReminderResultName,p3.[ParamValueName] AS RejectReasonTypeName,b.[UserName],a.DetailReason, \r\n"
                + " a.FileID, (select count(1) from system_file f where f.fileid=a.FileID and fileid >0) as FileCount,b2.[UserName] as DealUserName  \r\n"
                + ", CONVERT(VARCHAR(20),a.[FollowDate],120)  as FollowDate "
                + "FROM [Wygl_Charge_ChargeReminderLetterDetail] a  with (nolock) \r\n"
                + "LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamTypeID = '30352505' and p1.ParamValueID = a.ProgressStatus \r\n"
                + "LEFT JOIN System_ParamValue p2  with (nolock) on p2.ParamTypeID = '30352506' and p2.ParamValueID = a.ReminderResult \r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.RejectReasonType \r\n"
                + "LEFT JOIN [System_Users] b  with (nolock) ON a.[UserID]=b.[UserID] \r\n"
                + "LEFT JOIN [System_Users] b2  with (nolock) ON a.[DealUserID]=b2.[UserID] \r\n"
                + "WHERE ChargeReminderLetterID=" + SqlNumber(ReminderID)
                + " ORDER BY OperatorDate DESC ";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取催款单催缴金额记录
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <param name="ViewMode">显示方式,=0为按详细显示</param>
        /// <returns></returns>
        public DataTable GetReminderChargeInfo(string ReminderID, string ViewMode)
        {
            string strSql = "";
            // Only the exact string "0" gives one row per charge detail. Any other value,
            // including null, groups rows by house, charge item and due date.
            if (ViewMode == "0")
            {
                strSql = "SELECT c.[HouseName],d.[ChargeItemName], CONVERT(VARCHAR(10), b.[ShouldChargeDate],121) AS ShouldChargeDate,\r\n"
                    + "CONVERT(VARCHAR(10),b.[CalcStartDate],121) + '~' +  CONVERT(VARCHAR(10),b.[CalcEndDate],121) AS CalcPeriod,\r\n"
                    + "b.[ActualChargeSum]-b.[PaidChargeSum] AS LackChargeSum \r\n"
                    + "FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) \r\n"
                    + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] \r\n"
                    + "LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] \r\n"
                    + "LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] \r\n"
                    + "WHERE a.[ReminderID]=" + SqlNumber(ReminderID) + " \r\n"
                    + "ORDER BY b.ID \r\n";
            }
            else
            {
                // In grouped mode the period runs from the earliest start to the latest end.
                // Arrears are summed, so two details with the same key, 100 paid 40 and 80 paid 0,
                // show as one row of 140.
                strSql = "SELECT c.[HouseName],d.[ChargeItemName], CONVERT(VARCHAR(10),b.[ShouldChargeDate],121) AS ShouldChargeDate,\r\n"
                    + "CONVERT(VARCHAR(10),min(b.[CalcStartDate]),121) + '~' +  CONVERT(VARCHAR(10),max(b.[CalcEndDate]),121) AS CalcPeriod,\r\n"
                    + "sum(b.[ActualChargeSum])-sum(b.[PaidChargeSum]) AS LackChargeSum \r\n"
                    + "FROM [Wygl_Charge_ReminderAndCharge] a  with (nolock) \r\n"
                    + "LEFT JOIN [Wygl_Charge_CustomerChargeDetail] b  with (nolock) ON a.[ChargeDetailID]=b.[ID] \r\n"
                    + "LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON b.[HouseID]=c.[ID] \r\n"
                    + "LEFT JOIN [Wygl_Charge_ChargeItem] d  with (nolock) ON b.[ChargeItemID]=d.[ID] \r\n"
                    + "WHERE a.[ReminderID]=" + SqlNumber(ReminderID) + " \r\n"
                    + "GROUP BY c.[HouseName],d.[ChargeItemName],b.[ShouldChargeDate] \r\n"
                    + "ORDER BY c.[HouseName],d.[ChargeItemName],b.[ShouldChargeDate] \r\n";
            }

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存催款单明细办理记录信息
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="ProgressStatus"></param>
        /// <param name="UserID"></param>
        /// <param name="FollowDate"></param>
        /// <param name="ReminderResult"></param>
        /// <param name="RejectReasonType"></param>
        /// <param name="DetailReason"></param>
        /// <param name="Remark"></param>
        /// <param name="FileID"></param>
        /// <param name="UserID2"></param>
        /// <returns></returns>
        public ReturnCode SaveReminderDetail(string ReminderID, string OperatorDate, string ProgressStatus, string UserID, string FollowDate, string ReminderResult, string RejectReasonType, string DetailReason, string Remark, string FileID, string UserID2)
        {
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                // The INSERT adds a history row, and the UPDATE that follows copies the same
                // values into the letter's Last* columns, so the list shows the latest entry. Both
                // run as one batch through a single Execute.
                string strSql = "INSERT INTO Wygl_Charge_ChargeReminderLetterDetail"
                + "([ChargeReminderLetterID],[OperatorDate],[ProgressStatus],[ReminderResult],[RejectReasonType],[DetailReason],[UserID],[FollowDate],[Remark],[FileID],[DealUserID])"
                + "values(" + SqlNumber(ReminderID) + ",'" + SqlText(OperatorDate) + "'," + SqlNumber(ProgressStatus) + "," + SqlNumber(ReminderResult) + "," + SqlNumber(RejectReasonType) + ",'" + SqlText(DetailReason) + "'," + SqlNumber(UserID) + ",'" + SqlText(FollowDate) + "','" + SqlText(Remark) + "'," + SqlNumber(FileID) + "," + SqlNumber(UserID2) + ") \r\n";
                // UserID becomes LastUserID and UserID2 becomes DealUserID, matching the UserID
                // and DealUserID columns of the history row.
                strSql += "UPDATE Wygl_Charge_ChargeReminderLetter SET"
                + " LastOperatorDate='" + SqlText(OperatorDate) + "',LastProgressStatus=" + SqlNumber(ProgressStatus) + ",LastReminderResult=" + SqlNumber(ReminderResult) + ",LastRejectReasonType=" + SqlNumber(RejectReasonType)
                + ",LastDetailReason='" + SqlText(DetailReason) + "',LastUserID=" + SqlNumber(UserID) + ",FollowDate='" + SqlText(FollowDate) + "',FileID=" + SqlNumber(FileID) + ",DealUserID=" + SqlNumber(UserID2) + ",Remark='" + SqlText(Remark) + "'"
                + " WHERE ID=" + SqlNumber(ReminderID);

                rtnCode = DataSource.Execute(strSql, null);
            }
            catch (Exception err)
            {
                rtnCode.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion

        #region 催欠与调查
        /// <summary>
        /// 催欠与调查
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <param name="CallDoorDate">调查日期</param>
        /// <param name="UserID"></param>
        /// <param name="RejectReasonType"></param>
        /// <param name="InvestigateResult">调查结果</param>
        /// <param name="ResolveProject">处理方式</param>
        /// <param name="DetailReason">详细原因</param>
        /// <param name="BackCallDate"></param>
        /// <param name="BackCallUserID"></param>
        /// <param name="FactReason"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public ReturnCode SaveDebtInvestigate(string ReminderID, string CallDoorDate, string UserID, string RejectReasonType, string InvestigateResult, string ResolveProject, string DetailReason, string BackCallDate, string BackCallUserID, string FactReason, string Remark)
        {
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                // The letter's CustomerID and HouseID are read into variables so the investigation
                // row repeats them. If the letter ID matches no row, both variables stay NULL and
                // are inserted as NULL.
                string strSql = "DECLARE @CustomerID BIGINT \r\nDECLARE @HouseID BIGINT \r\nSELECT @CustomerID=CustomerID,@HouseID=HouseID FROM Wygl_Charge_ChargeReminderLetter WHERE ID=" + SqlNumber(ReminderID);
                // InvestigateResult, ResolveProject and FactReason are stored as text literals,
                // and BackCallUserID goes into the BackCallUser column.
                strSql += "INSERT INTO Wygl_Charge_DebtInvestigate(ChargeReminderLetterID,CustomerID,HouseID,CallDoorDate,UserID,RejectReasonType,DetailReason,ResolveProject,BackCallDate,BackCallUser,FactReason,InvestigateResult,Remark) \r\n"
                    + "VALUES(" + SqlNumber(ReminderID) + ", @CustomerID,@HouseID,'" + SqlText(CallDoorDate) + "'," + SqlNumber(UserID) + "," + SqlNumber(RejectReasonType) + ",'" + SqlText(DetailReason) + "','" + SqlText(ResolveProject) + "','" + SqlText(BackCallDate) + "'," + SqlNumber(BackCallUserID) + ",'" + SqlText(FactReason) + "','" + SqlText(InvestigateResult) + "','" + SqlText(Remark) + "') \r\n";
                rtnCode = DataSource.Execute(strSql, null);
            }
            catch (Exception err)
            {
                rtnCode.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        /// <summary>
        /// 获取催款单对应的催欠与调查列表
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <returns></returns>
        public DataTable GetReminderInvestigateList(string ReminderID)
        {
            // Lists one letter's investigations, newest visit date first, with names looked up for
            // both the visiting user and the call-back user.
            string strSql = "SELECT a.ID,CONVERT(VARCHAR(10),a.[CallDoorDate],121) AS CallDoorDate,CONVERT(VARCHAR(10),a.[BackCallDate],121) AS BackCallDate,\r\n"
                + "p3.[ParamValueName] AS RejectReasonTypeName,b.[UserName],c.UserName as BackCallUserName,a.DetailReason \r\n"
                + "FROM [Wygl_Charge_DebtInvestigate] a  with (nolock) \r\n"
                + "LEFT JOIN System_ParamValue p3  with (nolock) on p3.ParamTypeID = '30352507' and p3.ParamValueID = a.RejectReasonType \r\n"
                + "LEFT JOIN [System_Users] b  with (nolock) ON a.[UserID]=b.[UserID] \r\n"
                + "LEFT JOIN [System_Users] c  with (nolock) ON a.[BackCallUser]=c.[UserID] \r\n"
                + "WHERE ChargeReminderLetterID=" + SqlNumber(ReminderID)
                + " ORDER BY a.CallDoorDate DESC ";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion

        #region 设置坏账
        /// <summary>
        /// 设置坏账
        /// </summary>
        /// <param name="ReminderID"></param>
        /// <param name="BadDebtReason"></param>
        /// <param name="BadDebtRemark"></param>
        /// <returns></returns>
        public ReturnCode SetBadDebt(string ReminderID, string BadDebtReason, string BadDebtRemark)
        {
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                // Marks the letter as bad debt, which removes it from every list query filtering
                // on IsBadDebt=0.
                string strSql = "UPDATE Wygl_Charge_ChargeReminderLetter SET IsBadDebt=1,BadDebtReason=" + SqlNumber(BadDebtReason) + ",BadDebtRemark='" + SqlText(BadDebtRemark) + "' WHERE ID=" + SqlNumber(ReminderID) + " \r\n";
                // Every charge detail linked to the letter is also marked as bad debt and stamped
                // with the server's current time.
                strSql += "UPDATE Wygl_Charge_CustomerChargeDetail SET IsBadDebt=1,BadDebtDate=getdate() \r\n WHERE ID IN (SELECT ChargeDetailID FROM [Wygl_Charge_ReminderAndCharge]  with (nolock)  WHERE [ReminderID]=" + SqlNumber(ReminderID) + ") \r\n";
                rtnCode = DataSource.Execute(strSql, null);
            }
            catch (Exception err)
            {
                rtnCode.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }
        #endregion

        #region 催款单列表--加入催款单--操作
        /// <summary>
        /// 根据指定的催款单，判断是否已存在催收明细记录
        /// </summary>
        /// <param name="ReminderIDs"></param>
        /// <returns></returns>
        public bool ExistsReminderLetterDetail(string ReminderIDs)
        {
            DataTable dt = new DataTable();
            // The IF EXISTS form yields exactly one row holding 1 or 0, so reading Rows[0] does
            // not go out of range. ReminderIDs may be a comma list; the result is true if any one
            // of those letters has a history row.
            string strSql = "IF EXISTS (SELECT 1 FROM [Wygl_Charge_ChargeReminderLetterDetail]  with (nolock) WHERE [ChargeReminderLetterID] IN (" + SqlNumber(ReminderIDs) + ")) \r\n"
            + "select 1 \r\n"
            + "else \r\n"
            + "select 0 \r\n";
            DataSource.Query(strSql, null, dt);
            if (dt.Rows[0][0].ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 插入到催款单办理对应的详细记录
        /// </summary>
        /// <param name="ReminderIDs"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public ReturnCode InsertReminderDetail(string ReminderIDs, string userid)
        {
            ReturnCode rtnCode = new ReturnCode();
            rtnCode.Code = 1;
            try
            {
                // The comma list is split so that each letter gets its own history row; for
                // example, "3,7" produces two inserts and one update with ID in (3,7).
                string[] idArr = ReminderIDs.Split(',');
                if (idArr != null && idArr.Length > 0)
                {
                    // The user ID is declared once as a variable and reused by every insert and by
                    // the final update.
                    string strSql = "\n Declare @UserID bigint \n";
                    strSql += "select @UserID=" + SqlNumber(userid) + " \n";
                    foreach (string item in idArr)
                    {
                        strSql += "insert into Wygl_Charge_ChargeReminderLetterDetail  \n";
                        strSql += "(chargereminderletterid,OperatorDate,ProgressStatus,ReminderType,RejectReasonType,UserID,FollowDate) values \n";
                        // Each entry is dated now, with a follow-up date one month ahead, and uses
                        // the fixed codes 99, 1 and 1 for progress status, reminder type and
                        // reject reason type.
                        strSql += "( " + SqlNumber(item) + ",GETDATE(), 99,1,1,@UserID,DATEADD(MONTH,1,GETDATE())) \n";
                    }
                    // The batch ends with one update that sets the Last* columns of all listed
                    // letters to the same fixed values.
                    strSql += "update Wygl_Charge_ChargeReminderLetter set LastOperatorDate=GETDATE \n";
                    strSql += "(),LastProgressStatus=99,LastReminderResult=1,LastRejectReasonType=1,LastUserID=@UserID,FollowDate=DATEADD(MONTH,1,GETDATE())  \n ";
                    strSql += "           where ID in (" + SqlNumber(ReminderIDs) + ") \n";

                    rtnCode = DataSource.Execute(strSql, null);
                }
            }
            catch (Exception err)
            {
                rtnCode.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion

        #region 催款单列表删除操作

        /// <summary>
        /// 删除指定催款单，以及对应的催款单办理记录
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode DeleteChargeReminderLetter(string IDs)
        {
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                // History rows and charge links are deleted before the letters themselves, so no
                // child row is left pointing at a removed letter.
                string strSql = " delete FROM [Wygl_Charge_ChargeReminderLetterDetail] WHERE [ChargeReminderLetterID] IN (" + SqlNumber(IDs) + ") \r\n"
                    + " delete from Wygl_Charge_ReminderAndCharge where reminderid in (" + SqlNumber(IDs) + ") \r\n" +
                    "delete from Wygl_Charge_ChargeReminderLetter where id in (" + SqlNumber(IDs) + ") \r\n";
                rtnCode = DataSource.Execute(strSql, null);
            }
            catch (Exception err)
            {
                rtnCode.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion

        #region 绑定文件ID

        /// <summary>
        /// 绑定文件ID到原先没绑定的文件上
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="Condtion"></param>
        /// <returns></returns>
        public ReturnCode SetFileID(long FileID, string Condtion)
        {
            // Assigns FileID only to files created by the current user whose URL contains the
            // given text and whose FileID is still zero or below, so files already bound keep
            // their ID. This method has no catch, so exceptions reach the caller.
            string strSql = "Update System_File With(ROWLOCK) Set FileID=" + FileID + " Where CreateUserID=" + SystemUsers.UserID + " and URL like '%" + SqlText(Condtion) + "%' and   FileID<=0";
            return DataSource.Execute(strSql, null);
        }

        #endregion

        #region SQL 取值处理

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; null is
            // returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留数字及以逗号分隔的数字列表中允许的字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(string value)
        {
            // Null or empty input is returned unchanged, which leaves an empty slot in the SQL
            // text that uses it.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Keeps only digits, commas, minus signs, dots and spaces, so comma lists like "3, 7"
            // survive; for example, "12, 3a4" becomes "12, 34".
            string result = new string(value.Where(ch => (ch >= '0' && ch <= '9') || ch == ',' || ch == '-' || ch == '.' || ch == ' ').ToArray());
            // Runs of minus signs are collapsed until none are doubled; "1---2" becomes "1--2" on
            // the first pass and "1-2" on the next.
            while (result.Contains("--"))
            {
                result = result.Replace("--", "-");
            }
            return result;
        }

        #endregion
    }
}
