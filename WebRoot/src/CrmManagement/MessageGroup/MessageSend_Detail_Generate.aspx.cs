/*
 * Backs an AJAX page that lists, deletes and generates the queued SMS detail rows of one
 * group-message batch. Page_Load registers the page with AjaxPro and reads the batch ID from the
 * query string. Grid turns a client condition string into a SQL filter, fetches one page through
 * the shared `bll` object and the session's DBAccessID, and returns escaped XML-like markup.
 * Generate loads the batch, bulk-inserts its pre-send rows through a stored procedure, then
 * re-queries to report whether any detail exists. The private methods form a second per-room path:
 * fetch charges, offset prepaid credit, drop charges held by pending tasks, total them per item,
 * check the amount range, fill the message template, insert each recipient with a duplicate check
 * and record a SendState on the room row.
 */
using System;
using System.Collections;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Data;
using BelleRia.Ado;
using AjaxPro;

namespace WebRoot.CrmManagement.MessageGroup
{
    /// <summary>
    /// Code-behind whose public [AjaxMethod] members are called from client script; the private
    /// helpers write straight to the CRM pre-send tables through DataSource.
    /// </summary>
    public class MessageSend_Detail_Generate : BasePage
    {
        /// <summary>
        /// 群发短信Bll
        /// </summary>
        ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        /// <summary>
        /// Set only on the first GET, and "" when the query string has no MessageGroupID; on
        /// postbacks it keeps its default null because Page_Load skips the assignment.
        /// </summary>
        protected string MessageGroupID;
        /// <summary>
        /// Server controls bound by ASP.NET to the elements with matching IDs in the page markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnGenerate;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.HtmlControls.HtmlTextArea txtHouseName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtBeginSendDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtEndSendDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtAllHouseName;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, so the page always emits the AjaxPro client proxy through
            // which script calls Grid, Delete and Generate.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSend_Detail_Generate));
            if (!IsPostBack)
            {
                MessageGroupID = Request.QueryString["MessageGroupID"] == null ? "" : Request.QueryString["MessageGroupID"].ToString();
            }
        }

