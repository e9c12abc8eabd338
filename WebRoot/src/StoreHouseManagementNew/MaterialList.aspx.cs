/*
 * Server side of the material list page. Page_Load hides the add, delete and export buttons when
 * the user lacks the matching right. On a first request with DoExport=1 and print right, it writes
 * the list to Excel. Client script, through AjaxPro, pages the list with Grid and removes selected
 * materials with Delete. Grid and DoExport share one query path: the client's condition string
 * becomes a Hashtable of parameters, the paging keys are set, and QueryMaterialList returns the
 * rows and the total count.
 */
using System;
using System.Collections;
using System.Data;
#region 以下using语句由示例代码向导自动生成
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion 
using System.Text;
using WyglClass.StoreHouse;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagementNew
{
    /// <summary>
    /// 资产管理
    /// </summary>
    public class MaterialList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected System.Web.UI.WebControls.Label lbl_MaterialCode;
        protected System.Web.UI.WebControls.Label lbl_MaterialName;
        protected System.Web.UI.WebControls.Label lbl_Create;
        public int openflag = 0;

        protected void Page_Load(object sender, System.EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialList));

            // Each button is hidden separately by its own right; export also checks Print again
            // below, so a crafted DoExport request without that right does nothing.
            Authorization _au = new Authorization("305015");
            if (!_au.Add)
            {
                btnAdd.Visible = false;
            }
            if (!_au.Delete)
            {
                btnDel.Visible = false;
            }
            if (!_au.Print)
            {
                btnExcel.Visible = false;
            }
            if (!IsPostBack)
            {
                // Request["DoExport"] is looked up across query string, form, cookies and server
                // variables, and export runs only when it converts to 1 on a non-postback request.
                if (_au.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                    DoExport();
            }
        }

        #region Ajax调用

        #region 获取物资列表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string Result = string.Empty;
            StringBuilder Builder = new StringBuilder();
            // The same normalization as the edit page: PageSize defaults to 20, and CurrentPage
            // becomes 0-based and is clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            Hashtable hashtCondition;
            long recordCount;
            DataTable dtRes;

            try
            {
                hashtCondition = PublicFunction.Str2HashTable(Condition);
                // Paging keys already in the condition string win; only missing keys are added.
                // For example, a condition without either key, with PageSize 0 and CurrentPage 3,
                // yields @PageNum 2 and @PageSize 20.
                if (!hashtCondition.ContainsKey("@PageNum"))
                {
                    hashtCondition.Add("@PageNum", CurrentPage);
                }
                if (!hashtCondition.ContainsKey("@PageSize"))
                {
                    hashtCondition.Add("@PageSize", PageSize);
                }

                recordCount = 0;

                dtRes = new WyglClass.StoreHouseNew.Material().QueryMaterialList(hashtCondition, out recordCount);

                Builder.Append("<TABLE>");
                // Count is the total from the query's out parameter, not the rows on this page,
                // and CurrentPage is echoed back as the 0-based value.
                Builder.Append("<Count>" + recordCount + "</Count>");
                Builder.Append("<PageSize>" + PageSize + "</PageSize>");//页面尺寸
                Builder.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");



                foreach (DataRow dr in dtRes.Rows)
                {
                    Builder.Append("<Item>");
                    //ID
                    Builder.Append("<ID CLASS=\"Col0\" >");
                    Builder.Append("<![CDATA[\n" + "<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");

                    Builder.Append("\n]]>");
                    Builder.Append("</ID>");
                    //资产分类编码
                    Builder.Append("<z CLASS=\"ColL\">");
                    // The material code is a link that calls the client-side Edit with the row ID.
                    Builder.Append("<![CDATA[\n" + " <a href='#' onclick=\"Edit(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialCode"])) + "</a> \n]]>");
                    Builder.Append("</z>");

                    //资产名称
                    Builder.Append("<z CLASS=\"ColL\">");
                    Builder.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialName"])) + " \n]]>");
                    Builder.Append("</z>");

                    //资产分类全称
                    Builder.Append("<z CLASS=\"ColL\">");
                    Builder.Append("<![CDATA[\n" + PublicFuction.CNullToStr(dr["AncestorName"]) + " \n]]>");
                    Builder.Append("</z>");

                    //最小计量单位
                    Builder.Append("<z CLASS=\"ColL\">");
                    Builder.Append("<![CDATA[\n" + PublicFuction.CNullToStr(dr["UnitName"]) + " \n]]>");
                    Builder.Append("</z>");

                    //是否停用
                    Builder.Append("<z CLASS=\"ColL\">");
                    // An IsDisable value of 1 shows "是" (yes); any other value, including null,
                    // shows "否" (no).
                    Builder.Append("<![CDATA[\n " + (PublicFuction.CNullToInt(dr["IsDisable"]) == 1 ? "是" : "否") + "\n]]>");
                    Builder.Append("</z>");


                    //创建人
                    Builder.Append("<z CLASS=\"ColL\">");
                    Builder.Append("<![CDATA[\n " + PublicFuction.CNullToStr(dr["CreateUserName"]) + "\n]]>");
                    Builder.Append("</z>");

                    //创建日期
                    Builder.Append("<z CLASS=\"ColL\">");
                    // A null CreateDate makes Convert.ToDateTime throw, which lands in the catch
                    // below.
                    Builder.Append("<![CDATA[\n " + Convert.ToDateTime(dr["CreateDate"]).ToString("yyyy-MM-dd HH:mm:sss") + "\n]]>");
                    Builder.Append("</z>");

                    Builder.Append("</Item>");

                }
                Builder.Append("</TABLE>");

                Result = Microsoft.JScript.GlobalObject.escape(Builder.ToString());
            }
            catch (Exception ex)
            {
                // Any failure returns the escaped exception message in place of the TABLE XML, so
                // the client receives plain text.
                Result = ex.Message;

                Result = Microsoft.JScript.GlobalObject.escape(Result);
            }

            return Result;
        }


        #endregion

        #region 删除物资
        /// <summary>
        /// 删除物资
        /// </summary>
        /// <param name="ids">物资编号</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            if (!new Authorization("305015").Delete)
            {
                // Without the Delete right, the reply is a one-element JSON array with ID 0, empty
                // code and name, and a reason text, and nothing is deleted.
                return JsonConvert.SerializeObject(new[] { new { ID = 0L, MaterialCode = "", MaterialName = "", Reason = "没有删除权限" } });
            }
            // The ID string and the current user ID go to the data layer; the returned table is
            // serialized by Newtonsoft as an array of row objects.
            DataTable dt = new WyglClass.StoreHouseNew.Material().Delete(ids, SystemUsers.UserID);

            return JsonConvert.SerializeObject(dt);

        }

        #endregion

        #endregion

        #region 导出信息
        /// <summary>
        /// 导出Excel信息
        /// </summary>
        public void DoExport()
        {
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);

            Hashtable hashtCondition = PublicFunction.Str2HashTable(Condition);
            // The export always starts at page 0 with a page size of 10000, overriding any paging
            // in the client condition, so at most 10000 materials are exported.
            if (!hashtCondition.ContainsKey("@PageNum"))
            {
                hashtCondition.Add("@PageNum", 0);
            }
            else
            {
                hashtCondition["@PageNum"] = 0;
            }
            if (!hashtCondition.ContainsKey("@PageSize"))
            {
                hashtCondition.Add("@PageSize", 10000);
            }
            else
            {
                hashtCondition["@PageSize"] = 10000;
            }

            long recordCount = 0;

            DataTable dt = new WyglClass.StoreHouseNew.Material().QueryMaterialList(hashtCondition, out recordCount);
            DataTable dtRes = new DataTable();

            // These column names become the exported headers, in this order.
            dtRes.Columns.Add("序号");
            dtRes.Columns.Add("资产分类编码");
            dtRes.Columns.Add("资产名称");
            dtRes.Columns.Add("资产分类全称");
            dtRes.Columns.Add("最小计量单位");
            dtRes.Columns.Add("是否停用");
            dtRes.Columns.Add("创建人");
            dtRes.Columns.Add("创建日期");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow newdr = dtRes.NewRow();
                // The serial number is 1-based, so the first row gets 1.
                newdr["序号"] = i + 1;
                newdr["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                newdr["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                newdr["资产分类全称"] = PublicFuction.CNullToStr(dr["AncestorName"]);
                newdr["最小计量单位"] = PublicFuction.CNullToStr(dr["UnitName"]);
                newdr["是否停用"] = PublicFuction.CNullToInt(dr["IsDisable"]) == 1 ? "是" : "否";
                newdr["创建人"] = PublicFuction.CNullToStr(dr["CreateUserName"]);
                newdr["创建日期"] = Convert.ToDateTime(dr["CreateDate"]).ToString("yyyy-MM-dd HH:mm:sss");

                dtRes.Rows.Add(newdr);
            }

            // The title carries today's date, e.g. the material-name heading followed by
            // "(yyyy-MM-dd)".
            string Title = "资产名称" + "(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // The formatted table replaces dt and is then written out by ToExcelFast under Title.
            dt = new BelleRia.Tools.Excel().FormatData(dtRes);
            new BelleRia.Tools.Excel().ToExcelFast(null, dt, Title);
        }

        #endregion

    }

}
