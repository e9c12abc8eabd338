/*
 * Builds a paged list of bill draw records, joining each Bill_BillDraw row to its bill detail,
 * batch, handling, drawing and using users, department, bill type name, bill usage rows and shift
 * code. The constructor hands the key select, data select, joins, base WHERE and ORDER BY to
 * PaginationQuery under a key derived from the session. SetWhereSql later appends filters from the
 * bind condition, the managed-department list and a role check, then registers the finished WHERE
 * text with the base. SetManageDepartmentsID has to be called before SetWhereSql for its
 * department filter to apply.
 */
using System  ;
using System.Linq                 ;
using System.Web                  ;
using System.Data                 ;
using System.Collections          ;

using BelleRia                 ;
using BelleRia.Ado             ;
using BelleRia.Base            ;

namespace WyglClass.Charge
{
    public class BillDrawInfoMuitiple : PaginationQuery
	{
        /// <summary>
        /// Comma-separated department IDs; empty means no department filter. SetWhereSql splices
        /// the value as-is into an IN list.
        /// </summary>
        private string ManageDepartmentsID = string.Empty;

        public void SetManageDepartmentsID(string ManageDepartmentsID)
        {
            this.ManageDepartmentsID = ManageDepartmentsID;
        }

		/// <summary>
        /// 票据领用详细情况
        /// </summary>
        /// <param name="SessionID"></param>
        public BillDrawInfoMuitiple(string SessionID)
		{
            // The key string is derived from the session ID, so each session gets its own key.
            base.DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
			base.DefineSelectKeySql(GetSelectKeySql());
            base.DefineSelectDataSql(GetSelectDataSql());
            base.DefineFromAndJoinSql(GetFromAndJoinSql());
            base.DefineWhereSql(GetWhereSql());
            base.DefineOrderSql(GetOrderSql());
		}

        private string GetSelectKeySql()
        {
            // DrawDate and FromToNum are in the key select because the order clause names them,
            // and SQL Server requires ORDER BY items to appear in the select list of a SELECT
            // DISTINCT.
            return "select distinct a.ID,a.DrawDate,'从' + b.FromNum + '到' + b.ToNum FromToNum \r\n";
        }

        private string GetSelectDataSql()
        {
            // DISTINCT collapses the repeated rows produced when one bill detail has several
            // Bill_BillUsed rows in the g join.
            return "select distinct a.ID, c.BatchName, b.BillDetailName, Convert(varchar(10),a.DrawDate,120) DrawDate, d.UserName DealUserName, e.DepartmentName DrawDepartmentName, f.UserName DrawUserName, '从' + b.FromNum + '到' + b.ToNum FromToNum, a.DrawNum, a.SubjectCode,a.Remark,b.BillCode,u.UserName as UseUserName,a.DrawUserID, a.PrecinctID,sp.ParamValueName as BillTypeName,sb.BillCode as BillShiftName \r\n";
        }

        private string GetFromAndJoinSql()
        {
            return "from Bill_BillDraw a WITH(NOLOCK) \r\nleft join Bill_BillInfoDetail b WITH(NOLOCK) on b.ID = a.BillDetailID\r\nleft join Bill_BillInfo c WITH(NOLOCK) on c.ID = b.BillID\r\nleft join System_Users d WITH(NOLOCK) on d.UserID = a.DealUserID\r\nleft join System_Department e WITH(NOLOCK) on e.DepartmentID = a.DrawDepartmentID\r\nleft join System_Users f WITH(NOLOCK) on f.UserID = a.DrawUserID\r\nleft join System_Users u WITH(NOLOCK) on u.UserID = a.UseUserID\r\nleft join System_paramValue sp WITH(NOLOCK) on sp.ParamValue=b.BillType and sp.ParamTypeID = '30350005' \r\nLEFT JOIN [Bill_BillUsed] g WITH(NOLOCK) ON g.[BillDetailID] = b.id \r\nleft join Wygl_Charge_Shift_BillCode sb with (nolock) on sb.ID=a.BillShift \r\n";
        }

