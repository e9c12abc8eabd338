/*
 * Runs paged and full queries over prepayment occurrence detail rows, split by house and showing
 * the linked charge standard and billing period. With Restart set, GetBufferKeyNew filters and
 * sorts the row IDs and caches them under the session key. BindDataNew then fetches one page of
 * full rows by ID. BindAllDataNew fetches every matching row through a temporary ID table in one
 * batch. The where clause refers to y and z, which only the key queries join, so it is always
 * applied to those queries.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;

using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收发生明细查询类
    /// </summary>
    public class PrePaymentOccurDetailMultipleNew : PaginationQuery
    {
        
        /// <summary>
        /// Registers the base query fragments; the business key is scoped to the session.
        /// </summary>
        public PrePaymentOccurDetailMultipleNew(
            string SessionID,
            string UserID)
        {
            this.UserID = UserID;

            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private static string Escape(object value)
        {
            return (value == null ? string.Empty : value.ToString()).Replace("'", "''");
        }

        private string GetSelectKeySql()
        {
            string sql = @"select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID
";
            return sql;
        }

        private string GetSelectDataSql()
        {
            // Splits OccurBalance into a non-negative column and a negative column, e.g. -50 gives
            // 0.00 and -50. The CalcStartDate and CalcEndDate period comes from the charge detail
            // reached through the linked payment.
            string sql = @"select distinct a.ID, a.CustomerID, a.HouseID,a.PrecinctID,l.ResName, a.ChargeItemID, b.CustomerName, f.HouseName,j.ChargeName, f.HouseName, isnull(d.ChargeItemName,'综合物管费') ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance,case when a.OccurBalance >=0 then a.OccurBalance  else 0.00 end OccurBalance1, case when a.OccurBalance <0 then a.OccurBalance  else 0.00 end OccurBalance2, a.AfterBalance, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName,a.IsDayClosing, Convert(varchar(19),a.OperatorDate,120) OperatorDate, g.UserName,a.IsDayClosing ,convert(varchar(10),h.CalcStartDate,120) CalcStartDate ,convert(varchar(10),h.CalcEndDate,120) CalcEndDate 
";  
            return sql;
        }

        private string GetFromAndJoinSql()
        {
            // The house, payment, charge detail and standard are all left joins, so detail rows
            // without a linked payment still appear with null columns.
            string sql = @"from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID
left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID
left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode
left join CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID
left join System_Users g  with (nolock) on g.UserID = a.UserID
left join wygl_charge_chargepayment k  with (nolock) on a.chargepaymentid = k.id
left join wygl_charge_customerchargedetail h  with (nolock) on k.chargedetailid = h.id
left join wygl_charge_chargestandard j  with (nolock) on h.ChargeID = j.id
left join CRM_HouseInfo l  with (nolock) on l.ID = a.PrecinctID
";
            return sql;
        }

        private string GetWhereSql()
        {
            string sql = @"where isnull(a.IsCanceled,0) <> 1";
            return sql;
        }

        private string GetOrderSql()
        {
            // Uses the same ordering as the cached key query, so rows within a page keep the key
            // order.
            string sql = @"order by a.CustomerID, a.HouseID, a.ChargeItemID,Convert(varchar(19),a.OperatorDate,120),a.ID";
            return sql;
        }

        public override void SetWhereSql(string BindCondition)
        {
            // 解析查询条件
            Hashtable ht = new Hashtable();
            // Appends the parsed standard condition to the current WhereSql and collects named
            // values into ht.
            WhereSql = WhereSql + PaginationQuery.GetStandardWhereSql(BindCondition, out ht);

            // 组织查询条件

            if (ht.ContainsKey("HouseID"))
            {
                // Keeps the house and its descendants by checking whether its path plus its ID
                // contains |HouseID|.
                WhereSql = WhereSql + @" and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + Escape(ht["HouseID"]) + @"|%'
";
            }

            // Also excludes rows whose IsEnterAccount is 2, and limits rows to houses related to
            // this operator.
            WhereSql = WhereSql + @" and a.IsEnterAccount <> 2 and z.OperatorCode = '" + Escape(UserID) + @"'
";

            // Bounds must be exactly 10 characters. They are compared inclusively as yyyy-mm-dd
            // text against the formatted OperatorDate.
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

            DefineWhereSql(WhereSql);
        }

        #region  
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // The total count is the number of cached key rows, not the number of rows in the
            // returned page.
            DataTable dt = GetBufferKeyNew(Restart, BindCondition);
            TotalCount = dt.Rows.Count;

            // The text that GetStringArray returns for CurrPage and PageRows is spliced straight
            // into an in (...) list of IDs.
            string IDList = GetStringArray(dt, CurrPage, PageRows);
            string JoinWhere = "where a.ID in (" + IDList + ")" +
                Environment.NewLine;

            string sql = SelectDataSql + FromAndJoinSql + JoinWhere + OrderSql;
            DataTable res = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, res);
            // A code of zero or below raises the returned summary.
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return res;
        }

        /// <summary>
        /// With Restart, runs the filtered key query and caches the result. Otherwise it returns
        /// whatever table is cached under BusinessKey, without re-reading the database.
        /// </summary>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable res = new DataTable();
            if (Restart)
            {
                // 组织查询条件
                SetWhereSql(BindCondition);

                // 获取主键
                string sql = @"select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID, Convert(varchar(19), a.OperatorDate,120), a.ID
from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" +
WhereSql + @"
";
                // Sorts by customer, house, charge item, formatted time and ID, so page boundaries
                // are stable between calls.
                sql += "order by a.CustomerID, a.HouseID, a.ChargeItemID, Convert(varchar(19), a.OperatorDate,120), a.ID";

                // 执行读取主键操作
                ReturnCode rc = DataSource.Query(sql, null, res);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                // 缓存主键数据集
                DataBuffer.Instance.SetData(BusinessKey, res);
                // Also caches the key select, joins and where text under a second key.
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                res = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }

            return res;
        }

        /// <summary>
        /// Returns every matching row with no paging. IDs are first collected into a temporary
        /// table, and the data query selects by membership in it.
        /// </summary>
        public DataTable BindAllDataNew(string BindCondition)
        {
            DataTable dt = new DataTable();

            StringBuilder sql = new StringBuilder();

            // 将查询出的大数据集存放在临时表中。
            sql.AppendLine(GetBindAllSql(BindCondition));

            sql.AppendLine(SelectDataSql);
            sql.AppendLine(FromAndJoinSql);
            // An ID listed more than once in #TempID still returns each row once, because the
            // filter is membership.
            sql.AppendLine(@"where a.ID in (select ID from #TempID)");
            sql.AppendLine(OrderSql);
            // Drops the temporary table at the end of the batch, so the same connection can run
            // the batch again.
            sql.AppendLine(@"drop table #TempID");

            ReturnCode rc = DataSource.Query(sql.ToString(), null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt;
        }

        private string GetBindAllSql(string BindCondition)
        {
            // Rebuilds WhereSql from BindCondition before the text is embedded in the
            // temporary-table insert.
            SetWhereSql(BindCondition);
            // 定义查询主键SQL语句，将数据放入临时表中，返回ID
            string sql = @"select a.ID into #TempID 
from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" +
WhereSql + @"
";
            return sql;
        }
        #endregion

    }
}
