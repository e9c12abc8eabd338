/*
 * Serves a paged list of inventory deficit records and an Excel export of the same records. Grid
 * is an AjaxPro method: it turns a client condition string into a parameter Hashtable, calls
 * Inventory.QueryInventoryDeficitList and returns the rows as escaped XML, one Item per row.
 * DoExport builds the same parameters, maps the same result columns onto a table with Chinese
 * headers and passes it to Excel. Page_Load registers Grid for Ajax calls and runs DoExport when
 * the request carries DoExport=1. Grid and DoExport build the query parameters separately, so any
 * change to them must be made in both.
 */
namespace WebRoot.StoreHouseManagementNew
{
    using AjaxPro;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using BelleRia.Tools;
    using Microsoft.JScript;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using WyglClass.StoreHouseNew;

    /// <summary>
    /// Both data paths run under the current user (SystemUsers.UserID) and the right code "305059".
    /// That code string appears three times in the class (Authorization and both GetViewRight
    /// calls), so they must be changed together.
    /// </summary>
    public class InventoryDeficitManageList : BasePage
    {
        // 页面控件（HTML）引用区域开始            
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden UpdateUserID;

        /// <summary>
        /// Filled by the BindData call at the end of Page_Load.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList dStoreHouseType;

        /// <summary>
        /// Ajax registration, the right check and the export only run on the first, non-postback
        /// request. The drop-down binding runs on every request.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Grid can only be called from client script after the page type is registered
                // with AjaxPro here.
                Utility.RegisterTypeForAjax(typeof(InventoryDeficitManageList));
                Authorization auth = new Authorization("305059");
                if (!auth.Add)
                {
                }
                if (!auth.Delete)
                {
                }
                if (!auth.Print)
                {
                }
                // CNullToInt turns a missing or non-numeric DoExport value into something other
                // than 1, so only an explicit DoExport=1 triggers the export. The Condition for
                // the export is read from the same request.
                if (PublicFuction.CNullToInt(Request["DoExport"]) == 1) DoExport();
            }
            // This sits outside the IsPostBack block, so dStoreHouseType is rebound on postbacks
            // as well as on the first load.
            new BindData("30500505", this.dStoreHouseType, 1, "");
        }

        /// <summary>
        /// Converts the value with CNullToStr and then HTML-encodes it. It is used both for visible
        /// cell text and for hidden input values. Because HtmlEncode turns "&gt;" into "&amp;gt;",
        /// a value containing "]]&gt;" cannot close the surrounding CDATA section early.
        /// </summary>
        private static string HtmlText(object value)
        {
            return System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(value));
        }

        /// <summary>
        /// Session is opened read-only, which is enough for reading SystemUsers.UserID.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // Before the query, a PageSize of 0 or less becomes 10, and the one-based CurrentPage
            // is made zero-based and clamped. For example, 3 becomes 2, 1 becomes 0, and 0 becomes
            // -1 and then 0.
            string returnStr = string.Empty;
            System.Text.StringBuilder returnXML = new StringBuilder();
            //每页记录数
            PageSize = PageSize > 0 ? PageSize : 10;
            //当前页码，修正页码从0开始的BUG
            CurrentPage--;
            //防止页码从 1开始
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                // Condition is parsed into stored-procedure-style parameters keyed "@Name".
                // Hashtable.Add throws if Condition already holds @SearchUserID or @ViewRight, and
                // the catch below then returns the exception message instead of XML.
                Hashtable tableCondition = PublicFunction.Str2HashTable(Condition);
                tableCondition.Add("@SearchUserID", SystemUsers.UserID);
                // @PageNum and @PageSize from Condition take precedence over the method arguments.
                // The <PageSize> and <CurrentPage> echoed below still report the arguments.
                if (!tableCondition.ContainsKey("@PageNum"))
                {
                    tableCondition.Add("@PageNum", CurrentPage);
                }

                if (!tableCondition.ContainsKey("@PageSize"))
                {
                    tableCondition.Add("@PageSize", PageSize);
                }

                // The view right is cast to int and passed as a string. The same value is computed
                // again in DoExport.
                int ViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "305059");
                tableCondition.Add("@ViewRight", ViewRight.ToString());

                long RecordCount = 0;//查询记录总数,返回参数
                Inventory Ivtrl = new Inventory();
                // RecordCount is returned through the out parameter and echoed as <Count>, apart
                // from the rows of the current page.
                System.Data.DataTable Dt = Ivtrl.QueryInventoryDeficitList(tableCondition, out RecordCount);

                // The reply always has the root TABLE with Count, PageSize and CurrentPage. When
                // there are no rows it simply has no Item elements.
                returnXML.Append("<TABLE>");
                //计算总数
                returnXML.Append("<Count>" + RecordCount + "</Count>");
                returnXML.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                returnXML.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                if (Dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in Dt.Rows)
                    {
                        returnXML.Append("<Item>");
                        returnXML.Append("<ID CLASS=\"Col0\" >");
                        // The first cell is a checkbox whose value is the row ID after CNullToInt,
                        // so it is always a numeral. Every row's checkbox is named CID.
                        returnXML.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                        returnXML.Append("</ID>");
                        
                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + HtmlText(dr["PlanName"]) + " \n]]>");
                        returnXML.Append("</z>");

                        // This column shows CompanyName, while the hidden HouseId and HouseName
                        // inputs carry the house. DoExport fills the same column from HouseName.
                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n");
                        returnXML.Append(HtmlText(dr["CompanyName"]));
                        returnXML.Append("<input type=\"hidden\"  name=\"HouseId\" value='" + HtmlText(dr["HouseId"]) + "'>");
                        returnXML.Append("<input type=\"hidden\"  name=\"HouseName\" value='" + HtmlText(dr["HouseName"]) + "'>");
                        returnXML.Append(" \n]]></z>");


                        // From here on, each value goes into its own <z CLASS="ColL"> CDATA cell.
                        // The order of the z elements is the column order the client receives.
                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + HtmlText(dr["StoreHouseTypeName"]) + " \n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n");
                        returnXML.Append(HtmlText(dr["StoreHouseName"]));
                        returnXML.Append("<input type=\"hidden\"  name=\"StoreHouseName\" value='" + HtmlText(dr["StoreHouseName"]) + "'>");
                        // IDs go through CNullToInt64 rather than HtmlText, so they are emitted as
                        // plain numbers.
                        returnXML.Append("<input type=\"hidden\"  name=\"StoreHouseID\" value='" + PublicFuction.CNullToInt64(dr["StoreHouseID"]) + "'>");
                        returnXML.Append(" \n]]></z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        // The plan period is rendered as "begin～end" from the two date strings.
                        // DoExport uses the same format.
                        returnXML.Append("<![CDATA[\n" + " " + PublicFuction.CNullToDateString(dr["PlanBeginDate"]) + "～" + PublicFuction.CNullToDateString(dr["PlanEndDate"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + HtmlText(dr["MaterialCode"]) + " \n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["MaterialName"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["Brand"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["Spec"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["Model"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["MaterialTypeName"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["AssetCode"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["UpdateUserName"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["MinUnitName"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["DiffReason"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        // Price, quantity and balance are shown as absolute values, so a stored
                        // negative deficit appears as a positive figure.
                        returnXML.Append("<![CDATA[\n" + " " + PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(dr["AccountPrice"]))) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        // Unlike its neighbours, the quantity is formatted with "F4". For example,
                        // -2.5 becomes 2.5 and then "2.5000".
                        returnXML.Append("<![CDATA[\n" + " " + Math.Abs(PublicFuction.CNullToDec(dr["AdjustAmount"])).ToString("F4") + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(dr["AdjuestBalance"]))) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + PublicFuction.CNullToDateString(dr["StockDate"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n ");
                        returnXML.Append(HtmlText(dr["AssetStatusName"]));
                        // The status name is shown, and the numeric status travels in a hidden
                        // AssetStatus input for client script.
                        returnXML.Append("<input type=\"hidden\"  name=\"AssetStatus\" value='" + PublicFuction.CNullToInt64(dr["AssetStatus"]) + "'>");
                        returnXML.Append("\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n ");
                        returnXML.Append(HtmlText(dr["DrawUserName"]));
                        // The draw user's ID is carried the same way, in a hidden DrawUserID
                        // input.
                        returnXML.Append("<input type=\"hidden\"  name=\"DrawUserID\" value='" + PublicFuction.CNullToInt64(dr["DrawUserID"]) + "'>");
                        returnXML.Append(" \n]]></z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["Invoice"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["UsePlace"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("<z CLASS=\"ColL\">");
                        returnXML.Append("<![CDATA[\n" + " " + HtmlText(dr["Remark"]) + "\n]]>");
                        returnXML.Append("</z>");

                        returnXML.Append("</Item>");
                    }
                }
                returnXML.Append("</TABLE>");
                // The whole XML is escaped with the JScript escape function, so the client must
                // unescape it before parsing.
                returnStr = GlobalObject.escape(returnXML.ToString());
            }
            catch (System.Exception e)
            {
                // On any failure the caller gets the escaped exception message in place of the
                // XML.
                returnStr = e.Message;
                returnStr = GlobalObject.escape(returnStr);
            }
            return returnStr;
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        public void DoExport()
        {
            // The same condition format as Grid, read from the request rather than passed by an
            // Ajax call.
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable queryCondition = PublicFunction.Str2HashTable(Condition);
            // As in Grid, Add throws here if the condition already holds this key. DoExport has no
            // catch of its own.
            queryCondition.Add("@SearchUserID", SystemUsers.UserID);
            if (!queryCondition.ContainsKey("@PageNum"))
            {
                queryCondition.Add("@PageNum", 0);
            }
            if (!queryCondition.ContainsKey("@PageSize"))
            {
                // Defaults to page 0 with a size of 100000, so a single query returns up to 100000
                // rows.
                queryCondition.Add("@PageSize", 100000);
            }
            int ViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "305059");
            queryCondition.Add("@ViewRight", ViewRight.ToString());
            long RecordCount = 0;//查询记录总数,返回参数
            DataTable dt = new Inventory().QueryInventoryDeficitList(queryCondition, out RecordCount);
            // The output columns are fixed by the order of these Columns.Add calls. The row loop
            // fills cells by name, so the order of its assignments does not matter.
            DataTable newDt = new DataTable();
            newDt.Columns.Add("序号");
            newDt.Columns.Add("盘点计划名称");
            newDt.Columns.Add("地区物业公司");
            newDt.Columns.Add("仓库分类");
            newDt.Columns.Add("仓库名称");
            newDt.Columns.Add("计划日期");
            newDt.Columns.Add("资产分类编码");
            newDt.Columns.Add("资产名称");
            newDt.Columns.Add("品牌");
            newDt.Columns.Add("规格");
            newDt.Columns.Add("型号");
            newDt.Columns.Add("资产类别");
            newDt.Columns.Add("资产编码");
            newDt.Columns.Add("盘点人");
            newDt.Columns.Add("最小计量单位");
            newDt.Columns.Add("差异原因");
            newDt.Columns.Add("最小计量单位单价");
            newDt.Columns.Add("盘亏数量");
            newDt.Columns.Add("盘亏金额");
            newDt.Columns.Add("库存日期");
            newDt.Columns.Add("资产状态");
            newDt.Columns.Add("领用人");
            newDt.Columns.Add("发票抬头");
            newDt.Columns.Add("使用位置");
            newDt.Columns.Add("备注");
            // Each source row maps to one output row, with the same conversions and absolute
            // values as Grid but without HTML encoding.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow ndr = newDt.NewRow();
                // The running number starts at 1: row index 0 gets 1.
                ndr["序号"] = i + 1;
                ndr["盘点计划名称"] = PublicFuction.CNullToStr(dr["PlanName"]);
                ndr["仓库名称"] = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                // This column takes HouseName here, while the grid shows CompanyName.
                ndr["地区物业公司"] = PublicFuction.CNullToStr(dr["HouseName"]);
                ndr["仓库分类"] = PublicFuction.CNullToStr(dr["StoreHouseTypeName"]);
                ndr["计划日期"] = PublicFuction.CNullToDateString(dr["PlanBeginDate"]) + "～" + PublicFuction.CNullToDateString(dr["PlanEndDate"]);
                ndr["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                ndr["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                ndr["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);
                ndr["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                ndr["型号"] = PublicFuction.CNullToStr(dr["Model"]);
                ndr["资产类别"] = PublicFuction.CNullToStr(dr["MaterialTypeName"]);
                ndr["资产编码"] = PublicFuction.CNullToStr(dr["AssetCode"]);
                ndr["盘点人"] = PublicFuction.CNullToStr(dr["UpdateUserName"]);
                ndr["最小计量单位"] = PublicFuction.CNullToStr(dr["MinUnitName"]);
                ndr["差异原因"] = PublicFuction.CNullToStr(dr["DiffReason"]);
                ndr["最小计量单位单价"] = PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(dr["AccountPrice"])));
                ndr["盘亏数量"] = Math.Abs(PublicFuction.CNullToDec(dr["AdjustAmount"])).ToString("F4");
                ndr["盘亏金额"] = PublicFuction.KeepFourDec(Math.Abs(PublicFuction.CNullToDec(dr["AdjuestBalance"])));
                ndr["库存日期"] = PublicFuction.CNullToDateString(dr["StockDate"]);
                ndr["资产状态"] = PublicFuction.CNullToStr(dr["AssetStatusName"]);
                ndr["领用人"] = PublicFuction.CNullToStr(dr["DrawUserName"]);
                ndr["发票抬头"] = PublicFuction.CNullToStr(dr["Invoice"]);
                ndr["使用位置"] = PublicFuction.CNullToStr(dr["UsePlace"]);
                ndr["备注"] = PublicFuction.CNullToStr(dr["Remark"]);
                newDt.Rows.Add(ndr);
            }
            // The title carries the server's current date in yyyy-MM-dd form.
            string title = "盘亏处理清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // The filled table is passed through FormatData before ToExcelFast writes it with the
            // title.
            dt = new Excel().FormatData(newDt);
            new Excel().ToExcelFast(null, dt, title);
        }

    }
}