        #region 通过Ajax方法来获取最新列表数据
        /// <summary>
        /// 获取当前数据
        /// </summary>
        /// <param name="pageSize">页面Size</param>
        /// <param name="currentPage">页面Index</param>
        /// <param name="condition">查询条件</param>
        /// <returns>返回表格</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or below falls back to 20 rows.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a 1-based page number, and the backend and the row numbering below
            // use a 0-based index. Client page 1 becomes 0, and a client value of 0 becomes -1,
            // which the next line clamps back to 0.
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int iCount = 0;
            string strHouseID = string.Empty;
            string strHouseName = string.Empty;
            string strMessageGroupID = string.Empty;
            string strDBAccessID = string.Empty;
            Hashtable HT = new Hashtable();
            // Str2HashTable splits the client's condition string into named keys; a key that is
            // missing reads as null, and CNullToStr turns that into an empty string, so its filter
            // is skipped.
            HT = BelleRia.Base.PublicFunction.Str2HashTable(condition);
            // The variable is reused as the SQL filter fragment. Each clause starts with " and "
            // so the whole fragment can follow an existing condition.
            condition = "";
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["Destination"])))
            {
                // Matches the trimmed stored Destination exactly; doubling single quotes keeps the
                // value inside its SQL string literal.
                condition = condition + " and ltrim(rtrim(t.Destination)) = '" + PublicFuction.CNullToStr(HT["Destination"]).Replace("'", "''") + "'";
            }
            //群发时间：时间段
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["BeginSendDate"])))
            {
                // Style 120 renders createtime as text starting yyyy-mm-dd, cut to 10 characters,
                // so the bound is compared as text and includes the whole day. The client value
                // must use the same yyyy-mm-dd form for the comparison to order correctly.
                condition = condition + " and convert(varchar(10),t.createtime,120) >= '" + PublicFuction.CNullToStr(HT["BeginSendDate"]).Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["EndSendDate"])))
            {
                condition = condition + " and convert(varchar(10),t.createtime,120) <= '" + PublicFuction.CNullToStr(HT["EndSendDate"]).Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["MessageGroupID"])))
            {
                // MessageGroupID, HouseID and HouseName are not folded into the SQL fragment; they
                // go to the BLL as separate arguments.
                strMessageGroupID = PublicFuction.CNullToStr(HT["MessageGroupID"]);
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["HouseID"])))
            {
                strHouseID = PublicFuction.CNullToStr(HT["HouseID"]);
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(HT["HouseName"])))
            {
                strHouseName = PublicFuction.CNullToStr(HT["HouseName"]);
            }
            // Needs the session to hold DBAccessID. A missing key gives null, and ToString then
            // throws NullReferenceException, which AjaxPro reports to the client as an error.
            strDBAccessID = HttpContext.Current.Session["DBAccessID"].ToString();
            // `iCount` receives the total number of matching rows across all pages, and the client
            // uses it for paging.
            DataTable table = bll.GetDetailPreByQuery(pageSize, currentPage, condition, "", strDBAccessID, strMessageGroupID, strHouseID, strHouseName, out iCount);

            StringBuilder sb = new StringBuilder();
            // The client parses this markup. The header carries Count, PageSize and the 0-based
            // CurrentPage, and each Item holds one cell per column with the CSS class to apply.
            sb.AppendLine("<TABLE>");
            sb.AppendLine("     <Count>" + iCount + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int i = 0;
            foreach (DataRow dataRow in table.Rows)
            {//For~Start
                i++;
                sb.AppendLine("     <Item>");
                sb.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages. With pageSize 20 and page index 2 (the client's
                // third page), the third row shows 20*2+3 = 43.
                sb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
                sb.AppendLine("         </ID>");
                sb.AppendLine("         <DBName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dataRow["DBName"] + "\n]]>");
                sb.AppendLine("         </DBName>");
                sb.AppendLine("         <Destination CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dataRow["Destination"] + "\n]]>");
                sb.AppendLine("         </Destination>");
                sb.AppendLine("         <HouseName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dataRow["HouseName"] + "\n]]>");
                sb.AppendLine("         </HouseName>");
                sb.AppendLine("         <MessageContent CLASS=\"ColL\">");
                // The message body is HTML-encoded before it goes into the CDATA section.
                sb.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dataRow["MessageContent"].ToString()) + "\n]]>");
                sb.AppendLine("         </MessageContent>");
                sb.AppendLine("         <CreateTime CLASS=\"ColL\">");
                // The value is reparsed from its string form and re-rendered as yyyy-MM-dd
                // HH:mm:ss; a DBNull gives "" and DateTime.Parse throws FormatException.
                sb.AppendLine("             <![CDATA[\n" + DateTime.Parse(dataRow["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                sb.AppendLine("         </CreateTime>");
                sb.AppendLine("         <op CLASS=\"ColC\">");
                // A delete link is emitted only for rows whose MessageGroupStatus text is exactly
                // "5"; otherwise the op cell stays empty.
                if (dataRow["MessageGroupStatus"].ToString() == "5")
                {
                    // The link passes MessageGroupID and the detail ID straight into the script
                    // call, so both are expected to be numeric.
                    sb.AppendLine("             <![CDATA[\n" + "<a href='#' onclick='MessageSend_Detail_Generate.Grid.Delete(" + dataRow["MessageGroupID"] + "," + dataRow["ID"] + ")'>删除</a>" + "\n]]>");
                }
                sb.AppendLine("         </op>");
                sb.AppendLine("     </Item>");

            }//For~End
            sb.AppendLine("</TABLE>");
            // JScript escape percent-encodes the whole markup, and the client has to unescape it
            // before parsing.
            string strReturn = Microsoft.JScript.GlobalObject.escape(sb.ToString());
            return strReturn;
        }
        #endregion

        #region 通过Ajax方法来删除数据
        /// <summary>
        /// 删除明细行
        /// </summary>
        /// <param name="messagegroupid">群发id</param>
        /// <param name="id">明细id</param>
        /// <returns>返回数据库状态</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string messagegroupid, string id)
        {
            // The BLL's ReturnCode is serialized to JSON and escaped the same way as Grid's
            // output, so the client decodes every response the same way.
            ReturnCode value = bll.DeleteDetailPre(messagegroupid, id);
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
        #endregion

        #region 通过Ajax方法来生成明细数据
        /// <summary>
        /// 生成明细
        /// </summary>
        /// <param name="messageGroupID">群发控制</param>
        /// <returns>返回数据库状态</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Generate(string messageGroupID)
        {
            #region
            // Every failure inside the try, including a non-numeric ID in long.Parse, is turned
            // into Code -99 with the exception message as Summary.
            DataTable DT = new DataTable();
            ReturnCode value = new ReturnCode();
            try
            {
                // GetByID returns the batch header. Its first row supplies MessageGroupKind,
                // CustomerType and IsRepeatControl for generation.
                DT = bll.GetByID(long.Parse(messageGroupID));
                // Generation runs only when a row came back and its ID value parses above 1;
                // otherwise the batch is reported as deleted.
                if (DT != null && DT.Rows.Count > 0 && long.Parse(DT.Rows[0]["ID"].ToString()) > 1)
                {
                    DataRow drMGByKind = DT.Rows[0];
                    // The four-argument overload does all the inserting in one transaction batch.
                    // If the procedure returns no rows, nothing is written and the count check
                    // below decides the result.
                    CRM_MessageGroup_SendSMS(long.Parse(messageGroupID), drMGByKind["MessageGroupKind"].ToString(), drMGByKind["CustomerType"].ToString(), drMGByKind["IsRepeatControl"].ToString());
                    DataSet ds = new DataSet();
                    // Re-runs the detail query for page 0 with 20 rows and an empty condition,
                    // only to read the total count that the procedure returns in its second table.
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
                    pl.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, 0);
                    pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, 20);
                    pl.addParameter("@MessageGroupID", System.Data.SqlDbType.BigInt, 8, messageGroupID);
                    pl.addParameter("@Condition", System.Data.SqlDbType.VarChar, 8000, "");
                    pl.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, "");
                    pl.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, "");
                    DataSource.RunProc("CRM_MessageSend_GetDetailPreByQuery", pl, ds);
                    // A missing or zero count in the first cell of Tables[1] means no pre-send row
                    // exists for the batch, and -99 is reported; any other value gives Code 1 with
                    // an empty Summary.
                    if (BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) == 0)//数据为空
                    {
                        value.Code = -99;
                        value.Summary = "指定群发短信没有明细可生成！";
                    }
                    else
                    {
                        value.Code = 1;
                        value.Summary = "";
                    }
                }
                else
                {
                    value.Code = -99;
                    value.Summary = "指定群发短信已删除！";
                }
            }
            catch (Exception ex)
            {
                value.Code = -99;
                value.Summary = ex.Message;
            }
            // The response is always the escaped JSON of the ReturnCode, success or not.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(value));
            #endregion
        }
        #endregion

        /// <summary>
        /// 执行保存
        /// </summary>
        /// <param name="lngMessageGroupID">当前群发批次ID</param>
        /// <param name="lngPrecinctID">当前群发批次项目Id</param>
        /// <param name="lngHouseID">当前群发批次房间Id</param>
        /// <param name="lngHouseRoomID">当前群发批次细表Id</param>
        /// <param name="strCustomerType">当前所选择的客户类型</param>
        /// <param name="strIsRepeat">是否同房多次计费</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        private void CRM_MessageGroup_SendSMS(long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            #region
            // Builds messages for one room row from the generic template path. It fetches the
            // template, project and customer data, inserts one pre-send row per customer, then
            // records the room's SendState.
            string strMessage = "";
            DataSet ds = new DataSet();
            int Num = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, lngHouseID);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, lngPrecinctID);
            pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 50, strCustomerType);
            pl.addParameter("@MessageGroupID", System.Data.SqlDbType.BigInt, 8, lngMessageGroupID);
            // Results are read by position: Tables[0] row 0 holds the template (MessageContent),
            // Tables[1] row 0 holds the project fields (DepartmentName, Telephone, PrecinctName),
            // and Tables[2] holds one row per customer with MobilePhone, CustomerName and name
            // fields.
            DataSource.RunProc("CRM_MessageGroup_GetBasicData", pl, ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                // All three tables must have rows; otherwise no message is built and the room is
                // set to state 2. If the procedure returns no tables at all, the room state is
                // left as it was.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow item in ds.Tables[2].Rows)
                    {
                        // Passing null as the charge row makes the amount token read "0" and the
                        // item and cycle tokens read empty.
                        strMessage = GetMessageContent(ds, item, null);
                        // InsertMessageSendPre returns false for a phone that isn't 11 characters,
                        // a duplicate destination or a failed Execute; each false counts as one
                        // failure.
                        if (!InsertMessageSendPre(lngMessageGroupID, lngHouseRoomID, item["MobilePhone"].ToString(), strMessage, strIsRepeat, item["CustomerName"].ToString()))
                        {
                            Num++;
                            continue;
                        }
                    }
                    // The state depends on the failure count. With 3 customers and 3 failures,
                    // SendState becomes 99; with 3 customers and 2 failures, at least one message
                    // was queued, so SendState becomes 1.
                    if (Num == ds.Tables[2].Rows.Count)
                        CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 99);
                    else
                        CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 1);
                }
                else
                {
                    CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
                }
            }

            #endregion
        }

        private void CRM_MessageGroup_SendSMS(long lngMessageGroupID, string strMessageGroupKind, string strCustomerType, string strIsRepeat)
        {
            #region
            // Bulk path used by Generate. One procedure returns ready-made messages, and a single
            // SQL batch inserts all of them.
            DataSet ds = new DataSet();
            long lngHouseID = 0;
            long lngHouseRoomID = 0;

            string Destination = "";// 群发电话
            string CustomerName = "";// 客户名称
            string MessageContent = ""; //短信内容
            ParameterList pl = new ParameterList();
            pl.addParameter("@MessageGroupID", System.Data.SqlDbType.BigInt, 8, lngMessageGroupID);
            pl.addParameter("@IsRepeatControl", System.Data.SqlDbType.VarChar, 20, strIsRepeat);
            pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 20, strCustomerType);
            // Each returned row already carries HouseID, HouseRoomID, MobilePhone, CustomerName
            // and the finished MessageContent, so no template filling happens here.
            DataSource.RunProc("CRM_MessageGroupSmsMessageBatchSendByMessageGroupID", pl, ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                // If no rows come back, no SQL is executed and no room state is changed.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string sql = "";
                    // All rows' statements go into one text batch, sent in a single Execute call
                    // between BEGIN and COMMIT TRANSACTION.
                    sql += " BEGIN TRANSACTION \n";
                    // One @tempid variable is declared once and reused by every row's pair of
                    // inserts.
                    sql += " declare @tempid bigint \n";
                    foreach (DataRow item in ds.Tables[0].Rows)
                    {
                        lngHouseID = Int64.Parse(item["HouseID"].ToString());
                        lngHouseRoomID = Int64.Parse(item["HouseRoomID"].ToString());
                        Destination = item["MobilePhone"].ToString();
                        CustomerName = item["CustomerName"].ToString();
                        MessageContent = item["MessageContent"].ToString();
                        // Text values are embedded as literals with doubled single quotes; creator
                        // and updater IDs are fixed at 1. This path does no phone-length or
                        // duplicate check, unlike InsertMessageSendPre.
                        sql += string.Format(" insert into crm_messagesendpre(destination,messagecontent,createuserid,updateuserid,tousername)values('{0}','{1}','{2}','{2}','{3}') \n", Destination.Replace("'", "''"), MessageContent.Replace("'", "''"), 1, CustomerName.Replace("'", "''"));
                        // scope_identity() takes the ID just generated by the insert above, so the
                        // link row that follows points at this row's message.
                        sql += " set @tempid=scope_identity() \n";
                        sql += string.Format(" insert into crm_messagegrouproomsendpre(messagegrouproompreid,messagesendpreid,createuserid,updateuserid)values('{0}',@tempid,'{1}','{1}') \n", lngHouseRoomID.ToString(), 1);
                        // Marks the room row's sendstate as 1 once its message and link rows are
                        // queued.
                        sql += string.Format(" update crm_messagegrouproompre set sendstate=1 where id={0} \n", lngHouseRoomID.ToString());
                    }
                    sql += " COMMIT TRANSACTION \n";
                    DataSource.Execute(sql, null);
                }
            }

            #endregion
        }

        /// <summary>
        /// Historical-customer charge path. Each ChargeView row is one customer with a precomputed
        /// IsShouldPay flag, and only flagged customers who appear in the room's customer list get
        /// a message.
        /// </summary>
        private void CRM_MessageGroup_HistoricalCustomerSendChargeSMS(DataTable dtNewCharge, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            #region
            string strMessage = "";
            DataSet ds = new DataSet();
            int Num = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, lngHouseID);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, lngPrecinctID);
            pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 50, strCustomerType);
            pl.addParameter("@MessageGroupID", System.Data.SqlDbType.BigInt, 8, lngMessageGroupID);
            DataSource.RunProc("CRM_MessageGroup_GetBasicData", pl, ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                // Besides the three basic tables, there must be at least one charge row; otherwise
                // the loop is skipped.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && dtNewCharge.Rows.Count > 0)
                {
                    foreach (DataRow drNewCharge in dtNewCharge.Rows)
                    {
                        // Customers whose total failed the amount check (IsShouldPay 0) are
                        // skipped but still counted, so they push the room toward state 99.
                        if (decimal.Parse(drNewCharge["IsShouldPay"].ToString()) == 0)
                        {
                            Num++;
                            continue;
                        }
                        else
                        {
                            // Finds this customer in the room's customer table with a DataTable
                            // filter built from the CustomerID text; if several rows match, the
                            // first one is used for the phone and name.
                            DataRow[] drCustomer = ds.Tables[2].Select("CustomerID=" + drNewCharge["CustomerID"].ToString());
                            if (drCustomer.Length > 0)
                            {
                                strMessage = GetMessageContent(ds, drCustomer[0], drNewCharge);
                                if (!InsertMessageSendPre(lngMessageGroupID, lngHouseRoomID, drCustomer[0]["MobilePhone"].ToString(), strMessage, strIsRepeat, drCustomer[0]["CustomerName"].ToString()))
                                {
                                    Num++;
                                    continue;
                                }
                            }
                            else
                            {
                                Num++;
                                continue;
                            }
                        }
                    }
                }
            }
            // All charge rows skipped or failed gives 99, otherwise 1. With 3 customers, where one
            // is unflagged, one is not found and one is inserted, Num is 2 of 3 and the state is
            // 1.
            if (Num == dtNewCharge.Rows.Count)
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 99);
            else
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 1);
            #endregion
        }
        /// <summary>
        /// Current-customer charge path. The room has one aggregated charge row, and the same
        /// amount, items and cycle go into every customer's message.
        /// </summary>
        private void CRM_MessageGroup_CustomerSendChargeSMS(DataTable dtNewCharge, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            #region
            string strMessage = "";
            DataSet ds = new DataSet();
            int Num = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, lngHouseID);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, lngPrecinctID);
            pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 50, strCustomerType);
            pl.addParameter("@MessageGroupID", System.Data.SqlDbType.BigInt, 8, lngMessageGroupID);
            DataSource.RunProc("CRM_MessageGroup_GetBasicData", pl, ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && dtNewCharge.Rows.Count > 0)
                {
                    foreach (DataRow item in ds.Tables[2].Rows)
                    {
                        // dtNewCharge.Rows[0] is the single summary row built by
                        // CustomerSendChargeSMS.
                        strMessage = GetMessageContent(ds, item, dtNewCharge.Rows[0]);
                        if (!InsertMessageSendPre(lngMessageGroupID, lngHouseRoomID, item["MobilePhone"].ToString(), strMessage, strIsRepeat, item["CustomerName"].ToString()))
                        {
                            Num++;
                            continue;
                        }
                    }
                }
            }
            // Compares failures with the number of customers. If every customer's insert failed,
            // the state is 99; otherwise it is 1.
            if (Num == ds.Tables[2].Rows.Count)
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 99);
            else
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 1);



            #endregion
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="lngHouseRoomID">当前明细表ID</param>
        /// <param name="lngHouseID">当前房间ID</param>
        /// <param name="intSendState">状态</param>
        private void CRM_MessageGroupRoomPre_Edit(long lngHouseRoomID, long lngHouseID, int intSendState)
        {
            {
                //修改状态
                string sql = string.Format("update CRM_MessageGroupRoomPre set SendState={0} where id={1} and HouseID={2}", intSendState, lngHouseRoomID, lngHouseID);
                // Updates the row only when both id and HouseID match; all three values are
                // numeric, so no quoting is needed.
                DataSource.Execute(sql, null);
            }
        }

        private void CustomerSendChargeSMS(DataTable dtMGByChargeClone, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, long lngIsIncludeDelaySum, decimal decChargeSumBegin, decimal decChargeSumEnd, string strIsRepeatControl, string strCustomerType)
        {
            #region
            // Folds all qualifying charge rows of one room into a single summary row, then either
            // sends the charge SMS or sets state 2 when the total fails the amount rules.
            decimal decShouldPay = 0;
            decimal decDelayShouldPay = 0;
            decimal decAllShouldPay = 0;
            string strChargeItemName = string.Empty;
            string strChargeCycle = string.Empty;
            // The one-row table has exactly the columns that GetMessageContent reads:
            // ChargeItemName, ChargeCycle and AllArreaRage.
            DataTable dtNewCharge = new DataTable();
            dtNewCharge.Columns.Add("ChargeItemName", Type.GetType("System.String"));
            dtNewCharge.Columns.Add("ChargeCycle", Type.GetType("System.String"));
            dtNewCharge.Columns.Add("ShouldPay", Type.GetType("System.Decimal"));
            dtNewCharge.Columns.Add("DelayShouldPay", Type.GetType("System.Decimal"));
            dtNewCharge.Columns.Add("AllArreaRage", Type.GetType("System.Decimal"));
            // The billing cycle is the earliest CalcStartDate joined by "-" to the latest
            // CalcEndDate over all rows, each taken from the cell's default text form.
            strChargeCycle = dtMGByChargeClone.Compute("min(CalcStartDate)", string.Empty) + "-" + dtMGByChargeClone.Compute("max(CalcEndDate)", string.Empty);
            // Groups rows by charge item name and sums ShouldPay and DelayShouldPay per item. A
            // DBNull amount makes Convert.ToDecimal throw InvalidCastException.
            var grouped = (from g in dtMGByChargeClone.AsEnumerable() group g by new { ChargeItemName = Convert.ToString(g["ChargeItemName"]) } into s select new
            {
                ChargeItemName = s.Key.ChargeItemName,
                ShouldPay = s.Sum(item => Convert.ToDecimal(item["ShouldPay"])),
                DelayShouldPay = s.Sum(item => Convert.ToDecimal(item["DelayShouldPay"]))
            }).ToList();

            foreach (var item in grouped)
            {
                decShouldPay += item.ShouldPay;
                decDelayShouldPay += item.DelayShouldPay;
                if (lngIsIncludeDelaySum == 1)
                {
                    // With items A (ShouldPay 100, delay 5) and B (50, 0), including the delay
                    // gives "A105元,B50元,", and without it gives "A100元,B50元,". Amounts keep the
                    // decimal scale they arrive with.
                    strChargeItemName = strChargeItemName + item.ChargeItemName + (item.ShouldPay + item.DelayShouldPay).ToString() + "元,";
                }
                else
                {
                    strChargeItemName = strChargeItemName + item.ChargeItemName + item.ShouldPay.ToString() + "元,";
                }
            }
            // The flag must be exactly 1 for late fees to count toward the total that is checked
            // and shown.
            if (lngIsIncludeDelaySum == 1)
            {
                decAllShouldPay = decShouldPay + decDelayShouldPay;
            }
            else
            {
                decAllShouldPay = decShouldPay;
            }
            DataRow drNewCharge = dtNewCharge.NewRow();
            // TrimEnd removes the trailing comma added after the last item.
            drNewCharge["ChargeItemName"] = strChargeItemName.TrimEnd(',');
            drNewCharge["ChargeCycle"] = strChargeCycle;
            drNewCharge["ShouldPay"] = decShouldPay;
            drNewCharge["DelayShouldPay"] = decDelayShouldPay;
            drNewCharge["AllArreaRage"] = decAllShouldPay;
            dtNewCharge.Rows.Add(drNewCharge);
            // A total of zero or less means there is nothing to collect, so the room gets state 2.
            if (decAllShouldPay > 0)
            {
                // Bounds are strict. With both bounds positive, Begin < total < End must hold.
                // With only Begin positive, total > Begin; with only End positive, total < End;
                // with both negative, any positive total passes. Begin 50, End 100 and total 100
                // fails; Begin 0, End 0 matches no branch and also fails.
                if (decChargeSumBegin > 0 && decChargeSumEnd > 0 && decAllShouldPay > decChargeSumBegin && decAllShouldPay < decChargeSumEnd
                    || (decChargeSumBegin > 0 && decChargeSumEnd <= 0 && decAllShouldPay > decChargeSumBegin)
                    || (decChargeSumEnd > 0 && decChargeSumBegin <= 0 && decAllShouldPay < decChargeSumEnd)
                    || (decChargeSumBegin < 0 && decChargeSumEnd < 0))
                {
                    CRM_MessageGroup_CustomerSendChargeSMS(dtNewCharge, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, strCustomerType, strIsRepeatControl);
                }
                else
                {
                    CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);//不符合应交费总价设置
                }
            }
            else
            {
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);//不存在应交费总价数据
            }
            #endregion
        }

        private void HistoricalCustomerSendChargeSMS(DataTable dtMGByChargeClone, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, long lngIsIncludeDelaySum, decimal decChargeSumBegin, decimal decChargeSumEnd, string strIsRepeatControl, string strCustomerType)
        {
            #region
            // Historical-customer variant of the summary. It builds one summary row per distinct
            // CustomerID, flags which customers pass the amount rules and sends only if at least
            // one does.
            decimal decShouldPay = 0;
            decimal decDelayShouldPay = 0;
            decimal decAllShouldPay = 0;
            string strChargeItemName = string.Empty;
            string strChargeCycle = string.Empty;
            int Num = 0;
            // ToTable(true, ...) yields one row per distinct CustomerID; the added columns are
            // filled per customer below.
            DataTable ChargeView = dtMGByChargeClone.DefaultView.ToTable(true, new string[] { "CustomerID" });
            ChargeView.Columns.Add("ChargeItemName", Type.GetType("System.String"));
            ChargeView.Columns.Add("ChargeCycle", Type.GetType("System.String"));
            ChargeView.Columns.Add("ShouldPay", Type.GetType("System.Decimal"));
            ChargeView.Columns.Add("DelayShouldPay", Type.GetType("System.Decimal"));
            ChargeView.Columns.Add("AllArreaRage", Type.GetType("System.Decimal"));
            ChargeView.Columns.Add("IsShouldPay", Type.GetType("System.Decimal"));
            foreach (DataRow drNewCharge in ChargeView.Rows)
            {
                decShouldPay = 0;
                decDelayShouldPay = 0;
                decAllShouldPay = 0;
                strChargeItemName = string.Empty;
                // The cycle is computed only over this customer's rows, using a
                // "CustomerID=<value>" filter, which expects a numeric ID.
                strChargeCycle = dtMGByChargeClone.Compute("min(CalcStartDate)", "CustomerID=" + drNewCharge["CustomerID"].ToString()) + "-" + dtMGByChargeClone.Compute("max(CalcEndDate)", "CustomerID=" + drNewCharge["CustomerID"].ToString());

                // Groups the whole table by charge item and customer on every pass; the next query
                // keeps only the current customer's groups.
                var queryCharge = from g
                                  in dtMGByChargeClone.AsEnumerable()
                                  group g by new { ChargeItemName = Convert.ToString(g["ChargeItemName"]), CustomerID = Convert.ToDecimal(g["CustomerID"]) } into s
                                  select new
                                  {
                                      CustomerID = s.Key.CustomerID,
                                      ChargeItemName = s.Key.ChargeItemName,
                                      ShouldPay = s.Sum(item => Convert.ToDecimal(item["ShouldPay"])),
                                      DelayShouldPay = s.Sum(item => Convert.ToDecimal(item["DelayShouldPay"]))
                                  };
                var grouped = (from w
                               in queryCharge where w.CustomerID == decimal.Parse(drNewCharge["CustomerID"].ToString())
                               select w).ToList();

                foreach (var item in grouped)
                {
                    decShouldPay += item.ShouldPay;
                    decDelayShouldPay += item.DelayShouldPay;
                    if (lngIsIncludeDelaySum == 1)
                    {
                        strChargeItemName = strChargeItemName + item.ChargeItemName + (item.ShouldPay + item.DelayShouldPay).ToString() + "元,";
                    }
                    else
                    {
                        strChargeItemName = strChargeItemName + item.ChargeItemName + item.ShouldPay.ToString() + "元,";
                    }
                }

                // The total uses the same rule as CustomerSendChargeSMS: late fees are included
                // only when the flag is 1.
                if (lngIsIncludeDelaySum == 1)
                {
                    decAllShouldPay = decShouldPay + decDelayShouldPay;
                }
                else
                {
                    decAllShouldPay = decShouldPay;
                }
                drNewCharge["ChargeItemName"] = strChargeItemName.TrimEnd(',');
                drNewCharge["ChargeCycle"] = strChargeCycle;
                drNewCharge["ShouldPay"] = decShouldPay;
                drNewCharge["DelayShouldPay"] = decDelayShouldPay;
                drNewCharge["AllArreaRage"] = decAllShouldPay;
                if (decAllShouldPay > 0)
                {
                    // Same strict range rules as CustomerSendChargeSMS, applied to each customer's
                    // total separately.
                    if (decChargeSumBegin > 0 && decChargeSumEnd > 0 && decAllShouldPay > decChargeSumBegin && decAllShouldPay < decChargeSumEnd
                        || (decChargeSumBegin > 0 && decChargeSumEnd <= 0 && decAllShouldPay > decChargeSumBegin)
                        || (decChargeSumEnd > 0 && decChargeSumBegin <= 0 && decAllShouldPay < decChargeSumEnd)
                        || (decChargeSumBegin < 0 && decChargeSumEnd < 0))
                    {
                        // Flags the customer for sending. Num counts how many customers qualify.
                        drNewCharge["IsShouldPay"] = 1;
                        Num++;
                    }
                    else
                    {
                        drNewCharge["IsShouldPay"] = 0;
                    }
                }
                else
                {
                    drNewCharge["IsShouldPay"] = 0;
                }
            }
            // If at least one customer qualifies, the whole table goes on, and unflagged rows are
            // skipped there; otherwise the room gets state 2 at once.
            if (Num > 0)
            {
                CRM_MessageGroup_HistoricalCustomerSendChargeSMS(ChargeView, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, strCustomerType, strIsRepeatControl);
            }
            else
            {
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);//不符合应交费总价设置
            }
            #endregion
        }

        /// <summary>
        /// Offsets prepaid credit against a room's charges. It lowers ShouldPay in place, zeroes
        /// the late fee on any row it reduced and returns a copy with only rows that still owe
        /// something.
        /// </summary>
        private DataTable AddRestDevelop(DataTable dt, string HouseID, string CustomerID)
        {
            ParameterList pl = new ParameterList();
            // oShouldPay2 saves each row's original ShouldPay as text, so the rows this method
            // reduced can be found afterwards.
            dt.Columns.Add("oShouldPay2", Type.GetType("System.String"));
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr["oShouldPay2"] = dr["ShouldPay"].ToString();
                }
            }

            pl.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 20, HouseID);
            pl.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 20, CustomerID);
            DataTable dtChargeDevelop = new DataTable();
            // The procedure returns one row per credit source, with ShouldCharge, PreChargePaid,
            // HouseID, CustomerID and a comma-separated ChargeItemID list.
            DataSource.RunProc("Charge_DevelopWeChat", pl, dtChargeDevelop);
            if (dtChargeDevelop != null && dtChargeDevelop.Rows.Count > 0)
            {
                foreach (DataRow dr in dtChargeDevelop.Rows)
                {
                    decimal ShouldCharge = decimal.Parse(dr["ShouldCharge"].ToString());
                    decimal PreChargePaid = decimal.Parse(dr["PreChargePaid"].ToString());
                    long lnHouseID = long.Parse(dr["HouseID"].ToString());
                    long lnCustomerID = long.Parse(dr["CustomerID"].ToString());
                    string strChargeItemID = dr["ChargeItemID"].ToString();
                    // The credit that can be applied is ShouldCharge minus PreChargePaid, and it
                    // is consumed row by row below.
                    decimal decAllowDevelop = ShouldCharge - PreChargePaid;
                    //要使用微信支付就需为每间房分配CustomerID
                    bool rCustomerID = dt.Columns.Contains("CustomerID");
                    bool rHouseID = dt.Columns.Contains("HouseID");
                    string sql = "";
                    // Narrows to the credit's customer only when the charge table has a CustomerID
                    // column and the ID is nonzero.
                    if (rCustomerID && lnCustomerID != 0)
                    {
                        sql += " and CustomerID=" + lnCustomerID;
                    }
                    sql += " and (";
                    if (!String.IsNullOrEmpty(strChargeItemID))
                    {
                        // Builds an OR list over the credit's charge items. For "1,2", the text
                        // ends "ChargeItemID=2 or ", Trim drops the last space, TrimEnd('r') and
                        // TrimEnd('o') strip the trailing "or", and ")" closes the group.
                        string[] array = strChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string per in array)
                        {
                            sql = sql + " ChargeItemID=" + per + " or ";
                        }
                        sql = sql.Trim().TrimEnd('r');
                        sql = sql.TrimEnd('o');
                        sql += ")";
                    }
                    //要使用微信支付就需为每间房分配CustomerID
                    DataRow[] drViews;
                    // The house filter is added only when the table has HouseID and the credit
                    // names a specific house; otherwise "1=1" anchors the filter.
                    if (rHouseID)
                    {
                        if (lnHouseID == 0)
                        {
                            drViews = dt.Select("1=1 " + sql);
                        }
                        else
                        {
                            drViews = dt.Select("HouseID=" + lnHouseID + sql);
                        }
                    }
                    else
                    {
                        drViews = dt.Select("1=1 " + sql);
                    }
                    // Consumes the credit across matching rows in Select order. With credit 150
                    // and rows owing 100 then 80, the first row drops to 0 (credit 50 left) and
                    // the second to 30, then the loop stops. Rows already at zero or below are
                    // skipped.
                    if (drViews != null && drViews.Length > 0)
                    {
                        for (int i = 0; i < drViews.Length; i++)
                        {
                            decimal decShouldPay = decimal.Parse(drViews[i]["ShouldPay"].ToString());
                            decimal decDelayShouldPay = decimal.Parse(drViews[i]["DelayShouldPay"].ToString());
                            if (decShouldPay > 0)
                            {
                                if (decAllowDevelop >= decShouldPay)
                                {
                                    drViews[i]["ShouldPay"] = 0;
                                    decAllowDevelop = decAllowDevelop - decShouldPay;
                                }
                                else
                                {
                                    drViews[i]["ShouldPay"] = decShouldPay - decAllowDevelop;
                                    decAllowDevelop = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            DataTable dtTemp = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Compares the saved original amount with the current one; a positive
                    // difference means credit was applied to this row.
                    decimal cso_temp = decimal.Parse(dr["oShouldPay2"].ToString());
                    decimal dr_temp = decimal.Parse(dr["ShouldPay"].ToString());
                    decimal dr_cha = cso_temp - dr_temp;
                    if (dr_cha > 0)
                    {
                        // Any row that received credit has its late fee cleared. For example, a
                        // row that went from 100 to 30 now has DelayShouldPay 0.
                        dr["DelayShouldPay"] = "0";
                    }
                }
                // Returns a structural copy holding only rows that still owe a charge or a late
                // fee. When the input has no rows, the result is a new table without columns or
                // rows.
                dtTemp = dt.Clone();
                DataRow[] drs = dt.Select("ShouldPay>0 or DelayShouldPay>0");
                foreach (DataRow dr in drs)
                {
                    dtTemp.Rows.Add(dr.ItemArray);
                }
            }
            return dtTemp;
        }

        private bool GetCheckBPM(string id)
        {
            #region
            // Returns true when the charge detail is free to use in a message, and false when any
            // pending task references it.
            bool result = true;
            // Adds up three counts for the detail ID: modify tasks and discount tasks that are not
            // cancelled and have IsSubmitCheck 1 or 3, plus remittance lines whose batch is unpaid
            // and has no remark.
            string strSql = "declare @InModifyBPM bigint=0,@InDiscountBPM bigint=0,@InRemittingBank bigint=0\r\n                   SELECT @InModifyBPM=count(1) FROM Wygl_BPM_ShouldChargeModify a with (nolock) \r\n                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID\r\n                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)\r\n                            AND b.ChargeDetailID =@ChargeDetailID" + @"
                   SELECT @InDiscountBPM=count(1) FROM Wygl_BPM_ShouldChargeDiscount a with(nolock)
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with(nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID = @ChargeDetailID
                   SELECT @InRemittingBank=count(1) FROM Wygl_Charge_ChargeRemittingBankDetail a with(nolock)
                            LEFT JOIN Wygl_Charge_ChargeRemittingBank b  with(nolock) ON a.RemittingID = b.ID
                            WHERE b.IsPaid = 0 and ISNULL(b.RemittingRemark,'')=''
                            AND a.ChargeDetailID = @ChargeDetailID
                   SELECT @InModifyBPM + @InDiscountBPM + @InRemittingBank";
            ParameterList pl = new ParameterList();
            // The ID is passed as a parameter, so it is never embedded in the SQL text.
            pl.addParameter("@ChargeDetailID", System.Data.SqlDbType.VarChar, 50, id);
            DataTable Tables = new DataTable();
            DataSource.Query(strSql, pl, Tables);
            // An empty result leaves the default true, so the charge is kept.
            if (Tables != null && Tables.Rows.Count > 0)
            {
                if (decimal.Parse(Tables.Rows[0][0].ToString()) != 0)
                {
                    result = false;
                }
            }
            return result;
            #endregion
        }

        /// <summary>
        /// 获取短信内容
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="drCustomer"></param>
        /// <param name="drNewCharge"></param>
        /// <returns></returns>
        private string GetMessageContent(DataSet ds, DataRow drCustomer, DataRow drNewCharge)
        {
            // Fills the batch template from Tables[0] row 0. Project tokens come from Tables[1]
            // row 0, customer tokens from drCustomer and charge tokens from drNewCharge. Each
            // Replace swaps every occurrence of its token.
            string strMessage = string.Empty;
            strMessage = ds.Tables[0].Rows[0]["MessageContent"].ToString();
            if (strMessage.IndexOf("[物业服务中心]") > -1)
            {
                strMessage = strMessage.Replace("[物业服务中心]", ds.Tables[1].Rows[0]["DepartmentName"].ToString());
            }
            if (strMessage.IndexOf("[项目联系电话]") > -1)
            {
                strMessage = strMessage.Replace("[项目联系电话]", ds.Tables[1].Rows[0]["Telephone"].ToString());
            }
            if (strMessage.IndexOf("[项目名称]") > -1)
            {
                strMessage = strMessage.Replace("[项目名称]", ds.Tables[1].Rows[0]["PrecinctName"].ToString());
            }
            if (strMessage.IndexOf("[房间名称]") > -1)
            {
                // The room and parking-space name tokens both read HouseName, and the two
                // short-name tokens both read ResName, so one template can cover either kind of
                // resource.
                strMessage = strMessage.Replace("[房间名称]", drCustomer["HouseName"].ToString());
            }
            if (strMessage.IndexOf("[房间简称]") > -1)
            {
                strMessage = strMessage.Replace("[房间简称]", drCustomer["ResName"].ToString());
            }
            if (strMessage.IndexOf("[车位名称]") > -1)
            {
                strMessage = strMessage.Replace("[车位名称]", drCustomer["HouseName"].ToString());
            }
            if (strMessage.IndexOf("[车位简称]") > -1)
            {
                strMessage = strMessage.Replace("[车位简称]", drCustomer["ResName"].ToString());
            }
            if (strMessage.IndexOf("[客户名称]") > -1)
            {
                strMessage = strMessage.Replace("[客户名称]", drCustomer["CustomerName"].ToString());
            }
            if (strMessage.IndexOf("[客户姓氏]") > -1)
            {
                strMessage = strMessage.Replace("[客户姓氏]", drCustomer["CustomerSurName"].ToString());
            }
            if (strMessage.IndexOf("[应交金额]") > -1)
            {
                // Without a charge row (the generic template path), the amount reads "0" and the
                // item and cycle tokens below read empty.
                strMessage = strMessage.Replace("[应交金额]", drNewCharge != null ? drNewCharge["AllArreaRage"].ToString() : "0");
            }
            if (strMessage.IndexOf("[收费项目]") > -1)
            {
                strMessage = strMessage.Replace("[收费项目]", drNewCharge != null ? drNewCharge["ChargeItemName"].ToString() : "");
            }
            if (strMessage.IndexOf("[计费周期]") > -1)
            {
                strMessage = strMessage.Replace("[计费周期]", drNewCharge != null ? drNewCharge["ChargeCycle"].ToString() : "");
            }
            if (strMessage.IndexOf("[车牌号]") > -1)
            {
                // This token has no data source here, so it is removed from the text.
                strMessage = strMessage.Replace("[车牌号]", "");
            }
            return strMessage;
        }

        /// <summary>
        /// 执行保存数据
        /// </summary>
        /// <param name="lngMessageGroupID"></param>
        /// <param name="lngHouseRoomID"></param>
        /// <param name="strMobilePhone"></param>
        /// <param name="strMessageContent"></param>
        /// <param name="strIsRepeat"></param>
        /// <returns></returns>
        private bool InsertMessageSendPre(long lngMessageGroupID, long lngHouseRoomID, string strMobilePhone, string strMessageContent, string strIsRepeat, string strCustomerName)
        {
            #region
            // Queues one message for one phone number. It returns false for a malformed number, a
            // duplicate destination in the batch or a failed Execute, and true once both rows are
            // inserted.
            StringBuilder sb = new StringBuilder();
            string MobilePhone = "";
            string sMobilePhone = "";
            ReturnCode returncode = new ReturnCode();
            //去掉分机号
            if (strMobilePhone.IndexOf('|') > -1)
            {
                sMobilePhone = strMobilePhone.Split('|')[0].Trim();
                // A number part longer than 11 characters is cut to 10, so only a number part of
                // exactly 11 characters passes the length check below.
                sMobilePhone = sMobilePhone.Length > 11 ? sMobilePhone.Substring(0, 10) : sMobilePhone;
            }
            else
            {
                sMobilePhone = strMobilePhone.Trim().Length > 11 ? strMobilePhone.Trim().Substring(0, 10) : strMobilePhone.Trim();
            }

            MobilePhone = sMobilePhone.Trim();

            // Anything but 11 characters is rejected here without touching the database.
            if (MobilePhone.Length != 11)
            {
                return false;
            }
            else
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@Destination", System.Data.SqlDbType.VarChar, 50, MobilePhone);
                pl.addParameter("@MessageContent", System.Data.SqlDbType.NVarChar, 4000, strMessageContent);
                pl.addParameter("@ToUserName", System.Data.SqlDbType.NVarChar, 4000, strCustomerName);
                sb.Clear();
                sb.Append(" declare @tempid bigint \n");
                // The duplicate check looks for an existing pre-send row in this batch with the
                // same destination, reached through the room row and its link row.
                sb.Append(" if not exists(select 1 from crm_messagegroup a with(nolock) \n");
                // When strIsRepeat is "1", the check spans every room row of the batch; any other
                // value limits it to this room row, so the same phone can be queued once per room.
                if (strIsRepeat == "1")
                {
                    sb.Append(" join crm_messagegrouproompre b with(nolock) on b.messagegroupid=a.id \n");
                }
                else
                {
                    sb.Append(" join crm_messagegrouproompre b with(nolock) on b.messagegroupid=a.id and b.id=" + lngHouseRoomID + " \n");
                }
                sb.Append(" join crm_messagegrouproomsendpre c with(nolock) on b.id=c.messagegrouproompreid \n");
                // The destination is compared through the @Destination parameter, and the batch ID
                // is a formatted long.
                sb.Append(" join crm_messagesendpre d with(nolock) on c.messagesendpreid=d.id where a.id=" + lngMessageGroupID + " and d.destination=@Destination) \n");
                sb.Append(" begin \n");
                // Phone, content and recipient name are bound as parameters; creator and updater
                // IDs are fixed at 1.
                sb.Append(string.Format(" insert into crm_messagesendpre(destination,messagecontent,createuserid,updateuserid,tousername)values(@Destination,@MessageContent,'{0}','{0}',@ToUserName) \n", 1));
                // scope_identity() links the new message row to this room row in the insert that
                // follows.
                sb.Append(" set @tempid=scope_identity() \n");
                sb.Append(string.Format(" insert into crm_messagegrouproomsendpre(messagegrouproompreid,messagesendpreid,createuserid,updateuserid)values('{0}',@tempid,'{1}','{1}') \n", lngHouseRoomID, 1));
                sb.Append(" end \n");
                sb.Append(" else \n");
                sb.Append(" begin \n");
                // A duplicate raises a severity-16 error and stops the batch, so nothing is
                // inserted for it.
                sb.Append(" raiserror('手机号码重复!', 16, 1) \n");
                sb.Append(" return \n");
                sb.Append(" end \n");
                returncode = DataSource.Execute(sb.ToString(), pl);
                // Execute's Code is the only signal used: zero or below means failure.
                if (returncode.Code <= 0)
                {
                    return false;
                }
                else
                    return true;
            }
            #endregion
        }

        private void FncMessageSend(DataTable dtMGByHouse, DataRow drMGByKind)
        {
            // Drives the per-room path for a batch. For each customer type and each room row, it
            // either builds charge-based messages (kind "1") or fills the generic template.
            long lngHouseID = 0;          //房间ID
            long lngHouseRoomID = 0;      //明细表ID
            long lngPrecinctID = 0;     //项目ID
            long lngIsIncludeDelaySum = 0;
            decimal decChargeSumBegin = 0;
            decimal decChargeSumEnd = 0;
            string strIsRepeatControl = string.Empty;
            string strMessageGroupKind = string.Empty;
            string strCustomerType = string.Empty;
            long lngCreateTime = 0;
            DataTable dtMGByCharge = null;          //应交费表

            strIsRepeatControl = drMGByKind["IsRepeatControl"].ToString();
            strMessageGroupKind = drMGByKind["MessageGroupKind"].ToString();
            // An empty CustomerType falls back to "1".
            strCustomerType = string.IsNullOrEmpty(drMGByKind["CustomerType"].ToString()) ? "1" : drMGByKind["CustomerType"].ToString();// 客户类型
            // The batch header's ID is what callees receive as the message group ID, despite the
            // variable's name.
            lngCreateTime = long.Parse(drMGByKind["ID"].ToString());
            decChargeSumBegin = decimal.Parse(drMGByKind["ChargeSumBegin"].ToString());
            decChargeSumEnd = decimal.Parse(drMGByKind["ChargeSumEnd"].ToString());
            // A comma-separated CustomerType runs every room once per type. With "1,8", each room
            // is processed twice, once on each charge path.
            string[] js = strCustomerType.Split(',');
            foreach (var jsItem in js)
            {
                switch (strMessageGroupKind)
                {
                    case "1"://应收费
                        foreach (DataRow item in dtMGByHouse.Rows)
                        {//应收费明细
                            // A fresh table for every room, so charges from one room never carry
                            // into the next.
                            dtMGByCharge = new DataTable();
                            lngHouseID = long.Parse(item["HouseID"].ToString());//当前房间ID
                            lngHouseRoomID = long.Parse(item["ID"].ToString());//当前房间明细表ID
                            lngPrecinctID = long.Parse(item["PrecinctID"].ToString());
                            lngIsIncludeDelaySum = long.Parse((drMGByKind)["IsIncludeDelaySum"].ToString());
                            ParameterList pl = new ParameterList();
                            // @HouseArray receives a single room ID each time.
                            pl.addParameter("@HouseArray", System.Data.SqlDbType.BigInt, 8, lngHouseID);
                            pl.addParameter("@BeginChargeDate", System.Data.SqlDbType.VarChar, 100, (drMGByKind)["ShouldChargeDateBegin"].ToString());
                            pl.addParameter("@EndChargeDate", System.Data.SqlDbType.VarChar, 100, (drMGByKind)["ShouldChargeDateEnd"].ToString());
                            pl.addParameter("@StartDate", System.Data.SqlDbType.VarChar, 100, (drMGByKind)["CalcBeginDate"].ToString());
                            pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 100, (drMGByKind)["CalcEndDate"].ToString());
                            pl.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 100, (drMGByKind)["ChargeSubject"].ToString());
                            pl.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, jsItem);
                            DataSource.RunProc("CRM_MessageGroup_MessageSmsChargeList", pl, dtMGByCharge);
                            // "0" as CustomerID means the credit's own CustomerID decides the
                            // filter inside AddRestDevelop.
                            dtMGByCharge = AddRestDevelop(dtMGByCharge, lngHouseID.ToString(), "0");
                            if (dtMGByCharge != null && dtMGByCharge.Rows.Count > 0)
                            {
                                DataTable realCharge = dtMGByCharge.Clone();
                                foreach (DataRow dr in dtMGByCharge.Rows)
                                {
                                    // Drops charges still referenced by pending modify, discount
                                    // or remittance work, so messages never quote an amount that
                                    // is under review.
                                    if (GetCheckBPM(dr["ID"].ToString()))
                                    {
                                        realCharge.Rows.Add(dr.ItemArray);
                                    }
                                }
                                if (realCharge.Rows.Count > 0)
                                {
                                    // Customer type "8" goes to the per-customer historical path;
                                    // every other type sums the room's charges into one message
                                    // for all its customers.
                                    if (jsItem != "8")
                                    {
                                        //应交费短信(在保业户)
                                        CustomerSendChargeSMS(realCharge, lngCreateTime, lngPrecinctID, lngHouseID, lngHouseRoomID, lngIsIncludeDelaySum, decChargeSumBegin, decChargeSumEnd, strIsRepeatControl, jsItem);
                                    }
                                    else
                                    {
                                        //应交费短信(历史业户)
                                        HistoricalCustomerSendChargeSMS(realCharge, lngCreateTime, lngPrecinctID, lngHouseID, lngHouseRoomID, lngIsIncludeDelaySum, decChargeSumBegin, decChargeSumEnd, strIsRepeatControl, jsItem);
                                    }
                                }
                                else
                                {
                                    // Every charge was held back by GetCheckBPM, so the room gets
                                    // state 2.
                                    CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
                                }
                            }
                            else
                            {
                                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);//没有收费项目
                            }
                        }
                        break;
                    default:
                        foreach (DataRow item in dtMGByHouse.Rows)
                        {
                            lngHouseID = long.Parse(item["HouseID"].ToString());//当前房间ID
                            lngHouseRoomID = long.Parse(item["ID"].ToString());//当前房间明细表ID
                            lngPrecinctID = long.Parse(item["PrecinctID"].ToString());
                            // The generic path needs no charge data; the customer type and repeat
                            // flag go straight to the six-argument overload.
                            CRM_MessageGroup_SendSMS(lngCreateTime, lngPrecinctID, lngHouseID, lngHouseRoomID, jsItem, strIsRepeatControl);
                        }
                        break;
                }
            }
        }
    }
}
