/*
 * Lists stock bills and exports them to Excel. The browser calls Grid through AjaxPro to get one
 * page of bills as an escaped XML-like string. It can also reload the page with DoExport set to 1
 * for the filtered list or 2 for one bill's asset lines. Page_Load checks the print right before
 * it shows the export buttons or runs either export, and it does both only on non-postback
 * requests. Grid and DoExport both turn a condition string into a Hashtable of parameters for
 * QueryInOutBillList. Grid pages by the client's page number, while DoExport always asks for page
 * 0 with 5000 rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouseNew;
using BelleRia.Ado;
using System.Collections;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryProfitManageList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // AjaxPro registration, the rights check and any export run only on the first request
            // for the page, never on postbacks.
            if (!IsPostBack)
            {
                AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryProfitManageList));

                // The same permission code is later passed to GetViewRight in Grid, so button
                // visibility and the list's @ViewRight come from one permission entry.
                Authorization Auth = new Authorization("305057");

                if (!Auth.Print)
                {
                    btnExcelBillOut.Visible = false;
                    btnExcelOut.Visible = false;
                }
                // An export needs both the print right and a DoExport value of exactly 1 or 2; any
                // other value exports nothing and the page renders normally.
                if (Auth.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                    DoExport();
                if (Auth.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2)
                    DoDetailExport();
            }

            // This sits outside the IsPostBack check, so dStoreHouseType is bound again on every
            // request, postbacks included.
            new BindData("30500505", dStoreHouseType, 1, "");
        }

        #region 数据列表
        /// <summary>
        /// AjaxPro entry point with read/write session access. It returns either the
        /// JScript-escaped table text or the escaped exception message, so the client has to
        /// unescape the result and tell an error text apart from a TABLE document.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string CodeStr = string.Empty;
            System.Text.StringBuilder Code = new System.Text.StringBuilder();

            try
            {
                // Page sizes of zero or less fall back to 10. The client's 1-based page number
                // becomes 0-based and is clamped, e.g. page 1 becomes 0, and page 0 becomes -1 and
                // is clamped to 0.
                PageSize = PageSize > 0 ? PageSize : 10;
                CurrentPage--;

                CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // Hashtable.Add throws on an existing key, so a condition string that already
                // holds @SearchUserID or @ViewRight ends in the catch and returns that error text.
                ht.Add("@SearchUserID", SystemUsers.UserID);

                // Paging keys already present in Condition win over the method arguments. The
                // PageSize and CurrentPage written into the output are still the arguments.
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }

                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                // The user's view right for the permission code is sent to the query as a string
                // in @ViewRight.
                int ViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "305057");
                ht.Add("@ViewRight", ViewRight.ToString());
                long Count = 0;

                System.Data.DataTable data = new InOutStock().QueryInOutBillList(ht, out Count);

                // Output shape: a TABLE root holding Count, PageSize and the 0-based CurrentPage,
                // then one Item per row. Each Item starts with an ID element for the checkbox and
                // continues with z cells in display order, with the cell HTML inside CDATA.
                Code.Append("<TABLE>");
                Code.Append("<Count>" + Count + "</Count>");
                Code.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                Code.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (System.Data.DataRow Info in data.Rows)
                {
                    Code.Append("<Item>");

                    Code.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value is the bill ID. Its name is CID, which is also the
                    // request value DoDetailExport reads.
                    Code.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(Info["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    Code.Append("</ID>");

                    Code.Append("<z CLASS=\"ColL\">");
                    // Text columns are HTML-encoded before going into the CDATA. The ID in the
                    // Detail call has already passed through CNullToInt64.
                    Code.Append("<![CDATA[\n <a href='#' onclick=\"InventoryProfitBill.Detail('" + PublicFuction.CNullToInt64(Info["ID"]) + "',0)\">" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["BillNo"])) + "</a> \n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["CompanyName"])) + " \n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["StoreHouseName"])) + " \n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["HouseName"])) + "\n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(Info["SubmitDate"]) + "\n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(Info["CreateDate"]) + "\n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["PlanName"])) + "\n]]>");
                    Code.Append("</z>");

                    // CheckStatus is read once and used for both the status name and the action
                    // links. Enum.GetName returns null for a number with no member, and that
                    // appends as an empty cell.
                    int checkStatus = PublicFuction.CNullToInt(Info["CheckStatus"]);
                    Code.Append("<z CLASS=\"ColL CheckStatusName\">");
                    Code.Append("<![CDATA[\n " + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), checkStatus) + "\n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["DeptName"])) + "\n]]>");
                    Code.Append("</z>");

                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(Info["ApplyUserName"])) + "\n]]>");
                    Code.Append("</z>");
                    Code.Append("<z CLASS=\"ColL\">");
                    Code.Append("<![CDATA[\n");
                    // Action links appear only for bills the current user created; other bills get
                    // an empty action cell. By status: 0 starts approval with incident '0', 1 and
                    // 4 show the workflow link, 2 adds withdraw, and 3 offers resubmit with the
                    // stored BPMIncident plus give up. Any other status gets no link.
                    if (PublicFuction.CNullToInt64(Info["CreateUserID"]) == SystemUsers.UserID)
                    {
                        switch (checkStatus)
                        {
                            case 0: //编辑
                                Code.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit(" + PublicFuction.CNullToInt(Info["ID"]) + ",'0')\">发起审批</a>");
                                break;
                            case 1: //审核中
                                Code.Append("<a href=\"" + PublicFuction.CNullToStr(Info["BPMURL"]) + "\" target= \"_blank\">查看流程</a>");
                                break;
                            case 2: //审核通过
                                Code.Append("<a href=\"" + PublicFuction.CNullToStr(Info["BPMURL"]) + "\" target= \"_blank\">查看流程</a>");
                                Code.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGetBack'," + PublicFuction.CNullToInt(Info["ID"]) + ",'" + PublicFuction.CNullToStr(Info["BPMIncident"]) + "')\">撤回</a>");
                                break;
                            case 3: //审核未通过
                                Code.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit(" + PublicFuction.CNullToInt(Info["ID"]) + ",'" + PublicFuction.CNullToStr(Info["BPMIncident"]) + "')\">重新审批</a>");

                                Code.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(Info["ID"]) + ",'" + PublicFuction.CNullToStr(Info["BPMIncident"]) + "')\">废弃</a>");
                                break;
                            case 4: //已撤回
                                Code.Append("<a href=\"" + PublicFuction.CNullToStr(Info["BPMURL"]) + "\" target= \"_blank\">查看流程</a>");
                                break;
                        }
                    }
                    Code.Append("\n]]></z>");

                    Code.Append("</Item>");
                }
                Code.Append("</TABLE>");
            }
            catch (Exception e)
            {
                // On failure the message is escaped the same way as normal output, so the client
                // receives plain text instead of a TABLE document.
                CodeStr = e.Message;
                return Microsoft.JScript.GlobalObject.escape(CodeStr);
            }

            return Microsoft.JScript.GlobalObject.escape(Code.ToString());
        }
        #endregion

        /// <summary>
        /// Reads Condition from the request instead of from arguments. Page and size are
        /// overwritten to 0 and 5000 whatever the condition set, so one query supplies every
        /// exported row, at most 5000 under that paging.
        /// </summary>
        public void DoExport()
        {
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable ht = PublicFunction.Str2HashTable(Condition);
            ht.Add("@SearchUserID", SystemUsers.UserID);

            if (!ht.ContainsKey("@PageNum"))
            {
                ht.Add("@PageNum", 0);
            }
            else
            {
                ht["@PageNum"] = 0;
            }

            if (!ht.ContainsKey("@PageSize"))
            {
                ht.Add("@PageSize", 5000);
            }
            else
            {
                ht["@PageSize"] = 5000;
            }

            long Count = 0;
            System.Data.DataTable data = new InOutStock().QueryInOutBillList(ht, out Count);

            // The column titles become the Excel headers. Each source row is copied as text,
            // starting with a 1-based sequence number.
            System.Data.DataTable Export = new System.Data.DataTable();
            Export.Columns.Add("序号");
            Export.Columns.Add("盘盈处理单号");
            Export.Columns.Add("地区物业公司");
            Export.Columns.Add("仓库名称");
            Export.Columns.Add("申请项目");
            Export.Columns.Add("创建日期");
            Export.Columns.Add("盘盈处理日期");
            Export.Columns.Add("盘点计划名称");
            Export.Columns.Add("审核状态");
            Export.Columns.Add("申请部门");
            Export.Columns.Add("申请人");

            for (int i = 0; i < data.Rows.Count; i++)
            {
                System.Data.DataRow Info = data.Rows[i];
                System.Data.DataRow row = Export.NewRow();
                row["序号"] = i + 1;
                row["盘盈处理单号"] = PublicFuction.CNullToStr(Info["BillNo"]);
                row["地区物业公司"] = PublicFuction.CNullToStr(Info["CompanyName"]);
                row["仓库名称"] = PublicFuction.CNullToStr(Info["StoreHouseName"]);
                row["申请项目"] = PublicFuction.CNullToStr(Info["HouseName"]);
                // Null dates become empty text and other dates are formatted yyyy-MM-dd. The
                // columns are filled in the same order as Grid's cells: SubmitDate first, then
                // CreateDate.
                row["创建日期"] = Info["SubmitDate"] is DBNull ? "" : Convert.ToDateTime(Info["SubmitDate"]).ToString("yyyy-MM-dd");
                row["盘盈处理日期"] = Info["CreateDate"] is DBNull ? "" : Convert.ToDateTime(Info["CreateDate"]).ToString("yyyy-MM-dd");
                row["盘点计划名称"] = PublicFuction.CNullToStr(Info["PlanName"]);
                row["审核状态"] = Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), PublicFuction.CNullToInt(Info["CheckStatus"]));
                row["申请部门"] = PublicFuction.CNullToStr(Info["DeptName"]);
                row["申请人"] = PublicFuction.CNullToStr(Info["ApplyUserName"]);
                Export.Rows.Add(row);
            }
            string Title = "盘盈处理单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // data is reused to hold the formatted table, which is handed to ToExcelFast with the
            // dated title.
            data = new BelleRia.Tools.Excel().FormatData(Export);
            new BelleRia.Tools.Excel().ToExcelFast(null, data, Title);
        }

        /// <summary>
        /// Exports the lines of the single bill whose ID comes from the CID request value, using
        /// the same build-format-write steps as DoExport.
        /// </summary>
        public void DoDetailExport()
        {
            long BillID = PublicFuction.CNullToInt64(Request["CID"]);
            System.Data.DataTable data = new InOutStock().QueryBuyInStockDetailInfo(BillID);

            System.Data.DataTable Export = new System.Data.DataTable();
            Export.Columns.Add("序号");
            Export.Columns.Add("资产分类编码");
            Export.Columns.Add("资产名称");
            Export.Columns.Add("品牌");
            Export.Columns.Add("规格");
            Export.Columns.Add("型号");
            Export.Columns.Add("资产类别");
            Export.Columns.Add("资产编码");
            Export.Columns.Add("财务NC编码");
            Export.Columns.Add("单位");
            Export.Columns.Add("单价");
            Export.Columns.Add("最小计量单位");
            Export.Columns.Add("最小计量单位数量");
            Export.Columns.Add("最小计量单位单价");
            Export.Columns.Add("单位/最小计量单位换算比例");
            Export.Columns.Add("总金额");
            Export.Columns.Add("供货商");
            Export.Columns.Add("供货商联系方式");
            Export.Columns.Add("未入库");
            Export.Columns.Add("质保期");
            Export.Columns.Add("保修期");
            Export.Columns.Add("生产日期");
            Export.Columns.Add("备注");


            for (int i = 0; i < data.Rows.Count; i++)
            {
                System.Data.DataRow Info = data.Rows[i];
                System.Data.DataRow row = Export.NewRow();
                row["序号"] = i + 1;
                row["资产分类编码"] = PublicFuction.CNullToStr(Info["MaterialCode"]);
                row["资产名称"] = PublicFuction.CNullToStr(Info["MaterialName"]);
                row["品牌"] = PublicFuction.CNullToStr(Info["Brand"]);
                row["规格"] = PublicFuction.CNullToStr(Info["Spec"]);
                row["型号"] = PublicFuction.CNullToStr(Info["Model"]);
                row["资产类别"] = PublicFuction.CNullToStr(Info["AssetClassName"]);
                row["资产编码"] = PublicFuction.CNullToStr(Info["AssetCode"]);
                row["财务NC编码"] = PublicFuction.CNullToStr(Info["NCCode"]);
                row["单位"] = PublicFuction.CNullToStr(Info["Unit"]);
                // Prices, quantities and totals go through KeepFourDec. The conversion rate and
                // the not-yet-stocked amount use {0:F}, which gives the culture's default decimal
                // count, e.g. 2.5 becomes 2.50 under a two-decimal culture.
                row["单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(Info["Price"]));
                row["最小计量单位"] = PublicFuction.CNullToStr(Info["MinUnitName"]);
                row["最小计量单位数量"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(Info["MinUnitAmount"]));
                row["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(Info["StockPrice"]));
                row["单位/最小计量单位换算比例"] = String.Format("{0:F}", PublicFuction.CNullToDec(Info["UnitConvertRate"]));
                row["总金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(Info["TotalMoney"]));
                row["供货商"] = PublicFuction.CNullToStr(Info["Supplier"]);
                row["供货商联系方式"] = PublicFuction.CNullToStr(Info["SupplierContact"]);
                row["未入库"] = String.Format("{0:F}", PublicFuction.CNullToDec(Info["BuyUnInStockAmount"]));
                // Each of the three dates is formatted yyyy-MM-dd, and a stored 1900-01-01 is
                // treated as no date and exported as an empty cell.
                String Warranty = Convert.ToDateTime(Info["Warranty"]).ToString("yyyy-MM-dd");
                if (Warranty == "1900-01-01")
                    Warranty = "";
                row["质保期"] = Warranty;
                String WarrantyPeriod = Convert.ToDateTime(Info["WarrantyPeriod"]).ToString("yyyy-MM-dd");
                if (WarrantyPeriod == "1900-01-01")
                    WarrantyPeriod = "";
                row["保修期"] = WarrantyPeriod;
                String ProductionDate = Convert.ToDateTime(Info["ProductionDate"]).ToString("yyyy-MM-dd");
                if (ProductionDate == "1900-01-01")
                    ProductionDate = "";
                row["生产日期"] = ProductionDate;
                row["备注"] = PublicFuction.CNullToStr(Info["Remark"]);

                Export.Rows.Add(row);
            }
            string Title = "盘盈处理单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            data = new BelleRia.Tools.Excel().FormatData(Export);
            new BelleRia.Tools.Excel().ToExcelFast(null, data, Title);
        }
    }

}
