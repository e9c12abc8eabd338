/*
 * Lists, adds, updates and deletes consumption card rows in Card_ConsumeCard by building SQL text
 * and running it through the inherited DataSource. Query joins lookup tables for display names
 * and, when the session user ID is anything but "1", limits rows to precincts reachable from the
 * operator's houses. Add and Update quote text with SqlText, check numbers with SqlNumber and wrap
 * each statement in an explicit transaction. Delete reports how many rows it actually removed.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.ConsumeCard
{
    public class ConsumeCard : BelleRia.BusinessBase
    {
        public ConsumeCard():base("Card_ConsumeCard")
        { }
        /// <summary>
        /// 根据条件查询物品
        /// </summary>
        /// <param name="strWhere">查询条件</param> 
        /// <returns>DataTable</returns>
        public DataTable Query(string strWhere)
        {
            string sql = "";
       
            #region 使代理用户只能查询他所属楼盘
            // The same session check runs three times so the temp table is created, joined and
            // dropped only for restricted users; all three pieces go into one batch, which keeps
            // #TempHouseID visible to the SELECT.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // The recursive CTE starts from the houses linked to the operator and climbs
                // ParentID, so every ancestor of an assigned house is allowed too. The extra
                // "select 0" admits cards whose PrecinctID is null, because the later join maps
                // null to 0.
                sql = sql + " create table #TempHouseID (ID bigint)   " +
                           ";WITH cte AS" +
                            "\t( SELECT h.ID,h.ParentID FROM dbo.CRM_HouseInfo h with (nolock)  inner join    " +
                                        "CRM_OperatorHouse o  with (nolock)  on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID +
                    "\tUNION ALL" +
                    "\tSELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b  with (nolock)  INNER JOIN cte c ON b.ID = c.ParentID" +
                    "\t)     insert  #TempHouseID select ID from  cte  union select 0    ";
            }
            #endregion


            sql = sql + " SELECT A.*,B.ParamValueName as CardCatalogName,C.ParamValueName as UnitName,D.ChargeItemName,E.UserName as CreateUserName,F.UserName as UpdateUserName " +
                    ",isnull(G.ResName,'') as PrecinctName \r\n" +
                    " FROM [Card_ConsumeCard] A  with (nolock) \r\n" +
                    " LEFT JOIN [System_ParamValue] B  with (nolock) ON A.CardCatalog=B.ParamValueID AND B.[ParamTypeID]='3060' \r\n" +
                    " LEFT JOIN [System_ParamValue] C  with (nolock) ON A.Unit=C.ParamValueID AND C.[ParamTypeID]='3070' \r\n" +
                    " LEFT JOIN [Wygl_Charge_ChargeItem] D  with (nolock) ON A.ChargeItemID=D.ID \r\n" +
                    " LEFT JOIN [System_Users] E  with (nolock) ON A.CreateUserID=E.UserID \r\n" +
                    " LEFT JOIN [System_Users] F  with (nolock) ON A.UpdateUserID=F.UserID \r\n" +
                    " LEFT JOIN [CRM_HouseInfo] G with (nolock)  ON A.PrecinctID=G.ID \r\n";

            #region 使代理用户只能查询他所属楼盘
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // An inner join here drops every card whose precinct is not in the allowed set.
                sql = sql + "inner JOIN #TempHouseID  cte on cte.ID = isnull(a.PrecinctID,0)\r\n";
            }
            #endregion

            // "1=1" lets strWhere be appended as is, so callers must begin it with a connector
            // such as " AND ..."; a null strWhere adds no filter.
            sql = sql + " Where 1=1 ";
            if (strWhere!=null)
            {
                sql = sql + strWhere;
            }
            sql = sql + " Order By A.ID ";

            #region 使代理用户只能查询他所属楼盘
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql = sql + " drop table #TempHouseID ";
            }
            #endregion
            // The DataTable is filled by DataSource.Query and returned even when no rows match.
            DataTable TargetTable = new DataTable();
            DataSource.Query(sql, null, TargetTable);
            return TargetTable;
        }
        /// <summary>
        /// 添加物品
        /// </summary>
        /// <returns></returns>
        public int AddConsumeCard(string CardName, string  CardCatalog , string  Amount,string  Unit,
                                   string  Price ,string  Balance, string  ValidMonth , string ChargeItem,string Remark, string CreateUserID, string UpdateUserID,string PrecinctID)
        {
            // A null text argument becomes '' in the statement, since C# treats a null string as
            // empty when concatenating. A number argument of "null" stores SQL NULL in that
            // column.
            string strSql = "INSERT INTO Card_ConsumeCard(CardCatalog,CardName,Amount,Unit,Price,Balance,ValidMonth,ChargeItemID,CreateUserID," +
            "UpdateUserID,Remark,PrecinctID) VALUES('"+SqlText(CardCatalog)+"','" + SqlText(CardName) + "',"+SqlNumber(Amount)+",'"+SqlText(Unit)+"',"+SqlNumber(Price)+"," + SqlNumber(Balance) + "," + SqlNumber(ValidMonth) + "," + SqlNumber(ChargeItem) + "," +
            SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'"+SqlText(Remark)+"',"+SqlNumber(PrecinctID)+")";
            // Wrapping in BEGIN/COMMIT runs the statement as one explicit transaction in the same
            // batch.
            string sql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            return DataSource.Execute(sql, null).Code;
        }
        /// <summary>
        /// 更新物品
        /// </summary>
        /// <returns></returns>
        public int UpdateConsumeCard(string ID,string CardName, string CardCatalog, string Amount, string Unit,
                                   string Price, string Balance, string ValidMonth, string ChargeItem, string Remark,string UpdateUserID,string UpdateDate,string PrecinctID)
        {
            // UpdateDate is written as a quoted string, so SQL Server must be able to convert its
            // text to the column's type.
            string strSql = " UPDATE Card_ConsumeCard SET CardCatalog='" + SqlText(CardCatalog) + "',CardName='" + SqlText(CardName) + "',Amount=" + SqlNumber(Amount) + ",Unit='" + SqlText(Unit) + "'," +
            "Price=" + SqlNumber(Price) + ",Balance=" + SqlNumber(Balance) + ",ValidMonth=" + SqlNumber(ValidMonth) + ",ChargeItemID=" + SqlNumber(ChargeItem) + ",Remark='" + SqlText(Remark) + "'," +
            "UpdateUserID=" + SqlNumber(UpdateUserID) + ",UpdateDate='" + SqlText(UpdateDate) + "',PrecinctID=" + SqlNumber(PrecinctID) + " WHERE ID=" + SqlNumber(ID);
            string sql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            return DataSource.Execute(sql, null).Code;
        }
        /// <summary>
        /// 删除物品
        /// </summary>
        /// <returns></returns>
        public int DeleteConsumeCard(string ID)
        {
            string ids = SqlNumberList(ID);
            // The count is taken before and after the delete, and the difference is the number of
            // rows removed. For ids "3,5,9" where only 3 and 5 exist: 2 before, 0 after, so 2 is
            // returned.
            string sql = " declare @count int  Select @count= Count(*) From Card_ConsumeCard Where ID IN( " + ids + ") \n Delete Card_ConsumeCard Where  ID IN( " + ids + ") \n ";
            sql = sql + " Select @count=@count-Count(*)  From Card_ConsumeCard Where ID IN( " + ids + ") \n";
            sql += " SELECT @count";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside its string literal, so "it's" becomes
        /// "it''s".
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // The trimmed text, not the parsed decimal, is returned, so " 12.5 " gives "12.5" and
            // "1e3" stays in exponent form.
            string text = value == null ? "" : value.Trim();
            decimal number;
            // Float style accepts a sign, a decimal point and an exponent but not thousands
            // separators, so "1,000" throws. Empty text and values beyond decimal's range, such as
            // "1e400", also fail to parse and throw.
            if (text.Equals("null", StringComparison.OrdinalIgnoreCase)
                || decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return text;
            }
            throw new ArgumentException("Invalid numeric value.", "value");
        }

        private static string SqlNumberList(string value)
        {
            // Each comma-separated part is checked on its own, so "3, 5" becomes "3,5", while an
            // empty ID or a trailing comma leaves an empty part and throws.
            string[] parts = (value ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = SqlNumber(parts[i]);
            }
            return string.Join(",", parts);
        }
    }
}
