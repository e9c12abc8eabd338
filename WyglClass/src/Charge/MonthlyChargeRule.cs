/*
 * Stores and reads monthly billing rules kept one row per house, along with the charge items and
 * per-month settings tied to them. SaveMonthlyChargeRule turns a Hashtable of column names and
 * values into a single parameterized upsert keyed on HouseID. The readers share QueryByHouse,
 * which binds the house ID and returns a table, and IsNatural reads the stored rule to answer
 * whether bills follow calendar months.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// 月度账单规则设置（金蝶K3接口，页面 FinancialInterface/K3/MonthlyChargeRuleSet 调用）
    /// 规则按房间（管理处）保存：Wygl_Charge_MonthlyChargeRule 一行一房间；
    /// 规则的收费项目：规则行的 ChargeItemIDs（逗号分隔）；按月配置：Wygl_Charge_MonthlyChargeRuleMonthConfig
    /// </summary>
    public static class MonthlyChargeRule
    {
        /// <summary>
        /// 保存月度账单规则：Hashtable 的键为列名，须含 HouseID；已有该房间的规则则修改，否则新增
        /// </summary>
        public static ReturnCode SaveMonthlyChargeRule(Hashtable ht)
        {
            // HouseID is taken out before the column lists are built and ID is dropped, so neither
            // lands in the SET list; HouseID is bound on its own as @HouseID.
            long houseID = PublicFuction.CNullToInt64(ht["HouseID"]);
            ht.Remove("HouseID");
            ht.Remove("ID");
            // These two entries are always added, so the SET list is never empty when its trailing
            // comma is cut.
            ht["UpdateUserID"] = SystemUsers.UserID;
            ht["UpdateDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            StringBuilder setList = new StringBuilder();
            StringBuilder colList = new StringBuilder("HouseID");
            StringBuilder valList = new StringBuilder("@HouseID");
            int paramIndex = 0;
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Parameter names follow the enumeration order, so each column in the SET, column
                // and value lists pairs with the same @P number even though Hashtable order is not
                // fixed.
                string paramName = "@P" + paramIndex++;
                // Column names are bracketed with ] doubled, e.g. the key a]b becomes [a]]b].
                string column = "[" + enumerator.Key.ToString().Replace("]", "]]") + "]";
                setList.Append(column + "=" + paramName + ",");
                colList.Append("," + column);
                valList.Append("," + paramName);
                // Every value is sent as VarChar text through CNullToStr, and SQL Server converts
                // it to the column type.
                paramList.addParameter(paramName, SqlDbType.VarChar, 0, PublicFuction.CNullToStr(enumerator.Value));
            }
            setList.Remove(setList.Length - 1, 1);

            // The existence check and the update or insert run as one statement text.
            string strSql = "if exists(select 1 from Wygl_Charge_MonthlyChargeRule where HouseID=@HouseID)\n"
                + " update Wygl_Charge_MonthlyChargeRule set " + setList + " where HouseID=@HouseID\n"
                + "else\n"
                + " insert into Wygl_Charge_MonthlyChargeRule(" + colList + ") values(" + valList + ")";
            return DataSource.Execute(strSql, paramList);
        }

        /// <summary>
        /// 得到房间的月度账单规则
        /// </summary>
        public static DataTable GetMonthlyChargeRule(long houseID)
        {
            return QueryByHouse("select a.* from Wygl_Charge_MonthlyChargeRule a with(nolock) where a.HouseID=@HouseID", houseID);
        }

        /// <summary>
        /// 得到房间月度账单规则的收费项目（保存时记在规则的 ChargeItemIDs）
        /// </summary>
        public static DataTable GetMonthlyChargeItem(long houseID)
        {
            // Commas are added on both sides before matching, so an ID is found only as a whole
            // list entry; e.g. ChargeItemIDs "3,15" matches items 3 and 15 but not 1 or 5.
            return QueryByHouse(@"select a.HouseID,b.ID as ChargeItemID,b.ChargeItemName from Wygl_Charge_MonthlyChargeRule a with(nolock)
                                  inner join Wygl_Charge_ChargeItem b with(nolock) on charindex(','+cast(b.ID as varchar(20))+',',','+a.ChargeItemIDs+',')>0
                                  where a.HouseID=@HouseID", houseID);
        }

        /// <summary>
        /// 得到房间月度账单规则的按月配置
        /// </summary>
        public static DataTable GetMonthlyChargeRuleMonthConfig(long houseID)
        {
            // Month rows come back ordered by MonthNum.
            return QueryByHouse("select a.* from Wygl_Charge_MonthlyChargeRuleMonthConfig a with(nolock) where a.HouseID=@HouseID order by a.MonthNum", houseID);
        }

        /// <summary>
        /// 房间的账单是否按自然月出：是 "1"，否 "0"
        /// </summary>
        public static string IsNatural(long houseID)
        {
            DataTable dt = GetMonthlyChargeRule(houseID);
            // "0" is returned when there is no rule, the column is absent, or the value is
            // anything other than 1.
            if (dt.Rows.Count > 0 && dt.Columns.Contains("IsNatural") && PublicFuction.CNullToInt(dt.Rows[0]["IsNatural"]) == 1)
            {
                return "1";
            }
            return "0";
        }

        private static DataTable QueryByHouse(string strSql, long houseID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paramList, dt);
            return dt;
        }
    }
}
