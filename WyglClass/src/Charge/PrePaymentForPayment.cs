/*
 * Sums and lists prepaid balances held in Wygl_Charge_PrePayment for the customer and operator
 * given to the constructor, for offsetting property-management fees. Each query is built by string
 * concatenation. Values go through Quote or QuoteList, are run through DataSource.Query, and throw
 * the returned Summary when the code is negative. Every query joins CRM_OperatorHouse on house
 * paths and filters on the operator code, so only prepayments on houses related to the operator's
 * assigned houses count. Developer balances are summed by operator alone, while the other methods
 * also filter on the stored customer ID.
 */
using System;
using System.Data;

using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款处理类（物管费对冲使用，仅用于物管费功能模块）
    /// </summary>
    public class PrePaymentForPayment
    {
        /// <summary>
        /// Used by every method except GetBalanceDevelopers to limit rows to a.CustomerID.
        /// </summary>
        private string CustomerID = string.Empty;
        /// <summary>
        /// Matched against z.OperatorCode in every query.
        /// </summary>
        private string UserID = string.Empty;

        /// <summary>
        /// Hidden so that an instance always carries a customer and an operator.
        /// </summary>
        private PrePaymentForPayment()
        { }

        public PrePaymentForPayment(
            string CustomerID,
            string UserID)
        {
            this.CustomerID = CustomerID;
            this.UserID = UserID;
        }

        private static string Quote(string value)
        {
            // Doubles embedded single quotes and wraps the value in quotes; null becomes an empty
            // literal, e.g. ab'c becomes 'ab''c'.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private static string QuoteList(string values)
        {
            // Splits a comma list and quotes each trimmed item, e.g. "12, 34" becomes '12','34',
            // for use inside an in (...) clause.
            string[] parts = (values ?? string.Empty).Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Quote(parts[i].Trim());
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// 查询预收余额
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">费项ID</param>
        /// <returns></returns>
        public decimal GetBalance(
            string HouseID,
            string ChargeItemID)
        {
            // Passes empty strings, so the IsPublic and excluded-house filters are skipped.
            return GetBalance(HouseID, ChargeItemID, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sums positive developer-flagged balances visible to the operator; HouseID may be a
        /// comma-separated list, and CustomerID is not applied.
        /// </summary>
        public decimal GetBalanceDevelopers(
            string HouseID,
            string ChargeItemID)
        {
            decimal res = 0;
            string Condition = "where z.OperatorCode = " + Quote(UserID);

            // Empty HouseID or ChargeItemID skips that filter; a null argument throws on Length.
            if (HouseID.Length > 0)
            {
                Condition += " and a.HouseID in ( " + QuoteList(HouseID) + ")";
            }
            if (ChargeItemID.Length > 0)
            {
                Condition += " and a.ChargeItemID = " + Quote(ChargeItemID);
            }
            // Only rows flagged as developer prepayments with a positive balance are summed.
            Condition += " and isnull(IsDevelopers,0)=1 and isnull(a.Balance,0)>0 ";

            // The inner distinct on a.ID keeps a prepayment from being counted once per matching
            // operator-house row. The z join matches when either house path contains the other ID
            // between pipes, e.g. ancestors |1|5| plus ID 9 gives |1|5|9|, which matches z.HouseID
            // 5.
            string sql = @"select isnull(sum(a.Balance),0) Balance from (select distinct a.ID, a.Balance
from Wygl_Charge_PrePayment a with (nolock) 
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" + Condition + @"
) a";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            // Negative codes are failures and surface as an exception with the returned summary.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                // isnull(sum, 0) yields a single row even when nothing matches, so the result is 0
                // rather than an empty table.
                res = decimal.Parse(dt.Rows[0][0].ToString());
            }
            return res;
        }

        /// <summary>
        /// Sums positive non-developer balances for this customer and operator, narrowed by
        /// whichever optional filters are non-empty.
        /// </summary>
        public decimal GetBalance(
            string HouseID,
            string ChargeItemID,
            string IsPublic,
            string ExceptHouseID)
        {
            decimal res = 0;
            string Condition = "where z.OperatorCode = " + Quote(UserID) + " and a.CustomerID = " + Quote(CustomerID);

            if (HouseID.Length > 0)
            {
                Condition += " and a.HouseID = " + Quote(HouseID);
            }
            if (ChargeItemID.Length > 0)
            {
                Condition += " and a.ChargeItemID = " + Quote(ChargeItemID);
            }
            if (IsPublic.Length > 0)
            {
                Condition += " and a.IsPublic = " + Quote(IsPublic);
            }
            // Keeps balances on houses other than ExceptHouseID.
            if (ExceptHouseID.Length > 0)
            {
                Condition += " and a.HouseID <> " + Quote(ExceptHouseID);
            }
            // isnull treats a missing developer flag as 0, so unflagged rows count here and not in
            // GetBalanceDevelopers.
            Condition += "  and isnull(IsDevelopers,0)=0 and isnull(a.Balance,0)>0 ";

            string sql = @"select isnull(sum(a.Balance),0) Balance from (select distinct a.ID, a.Balance
from Wygl_Charge_PrePayment a with (nolock) 
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" + Condition + @"
) a";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                throw new System.Exception(rc.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                res = decimal.Parse(dt.Rows[0][0].ToString());
            }
            return res;
        }

        /// <summary>
        /// Lists each of the customer's prepayment rows with house, resource ID, charge item and
        /// public flag, sorted by house and then charge item. Zero and developer balances are
        /// included.
        /// </summary>
        public DataTable GetBalanceWithHouse()
        {
            string Condition = "where z.OperatorCode = " + Quote(UserID) + " and a.CustomerID = " + Quote(CustomerID);
            // Rows without a matching charge item get the fallback name in place of null.
            string sql = @"select distinct a.ID, a.HouseID, y.ResID, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, a.Balance, a.IsPublic
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" + Condition + @"
order by a.HouseID, a.ChargeItemID";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                throw new System.Exception(rc.Summary);
            }

            return dt;
        }

        /// <summary>
        /// Totals the customer's balances per charge item across all houses, using the same
        /// distinct inner rows as GetBalanceWithHouse.
        /// </summary>
        public DataTable GetBalanceNoHouse()
        {
            string Condition = "where z.OperatorCode = " + Quote(UserID) + " and a.CustomerID = " + Quote(CustomerID);
            // Grouping by name as well as ID keeps the fallback name for rows whose charge item
            // has no match.
            string sql = @"select a.ChargeItemID, a.ChargeItemName, isnull(sum(a.Balance),0) Balance from (
select distinct a.ID, a.HouseID, y.ResID, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, a.Balance
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" + Condition + @"
) a
group by a.ChargeItemID, a.ChargeItemName";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            if (rc.Code < 0)
            {
                throw new System.Exception(rc.Summary);
            }

            return dt;
        }
    }
}
