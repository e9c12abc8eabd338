/*
 * Lists, pages and deletes prepayment settings stored in Wygl_Charge_PrePaymentSetting, and starts
 * a data sync. On a first load, Page_Load counts every setting to seed the paging fields. The grid
 * itself is filled when the client calls QueryGridChargeSetting through AjaxPro, which filters
 * rows through Get, resolves item names through GetChargeItemNames and returns an escaped XML-like
 * string. Both delete methods check Wygl_Charge_PrePayment, through hasUse or a subquery, and
 * remove only settings that no prepayment row references. Edit and delete rights come from an
 * Authorization object built with the same code in each AJAX method.
 */
namespace WebRoot.PropertyManagement.FinancialInterface.K3
{
    using AjaxPro;
    using BelleRia;
    using BelleRia.Base;
    using BelleRia.Ado;
    using Microsoft.JScript;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.HtmlControls;

    public class ChargeSetting : BasePage
    {
        protected HtmlForm paramForm;
        /// <summary>
        /// These paging values are read by the page markup. pageSize here only feeds pageCount in
        /// Page_Load and is separate from the PageSize the grid method receives.
        /// </summary>
        protected int pageCount = 0;
        protected int currpage = 1;
        protected int totalCount = 0;
        protected int pageSize = 10;
        public class Result
        {
            private bool asr;
            private string ast;

            public bool Res
            {
                get { return this.asr; }
                set { this.asr = value; }
            }

            public string Message
            {
                get { return this.ast; }
                set { this.ast = value; }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before the postback check, so the AjaxPro client proxy for this class is
            // emitted on every request.
            Utility.RegisterTypeForAjax(typeof(ChargeSetting));
            if (!base.IsPostBack)
            {
                // An empty where clause selects all rows. Get returns null on a query error, which
                // leaves totalCount and pageCount at 0.
                DataTable data = this.Get("");
                if ((data != null) && (data.Rows.Count > 0))
                {
                    this.totalCount = data.Rows.Count;
                    // This is ceiling division: 25 rows with pageSize 10 gives 25 / 10 = 2, plus 1
                    // for the remainder, so pageCount is 3.
                    this.pageCount = (this.totalCount % this.pageSize == 0) ? (this.totalCount / this.pageSize) : ((this.totalCount / this.pageSize) + 1);
                }
            }
        }

