/*
 * Builds a paged list of bill purchase batches from Bill_BillInfo with the buyer's name,
 * optionally limited to batches whose buyer has rights in one of the managed departments. The
 * constructor stores the user and the department list on the base before building the WHERE
 * clause, because GetWhereSql reads that list. It uses a caller-supplied sort only when the sort
 * passes a column-list pattern check. SetWhereSql later adds the standard bind conditions.
 */
using System          ;
using System.Linq     ;
using System.Web      ;
using System.Collections;
using System.Text.RegularExpressions;

using BelleRia     ;
using BelleRia.Ado ;

namespace WyglClass.Charge
{
    public class BillInfoMultiple : PaginationQuery
	{
		/// <summary>
        /// 票据采购详细情况
		/// </summary>
		/// <param name="SessionID"></param>
		/// <param name="UserID"></param>
		/// <param name="ManageDepartmentsID"></param>
		/// <param name="orderKey"></param>
        public BillInfoMultiple(string SessionID, string UserID, string ManageDepartmentsID, string orderKey)
		{
            base.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
			base.DefineSelectKeySql(GetSelectKeySql());
            base.DefineSelectDataSql(GetSelectDataSql());
            base.DefineFromAndJoinSql(GetFromAndJoinSql());
            base.SetUserID(UserID);
            // This must be assigned before GetWhereSql runs, because that method reads it.
            base.ManageDepartmentsID = ManageDepartmentsID;
            base.DefineWhereSql(GetWhereSql());
            base.DefineOrderSql(GetOrderSql(orderKey));
		}

        private string GetSelectKeySql()
        {
            return "select  DISTINCT a.ID\r\n";
        }

        private string GetSelectDataSql()
        {
            return "select  DISTINCT a.ID, a.BatchCode, a.BatchName, Convert(varchar(10),a.BuyDate,120) BuyDate, b.UserName, a.FromCompany\r\n";
        }

        private string GetFromAndJoinSql()
        {
            return "from Bill_BillInfo a  with (nolock) \r\nleft join System_Users b  with (nolock) on b.UserID = a.UserID\r\nLEFT JOIN dbo.Bill_BillInfoDetail d  with (nolock) ON a.ID = d.BillID \r\nleft join System_UserDepartmentRight m  with (nolock) on m.UserID = a.UserID\r\n";
        }

        private string GetWhereSql()
        {
            string sql = "where 1 = 1 ";
            //增加对部门的过滤
            if (!string.IsNullOrEmpty(base.ManageDepartmentsID))
            {
                // The list is passed as one quoted string to dbo.f_splitstr, which splits it on
                // commas in SQL. Quotes inside the list are doubled so they stay within the
                // literal.
                sql += " and m.DepartmentID in (SELECT F1 FROM dbo.f_splitstr('" + (base.ManageDepartmentsID.Replace("'", "''")) + "',','))"; 
            }

            return sql;
        }

        /// <summary>
        /// Builds LIKE tests on c.ManageDepartmentsID joined by " or ". For "2,5" it yields two
        /// tests, one matching "%,2,%" and one matching "%,5,%", and an empty list gives an empty
        /// string.
        /// </summary>
        private string GetGrandSql()
        {
            string sql = string.Empty;
            if (base.ManageDepartmentsID.Length>0)
            {
                string[] departments = base.ManageDepartmentsID.Split(',');
                for (int i = 0; i < departments.Length; i++)
                {
                    sql += "',' + Replace(c.ManageDepartmentsID,'''','') + ',' like '%," + departments[i].Replace("'", "") + ",%'";
                    if (i < departments.Length - 1)
                    {
                        sql += " or ";
                    }
                }
            }
            return sql;
        }

        private string GetOrderSql()
        {
            return "\r\norder by a.ID desc";
        }

        private string GetOrderSql(string orderKey)
        {
            // A custom sort is used only when it looks like a plain column list, with a.ID desc
            // kept as the final tie-breaker. Anything else falls back to the default order.
            if (!string.IsNullOrEmpty(orderKey) && IsOrderKeyList(orderKey))
            {
                return "\r\norder by " + orderKey + " ,a.ID desc";
            }
            return GetOrderSql();
        }

        private static bool IsOrderKeyList(string orderKey)
        {
            // One column is a name or a [bracketed] name, optionally dotted and optionally
            // followed by asc or desc. "a.BuyDate desc, [BatchName]" matches, while text
            // containing quotes, parentheses or semicolons does not.
            const string column = @"(\w+|\[\w+\])(\.(\w+|\[\w+\]))*(\s+(asc|desc))?";
            return Regex.IsMatch(orderKey, @"^\s*" + column + @"\s*(,\s*" + column + @"\s*)*$", RegexOptions.IgnoreCase);
        }
        
        public override void SetWhereSql(string BindCondition)
		{
			Hashtable  mHashTable  = new Hashtable();
			// Only the standard conditions parsed from BindCondition are appended here.
			WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition,out mHashTable);
            base.DefineWhereSql(WhereSql);
		}
    }
}
