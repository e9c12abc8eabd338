/*
 * Builds a paged query over bill draw records (Bill_BillDraw), joined to their bill detail, batch,
 * users, department and used-bill rows. The constructor hands fixed SELECT, FROM/JOIN, WHERE and
 * ORDER fragments to the PaginationQuery base. SetWhereSql then appends filters from the bound
 * condition and from the department list set through SetManageDepartmentsID, so that setter must
 * run before SetWhereSql to take effect.
 */
using System;
using System.Collections;

namespace WyglClass.Charge
{
    public class SalesBillDrawInfoMuitiple : BelleRia.PaginationQuery
    {
        /// <summary>
        /// Comma-separated department IDs, pasted verbatim into an IN list; when left empty, no
        /// department filter is added.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;
        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }
        public SalesBillDrawInfoMuitiple(string SessionID)
        {
            // The key is scoped per session by appending a fixed suffix to the session ID.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }
        private string GetSelectKeySql()
        {
            return @"select distinct a.ID
";
        }
        private string GetSelectDataSql()
        {
            // distinct is needed because the join to Sales_Bill_BillUsed can yield one row per
            // used bill for the same draw.
            return @"select distinct a.ID, c.BatchName, b.BillDetailName, Convert(varchar(10),a.DrawDate,120) DrawDate, d.UserName DealUserName, e.DepartmentName DrawDepartmentName, f.UserName DrawUserName, '从['+b.CNPrefix+'' + b.FromNum + ']到['+b.CNPrefix+'' + b.ToNum+']' FromToNum, a.DrawNum, a.SubjectCode,a.Remark,b.BillCode
";
        }
        private string GetFromAndJoinSql()
        {
            return @"from Bill_BillDraw a with (nolock) 
left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID
left join Bill_BillInfo c with (nolock)  on c.ID = b.BillID
left join System_Users d with (nolock)  on d.UserID = a.DealUserID
left join System_Department e  with (nolock) on e.DepartmentID = a.DrawDepartmentID
left join System_Users f  with (nolock) on f.UserID = a.DrawUserID
LEFT JOIN [Sales_Bill_BillUsed] g  with (nolock) ON g.[BillDetailID] = b.id 
";
        }
        private string GetWhereSql()
        {
            // Starting with 1 = 1 lets every filter added in SetWhereSql begin with and.
            return @"where 1 = 1 ";
        }
        private string GetOrderSql()
        {
            return @"";
        }
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable hashTable;
            // GetStandardWhereSql also outputs the condition values as a Hashtable, and the key
            // checks below read from it.
            WhereSql += GetStandardWhereSql(BindCondition, out hashTable);

            if (hashTable.ContainsKey("BeginBillNum"))
            {
                // Single quotes are doubled so the value stays inside its SQL string literal.
                WhereSql += " and g.BillNum >= '" + hashTable["BeginBillNum"].ToString().Replace("'", "''") + @"'
";
            }
            if (hashTable.ContainsKey("EndBillNum"))
            {
                WhereSql += " and g.BillNum <= '" + hashTable["EndBillNum"].ToString().Replace("'", "''") + @"'
";
            }
            if (hashTable.ContainsKey("BeginDate"))
            {
                // Style 120 renders the date as yyyy-mm-dd text, so the string comparison follows
                // date order when the bound values use that same format.
                WhereSql += " and Convert(varchar(10),a.DrawDate,120) >= '" + hashTable["BeginDate"].ToString().Replace("'", "''") + @"'
";
            }
            if (hashTable.ContainsKey("EndDate"))
            {
                WhereSql += " and Convert(varchar(10),a.DrawDate,120) <= '" + hashTable["EndDate"].ToString().Replace("'", "''") + @"'
";
            }
            if (ManageDepartmentsID.Length > 0)
            {
                WhereSql += " and a.DrawDepartmentID in (" + ManageDepartmentsID + @")
";
            }
            DefineWhereSql(WhereSql);
        }

    }
}