        /// <summary>
        /// Builds one page of the grid. Condition holds pairs separated by '§', and each pair is
        /// split by '￡' into a control name and a value, e.g. "txt_id￡A01§txt_name￡rent". Only
        /// txt_id and txt_name are used, as LIKE filters on code and name with single quotes
        /// doubled.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string QueryGridChargeSetting(int PageSize, int CurrentPage, string Condition)
        {
            string id = "";
            string name = "";
            string where = "";
            Authorization authorization = new Authorization("30350550");
            Hashtable hashtable = new Hashtable();
            if (!string.IsNullOrEmpty(Condition))
            {
                string[] pairs = Condition.Split(new char[] { '§' });
                foreach (string pair in pairs)
                {
                    string[] keyValue = pair.Split(new char[] { '￡' });
                    // A pair without '￡' leaves keyValue with one element, so indexing [1] throws.
                    // A repeated key makes Hashtable.Add throw.
                    hashtable.Add(keyValue[0], keyValue[1]);
                }
            }
            if (hashtable.ContainsKey("txt_id"))
            {
                id = hashtable["txt_id"].ToString();
            }
            if (hashtable.ContainsKey("txt_name"))
            {
                name = hashtable["txt_name"].ToString();
            }
            if (!string.IsNullOrEmpty(id))
            {
                where = where + " and PreSettingCode like '%" + id.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(name))
            {
                where = where + " and PreSettingName like '%" + name.Replace("'", "''") + "%'";
            }
            StringBuilder builder = new StringBuilder();
            // CurrentPage arrives 1-based and is made 0-based here. A non-positive size falls back
            // to 20, and a negative page falls back to 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            DataTable table = this.Get(where);
            // A page past the end is clamped to the start of the last partial page. With 25 rows,
            // PageSize 10 and CurrentPage 5 (0-based), 50 > 25, so start = 25 - 5 = 20 and end =
            // 25.
            int start = (((CurrentPage * PageSize) > table.Rows.Count) ? (table.Rows.Count - (table.Rows.Count % PageSize)) : (CurrentPage * PageSize));
            int end = ((start + PageSize) > table.Rows.Count) ? table.Rows.Count : (start + PageSize);
            builder.Append("<TABLE>");
            // Count is the whole filtered total, not the number of rows on this page, and
            // CurrentPage is sent back 0-based.
            builder.Append("<Count>" + table.Rows.Count.ToString() + "</Count>");
            builder.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            builder.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            if ((table != null) && (table.Rows.Count > 0))
            {
                // The order column shows i + 1, the row's position in the whole filtered result,
                // so numbering continues across pages.
                for (int i = start; i < end; i++)
                {
                    builder.Append("<Item>");
                    // The row ID is written raw into the CID attribute and the checkbox value,
                    // while the text columns below are HTML-encoded inside CDATA.
                    builder.Append("<ID CLASS=\"Col0\" CID=\"" + table.Rows[i]["ID"].ToString() + "\">");
                    builder.Append("<![CDATA[\n<input type=checkbox value='" + table.Rows[i]["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    builder.Append("\n]]></ID>");
                    builder.Append("<order><![CDATA[\n");
                    builder.Append(i + 1);
                    builder.Append("\n]]></order>");
                    builder.Append("<code><![CDATA[\n");
                    builder.Append(HttpUtility.HtmlEncode(table.Rows[i]["PreSettingCode"].ToString()));
                    builder.Append("\n]]></code>");
                    builder.Append("<name><![CDATA[\n");
                    builder.Append(HttpUtility.HtmlEncode(table.Rows[i]["PreSettingName"].ToString()));
                    builder.Append("\n]]></name>");
                    builder.Append("<itemname><![CDATA[\n");
                    // ChargeItemID holds a comma-separated list of item IDs. It is turned into
                    // names with one extra query per displayed row.
                    builder.Append(HttpUtility.HtmlEncode(this.GetChargeItemNames(table.Rows[i]["ChargeItemID"].ToString())));
                    builder.Append("\n]]></itemname>");
                    builder.Append("<itemname1><![CDATA[\n");
                    builder.Append(HttpUtility.HtmlEncode(table.Rows[i]["TaxRate"].ToString()));
                    builder.Append("\n]]></itemname1>");
                    builder.Append("<itemname2><![CDATA[\n");
                    builder.Append(HttpUtility.HtmlEncode(table.Rows[i]["GoodsTaxNo"].ToString()));
                    builder.Append("\n]]></itemname2>");
                    builder.Append("<itemname3><![CDATA[\n");
                    // An IsDevelopCharge value of 1 shows 是 (yes). Any other value, including an
                    // empty one, shows 否 (no).
                    builder.Append(table.Rows[i]["IsDevelopCharge"].ToString() == "1" ? "是" : "否");
                    builder.Append("\n]]></itemname3>");
                    builder.Append("<operation><![CDATA[\n");
                    // The edit and delete links appear only when the authorization grants modify
                    // or delete rights. The &nbsp; separator is written either way.
                    if (authorization.Modify)
                    {
                        builder.Append("<a href=\"javascript:edit(" + table.Rows[i]["ID"].ToString() + ")\">编辑</a>");
                    }
                    builder.Append("&nbsp;");
                    if (authorization.Delete)
                    {
                        builder.Append("<a href=\"javascript:delone(" + table.Rows[i]["ID"].ToString() + ")\">删除</a>");
                    }
                    builder.Append("\n]]></operation>");
                    builder.Append("</Item>");
                }
            }
            builder.Append("</TABLE>");
            // JScript escape percent-encodes the whole string, so the Chinese text and the tags
            // travel as %XX and %uXXXX sequences.
            return GlobalObject.escape(builder.ToString());
        }

