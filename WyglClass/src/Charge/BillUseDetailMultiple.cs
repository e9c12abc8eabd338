/*
 * Builds the SQL pieces for a paged query over used bill detail rows and passes them to the
 * PaginationQuery base through its Define methods in the constructor. Rows come from bill detail
 * joined to bill, customer, house, bill info, parameter, charge item and subject tables, keep only
 * used bills, and are sorted by bill number. SetWhereSql then adds house, year-month and
 * department filters from a bind condition and redefines the where clause. SetManageDepartmentsID
 * must run before SetWhereSql for the department filter to apply.
 */
using System;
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



namespace WyglClass.Charge
{
    /// <summary>
    /// 收费明细查询
    /// </summary>
    public class BillUseDetailMultiple : PaginationQuery
    {
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }
        /// <summary>
        /// Empty by default, which turns the department filter off; the SQL splits the value on
        /// commas.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;
        public BillUseDetailMultiple(string SessionID)
        {
            // Session "abc" gives the key "abc_PRIMARYBUFFERKEY", so each session has its own key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            return "select distinct a.ID, b.BillNum\r\n";
        }

        private string GetSelectDataSql()
        {
            // BillContent uses Content when it is non-empty; otherwise it builds "subject[charge
            // item] 金额：fund" from the joined names and the detail amount.
            return "select distinct a.ID, c.CustomerName, b.BillNum, case b.IsCheck when 1 then '是' else '否' end IsCheckName , b.BillFund TotalFund, g.ParamValueName BillTypeName, BillContent = case len(isnull(Content,'')) when 0 then i.SubjectName + '[' + h.ChargeItemName + '] 金额：' + Convert(varchar(20),a.BillFund) else Content end, a.BillFund\r\n";
        }

        private string GetFromAndJoinSql()
        {
            return "from Bill_BillUsedDetail a WITH(NOLOCK) \r\nleft join Bill_BillUsed b WITH(NOLOCK) on b.ID = a.BillUsedID\r\nleft join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) on c.ID = a.CustomerID\r\nleft join CRM_HouseInfo e WITH(NOLOCK) on e.ID = a.HouseID\r\nleft join Bill_BillInfoDetail f WITH(NOLOCK) on f.ID = b.BillDetailID\r\nleft join System_ParamValue g WITH(NOLOCK) on g.ParamTypeID = '30350005' and g.ParamValue = f.BillType\r\nleft join Wygl_Charge_ChargeItem h WITH(NOLOCK) on h.ID = a.ChargeItemID\r\nleft join Wygl_Charge_SysSubject i WITH(NOLOCK) on i.SubjectCode = a.SubjectCode\r\n";
        }

        private string GetWhereSql()
        {
            return "where b.IsUsed = 1 ";
        }

        private string GetOrderSql()
        {
            return " order by b.BillNum";
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes, so "O'Neil" becomes "O''Neil" and stays inside its SQL
            // literal.
            return value.Replace("'", "''");
        }

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable ht = new Hashtable();
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out ht);
            //房屋ID
            if (ht.ContainsKey("HouseID"))
            {
                // Matches "|id|" against the house's ancestor chain plus its own ID, so the house
                // itself and rows whose AncestorID lists it both pass.
                WhereSql += " and e.AncestorID + Convert(varchar(20),e.ID) + '|' like '%|" + SqlText(ht["HouseID"].ToString()) + "|%'\r\n";
            }
            //年月
            if (ht.ContainsKey("YearMonth"))
            {
                // Style 120 cut to seven characters keeps only the year and month, so YearMonth
                // must be in the form yyyy-MM.
                WhereSql += " and Convert(varchar(7),b.UsedDate,120) = '" + SqlText(ht["YearMonth"].ToString()) + "'\r\n";
            }
            //权限管理过滤
            if (this.ManageDepartmentsID.Length > 0)
            {
                WhereSql += " and b.DrawDepartmentID in (SELECT F1 FROM dbo.f_splitstr('" + SqlText(ManageDepartmentsID) + "',',')) \r\n";
            }
            DefineWhereSql(WhereSql);
        }
    }
}
