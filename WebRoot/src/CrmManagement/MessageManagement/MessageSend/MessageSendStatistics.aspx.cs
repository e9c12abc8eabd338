/*
 * Serves a page that lists sent text messages page by page and exports them to Excel. On the first
 * load it fills the company drop-down and the category combo box, and it exports at once when the
 * request asks for it. Client script calls Grid through AjaxPro and gets back an escaped XML-like
 * table with one Item per row. Grid and the nested export class both mask phone numbers the same
 * way. Both also resolve a category in two steps: from the row's kind code to a menu ID through
 * GetDicMessageGroupTypeList, then from that ID to a name in the role list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Microsoft.JScript;

using BelleRia.Base;
using ServiceLib.MessageGroupSend;

    namespace WebRoot.CrmManagement.MessageManagement.MessageSend {

    public partial class MessageSendStatistics : BasePage {
        /// <summary>
        /// Shared by Page_Load, Grid and ExportExcel on this page instance; the nested export class
        /// creates its own instance instead.
        /// </summary>
        private MessageNew bll = new MessageNew();

        /// <summary>
        /// AjaxPro registration runs on every request, postbacks included, so Grid stays callable;
        /// the lists are filled and the export checked only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSendStatistics));
            if (!IsPostBack) {
                DataTable tempdt123 = bll.GetDQCompanyList();
                if (tempdt123 != null && tempdt123.Rows.Count > 0) {
                    foreach (DataRow row in tempdt123.Rows) {
                        sltDQCompany.Items.Add(new ListItem(row["DepartmentName"].ToString(), row["DepartmentID"].ToString()));
                    }
                }
                DataTable dt = bll.GetOpRoleList();
                // Binds the same role list that Grid and the export later search by MenuID to name
                // each category.
                cboMessageGroupKind.BindDataToControl(dt, "MenuID", "MenuName", "-1");
                // Only a request value that converts to 1 starts the export.
                if (PublicFuction.CNullToInt(Request["jzr_Grid_ToExcel"]) == 1) {
                    ExportExcel();
                }
            }
        }

        /// <summary>
        /// Session state is available read-only during this AJAX call.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition) {
            // A non-positive page size falls back to 20. The client page number is 1-based and is
            // shifted to 0-based, then clamped at 0. For example, page 3 with size 20 becomes
            // index 2, and its rows are numbered from 41.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int total = 0;
            string menuId = string.Empty;
            string destination = string.Empty;

            Hashtable paramList = new Hashtable();
            paramList = PublicFunction.Str2HashTable(condition);
            DataTable dt = bll.GetMessageDataList(pageSize, currentPage, paramList, out total);
            StringBuilder rtnValue = new StringBuilder();
            rtnValue.AppendLine("<TABLE>");
            rtnValue.AppendLine("     <Count>" + total + "</Count>");
            rtnValue.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // This sends the 0-based index back, not the page number the client sent.
            rtnValue.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int i = 0;
            // Loaded once per call, not once per row, because each row's category name is looked
            // up in it.
            DataTable idt1 = bll.GetOpRoleList();
            foreach (DataRow item in dt.Rows) {
                ++i;
                rtnValue.AppendLine("     <Item>");
                rtnValue.AppendLine("         <ID CLASS=\"Col0\">");
                // The running number continues across pages: pageSize * currentPage + i.
                rtnValue.AppendLine("             <![CDATA[\n" + ((pageSize * currentPage) + i) + "\n]]>");
                rtnValue.AppendLine("         </ID>");
                rtnValue.AppendLine("         <dqCompany CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["dqCompany"]) + "\n]]>");
                rtnValue.AppendLine("         </dqCompany>");
                rtnValue.AppendLine("         <PrecinctName CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["PrecinctName"]) + "\n]]>");
                rtnValue.AppendLine("         </PrecinctName>");
                rtnValue.AppendLine("         <HouseName CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["HouseName"]) + "\n]]>");
                rtnValue.AppendLine("         </HouseName>");
                rtnValue.AppendLine("         <CustomerName CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["CustomerName"]) + "\n]]>");
                rtnValue.AppendLine("         </CustomerName>");
                rtnValue.AppendLine("         <OperatorName CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["OperatorName"]) + "\n]]>");
                rtnValue.AppendLine("         </OperatorName>");
                destination = item["Destination"].ToString().Trim();
                rtnValue.AppendLine("         <Destination CLASS=\"ColL\">");
                // Values longer than 7 characters keep their first 3 and last 4 characters around
                // four asterisks, so "12345678901" becomes "123****8901". Values of 7 characters
                // or fewer are shown as they are.
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(destination.Length > 7 ? destination.Substring(0, 3) + "****" + destination.Substring(destination.Length - 4, 4) : destination) + "\n]]>");
                rtnValue.AppendLine("         </Destination>");
                // TryGetValue always assigns menuId. An unknown kind sets it to null, which the
                // check below treats as an unknown category, so no value carries over from the
                // previous row.
                GetDicMessageGroupTypeList().TryGetValue(item["MessageGroupKind"].ToString(), out menuId);
                rtnValue.AppendLine("         <MessageGroupType CLASS=\"ColL\">");
                if (idt1 != null && idt1.Rows.Count > 0) {
                    if (!string.IsNullOrEmpty(menuId)) {
                        // The filter string is built only from the fixed menu IDs in the
                        // dictionary.
                        DataRow[] findRows = idt1.Select("MenuID='" + menuId + "'");
                        // Whether the role list is empty, the kind is unmapped, or the menu ID is
                        // not found, the same fallback label is written.
                        if (findRows != null && findRows.Length > 0)
                            rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(findRows[0]["MenuName"]) + "\n]]>");
                        else
                            rtnValue.AppendLine("             <![CDATA[\n未知类别\n]]>");
                    } else {
                        rtnValue.AppendLine("             <![CDATA[\n未知类别\n]]>");
                    }
                }else {
                    rtnValue.AppendLine("             <![CDATA[\n未知类别\n]]>");
                }
                rtnValue.AppendLine("         </MessageGroupType>");
                rtnValue.AppendLine("         <MessageContent CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["MessageContent"]) + "\n]]>");
                rtnValue.AppendLine("         </MessageContent>");
                rtnValue.AppendLine("         <SendTime CLASS=\"ColL\">");
                // A null SendTime turns into an empty string, which DateTime.Parse rejects with a
                // FormatException, and that ends the whole call.
                rtnValue.AppendLine("             <![CDATA[\n" + DateTime.Parse(item["SendTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                rtnValue.AppendLine("         </SendTime>");
                rtnValue.AppendLine("         <SendStatus CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["SendStatus"]) + "\n]]>");
                rtnValue.AppendLine("         </SendStatus>");
                rtnValue.AppendLine("         <ArriveStatus CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["ArriveStatus"]) + "\n]]>");
                rtnValue.AppendLine("         </ArriveStatus>");
                rtnValue.AppendLine("         <MessageContentLength CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["MessageContentLength"]) + "字\n]]>");
                rtnValue.AppendLine("         </MessageContentLength>");
                rtnValue.AppendLine("         <MessageContentCount CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["MessageContentCount"]) + "条\n]]>");
                rtnValue.AppendLine("         </MessageContentCount>");
                rtnValue.AppendLine("         <SendMessage CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["SendMessage"]) + "\n]]>");
                rtnValue.AppendLine("         </SendMessage>");
                rtnValue.AppendLine("         <ArriveMessage CLASS=\"ColL\">");
                rtnValue.AppendLine("             <![CDATA[\n" + HtmlText(item["ArriveMessage"]) + "\n]]>");
                rtnValue.AppendLine("         </ArriveMessage>");
                rtnValue.AppendLine("         <ReplyCount CLASS=\"ColC\">");
                // The ID sits inside a JavaScript string literal inside an onclick attribute. It
                // is therefore JavaScript-encoded first and then attribute-encoded; reversing the
                // order would leave the JavaScript escapes unprotected in the HTML.
                rtnValue.AppendLine("             <![CDATA[\n<a href='#' onclick=\"MessageList.Grid.GoReplyDetail('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(item["ID"].ToString())) + "')\">" + "(" + HtmlText(item["ReplyCount"]) + ")</a>\n]]>");
                rtnValue.AppendLine("         </ReplyCount>");
                rtnValue.AppendLine("     </Item>");
            }
            rtnValue.AppendLine("</TABLE>");
            // The whole table is percent-escaped with the JScript escape function, so the client
            // has to unescape it before parsing.
            return GlobalObject.escape(rtnValue.ToString());
        }

        /// <summary>
        /// Null becomes an empty string before HTML encoding; a DBNull value also gives an empty
        /// string through ToString.
        /// </summary>
        private static string HtmlText(object value) {
            return HttpUtility.HtmlEncode(value == null ? string.Empty : value.ToString());
        }

        /// <summary>
        /// A new dictionary is built on every call, once per row in Grid and in the export. Keys
        /// "1" to "8" map a row's MessageGroupKind to a MenuID in the role list.
        /// </summary>
        public static Dictionary<string, string> GetDicMessageGroupTypeList() {

            return new Dictionary<string, string>()
            {
                {"1","70201205"},
                {"2","70201210"},
                {"3","70201215"},
                {"4","70201220"},
                {"5","70201225"},
                {"6","70201230"},
                {"7","70201235"},
                {"8","70201240"}
                };
        }

        /// <summary>
        /// Turns the queried rows into a table of display strings with the export's own column
        /// headers, then passes it to the base class's ExportExcelByRows.
        /// ToMessageSendStatisticsExcel calls MessageSendStatisticsFormatData, which calls
        /// GetMessageSendStatisticsTable.
        /// </summary>
        public class MessageSendStatisticsExcel : BelleRia.Tools.Excel {

            public void ToMessageSendStatisticsExcel(HtmlForm Cons, DataTable dt, string FileName) {
                string[] Newtitles = { };
                // Each header maps to itself, and the extra title array is empty.
                Dictionary<string, string> dir = new Dictionary<string, string>();
                dir.Add("地区公司", "地区公司");
                dir.Add("项目名称", "项目名称");
                dir.Add("房产名称", "房产名称");
                dir.Add("客户名称", "客户名称");
                dir.Add("发送人", "发送人");
                dir.Add("手机号码", "手机号码");
                dir.Add("短信类别", "短信类别");
                dir.Add("发送内容", "发送内容");
                dir.Add("发送时间", "发送时间");
                dir.Add("发送状态", "发送状态");
                dir.Add("回执状态", "回执状态");
                dir.Add("字数（含落款）", "字数（含落款）");
                dir.Add("条数（含落款）", "条数（含落款）");
                dir.Add("发送报告", "发送报告");
                dir.Add("回执报告", "回执报告");
                dir.Add("回复报告", "回复报告");
                // The table passed here already has its values converted to strings.
                base.ExportExcelByRows(MessageSendStatisticsFormatData(dt), 65535, dir, FileName, Newtitles);
            }

            /// <summary>
            /// Columns, Values and Formats are parallel arrays read at the same index, so adding a
            /// column means adding an entry to all three at the same position. Every format is
            /// empty, so columns without a special case take their value through the source column
            /// name in Values. The last header is filled from ReplyContent.
            /// </summary>
            public DataTable MessageSendStatisticsFormatData(DataTable dt) {
                string[] Columns = { "地区公司", 
                                           "项目名称", 
                                           "房产名称", 
                                           "客户名称", 
                                           "发送人", 
                                           "手机号码", 
                                           "短信类别", 
                                           "发送内容", 
                                           "发送时间", 
                                           "发送状态", 
                                           "回执状态", 
                                           "字数（含落款）", 
                                           "条数（含落款）", 
                                           "发送报告", 
                                           "回执报告", 
                                           "回复报告" };
                string[] Values = { "DQCompany",
                                          "PrecinctName", 
                                          "HouseName", 
                                          "CustomerName", 
                                          "OperatorName", 
                                          "Destination", 
                                          "MessageGroupKind", 
                                          "MessageContent", 
                                          "SendTime", 
                                          "SendStatus", 
                                          "ArriveStatus", 
                                          "MessageContentLength", 
                                          "MessageContentCount", 
                                          "SendMessage", 
                                          "ArriveMessage", 
                                          "ReplyContent" };
                string[] Formats = { "",
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "", 
                                           "" };
                if (Columns.Length == 1 && string.IsNullOrEmpty(Columns[0])) {
                    return dt;
                } else {
                    return GetMessageSendStatisticsTable(dt, Columns, Values, Formats);
                }
            }
            /// <summary>
            /// Every output column is a string. The role list is fetched once for the whole export,
            /// and menuId is shared across rows but reassigned by TryGetValue for each row.
            /// </summary>
            public DataTable GetMessageSendStatisticsTable(DataTable dt, string[] Columns, string[] Values, string[] Formats) {
                string menuId = string.Empty;
                DataTable newDt = new DataTable();
                DataTable idt1 = new MessageNew().GetOpRoleList();
                for (int i = 0; i < Columns.Length; i++) {
                    string colName = Columns[i];
                    // Empty header names create no column and are skipped again in the row loop
                    // below, so the column order follows Columns.
                    if (!string.IsNullOrEmpty(colName)) newDt.Columns.Add(new DataColumn(colName, Type.GetType("System.String")));
                }
                foreach (DataRow row in dt.Rows) {
                    DataRow newRow = newDt.NewRow();
                    for (int i = 0; i < Columns.Length; i++) {
                        string colName = Columns[i];
                        string valueStr = Values[i];
                        string format = Formats[i];
                        if (!string.IsNullOrEmpty(colName)) {
                            switch (colName) {
                                case "手机号码":
                                    // Uses the same masking as Grid, applied to the unencoded
                                    // value, since the Excel output is not HTML.
                                    newRow[colName] = (row["Destination"].ToString().Length > 7 ? row["Destination"].ToString().Substring(0, 3) + "****" + row["Destination"].ToString().Substring(row["Destination"].ToString().Length - 4, 4) : row["Destination"].ToString());
                                    break;
                                case "短信类别":
                                    // Uses the same two-step category lookup and fallback label as
                                    // Grid, without HTML encoding.
                                    MessageSendStatistics.GetDicMessageGroupTypeList().TryGetValue(row["MessageGroupKind"].ToString(), out menuId);
                                    if (idt1 != null && idt1.Rows.Count > 0) {
                                        if (!string.IsNullOrEmpty(menuId)) {
                                            DataRow[] findRows = idt1.Select("MenuID='" + menuId + "'");
                                            if (findRows != null && findRows.Length > 0)
                                                newRow[colName] = findRows[0]["MenuName"].ToString();
                                            else
                                                newRow[colName] = "未知类别";
                                        } else {
                                            newRow[colName] = "未知类别";
                                        }
                                    } else {
                                        newRow[colName] = "未知类别";
                                    }
                                    break;
                                case "发送时间":
                                    // As in Grid, a null or unparsable SendTime throws and stops
                                    // the export.
                                    newRow[colName] = DateTime.Parse(row["SendTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                case "字数（含落款）":
                                    // The object is joined with the unit text, so a DBNull value
                                    // leaves only the unit.
                                    newRow[colName] = row["MessageContentLength"] + "字";
                                    break;
                                case "条数（含落款）":
                                    newRow[colName] = row["MessageContentCount"] + "条";
                                    break;
                                default:
                                    // With no format and no source name the cell is empty. With
                                    // only a source name the base class's GetDataRow supplies the
                                    // value. With a format, GetFormat receives the comma-split
                                    // source names.
                                    newRow[colName] = string.IsNullOrEmpty(format) ? (string.IsNullOrEmpty(valueStr) ? string.Empty : base.GetDataRow(row, valueStr)) : base.GetFormat(format, valueStr.Split(','), row);
                                    break;
                            }
                        }
                    }
                    newDt.Rows.Add(newRow);
                }
                return newDt;
            }
        }

        /// <summary>
        /// Builds the default file name from today's date. FormatRequest can replace both the
        /// condition string and the file name through its ref parameters.
        /// </summary>
        private void ExportExcel() {
            string strxml = string.Empty;
            Hashtable paramList = new Hashtable();
            string fileName = "短信发送统计表" + DateTime.Now.ToString("yyyy-MM-dd");
            new BelleRia.Tools.Excel().FormatRequest(ref strxml, ref fileName);
            // Parses the conditions the same way Grid parses its condition argument, so the export
            // applies the same filters.
            paramList = PublicFunction.Str2HashTable(strxml);
            int total = 0;
            // Asks for page 0 with a page size of 100000 in one call, instead of the grid's
            // paging.
            DataTable dt = bll.GetMessageDataList(100000, 0, paramList, out total);
            new MessageSendStatisticsExcel().ToMessageSendStatisticsExcel(form1, dt, fileName);
        }
    }
}
