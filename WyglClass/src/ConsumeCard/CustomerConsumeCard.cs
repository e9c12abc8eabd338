/*
 * Manages customer consume cards and their ledger in SQL Server by building T-SQL batches as
 * strings and running them through DataSource. Card_CustomerConsumeCard holds one row per card
 * with running totals, and Card_CustomerCardDetail holds purchase, payment and reversal rows
 * linked by CardNumberID. Write methods wrap their batch in BEGIN/COMMIT TRANSACTION; when Execute
 * returns a positive Code, they call a charge-bill stored procedure as a separate step outside
 * that transaction. CancelDetail and CancelPayBack reverse rows by inserting a counter row and
 * flagging both, while CancelCardBuy archives a card with its rows and then deletes them. SqlText
 * escapes quoted text, and SqlId and SqlIdList normalise IDs spliced into the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using BelleRia;
using BelleRia.Ado;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using System.Web;

namespace WyglClass.ConsumeCard
{
    /// <summary>
    /// Static helpers and instance queries share the same two tables, so the Status and IsCanceled
    /// flags written by one method decide what later queries return.
    /// </summary>
    public class CustomerConsumeCard : BusinessBase
    {
        public CustomerConsumeCard()
            :base("Card_CustomerConsumeCard")
        {
        }

        /// <summary>
        /// strWhere is appended after "Where 1=1" with no separator, so callers pass fragments that
        /// start with " AND", such as the one IsCardInUse builds; null adds no filter. The result
        /// has one row per card and join match, with Chinese status labels in StatusName.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            // Runs on every call before the select, so any card whose EndDate has passed is set to
            // Status 4 first and then listed under that label.
            string strSQL = " UPDATE Card_CustomerConsumeCard SET Status=4 WHERE EndDate<GETDATE() ";
            // Reads the session's UserID on each check; a request without a session entry throws
            // here. The house filter is built only when that value is not "1".
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // The recursive CTE starts from the houses tied to SystemUsers.UserID in
                // CRM_OperatorHouse and follows ParentID upward, adding each ancestor. For
                // example, if the operator owns house 12 whose parent is 3 and 3 has parent 1, the
                // temp table gets 12, 3 and 1. The extra "union select 0" row lets cards whose
                // type has no PrecinctID pass the join below.
                strSQL += " create table #TempHouseID (ID bigint)  ;WITH cte AS" +
            "	( SELECT h.ID,h.ParentID FROM dbo.CRM_HouseInfo h  with (nolock) inner join    CRM_OperatorHouse o  with (nolock)  on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID +
            "	UNION ALL" +
            "	SELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b  with (nolock)  INNER JOIN cte c ON b.ID = c.ParentID" +
            "	)   insert  #TempHouseID select ID from  cte  union select 0    ";
            }
            // DISTINCT applies to the whole row, not only CardNumber. Join H picks the detail row
            // with SubjectCode 308000, which AddCustomerConsumeCard writes when a card is bought,
            // so bill fields come from that purchase row, and BillType falls back to 0 when none
            // exists.
            strSQL += " SELECT DISTINCT(A.CardNumber),A.*,CASE WHEN A.Status=1 THEN '使用'  WHEN A.Status=2  THEN '退卡'  WHEN A.Status=3 THEN '用完'  WHEN A.Status=4  THEN '过期' ELSE '其他'  END as StatusName,B.CustomerName, C.HouseName,D.CardName,E.UserName as CreateUserName,F.UserName as UpdateUserName,G.ParamValueName as UnitName,  H.BillNo,H.SquareTypeID,D.ValidMonth,isnull(H.BillType,0) as BillType,H.BillCode  FROM [Card_CustomerConsumeCard] A  with (nolock) " +
                "  LEFT JOIN [Wygl_Tenement_CustomerInfo] B  with (nolock) ON A.CustomerID=B.ID " +
                "  LEFT JOIN [Crm_HouseInfo] C  with (nolock) ON A.HouseID=C.ID " +
                "  LEFT JOIN [Card_ConsumeCard] D  with (nolock) ON A.ConsumeCardID=D.ID " +
                "  LEFT JOIN [System_Users] E  with (nolock) ON A.CreateUserID=E.UserID  LEFT JOIN [System_Users] F  with (nolock) ON A.UpdateUserID=F.UserID" +
                " LEFT JOIN [System_ParamValue] G  with (nolock) ON D.Unit=G.ParamValueID AND G.[ParamTypeID]='3070' " +
                "  LEFT JOIN [Card_CustomerCardDetail] H  with (nolock) ON H.CardNumberID=A.ID AND H.SubjectCode='308000' ";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // Inner join keeps only cards whose type's PrecinctID, or 0 when it is null, is
                // one of the collected house IDs.
                strSQL += "inner JOIN  #TempHouseID cte on cte.ID = isnull(D.PrecinctID,0)\r\n";
            }
            // The "1=1" gives every caller's " AND ..." fragment a valid place to attach.
            strSQL += " Where 1=1  \r\n";
            if (strWhere != null)
                strSQL += strWhere;
            strSQL += " Order By A.ID ";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // Drops the temp table in the same batch, so the next call in this session can
                // create it again without a name clash.
                strSQL += " drop table #TempHouseID ";
            }
            DataTable dt = new DataTable();
            // The whole batch, including the expiry UPDATE and the temp-table steps, runs as one
            // command with no parameters.
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// Joins each detail row to its card, card type, charge item, subject and, through
        /// Wygl_Charge_Business_RefDetail, any SR_Services record that AddPayDetail linked to it.
        /// The cancel methods call this with " AND A.ID=n" to check a row's SubjectCode before
        /// reversing it.
        /// </summary>
        public DataTable QueryConsumeDetail(string strWhere)
        {
            string strSQL = " SELECT A.*,B.CustomerName,C.HouseName,F.UserName as OperatorUserName,G.ChargeItemName,H.ParamValueName as UnitName,I.SubjectName,J.ParamValueName as SquareType,L.ServicesID,K.BusinessID FROM [Card_CustomerCardDetail] A  with (nolock) " +
                "  LEFT JOIN [Wygl_Tenement_CustomerInfo] B  with (nolock) ON A.CustomerID=B.ID " +
                "  LEFT JOIN [Crm_HouseInfo] C  with (nolock) ON A.HouseID=C.ID " +
                "  LEFT JOIN [Card_CustomerConsumeCard] D  with (nolock) ON A.CardNumberID=D.ID " +
                "  LEFT JOIN [Card_ConsumeCard] E  with (nolock) ON D.ConsumeCardID=E.ID " +
                "  LEFT JOIN [System_Users] F  with (nolock) ON A.OperatorUserID=F.UserID " +
                "  LEFT JOIN [Wygl_Charge_ChargeItem] G  with (nolock) ON E.ChargeItemID=G.ID " +
                " LEFT JOIN [System_ParamValue] H  with (nolock) ON E.Unit=H.ParamValueID AND H.[ParamTypeID]='3070' " +
                "  LEFT JOIN [Wygl_Charge_SysSubject] I  with (nolock) ON A.SubjectCode=I.SubjectCode " +
                " LEFT JOIN [System_ParamValue] J  with (nolock) ON A.SquareTypeID=J.ParamValueID AND J.[ParamTypeID]='30350002' " +
                "  LEFT JOIN [Wygl_Charge_Business_RefDetail] K with (nolock)  ON A.ID=K.ReferID AND K.BusinessTableName='SR_Services' AND K.ReferTableName='Card_CustomerCardDetail' " +
                "  LEFT JOIN [SR_Services] L  with (nolock) ON K.BusinessID=L.ID ";
            // IsCanceled=0 hides both the reversed originals and the counter rows, because the
            // cancel methods set IsCanceled=1 on each of them.
            strSQL += " Where 1=1 AND IsCanceled=0 ";
            if (strWhere != null)
                strSQL += strWhere;
            // Newest rows first, so callers reading Rows[0] after an ID filter get that single
            // row.
            strSQL += " Order By A.ID DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns true only if a row with this card number has both Amount and Balance above zero;
        /// a card stored with a zero amount counts as absent.
        /// </summary>
        public bool IsExistCardNumber(string CardNumber)
        {
            // The card number is escaped by SqlText because it is placed inside a quoted literal.
            string strSQL = "SELECT 1 FROM Card_CustomerConsumeCard A with (nolock)  WHERE Amount>0 AND Balance>0 AND  A.CardNumber='" + SqlText(CardNumber) + "' \n";

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt.Rows.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Lists this house and customer's cards whose type has the same CardCatalog and Unit as
        /// the given card type and whose EndBalance is below zero.
        /// </summary>
        public DataTable QueryCustomerCardDebt(string ConsumeCardID, string HouseID, string CustomerID)
        {
            // Both variables are VARCHAR(20). If ConsumeCardID matches no card type they stay
            // NULL, the equality tests below match nothing, and the result is empty.
            string strSQL = "DECLARE @CardCatalog VARCHAR(20) DECLARE @Unit        VARCHAR(20) \r\n ";
            strSQL += " SELECT @CardCatalog=CardCatalog,@Unit=Unit FROM Card_ConsumeCard WHERE ID=@ConsumeCardID ";

            // A.EndBalance<0 limits the result to cards that are overdrawn.
            strSQL += "SELECT A.* ,C.ParamValueName as UnitName FROM Card_CustomerConsumecard A  with (nolock) " +
                "  LEFT JOIN Card_ConsumeCard B  with (nolock) ON A.ConsumeCardID=B.ID " +
                "  LEFT JOIN [System_ParamValue] C  with (nolock) ON B.Unit=C.ParamValueID AND C.[ParamTypeID]='3070' " +
                "  WHERE A.HouseID=@HouseID" +
                                    " AND A.CustomerID=@CustomerID" +
                                    " AND B.CardCatalog=@CardCatalog AND B.Unit=@Unit AND A.EndBalance<0";

            ParameterList paraList = new ParameterList();
            // The three IDs are bound as BIGINT parameters, so strings that are not numbers fail
            // when the batch runs, not while it is built.
            paraList.addParameter("@ConsumeCardID", SqlDbType.BigInt, 0, ConsumeCardID);
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paraList, dt);
            return dt;

        }

        //根据服务Code获取房间ID
        public static string GetHouseIDByBusinessID(string BusinessID)
        {
            // Returns the SR_Services row's CustomerRoomID as a string, or "" when no row has that
            // ID.
            string strSQL = " SELECT CustomerRoomID FROM [SR_Services] with (nolock)  WHERE ID=@BusinessID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paraList, dt);
            // Only the first row is read; ID is expected to match at most one service.
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["CustomerRoomID"].ToString();
            return "";

        }

        //根据HouseID获取所有未过期卡号
        public static DataTable GetCardNumbersByHouseID(string HouseID)
        {
            // Only Status 1 cards are returned; cards marked 2, 3 or 4 by other methods or by
            // Query's expiry update are left out.
            string strSQL = " SELECT * FROM [Card_CustomerConsumeCard]  with (nolock) WHERE Status=1 AND HouseID=@HouseID  order by CardNumber desc ";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paraList, dt);
            return dt;
        }

        //新增消费卡记录
        public int AddCustomerConsumeCard(string CardNumber, string ConsumeCardID, string HouseID, string CustomerID, string Amount, string Balance, string BillType, string BillNo, string BillCode, string ChargeItemID, string SquareTypeID, string BeginDate, string EndDate, string AccountDate, string Status, string UsedAmount, string UsedBalance, string BackAmount, string BackBalance, string BuyDate, string CreateUserID, string UpdateUserID, string Remark)
        {
            // -3 is returned before any SQL runs. A card number that exists with zero Amount or
            // Balance passes this check and is overwritten by the UPDATE branch below.
            if (IsExistCardNumber(CardNumber))
                return -3;//重号
            ParameterList paraList = new ParameterList();
            ReturnCode dt = new ReturnCode();
            // Purchase rows use this subject code, and Query's join H looks for the same value to
            // show the bill fields.
            string SubjectCode = "308000";


            // Upsert by card number: an existing row is rewritten with the new totals and dates,
            // otherwise a new card row is inserted. BuyDate, BeginDate, EndDate and Remark are
            // quoted literals; SQL Server converts the date strings.
            string strSQL = " IF EXISTS(SELECT 1 FROM Card_CustomerConsumeCard WHERE CardNumber='" + SqlText(CardNumber) + "') UPDATE Card_CustomerConsumeCard SET CustomerID=@CustomerID,HouseID=@HouseID,ConsumeCardID=@ConsumeCardID,Amount=@Amount,Balance=@Balance,UsedAmount=@UsedAmount,UsedBalance=@UsedBalance,BackAmount=@BackAmount,BackBalance=@BackBalance,BuyDate='" + SqlText(BuyDate) + "',BeginDate='" + SqlText(BeginDate) + "',EndDate='" + SqlText(EndDate) + "',Status=@Status,CreateUserID=@CreateUserID,UpdateUserID=@UpdateUserID,Remark='" + SqlText(Remark) + "' WHERE CardNumber='" + SqlText(CardNumber) + "' " +
            " ELSE " +
            " INSERT INTO Card_CustomerConsumeCard(CustomerID,HouseID,CardNumber,ConsumeCardID,Amount,Balance,UsedAmount,UsedBalance,BackAmount,BackBalance,BuyDate,BeginDate,EndDate,Status,CreateUserID,UpdateUserID,Remark) VALUES(@CustomerID,@HouseID,'" + SqlText(CardNumber) + "',@ConsumeCardID,@Amount,@Balance,@UsedAmount,@UsedBalance,@BackAmount,@BackBalance,'" + SqlText(BuyDate) + "','" + SqlText(BeginDate) + "','" + SqlText(EndDate) + "',@Status,@CreateUserID,@UpdateUserID,'" + SqlText(Remark) + "') ";

            // Reads the card's identity back by number because either branch of the IF may have
            // written it, so SCOPE_IDENTITY would not cover the UPDATE case.
            strSQL += " DECLARE @CardNumberID BIGINT ";
            strSQL += " SELECT @CardNumberID=ID FROM Card_CustomerConsumeCard WHERE CardNumber='" + SqlText(CardNumber) + "'";

            // Works out the ledger day: the configured hour falls back to 24 when it is 0, NULL or
            // outside 0–24. If the current hour is below it, the row gets today's date in
            // yyyy-mm-dd form, otherwise tomorrow's. With hour 22, a purchase at 23:15 gets
            // tomorrow's date and one at 21:59 gets today's. With the fallback of 24, every row
            // gets today's date.
            string insertDetail = " declare @DailyClosingHour int --日结时间 \r\n" +
                                  "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                                  "select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                                  "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingHour = 24 \r\n" +
                                  "end \r\n" +
                                  "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
                                  "end \r\n" +
                                  "else \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
                                  "end \r\n" +
                                  "INSERT INTO Card_CustomerCardDetail(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,AccountDate,OperatorUserID,Remark,BillType,BillCode,DailyClosingDay) VALUES(@CustomerID,@HouseID,@CardNumberID,@ChargeItemID,'" + SubjectCode + "',0.00,0.00,@Amount,@Balance,'" + SqlText(BillNo) + "','" + SqlText(SquareTypeID) + "','" + SqlText(AccountDate) + "',@CreateUserID,'" + SqlText(Remark) + "','" + SqlText(BillType) + "','" + SqlText(BillCode) + "',@DailyClosingDay) ";
            // The purchase detail opens at 0.00 and records the whole Amount and Balance as the
            // occurrence, so the card's first ledger row equals its starting totals.
            strSQL += insertDetail;

            // Card upsert, ID lookup and detail insert share one transaction, so the detail row
            // cannot be committed without its card row.
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            paraList.addParameter("@ConsumeCardID", SqlDbType.BigInt, 0, ConsumeCardID);
            paraList.addParameter("@Amount", SqlDbType.Decimal, 0, Amount);
            paraList.addParameter("@Balance", SqlDbType.Decimal, 0, Balance);
            paraList.addParameter("@UsedAmount", SqlDbType.Decimal, 0, UsedAmount);
            paraList.addParameter("@UsedBalance", SqlDbType.Decimal, 0, UsedBalance);
            paraList.addParameter("@BackAmount", SqlDbType.Decimal, 0, BackAmount);
            paraList.addParameter("@BackBalance", SqlDbType.Decimal, 0, BackBalance);
            paraList.addParameter("@Status", SqlDbType.Int, 0, Status);
            paraList.addParameter("@CreateUserID", SqlDbType.Int, 0, CreateUserID);
            paraList.addParameter("@UpdateUserID", SqlDbType.Int, 0, UpdateUserID);
            paraList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
            // Every value bound below is passed as a string and converted by parameter type, so
            // Amount "100.50" goes in as decimal 100.50.
            dt = DataSource.Execute(strSQL, paraList);



            // The bill procedure runs only after the transaction commits with a positive code, and
            // only when both a bill type and a bill number were given; if it fails, the card and
            // detail rows stay committed.
            if (dt.Code > 0 && BillType != "" && BillNo != "")
            {
                paraList = new ParameterList();
                paraList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                paraList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNo);
                paraList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                paraList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                paraList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                paraList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                paraList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                // The bill line is quantity 1 priced at the card's Balance, so a card loaded with
                // Balance 200 produces Price 200 and BillFund 200.
                paraList.addParameter("@Price", SqlDbType.Decimal, 0, Balance);
                paraList.addParameter("@BillFund", SqlDbType.Decimal, 0, Balance);
                paraList.addParameter("@Content", SqlDbType.VarChar, 200, "");
                paraList.addParameter("@Remark", SqlDbType.VarChar, 200, "");
                paraList.addParameter("@UserID", SqlDbType.Int, 0, CreateUserID);
                paraList.addParameter("@TableName", SqlDbType.VarChar, 50, "Card_CustomerCardDetail");
                DataSource.RunProc("Charge_Bill_AddUsedDetail", paraList);

            }
            // Returns the Execute code even when the bill procedure was run, so a bill failure
            // does not change the result.
            return dt.Code;



        }

        //修改
        public int UpdateCustomerConsumeCard(string ID, string CardNumber, string ConsumeCardID, string HouseID, string CustomerID, string Amount, string Balance, string BeginDate, string EndDate, string Status,
                                             string UpdateUserID, string UpdateDate, string Remark)
        {
            // Rewrites the card row's header fields by ID; UsedAmount, UsedBalance and the detail
            // rows are not touched, so changing Amount here does not add a ledger row.
            string strSQL = " UPDATE Card_CustomerConsumeCard " +
            " SET CardNumber='" + SqlText(CardNumber) + "',ConsumeCardID=@ConsumeCardID,HouseID=@HouseID,CustomerID=@CustomerID,Amount=@Amount,Balance=@Balance,BeginDate='" + SqlText(BeginDate) + "',EndDate='" + SqlText(EndDate) + "',Status=@Status,UpdateUserID=@UpdateUserID,UpdateDate='" + SqlText(UpdateDate) + "',Remark='" + SqlText(Remark) + "' WHERE ID=@ID";

            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";

            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ConsumeCardID", SqlDbType.BigInt, 0, ConsumeCardID);
            paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            paraList.addParameter("@Amount", SqlDbType.Decimal, 0, Amount);
            paraList.addParameter("@Balance", SqlDbType.Decimal, 0, Balance);
            paraList.addParameter("@Status", SqlDbType.Int, 0, Status);
            paraList.addParameter("@UpdateUserID", SqlDbType.Int, 0, UpdateUserID);
            paraList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // Returns the Execute Code; other methods in this class treat a value above zero as
            // success.
            return DataSource.Execute(strSQL, paraList).Code;

        }

        //删除
        public int DeleteCustomerConsumeCard(string ID)
        {
            // Normalises the comma list first; any piece that is not a whole number throws before
            // any SQL is built.
            string idList = SqlIdList(ID);
            // Counts the matching cards first, then deletes their detail rows before the cards
            // themselves, so no detail row is left pointing at a deleted card.
            string strSQL = " declare @count int " +
                            " Select @count= Count(*) From Card_CustomerConsumeCard Where ID IN( " + idList + ") \n" +
            " DELETE A FROM  Card_CustomerCardDetail A " +
            "  LEFT JOIN Card_CustomerConsumeCard B ON A.CardNumberID=B.ID " +
            "  WHERE B.ID IN( " + idList + ") \n" +
             " "
             + " Delete Card_CustomerConsumeCard Where  ID IN( " + idList + ") \n " +
             " ";

            // Subtracting the count of rows that remain gives the number removed. For IDs "5,7"
            // where both exist, the first count is 2 and the second is 0, so 2 is returned; if
            // only 5 exists, the result is 1.
            strSQL = strSQL + " Select @count=@count-Count(*)  From Card_CustomerConsumeCard Where ID IN( " + idList + ") \n";
            strSQL += " SELECT @count";

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            // The final SELECT returns one row, and its single value is the deleted-card count.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        //缴费日期是否不在卡有效期内
        //CardNumber 卡号
        //AccountDate 缴费日期
        public Boolean IsCardOutOfDate(string CardNumber, string AccountDate)
        {
            // Looks for a row of this card whose BeginDate ≤ AccountDate ≤ EndDate, both ends
            // included; AccountDate is compared as a quoted literal converted by SQL Server.
            string strSQL = " SELECT 1 FROM Card_CustomerConsumeCard  with (nolock) WHERE CardNumber='" + SqlText(CardNumber) + "' AND BeginDate<='" + SqlText(AccountDate) + "' AND EndDate>='" + SqlText(AccountDate) + "'";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);

            // Any matching row means the date is inside the validity window, so the result is
            // false; no card row or a date outside the window gives true.
            if (dt != null && dt.Rows.Count > 0)
                return false;
            return true;
        }
        //判断卡是否在使用
        public Boolean IsCardInUse(string CardNumber)
        {
            DataTable dt = new DataTable();
            // Goes through Query, so the expiry UPDATE runs first and the caller's house filter
            // applies. A card just past its EndDate is already Status 4 here, and a card outside
            // the session user's houses is not found.
            dt = Query(" AND A.CardNumber='" + SqlText(CardNumber) + "'");
            // Only the first row is checked; extra rows from Query's joins all come from the same
            // card row and carry the same Status.
            if (dt != null && dt.Rows.Count >= 1)
                if (dt.Rows[0]["Status"].ToString() == "1")
                    return true;
            return false;
        }

        //新增消费记录并修改卡的有效余额
        public int AddPayDetail(string CardNumber, string HouseID, string CustomerID, string SubjectCode, string ChargeItemID, string BeginAmount, string BeginBalance, string OccurAmount, string OccurBalance, string BillType,
                                string BillNo, string SquareTypeID, string AccountDate, string Remark, string OperatorUserID, string TableName, string BusinessID)
        {
            // Subject code 308006 skips both checks, so its rows are posted to a card that is
            // expired or not in use; every other subject returns -2 for a date outside the window.
            if (IsCardOutOfDate(CardNumber, AccountDate) && SubjectCode != "308006")
            {
                return -2;//卡有效期过了
            }
            // -3 when the card is missing or its Status is not 1, again skipped for 308006.
            if (!IsCardInUse(CardNumber) && SubjectCode != "308006")
            {
                return -3;//卡未在使用
            }

            // The card ID is looked up by number inside the batch; an unknown number leaves
            // @CardNumberID NULL for the insert.
            string strSQL = " DECLARE @CardNumberID BIGINT ";
            strSQL += " SELECT @CardNumberID=ID FROM Card_CustomerConsumeCard WHERE CardNumber='" + SqlText(CardNumber) + "'";
            // Same closing-day rule as in AddCustomerConsumeCard. The occurrence values are
            // negated in C#, so OccurAmount "30" is stored as -30 while BeginAmount and
            // BeginBalance come from the caller.
            strSQL += " declare @DailyClosingHour int --日结时间 \r\n" +
                                  "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                                  "select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                                  "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingHour = 24 \r\n" +
                                  "end \r\n" +
                                  "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
                                  "end \r\n" +
                                  "else \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
                                  "end \r\n" +
                 "INSERT INTO Card_CustomerCardDetail(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,AccountDate,OperatorUserID,Remark,DailyClosingDay) VALUES(@CustomerID,@HouseID,@CardNumberID,@ChargeItemID,'" + SqlText(SubjectCode) + "',@BeginAmount,@BeginBalance," + (-1 * float.Parse(OccurAmount)) + "," + (-1 * float.Parse(OccurBalance)) + ",'" + SqlText(BillNo) + "','" + SqlText(SquareTypeID) + "','" + SqlText(AccountDate) + "',@OperatorUserID,'" + SqlText(Remark) + "',@DailyClosingDay) ";
            // OccurAmount and OccurBalance are spliced as given, so the card's UsedAmount grows by
            // the positive amount while the detail row holds the negative one: 30 spent adds 30 to
            // UsedAmount.
            strSQL += " UPDATE Card_CustomerConsumeCard SET UsedAmount=UsedAmount+" + OccurAmount + ",UsedBalance=UsedBalance+" + OccurBalance + " WHERE CardNumber='" + SqlText(CardNumber) + "' ";
            // Only service payments get a link row; QueryConsumeDetail reads it back through join
            // K to show ServicesID.
            if (TableName == "SR_Services") //如果是服务产生的缴费记录，关联
            {
                strSQL += " DECLARE @ID BIGINT ";
                // SCOPE_IDENTITY still holds the detail row's new ID here, because the card UPDATE
                // between them inserts nothing.
                strSQL += " SELECT @ID=SCOPE_IDENTITY() "
                + " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName + "',@BusinessID,'Card_CustomerCardDetail',@ID) ";
            }
            // Detail insert, card totals update and link row commit or roll back together.
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            ParameterList detailParams = new ParameterList();
            detailParams.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            detailParams.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            detailParams.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
            detailParams.addParameter("@BeginAmount", SqlDbType.Decimal, 0, BeginAmount);
            detailParams.addParameter("@BeginBalance", SqlDbType.Decimal, 0, BeginBalance);
            detailParams.addParameter("@OperatorUserID", SqlDbType.Int, 0, OperatorUserID);
            // @BusinessID is bound only when the batch refers to it.
            if (TableName == "SR_Services")
                detailParams.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            ReturnCode dt = DataSource.Execute(strSQL, detailParams);
            ParameterList paraList;
            // Unlike AddCustomerConsumeCard, only subject 308006 posts a bill line after a
            // successful commit.
            if (dt.Code > 0 && BillType != "" && BillNo != "" && SubjectCode == "308006")
            {
                paraList = new ParameterList();
                paraList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                paraList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNo);
                paraList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                paraList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                paraList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                paraList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                paraList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                paraList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                // The bill price is the negated OccurBalance, so OccurBalance "-50" is billed as
                // 50 with quantity 1.
                paraList.addParameter("@Price", SqlDbType.Decimal, 0, -1 * float.Parse(OccurBalance));
                paraList.addParameter("@BillFund", SqlDbType.Decimal, 0, -1 * float.Parse(OccurBalance));
                paraList.addParameter("@Content", SqlDbType.VarChar, 200, "");
                paraList.addParameter("@Remark", SqlDbType.VarChar, 200, "");
                paraList.addParameter("@UserID", SqlDbType.Int, 0, OperatorUserID);
                paraList.addParameter("@TableName", SqlDbType.VarChar, 50, "Card_CustomerCardDetail");
                DataSource.RunProc("Charge_Bill_AddUsedDetail", paraList);

            }
            // Returns the Execute code; -2 and -3 come only from the checks at the top.
            return dt.Code;
        }

        /// <summary>
        /// Reverses each listed detail row that is still active and has subject 308001, building
        /// all reversals into one transaction. IDs that are not found or have another subject are
        /// skipped silently.
        /// </summary>
        public int CancelDetail(string CID, string OperatorUserID, string AccountDate)
        {
            // Variables are declared once at the top of the batch, because T-SQL rejects a second
            // DECLARE of the same name; each loop pass reassigns them.
            string strSQL = " DECLARE @CustomerID    BIGINT "
                       + " DECLARE @HouseID       BIGINT "
                       + " DECLARE @CardNumberID    BIGINT "
                       + " DECLARE @ChargeItemID  BIGINT "
                       + " DECLARE @SubjectCode   VARCHAR(20) "
                       + " DECLARE @BeginAmount   MONEY "
                       + " DECLARE @BeginBalance  MONEY "
                       + " DECLARE @OccurAmount   MONEY "
                       + " DECLARE @OccurBalance  MONEY "
                       + " DECLARE @AfterAmount   MONEY "
                       + " DECLARE @AfterBalance  MONEY "
                       + " DECLARE @BillNo		VARCHAR(40)	"
                       + " DECLARE @SquareTypeID  VARCHAR(20) "
                       + " DECLARE @Remark		VARCHAR(255) "
                       + " DECLARE @RefID		    BIGINT "
                + " declare @DailyClosingHour int --日结时间 \r\n" +
                                  "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                                  "select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                                  "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingHour = 24 \r\n" +
                                  "end \r\n" +
                                  "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
                                  "end \r\n" +
                                  "else \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
                                  "end \r\n";

            DataTable dt = null;
            // CID is a comma list; each piece must be a whole number, or SqlId throws before
            // anything runs.
            string[] arrayof = CID.Split(',');
            for (int i = 0; i < arrayof.Length; i++)
            {
                string sID = SqlId(arrayof[i]);
                // The IsCanceled=0 filter in QueryConsumeDetail means a row that was already
                // reversed returns nothing and is skipped, so running a cancel twice does not
                // reverse it twice.
                dt = QueryConsumeDetail(" AND A.ID=" + sID);
                if (dt != null && dt.Rows.Count >= 1)
                {
                    if (dt.Rows[0]["SubjectCode"].ToString() != "308001")
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                // Loads the original row with its occurrence negated. A payment stored as
                // OccurAmount -30 gives @OccurAmount 30.
                strSQL += " SELECT @CustomerID=CustomerID,@HouseID=HouseID,@CardNumberID=CardNumberID,@ChargeItemID=ChargeItemID,@SubjectCode=SubjectCode,@BeginAmount=BeginAmount,@BeginBalance=BeginBalance,@OccurAmount=OccurAmount*(-1),@OccurBalance=OccurBalance*(-1),@AfterAmount=AfterAmount,@AfterBalance=AfterBalance,@BillNo=BillNo,@SquareTypeID=SquareTypeID,@Remark=Remark FROM [Card_CustomerCardDetail] WHERE ID=" + sID;
                // The counter row copies the original with subject 308003, the negated occurrence,
                // IsCanceled=1 and RefID pointing at the original.
                strSQL += " INSERT INTO Card_CustomerCardDetail(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,IsCanceled,RefID,AccountDate,OperatorUserID,Remark,DailyClosingDay) VALUES(@CustomerID,@HouseID,@CardNumberID,@ChargeItemID,'308003',@BeginAmount,@BeginBalance,@OccurAmount,@OccurBalance,@BillNo,@SquareTypeID,1," + sID + ",'" + SqlText(AccountDate) + "',@OperatorUserID,@Remark,@DailyClosingDay) ";
                // Captures the counter row's new ID so the original can point back to it.
                strSQL += " SELECT @RefID=SCOPE_IDENTITY() \r\n ";
                // Both rows now carry IsCanceled=1 and reference each other, so active-ledger
                // queries drop them as a pair.
                strSQL += " UPDATE [Card_CustomerCardDetail] SET RefID=@RefID,IsCanceled=1 WHERE ID=" + sID;

                // Later active rows of the same card had opening figures reduced by the cancelled
                // row; adding @OccurAmount restores them. With @OccurAmount 30, a later row that
                // opened at 70 now opens at 100.
                strSQL += " UPDATE [Card_CustomerCardDetail] SET BeginAmount=BeginAmount+@OccurAmount,BeginBalance=BeginBalance+@OccurBalance "
                + " WHERE CardNumberID=@CardNumberID AND IsCanceled=0 AND ID>" + sID;

                // Subtracts the restored amount from the card's usage: UsedAmount 30 goes back to
                // 0 in the example.
                strSQL += " UPDATE Card_CustomerConsumeCard SET UsedAmount=UsedAmount-@OccurAmount, UsedBalance=UsedBalance-@OccurBalance WHERE ID=@CardNumberID";
            }
            // If every ID was skipped, only the declarations and closing-day block run, and the
            // Execute code is still returned.
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@OperatorUserID", SqlDbType.Int, 0, OperatorUserID);
            return DataSource.Execute(strSQL, paraList).Code;
        }

        /// <summary>
        /// Undoes a card purchase given the ID of its detail row: writes a counter row, takes the
        /// amounts back off the card, copies the card and all its detail rows into the _Cancel
        /// tables, then deletes them from the live tables. OpType is passed on to the bill
        /// procedure as BillFlag.
        /// </summary>
        public int CancelCardBuy(string ID, string OperatorUserID, string AccountDate, string OpType)
        {
            string strSQL = " DECLARE @CustomerID    BIGINT "
                       + " DECLARE @HouseID       BIGINT "
                       + " DECLARE @CardNumberID  BIGINT "
                       + " DECLARE @CardNumberID_Cancel  BIGINT "
                       + " DECLARE @ChargeItemID  BIGINT "
                       + " DECLARE @SubjectCode   VARCHAR(20) "
                       + " DECLARE @BeginAmount   MONEY "
                       + " DECLARE @BeginBalance  MONEY "
                       + " DECLARE @OccurAmount   MONEY "
                       + " DECLARE @OccurBalance  MONEY "
                       + " DECLARE @AfterAmount   MONEY "
                       + " DECLARE @AfterBalance  MONEY "
                       + " DECLARE @BillNo		VARCHAR(40)	"
                       + " DECLARE @SquareTypeID  VARCHAR(20) "
                       + " DECLARE @Remark		VARCHAR(255) "
                       + " DECLARE @RefID		    BIGINT "
                + " declare @DailyClosingHour int --日结时间 \r\n" +
                                  "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                                  "select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                                  "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingHour = 24 \r\n" +
                                  "end \r\n" +
                                  "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
                                  "end \r\n" +
                                  "else \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
                                  "end \r\n";
            // Here @ID is the bound parameter, not a declared variable. The card ID comes from the
            // detail row, so everything below works on that row's card.
            strSQL += " SELECT @CustomerID=CustomerID,@HouseID=HouseID,@CardNumberID=CardNumberID,@ChargeItemID=ChargeItemID,@SubjectCode=SubjectCode,@BeginAmount=BeginAmount,@BeginBalance=BeginBalance,@OccurAmount=OccurAmount*(-1),@OccurBalance=OccurBalance*(-1),@AfterAmount=AfterAmount,@AfterBalance=AfterBalance,@BillNo=BillNo,@SquareTypeID=SquareTypeID,@Remark=Remark FROM [Card_CustomerCardDetail] WHERE ID=@ID ";
            strSQL += " INSERT INTO Card_CustomerCardDetail(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,IsCanceled,RefID,AccountDate,OperatorUserID,Remark,DailyClosingDay) VALUES(@CustomerID,@HouseID,@CardNumberID,@ChargeItemID,'308003',@BeginAmount,@BeginBalance,@OccurAmount,@OccurBalance,@BillNo,@SquareTypeID,1,@ID,'" + SqlText(AccountDate) + "',@OperatorUserID,@Remark,@DailyClosingDay) ";
            strSQL += " SELECT @RefID=SCOPE_IDENTITY() ";
            strSQL += " UPDATE [Card_CustomerCardDetail] SET RefID=@RefID,IsCanceled=1 WHERE ID=@ID ";
            // Adding the negated purchase zeroes the loaded totals: a purchase of Amount 100 gives
            // @OccurAmount -100, so Amount drops from 100 to 0.
            strSQL += " UPDATE Card_CustomerConsumeCard SET Amount=Amount+@OccurAmount, Balance=Balance+@OccurBalance WHERE ID=@CardNumberID ";
            /*备份卡记录*/
            strSQL += " INSERT INTO Card_CustomerConsumeCard_Cancel(CustomerID,HouseID,CardNumber,ConsumeCardID,Amount,Balance,UsedAmount,UsedBalance,BackAmount,BackBalance,BuyDate,BeginDate,EndDate,Status,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark) SELECT CustomerID,HouseID,CardNumber,ConsumeCardID,Amount,Balance,UsedAmount,UsedBalance,BackAmount,BackBalance, BuyDate,BeginDate,EndDate,Status,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark FROM Card_CustomerConsumeCard WHERE ID=@CardNumberID ";
            // The INSERT ... SELECT copies at most one card row, so SCOPE_IDENTITY is that
            // archived card's new ID, and the archived detail rows below are keyed to it.
            strSQL += " SELECT @CardNumberID_Cancel=SCOPE_IDENTITY() ";
            // The copy includes the counter row just written, so the archive keeps both sides of
            // the reversal.
            strSQL += " INSERT INTO Card_CustomerCardDetail_Cancel(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,IsCanceled,RefID,AccountDate,OperatorUserID,OperatorDate,Remark) SELECT CustomerID,HouseID, @CardNumberID_Cancel,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo, SquareTypeID,IsCanceled,RefID,AccountDate,OperatorUserID,OperatorDate,Remark FROM Card_CustomerCardDetail WHERE CardNumberID=@CardNumberID ";
            /*备份卡记录*/
            strSQL += " DELETE FROM Card_CustomerCardDetail WHERE CardNumberID=@CardNumberID ";
            // Detail rows are deleted before their card, matching DeleteCustomerConsumeCard's
            // order.
            strSQL += " DELETE FROM Card_CustomerConsumeCard WHERE ID=@CardNumberID ";
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            ParameterList cancelParams = new ParameterList();
            cancelParams.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            cancelParams.addParameter("@OperatorUserID", SqlDbType.Int, 0, OperatorUserID);
            ReturnCode rtc = DataSource.Execute(strSQL, cancelParams);

            // The bill procedure is told about the detail ID only after the archive-and-delete
            // transaction reports success.
            if (rtc.Code > 0)
            {
                ParameterList paraList = new ParameterList();
                paraList.addParameter("@TableName", SqlDbType.VarChar, 50, "Card_CustomerCardDetail");
                paraList.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
                paraList.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
                ReturnCode rtc2 = DataSource.RunProc("Charge_Bill_UpdateUsedDetail", paraList);
            }

            return rtc.Code;
        }
        /// <summary>
        /// Same reversal steps as CancelDetail, but only for active rows with subject 308006. The
        /// IDs that were actually reversed are kept so the bill procedure can be told about each
        /// one after the commit.
        /// </summary>
        public int CancelPayBack(string CID, string OperatorUserID, string AccountDate, string OpType)
        {
            string strSQL = " DECLARE @CustomerID    BIGINT "
                       + " DECLARE @HouseID       BIGINT "
                       + " DECLARE @CardNumberID    BIGINT "
                       + " DECLARE @ChargeItemID  BIGINT "
                       + " DECLARE @SubjectCode   VARCHAR(20) "
                       + " DECLARE @BeginAmount   MONEY "
                       + " DECLARE @BeginBalance  MONEY "
                       + " DECLARE @OccurAmount   MONEY "
                       + " DECLARE @OccurBalance  MONEY "
                       + " DECLARE @AfterAmount   MONEY "
                       + " DECLARE @AfterBalance  MONEY "
                       + " DECLARE @BillNo		VARCHAR(40)	"
                       + " DECLARE @SquareTypeID  VARCHAR(20) "
                       + " DECLARE @Remark		VARCHAR(255) "
                       + " DECLARE @RefID		    BIGINT "
                + " declare @DailyClosingHour int --日结时间 \r\n" +
                                  "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                                  "select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                                  "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingHour = 24 \r\n" +
                                  "end \r\n" +
                                  "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
                                  "end \r\n" +
                                  "else \r\n" +
                                  "begin \r\n" +
                                  "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
                                  "end \r\n";

            DataTable dt = null;
            string[] arrayof = CID.Split(',');
            // Holds only the normalised IDs that passed the subject check; skipped IDs never reach
            // the bill procedure.
            List<string> cancelIDs = new List<string>();
            for (int i = 0; i < arrayof.Length; i++)
            {
                string sID = SqlId(arrayof[i]);
                dt = QueryConsumeDetail(" AND A.ID=" + sID);
                if (dt != null && dt.Rows.Count >= 1)
                {
                    if (dt.Rows[0]["SubjectCode"].ToString() != "308006")
                    {
                        continue;
                    }

                }
                else
                {
                    continue;
                }
                cancelIDs.Add(sID);
                // The loaded, inserted and updated rows follow the same pattern as in
                // CancelDetail, including the shift of later active rows' opening figures.
                strSQL += " SELECT @CustomerID=CustomerID,@HouseID=HouseID,@CardNumberID=CardNumberID,@ChargeItemID=ChargeItemID,@SubjectCode=SubjectCode,@BeginAmount=BeginAmount,@BeginBalance=BeginBalance,@OccurAmount=OccurAmount*(-1),@OccurBalance=OccurBalance*(-1),@AfterAmount=AfterAmount,@AfterBalance=AfterBalance,@BillNo=BillNo,@SquareTypeID=SquareTypeID,@Remark=Remark FROM [Card_CustomerCardDetail] WHERE ID=" + sID;
                strSQL += " INSERT INTO Card_CustomerCardDetail(CustomerID,HouseID,CardNumberID,ChargeItemID,SubjectCode,BeginAmount,BeginBalance,OccurAmount,OccurBalance,BillNo,SquareTypeID,IsCanceled,RefID,AccountDate,OperatorUserID,Remark,DailyClosingDay ) VALUES(@CustomerID,@HouseID,@CardNumberID,@ChargeItemID,'308003',@BeginAmount,@BeginBalance,@OccurAmount,@OccurBalance,@BillNo,@SquareTypeID,1," + sID + ",'" + SqlText(AccountDate) + "',@OperatorUserID,@Remark,@DailyClosingDay ) ";
                strSQL += " SELECT @RefID=SCOPE_IDENTITY() ";
                strSQL += " UPDATE [Card_CustomerCardDetail] SET RefID=@RefID,IsCanceled=1 WHERE ID=" + sID;

                strSQL += " UPDATE [Card_CustomerCardDetail] SET BeginAmount=BeginAmount+@OccurAmount,BeginBalance=BeginBalance+@OccurBalance "
                + " WHERE CardNumberID=@CardNumberID AND IsCanceled=0 AND ID>" + sID;

                // Gives the reversed amount back to the card's usage totals, as CancelDetail does.
                strSQL += " UPDATE Card_CustomerConsumeCard SET UsedAmount=UsedAmount-@OccurAmount, UsedBalance=UsedBalance-@OccurBalance WHERE ID=@CardNumberID";
            }
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            ParameterList cancelParams = new ParameterList();
            cancelParams.addParameter("@OperatorUserID", SqlDbType.Int, 0, OperatorUserID);
            ReturnCode rtc = DataSource.Execute(strSQL, cancelParams);

            // One procedure call per reversed row, each with the same OpType flag, run only when
            // the whole batch returns a positive code.
            if (rtc.Code > 0)
            {
                foreach (string sBusinessID in cancelIDs)
                {
                    ParameterList paraList = new ParameterList();
                    paraList.addParameter("@TableName", SqlDbType.VarChar, 50, "Card_CustomerCardDetail");
                    paraList.addParameter("@BusinessID", SqlDbType.BigInt, 0, sBusinessID);
                    paraList.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
                    ReturnCode rtc2 = DataSource.RunProc("Charge_Bill_UpdateUsedDetail", paraList);
                }
            }
            return rtc.Code;

        }

        /// <summary>
        /// 退卡
        /// </summary>
        public int CancelCard(string CardNumber)
        {
            string strSQL = " UPDATE [Card_CustomerConsumeCard] SET Status=2 WHERE CardNumber='" + SqlText(CardNumber) + "' ";
            strSQL = "BEGIN TRANSACTION \r\n" + strSQL + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(strSQL, null).Code;

        }

        //SQL字符串常量转义
        private static string SqlText(string value)
        {
            // A null value becomes an empty literal, so a missing date or remark is written as ''.
            if (value == null)
                return "";
            // Doubling each single quote keeps the value inside its literal: it's becomes it''s.
            return value.Replace("'", "''");
        }

        //数字ID规范化
        private static string SqlId(string value)
        {
            // Trims and parses with the invariant culture, so " 007 " becomes "7"; text that is
            // not a number throws FormatException and values beyond long's range throw
            // OverflowException.
            return long.Parse(value.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        //逗号分隔的数字ID串规范化
        private static string SqlIdList(string value)
        {
            // Normalises each comma-separated piece: " 5, 07" becomes "5,7". An empty piece, as in
            // a trailing comma, throws.
            return string.Join(",", value.Split(',').Select(SqlId).ToArray());
        }


    }
}
