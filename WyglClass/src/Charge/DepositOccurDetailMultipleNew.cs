/*
 * Builds SQL for deposit movement rows, including bill numbers, precinct names and remarks, and
 * runs it in several ways. Paging needs GetBufferKeyNew with Restart true first: it applies the
 * SetWhereSql filters, runs the key query and caches the keys under the session's buffer key.
 * BindDataNew then turns those keys into one page of data. BindAllDataNew and GetSquareBalanceList
 * wrap GetBindAllSql in a recursive CTE that walks from the operator's houses down to all their
 * descendants. When role rights apply, each key query keeps only the charge items granted to the
 * logged-in user's roles.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 押金发生明细
    /// </summary>
    public class DepositOccurDetailMultipleNew : PaginationQuery
    {
        bool IsHasHouse = false;
        public DepositOccurDetailMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;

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
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeID
";
            return sql;
        }

        //取要读取的数据SQL
        private string GetSelectDataSql()
        {
            // ReportHouseName drops the text up to the first '>'. For example, A>B>C has '>' at
            // position 2, so it gives 3 characters from position 3, B>C. A name without '>' gives
            // charindex 0 and stays whole. Here the date is cut to 10 characters, so it has no
            // time part.
            string sql = @"select distinct a.ID, a.CustomerID, a.ChargeID, b.CustomerName, f.HouseName, substring(f.HouseName, charindex('>',f.HouseName) + 1, len(f.HouseName) - charindex('>',f.HouseName)) ReportHouseName, d.ParamValueName ChargeItemName, c.ParamValueName SquareTypeName, e.SubjectName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, Convert(varchar(10),a.OperatorDate,120) OperatorDate, g.UserName, a.MainID, n.BillNum, h.HouseName PrecinctName,a.Remark
";
            return sql;
        }

        //取SQL语句的主表和连接部分
        private string GetFromAndJoinSql()
        {
            // The l, m and n joins reach the bill number through the link rows for this table, so
            // a detail row appears once for each distinct BillNum. The aliases y and z, which
            // SetWhereSql filters on, are defined in the key queries of GetBufferKeyNew and
            // GetBindAllSql, not here.
            string sql = @"from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID
left join System_ParamValue d  with (nolock) on d.ParamTypeID = '30350004' and d.ParamValue = a.ChargeID
left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode
left join CRM_HouseInfo f  with (nolock) on f.ID = a.HouseID
left join System_Users g  with (nolock) on g.UserID = a.UserID
left join CRM_HouseInfo h  with (nolock) on h.ID = a.PrecinctID
left join Bill_BillDetailBusiness l  with (nolock) on l.TableName = 'Wygl_Charge_ChargeDepositDetail' and l.BusinessID = a.ID
left join Bill_BillUsedDetail m  with (nolock) on m.ID = l.BillDetailID
left join Bill_BillUsed n  with (nolock) on n.ID = m.BillUsedID
";
            return sql;
        }

        //取SQL语句的Where从句
        private string GetWhereSql()
        {
            string sql = @"where isnull(a.IsCanceled, 0) <> 1";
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

            // IsHasHouse records that a house filter was given. Like the date filters, the house
            // filter appends to WhereSql, which the key queries then use.
            if (hashtable.ContainsKey("HouseID"))
            {
                IsHasHouse = true;
                WhereSql += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + hashtable["HouseID"].ToString().Replace("'", "''") + @"|%'
";
            }

            // A date counts only when it is exactly 10 characters, matching the yyyy-mm-dd text of
            // style 120 cut to varchar(10). Single quotes are doubled so the value stays inside
            // the literal.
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

        /// <summary>
        /// Returns the standard condition plus the date range as a string, without the house
        /// filter. The local WhereSql shadows the field, so the query's where clause is not
        /// changed.
        /// </summary>
        public string SetBaseWhereSql(string BindCondition)
        {
            string WhereSql = string.Empty;
            System.Collections.Hashtable hashtable;

            WhereSql += GetStandardWhereSql(BindCondition, out hashtable);
            if (hashtable.ContainsKey("BeginDate") && hashtable["BeginDate"].ToString().Length == 10)
            {
                WhereSql += @"and Convert(varchar(10),a.OperatorDate,120) >= '" + hashtable["BeginDate"].ToString().Replace("'", "''") + @"'
";
            }

            if (hashtable.ContainsKey("EndDate") && hashtable["EndDate"].ToString().Length == 10)
            {
                WhereSql += "and Convert(varchar(10),a.OperatorDate,120) <= '" + hashtable["EndDate"].ToString().Replace("'", "''") + @"'
";
            }

            return WhereSql;
        }


        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {

            DataTable dt = this.GetBufferKeyNew(Restart, BindCondition);
            // TotalCount counts every cached key across all pages, not just the rows of this page.
            TotalCount = dt.Rows.Count;

            // The page query reuses the select and join text but swaps the where clause for the
            // IDs that GetStringArray picks for this page. The SetWhereSql filters therefore act
            // only through the cached keys.
            string endWhereSql = "where a.ID in (" + GetStringArray(dt, CurrPage, PageRows) + ")\r\n";
            var query = new ChargeDepositMultipleNew();
            // The ChargeDepositMultipleNew instance exists only to ask whether role rights apply.
            // The filter then uses SystemUsers.UserID, not the UserID passed to the constructor.
            if (query.NeedRoleRight())
            {
                endWhereSql += $" and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = {SystemUsers.UserID})) \n";
            }
            string sql = SelectDataSql + FromAndJoinSql + endWhereSql + OrderSql;
            DataTable Data = new DataTable();
            ReturnCode rtn = DataSource.Query(sql, null, Data);
            if (!(rtn.Code > 0))
                throw new Exception(rtn.Summary);

            return Data;
        }

        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable dt = new DataTable();
            // When Restart is false, the cached table is returned. The as cast gives null if no
            // DataTable is stored under the key, so a session's first call needs Restart true.
            if (Restart)
            {

                // SetWhereSql must run before the text is built, because WhereSql is appended to
                // it. The joins here define y and z, which that clause refers to.
                SetWhereSql(BindCondition);
                string sql = @"select distinct a.ID, a.CustomerID, a.ChargeID
from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
" + WhereSql + "\r\n";
                var query = new ChargeDepositMultipleNew();

                if (query.NeedRoleRight())
                {
                    sql += $" and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = {SystemUsers.UserID})) \n";
                }

                sql += @"order by a.CustomerID, a.ChargeID";

                ReturnCode rtn = DataSource.Query(sql, null, dt);
                if (!(rtn.Code > 0))
                    throw new Exception(rtn.Summary);

                // The key table and the condition text are cached side by side, under the business
                // key and under the business key plus _CONDITION.
                DataBuffer.Instance.SetData(BusinessKey, dt);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                dt = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dt;
        }

        public DataTable BindAllDataNew(string BindCondition)
        {
            DataTable Data = new DataTable();
            // long.Parse throws on a UserID that is not a number.
            long operatorCode = long.Parse(UserID);
            // The leading semicolon ends any previous statement, as a T-SQL with clause needs. The
            // CTE starts from the houses linked to the operator and adds children recursively.
            // Every matching row is returned, with no paging.
            string sql = $@";with cte as(
	select ID,ParentID from CRM_HouseInfo  with (nolock) where ID in(select HouseID from CRM_OperatorHouse  with (nolock) where OperatorCode = {operatorCode})
	union all
	select b.ID,b.ParentID from CRM_HouseInfo b with (nolock) 
	inner join cte c on b.ParentID = c.ID
)
" + this.SelectDataSql + FromAndJoinSql + "where a.ID in (\r\n" + GetBindAllSql(BindCondition) + ")\r\n" + OrderSql;
            ReturnCode rtn = DataSource.Query(sql, null, Data);
            if (!(rtn.Code > 0))
                throw new Exception(rtn.Summary);

            return Data;
        }


        /// <summary>
        /// 明细统计数据
        /// </summary>
        public DataTable GetSquareBalanceList(string BindCondition)
        {

            // Despite its name, dt holds SQL text: the data query joined to the temp ID table. It
            // serves below as the detail side of the result.
            var dt = SelectDataSql + FromAndJoinSql + "inner join #tempId t on t.ID = a.ID\r\n";
            long operatorCode = long.Parse(UserID);

           // The temp table has to exist before the CTE fills it. Once filled, the index on ID
           // speeds the two joins against it, and the table is dropped at the end of the batch.
           var sql = $@"
                    create table #tempId(
	                    ID		bigint
                    )
                    ;with cte as(
	                    select ID,ParentID from CRM_HouseInfo  with (nolock) where ID in(select HouseID from CRM_OperatorHouse  with (nolock) where OperatorCode = {operatorCode})
	                    union all
	                    select b.ID,b.ParentID from CRM_HouseInfo b with (nolock) 
	                    inner join cte c on b.ParentID = c.ID
                    )
                    insert into #tempId
                    {GetBindAllSql(BindCondition)}
                    CREATE INDEX idx_tempId_ID ON #tempId(ID)
                    SELECT * FROM (
                    SELECT
                        a.ID AS PrecinctID,a.HouseName,
	                    STUFF(
	                    (
		                    SELECT ' ' + subTitle.SquareBalance FROM 
			                    (
				                    SELECT a.PrecinctID, c.ParamValueName+ ':' + CONVERT(VARCHAR(10),SUM(a.OccurBalance)) AS SquareBalance
				                    from Wygl_Charge_ChargeDepositDetail a
				                    left join Wygl_Tenement_CustomerInfo b on b.ID = a.CustomerID
				                    left join System_ParamValue c on c.ParamTypeID = '30350002' and c.ParamValue = a.SquareTypeID
				                    LEFT JOIN dbo.CRM_HouseInfo d ON d.ID = a.PrecinctID
                                    inner join #tempId t on t.ID = a.ID
				                    GROUP BY a.PrecinctID, c.ParamValueName,c.OrderId
			                    ) as subTitle
		                    WHERE subTitle.PrecinctID = a.ID FOR XML PATH('')
	                    ),
                    1, 1, '') AS SquareBalance
                    FROM dbo.CRM_HouseInfo a
                    WHERE a.ResKind = 1
                    GROUP BY a.ID,a.HouseName
                    ) t
                    LEFT JOIN (
                        {dt}
                    ) t1 ON t1.PrecinctName = t.HouseName 
                    WHERE t.SquareBalance IS NOT NULL
                    order by t1.CustomerID, t1.ChargeID
                    drop table #tempId";

            // For each precinct (ResKind 1), FOR XML PATH joins the space-prefixed entries of
            // SquareTypeName:sum and STUFF removes the first character. For example, A:100 and
            // B:50 give A:100 B:50. Precincts with no matching detail rows get null and are
            // dropped. Detail rows attach by matching PrecinctName to the house name.
            DataTable Data = new DataTable();
            ReturnCode rtn = DataSource.Query(sql, null, Data);

            return Data;
        }


        private string GetBindAllSql(string BindCondition)
        {
            // SetWhereSql runs first so that WhereSql holds the filters before it is appended
            // below.
            SetWhereSql(BindCondition);

            // The alias z here is the CTE named cte that the caller defines, so this SQL works
            // only inside a statement that defines it.
            string sql = @"select distinct a.ID
from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
inner join cte z on z.ID =y.ID
" + WhereSql + "\r\n";
            var query = new ChargeDepositMultipleNew();
            if (query.NeedRoleRight())
            {
                sql += $" and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = {SystemUsers.UserID})) \n";
            }

            return sql;
        }


        /// <summary>
        /// Passes the filters to the stored procedure as typed parameters, together with the
        /// logged-in user's ID from SystemUsers, and returns whatever rows the procedure produces.
        /// </summary>
        public DataTable GetDepositOccurDetail(long HouseID, string BeginDate, string EndDate, long ChargeID, string CustomerName, int PrintType)
        {
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();

            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            parameterList.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            parameterList.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            parameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            parameterList.addParameter("@CustomerName", SqlDbType.VarChar, 0, CustomerName);
            parameterList.addParameter("@PrintType", SqlDbType.Int, 0, PrintType);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable Data = new DataTable();

            DataSource.RunProc("Charge_Deposit_DepositOccurDetail", parameterList, Data);

            return Data;
        }

        /// <summary>
        /// Unlike GetDepositOccurDetail, HouseID goes in as text, and the query takes one
        /// OperatorDate plus SubtractType in place of a date range.
        /// </summary>
        public DataTable GetDepositBalanceDetail(string HouseID, string OperatorDate, long ChargeID, string CustomerName, string SubtractType)
        {
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();

            parameterList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            parameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            parameterList.addParameter("@CustomerName", SqlDbType.VarChar, 0, CustomerName);
            parameterList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate);
            parameterList.addParameter("@SubtractType", SqlDbType.VarChar, 0, SubtractType);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable Data = new DataTable();

            DataSource.RunProc("Charge_Deposit_DepositBalanceDetail2", parameterList, Data);

            return Data;
        }
    }
}
