/*
 * Lists group SMS message batches for the current user and lets the batch's creator act on them
 * through AjaxPro calls from the page script. On the first request Page_Load fills the status
 * filter and the template select. The status filter is either a fixed set with approved
 * preselected, or one locked entry taken from the MessageStatus query string. The client then
 * calls Grid for a page of rows and gets back an escaped XML table whose op column holds links
 * that call Delete, Send, RegularSend and further client functions. Delete, Send and RegularSend
 * first load the record and throw UnauthorizedAccessException when a row is found whose
 * CreateUserID differs from the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using AjaxPro;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Web.UI.WebControls;
using ServiceLib.MessageGroupSend;

namespace WebRoot.CrmManagement.MessageGroup
{
    public class MessageList_New : BasePage
    {
        #region 参数声明
        /// <summary>
        /// Data access object used by Page_Load and by every Ajax method below for message groups,
        /// templates and role menus.
        /// </summary>
        MessageNew bll = new MessageNew();
        /// <summary>
        /// Filled from the query string only on the first, non-postback load.
        /// </summary>
        protected string MessageStatus;
        protected HtmlForm form1;
        protected HtmlInputButton btnSearch;
        protected HtmlSelect sltMsgTemplete;
        protected DropDownList ddlMessageGroupStatus;
        protected HtmlInputText txtOperatorName;
        #endregion


        #region 初始化
        /// <summary>
        /// 运算类型处理
        /// </summary>
        private Dictionary<string, string> GetDicMessageGroupTypeList()
        {
            // Maps MessageGroupKind codes "1" to "8" to MenuID values; Grid looks the MenuID up in
            // OpRoleList to get the shown category name, so kind "5" becomes the MenuName of the
            // row whose MenuID is "70201225".
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            Dic.Add("1", "70201205");    //转款通知
            Dic.Add("2", "70201210");    //交楼时间通知
            Dic.Add("3", "70201215");    //入伙办证通知
            Dic.Add("4", "70201220");    //工程完工提前入住通知
            Dic.Add("5", "70201225");    //车场成交客户短信
            Dic.Add("6", "70201230");    //客户生日群发短信
            Dic.Add("7", "70201235");    //客户紧急通知短信
            Dic.Add("8", "70201240");    //看房篇短信群发
            return Dic;
        }

        /// <summary>
        /// 状态类型处理
        /// </summary>
        private Dictionary<string, string> GetDicMessageGroupStatusList()
        {
            // Maps MessageGroupStatus codes to their labels; Page_Load uses it for the locked
            // filter item and Grid for the status column.
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            Dic.Add("0", "未发起");
            Dic.Add("1", "审批中");
            Dic.Add("2", "审批通过");
            Dic.Add("3", "审批不通过");
            Dic.Add("4", "已发送");
            Dic.Add("5", "待发送");
            return Dic;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the client proxy for the [AjaxMethod]
            // members below is always emitted.
            Utility.RegisterTypeForAjax(typeof(MessageList_New));

            if (!IsPostBack)
            {
                // A missing parameter becomes an empty string, so the check below needs no null
                // test.
                MessageStatus = Request.QueryString["MessageStatus"] == null ? "" : Request.QueryString["MessageStatus"].ToString();
                // The literal text "undefined" is handled the same as an absent parameter.
                if (string.IsNullOrEmpty(MessageStatus)||MessageStatus=="undefined")
                {
                    this.ddlMessageGroupStatus.Items.Clear();
                    this.ddlMessageGroupStatus.Items.Add(new ListItem("--全部--", ""));
                    this.ddlMessageGroupStatus.Items.Add(new ListItem("审批中", "1"));
                    this.ddlMessageGroupStatus.Items.Add(new ListItem("审批通过", "2"));
                    this.ddlMessageGroupStatus.Items.Add(new ListItem("审批不通过", "3"));
                    // Value "2" was added just above, so FindByValue finds it and approved is the
                    // default filter.
                    this.ddlMessageGroupStatus.SelectedIndex = ddlMessageGroupStatus.Items.IndexOf(ddlMessageGroupStatus.Items.FindByValue("2"));
                }
                else
                {
                    string StrMessageGroupStatus = string.Empty;
                    this.ddlMessageGroupStatus.Items.Clear();
                    // For a code not in the dictionary, such as "9", TryGetValue sets
                    // StrMessageGroupStatus to null, so the single item carries only the value.
                    GetDicMessageGroupStatusList().TryGetValue(MessageStatus, out StrMessageGroupStatus);
                    this.ddlMessageGroupStatus.Items.Add(new ListItem(StrMessageGroupStatus, MessageStatus));
                    // Disabling the list locks the grid to the status given in the URL.
                    this.ddlMessageGroupStatus.Enabled = false;
                }
                //信息模板
                DataTable dtTemplate = bll.GetAllTemplate();
                // A null or empty template table leaves the select with only the items declared in
                // the markup.
                if (dtTemplate != null && dtTemplate.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTemplate.Rows)
                    {
                        // Shows TemplateName and posts the template ID as the option value.
                        this.sltMsgTemplete.Items.Add(new ListItem(dr["TemplateName"].ToString(), dr["ID"].ToString()));
                    }
                }
            }
        }
        #endregion 

        #region 表格操作
        /// <summary>
        /// ReadWrite session access is requested because Grid reads the current user and
        /// Session["DBAccessID"].
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Compared as text with each row's CreateUserID to decide which action links the user
            // gets.
            string UserID = SystemUsers.UserID.ToString();
            // The client sends a 1-based page number, which is converted to 0-based here: pageSize
            // 0 becomes 20, page 1 becomes 0, and page 0 becomes -1 and is clamped to 0.
            pageSize = (pageSize > 0) ? pageSize : 20;
            currentPage--;
            currentPage = (currentPage < 0) ? 0 : currentPage;

            int v_count = 0;
            string TypeStr = string.Empty;
            string MessageGroupStatus = string.Empty;
            // The raw condition is passed through PublicFrame.FormatCondition before it reaches
            // GetByQuery; v_count receives the total row count for the pager.
            condition = PublicFrame.FormatCondition(condition);
            DataTable ds = bll.GetByQuery(pageSize, currentPage, condition, "", out v_count);
            StringBuilder XMLStr = new StringBuilder();
            XMLStr.AppendLine("<TABLE>");
            XMLStr.AppendLine("     <Count>" + v_count + "</Count>");
            XMLStr.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // CurrentPage is written back 0-based, after the decrement above.
            XMLStr.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");

            int Count = 0;

            // Loaded once per call and reused for every row's category lookup.
            DataTable OpRoleList = bll.GetOpRoleList();

            foreach (DataRow dr in ds.Rows)
            {
                Count += 1;
                XMLStr.AppendLine("     <Item>");
                XMLStr.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages: with pageSize 20 and client page 3 (currentPage
                // 2), the third row shows 20*2+3 = 43.
                XMLStr.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + Count) + "\n]]>");
                XMLStr.AppendLine("         </ID>");

                // TypeStr is shared across rows, but TryGetValue resets it to null for an unknown
                // kind, so no earlier row's value carries over.
                GetDicMessageGroupTypeList().TryGetValue(dr["MessageGroupKind"].ToString(), out TypeStr);
                XMLStr.AppendLine("         <MenuName CLASS=\"ColL\">");
                // "未知类别" is written in three cases: no role rows, a kind missing from the
                // dictionary, or no menu row with that MenuID.
                if (OpRoleList!=null && OpRoleList.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(TypeStr))
                    {
                        // The filter text is built only from the fixed MenuID values of the
                        // dictionary.
                        DataRow[] drTemp = OpRoleList.Select("MenuID='" + TypeStr + "'");
                        if (drTemp != null && drTemp.Length > 0)
                            XMLStr.AppendLine("             <![CDATA[\n" + drTemp[0]["MenuName"].ToString() + "\n]]>");
                        else
                            XMLStr.AppendLine("             <![CDATA[\n未知类别\n]]>");
                    }
                    else
                    {
                        XMLStr.AppendLine("             <![CDATA[\n未知类别\n]]>");
                    }
                }
                else
                {
                    XMLStr.AppendLine("             <![CDATA[\n未知类别\n]]>");
                }
                XMLStr.AppendLine("         </MenuName>");

                XMLStr.AppendLine("         <TemplateTypeName CLASS=\"ColL\">");
                XMLStr.AppendLine("             <![CDATA[\n" + dr["TemplateTypeName"] + "\n]]>");
                XMLStr.AppendLine("         </TemplateTypeName>");

                XMLStr.AppendLine("         <TemplateName CLASS=\"ColL\">");
                // TemplateName and MessageContent are HTML-encoded before going into the CDATA
                // section.
                XMLStr.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["TemplateName"].ToString()) + "\n]]>");
                XMLStr.AppendLine("         </TemplateName>");

                XMLStr.AppendLine("         <MessageContent CLASS=\"ColL\">");
                XMLStr.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["MessageContent"].ToString()) + "\n]]>");
                XMLStr.AppendLine("         </MessageContent>");

                XMLStr.AppendLine("         <AncestorName CLASS=\"ColL\">");
                XMLStr.AppendLine("             <![CDATA[\n" + dr["AncestorName"] + "\n]]>");
                XMLStr.AppendLine("         </AncestorName>");

                XMLStr.AppendLine("         <UpdateUserName CLASS=\"ColL\">");
                XMLStr.AppendLine("             <![CDATA[\n" + dr["UpdateUserName"] + "\n]]>");
                XMLStr.AppendLine("         </UpdateUserName>");

                XMLStr.AppendLine("         <UpdateDate CLASS=\"ColL\">");
                // The value is parsed from its string form and rewritten as 24-hour time; an empty
                // UpdateDate makes DateTime.Parse throw FormatException and fails the whole call.
                XMLStr.AppendLine("             <![CDATA[\n" + DateTime.Parse(dr["UpdateDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                XMLStr.AppendLine("         </UpdateDate>");

                // A status code missing from the dictionary leaves MessageGroupStatus null, which
                // is written as an empty cell.
                GetDicMessageGroupStatusList().TryGetValue(dr["MessageGroupStatus"].ToString(), out MessageGroupStatus);
                XMLStr.AppendLine("         <MessageGroupStatus CLASS=\"ColL\">");
                XMLStr.AppendLine("             <![CDATA[\n" + MessageGroupStatus + "\n]]>");
                XMLStr.AppendLine("         </MessageGroupStatus>");
                
                XMLStr.AppendLine("         <op CLASS=\"ColL\">");
                // Users other than the creator always get only the GoEdit view link.
                if (UserID == dr["CreateUserID"].ToString())
                {
                    // Approved (2): view only.
                    if (dr["MessageGroupStatus"].ToString() == "2")
                    {
                        XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>\n]]>");
                    }
                    else if (dr["MessageGroupStatus"].ToString() == "0")
                    {
                        // Not started (0): edit and delete.
                        XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>修改</a><a href='#' onclick='MessageList.Grid.Delete(" + dr["ID"] + ")'>删除</a>\n]]>");
                    }
                    else if (dr["MessageGroupStatus"].ToString() == "4")
                    {
                        // Sent (4) car park batches (kind 5) get the car park detail function
                        // instead of SendMessageCK.
                        if (dr["MessageGroupKind"].ToString() == "5")
                        {
                            XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.SendMessageCKPark(" + dr["ID"] + ")'>查看明细</a>\n]]>");
                        }
                        else if ((dr["MessageGroupKind"].ToString() == "3" || dr["MessageGroupKind"].ToString() == "4" || dr["MessageGroupKind"].ToString() == "6" || dr["MessageGroupKind"].ToString() == "7" || dr["MessageGroupKind"].ToString() == "8")
                            && HttpContext.Current.Session["DBAccessID"].ToString() == "1")
                        {
                            if (dr["MessageGroupKind"].ToString() == "4")
                            {
                                // A RegularJobStatus of "0" gets a stop link that passes 1, and
                                // any other value gets a start link that passes 0; RegularSend
                                // forwards that value unchanged.
                                if (dr["RegularJobStatus"].ToString() == "0")
                                {
                                    XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.RegularSend(" + dr["ID"] + ",1)'>停止定时发送</a>\n]]>");
                                }
                                else
                                {
                                    XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.RegularSend(" + dr["ID"] + ",0)'>开启定时发送</a>\n]]>");
                                }
                            }
                            else if (dr["MessageGroupKind"].ToString() == "6" || dr["MessageGroupKind"].ToString() == "7")
                            {
                                // Kinds 6 and 7 get the same stop and start switch as kind 4, plus
                                // the SendMessageCK detail link.
                                if (dr["RegularJobStatus"].ToString() == "0")
                                {
                                    XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.RegularSend(" + dr["ID"] + ",1)'>停止定时发送</a><a href='#' onclick='MessageList.Grid.SendMessageCK(" + dr["ID"] + ")'>查看明细</a>\n]]>");
                                }
                                else
                                {
                                    XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.RegularSend(" + dr["ID"] + ",0)'>开启定时发送</a><a href='#' onclick='MessageList.Grid.SendMessageCK(" + dr["ID"] + ")'>查看明细</a>\n]]>");
                                }
                            }
                            else if (dr["MessageGroupKind"].ToString() == "8")
                            {
                                XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.SendMessageCK(" + dr["ID"] + ")'>查看明细</a>\n]]>");
                            }
                            else
                            {
                                // Only kind 3 reaches this branch, so it gets view only.
                                XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>\n]]>");
                            }
                        }
                        else 
                        {
                            // Reached by sent kinds 1 and 2, and by kinds 3, 4, 6, 7 and 8 when
                            // DBAccessID is not "1".
                            XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a><a href='#' onclick='MessageList.Grid.SendMessageCK(" + dr["ID"] + ")'>查看明细</a>\n]]>");
                        }
                    }
                    else if (dr["MessageGroupStatus"].ToString() == "5")
                    {
                        // Awaiting sending (5): view, pre-send detail, send and forced delete,
                        // with the Park variants of the detail function for kind 5.
                        if (dr["MessageGroupKind"].ToString() == "5")//快捷菜单-车场成交客户短信
                        {
                            XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.SendMessageDetailPark(" + dr["ID"] + ")'>预发送明细</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.Send(" + dr["ID"] + ")'>发送</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.Delete(" + dr["ID"] + ")'>强制删除</a>\n]]>");
                        }
                        else
                        {
                            XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.SendMessageDetail(" + dr["ID"] + ")'>预发送明细</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.Send(" + dr["ID"] + ")'>发送</a>" +
                                                    "<a href='#' onclick='MessageList.Grid.Delete(" + dr["ID"] + ")'>强制删除</a>\n]]>");
                        }
                    }
                    else
                    {
                        // Statuses 1, 3 and any unlisted code give the creator view only.
                        XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>\n]]>");
                    }
                }
                else
                {
                    XMLStr.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageList.Grid.GoEdit(" + dr["ID"] + ")'>查看</a>\n]]>");
                }
                XMLStr.AppendLine("         </op>");

                XMLStr.AppendLine("     </Item>");
            }
            XMLStr.AppendLine("</TABLE>");
            // The whole XML is escaped with JScript escape, so the client must unescape it before
            // parsing.
            return Microsoft.JScript.GlobalObject.escape(XMLStr.ToString());
        }
        #endregion
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">ID</param>
        [AjaxMethod]
        public string Delete(string id)
        {
            // The ID text is converted to Int64 for the lookup; if no row is found, the ownership
            // check is skipped and Delete still runs.
            DataTable dt = bll.GetByID(PublicFuction.CNullToInt64(id));
            if (dt.Rows.Count > 0 && dt.Rows[0]["CreateUserID"].ToString() != SystemUsers.UserID.ToString())
                throw new UnauthorizedAccessException();
            // The original ID string, not the converted number, is passed to the delete.
            ReturnCode rc = bll.Delete(id);
            // The ReturnCode is serialized to JSON and then escaped in the same way as the grid
            // output.
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }


        /// <summary>
        /// 发送
        /// </summary>    
        /// <param name="id">ID</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Send(string id)
        {
            DataTable dt = bll.GetByID(PublicFuction.CNullToInt64(id));
            if (dt.Rows.Count > 0 && dt.Rows[0]["CreateUserID"].ToString() != SystemUsers.UserID.ToString())
                throw new UnauthorizedAccessException();
            // Sets the batch to status "4", the code Grid shows as 已发送; Grid offers this link only
            // for batches in status 5.
            ReturnCode rc = bll.UpdateMessageGroupStatus(id, "4");
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }


        /// <summary>
        /// 提交(定时发送)
        /// </summary>    
        /// <param name="id">ID</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string RegularSend(string id, string regularJobStatus)
        {
            DataTable dt = bll.GetByID(PublicFuction.CNullToInt64(id));
            if (dt.Rows.Count > 0 && dt.Rows[0]["CreateUserID"].ToString() != SystemUsers.UserID.ToString())
                throw new UnauthorizedAccessException();
            // regularJobStatus arrives from the grid link as 1 to stop or 0 to start and is passed
            // on unchanged.
            ReturnCode rc = bll.UpdateRegularJobStatus(id, regularJobStatus);
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(rc));
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]  
        public string GetTemplate(string type)
        {
            // Convert.ToInt16 returns 0 for null, throws FormatException for non-numeric text and
            // throws OverflowException outside the Int16 range.
            var model = bll.GetTemplateByType(Convert.ToInt16(type));
            // DataTableConverter makes a DataTable result serialize as an array of row objects;
            // this result is returned without the escape used by the other methods.
            string modelStr = JsonConvert.SerializeObject(model, new DataTableConverter());//以表格形式返回 

            return modelStr;
        }
    }
}
