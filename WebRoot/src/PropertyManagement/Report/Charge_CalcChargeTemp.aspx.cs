/*
 * Binds the precinct combo on every request and exposes BuildChargeList to client script.
 * BuildChargeList asks the database whether any of the logged-in user's roles has charge items. If
 * so, it limits the charge item list to those roles' items; if not, a system parameter decides
 * whether only working items are listed. It then builds a block of checkbox HTML with select-all,
 * select-none and close links, escapes it and returns it. An empty list or any error returns an
 * empty string instead.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using WyglClass.Charge;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_CalcChargeTemp : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both this page's BuildChargeList and ChargeDetail's Ajax methods are exposed to the
            // client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Charge_CalcChargeTemp));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.PropertyManagement.charge.Report.ChargeDetail));
            // BindControl runs on postbacks too, so the precinct combo is rebuilt from the
            // database on each request.
            BindControl();
        }
        private void BindControl()
        {
            DataTable dt = new DataTable();
            string conn = BelleRia.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            string sql = "select ParamValueID,ParamValueName from System_ParamValue with(nolock) where ParamTypeID='90100585' and ParamValueID>1";
            SqlConnection myconn = new SqlConnection(conn);
            // Only rows of this one parameter type with ParamValueID above 1 are loaded into dt.
            BelleRia.DataSource.Query(myconn, sql, null, dt);

            Precincts.BindDataToControl(dt, "ParamValueID", "ParamValueName", "-1");
        }

        //取得收费项目列表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BuildChargeList(string IsCheck, string ChargeItemIDs)
        {
            string ResultStr = string.Empty;
            try
            {
                string strNeedRoleCheck ="";
                   // The SQL returns NeedRoleCheck = 0 when any of the user's roles has charge
                   // items, and 1 otherwise.
                   string sCheckSql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = @UserID))\r\nbegin\r\nselect @count=0 \r\nend\t\r\nselect @count as NeedRoleCheck";
                BelleRia.Base.ParameterList myParam = new BelleRia.Base.ParameterList();
                myParam.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
                var sdt = new DataTable();
                // The check SQL always ends with a single one-row select, so Rows[0][0] holds the
                // NeedRoleCheck value.
                BelleRia.DataSource.Query(sCheckSql, myParam, sdt);
                if (BelleRia.Base.PublicFuction.CNullToInt(sdt.Rows[0][0]) == 0)
                {//验证通过的按角色权限
                    // This text is appended to the query in findChargeItem, so it must start with
                    // " and" and refer to the alias a.
                    strNeedRoleCheck = " and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + BelleRia.Ado.SystemUsers.UserID + ")) \n";//仅可使用角色上的收费项目
                }
                else
                {
                    BelleRia.Ado.SystemParamValue cs = new BelleRia.Ado.SystemParamValue();
                    string StrIsWork = cs.GetParamValue(3035402080L, 1);
                    // This branch runs only when no role limits the items. A parameter value of
                    // "1" keeps only items whose IsWork is '1', with a null IsWork counted as '1'.
                    if (StrIsWork.Equals("1"))
                    {
                        strNeedRoleCheck += " and isnull(a.IsWork,'1')='1' ";
                    }
                }

                sdt.Clear();
                // The filter passed here is the role clause, the IsWork clause or an empty string,
                // depending on the branches above.
                sdt = new ChargeItem().findChargeItem(strNeedRoleCheck);
                if (sdt == null || sdt.Rows.Count == 0)
                {
                    // An empty list is thrown so that the catch returns an empty string to the
                    // client.
                    throw new Exception();
                }

                // The links call the client functions selectAll, disSelectAll and hideThis with
                // the checkbox name and the id of the container div.
                ResultStr += "&nbsp;<a href='javascript:selectAll(\"chkCharge\")'><u>全选</u></a>&nbsp;&nbsp;&nbsp;<a href='javascript:disSelectAll(\"chkCharge\")'><u>全不选</u></a>&nbsp;&nbsp;&nbsp;<a href='javascript:hideThis(\"divChargeID\")'><u>关闭</u></a><br>";
                for (int i = 0; i < sdt.Rows.Count; i++)
                {
                    // When IsCheck converts to 1, only IDs listed in ChargeItemIDs start checked.
                    // Any other value checks every item.
                    if (BelleRia.Base.PublicFuction.CNullToInt(IsCheck) == 1)//不选中
                    {
                        // Wrapping both sides in commas matches whole IDs only. For example,
                        // ",12,3," contains ",3," but not ",1,".
                        if (("," + ChargeItemIDs + ",").Contains("," + sdt.Rows[i]["ID"].ToString() + ","))
                        {
                            ResultStr += "<input type='checkbox' name='chkCharge' id=charge_'" + sdt.Rows[i]["ID"].ToString() + "' checked value='" + sdt.Rows[i]["ID"].ToString() + "'>";
                        }
                        else
                        {
                            ResultStr += "<input type='checkbox' name='chkCharge' id=charge_'" + sdt.Rows[i]["ID"].ToString() + "'  value='" + sdt.Rows[i]["ID"].ToString() + "'>";
                        }
                    }
                    else //全选
                    {
                        ResultStr += "<input type='checkbox' name='chkCharge' id=charge_'" + sdt.Rows[i]["ID"].ToString() + "' checked value='" + sdt.Rows[i]["ID"].ToString() + "'>";
                    }
                    // The label text comes from the ChargeItemName3 column, and its for attribute
                    // repeats the checkbox id string.
                    ResultStr += "<label for=charge_'" + sdt.Rows[i]["ID"].ToString() + "'>" + sdt.Rows[i]["ChargeItemName3"].ToString() + "</label><br>";
                }
                // The whole HTML block is percent-escaped with JScript's escape before it is
                // returned to the Ajax caller.
                return Microsoft.JScript.GlobalObject.escape(ResultStr);
            }
            catch
            {
                // Any exception ends up here, including the one thrown on purpose for an empty
                // list and a failed query. Each of them returns an empty string.
                return "";
            }
        }
    }
}
