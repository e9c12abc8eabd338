/*
 * Runs paged queries over prepayment occurrence detail rows through PaginationQuery. The
 * constructor registers the key, select, from, where and order fragments under a session-scoped
 * key. SetWhereSql then extends the base where clause with filters parsed from the bind condition.
 * Operator access is resolved through the customer's sales record: Wygl_Tenement_Sales to its
 * house y, then to CRM_OperatorHouse z.
 */
using System;
using System.Collections;

using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收发生明细查询类
    /// </summary>
    public class PrePaymentOccurDetailMultiple : PaginationQuery
    {
        /// <summary>
        /// Matched against z.OperatorCode whenever SetWhereSql runs.
        /// </summary>
        private string UserID = string.Empty;

        public PrePaymentOccurDetailMultiple(
            string SessionID,
            string UserID)
        {
            this.UserID = UserID;

            // Including the session ID in the key keeps each session's cached key set separate.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private static string Escape(object value)
        {
            // Doubles single quotes so a value can sit inside a quoted literal; null becomes
            // empty.
            return (value == null ? string.Empty : value.ToString()).Replace("'", "''");
        }

        private string GetSelectKeySql()
        {
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeItemID
";
            return sql;
        }

        private string GetSelectDataSql()
        {
            // Rows without a charge item show the fallback name, and the date is formatted as
            // yyyy-mm-dd hh:mi:ss.
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeItemID, b.CustomerName, f.HouseName, isnull(d.ChargeItemName,'综合物管费') ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName
";
            return sql;
        }

        private string GetFromAndJoinSql()
        {
            string sql = @"from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join System_ParamValue c with (nolock)  on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID
left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID
left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode
left join CRM_HouseInfo f  with (nolock) on f.ID = b.HouseID
left join System_Users g with (nolock)  on g.UserID = a.UserID
left join Wygl_Tenement_Sales x with (nolock)  on x.CustomerID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = x.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
";
            return sql;
        }

        private string GetWhereSql()
        {
            // Excludes canceled detail rows; a null flag counts as not canceled.
            string sql = @"where 1 = 1 and isnull(a.IsCanceled,0) <> 1";
            return sql;
        }

        private string GetOrderSql()
        {
            string sql = @" order by a.CustomerID, a.ChargeItemID";
            return sql;
        }

        public override void SetWhereSql(string BindCondition)
        {
            // 解析查询条件
            Hashtable ht = new Hashtable();
            // GetStandardWhereSql turns BindCondition into standard SQL, which is appended to
            // whatever WhereSql holds, and fills ht with the named values handled below.
            WhereSql = WhereSql + PaginationQuery.GetStandardWhereSql(BindCondition, out ht);

            // 组织查询条件

            if (ht.ContainsKey("HouseID"))
            {
                // Matches the chosen house and any house beneath it, since the path of the house
                // plus its own ID must contain |HouseID|.
                WhereSql = WhereSql + @" and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + Escape(ht["HouseID"]) + @"|%'
";
            }

            WhereSql = WhereSql + @" and z.OperatorCode = '" + Escape(UserID) + @"'
";

            // Dates are applied only when exactly 10 characters long. They are compared as
            // yyyy-mm-dd text, and both bounds are inclusive.
            if (ht.ContainsKey("BeginDate") && ht["BeginDate"].ToString().Length == 10)
            {
                WhereSql = WhereSql + @" and Convert(varchar(10),a.OperatorDate,120) >= '" + Escape(ht["BeginDate"]) + @"'
";
            }

            if (ht.ContainsKey("EndDate") && ht["EndDate"].ToString().Length == 10)
            {
                WhereSql = WhereSql + @" and Convert(varchar(10),a.OperatorDate,120) <= '" + Escape(ht["EndDate"]) + @"'
";
            }

            // Stores the extended clause back into the base query.
            DefineWhereSql(WhereSql);
        }
    }
}
