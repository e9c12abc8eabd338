/*
 * Serves an inventory-plan list page. Page_Load registers AjaxPro proxies and fills the
 * storehouse-type drop-down, and client script then calls the AjaxMethod members. GridDetail pages
 * through plan details from Inventory.QueryPlanDetailList and builds an XML document whose cells
 * hold HTML fragments. For each row it picks the action links from SchemeStatus, from whether a
 * LanLingBPMIncident is present, and from the current user's right to void. The other methods each
 * forward one call to a new Inventory instance and return its result, serializing ReturnCode
 * values as JSON, so no state is kept between calls.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using BelleRia.Base;
using Microsoft.JScript;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using System.Data;
using Newtonsoft.Json;
using WyglClass.StoreHouseNew.Entity;
namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryList : BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Proxies are registered on every load, postbacks included, so client script can call
            // the AjaxMethod members of this page, of InventoryDetail and of Business2BPMList.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryDetail));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.BPMSite.WorkFlow.Business2BPMList));
            //页面初始化 
            BelleRia.Base.Authorization Auth = new BelleRia.Base.Authorization("305055");

            // Binding only on the first load lets a postback keep the user's drop-down selection
            // from view state instead of resetting it.
            if (!IsPostBack)
            {
                //绑定仓库类型
                new BelleRia.BindData("30500505", dStoreHouseType, 1, "");
            }

        }
        /// <summary>
        /// Returns the escaped XML grid for one page, or the escaped exception message if anything
        /// inside the try fails, so the client has to tell the two apart after unescaping.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GridDetail(int PageSize, int CurrentPage, string Condition)
        {
            string txt = string.Empty;
            StringBuilder strXML = new StringBuilder();//定义字符串
            StringBuilder pStr = new StringBuilder();
            // Non-positive sizes fall back to 20, and the 1-based page from the client becomes
            // 0-based: 1 gives 0, 3 gives 2, and 0 or negative values give 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            // This right is checked once per call, outside the try, and it decides whether the 作废
            // link appears in statuses 0, 1, 2 and 5 (status 5 only for rows without a BPM
            // incident).
            bool isReturn = new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "30505501");//反盘点权限
            try
            {
                System.Collections.Hashtable hsCondition = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // A @PageNum or @PageSize already in Condition wins over the computed value, but
                // the XML header still reports the computed PageSize and CurrentPage.
                if (!hsCondition.ContainsKey("@PageNum"))
                {
                    hsCondition.Add("@PageNum", CurrentPage);
                }
                if (!hsCondition.ContainsKey("@PageSize"))
                {
                    hsCondition.Add("@PageSize", PageSize);
                }
                // Unlike the paging keys, this is added without a ContainsKey check, so a
                // Condition that already holds @SearchUserID makes Hashtable.Add throw and the
                // catch returns the message instead of XML.
                hsCondition.Add("@SearchUserID", BelleRia.Ado.SystemUsers.UserID);
                Int64 Count = 0;

                // Count receives the total matching rows from the query, while dt holds only the
                // requested page.
                DataTable dt = new Inventory().QueryPlanDetailList(hsCondition, out Count);

                // The layout is a TABLE root with Count, PageSize and CurrentPage, then one Item
                // per row with an ID cell and several z cells whose CLASS names the column. Each
                // cell wraps its HTML in CDATA so the markup does not break the XML.
                strXML.Append("<TABLE>");
                strXML.Append("<Count>" + Count + "</Count>");
                strXML.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                strXML.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");


                foreach (DataRow dr in dt.Rows)
                {
                    strXML.Append("<Item>");
                    strXML.Append("<ID CLASS=\"Col0\" >");
                    // The checkbox value uses ID converted to int, while the links below use the
                    // Int64 conversion of the same column.
                    strXML.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"DetailCID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strXML.Append("</ID>");

                    strXML.Append("<z CLASS=\"ColL PlanName\">");
                    // Text from the database is HTML-encoded before it goes into the fragment; the
                    // numeric IDs come from CNullTo conversions and are written as plain numbers.
                    strXML.Append("<![CDATA[\n <a href='#' onclick=\"Inventory.ViewDetail(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["PlanName"])) + "</a>  \n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL StoreHouseName\">");
                    strXML.Append("<![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["StoreHouseName"])) + " \n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL InventoryMold\">");
                    // Enum.GetName returns null for a value with no enum member, and concatenating
                    // null adds nothing, so such a row shows an empty cell.
                    strXML.Append("<![CDATA[\n " + System.Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.InventoryMold), PublicFuction.CNullToInt(dr["InventoryMold"])) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL InventoryType\">");
                    strXML.Append("<![CDATA[\n " + System.Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.InventoryType), PublicFuction.CNullToInt(dr["InventoryType"])) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL MaterialType\">");
                    // The replacements run one after another on the whole string, so every digit 1
                    // to 4 is replaced wherever it appears: "1,3" turns into two labels joined by
                    // the comma. None of the labels contains a digit, so a later Replace cannot
                    // change an earlier result.
                    strXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["MaterialType"]).Replace("1", "物料").Replace("2", "低值易耗品").Replace("3", "固定资产").Replace("4", "成本类资产")) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL PlanDateRange\">");
                    // Missing dates come back from CNullToDateString in whatever form it uses for
                    // null, and the two dates are joined by a full-width tilde.
                    strXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["PlanBeginDate"]) + "～" + PublicFuction.CNullToDateString(dr["PlanEndDate"]) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL ActualOpeningDate\">");
                    strXML.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(dr["ActualOpeningDate"]) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL ActualOpeningUser\">");
                    strXML.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ActualOpeningUser"])) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL\">");
                    strXML.Append("<![CDATA[\n " + System.Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.InventoryStatus), PublicFuction.CNullToInt(dr["SchemeStatus"])) + "\n]]>");
                    strXML.Append("</z>");

                    strXML.Append("<z CLASS=\"ColL\">");
                    // The same SchemeStatus shown as a name above selects the action links. Values
                    // 0 to 6 each have a case; any other value writes no CDATA, leaving the action
                    // cell empty.
                    switch (PublicFuction.CNullToInt(dr["SchemeStatus"]))
                    {
                        case 0:
                            strXML.Append("<![CDATA[\n ");
                            strXML.Append("<a href='#' onclick=\"Inventory.Detail(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">开始盘点</a>");
                            if (isReturn)
                            {
                                // The void action passes an empty string as the third argument,
                                // where the approval actions below pass ErpProcessTaskID.
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + ",''," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'作废',this)\">作废</a>");
                            }
                            strXML.Append(" \n]]>");

                            break;
                        case 1:
                            strXML.Append("<![CDATA[\n ");
                            strXML.Append("<a href='#' onclick=\"Inventory.Detail(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">继续盘点</a>");
                            strXML.Append("<a href='#' onclick=\"Inventory.CloseInventory(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">结盘</a>");
                            if (isReturn)
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + ",''," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'作废',this)\">作废</a>");
                            }
                            strXML.Append(" \n]]>");

                            break;
                        case 2:
                            strXML.Append("<![CDATA[\n ");
                            // The '0' in the second argument stands where cases 3 and 5 pass the
                            // row's LanLingBPMIncident, so this starts a submission without an
                            // existing incident.
                            strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(dr["ID"]) + ",'0',this)\">发起审批</a>");
                            strXML.Append("<a href='#' onclick=\"Inventory.ReturnInventory(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">反结盘</a>");
                            if (isReturn)
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + ",''," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'作废',this)\">作废</a>");
                            }
                            strXML.Append(" \n]]>");

                            break;
                        case 3:
                            strXML.Append("<![CDATA[\n ");
                            // A non-empty LanLingBPMIncident sends the row through the LLBPM
                            // functions and BPMURL. Without one, the same actions go through
                            // Inventory.Process with the ERP task ID.
                            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(dr["LanLingBPMIncident"])))
                            {
                                //审批中的只能 撤回，查看流程
                                strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGetBack'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(dr["LanLingBPMIncident"]))) + "')\">撤回</a>");
                                // BPMURL is put in href after attribute encoding only, and it
                                // opens in a new window.
                                strXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                            }
                            else
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + "," + PublicFuction.CNullToInt64(dr["ErpProcessTaskID"]) + "," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'撤回',this)\">撤回</a>");
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + "," + PublicFuction.CNullToInt64(dr["ErpProcessTaskID"]) + "," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'查看流程',this)\">查看流程</a>");
                            }
                            strXML.Append(" \n]]>");
                            break;
                        case 5:
                            strXML.Append("<![CDATA[\n ");
                            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(dr["LanLingBPMIncident"])))
                            {
                                // The row's existing incident is passed as the second LLBPMSubmit
                                // argument, where case 2 passes '0'.
                                strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit(" + PublicFuction.CNullToInt(dr["ID"]) + ",'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(dr["LanLingBPMIncident"]))) + "',this)\">重新审批</a>");
                                strXML.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper('BPMGiveUp'," + PublicFuction.CNullToInt(dr["ID"]) + ",'" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(dr["LanLingBPMIncident"]))) + "')\">废弃</a>");
                            }
                            else
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + "," + PublicFuction.CNullToInt64(dr["ErpProcessTaskID"]) + "," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'重新提交',this)\">重新提交</a>");
                                if (isReturn)
                                {
                                    strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + ",''," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'作废',this)\">作废</a>");
                                }
                            }
                            strXML.Append(" \n]]>");

                            break;
                        case 4:
                            strXML.Append("<![CDATA[\n ");
                            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(dr["LanLingBPMIncident"])))
                            {
                                // Status 4 offers only the view link, on either path.
                                strXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                            }
                            else
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + "," + PublicFuction.CNullToInt64(dr["ErpProcessTaskID"]) + "," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'查看流程',this)\">查看流程</a>");
                            }
                            strXML.Append(" \n]]>");

                            break;
                        case 6:
                            strXML.Append("<![CDATA[\n ");
                            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(dr["LanLingBPMIncident"])))
                            {
                                // Status 6 with an incident allows reverse closing and viewing the
                                // flow; without one, only the view link is offered.
                                strXML.Append("<a href='#' onclick=\"Inventory.ReturnInventory(" + PublicFuction.CNullToInt64(dr["ID"]) + ")\">反结盘</a>");
                                strXML.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dr["BPMURL"])) + "\" target= \"_blank\">查看流程</a>");
                            }
                            else
                            {
                                strXML.Append("<a href='#' onclick=\"Inventory.Process(" + PublicFuction.CNullToInt64(dr["ID"]) + "," + PublicFuction.CNullToInt64(dr["DBID"]) + "," + PublicFuction.CNullToInt64(dr["ErpProcessTaskID"]) + "," + PublicFuction.CNullToInt64(dr["StoreHouseTypeId"]) + ",'查看流程',this)\">查看流程</a>");
                            }
                            strXML.Append(" \n]]>");

                            break;
                    }
                    strXML.Append("</z>");
                    strXML.Append("</Item>");
                }
                strXML.Append("</TABLE>");
                // GlobalObject.escape percent-encodes the whole string, so the client must
                // unescape it before parsing the XML.
                txt = GlobalObject.escape(strXML.ToString());
            }
            catch (Exception e)
            {
                // Only the exception message is returned; any XML built before the failure is
                // dropped.
                pStr.Append(e.Message);
                txt = GlobalObject.escape(pStr.ToString());
            }

            return txt;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int CheckTaskSubmitted(long PlanDetailID)
        {
            // Returns the integer from Inventory.CheckTaskSubmitted unchanged; the meaning of its
            // values is set there.
            return new WyglClass.StoreHouseNew.Inventory().CheckTaskSubmitted(PlanDetailID);
        }
        /// <summary>
        /// 进一步处理盘点
        /// </summary>
        /// <param name="PlanDetailID"></param>
        /// <param name="Action"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ReturnInventory(long PlanDetailID, string Action)
        {
            // Action is forwarded as given, and the ReturnCode is serialized with JsonConvert so
            // the client gets a JSON string.
            ReturnCode result = new Inventory().ReturnInventory(PlanDetailID, Action);
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 更改方案的状态，目前只供盘点使用
        /// </summary>
        /// <param name="Status"></param>
        /// <param name="PlanDetailID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdatePlanTaskStatus(int Status, string TaskID, string PlanDetailID)
        {

            // Status and PlanDetailID are forwarded to Inventory.UpdatePlanTaskStatus, and the
            // ReturnCode comes back as JSON.
            ReturnCode success = new Inventory().UpdatePlanTaskStatus(Status, PlanDetailID);
            return JsonConvert.SerializeObject(success);
        }
        /// <summary>
        /// 得到当前盘点任务的最新BPMStepID
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetInventoryBPMStepID(string TaskID)
        {
            // Returns the string from Inventory.GetInventoryBPMStepID for the task without
            // changing it.
            return new Inventory().GetInventoryBPMStepID(TaskID);
        }
        /// <summary>
        /// 检查方案存放位置是否重复
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int CheckInventoryStoreHouseRepeat(long CID)
        {
            // Returns the integer from Inventory.CheckInventoryStoreHouseRepeat for the given CID
            // unchanged.
            return new Inventory().CheckInventoryStoreHouseRepeat(CID);
        }
    }
}