        private string GetWhereSql()
        {
            // The always-true condition lets every filter added later begin with " and".
            return "where 1 = 1 ";
        }

        private string GetOrderSql()
        {
            return " order by DrawDate,FromToNum";
        }

        public override void SetWhereSql(string BindCondition)
		{
            Hashtable mHashTable = new Hashtable();
            // Standard conditions are appended first. The hashtable returned alongside them holds
            // the raw values that the special keys below are read from.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out mHashTable);
            if (mHashTable.ContainsKey("BeginBillNum"))
            {
                // Bill numbers are compared as text, character by character, and both bounds are
                // inclusive.
                WhereSql += " and g.BillNum >= '" + mHashTable["BeginBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (mHashTable.ContainsKey("EndBillNum"))
            {
                WhereSql += " and g.BillNum <= '" + mHashTable["EndBillNum"].ToString().Replace("'", "''") + "'\r\n";
            }
            // The date range applies only when both ends are given. DrawDate is turned into
            // yyyy-mm-dd text and compared inclusively with the given strings.
            if (mHashTable.ContainsKey("BeginDate") && mHashTable.ContainsKey("EndDate"))
            {
                WhereSql += " and Convert(varchar(10),a.DrawDate,120) between '" + mHashTable["BeginDate"].ToString().Replace("'", "''") + "' and '" + mHashTable["EndDate"].ToString().Replace("'", "''") + "'\r\n";
            }
            if (mHashTable.ContainsKey("Precincts"))
            {
                // A value of "0" or an empty value means no precinct filter.
                if (PublicFuction.CNullToStr(mHashTable["Precincts"]) != "0" && PublicFuction.CNullToStr(mHashTable["Precincts"]) != "")
                {
                    // Each listed precinct adds its own AND clause, so a row must contain all of
                    // them. For Precincts "3,7", PrecinctID "1,3,7" becomes ",1,3,7," and matches
                    // both "%,3,%" and "%,7,%".
                    for (int i = 0; i < mHashTable["Precincts"].ToString().Split(',').Length; i++)
                    {
                        WhereSql += " and ','+ a.PrecinctID+',' like   '%," + mHashTable["Precincts"].ToString().Split(',')[i].Replace("'", "''") + ",%' \r\n";
                    }
                }

            }
            if (mHashTable.ContainsKey("BillShift"))
            {
                // Only a positive shift ID filters. Zero, or a value that converts to zero or
                // less, adds nothing.
                if (PublicFuction.CNullToInt64(mHashTable["BillShift"]) > 0)
                    WhereSql += " and a.BillShift=" + PublicFuction.CNullToInt64(mHashTable["BillShift"]);
            }
            if (ManageDepartmentsID.Length > 0)
            {
                WhereSql += " and a.DrawDepartmentID in (" + ManageDepartmentsID + ")\r\n";
            }

            DataTable dt = new DataTable();
            // Checks whether any role of the current user carries the right for menu 30353412.
            string strSQl = "SELECT 1 FROM dbo.System_RoleRight WHERE  RoleID IN" +
                      "(SELECT RoleID FROM dbo.System_RoleUser WHERE UserID =" + SystemUsers.UserID +
                      " ) and MenuID='30353412'";
            DataSource.Query(strSQl, null, dt);
            // Without that right, the system parameter decides. When it yields "0", only draws
            // whose DealUserID is the current user are listed.
            if (dt == null || dt.Rows.Count <= 0)
            {
                string result = new SystemParamValue().getParamValue("303535", "0");
                if (result == "0")
                {
                    WhereSql = WhereSql + " and a.DealUserID= " + SystemUsers.UserID;
                }
            }

            // The complete WHERE text goes back to the base in one call, after every filter has
            // been added.
            base.DefineWhereSql(WhereSql);
		}
    }
}
