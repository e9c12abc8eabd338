/*
 * Builds paged-query SQL for the PaginationQuery base over prepayment balances in
 * Wygl_Charge_PrePayment, one row per customer and charge item. The joins lead from each
 * prepayment through the customer's sales records to houses and then to operator-house rows (z).
 * SetWhereSql limits results to z.OperatorCode equal to the constructor's UserID and can narrow
 * them to a house subtree.
 */
using System;
using System.Linq;
using System.Collections;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款管理类
    /// </summary>
    public class ChargePrePaymentMultiple : BelleRia.PaginationQuery
    {
        /// <summary>
        /// This field holds the constructor's UserID, which SetWhereSql puts unquoted into the SQL.
        /// </summary>
        string UserID = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public ChargePrePaymentMultiple(string SessionID, string UserID)
        {
            this.UserID = UserID;
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// 查询字段
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            // Distinct is needed because a customer with several sales records or matching
            // operator-house rows repeats each prepayment.
            return "select distinct a.ID, a.CustomerID, a.ChargeItemID" + "\r\n";
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            return "select distinct a.ID, a.CustomerID, b.CustomerName, a.ChargeItemID, c.ChargeItemName, a.AddSum, a.Balance, a.SubtractSum" + "\r\n";
        }
        /// <summary>
        /// 表名、关联关系
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            // Sales records (x) link the customer to houses (y). Operator-house rows (z) match
            // when either path contains the other, in the same way as the house filter.
            return "from Wygl_Charge_PrePayment a  with (nolock) " + "\r\n"
                    + "left join Wygl_Tenement_CustomerInfo b   with (nolock) on b.ID = a.CustomerID" + "\r\n"
                        + "left join Wygl_Charge_ChargeItem c  with (nolock)  on c.ID = a.ChargeItemID" + "\r\n"
                        + "left join Wygl_Tenement_Sales x  with (nolock)  on x.CustomerID = a.CustomerID" + "\r\n"
                         + "left join CRM_HouseInfo y   with (nolock) on y.ID = x.HouseID" + "\r\n"
                       + "left join CRM_OperatorHouse z   with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'" + "\r\n";
        }
        /// <summary>
        /// 总体的查询条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            // "where 1 = 1" lets SetWhereSql append "and" clauses without checking for an empty
            // clause.
            return "where 1 = 1 ";
        }
        /// <summary>
        /// 排序语句
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            return "order by a.CustomerID, a.ChargeItemID";
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable pairs = new Hashtable();
            // The pairs are local here, so each call parses BindCondition fresh and appends to
            // WhereSql.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out pairs);
            if (pairs.ContainsKey("HouseID"))
            {
                // Matches the house subtree. For example, path '|1|5|' plus ID 12 gives
                // '|1|5|12|', which matches HouseID 5 or 12.
                WhereSql = WhereSql + " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + pairs["HouseID"].ToString().Replace("'", "''") + "|%'";
            }
            // The operator filter is appended on every call, whatever filters are present.
            WhereSql = WhereSql + " and z.OperatorCode = " + this.UserID + "" + "\r\n";
            DefineWhereSql(WhereSql);
        }
    }
}
