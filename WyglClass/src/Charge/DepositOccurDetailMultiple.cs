/*
 * Builds the SQL for a paged query of deposit movement rows and passes it to the PaginationQuery
 * base through the Define calls in the constructor. Each row shows the customer, house, charge
 * item, area type, subject, balances before and after, operator and time. SetWhereSql then adds
 * filters read from the bound condition. It limits rows to houses linked to the operator given as
 * UserID, and it redefines the where clause.
 */
using System;
using System.Collections;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 押金发生明细
    /// </summary>
    public class DepositOccurDetailMultiple : PaginationQuery
    {
        private string UserID = string.Empty;

        public DepositOccurDetailMultiple(string SessionID, string UserID)
        {
            this.UserID = UserID;

            // Deriving the business key from SessionID gives each session its own key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        //取要读取的主键SQL
        private string GetSelectKeySql()
        {
            // The key query keeps ID, CustomerID and ChargeID, which are also the columns the
            // order clause sorts by. Distinct removes the repeats the z join produces when several
            // operator-house rows match one house.
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeID
";
            return sql;
        }

        //取要读取的数据SQL
        private string GetSelectDataSql()
        {
            // Style 120 cut to 19 characters gives the date and time as yyyy-mm-dd hh:mi:ss.
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeID, b.CustomerName, f.HouseName, d.ParamValueName ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName, a.MainID
";
            return sql;
        }

        //取SQL语句的主表和连接部分
        private string GetFromAndJoinSql()
        {
            // The z join matches an operator-house row in two cases: its AncestorID contains y.ID,
            // or y's own path, built as AncestorID plus ID plus '|', contains z.HouseID. Without a
            // filter on z this join only multiplies rows, so SetWhereSql supplies that filter.
            string sql = @"from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID
left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350004' and d.ParamValue = a.ChargeID
left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode
left join CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID
left join System_Users g  with (nolock) on g.UserID = a.UserID
left join Wygl_Tenement_Sales x  with (nolock) on x.CustomerID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
";
            return sql;
        }

        //取SQL语句的Where从句
        private string GetWhereSql()
        {
            string sql = @"where 1 = 1 and isnull(a.IsCanceled, 0) <> 1";
            return sql;
        }

        //取SQL语句的排序从句
        private string GetOrderSql()
        {
            string sql = @" order by a.CustomerID, a.ChargeID";
            return sql;
        }

        public override void SetWhereSql(string BindCondition)
        {
            System.Collections.Hashtable hashtable;

            WhereSql += GetStandardWhereSql(BindCondition, out hashtable);

            if (hashtable.ContainsKey("HouseID"))
            {
                // The filter matches the house itself or any house under it through the
                // pipe-separated path. For example, AncestorID |1|5| with ID 9 gives |1|5|9|,
                // which matches HouseID 5.
                WhereSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + hashtable["HouseID"].ToString().Replace("'", "''") + @"|%'
";
            }

            // long.Parse throws on a UserID that is not a number. This operator filter is added on
            // every call, not only when a house is given.
            WhereSql += " and z.OperatorCode = " + long.Parse(UserID) +@"
";

            // A date is used only when it is exactly 10 characters long, the yyyy-mm-dd width that
            // style 120 yields in varchar(10). That fixed width lets the string comparison order
            // dates correctly. Doubling single quotes keeps the value inside the SQL literal.
            if (hashtable.ContainsKey("BeginDate") && hashtable["BeginDate"].ToString().Length == 10)
            {
                WhereSql += @" and Convert(varchar(10),a.OperatorDate,120) >= '" + hashtable["BeginDate"].ToString().Replace("'", "''") + @"'
";
            }

            if (hashtable.ContainsKey("EndDate") && hashtable["EndDate"].ToString().Length == 10)
            {
                WhereSql += " and Convert(varchar(10),a.OperatorDate,120) <= '" + hashtable["EndDate"].ToString().Replace("'", "''") + @"'
";
            }

            base.DefineWhereSql(WhereSql);
        }
    }
}
