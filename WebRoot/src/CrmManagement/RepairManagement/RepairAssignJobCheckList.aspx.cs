/*
 * Serves a repair dispatch log page with a paged grid, room and precinct lookups, and batch check
 * and cancel actions, all reached from client script through AjaxPro methods. Page_Load registers
 * the class for AjaxPro and sets button visibility from the permission object built on MenuID.
 * Grid pulls one page of log rows from the dispatch service and wraps them in an XML table whose
 * cells carry HTML in CDATA. The lookup methods return comma-joined "id&name" pairs, and Check and
 * Cancel return a serialized ReturnCode. Every AjaxPro method passes its result through JScript
 * escape, so the client must unescape it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Text;
using BelleRia.Base;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairAssignJobCheckList : BasePage
    {
        /// <summary>
        /// Menu key that every Authorization object in this page is built from, both for button
        /// visibility and for the Modify check in Check and Cancel.
        /// </summary>
        private string MenuID = "602290";
        /// <summary>
        /// Dispatch log service used by Grid for the paged query and by Check and Cancel for the
        /// batch actions.
        /// </summary>
        private ServiceLib.RepairManagement.RepairAssignJob bll = new ServiceLib.RepairManagement.RepairAssignJob();
        /// <summary>
        /// Repair service used only by the room and precinct lookups.
        /// </summary>
        private ServiceLib.RepairManagement.Repair bllRepair = new ServiceLib.RepairManagement.Repair();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the client proxies for the AjaxMethod
            // members stay available.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairAssignJobCheckList));
            if (!IsPostBack)
            {
                // Visibility is set only on the first load; it hides buttons but does not stop a
                // direct call, which is why Check and Cancel test Modify again.
                BelleRia.Base.Authorization at = new BelleRia.Base.Authorization(this.MenuID);
                this.btnSearch.Visible = at.Read;
                this.btnCheck.Visible = this.btnCancel.Visible = at.Modify;
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A zero or negative page size falls back to 20 rows.
            pageSize = pageSize > 0 ? pageSize : 20;
            // Turns the client's 1-based page number into the 0-based index the query expects;
            // page 0 or below is then clamped to 0.
            currentPage = currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int recordCount = 0;
            string[] strArrCondition = new string[0];

            // A "#" splits the condition into two parts: the connectors of the first part are
            // switched from "And" to "OR", then the second part is appended. Only the first two
            // pieces are used.
            if (condition.Contains("#"))
            {
                strArrCondition = condition.Split('#');
                string strCondition = BelleRia.PublicFrame.FormatCondition(strArrCondition[0]);
                // The replacement is case-sensitive, so only the exact text "And" produced by
                // FormatCondition is changed.
                strCondition = strCondition.Replace("And", "OR");
                condition = strCondition + BelleRia.PublicFrame.FormatCondition(strArrCondition[1]);
            }
            else
                condition = BelleRia.PublicFrame.FormatCondition(condition);

            // recordCount receives the total across all pages, which the client needs to build its
            // pager.
            DataTable dt = bll.AssignJobLogGetByQuery(pageSize, currentPage, condition, "", out recordCount);
            System.Text.StringBuilder gridXML = new System.Text.StringBuilder();
            gridXML.AppendLine("<TABLE>");
            gridXML.AppendLine("     <Count>" + recordCount + "</Count>");
            gridXML.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // The value written back is the 0-based index, not the page number the client sent.
            gridXML.AppendLine("     <CurrentPage>" + (currentPage) + "</CurrentPage>");

            int i = 0;
            foreach (DataRow r in dt.Rows)
            {
                i++;
                gridXML.AppendLine("     <Item >");
                gridXML.AppendLine("         <ID CLASS=\"Col0\">");
                // The checkbox value is the row ID that the client later sends to Check or Cancel.
                gridXML.AppendLine("             <![CDATA[\n" + "<input type=checkbox value='" + r["ID"] + "' ID=\"cbxId" + r["ID"] + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n" + "]]>");
                // A hidden status field per row lets client script read the raw status code of the
                // rows it selects.
                gridXML.AppendLine("             <![CDATA[\n" + "<input type=hidden value='" + r["Status"].ToString() + "' ID=\"hidStatus" + r["ID"] + "\" name=\"hidStatus\" style=\"border:0:padding:0;\">\n" + "]]>");
                gridXML.AppendLine("         </ID>");
                gridXML.AppendLine("         <ID CLASS=\"Col0\">");
                // Row number runs on across pages: with pageSize 20 and client page 3, currentPage
                // is 2, so rows are numbered 41 to 60.
                gridXML.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
                gridXML.AppendLine("         </ID>");
                gridXML.AppendLine("         <AssignJobType CLASS=\"ColL\">");
                // The numeric dispatch type code is shown as a label through GetAssignTypeName.
                gridXML.AppendLine("             <![CDATA[\n" +  GetAssignTypeName(r["AssignJobType"].ToString()) + "\n]]>");
                gridXML.AppendLine("         </AssignJobType>");
                gridXML.AppendLine("         <HouseName CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(r["HouseName"].ToString()) + "\n]]>");
                
                gridXML.AppendLine("         </HouseName>");
                gridXML.AppendLine("         <RepairPerson CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(r["PersonName"].ToString()) + "\n]]>");
                gridXML.AppendLine("         </RepairPerson>");
                gridXML.AppendLine("         <ServicesID CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + r["ServicesID"] + "\n]]>");

                gridXML.AppendLine("         </ServicesID>");
                gridXML.AppendLine("         <Content CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(r["QuestionName"].ToString()) + "\n]]>");

                gridXML.AppendLine("         </Content>");
                gridXML.AppendLine("         <Code CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + r["VisaName"] + "\n]]>");

                gridXML.AppendLine("         </Code>");
                gridXML.AppendLine("         <Status CLASS=\"ColL\">");
                // The raw status code is shown as its label through GetStatusName.
                gridXML.AppendLine("             <![CDATA[\n" + GetStatusName(r["Status"].ToString()) + "\n]]>");

                gridXML.AppendLine("         </Status>");
                gridXML.AppendLine("         <CreateUserID CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + r["CreateUserName"] + "\n]]>");

                gridXML.AppendLine("         </CreateUserID>");
                gridXML.AppendLine("         <UpdateDate CLASS=\"ColL\">");
                gridXML.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToDate(r["UpdateDate"], "yyyy-MM-dd") + "\n]]>");

                gridXML.AppendLine("         </UpdateDate>");
                gridXML.AppendLine("     </Item>");
            }

            gridXML.AppendLine("</TABLE>");
            // The whole XML string is escaped in JavaScript style, so the client must unescape it
            // before parsing.
            return Microsoft.JScript.GlobalObject.escape(gridXML.ToString());
        }

        /// <summary>
        /// 获取工地/房间对象中是否存在输入的项
        /// </summary>
        /// <param name="HelpInput"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SelectRoom(string HelpInput, string PrecinctID)
        {
            // The precinct filter is added only when PrecinctID is non-empty, not "0" and parses
            // as a long; it is then written as the parsed number.
            string strCondition = string.Empty;
            long precinctId;
            if (PrecinctID != "" && PrecinctID != "0" && long.TryParse(PrecinctID, out precinctId))
            {
                strCondition = " and A.PrecinctID = " + precinctId;
            }
            // The lookup is limited by the current user's ID as well as the typed text.
            DataTable dt = bllRepair.SelectCustomerRoom(HelpInput, BelleRia.Ado.SystemUsers.UserID.ToString(), strCondition);
            string roomStr = string.Empty;
            // With no rows, the result stays an empty string; otherwise entries look like
            // "12&Name,15&Other".
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        roomStr = dt.Rows[i]["HouseID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                    else
                    {
                        roomStr += "," + dt.Rows[i]["HouseID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                }
            }
            return Microsoft.JScript.GlobalObject.escape(roomStr);
        }

        /// <summary>
        /// 获取工地/楼宇对象中是否存在输入的项
        /// </summary>
        /// <param name="HelpInput"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SelectPrecinct(string HelpInput)
        {
            string strCondition = string.Empty;
            if (HelpInput != "")
            {
                // Single quotes in the typed text are doubled before it goes into the LIKE
                // pattern. Only level-1 houses whose name contains the text are matched, and an
                // empty input adds no filter at all.
                strCondition = " and Level=1 and HouseName like '%" + (HelpInput ?? string.Empty).Replace("'", "''") + "%' \n";
            }
            DataTable dt = bllRepair.SelectPrecinct(BelleRia.Ado.SystemUsers.UserID.ToString(), strCondition);
            string roomStr = string.Empty;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        // Same "id&name" comma format as SelectRoom, except the ID comes from the
                        // ID column instead of HouseID.
                        roomStr = dt.Rows[i]["ID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                    else
                    {
                        roomStr += "," + dt.Rows[i]["ID"].ToString() + "&" + dt.Rows[i]["HouseName"].ToString();
                    }
                }
            }
            return Microsoft.JScript.GlobalObject.escape(roomStr);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Check(string ids)
        {
            // Without Modify rights the method returns an empty string instead of a ReturnCode, so
            // the client must treat empty output as a refusal.
            if (!new BelleRia.Base.Authorization(this.MenuID).Modify)
            {
                return string.Empty;
            }
            // ids is passed on unchanged; its format is whatever the client builds from the
            // checked cbxId values.
            BelleRia.Base.ReturnCode rCode = this.bll.Check(ids);
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(rCode));
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Cancel(string ids)
        {
            // Same permission gate as Check: no Modify right means an empty string comes back.
            if (!new BelleRia.Base.Authorization(this.MenuID).Modify)
            {
                return string.Empty;
            }
            BelleRia.Base.ReturnCode rCode = this.bll.Cancel(ids);
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(rCode));
        }

        /// <summary>
        /// 派工类型转换
        /// </summary>
        /// <param name="AssignType"></param>
        /// <returns></returns>
        public string GetAssignTypeName(string AssignType)
        {
            // Maps the codes "1" to "9" to fixed labels; any other value, including empty, gets
            // the same label as "9".
            string result = "";
            switch (AssignType)
            {
                case "1":
                    result = "前介(分户验收)";
                    break;
                case "2":
                    result = "前介(装修工作面)";
                    break;
                case "3":
                    result = "交楼验房";
                    break;
                case "4":
                    result = "跟进施工单位维修";
                    break;
                case "5":
                    result = "物业维修(监理)";
                    break;
                case "6":
                    result = "物业维修(技师,技工)";
                    break;
                case "7":
                    result = "呈批维修";
                    break;
                case "8":
                    result = "有偿维修";
                    break;
                case "9":
                    result = "其他";
                    break;
                default:
                    result = "其他";
                    break;
            }
            return result;
        }

        public string  GetStatusName(string Status)
        {
            // Maps the codes "1" to "5" to fixed labels; any other value, including empty, is
            // shown with the same label as "1".
            string result = "";
            switch (Status)
            {
                case "1":
                    result = "待审核";
                    break;
                case "2":
                    result = "审核逾期";
                    break;
                case "3":
                    result = "待审阅";
                    break;
                case "4":
                    result = "审阅逾期";
                    break;
                case "5":
                    result = "已审阅";
                    break;
                default:
                    result = "待审核";
                    break;
            }
            return result;
        }
    }
}
