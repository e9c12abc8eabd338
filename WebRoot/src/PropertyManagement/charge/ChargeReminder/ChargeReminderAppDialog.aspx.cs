/*
 * Reads and writes the two notice date strings and the notice count stored on CRM_HouseInfo rows,
 * through methods that the browser calls over AjaxPro. Page_Load only registers the class with
 * AjaxPro. SaveConfig checks a menu right for the current user, parses the count and reduces the
 * house list to numeric ids with ToIdList, then writes all listed houses in one UPDATE.
 * QueryConfig filters ids the same way and returns the settings of the first matching row as JSON.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WyglClass.Charge;
using BelleRia;
using BelleRia.Base;
using System.Text;
using BelleRia.Ado;


namespace WebRoot.PropertyManagement.charge.ChargeReminder
{
    public class ChargeReminderAppDialog : BasePage
    {
        protected HtmlForm form1;

        public string date1 = "";
        public string date2 = "";
        public string sendCount = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeReminderAppDialog));
           
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SaveConfig(string date1, string date2, string count, string houseList)
        {
            // A missing menu right returns the same "0" as a failed update, so the client cannot
            // tell the two apart.
            if (!new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230603"))
            {
                return "0";
            }
            int noticeCount;
            if (!int.TryParse(count, out noticeCount))
            {
                return "0";
            }
            // ToIdList drops every entry that does not parse as a number; if none remain, the
            // method returns "0" before any SQL runs.
            string ids = ToIdList(houseList);
            if (ids == "")
            {
                return "0";
            }
            StringBuilder sbSql = new StringBuilder();
            // Only the dates are free text, so they are quote-doubled and placed inside quotes;
            // the count and ids are already numeric and go in unquoted, e.g. ids "3,5" give WHERE
            // ID IN (3,5).
            sbSql.AppendFormat(" UPDATE CRM_HouseInfo SET FirstNotice = '{0}',SecordNotice = '{1}',NoticeCount = {2} WHERE ID IN ({3}); ", EscapeSql(date1), EscapeSql(date2), noticeCount, ids);
            // "1" means Execute reported a positive code.
            return DataSource.Execute(sbSql.ToString()).Code > 0 ? "1" : "0";
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string QueryConfig(string houseId)
        {
            string ids = ToIdList(houseId);
            if (ids == "")
            {
                // An empty list would make "IN ()" invalid SQL; "IN (NULL)" matches no row, so the
                // empty-result JSON below is returned.
                ids = "NULL";
            }
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" SELECT FirstNotice,SecordNotice,NoticeCount FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID IN ({0}); ", ids);
            DataTable dataSource = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dataSource);
            // With several ids only the first returned row is used, and with no ORDER BY which row
            // that is is not fixed.
            if (dataSource.Rows.Count > 0)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    date1 = dataSource.Rows[0]["FirstNotice"],
                    date2 = dataSource.Rows[0]["SecordNotice"],
                    count = dataSource.Rows[0]["NoticeCount"]

                });
            }
            else
            {
                // Keeps the same keys as the found case, so the client can read the result the
                // same way.
                return Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    date1 = "",
                    date2 = "",
                    count = 0
                });
            }
        }

        private static string EscapeSql(string value)
        {
            // Null becomes empty, and each single quote is doubled: "a'b" becomes "a''b".
            return (value ?? "").Replace("'", "''");
        }

        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string id in (ids ?? "").Split(','))
            {
                long value;
                // Entries are trimmed and re-rendered from the parsed long, so " 12, x,007" yields
                // "12,7".
                if (long.TryParse(id.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
