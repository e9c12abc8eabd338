/*
 * Builds clickable HTML call, transfer and text-message icons for phone numbers, and reads and
 * writes rows of the CRM_AddressBook table. The static Phone helpers clean the number, escape it
 * twice and wrap it in span elements whose onclick handlers call page script functions. Query and
 * Del take a raw SQL fragment that is appended after "Where 1=1". Add and Edit turn a Hashtable of
 * column-to-value pairs into insert or update text wrapped in a transaction. Add and QueryFromArea
 * read the current user from Session["UserID"], so they need an HTTP request whose session has
 * that key set.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using System.Web.UI.WebControls;
using BelleRia.Base;
using System.Text;
using System.Web;


namespace ServiceLib.CallCenter
{
	public class AddressBook : BusinessBase
	{

		/// <summary>
		/// Passes the CRM_AddressBook table name to the base constructor; the SQL below also names
		/// that table directly.
		/// </summary>
		public AddressBook()
			: base("CRM_AddressBook")
		{
		}
        #region 方法

        /// <summary>
        /// 电话转接化为超链接
        /// </summary>
        /// <param name="Phone"></param>
        /// <returns></returns>
        public static string PhoneToCallAndTrans(string Phone)
        {
            // Commas are removed as well as dashes, so "010-1234,5" becomes "01012345"; a null
            // Phone throws here.
            Phone = Phone.Replace("-", "").Replace(",", ""); //去掉电话号码里面的横杆
            // The number is escaped for the single-quoted JavaScript string first and then for the
            // double-quoted HTML attribute around it. This inner-to-outer order matches how the
            // browser reads it: it decodes the attribute first, then runs the script.
            Phone = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Phone));
            StringBuilder sb = new StringBuilder();
            // Spans are emitted only when something is left after cleaning, so an empty or
            // separator-only input yields an empty string.
            sb.Append(Phone.Length > 0 ? "<span class=\"Call\" onclick=\"doCall('" + Phone + "')\" title=\"呼出电话\"></span>" : string.Empty);
            sb.Append(Phone.Length > 0 ? "<span class=\"Trans\" onclick=\"doTrans('" + Phone + "')\" title=\"转接电话\"></span>" : string.Empty);
            return sb.ToString();
        }
        /// <summary>
        ///将电话化为呼叫和短信发送的超链接
        /// </summary>
        /// <param name="Phone"></param>
        /// <returns></returns>
        public static string PhoneToCallAndMsgSend(string Phone)
        {
            // Uses the same cleaning, escaping and empty-input rule as PhoneToCallAndTrans; only
            // the second span differs, calling doMsgSend instead of doTrans.
            Phone = Phone.Replace("-", "").Replace(",", "");//去掉电话号码里面的横杆
            Phone = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Phone));
            StringBuilder sb = new StringBuilder();
            sb.Append(Phone.Length > 0 ? "<span class=\"Call\" onclick=\"doCall('" + Phone + "')\" title=\"拨打电话\"></span>" : string.Empty);
            sb.Append(Phone.Length > 0 ? "<span class=\"MsgSend\" onclick=\"doMsgSend('" + Phone + "')\" title=\"发送短信\"></span>" : string.Empty);
            return sb.ToString();
        }
        /// <summary>
        /// Emits only the call span, with the same cleaning, escaping and empty-input rule as the
        /// two helpers above.
        /// </summary>
        public static string PhoneToCall(string Phone)
        {
            Phone = Phone.Replace("-", "").Replace(",", ""); //去掉电话号码里面的横杆
            Phone = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Phone));
            StringBuilder sb = new StringBuilder();
            sb.Append(Phone.Length > 0 ? "<span class=\"Call\" onclick=\"doCall('" + Phone + "')\" title=\"拨打电话\"></span>" : string.Empty);
            return sb.ToString();
        }

        public DataTable Query(string Condition)
        {
            // KindName comes from the parameter values of one fixed ParamTypeID, and
            // CreateUserName comes from the users table. Both are left joins, so an address row is
            // kept with NULL names when nothing matches.
            string strSql = " Select A.*,P.ParamValueName As KindName,U.UserName As CreateUserName \n "
                              + " From [CRM_AddressBook] A \n "
                              + " Left Join System_ParamValue P On A.KindID=P.ParamValueID And P.ParamTypeID='60301301' \n "
                              + " Left Join System_Users U On A.CreateUserID=U.UserID \n "
                              + "Where 1=1 \n";
            // Condition is appended verbatim after "Where 1=1", so it must start with And, for
            // example " And A.KindID=5"; a null Condition returns every row.
            if (Condition != null)
                strSql += Condition;

            // Newest entries come first, by descending ID.
            strSql += " Order By A.ID Desc \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;
        }
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode ert = new ReturnCode();
            StringBuilder broper = new StringBuilder();
            StringBuilder broper2 = new StringBuilder();

            string sql = "Begin Transaction \n";
            sql += "Insert Into CRM_AddressBook\n(";
            // The current user's ID is added to the caller's own Hashtable, which changes it.
            // Hashtable.Add throws if a CreateUserID key is already there, and a missing session
            // value throws on ToString.
            ht.Add("CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            // Column names and values are written in the same enumeration pass, so their positions
            // in the two lists line up whatever order the Hashtable yields.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {

                broper.Append(QuoteColumn(PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString())) + ",");
                // An empty string becomes SQL NULL rather than ''; a null value throws on
                // ToString.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    broper2.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    broper2.Append("NULL,");
                }
            }
            if (!broper.ToString().Equals(""))
            {
                // Substring drops each list's trailing comma. Because CreateUserID is always
                // added, both lists have at least one entry here.
                sql = sql + broper.ToString().Substring(0, broper.ToString().Length - 1) + "\n)Values(\n" + broper2.ToString().Substring(0, broper2.ToString().Length - 1) + ")\n";
            }

            sql += "Commit Transaction";

            ert = DataSource.Execute(sql, null);
           
            return ert;
        }

        public ReturnCode Edit(Hashtable ht, Int64 ID)
        {
            StringBuilder broper = new StringBuilder();
            string sql = "Begin Transaction \nUpdate CRM_AddressBook Set ";
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                broper.Append("\n " + QuoteColumn(myEnumerator.Key.ToString())
                + "=");
                // Unlike Add, the value is trimmed for the emptiness test, so whitespace-only
                // values also become Null. Non-blank values are stored untrimmed, with single
                // quotes doubled.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    broper.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    broper.Append("Null,");
                }
            }
            ReturnCode RetCode;
            if (!broper.ToString().Equals(""))
            {
                // The row is picked by the Int64 ID, written as digits; Substring cuts the
                // trailing comma of the Set list.
                sql = sql + broper.ToString().Substring(0, broper.ToString().Length - 1) + " \n Where ID=" + ID + " \n";
            }
            sql += "Commit Transaction";
            RetCode = DataSource.Execute(sql, null);
            
            return RetCode;
        }
        private static string QuoteColumn(string name)
        {
            // Wraps a name in square brackets and doubles any closing bracket, so "a]b" becomes
            // "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }
        public ReturnCode Del(string Condition)
        {
            // Condition is appended after "Where 1=1" and must start with And; an empty or null
            // Condition matches and deletes every row.
            string sql = " Delete CRM_AddressBook Where 1=1 \n" + Condition;

            return DataSource.Execute(sql, null);
        }
        public DataTable QueryFromArea(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                // Each Hashtable entry becomes a procedure parameter, and then @UserID from the
                // session is added before the stored procedure runs.
                ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("CallCenter_AddressBookFromArea", pl, dt);
                pl.clareParameters();//清除参数中保存的旧值
                return dt;
            }
            catch
            {
                // Any exception, including a missing session user, is caught and the table is
                // returned as it stands, empty or partly filled.
                return dt;
            }

        }
        #endregion
    }
}
