/*
 * Pages through prepayment balance rows in two steps: a key query finds the matching prepayment
 * IDs once and caches them, then each page loads full rows for only those IDs. The constructor
 * registers a session-scoped buffer key and the default SQL fragments with the PaginationQuery
 * base. When Restart is true, GetBufferKeyNew extends the where clause from the bound condition,
 * which also fills KeyValuePair for the house and developer filters. It then runs the key query
 * and stores the result in DataBuffer; otherwise it reads the stored keys back. BindDataNew takes
 * the key count as the total and queries only the slice chosen by GetStringArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预付款明细查询
    /// </summary>
    public class ChargePrePaymentMultipleNew : BelleRia.PaginationQuery
    {
        /// <summary>
        /// Set to true by GetWhereHouseSql when the bound condition carries a HouseID.
        /// </summary>
        bool IsHouse = false;

        /// <summary>
        /// Holds the condition values parsed by GetStandardWhereSql in SetWhereSql.
        /// GetWhereHouseSql and the key query read HouseID and IsDevelopers from it, so SetWhereSql
        /// must run before them.
        /// </summary>
        Hashtable KeyValuePair = new Hashtable();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="SessionID"></param>
        /// <param name="UserID"></param>
        public ChargePrePaymentMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;

            // Keys the cached ID table per session; GetBufferKeyNew also stores the key query text
            // under this key plus "_CONDITION".
            base.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            base.DefineSelectKeySql(GetSelectKeySql());
            base.DefineSelectDataSql(GetSelectDataSql());
            base.DefineFromAndJoinSql(GetFromAndJoinSql());
            base.DefineWhereSql(GetWhereSql());
            base.DefineOrderSql(GetOrderSql());
        }

        #region 定义子方法
        /// <summary>
        /// 获取主键语句
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            string strSql = @"select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID
";

            return strSql;
        }

        /// <summary>
        /// 获取选择语句
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            // Rows without a charge item get a fixed general-prepayment label, and IsPublic 0/1 is
            // mapped to display text; any other IsPublic value yields null.
            string strSql = @"select distinct a.CalcStartDate,a.CalcEndDate,a.ID, a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName, a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, a.Balance,a.FrozenHangSum, a.IsPublic, case a.IsPublic when 0 then '否' when 1 then '是' end IsPublicName,isnull(a.IsDevelopers,0) IsDevelopers 
";

            return strSql;
        }

        /// <summary>
        /// 获取主体和关联语句
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            string strSql = @"from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID
left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID
";

            return strSql;
        }

        /// <summary>
        /// 获取默认条件语句
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            // Keeps only prepayments whose AddSum plus FrozenHangSum is non-zero, with nulls
            // counted as 0; e.g. 0 and 0 is dropped, but 0 and 50 is kept.
            string strSql = @"where 1 = 1 and isnull(a.AddSum,0)+isnull(a.FrozenHangSum,0)<>0 
";

            return strSql;
        }

        /// <summary>
        /// 获取排序语句
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            string strSql = "order by a.CustomerID, a.HouseID, a.ChargeItemID";

            return strSql;
        }
        #endregion


        /// <summary>
        /// 叠加实现条件语句
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            // Appends the parsed condition to the current WhereSql and refreshes KeyValuePair
            // through the out parameter.
            WhereSql += GetStandardWhereSql(BindCondition, out KeyValuePair);

            base.DefineWhereSql(WhereSql);
        }

        /// <summary>
        /// 绑定项目
        /// </summary>
        /// <returns></returns>
        private string GetWhereHouseSql()
        {
            string strSql = "";
            if (KeyValuePair.ContainsKey("HouseID"))
            {
                IsHouse = true;
                // Matches the row's house or any house beneath the chosen one. If AncestorID were
                // '|1|5|' and ID 12, the path '|1|5|12|' matches HouseID 5 or 12 through '%|5|%'.
                // Single quotes in the value are doubled.
                strSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + KeyValuePair["HouseID"].ToString().Replace("'", "''") + "|%'";
            }

            if (KeyValuePair.ContainsKey("IsDevelopers"))
            {
                // Compares the developer flag, with null counted as 0, against the value from the
                // condition.
                strSql += " and  isnull(a.IsDevelopers,0)=" + BelleRia.Base.PublicFuction.CNullToInt(KeyValuePair["IsDevelopers"]) + "";
            }

            return strSql;
        }

        /// <summary>
        /// 绑定数据方法
        /// </summary>
        /// <param name="Restart"></param>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="TotalCount"></param>
        /// <returns></returns>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // With Restart false, this relies on keys cached by an earlier Restart call for the
            // same session.
            DataTable TableKeys = GetBufferKeyNew(Restart, BindCondition);

            // The total is the count of all cached keys, not only those on the current page.
            TotalCount = TableKeys.Rows.Count;

            // GetStringArray picks the IDs for page CurrPage of PageRows size from the key table,
            // so the data query loads only that page.
            string strWhereSql = @"where a.ID in (" + GetStringArray(TableKeys, CurrPage, PageRows) + ")\r\n";

            string strSql = SelectDataSql + FromAndJoinSql + strWhereSql + OrderSql;

            DataTable CS_DataTable = new DataTable();
            ReturnCode C_OUT = BelleRia.DataSource.Query(strSql, null, CS_DataTable);
            // A code of zero or less from the data source is treated as failure, and its Summary
            // is thrown.
            if (C_OUT.Code <= 0)
            {
                throw (new Exception(C_OUT.Summary));
            }

            return CS_DataTable;
        }

        /// <summary>
        /// 得到主键的方法
        /// </summary>
        /// <param name="Restart"></param>
        /// <returns></returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable TableKeys = new DataTable();

            if (Restart)
            {
                SetWhereSql(BindCondition);
                // Unites two key sets. The first holds house-bound prepayments (HouseID > 0),
                // limited to houses whose path begins with a path the operator holds in
                // CRM_OperatorHouse. The second holds customer-level prepayments (HouseID = 0)
                // with no house restriction. Here c is the charge item and y the house, unlike
                // FromAndJoinSql. The IsDevelopers filter is repeated inline for the second set,
                // since GetWhereHouseSql feeds only the first.
                string strSql = @"select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on y.AncestorID + convert(varchar(20),y.ID) + '|' like z.AncestorID + convert(varchar(20),z.HouseID) + '|%'
" + WhereSql + " and a.HouseID > 0 and z.OperatorCode = '" + (UserID ?? "").Replace("'", "''") + "'" + GetWhereHouseSql() + @"
union
select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
" + WhereSql + @" and a.HouseID = 0" + (KeyValuePair.ContainsKey("IsDevelopers") ? " and  isnull(a.IsDevelopers,0)=" + BelleRia.Base.PublicFuction.CNullToInt(KeyValuePair["IsDevelopers"]) : "") + @"
";

                strSql += OrderSql;

                ReturnCode C_OUT = BelleRia.DataSource.Query(strSql, null, TableKeys);
                if (C_OUT.Code <= 0)
                {
                    throw (new Exception(C_OUT.Summary));
                }

                // Caches both the key table and the key query text over the default joins, so
                // later calls with Restart false can reuse them.
                DataBuffer.Instance.SetData(BusinessKey, TableKeys);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                TableKeys = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }

            return TableKeys;
        }
    }
}
