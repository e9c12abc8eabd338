/*
 * Builds the SQL pieces for a paged query over used bills, where each row is a Bill_BillUsed
 * record joined to its book, batch, users, details, payment sources, house and bill type name, and
 * hands every piece to the PaginationQuery base through its Define calls. The constructor installs
 * the default select lists, joins and base where clause. SetWhereSql then appends filters from the
 * bind condition and, when needed, redefines the joins together with a house subtree CTE and a
 * department table variable. GetSumBillFundSql reads those stored pieces back, so its total
 * follows whatever SetWhereSql last defined. The join builder and the filter builder both read
 * ManageDepartmentsID from the current web session, while DZBillType runs its own separate lookup
 * at once.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;


using System.Text;

namespace WyglClass.Charge
{
    /// <summary>
    /// 收费账单查询暨实收（收费）查询
    /// </summary>
    public class BillUseInfoMuitiple : PaginationQuery
    {
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }
        private string ManageDepartmentsID = string.Empty;

        public BillUseInfoMuitiple(string SessionID)
        {
            // The key is the session ID plus a fixed suffix, so each session gets a different key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            // The two extra select lists repeat the main columns but take Remarks from @Remarks
            // and @TempRemark. Neither is declared by any SQL this class builds, so the SQL that
            // runs these lists has to declare it first.
            DefineNewSelectDataSql(GetNewSelectDataSql());
            DefineNewSelectDataSql2(GetNewSelectDataSql2());
            // An empty HouseID gives the plain left join to CRM_HouseInfo. SetWhereSql swaps in
            // the cte join when a house filter arrives.
            DefineFromAndJoinSql(GetFromAndJoinSql(""));
            DefineWhereSql(GetWhereSql());
            // The order text is empty, so this class adds no order by clause to the key or data
            // queries.
            DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// 取得实收金额的Sql语句
        /// </summary>
        /// <returns></returns>
        public string GetSumBillFundSql()
        {
            // The temp table declaration and the CTE must come before the SELECT because
            // FromAndJoinSql may join @DepartmentIDs and cte. The CTE must also directly precede
            // the SELECT it serves.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(TempTableSql);
            sbSql.Append(CteSql);
            // The detail join can repeat a bill once per detail row. Taking distinct ID and
            // BillFund first counts each bill once, so a 100.00 bill with three details adds
            // 100.00, not 300.00.
            sbSql.Append("SELECT SUM(BillFund) FROM (select distinct a.ID,a.BillFund \r\n");
            // FromAndJoinSql and WhereSql are the values currently stored, so calling this after
            // SetWhereSql sums the filtered set and calling it before sums the default set.
            sbSql.Append(FromAndJoinSql);
            sbSql.Append(WhereSql);
            // SQL Server requires the alias t on the derived table.
            sbSql.Append(") t\r\n");
            return sbSql.ToString();
        }
        /// <summary>
        /// 生成房屋及其下级房屋的CTE语句
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        private string SetCteSql(string HouseID)
        {
            // The anchor selects the listed houses and the recursive part keeps adding rows whose
            // ParentID is already in cte. For example, for HouseID "5" with child 9 and grandchild
            // 12, cte holds 5, 9 and 12. The leading semicolon ends the temp table statement that
            // may come before it, because WITH must start a new statement.
            string CteSql =
                ";with cte as (\r\n" +
                "\t                        select ID,ParentID from CRM_HouseInfo WITH(NOLOCK) where ID in( " + SqlIdList(HouseID) + ")\r\n" +
                "\t                        union all\r\n" +
                "\t                        select b.ID,b.ParentID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                "\t\t                    inner join cte c on b.ParentID = c.ID\r\n" +
                "                         )\r\n";
            return CteSql;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the surrounding quoted SQL literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits, commas and spaces, for values pasted as bare numbers or number lists.
        /// For example "12;3" becomes "123".
        /// </summary>
        private static string SqlIdList(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                // Commas and spaces survive so that a list such as "12, 15" stays a valid IN list.
                if (char.IsDigit(ch) || ch == ',' || ch == ' ')
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        private string GetSelectKeySql()
        {
            // Distinct ID and BillDetailID pairs fold the repeated rows that the detail join
            // produces into one key per bill.
            return "select distinct a.ID,a.BillDetailID\r\n";
        }

        private string GetSelectDataSql()
        {
            // Remarks joins the distinct non-empty detail remarks of the bill, and STUFF drops the
            // first comma. For example, remarks A and B give ",A,B", which becomes "A,B". IsAlipay
            // is 1 when the linked payment's remark is one of the three markers or the linked
            // prepayment is flagged IsMobileCharge. DestroyBillFund equals BillFund only for
            // voided bills and is 0 otherwise.
            return "select distinct a.ID,a.Remark,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\n" +
                "a.BillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\n" +
                "a.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\n" +
                "b.PageBalance,b.BillCode, a.HouseList,\r\n" +
                "a.DrawUserID, m.UserName as DrawUserName,\r\n" +
                "convert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n" +
                ",(select STUFF(\r\n" +
                "(select distinct ',' + Remark from Bill_BillUsedDetail WHERE a.ID = BillUsedID and IsNull(Remark,'') != '' for xml path('')),1,1,'')\r\n) " +
                "AS Remarks,\r\n" +
                "CASE WHEN j.Remark = '[移动支付缴费]' or j.Remark = 'TRADE_FINISHED' or j.Remark = 'TRADE_SUCCESS' or k.IsMobileCharge = 1 THEN 1 ELSE 0 END AS IsAlipay\r\n" +
                ",CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo  \r\n";
        }

        private string GetNewSelectDataSql()
        {
            // Unlike GetSelectDataSql, Remarks here is the single value @Remarks, the same on
            // every row, rather than a per-bill subquery.
            return "select distinct a.ID,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\n" +
                "a.BillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\n" +
                "a.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\n" +
                "b.PageBalance,b.BillCode, a.HouseList,\r\n" +
                "a.DrawUserID, m.UserName as DrawUserName,\r\n" +
                "convert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n" +
                ",@Remarks as Remarks,CASE WHEN j.Remark = '[移动支付缴费]' or j.Remark = 'TRADE_FINISHED' or j.Remark = 'TRADE_SUCCESS' or k.IsMobileCharge = 1 THEN 1 ELSE 0 END AS IsAlipay\r\n" +
                ",CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG ,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo \r\n";
        }
        private string GetNewSelectDataSql2()
        {
            // Remarks comes from the @TempRemark table instead of Bill_BillUsedDetail, and
            // SquareTypeID is a constant empty column.
            return "select distinct a.ID,a.BillDetailID,a.HandlingCharge, a.IsDayClosing, c.BatchName, b.BillDetailName, a.BillType, o.ParamValueName BillTypeName, a.BillNum, a.BillDirection, BillDirectionName = case a.BillDirection when 0 then '开票' when 1 then '收票' end,\r\n" +
               "a.BillTitle, convert(varchar(10),a.UsedDate,120) UsedDate, a.BillFund, a.IsCheck, IsCheckName = case a.IsCheck when 0 then '否' when 1 then '是' end, a.CheckUserID, d.UserName CheckUserName, convert(varchar(10),a.CheckDate,120) CheckDate,\r\n" +
               "a.IsDestroy, IsDestroyName = case a.IsDestroy when 0 then '否' when 1 then '是' end, convert(varchar(10),a.DestroyDate,120) DestroyDate, convert(varchar(10),a.OpDate,120) OpDate, a.DealUserID, e.UserName DealUserName, f.UserName DestroyUserName, a.Remark,\r\n" +
               "b.PageBalance,b.BillCode, a.HouseList,\r\n" +
               "a.DrawUserID, m.UserName as DrawUserName,\r\n" +
               "convert(varchar(10),a.DrawDate,120) DrawDate, a.CorrectStatus,a.VoucherNum,a.IsChange,convert(varchar(10),a.ChangeDate,120) ChangeDate ,a.ChangeUserID,p.UserName as ChangeUserName\r\n" +
               ",(select STUFF(\r\n" +
                "(select distinct ',' + Remark from @TempRemark WHERE a.ID = BillUsedID and IsNull(Remark,'') != '' for xml path('')),1,1,'')\r\n) " +
               "AS Remarks,\r\n" +
               "CASE WHEN j.Remark = '[移动支付缴费]' or j.Remark = 'TRADE_FINISHED' or j.Remark = 'TRADE_SUCCESS' or k.IsMobileCharge = 1 THEN 1 ELSE 0 END AS IsAlipay\r\n" +
               ",CASE WHEN a.IsDestroy = 1 THEN a.BillFund ELSE 0 END DestroyBillFund,a.IsPrinted,a.TaxAmount,a.NotTaxAmount,a.IsUpload,a.BillJPG ,a.BillJPGUrl,a.BillPDFUrl,a.Fpqqlsh,a.BillOrderNo, '' SquareTypeID \r\n";
        }
        /// <summary>
        /// The three payment joins j, k and l each match only when the business row's TableName
        /// names their table. So for one detail, at most one of them carries values, and the left
        /// join to the details can repeat a bill once per detail row.
        /// </summary>
        private string GetFromAndJoinSql(string HouseID)
        {
            // With a house filter, the inner join to cte keeps only bills that have a detail on a
            // house in that subtree. Without one, the plain left join keeps every bill.
            string LeftJoinString = "LEFT JOIN [CRM_HouseInfo] n WITH(NOLOCK) ON n.ID = h.HouseID\r\n";
            if (!string.IsNullOrEmpty(HouseID))
                LeftJoinString = "inner join cte n on n.ID = h.HouseID\r\n";
            string sqlString =
                "from Bill_BillUsed a WITH(NOLOCK) \r\n" +
                "left join Bill_BillInfoDetail b WITH(NOLOCK) on b.ID = a.BillDetailID\r\n" +
                "left join Bill_BillInfo c WITH(NOLOCK) on c.ID = b.BillID\r\n" +
                "left join System_Users d WITH(NOLOCK) on d.UserID = a.CheckUserID\r\n" +
                "left join System_Users e WITH(NOLOCK) on e.UserID = a.DealUserID\r\n" +
                "left join System_Users f WITH(NOLOCK) on f.UserID = a.DestroyUserID\r\n" +
                "left join System_Department g WITH(NOLOCK) on g.DepartmentID = a.DrawDepartmentID\r\n" +
                "LEFT JOIN [Bill_BillUsedDetail] h WITH(NOLOCK) ON h.[BillUsedID] = a.[id]\r\n" +
                "LEFT JOIN [Bill_BillDetailBusiness] i WITH(NOLOCK) ON i.[BillDetailID] = h.[id]\r\n" +
                "LEFT JOIN [Wygl_Charge_ChargePayment] j WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargePayment' AND j.[id] = i.[BusinessID]\r\n" +
                "LEFT JOIN [Wygl_Charge_PrePaymentDetail] k WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND k.[id] = i.[BusinessID]\r\n" +
                "LEFT JOIN [Wygl_Charge_ChargeDepositDetail] l WITH(NOLOCK) ON i.[TableName] = 'Wygl_Charge_ChargeDepositDetail' AND l.[id] = i.[BusinessID]\r\n" +
                "LEFT JOIN [System_Users] m WITH(NOLOCK) ON m.UserID = a.DrawUserID\r\n" +
                LeftJoinString +
                "left join System_ParamValue o WITH(NOLOCK) on o.ParamTypeID = '30350005' and o.ParamValue = a.BillType\r\n" +
                "left join System_Users p WITH(NOLOCK) on p.UserID = a.ChangeUserID\r\n";
            // This reads the session, so the class can only be built inside a request. The
            // @DepartmentIDs table joined here is declared only by GetTempTableSql, which
            // SetWhereSql installs under the same session condition.
            string stringManageDepartmentsID = BelleRia.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            // The inner join drops any bill whose DrawDepartmentID is not in the session's
            // department list.
            if (stringManageDepartmentsID.Length > 0)
                sqlString += "inner join @DepartmentIDs t on t.ID = a.DrawDepartmentID\r\n";
            return sqlString;
        }

        private string GetWhereSql()
        {
            // The "1 = 1" lets every filter in SetWhereSql begin with " and".
            return "where 1 = 1  ";
        }

        private string GetOrderSql()
        {
            return "";
        }

        public override void SetWhereSql(string BindCondition)
        {
            // GetStandardWhereSql assigns the out parameter, so the Hashtable created here is
            // replaced by the parsed bind condition.
            Hashtable ht = new Hashtable();
            // Filters are appended to the current WhereSql, which starts from the constructor's
            // base clause.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            //收票账号起始
            if (ht.ContainsKey("BeginBillNum"))
                WhereSql += " and a.BillNum >= '" + SqlText(ht["BeginBillNum"].ToString()) + "'\r\n";
            //收票账号结束
            if (ht.ContainsKey("EndBillNum"))
                WhereSql += " and a.BillNum <= '" + SqlText(ht["EndBillNum"].ToString()) + "'\r\n";
            //成账状态
            string BillStatus = string.Empty;//0 - 未开账 1 - 未收款 2 - 已收款 3 - 已作废 4 - 挂账 5 - 未达账 6 - 已上账
            // With no BillStatus key, the value stays empty. No status branch then matches, and
            // the date range falls to UsedDate.
            if (ht.ContainsKey("BillStatus"))
                BillStatus = ht["BillStatus"].ToString();
            // Only the first digit found, in order 0 to 9, picks the status filter. For example
            // "23" filters on status 2.
            if (BillStatus.IndexOf("0") != -1)
            {
                // Status 0 means not used, voided, checked or changed. The isnull treats a null
                // IsRecycle as 0, so rows with no recycle flag still pass.
                WhereSql += " and a.IsUsed = 0 and a.IsDestroy = 0 and a.IsCheck = 0 and a.IsChange = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("1") != -1)
            {
                WhereSql += " and a.IsUsed = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("2") != -1)
            {
                // Status 2 accepts voided as well as used bills, as long as they are checked.
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1) and a.IsCheck = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("3") != -1)
            {
                WhereSql += " and a.IsDestroy = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("4") != -1)
            {
                // Status 4 is the same as status 2 but unchecked.
                WhereSql += " and (a.IsUsed = 1 or a.IsDestroy = 1) and a.IsCheck = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("5") != -1)
            {
                // Rows with no linked ChargePayment have null j columns and fail the "= 0" tests.
                // So status 5 only returns bills with a charge payment that is neither entered nor
                // canceled.
                WhereSql += " and a.IsUsed = 1 and j.IsEnterAccount = 0 and j.IsCanceled = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("6") != -1)
            {
                // Status 6 needs IsCheck equal to 2, a value that statuses 2 and 4 never match.
                WhereSql += " and a.IsUsed = 1 and a.IsCheck = 2 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("7") != -1)
            {
                WhereSql += " and a.IsChange = 1 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("8") != -1)
            {
                WhereSql += " and a.IsUsed = 1 and a.IsDestroy = 0 and isnull(a.IsRecycle,0)=0\r\n";
            }
            else if (BillStatus.IndexOf("9") != -1)
            {
                // Unlike every other status, status 9 returns only recycled rows and applies no
                // other flag.
                WhereSql += " and a.IsRecycle=1 \r\n";
            }
            //经办日期起始
            if (ht.ContainsKey("BeginDate"))
            {
                // The date range applies to the column matching the chosen status, such as
                // CheckDate for received or DestroyDate for voided. Otherwise it uses UsedDate.
                if (BillStatus.IndexOf("2") != -1)
                    WhereSql += " and Convert(varchar(10),a.CheckDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("4") != -1 || BillStatus.IndexOf("1") != -1)
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("3") != -1)
                    WhereSql += " and Convert(varchar(10),a.DestroyDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("7") != -1)
                    WhereSql += " and Convert(varchar(10),a.ChangeDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("9") != -1)
                    WhereSql += " and Convert(varchar(10),a.RecycleDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
                else
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) >= '" + SqlText(ht["BeginDate"].ToString()) + "'\r\n";
            }
            //经办日期结束
            if (ht.ContainsKey("EndDate"))
            {
                // The dates are compared as "yyyy-mm-dd" text, so the bounds must use that form,
                // and an end date includes its whole day. This chain tests 2 before 1 and 4. So
                // for "12" the dates apply to CheckDate, while the status branch above chose 1.
                if (BillStatus.IndexOf("2") != -1)
                    WhereSql += " and Convert(varchar(10),a.CheckDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("4") != -1 || BillStatus.IndexOf("1") != -1)
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("3") != -1)
                    WhereSql += " and Convert(varchar(10),a.DestroyDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("7") != -1)
                    WhereSql += " and Convert(varchar(10),a.ChangeDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
                else if (BillStatus.IndexOf("9") != -1)
                    WhereSql += " and Convert(varchar(10),a.RecycleDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
                else
                    WhereSql += " and Convert(varchar(10),a.UsedDate,120) <= '" + SqlText(ht["EndDate"].ToString()) + "'\r\n";
            }
            //计费项目
            if (ht.ContainsKey("SquareTypeID"))
            {
                string SquareTypeID = SqlIdList(ht["SquareTypeID"].ToString());
                // A bill passes when any of its details links to a payment, prepayment or deposit
                // row with this SquareTypeID.
                WhereSql += " and (j.SquareTypeID = " + SquareTypeID + " or k.SquareTypeID = " + SquareTypeID + " or l.SquareTypeID = " + SquareTypeID + ")\r\n";
            }
            //多个计费项目
            if (ht.ContainsKey("SquareTypeIDs"))
            {
                string SquareTypeIDs = SqlIdList(ht["SquareTypeIDs"].ToString());
                // The cleaned list goes into IN, so "3, 5" matches either type in any of the three
                // payment sources.
                WhereSql += " and (j.SquareTypeID in( " + SquareTypeIDs + ") or k.SquareTypeID in( " + SquareTypeIDs + ") or l.SquareTypeID in( " + SquareTypeIDs + "))\r\n";
            }
            //房屋名称
            if (ht.ContainsKey("HouseID"))
            {
                // An empty HouseID adds no filter. It also skips HouseName, because HouseName is
                // only read when no HouseID key exists.
                string HouseID = ht["HouseID"].ToString();
                if(!string.IsNullOrEmpty(HouseID))
                {
                    // The CTE and the join that uses it must be defined together. The join refers
                    // to cte by name.
                    DefineCteSql(SetCteSql(HouseID));
                    // The new join text replaces the constructor's join text and refers to cte.
                    // SetCteSql passes HouseID through SqlIdList, so "12,15" selects both
                    // subtrees.
                    DefineFromAndJoinSql(GetFromAndJoinSql(HouseID));
                }                
            }
            else
            {
                if (ht.ContainsKey("HouseName"))
                {
                    string HouseName = ht["HouseName"].ToString();
                    // HouseList is matched as a substring, so any bill whose house text contains
                    // the name passes.
                    WhereSql += " and a.HouseList like '%" + SqlText(HouseName) + "%' \r\n";
                }
            }
            if (ht.ContainsKey("VoucherNum"))
            {
                // The value is matched anywhere in VoucherNum. Any % or _ it contains still acts
                // as a LIKE wildcard.
                WhereSql += " and a.VoucherNum LIKE '%" + SqlText(ht["VoucherNum"].ToString()) + "%' \r\n";
            }
            //权限管理过滤
            string stringManageDepartmentsID = BelleRia.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            // Declares @DepartmentIDs for the inner join added in GetFromAndJoinSql. Both depend
            // on the same session value.
            if (stringManageDepartmentsID.Length > 0)
                DefineTempTableSql(GetTempTableSql(BindCondition));

            //所属系统
            if(ht.ContainsKey("BillType"))
            {
                // BillType is filtered only when it converts to a positive integer. Zero or an
                // unconvertible value adds no condition.
                if (BelleRia.Base.PublicFuction.CNullToInt(ht["BillType"]) > 0) 
                    WhereSql += " and a.BillType="+ BelleRia.Base.PublicFuction.CNullToInt(ht["BillType"]);
            }

            // Installs the accumulated clause. Calling SetWhereSql again appends a second set of
            // filters to it.
            DefineWhereSql(WhereSql);
        }
        /// <summary>
        /// 查询出税控发票所属的账单类型
        /// </summary>
        /// <returns></returns>
        public string DZBillType()
        {
            string dzBillType = "";
            // Returns the bill types with DZTaxType above zero as one comma-separated string, for
            // example "3,7".
            string sqlDZBillType = " select stuff((select ','+cast(BillType as varchar(100)) from Bill_BillBookSerailRule  with (nolock)  where DZTaxType>0 FOR xml PATH('')), 1, 1, '') as DZBillType ";

            System.Data.DataTable dDZBillType = new System.Data.DataTable();
            // The query yields one row with one column that holds the whole list.
            BelleRia.DataSource.Query(sqlDZBillType, null, dDZBillType);

            // Company 45 always gets an empty string, as does a query that returns no rows.
            if (dDZBillType != null && dDZBillType.Rows.Count > 0 && BelleRia.Ado.SystemCompany.Company.CompanyID != 45)
            {

                // Only the first cell is read, because the STUFF query folds every matching type
                // into that single value.
                dzBillType = BelleRia.Base.PublicFuction.CNullToStr(dDZBillType.Rows[0][0]);

            }

            return dzBillType;
        }
        /// <summary>
        /// 生成可管理部门的临时表语句
        /// </summary>
        /// <returns></returns>
        public string GetTempTableSql(string BindCondition)
        {
            string tempTableSql = "";
            // An empty session value declares no table, which matches GetFromAndJoinSql adding no
            // department join in that case.
            string stringManageDepartmentsID = BelleRia.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            if (stringManageDepartmentsID.Length > 0)
            {
                // Splits the comma-separated department IDs from the session into a table variable
                // for the inner join on DrawDepartmentID.
                tempTableSql += "declare @DepartmentIDs table(ID bigint)\r\ninsert @DepartmentIDs\r\nselect F1 from dbo.f_splitstr('" + SqlText(stringManageDepartmentsID) + "',',')";
            }
            return tempTableSql;
        }
    }
}
