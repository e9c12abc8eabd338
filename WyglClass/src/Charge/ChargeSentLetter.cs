/*
 * Reads and updates dunning letters (催缴单), their per-customer and per-house detail rows, and the
 * overdue charges behind them, returning DataTables for display and ReturnCode for changes. Search
 * and add methods take one packed condition string, which ConditionToDict splits into key/value
 * pairs that become named stored-procedure parameters. Lookups by letter or detail ID build SQL
 * text with joins instead; any ID list from the caller is first reduced by ToIdList to numeric
 * values before it goes into an IN clause. Every stored-procedure call also sends
 * SystemUsers.UserID as @UserID. The class keeps no state between calls, and each method creates
 * its own ParameterList and DataTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// Has no fields, so any instance behaves the same and calls need no set order.
    /// </summary>
    public class ChargeSentLetter
    {
        /// <summary>
        /// 催缴单列表存储过程
        /// </summary>
        public DataTable GetLetter(string condition)
        {
            // Every key read below must be in the condition string, or the dictionary indexer
            // throws KeyNotFoundException; an empty condition gives a null dictionary and the
            // first lookup throws NullReferenceException.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList para = new ParameterList();
            // Title and SentNo are trimmed before binding, so surrounding spaces typed into the
            // search box do not change the match; the date bounds go through as given.
            para.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"].Trim()); //催缴单标题
            para.addParameter("@SentNo", SqlDbType.NVarChar, 200, dict["SentNo"].Trim()); //催缴单编号
            para.addParameter("@BeignSentDate", SqlDbType.VarChar, 10, dict["BeignSentDate"]); //开始操作时间
            para.addParameter("@EndSentDate", SqlDbType.VarChar, 10, dict["EndSentDate"]); //结束操作时间
            para.addParameter("@IsCanceled", SqlDbType.VarChar, 50, dict["IsCanceled"]);//作废状态查询条件
            // HouseID arrives as text and is converted to a 64-bit integer for the BigInt
            // parameter.
            para.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));

            // Passes the current user's ID to the procedure, as every procedure call in this class
            // does.
            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            // The ReturnCode is kept in a local and not returned, so callers see only whatever
            // rows the procedure put into dt.
            ReturnCode result = DataSource.RunProc("Charge_Letter_SearchSetter", para, dt);

            return dt;
        }

        /// <summary>
        /// 取得一个催缴单的明细记录
        /// </summary>
        public DataTable GetLetterDetailByLetterId(int letterId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.ID,a.SignType,a.CustomerID,a.HouseID,b.CustomerName,c.HouseName,\r\n");
            // Joins the three phone columns with single spaces after turning NULLs into empty
            // strings, so a customer with only a mobile number "A" gets "A  " with two trailing
            // spaces.
            sql.Append("IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,\r\n");
            sql.Append("a.SentDate,a.SignDate\r\n");
            // Starts from the letter header and left-joins its details, but the WHERE below tests
            // detail columns, so a letter with no details returns no rows.
            sql.Append("FROM Wygl_Charge_ChargeLetter d with (nolock) \r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeLetterDetail a  with (nolock) ON a.LetterID = d.ID\r\n");
            sql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID\r\n");
            sql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n");
            sql.Append("LEFT JOIN dbo.CRM_HouseInfo c  with (nolock) ON c.ID = a.HouseID\r\n");
            // Keeps only details that are sent (IsSent = 1) and not yet signed (IsCheck = 0);
            // letterId is an int, so the formatted text can only be a number.
            sql.AppendFormat("WHERE a.IsCheck = 0 and a.IsSent = 1 AND d.ID = {0}\r\n", letterId);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 取得催缴单中指定催缴单明细ID的明细记录
        /// </summary>
        public DataTable GetLetterDetailByDetailIds(string ids)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.ID,a.SignType,a.CustomerID,a.HouseID,b.CustomerName,c.HouseName,\r\n");
            sql.Append("IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,\r\n");
            sql.Append("a.SentDate,a.SignDate,a.SignUserName\r\n");
            // Unlike the by-letter query, this starts at the detail table and also returns
            // SignUserName, so signed details are included too.
            sql.Append("FROM Wygl_Charge_ChargeLetterDetail a with (nolock) \r\n");
            sql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID\r\n");
            sql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n");
            sql.Append("LEFT JOIN dbo.CRM_HouseInfo c  with (nolock) ON c.ID = a.HouseID\r\n");
            // ToIdList turns the comma list into numbers only; if none parse it yields NULL, and
            // IN(NULL) matches no row.
            sql.AppendFormat("WHERE a.ID IN({0})\r\n", ToIdList(ids));

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 取得催缴单中指定的一条记录
        /// </summary>
        public DataTable GetLetterById(int letterId)
        {
            StringBuilder sql = new StringBuilder();
            // Returns at most one row: the header columns plus SentNo and SentType from one joined
            // detail and the operator's user name.
            sql.Append("SELECT DISTINCT TOP 1 a.*,b.SentNo,b.SentType,u1.UserName AS OperUserName, \r\n");
            // Style 120 gives "yyyy-mm-dd hh:mi:ss"; cutting to VARCHAR(10) keeps just the
            // "yyyy-mm-dd" date part.
            sql.Append("CONVERT(VARCHAR(10),a.SentDate,120) AS  SentDateF,\r\n");
            sql.Append("CONVERT(VARCHAR(10),a.OperDate,120) AS  OperDateF\r\n");
            sql.Append("FROM Wygl_Charge_ChargeLetter a with (nolock) \r\n");
            sql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail b  with (nolock) ON a.ID = b.LetterID\r\n");
            sql.Append("LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = a.OperUserID\r\n");
            sql.AppendFormat("WHERE a.ID = {0}\r\n", letterId);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 取得催缴单中指定明细的记录
        /// </summary>
        public DataTable GetLetterByDetailIds(string ids)
        {
            StringBuilder sql = new StringBuilder();
            // TOP 1 across several detail IDs has no ORDER BY, so SQL Server does not fix which
            // matching detail supplies the sign and return columns.
            sql.Append("SELECT DISTINCT TOP 1 a.*,b.SentNo,b.SentType,u1.UserName AS OperUserName, \r\n");
            sql.Append("CONVERT(VARCHAR(10),a.SentDate,120) AS  SentDateF,\r\n");
            sql.Append("CONVERT(VARCHAR(10),a.OperDate,120) AS  OperDateF,\r\n");
            sql.Append("CONVERT(VARCHAR(10),b.SignDate,120) AS  SignDateF,\r\n");
            sql.Append("CONVERT(VARCHAR(10),b.ReturnDate,120) AS  ReturnDateF,\r\n");
            sql.Append("CONVERT(VARCHAR(10),b.Declined,120) AS  DeclinedF,\r\n");
            sql.Append("b.SignType,b.SignUserName,b.SignDate,b.SignIsSelf,\r\n");
            sql.Append("b.ReturnDate,b.ReturnReason,b.Declined,b.DeclinedReason,\r\n");
            sql.Append("b.OtherReason,p.ParamValueName as SignTypeName\r\n");
            sql.Append("FROM Wygl_Charge_ChargeLetter a with (nolock) \r\n");
            sql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail b  with (nolock) ON a.ID = b.LetterID\r\n");
            sql.Append("LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = a.OperUserID\r\n");
            // Looks up the display name of the sign type from the same parameter type that
            // GetSignType lists.
            sql.Append("LEFT JOIN dbo.System_ParamValue p  with (nolock) on ParamTypeID = 3035230805 AND ParamValue = b.SignType\r\n");
            // Filters on detail IDs, so the header returned is the letter that owns those details.
            sql.AppendFormat("WHERE b.ID IN({0})\r\n", ToIdList(ids));

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 催缴单明细列表存储过程
        /// </summary>
        public DataTable GetLetterDetail(string condition)
        {
            // The same missing-key and empty-condition rules apply as in the header search.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList para = new ParameterList();
            // Values that are empty or not numeric go through the project's conversion helpers
            // before binding to BigInt.
            para.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["LetterID"]));
            para.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            para.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            para.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            para.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"].Trim());
            // The dictionary keys CalcStartDate and CalcEndDate bind here to @CalStartDate and
            // @CalEndDate, while GetArrearageCharge binds the same keys to @CalcStartDate and
            // @CalcEndDate.
            para.addParameter("@CalStartDate", SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            para.addParameter("@CalEndDate", SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            para.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            para.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            para.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            para.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            para.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            para.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            para.addParameter("@SignType", SqlDbType.VarChar, 50, dict["SignType"]);
            // IsIn is sent as an integer here; the inline SQL version compares it as the string
            // "1".
            para.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));

            //处理状态 查询条件
            para.addParameter("@IsSent", SqlDbType.VarChar, 50, dict["IsSent"]);
            // Unlike the header search, Title and SentNo are passed here without Trim.
            para.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"]); //催缴单标题
            para.addParameter("@SentNo", SqlDbType.NVarChar, 200, dict["SentNo"]); //催缴单编号

            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.RunProc("Charge_Letter_SearchSentSetter", para, dt);

            return dt;
        }

        /// <summary>
        /// 欠费列表存储过程
        /// </summary>
        public DataTable GetArrearageCharge(string condition, int pageSize, int curPage, out int total)
        {
            // Reads the same search keys as the detail list plus HouseIDList and LackChargeSum,
            // and each must be present.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList para = new ParameterList();
            para.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            para.addParameter("@HouseIDList", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dict["HouseIDList"]));
            para.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            para.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            para.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"].Trim());
            para.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            para.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            para.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            para.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            para.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            para.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            para.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            para.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            para.addParameter("@SignType", SqlDbType.VarChar, 50, dict["SignType"]);
            para.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));

            //处理状态 查询条件
            para.addParameter("@IsSent", SqlDbType.VarChar, 50, dict["IsSent"]);

            // LackChargeSum is converted to decimal.
            para.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["LackChargeSum"]));

            // Paging is done by the procedure; pageSize and curPage are passed through unchanged.
            para.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            para.addParameter("@CurPage", SqlDbType.Int, 0, curPage);

            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();

            DataSet ds = new DataSet();
            // Filled into a DataSet because the procedure is expected to return two result sets,
            // the total count followed by the page of rows.
            ReturnCode result = DataSource.RunProc("Charge_Letter_SearchArrearage", para, ds);

            total = 0;
            // total is set to 0 first so the out parameter has a value on every path.
            if (ds != null)
            {
                // Any other number of result sets leaves total at 0 and returns the empty table
                // created above.
                if (ds.Tables.Count == 2)
                {
                    // Reads the count from row 0, column 0 of the first result set; if that set
                    // has no rows, Rows[0] throws.
                    total = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
                    dt = ds.Tables[1];
                }
            }

            return dt;
        }

        /// <summary>
        /// 欠费列表中指定欠费记录的明细
        /// </summary>
        public DataTable GetArrearageChargeDetail(string customerIds, string houseIds, int precinctId,
            string ChargeItemID, string CalStartDate, string CalEndDate, string LastOperatorStartDate,
            string LastOperatorEndDate, string LastSentStartDate, string LastSentEndDate, string CustomerID,
            string CustomerName, string IsIn, string BeginDate, string EndDate, string LackChargeSum, string houseIDList)
        {
            // Parameters come from separate arguments rather than a condition string; precinctId
            // is bound to @HouseID and houseIDList to @HouseIDList.
            ParameterList para = new ParameterList();
            // customerIds and houseIds are passed as raw text, without ToIdList.
            para.addParameter("@CustomerIds", SqlDbType.VarChar, 2000, customerIds);
            para.addParameter("@HouseIds", SqlDbType.VarChar, 2000, houseIds);
            para.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(precinctId));
            para.addParameter("@HouseIDList", SqlDbType.VarChar, 0, houseIDList);
            para.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            para.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(ChargeItemID));
            // CustomerName is trimmed, so a null argument throws NullReferenceException here.
            para.addParameter("@CustomerName", SqlDbType.NVarChar, 200, CustomerName.Trim());
            para.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalStartDate);
            para.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalEndDate);
            para.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, LastOperatorStartDate);
            para.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, LastOperatorEndDate);
            para.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, LastSentStartDate);
            para.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, LastSentEndDate);
            para.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            para.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            // IsIn goes in as the caller's string for an Int parameter.
            para.addParameter("@IsIn", SqlDbType.Int, 0, IsIn);
            para.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(LackChargeSum));
            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_Letter_SearchArrearageDetail", para, dt);

            return dt;
        }

        /// <summary>
        /// 欠费列表中指定欠费记录的明细
        /// </summary>
        public DataTable GetArrearageChargeDetail_bak(string customerIds, string houseIds, int precinctId, 
            string ChargeItemID, string CalStartDate, string CalEndDate, string LastOperatorStartDate,
            string LastOperatorEndDate, string LastSentStartDate, string LastSentEndDate, string CustomerID,
            string CustomerName, string IsIn, string BeginDate, string EndDate)
        {
            // Builds the whole query inline; a parameter is added only when its filter is
            // appended, so the SQL never names a parameter missing from para.
            StringBuilder sql = new StringBuilder();
            ParameterList para = new ParameterList();

            sql.Append("SELECT DISTINCT a.ID,e.ChargeItemName,\r\n");
            sql.Append("a.CustomerID,d.CustomerName, a.HouseID,b.HouseName,\r\n");
            // The owed amount is the actual charge minus what has been paid; only positive results
            // pass the WHERE below.
            sql.Append("a.ActualChargeSum-a.PaidChargeSum as LackChargeSum,\r\n");
            sql.Append("a.CalcStartDate,a.CalcEndDate,a.ShouldChargeDate,f.SentDate\r\n");
            sql.Append("FROM Wygl_Charge_CustomerChargeDetail a with (nolock) \r\n");
            sql.Append("LEFT JOIN CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID\r\n");
            sql.Append("LEFT JOIN Wygl_Tenement_Sales c  with (nolock) ON c.CustomerID= a.CustomerID AND c.TenementStatus =1\r\n");
            sql.Append("LEFT JOIN Wygl_Tenement_CustomerInfo d with (nolock)  ON d.ID= c.CustomerID\r\n");
            sql.Append("LEFT JOIN dbo.Wygl_Charge_ChargeItem e  with (nolock) ON e.ID = a.ChargeItemID\r\n");
            // t2 picks, for each customer and house, the highest sent letter-detail ID, and f then
            // joins that row so f.SentDate is the most recent sent date.
            sql.Append("LEFT JOIN (\r\n");
            sql.Append("SELECT DISTINCT MAX(ID) AS ID,CustomerID,HouseID FROM dbo.Wygl_Charge_ChargeLetterDetail\r\n");
            sql.Append("where IsSent = 1\r\n");
            sql.Append("GROUP BY CustomerID,HouseID\r\n");
            sql.Append(") t2 ON t2.CustomerID = a.CustomerID AND t2.HouseID = a.HouseID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeLetterDetail f  with (nolock) ON f.ID = t2.ID\r\n");
            // t1 finds the latest payment date per house among houses with overdue unpaid charges
            // in the precinct, and keeps the largest CustomerID for that house.
            sql.Append("LEFT JOIN(\r\n");
            sql.Append("SELECT MAX(CustomerID) as CustomerID,HouseID,MAX(RealDoDate) AS LastPaidDate FROM(\r\n");
            sql.Append("SELECT a.CustomerID,a.HouseID,e.RealDoDate FROM Wygl_Charge_CustomerChargeDetail a with (nolock) \r\n");
            sql.Append("LEFT JOIN CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID\r\n");
            // Only payments not cancelled, entered into the account and outside the listed subject
            // codes count toward the last paid date.
            sql.Append("LEFT JOIN Wygl_Charge_ChargePayment e  with (nolock) ON e.CustomerID = a.CustomerID AND e.HouseID = a.HouseID AND e.IsCanceled = 0 and e.IsEnterAccount = 1 and e.SubjectCode not in ('300125','300105','301102')\r\n");
            
            sql.Append("WHERE (a.ActualChargeSum-a.PaidChargeSum) > 0\r\n");
            // Both sides become "yyyy-mm-dd" strings, so the text comparison orders by date and
            // keeps charges due strictly before today.
            sql.Append("AND CONVERT(VARCHAR(10),ShouldChargeDate,120) < CONVERT(VARCHAR(10),GETDATE(),120)\r\n");
            // Matches any house whose path string, its ancestor IDs plus its own ID, holds the
            // precinct; for example an AncestorID of "|1|5|" and ID 9 give "|1|5|9|", which
            // matches precinctId 5 or 9.
            sql.AppendFormat("AND b.AncestorID + convert(varchar(10),b.ID) + '|' like '%|{0}|%'\r\n", precinctId);
            sql.Append(") t GROUP BY t.HouseID\r\n");
            sql.Append(") t1 ON t1.CustomerID = a.CustomerID AND t1.HouseID = a.HouseID\r\n");
            // Keeps only checked charges, IsPaid not equal to 2, and rows with a joined customer
            // ID other than 0.
            sql.Append("WHERE a.IsCheck = 1 AND IsPaid != 2 AND d.ID != 0\r\n");
            sql.Append("AND (a.ActualChargeSum-a.PaidChargeSum) > 0\r\n");
            sql.Append("AND CONVERT(VARCHAR(10),ShouldChargeDate,120) < CONVERT(VARCHAR(10),GETDATE(),120)\r\n");
            sql.AppendFormat("and b.AncestorID + convert(varchar(10),b.ID) + '|' like '%|{0}|%'\r\n", precinctId);

            // The customer and house ID lists filter only when both are given; with one missing,
            // neither is applied.
            if (!String.IsNullOrEmpty(customerIds) && !String.IsNullOrEmpty(houseIds))
            {
                sql.AppendFormat("AND a.CustomerID IN({0}) AND a.HouseID IN({1})\r\n", ToIdList(customerIds), ToIdList(houseIds));
            }

            // A CustomerID of "0" is treated the same as none.
            if (!String.IsNullOrEmpty(CustomerID) && !CustomerID.Equals("0"))
            {
                sql.Append("AND d.ID = @CustomerID\r\n");
                para.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            }
            if (!String.IsNullOrEmpty(CustomerName))
            {
                // The name is bound as a parameter and wrapped in wildcards on the server, so it
                // matches anywhere in the customer name.
                sql.Append("AND d.CustomerName like '%' + @CustomerName + '%'\r\n");
                para.addParameter("@CustomerName", SqlDbType.NVarChar, 200, CustomerName);
            }
            if (!String.IsNullOrEmpty(ChargeItemID) && ChargeItemID != "0")
            {
                sql.Append("AND a.ChargeItemID = @ChargeItemID\r\n");
                para.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItemID));
            }
            // The date bounds are compared as "yyyy-mm-dd" strings against the date columns, and
            // each bound is applied only when supplied.
            if (!String.IsNullOrEmpty(CalStartDate))
            {
                sql.Append("AND a.CalcStartDate >= @CalStartDate\r\n");
                para.addParameter("@CalStartDate", SqlDbType.VarChar, 10, CalStartDate);
            }
            if (!String.IsNullOrEmpty(CalEndDate))
            {
                sql.Append("AND a.CalcEndDate <= @CalEndDate\r\n");
                para.addParameter("@CalEndDate", SqlDbType.VarChar, 10, CalEndDate);
            }
            if (!String.IsNullOrEmpty(BeginDate))
            {
                sql.Append("AND a.ShouldChargeDate >= @BeginDate\r\n");
                para.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            }
            if (!String.IsNullOrEmpty(EndDate))
            {
                sql.Append("AND a.ShouldChargeDate <= @EndDate\r\n");
                para.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            }
            if (!String.IsNullOrEmpty(LastOperatorStartDate))
            {
                // A house with no qualifying payment has a NULL LastPaidDate, and this comparison
                // then fails, so such houses drop out once a start date is given.
                sql.Append("and convert(varchar(10),t1.LastPaidDate,120) >= @LastOperatorStartDate\r\n");
                para.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, LastOperatorStartDate);
            }
            if (!String.IsNullOrEmpty(LastOperatorEndDate))
            {
                // ISNULL turns a missing date into '', which SQL Server reads as 1900-01-01, so
                // houses never paid always pass the end-date filter.
                sql.Append("and convert(varchar(10),isnull(t1.LastPaidDate,''),120) <= @LastOperatorEndDate\r\n");
                para.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, LastOperatorEndDate);
            }
            // Both sent-date parameters are added before the IsIn branch, so whichever branch runs
            // can reference them.
            if (!String.IsNullOrEmpty(LastSentStartDate))
            {
                para.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, LastSentStartDate);
            }
            if (!String.IsNullOrEmpty(LastSentEndDate))
            {
                para.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, LastSentEndDate);
            }
            // IsIn "1" keeps rows whose last sent date is inside the range, and any other value
            // keeps rows outside it; a null IsIn throws here.
            if (IsIn.Equals("1"))
            {
                if (!String.IsNullOrEmpty(LastSentStartDate))
                {
                    sql.Append("AND f.SentDate >= @LastSentStartDate\r\n");
                }
                if (!String.IsNullOrEmpty(LastSentEndDate))
                {
                    sql.Append("AND f.SentDate <= @LastSentEndDate\r\n");
                }
            }
            else
            {
                // These clauses are ANDed onto the other conditions, with the two-sided range
                // kept in parentheses.
                if (!String.IsNullOrEmpty(LastSentStartDate) && String.IsNullOrEmpty(LastSentEndDate))
                {
                    // With only a start date, for example a start of 2020-03-01, a last send on
                    // 2020-02-15 is kept and one on 2020-03-10 is not.
                    sql.Append("and f.SentDate < @LastSentStartDate\r\n");
                }
                if (String.IsNullOrEmpty(LastSentStartDate) && !String.IsNullOrEmpty(LastSentEndDate))
                {
                    sql.Append("and f.SentDate > @LastSentEndDate\r\n");
                }
                // In every sent-date clause, a row with no sent letter has a NULL f.SentDate and
                // fails the comparison, so it is excluded.
                if (!String.IsNullOrEmpty(LastSentStartDate) && !String.IsNullOrEmpty(LastSentEndDate))
                {
                    sql.Append("and (f.SentDate < @LastSentStartDate\r\n");
                    sql.Append("or f.SentDate > @LastSentEndDate)\r\n");
                }
            }

            // Sorted by house so each house's charges are listed together.
            sql.Append("ORDER BY a.HouseID\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), para, dt);
            return dt;
        }

        /// <summary>
        /// 取得指定催缴单明细中欠费记录的明细
        /// </summary>
        public DataTable GetArrearageChargeDetail(string letterDetailIds)
        {
            StringBuilder sql = new StringBuilder();
            // Returns both a.ID and c.ID, which share the column name ID, so readers must not rely
            // on the column name alone.
            sql.Append("SELECT a.ID,c.ID,c.CustomerID,c.HouseID,f.CustomerName,e.HouseName,\r\n");
            sql.Append("c.CalcStartDate,c.CalcEndDate,c.ShouldChargeDate,d.ChargeItemName,\r\n");
            sql.Append("c.ActualChargeSum-c.PaidChargeSum as LackChargeSum\r\n");
            // Follows letter detail, then the link table, then the customer charge, so each output
            // row is one charge tied to the detail.
            sql.Append("FROM Wygl_Charge_ChargeLetterDetail a with (nolock) \r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeLetterAndCharge b  with (nolock) ON a.ID = b.LetterDetailID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_CustomerChargeDetail c  with (nolock) ON c.ID = b.ChargeDetailID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeItem d with (nolock)  ON d.ID = c.ChargeItemID\r\n");
            sql.Append("LEFT JOIN CRM_HouseInfo e with (nolock)  ON e.ID = c.HouseID\r\n");
            sql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo f  with (nolock) ON f.ID = c.CustomerID\r\n");
            // Detail IDs go through ToIdList; an empty or non-numeric list becomes IN(NULL) and
            // returns no rows.
            sql.AppendFormat("WHERE a.ID IN({0})\r\n", ToIdList(letterDetailIds));

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 取得指定催缴单明细中欠费记录的明细
        /// </summary>
        public DataTable GetArrearageChargeDetail(int letterId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.ID,c.ID,c.CustomerID,c.HouseID,f.CustomerName,e.HouseName,\r\n");
            sql.Append("c.CalcStartDate,c.CalcEndDate,c.ShouldChargeDate,d.ChargeItemName,\r\n");
            sql.Append("c.ActualChargeSum-c.PaidChargeSum as LackChargeSum\r\n");
            // Starts from the letter, unlike the overload above that starts from given detail IDs.
            sql.Append("FROM Wygl_Charge_ChargeLetter l with (nolock) \r\n");
            sql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail a  with (nolock) ON a.LetterID = l.ID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeLetterAndCharge b  with (nolock) ON a.ID = b.LetterDetailID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_CustomerChargeDetail c  with (nolock) ON c.ID = b.ChargeDetailID\r\n");
            sql.Append("LEFT JOIN Wygl_Charge_ChargeItem d  with (nolock) ON d.ID = c.ChargeItemID\r\n");
            sql.Append("LEFT JOIN CRM_HouseInfo e  with (nolock) ON e.ID = c.HouseID\r\n");
            sql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo f with (nolock)  ON f.ID = c.CustomerID\r\n");
            // Only details that are sent and not yet signed contribute charges, the same filter as
            // GetLetterDetailByLetterId.
            sql.AppendFormat("WHERE l.ID = {0} and a.IsCheck = 0 and a.IsSent = 1\r\n", letterId);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 催缴单添加
        /// </summary>
        public ReturnCode AddLetter(string condition)
        {
            // Every key read below must be present; the add procedure gets the same search filters
            // used to list arrears, plus the letter fields.
            Dictionary<string, string> dict = ConditionToDict(condition);

            ParameterList para = new ParameterList();
            // The trimmed text is bound straight to a BigInt parameter, without the numeric
            // conversion used for other IDs.
            para.addParameter("@PrecinctID", SqlDbType.BigInt, 0, dict["PrecinctID"].Trim());
            para.addParameter("@HouseIDList", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dict["HouseIDList"]));
            // IDS is passed trimmed but otherwise raw; how it is split is left to the procedure.
            para.addParameter("@IDS", SqlDbType.VarChar, 0, dict["IDS"].Trim());
            para.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"].Trim());
            para.addParameter("@Remark", SqlDbType.NVarChar, 500, dict["Remark"].Trim());
            para.addParameter("@SentType", SqlDbType.VarChar, 10, dict["SentType"]);
            para.addParameter("@SentNo", SqlDbType.NVarChar, 100, dict["SentNo"]);
            para.addParameter("@SentDate", SqlDbType.VarChar, 10, dict["SentDate"]);
            para.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            para.addParameter("@CalStartDate", SqlDbType.VarChar, 10, dict["CalStartDate"]);
            para.addParameter("@CalEndDate", SqlDbType.VarChar, 10, dict["CalEndDate"]);
            para.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            para.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            para.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            para.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            // The CustomerID key is bound under the name @CID for this procedure.
            para.addParameter("@CID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            para.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"]);
            para.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));
            para.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            para.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            para.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["LackChargeSum"]));

            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            // The procedure's ReturnCode is returned so the caller can tell whether the letter was
            // created.
            return DataSource.RunProc("Charge_Letter_AddLetter", para, dt);
        }
        /// <summary>
        /// 取消催缴单添加
        /// </summary>
        public ReturnCode UndoAddLetter(string ids, int id)
        {
            ParameterList para = new ParameterList();
            // A letter ID of 0 is what the single-argument overload sends when only detail IDs are
            // known.
            para.addParameter("@LetterID", SqlDbType.BigInt, 0, id);
            para.addParameter("@IDS", SqlDbType.VarChar, 0, ids);

            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            return DataSource.RunProc("Charge_Letter_UnDoAdd", para, dt);
        }

        /// <summary>
        /// 取消催缴单添加
        /// </summary>
        public ReturnCode UndoAddLetter(string ids)
        {
            // Undoes by detail IDs alone, with 0 as the letter ID.
            return UndoAddLetter(ids, 0);
        }
        /// <summary>
        /// 催缴单签收
        /// </summary>
        public ReturnCode DoCheck(string letterId, string ids, int signType, string signInfo, 
            string returnDate, string returnReason, string declined, string declinedReason, 
            string otherReason, string signDate, string signIsSelf)
        {
            ParameterList para = new ParameterList();
            // letterId arrives as text and is converted to an integer before binding.
            para.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(letterId));
            para.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            para.addParameter("@SignType", SqlDbType.Int, 0, signType);
            para.addParameter("@SignInfo", SqlDbType.VarChar, 0, signInfo);
            para.addParameter("@ReturnDate", SqlDbType.VarChar, 10, returnDate);
            // Each reason string is trimmed, so a null reason throws NullReferenceException before
            // the procedure runs.
            para.addParameter("@ReturnReason", SqlDbType.NVarChar, 500, returnReason.Trim());
            para.addParameter("@Declined", SqlDbType.VarChar, 10, declined);
            para.addParameter("@DeclinedReason", SqlDbType.NVarChar, 500, declinedReason.Trim());
            para.addParameter("@OtherReason", SqlDbType.NVarChar, 500, otherReason.Trim());
            // The caller's signDate is bound as @AllSignDate.
            para.addParameter("@AllSignDate", SqlDbType.VarChar, 10, signDate);
            // signIsSelf arrives as text and is converted to an integer flag.
            para.addParameter("@SignIsSelf", SqlDbType.Int, 0, PublicFuction.CNullToInt(signIsSelf));

            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            return DataSource.RunProc("Charge_Letter_DoCheck", para, dt);
        }

        /// <summary>
        /// 取消催缴单签收
        /// </summary>
        public ReturnCode UnDoCheck(string letterId, string ids)
        {
            ParameterList para = new ParameterList();
            // Takes the same letter and detail ID pair as DoCheck, so a signing can be reversed
            // with the values used to record it.
            para.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(letterId));
            para.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            para.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            return DataSource.RunProc("Charge_Letter_UnDoCheck", para, dt);
        }

        /// <summary> 
        /// 根据ID取得催缴单
        /// </summary>
        public DataTable GetLetter(int letterId)
        {
            // letterId is an int, so the formatted SQL can only contain a number; the result has
            // all header columns and at most the rows with that ID.
            string sql = String.Format("SELECT * FROM Wygl_Charge_ChargeLetter  with (nolock) where ID = {0}", letterId);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 取出所有收费项目数据
        /// </summary>
        public DataTable GetChargeItem()
        {
            // ISNULL makes items with no IsWork value count as active, and the list is sorted by
            // the ChargeItem column.
            string sql = "select ID,ChargeItemName from Wygl_Charge_ChargeItem  with (nolock) where isnull(IsWork,'1')='1' ORDER BY ChargeItem ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 取得所有签收类型
        /// </summary>
        public DataTable GetSignType()
        {
            // Lists the sign types from the same parameter type used for SignTypeName, leaving out
            // the entry whose value is 0.
            string sql = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = 3035230805 AND ParamValue != 0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 将字符串条件转换成字典
        /// </summary>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // Stays null for a null or empty condition, so callers that index it throw in that
            // case.
            Dictionary<string, string> dict = null;
            if (!String.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();

                // Pairs are separated by '§'; empty pieces from leading, trailing or doubled
                // separators are skipped.
                foreach (var subCondition in condition.Split('§'))
                {
                    if (!String.IsNullOrEmpty(subCondition))
                    {
                        // Key and value are separated by '∝'; a piece without it throws
                        // IndexOutOfRangeException, and with more than one only the first two
                        // parts are used, so "A∝1∝2" stores "1".
                        var keyAndVal = subCondition.Split('∝');
                        // Assigning through the indexer lets a repeated key overwrite the earlier
                        // value instead of throwing.
                        dict[keyAndVal[0]] = keyAndVal[1];
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// 将逗号分隔的ID串整理成只含数字的ID列表
        /// </summary>
        private string ToIdList(string ids)
        {
            // Collects only the parts that parse as long integers.
            List<string> list = new List<string>();
            if (!String.IsNullOrEmpty(ids))
            {
                foreach (string id in ids.Split(','))
                {
                    long value;
                    // Spaces and single quotes around each part are removed first, so " '12' "
                    // becomes 12, while "abc" is dropped.
                    if (long.TryParse(id.Trim().Trim('\''), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }

            // For example "1, '2',abc" gives "1,2"; with no valid IDs the result is "NULL", so an
            // IN clause built from it matches nothing.
            return list.Count > 0 ? String.Join(",", list.ToArray()) : "NULL";
        }
    }
}