        /// <summary>
        /// Appends whereStr after 'where 1=1', so callers pass clauses that start with ' and '. Any
        /// exception is swallowed and null is returned.
        /// </summary>
        public DataTable Get(string whereStr)
        {
            try
            {
                string queryString = "select * from Wygl_Charge_PrePaymentSetting where 1=1 " + whereStr;
                DataTable dt = new DataTable();
                DataSource.Query(queryString, null, dt);
                return dt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the names for a comma-separated ID list and joins them with commas in the order
        /// the query returns them, e.g. "3,7" gives "A,B". An empty list yields 全部项目 (all items),
        /// and a query error yields an empty string.
        /// </summary>
        public string GetChargeItemNames(string itemids)
        {
            try
            {
                string names = "";
                if (string.IsNullOrEmpty(itemids))
                {
                    return "全部项目";
                }
                string queryString = "select * from Wygl_Charge_ChargeItem where ID in (" + itemids + ")";
                DataTable dt = new DataTable();
                DataSource.Query(queryString, null, dt);
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        names = names + row["ChargeItemName"].ToString() + ",";
                    }
                }
                names = names.TrimEnd(new char[] { ',' });
                return names;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Deletes the selected settings except those still used by a prepayment. cids is a comma
        /// list. int.Parse throws on a non-numeric part before anything is deleted, and the error
        /// reaches the caller re-wrapped with only its message.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string DelChargeSettingList(string cids)
        {
            string message = "";
            if (!new Authorization("30350550").Delete)
            {
                return "没有删除权限";
            }
            try
            {
                int successCount = 0;
                int failCount = 0;
                string ids = "";
                string[] idArray = cids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string part in idArray)
                {
                    int id = int.Parse(part);
                    // IDs referenced by Wygl_Charge_PrePayment are counted as failures and left
                    // out of the delete list.
                    if (!this.hasUse(id))
                    {
                        ids = ids + id + ",";
                        successCount++;
                    }
                    else
                    {
                        failCount++;
                    }
                }
                ids = ids.TrimEnd(new char[] { ',' });
                // All deletable IDs go into one DELETE. When every ID is in use, the list is empty
                // and no statement runs.
                if (!string.IsNullOrEmpty(ids))
                {
                    string sql = "delete from Wygl_Charge_PrePaymentSetting where ID in(" + ids + ")";
                    DataSource.Execute(sql, null);
                }
                // With several IDs, the reply reports success and failure counts. With one ID, it
                // reports that single outcome. With no IDs, the message stays empty.
                if ((idArray != null) && (idArray.Length > 1))
                {
                    message = "\n 成功了" + successCount + "条记录。\n";
                    message = message + "失败了" + failCount + "条记录";
                }
                if ((idArray != null) && (idArray.Length == 1))
                {
                    if (failCount == 1)
                    {
                        message = "该预交方案已被使用，不可删除";
                    }
                    else
                    {
                        message = "删除成功";
                    }
                }
                return message;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Deletes every setting not referenced by a prepayment with PreSettingID &gt; 0. Both
        /// counts are read before the delete, so the reported numbers describe the table as it was.
        /// The three statements run as separate calls.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string DelChargeSettingListAll()
        {
            if (!new Authorization("30350550").Delete)
            {
                return "没有删除权限";
            }
            try
            {
                string message = "";
                DataTable dt = new DataTable();
                string queryString = "select COUNT(*) from Wygl_Charge_PrePaymentSetting \r\nwhere ID not in(select PreSettingID from Wygl_Charge_PrePayment  where PreSettingID>0)";
                DataSource.Query(queryString, null, dt);
                string successCount = dt.Rows[0][0].ToString();
                queryString = "select COUNT(*) from Wygl_Charge_PrePaymentSetting \r\nwhere ID in(select PreSettingID from Wygl_Charge_PrePayment  where PreSettingID>0)";
                dt = new DataTable();
                DataSource.Query(queryString, null, dt);
                string failCount = dt.Rows[0][0].ToString();
                queryString = "delete from Wygl_Charge_PrePaymentSetting \r\nwhere ID not in(select PreSettingID from Wygl_Charge_PrePayment  where PreSettingID>0)";
                DataSource.Execute(queryString, null);
                message = "成功了" + successCount + "条记录。\n";
                return (message + "失败了" + failCount + "条记录");
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Returns true when at least one Wygl_Charge_PrePayment row points at the setting.
        /// COUNT(*) returns a single row, so Rows[0] exists whenever the query succeeds.
        /// </summary>
        public bool hasUse(int id)
        {
            string queryString = "select Count(*) from Wygl_Charge_PrePayment where PreSettingID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(queryString, null, dt);
            int count = PublicFuction.CNullToInt(dt.Rows[0][0].ToString());
            if (count != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the rows of one system parameter and skips the row whose ParamValueID is 1. For
        /// every other row it decrypts ParamValue and passes it, with a fixed code and the current
        /// user ID, to DataSyncOneServer. Each returned code is discarded, and 100 is returned
        /// regardless.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public int DoSync()
        {
            DataTable ptable = (new SystemParamValue()).queryParam(90100585L);
            for (int i = 0; i < ptable.Rows.Count; i++)
            {
                int paramValueId = PublicFuction.CNullToInt(ptable.Rows[i]["ParamValueID"]);
                if (paramValueId != 1)
                {
                    string param = PublicFuction.CNullToStr(ptable.Rows[i]["ParamValue"]);
                    param = PublicFuction.Decrypt(param);
                    ReturnCode code = new DBDataSync().DataSyncOneServer(param, "9011", SystemUsers.UserID);
                }
            }
            return 100;
        }
    }
}
