/*
 * Drives the add and edit form for a prepayment setting. On a first load with an id, Page_Load
 * fills the controls from the stored row and exposes chargeItemIDs, chargeType and hasUsed to the
 * markup. The client then calls the AJAX methods: BuildChargeList renders the charge item
 * checkboxes the user may pick, checktypes reports whether the ticked items share one tax rate and
 * goods tax code, and HasCode checks that the code is unique. Add parses the form string and
 * routes to AddTable for id 0 or to EditTable otherwise. Tax rate and goods tax code are copied
 * from the first chosen charge item, or set to 0 and empty when none is chosen.
 */
namespace WebRoot.PropertyManagement.FinancialInterface.K3
{
    using AjaxPro;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using Microsoft.JScript;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using WyglClass.Charge;

    public class ChargeSettingAdd : BasePage
    {
        protected string Message = "";
        protected HtmlForm Form1;
        protected TextBox txt_id;
        protected TextBox txt_name;
        protected DropDownList IsDevelopCharge;
        protected TextBox txt_YSSubjectCode;
        protected TextBox txt_YSSubjectName;
        protected TextBox txt_DevelopDebitCode;
        protected TextBox txt_DevelopDebitName;
        protected TextBox txt_YSSZSubjectCode;
        protected TextBox txt_YSSZSubjectName;
        /// <summary>
        /// Page_Load fills these values for the page markup, and Add also overwrites nid from its
        /// id argument.
        /// </summary>
        protected int nid = 0;
        protected string chargeItemIDs = "";
        protected string chargeType = "";
        protected int hasUsed = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(ChargeSettingAdd));
            if (!base.IsPostBack)
            {
                // A missing or non-positive id skips loading and leaves the form blank for a new
                // setting.
                this.nid = PublicFuction.CNullToInt(base.Request["id"]);
                if (this.nid > 0)
                {
                    DataTable table = this.GetOne(this.nid);
                    if ((table != null) && (table.Rows.Count > 0))
                    {
                        this.txt_id.Text = table.Rows[0]["PreSettingCode"].ToString();
                        this.txt_name.Text = table.Rows[0]["PreSettingName"].ToString();
                        this.chargeItemIDs = table.Rows[0]["ChargeItemID"].ToString();
                        // chargeType shows the stored tax rate and goods tax code in the same
                        // '(税率:x;编码:y)' form that checktypes returns.
                        this.chargeType = "(税率:" + table.Rows[0]["TaxRate"].ToString() + ";编码:" + table.Rows[0]["GoodsTaxNo"].ToString() + ")";
                        // Setting SelectedValue to a value that is not among the dropdown's items
                        // throws.
                        this.IsDevelopCharge.SelectedValue = table.Rows[0]["IsDevelopCharge"].ToString();
                        this.txt_DevelopDebitCode.Text = table.Rows[0]["DevelopDebitCode"].ToString();
                        this.txt_YSSubjectCode.Text = table.Rows[0]["YSSubjectCode"].ToString();
                        this.txt_YSSubjectName.Text = table.Rows[0]["YSSubjectName"].ToString();
                        this.txt_DevelopDebitName.Text = table.Rows[0]["DevelopDebitName"].ToString();
                        this.txt_YSSZSubjectCode.Text = table.Rows[0]["YSSZSubjectCode"].ToString();
                        this.txt_YSSZSubjectName.Text = table.Rows[0]["YSSZSubjectName"].ToString();
                        // hasUsed ends as 0 when a prepayment references this setting and as 1
                        // when none does.
                        this.hasUsed = this.hasUse(this.nid) ? 0 : 1;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the form. Condition uses the same '§'/'￡' pair format as the list page, and a pair
        /// without '￡' or a repeated key throws. Every exception is re-thrown as a new Exception
        /// carrying only the message. Returns "1" on success.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Add(string Condition, string id)
        {
            try
            {
                this.nid = PublicFuction.CNullToInt(id);
                string item = "";
                string txtname = "";
                string chkcharge = "";
                string IsDevelopCharge = "";
                string txtDevelopDebitCode = "";
                string txtYSSubjectCode = "";
                string txtYSSubjectName = "";
                string txtDevelopDebitName = "";
                string txtYSSZSubjectCode = "";
                string txtYSSZSubjectName = "";
                Hashtable hashtable = new Hashtable();
                if (!string.IsNullOrEmpty(Condition))
                {
                    string[] pairs = Condition.Split(new char[] { '§' });
                    foreach (string pair in pairs)
                    {
                        string[] keyValue = pair.Split(new char[] { '￡' });
                        hashtable.Add(keyValue[0], keyValue[1]);
                    }
                }
                if (hashtable.ContainsKey("txt_id"))
                {
                    // Code and name have their single quotes doubled for the quoted SQL literals.
                    // The subject fields below have quotes removed instead, so "a'b" is stored as
                    // "ab".
                    item = hashtable["txt_id"].ToString().Replace("'", "''");
                }
                if (hashtable.ContainsKey("txt_name"))
                {
                    txtname = hashtable["txt_name"].ToString().Replace("'", "''");
                }
                if (hashtable.ContainsKey("chkCharge"))
                {
                    // The checked item IDs are reduced to integers before they are placed into the
                    // SQL.
                    chkcharge = ToIdList(hashtable["chkCharge"].ToString());
                }
                if (hashtable.ContainsKey("IsDevelopCharge"))
                {
                    // IsDevelopCharge goes into the SQL unquoted, so it is forced to an integer
                    // string. If the key is absent, it stays empty.
                    IsDevelopCharge = PublicFuction.CNullToInt(hashtable["IsDevelopCharge"]).ToString();
                }
                if (hashtable.ContainsKey("txt_DevelopDebitCode"))
                {
                    txtDevelopDebitCode = hashtable["txt_DevelopDebitCode"].ToString().Replace("'", "");
                }
                if (hashtable.ContainsKey("txt_YSSubjectCode"))
                {
                    txtYSSubjectCode = hashtable["txt_YSSubjectCode"].ToString().Replace("'", "");
                }
                if (hashtable.ContainsKey("txt_YSSubjectName"))
                {
                    txtYSSubjectName = hashtable["txt_YSSubjectName"].ToString().Replace("'", "");
                }
                if (hashtable.ContainsKey("txt_DevelopDebitName"))
                {
                    txtDevelopDebitName = hashtable["txt_DevelopDebitName"].ToString().Replace("'", "");
                }
                if (hashtable.ContainsKey("txt_YSSZSubjectCode"))
                {
                    txtYSSZSubjectCode = hashtable["txt_YSSZSubjectCode"].ToString().Replace("'", "");
                }
                if (hashtable.ContainsKey("txt_YSSZSubjectName"))
                {
                    txtYSSZSubjectName = hashtable["txt_YSSZSubjectName"].ToString().Replace("'", "");
                }
                // nid 0 means a new row. Any other value updates the row with that ID.
                if (this.nid == 0)
                {
                    this.AddTable(item, txtname, chkcharge, IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName);
                }
                else
                {
                    this.EditTable(item, txtname, chkcharge, this.nid, IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName);
                }
                return "1";
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as integers and rejoins them, so " 3,
        /// x,,7" becomes "3,7". Parsed values are rewritten, so "007" becomes "7". An empty or
        /// all-invalid input yields an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (int.TryParse(part.Trim(), out value))
                {
                    if (list.Length > 0)
                    {
                        list.Append(",");
                    }
                    list.Append(value);
                }
            }
            return list.ToString();
        }

        /// <summary>
        /// The id is an int, so the query text holds only digits. If no row matches, an empty table
        /// is returned.
        /// </summary>
        public DataTable GetOne(int id)
        {
            string queryString = "select * from Wygl_Charge_PrePaymentSetting where ID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(queryString, null, dt);
            return dt;
        }

        /// <summary>
        /// Makes the same check as on the list page: returns true when any prepayment row carries
        /// this setting ID.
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
        /// Unlike the list page version, this returns an empty string rather than an 'all items'
        /// label for an empty ID list.
        /// </summary>
        public string GetChargeItemNames(string itemids)
        {
            try
            {
                string names = "";
                if (string.IsNullOrEmpty(itemids))
                {
                    return "";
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
        /// Returns "1" if another setting already uses the code, and "0" otherwise. Passing the
        /// edited row's id leaves that row out of the check.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string HasCode(string code, int id)
        {
            return this.HasCodeItem(code, id).ToString();
        }

        /// <summary>
        /// Inserts a new setting. When charge items are chosen, the first ID in chkcharge (3 in
        /// "3,7") supplies TaxRate and GoodsTaxNo. Otherwise they are 0 and empty. A negative
        /// ReturnCode is raised as an exception carrying its summary.
        /// </summary>
        public void AddTable(string txtid, string txtname, string chkcharge, string IsDevelopCharge, string txtDevelopDebitCode, string txtYSSubjectCode, string txtYSSubjectName, string txtDevelopDebitName, string txtYSSZSubjectCode, string txtYSSZSubjectName)
        {
            try
            {
                if (!string.IsNullOrEmpty(chkcharge))
                {
                    // If no item has that ID, reading Rows[0] below throws and the insert does not
                    // run.
                    string queryString = "select * from Wygl_Charge_ChargeItem where ID=" + chkcharge.Split(new char[] { ',' })[0];
                    DataTable dt = new DataTable();
                    DataSource.Query(queryString, null, dt);
                    // {3} and {5} are unquoted numeric slots, and {2} stores the whole ID list as
                    // text.
                    queryString = "INSERT INTO [dbo].[Wygl_Charge_PrePaymentSetting]\r\n           ([PreSettingCode]\r\n           ,[PreSettingName]\r\n           ,[ChargeItemID]\r\n           ,[TaxRate]\r\n           ,[GoodsTaxNo]\r\n           ,[IsDevelopCharge]\r\n           ,[DevelopDebitCode]\r\n           ,[YSSubjectCode]\r\n           ,[YSSubjectName]\r\n           ,[DevelopDebitName]\r\n           ,[YSSZSubjectCode]\r\n           ,[YSSZSubjectName])\r\n     VALUES\r\n           ('{0}'\r\n           ,'{1}'\r\n           ,'{2}'\r\n           ,{3}\r\n           ,'{4}'\r\n           ,{5}\r\n           ,'{6}'\r\n           ,'{7}'\r\n           ,'{8}'\r\n           ,'{9}'\r\n           ,'{10}'\r\n           ,'{11}')";
                    queryString = string.Format(queryString, new object[] { txtid, txtname, chkcharge, PublicFuction.CNullToDec(dt.Rows[0]["TaxRate"].ToString()), dt.Rows[0]["GoodsTaxNo"].ToString(), IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName });
                    ReturnCode rc = DataSource.Execute(queryString, null);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
                else
                {
                    string queryString = "INSERT INTO [dbo].[Wygl_Charge_PrePaymentSetting]\r\n           ([PreSettingCode]\r\n           ,[PreSettingName]\r\n           ,[ChargeItemID]\r\n           ,[TaxRate]\r\n           ,[GoodsTaxNo]\r\n           ,[IsDevelopCharge]\r\n           ,[DevelopDebitCode]\r\n           ,[YSSubjectCode]\r\n           ,[YSSubjectName]\r\n           ,[DevelopDebitName]\r\n           ,[YSSZSubjectCode]\r\n           ,[YSSZSubjectName])\r\n     VALUES\r\n           ('{0}'\r\n           ,'{1}'\r\n           ,'{2}'\r\n           ,{3}\r\n           ,'{4}'\r\n           ,{5}\r\n           ,'{6}'\r\n           ,'{7}'\r\n           ,'{8}'\r\n           ,'{9}'\r\n           ,'{10}'\r\n           ,'{11}')";
                    queryString = string.Format(queryString, new object[] { txtid, txtname, chkcharge, 0, "", IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName });
                    ReturnCode rc = DataSource.Execute(queryString, null);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (Exception)
            {
                // Re-throws the exception unchanged, which keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Counts settings with the same code. When id &gt; 0, the row with that id is skipped, so
        /// an edited row does not clash with itself. Returns 1 for any non-zero count, and 0 when
        /// the count is zero, no row comes back or the query throws.
        /// </summary>
        public int HasCodeItem(string code, int id)
        {
            try
            {
                string safeCode = (code ?? "").Replace("'", "''");
                string queryString = "";
                if (id > 0)
                {
                    queryString = "select Count(*) from Wygl_Charge_PrePaymentSetting  where ID <>" + id + " and PreSettingCode='" + safeCode + "'";
                }
                else
                {
                    queryString = "select Count(*) from Wygl_Charge_PrePaymentSetting  where PreSettingCode='" + safeCode + "'";
                }
                DataTable dt = new DataTable();
                DataSource.Query(queryString, null, dt);
                if ((dt == null) || (dt.Rows.Count == 0))
                {
                    return 0;
                }
                if (dt.Rows[0][0].ToString() == "0")
                {
                    return 0;
                }
                return 1;
            }
            catch
            {
                return 0;
            }
        }

        public void EditTable(string txtid, string txtname, string chkcharge, int id, string IsDevelopCharge, string txtDevelopDebitCode, string txtYSSubjectCode, string txtYSSubjectName, string txtDevelopDebitName, string txtYSSZSubjectCode, string txtYSSZSubjectName)
        {
            // The lookup text is built before the empty check. With an empty chkcharge, Split
            // yields one empty string and the text ends in 'ID=', but it runs only in the
            // non-empty branch.
            string queryString = "select * from Wygl_Charge_ChargeItem where ID=" + chkcharge.Split(new char[] { ',' })[0];
            DataTable dt = new DataTable();
            if (!string.IsNullOrEmpty(chkcharge))
            {
                // As in AddTable, the first chosen item's TaxRate and GoodsTaxNo are copied into
                // the row.
                DataSource.Query(queryString, null, dt);
                queryString = "UPDATE [dbo].[Wygl_Charge_PrePaymentSetting]\r\n   SET [PreSettingCode] ='{0}'\r\n      ,[PreSettingName] ='{1}'  \r\n      ,[ChargeItemID] = '{2}'\r\n      ,[TaxRate] ={3}\r\n      ,[GoodsTaxNo] ='{4}' \r\n      ,[IsDevelopCharge] ={5}\r\n      ,[DevelopDebitCode]='{6}'\r\n      ,[YSSubjectCode]='{7}'\r\n      ,[YSSubjectName]='{8}'\r\n      ,[DevelopDebitName]='{9}'\r\n      ,[YSSZSubjectCode]='{10}'\r\n      ,[YSSZSubjectName]='{11}'\r\n WHERE ID={12}";
                queryString = string.Format(queryString, new object[] { txtid, txtname, chkcharge, PublicFuction.CNullToDec(dt.Rows[0]["TaxRate"].ToString()), dt.Rows[0]["GoodsTaxNo"].ToString(), IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName, id });
                DataSource.Execute(queryString, null);
            }
            else
            {
                queryString = "UPDATE [dbo].[Wygl_Charge_PrePaymentSetting]\r\n   SET [PreSettingCode] ='{0}'\r\n      ,[PreSettingName] ='{1}'  \r\n      ,[ChargeItemID] = '{2}'\r\n      ,[TaxRate] ={3}\r\n      ,[GoodsTaxNo] ='{4}' \r\n      ,[IsDevelopCharge] ={5}\r\n      ,[DevelopDebitCode]='{6}'\r\n      ,[YSSubjectCode]='{7}'\r\n      ,[YSSubjectName]='{8}'\r\n      ,[DevelopDebitName]='{9}'\r\n      ,[YSSZSubjectCode]='{10}'\r\n      ,[YSSZSubjectName]='{11}'\r\n WHERE ID={12}";
                queryString = string.Format(queryString, new object[] { txtid, txtname, chkcharge, 0, "", IsDevelopCharge, txtDevelopDebitCode, txtYSSubjectCode, txtYSSubjectName, txtDevelopDebitName, txtYSSZSubjectCode, txtYSSZSubjectName, id });
                DataSource.Execute(queryString, null);
            }
        }

        /// <summary>
        /// Takes pipe-separated IDs such as "3|7|", normalises them to "3,7" and returns
        /// "&lt;n&gt;|(税率:x;编码:y)". n is the number of distinct TaxRate and GoodsTaxNo pairs among
        /// the items, with a null GoodsTaxNo counted as empty, so 1 means all chosen items agree.
        /// The tax text comes from whichever single row TOP 1 returns.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string checktypes(string types)
        {
            try
            {
                types = types.TrimEnd(new char[] { '|' });
                types = ToIdList(types.Replace("|", ","));
                // The outer GROUP BY repeats the inner one, so COUNT(*) counts the distinct pairs.
                string queryString = "select isnull(COUNT(*),0) from \r\n(select TaxRate,GoodsTaxNo from \r\n(select TaxRate, isnull(GoodsTaxNo,'') as GoodsTaxNo from Wygl_Charge_ChargeItem \r\nwhere ID in({0}) group by TaxRate,GoodsTaxNo) a group by a.GoodsTaxNo,a.TaxRate) b";
                queryString = string.Format(queryString, types);
                DataTable dt = new DataTable();
                DataSource.Query(queryString, null, dt);
                string groupCount = dt.Rows[0][0].ToString();
                dt = new DataTable();
                queryString = "select top 1 TaxRate,GoodsTaxNo from Wygl_Charge_ChargeItem where ID in(" + types + ")";
                DataSource.Query(queryString, null, dt);
                string taxInfo = "(税率:" + dt.Rows[0][0].ToString() + ";编码:" + dt.Rows[0][1].ToString() + ")";
                return (groupCount + "|" + taxInfo);
            }
            catch (Exception exception)
            {
                // An empty ID list or no matching rows makes a query or Rows[0] fail. The error
                // reaches the caller as a new Exception carrying the message.
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Renders the charge item checkboxes as escaped HTML. Any failure, including an empty item
        /// list, returns an empty string.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string BuildChargeList(string IsCheck, string chargeItemIDs)
        {
            string html = string.Empty;
            // Wrapping the list in commas lets the Contains test match whole IDs: ",12," is found
            // in ",3,12,", but ",2," is not.
            chargeItemIDs = "," + chargeItemIDs + ",";
            try
            {
                string condition = "";
                // NeedRoleCheck is 0 when any of the user's roles has rows in
                // System_RoleChargeItem, and 1 otherwise. The user ID is passed as a parameter
                // here.
                string queryString = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = @UserID))\r\nbegin\r\nselect @count=0 \r\nend\t\r\nselect @count as NeedRoleCheck";
                ParameterList ps = new ParameterList();
                ps.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                DataTable dataTable = new DataTable();
                DataSource.Query(queryString, ps, dataTable);
                // When the flag is 0, only items granted to the user's roles are listed. When it
                // is 1, no role limit applies, and a system parameter value of "1" also drops
                // items whose IsWork is neither '1' nor null.
                if (PublicFuction.CNullToInt(dataTable.Rows[0][0]) == 0)
                {
                    condition = " and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + SystemUsers.UserID + ")) \n";
                }
                else
                {
                    SystemParamValue pv = new SystemParamValue();
                    string paramValue = pv.GetParamValue(3035402080L, 1);
                    if (paramValue.Equals("1"))
                    {
                        condition += " and isnull(a.IsWork,'1')='1' ";
                    }
                }
                dataTable.Clear();

                dataTable = new ChargeItem().findChargeItem(condition);
                if ((dataTable == null) || (dataTable.Rows.Count == 0))
                {
                    // An empty item list jumps to the catch, so the client receives an empty
                    // string rather than just the links.
                    throw new Exception();
                }
                html = html + "&nbsp;<a href='javascript:selectAll(\"chkCharge\")'><u>全选</u></a>&nbsp;&nbsp;&nbsp;<a href='javascript:disSelectAll(\"chkCharge\")'><u>全不选</u></a>&nbsp;&nbsp;&nbsp;<a href='javascript:hideThis(\"divChargeID\")'><u>关闭</u></a><br>";
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // When IsCheck is 1, only IDs already in chargeItemIDs are ticked. Any other
                    // value ticks every item.
                    if (PublicFuction.CNullToInt(IsCheck) == 1)
                    {
                        string checkedAttr = "";
                        if (chargeItemIDs.Contains("," + dataTable.Rows[i]["ID"].ToString() + ","))
                        {
                            checkedAttr = "checked";
                        }
                        html = html + "<input type='checkbox' onclick='checktt(this)' name='chkCharge' id=charge_'" + dataTable.Rows[i]["ID"].ToString() + "' " + checkedAttr + "  value='" + dataTable.Rows[i]["ID"].ToString() + "'>";
                    }
                    else
                    {
                        html = html + "<input type='checkbox' onclick='checktt(this)' name='chkCharge' id=charge_'" + dataTable.Rows[i]["ID"].ToString() + "' checked value='" + dataTable.Rows[i]["ID"].ToString() + "'>";
                    }
                    // Only the display name is HTML-encoded. IDs are written exactly as the query
                    // returns them.
                    html = html + "<label for=charge_'" + dataTable.Rows[i]["ID"].ToString() + "'>" + HttpUtility.HtmlEncode(dataTable.Rows[i]["ChargeItemName2"].ToString()) + "</label><br>";
                }
                return GlobalObject.escape(html);
            }
            catch
            {
                return "";
            }
        }
    }
}
