/*
 * Builds a page that lists and generates the pre-send SMS details of a message group, with AjaxPro
 * methods the browser calls to page, delete and generate entries. Grid turns a packed client
 * condition string into a SQL filter, fetches one page of rows from the service object and returns
 * an escaped XML-like table. Delete and Generate return an escaped JSON ReturnCode. Generate
 * writes every message the batch procedure returns in one SQL transaction, then counts the detail
 * rows to decide success. The charge-notice path in FncMessageSend loads each room's arrears,
 * offsets amounts in AddRestDevelop, drops items held by pending workflows, totals them against
 * the group's amount window, fills the template per customer, inserts each phone once and finally
 * sets the room record's SendState.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using BelleRia.Ado;

namespace WebRoot.CrmManagement.MessageGroup
{
    public partial class MessageSend_Detail_Generate_Park : BasePage
    {
        /// <summary>
        /// Service object used for the grid query, detail deletion and group lookup; the generation
        /// helpers bypass it and call stored procedures and SQL through DataSource directly.
        /// </summary>
        private ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();

        /// <summary>
        /// Read by the page markup; set from the MessageGroupID query-string value on the first GET
        /// only, with a missing value becoming an empty string, and left null on postbacks.
        /// </summary>
        protected string MessageGroupID;

        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnGenerate;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.HtmlControls.HtmlTextArea txtHouseName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtParkChargeDateBegin;
        protected System.Web.UI.HtmlControls.HtmlInputText txtParkChargeDateEnd;
        protected System.Web.UI.HtmlControls.HtmlInputText txtBeginSendDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtEndSendDate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtAllHouseName;

        #region [页面加载]

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the page always carries AjaxPro's
            // client proxy for the AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSend_Detail_Generate_Park));
            if (!IsPostBack)
            {
                MessageGroupID = Request.QueryString["MessageGroupID"] == null ? "" : Request.QueryString["MessageGroupID"].ToString();
            }
        }
        #endregion

        #region [AJAX调用]

        #region [数据加载]
        /// <summary>
        /// GRID数据
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Page sizes of zero or below fall back to 20 rows.
            pageSize = pageSize > 0 ? pageSize : 20;

            // The client sends a 1-based page number; it becomes a 0-based index and is clamped,
            // so 0 or negative input both give the first page. Example: page 3 becomes index 2.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;

            int allRowsCount = 0;
            string houseID = string.Empty;
            string houseName = string.Empty;
            string messageGroupID = string.Empty;
            string dbAccessID = string.Empty;

            Hashtable htMessageSend = new Hashtable();
            // Str2HashTable splits the client's packed filter string into named keys; absent keys
            // read back empty through CNullToStr and are skipped below.
            htMessageSend = PublicFunction.Str2HashTable(condition);
            // condition is reused from here on as the SQL fragment; every clause starts with ' and
            // ', so the text only forms valid SQL after a preceding predicate.
            condition = "";

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["Destination"])))
            {
                // Values are inlined into the SQL with single quotes doubled; the stored
                // Destination is trimmed on both sides before the comparison.
                condition += " and ltrim(rtrim(t.Destination)) = '" + PublicFuction.CNullToStr(htMessageSend["Destination"]).Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["BeginSendDate"])))
            {
                // createtime is converted to yyyy-mm-dd text (style 120), so both send-date bounds
                // are compared as strings and cover whole days when the client sends dates in that
                // same format.
                condition += " and convert(varchar(10),t.createtime,120) >= '" + PublicFuction.CNullToStr(htMessageSend["BeginSendDate"]).Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["EndSendDate"])))
            {
                condition += " and convert(varchar(10),t.createtime,120) <= '" + PublicFuction.CNullToStr(htMessageSend["EndSendDate"]).Replace("'", "''") + "'";
            }

            // MessageGroupID, HouseID and HouseName are not added to the SQL text; they go to
            // GetDetailPreByQuery as separate arguments.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["MessageGroupID"])))
            {
                messageGroupID = PublicFuction.CNullToStr(htMessageSend["MessageGroupID"]);
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["HouseID"])))
            {
                houseID = PublicFuction.CNullToStr(htMessageSend["HouseID"]);
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["HouseName"])))
            {
                houseName = PublicFuction.CNullToStr(htMessageSend["HouseName"]);
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["ParkChargeDateBegin"])))
            {
                // ParkChargeDate is compared with the quoted text as given, leaving any conversion
                // to SQL Server.
                condition += " and t.ParkChargeDate >= '" + PublicFuction.CNullToStr(htMessageSend["ParkChargeDateBegin"]).Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(htMessageSend["ParkChargeDateEnd"])))
            {
                condition += " and t.ParkChargeDate <= '" + PublicFuction.CNullToStr(htMessageSend["ParkChargeDateEnd"]).Replace("'", "''") + "'";
            }

            // The database selector comes from session state, which the Read requirement on this
            // method makes available; the entry must exist or ToString throws.
            dbAccessID = System.Web.HttpContext.Current.Session["DBAccessID"].ToString();

            // Returns one page of pre-send rows; allRowsCount receives the total across all pages
            // for the client pager.
            System.Data.DataTable dt = bll.GetDetailPreByQuery(pageSize, currentPage, condition, "", dbAccessID, messageGroupID, houseID, houseName, out allRowsCount);

            StringBuilder sb = new StringBuilder();
            // The reply is XML-like text: header nodes give the total, the page size and the
            // 0-based page index, followed by one Item per row whose CLASS attributes name the
            // column style.
            sb.AppendLine("<TABLE>");
            sb.AppendLine("     <Count>" + allRowsCount + "</Count>");//totalCount 
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");//pageSize
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                count += 1;
                sb.AppendLine("     <Item>");
                sb.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages. Example: index 2 with 20 rows per page numbers
                // its rows 41, 42 and so on.
                sb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + count) + "\n]]>");
                sb.AppendLine("         </ID>");
                sb.AppendLine("         <DBName CLASS=\"ColL\">");
                // Apart from MessageContent, field values are written into CDATA as they come from
                // the row.
                sb.AppendLine("             <![CDATA[\n" + dr["DBName"] + "\n]]>");
                sb.AppendLine("         </DBName>");
                sb.AppendLine("         <Destination CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dr["Destination"] + "\n]]>");
                sb.AppendLine("         </Destination>");
                sb.AppendLine("         <HouseName CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dr["HouseName"] + "\n]]>");
                sb.AppendLine("         </HouseName>");
                sb.AppendLine("         <ParkChargeDate CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + dr["ParkChargeDate"] + "\n]]>");
                sb.AppendLine("         </ParkChargeDate>");
                sb.AppendLine("         <MessageContent CLASS=\"ColL\">");
                // Only the message body is HTML-encoded before it is placed in its CDATA section.
                sb.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dr["MessageContent"].ToString()) + "\n]]>");
                sb.AppendLine("         </MessageContent>");
                sb.AppendLine("         <CreateTime CLASS=\"ColL\">");
                // CreateTime is parsed from its string form and reformatted; a null or unparsable
                // value throws and fails the whole page.
                sb.AppendLine("             <![CDATA[\n" + DateTime.Parse(dr["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                sb.AppendLine("         </CreateTime>");
                sb.AppendLine("         <op CLASS=\"ColC\">");
                // The delete link is emitted only for groups whose MessageGroupStatus is 5; other
                // rows get an empty op cell. Both IDs are written unquoted into the client-side
                // Delete call.
                if (dr["MessageGroupStatus"].ToString() == "5")
                {
                    sb.AppendLine("             <![CDATA[\n<a href='#' onclick='MessageSend_Detail_Generate_Park.Grid.Delete(" + dr["MessageGroupID"] + "," + dr["ID"] + ")'>删除</a>\n]]>");
                }
                sb.AppendLine("         </op>");
                sb.AppendLine("     </Item>");
            }
            sb.AppendLine("</TABLE>");

            // The text is escaped with JScript escape, so the client has to unescape it before
            // reading the nodes.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }
        #endregion

        #region [删除]

        /// <summary>
        /// 删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string messagegroupid, string id)
        {
            // Removes one pre-send detail of the group through the service; its ReturnCode goes
            // back as escaped JSON, the same wrapping Generate uses.
            BelleRia.Base.ReturnCode RC = bll.DeleteDetailPre(messagegroupid, id);
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(RC));
        }
        #endregion

        #region[生成群发]
        /// <summary>
        /// 生成群发
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Generate(string messageGroupID)
        {
            DataTable dtMG = new DataTable();
            BelleRia.Base.ReturnCode RC = new BelleRia.Base.ReturnCode();

            // Any exception, including a parse failure on messageGroupID, becomes Code -99 with
            // the exception message instead of reaching AjaxPro.
            try
            {
                // Loads the group header; its first row supplies the kind, customer type and
                // repeat-control setting passed on below.
                dtMG = bll.GetByID(long.Parse(messageGroupID));
                // Work continues only when a row exists and its ID is above 1; every other case is
                // reported with -99 as a deleted group.
                if (dtMG != null && dtMG.Rows.Count > 0 && long.Parse(dtMG.Rows[0]["ID"].ToString()) > 1)
                {
                    #region[生成车位收费通知短信]
                    DataRow drMG = dtMG.Rows[0];

                    // The four-argument overload writes all messages of the group in one batch,
                    // and it must finish before the detail count below is taken.
                    CRM_MessageGroup_SendSMS(
                       long.Parse(messageGroupID),
                           drMG["MessageGroupKind"].ToString(),
                          drMG["CustomerType"].ToString(), drMG["IsRepeatControl"].ToString());
                    #endregion

                    // Re-queries the detail list for the current user with page 0, 20 rows, no
                    // condition and no house filter; only the count in the second result table is
                    // used.
                    DataSet ds = new DataSet();
                    ParameterList htParams = new ParameterList();
                    htParams.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                    htParams.addParameter("@PageIndex", SqlDbType.Int, 4, 0);
                    htParams.addParameter("@PageSize", SqlDbType.Int, 4, 20);
                    htParams.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, messageGroupID);
                    htParams.addParameter("@Condition", SqlDbType.VarChar, 8000, "");
                    htParams.addParameter("@HouseID", SqlDbType.VarChar, 1000, "");
                    htParams.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
                    DataSource.RunProc("CRM_MessageSend_GetDetailPreByQuery", htParams, ds);

                    // Table 1, row 0, column 0 holds the total detail count: zero yields -99 with
                    // a no-details message, any other value yields Code 1 with an empty summary.
                    if (PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) == 0)
                    {
                        RC.Code = -99;
                        RC.Summary = "指定群发短信没有明细可生成！";
                    }
                    else
                    {
                        RC.Code = 1;
                        RC.Summary = "";

                    }
                }
                else
                {
                    RC.Code = -99;
                    RC.Summary = "指定群发短信已删除！";
                }
            }
            catch (Exception e)
            {
                RC.Code = -99;
                RC.Summary = e.Message;
            }
            // Every path, success, failure or exception, returns the serialized ReturnCode escaped
            // the same way as Grid.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(RC));
        }

        #region-[车位]-

        /// <summary>
        /// 车位收费，生成通知短信清单
        /// </summary>
        /// <param name="lngMessageGroupID">群发单ID</param>
        /// <param name="lngPrecinctID">项目ID</param>
        /// <param name="lngHouseID">房间ID</param>
        /// <param name="lngHouseRoomID">房间群发明细ID</param>
        /// <param name="strCustomerType">业主类型</param>
        /// <param name="strIsRepeat">是否重复</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        private void CRM_MessageGroup_SendSMS(long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            string strMessageContent = "";
            DataSet ds = new DataSet();
            int ii = 0;   //处理条数

            // CRM_MessageGroup_GetBasicData returns tables read by position here and in
            // GetMessageContent: 0 holds the template (MessageContent), 1 the department name,
            // telephone and precinct name, 2 the room's customers with phone, name and house
            // columns.
            ParameterList htParams = new ParameterList();
            htParams.addParameter("@HouseID", SqlDbType.BigInt, 8, lngHouseID);
            htParams.addParameter("@PrecinctID", SqlDbType.BigInt, 8, lngPrecinctID);
            htParams.addParameter("@CustomerType", SqlDbType.VarChar, 50, strCustomerType);
            htParams.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, lngMessageGroupID);
            DataSource.RunProc("CRM_MessageGroup_GetBasicData",
                htParams, ds);

            if (ds != null && ds.Tables.Count > 0)
            {
                // All three tables must have rows; otherwise nothing is inserted and the room
                // record gets SendState 2.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow drCustomer in ds.Tables[2].Rows)
                    {
                        // No charge row is passed, so amount, charge-item and cycle tokens in the
                        // template become '0' or empty.
                        strMessageContent = GetMessageContent(ds, drCustomer, null);

                        // InsertMessageSendPre returns false for a phone that is not 11
                        // characters, for a duplicate or for a failed insert; ii counts these
                        // failures.
                        if (!InsertMessageSendPre(lngMessageGroupID, lngHouseRoomID, drCustomer["MobilePhone"].ToString(), strMessageContent, strIsRepeat, drCustomer["CustomerName"].ToString()))
                        {
                            ii++;
                        }
                    }

                    // State 99 only when every customer in table 2 failed, otherwise 1. Example: 3
                    // customers with one rejected phone leave ii at 1, so the state is 1.
                    CRM_MessageGroupRoomPre_Edit(
                         lngHouseRoomID, lngHouseID,
                        //处理失败
                         ii == ds.Tables[2].Rows.Count ? 99 :
                        // 正常
                              1);
                }
                else
                {
                    CRM_MessageGroupRoomPre_Edit(
                           lngHouseRoomID, lngHouseID,
                           //无客户或无模板
                           2);
                }
            }
        }

        /// <summary>
        /// Batch generator used by Generate: CRM_MessageGroupSmsMessageBatchSendByMessageGroupID,
        /// given the group ID, repeat-control flag and customer type, returns finished messages
        /// with phone, customer name, content and room record, and this method writes them all in a
        /// single SQL script.
        /// </summary>
        private void CRM_MessageGroup_SendSMS(long lngMessageGroupID, string strMessageGroupKind, string strCustomerType, string strIsRepeat)
        {
            DataSet ds = new DataSet();
            long lngHouseID = 0;
            long lngHouseRoomID = 0;
            string strSource = "";
            string phone = "";                              //电话
            string customername = "";                       //姓名
            string content = "";                            //短信正文

            ParameterList htParams = new ParameterList();
            htParams.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, lngMessageGroupID);
            htParams.addParameter("@IsRepeatControl", SqlDbType.VarChar, 20, strIsRepeat);
            htParams.addParameter("@CustomerType", SqlDbType.VarChar, 20, strCustomerType);
            DataSource.RunProc("CRM_MessageGroupSmsMessageBatchSendByMessageGroupID",
               htParams, ds);

            if (ds != null && ds.Tables.Count > 0)
            {
                // With no returned rows nothing is executed and no SendState changes.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //使用事务操作（全成功或失败）
                    strSource = "";
                    // Every statement goes into one string wrapped in BEGIN and COMMIT
                    // TRANSACTION, so the server receives a single batch; @tempid is declared once
                    // and reused for each row.
                    strSource += " BEGIN TRANSACTION \n";
                    strSource += " declare @tempid bigint \n";
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        lngHouseID = long.Parse(dr["HouseID"].ToString());
                        lngHouseRoomID = long.Parse(dr["HouseRoomID"].ToString());
                        phone = dr["MobilePhone"].ToString();
                        customername = dr["CustomerName"].ToString();
                        content = dr["MessageContent"].ToString();

                        // Text values are inlined with single quotes doubled; creating and
                        // updating user are both fixed at 1, which is why '{2}' appears twice.
                        strSource += string.Format(
                            " insert into crm_messagesendpre(destination,messagecontent,createuserid,updateuserid,tousername)values('{0}','{1}','{2}','{2}','{3}') \n",
                            phone.Replace("'", "''"), content.Replace("'", "''"), 1, customername.Replace("'", "''"));

                        // scope_identity() captures the new crm_messagesendpre ID so the link row
                        // below points at it; the three statements per row must keep this order.
                        strSource += " set @tempid=scope_identity() \n";

                        strSource += string.Format(
                            " insert into crm_messagegrouproomsendpre(messagegrouproompreid,messagesendpreid,createuserid,updateuserid)values('{0}',@tempid,'{1}','{1}') \n",
                            lngHouseRoomID.ToString(), 1);

                        // Marks the room record as sent (SendState 1) once per message, so a room
                        // with several recipients is updated several times with the same value.
                        strSource += string.Format(
                            " update crm_messagegrouproompre set sendstate=1 where id={0} \n",
                            lngHouseRoomID.ToString());
                    }

                    strSource += " COMMIT TRANSACTION \n";

                    //执行SQL
                    DataSource.Execute(strSource, null);
                }
            }
        }

        /// <summary>
        /// 历史客户收费生成通知短信清单
        /// </summary>
        /// <param name="dtNewCharge">发送列表</param>
        /// <param name="lngMessageGroupID">群发单ID</param>
        /// <param name="lngPrecinctID">项目ID</param>
        /// <param name="lngHouseID">房间ID</param>
        /// <param name="lngHouseRoomID">房间群发明细ID</param>
        /// <param name="strCustomerType">业主类型</param>
        /// <param name="strIsRepeat">是否重复</param>
        private void CRM_MessageGroup_HistoricalCustomerSendChargeSMS(DataTable dtNewCharge, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            string strMessageContent = "";
            DataSet ds = new DataSet();
            int ii = 0;   //处理条数

            // Same basic-data call as the per-room sender; table 2 is searched by CustomerID
            // below, so it must carry that column.
            ParameterList htParams = new ParameterList();
            htParams.addParameter("@HouseID", SqlDbType.BigInt, 8, lngHouseID);
            htParams.addParameter("@PrecinctID", SqlDbType.BigInt, 8, lngPrecinctID);
            htParams.addParameter("@CustomerType", SqlDbType.VarChar, 50, strCustomerType);
            htParams.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, lngMessageGroupID);
            DataSource.RunProc("CRM_MessageGroup_GetBasicData",
                htParams, ds);

            if (ds != null && ds.Tables.Count > 0)
            {
                // Besides the three basic tables at least one per-customer charge row is needed;
                // otherwise nothing is inserted and ii stays 0.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && dtNewCharge.Rows.Count > 0)
                {
                    foreach (DataRow drNewCharge in dtNewCharge.Rows)
                    {
                        // Customers that failed the amount window in
                        // HistoricalCustomerSendChargeSMS carry IsShouldPay 0; they count with the
                        // failures and push the state toward 99.
                        if (decimal.Parse(drNewCharge["IsShouldPay"].ToString()) == 0)
                        {
                            ii++;
                            continue;
                        }

                        // The DataTable filter expression inlines the charge row's CustomerID;
                        // only the first matching customer receives the message.
                        DataRow[] drCustomer = ds.Tables[2].Select("CustomerID=" + drNewCharge["CustomerID"].ToString());
                        if (drCustomer.Length > 0)
                        {
                            // The per-customer charge row supplies total, item list and cycle for
                            // the template tokens.
                            strMessageContent = GetMessageContent(ds, drCustomer[0], drNewCharge);

                            if (!InsertMessageSendPre(
                                    lngMessageGroupID,
                                    lngHouseRoomID,
                                    drCustomer[0]["MobilePhone"].ToString(),
                                    strMessageContent,
                                    strIsRepeat,
                                    drCustomer[0]["CustomerName"].ToString()))
                            {
                                ii++;
                            }
                        }
                        else
                        {
                            // A charge customer missing from table 2 also counts as a failed
                            // recipient.
                            ii++;  //车主本身不存在
                        }
                    }
                }
            }
            // State 99 when skipped plus failed rows equal the charge rows, otherwise 1. Example:
            // two customers, one below the window and one with a 10-digit phone, give ii 2 of 2,
            // so 99. This update runs even when the basic data was missing.
            CRM_MessageGroupRoomPre_Edit(
                        lngHouseRoomID, lngHouseID,
                        //处理失败
                        ii == dtNewCharge.Rows.Count ? 99 :
                       // 正常
                             1);
        }

        /// <summary>
        /// 客户收费生成通知短信清单
        /// </summary>
        /// <param name="dtNewCharge">发送列表</param>
        /// <param name="lngMessageGroupID">群发单ID</param>
        /// <param name="lngPrecinctID">项目ID</param>
        /// <param name="lngHouseID">房间ID</param>
        /// <param name="lngHouseRoomID">房间群发明细ID</param>
        /// <param name="strCustomerType">业主类型</param>
        /// <param name="strIsRepeat">是否重复</param>
        private void CRM_MessageGroup_CustomerSendChargeSMS(DataTable dtNewCharge, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, string strCustomerType, string strIsRepeat)
        {
            string strMessageContent = "";
            DataSet ds = new DataSet();
            int ii = 0;   //处理条数

            ParameterList htParams = new ParameterList();
            htParams.addParameter("@HouseID", SqlDbType.BigInt, 8, lngHouseID);
            htParams.addParameter("@PrecinctID", SqlDbType.BigInt, 8, lngPrecinctID);
            htParams.addParameter("@CustomerType", SqlDbType.VarChar, 50, strCustomerType);
            htParams.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, lngMessageGroupID);
            DataSource.RunProc("CRM_MessageGroup_GetBasicData",
                htParams, ds);

            if (ds != null && ds.Tables.Count > 0)
            {
                // Same preconditions as the historical variant: the three basic tables plus at
                // least one charge row.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && dtNewCharge.Rows.Count > 0)
                {
                    // Every customer of the room gets the same text, built from the single
                    // aggregated row in dtNewCharge.
                    foreach (DataRow drCustomer in ds.Tables[2].Rows)
                    {
                        strMessageContent = GetMessageContent(ds, drCustomer, dtNewCharge.Rows[0]);

                        if (!InsertMessageSendPre(
                                lngMessageGroupID,
                                lngHouseRoomID,
                                drCustomer["MobilePhone"].ToString(),
                                strMessageContent,
                                strIsRepeat,
                                drCustomer["CustomerName"].ToString()))
                        {
                            ii++;
                        }
                    }
                }
            }
            // Failures are compared with the customer count of table 2, not with the charge rows:
            // 99 when every customer failed, otherwise 1.
            CRM_MessageGroupRoomPre_Edit(
                        lngHouseRoomID, lngHouseID,
                        //处理失败
                        ii == ds.Tables[2].Rows.Count ? 99 :
                       // 正常
                             1);
        }

        /// <summary>
        /// 编辑群发房间
        /// </summary>
        /// <param name="lngHouseRoomID">房间群发明细ID</param>
        /// <param name="lngHouseID">房间ID</param>
        /// <param name="intSendState">处理状态</param>
        private void CRM_MessageGroupRoomPre_Edit(long lngHouseRoomID, long lngHouseID, int intSendState)
        {
            // Values set by this class: 1 generated, 2 nothing to send (no customer, template,
            // owing item or qualifying amount), 99 every recipient failed. Both IDs are numeric
            // and formatted into the SQL; the HouseID match limits the update to the record of
            // that house.
            string strEdit = string.Format(
                "update CRM_MessageGroupRoomPre set SendState={0} where id={1} and HouseID={2}", intSendState, lngHouseRoomID, lngHouseID);
            DataSource.Execute(strEdit, null);
        }

        /// <summary>
        /// 按物业费项目汇总发送
        /// </summary>
        private void CustomerSendChargeSMS(DataTable dtMGByChargeClone, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, long lngIsIncludeDelaySum, decimal decChargeSumBegin, decimal decChargeSumEnd, string strIsRepeatControl, string strCustomerType)
        {
            //应收金额
            decimal decShouldPay = 0;
            decimal decDelayShouldPay = 0;
            decimal decAllArreaRage = 0;

            string strChargeItemName = string.Empty;
            string strChargeCycle = string.Empty;

            // A one-row summary table whose columns are the ones GetMessageContent reads from a
            // charge row.
            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("ChargeItemName", System.Type.GetType("System.String"));
            dtNew.Columns.Add("ChargeCycle", System.Type.GetType("System.String"));
            dtNew.Columns.Add("ShouldPay", System.Type.GetType("System.Decimal"));
            dtNew.Columns.Add("DelayShouldPay", System.Type.GetType("System.Decimal"));
            dtNew.Columns.Add("AllArreaRage", System.Type.GetType("System.Decimal"));

            // The cycle runs from the earliest CalcStartDate to the latest CalcEndDate of the
            // room's charges, joined with '-' in the values' default string form.
            strChargeCycle = dtMGByChargeClone.Compute("min(CalcStartDate)", string.Empty) + "-" + dtMGByChargeClone.Compute("max(CalcEndDate)", string.Empty);

            //根据ChargeItemName分组，Sum--应收金额
            var query = from g in dtMGByChargeClone.AsEnumerable()
                        group g by
                        new
                        {
                            // The grouping key is the item name alone, so rows with the same name
                            // are summed into one entry whatever their customer or period.
                            ChargeItemName = Convert.ToString(g["ChargeItemName"])
                        }
                            into s
                            select new
                            {
                                s.Key.ChargeItemName,
                                ShouldPay = s.Sum(item => Convert.ToDecimal(item["ShouldPay"])),
                                DelayShouldPay = s.Sum(item => Convert.ToDecimal(item["DelayShouldPay"]))
                            };

            // Builds the item list as name, amount and 元, comma separated. Example with whole
            // amounts and IsIncludeDelaySum 1: item A owing 300 plus 20 late fee and item B owing
            // 200 give 'A320元,B200元,' before the trailing comma is trimmed; with the flag off A
            // shows 300.
            foreach (var item in query)
            {
                decShouldPay += item.ShouldPay;
                decDelayShouldPay += item.DelayShouldPay;

                if (lngIsIncludeDelaySum == 1)
                {
                    strChargeItemName += "" + item.ChargeItemName + (item.ShouldPay + item.DelayShouldPay).ToString() + "元,";
                }
                else
                {
                    strChargeItemName += "" + item.ChargeItemName + item.ShouldPay.ToString() + "元,";
                }
            }

            // Late fees enter the total only when IsIncludeDelaySum is 1; ShouldPay and
            // DelayShouldPay are still stored separately in the summary row.
            if (lngIsIncludeDelaySum == 1)
            {
                decAllArreaRage = decShouldPay + decDelayShouldPay;
            }
            else
            {
                decAllArreaRage = decShouldPay;
            }

            DataRow dr2 = dtNew.NewRow();
            dr2["ChargeItemName"] = strChargeItemName.TrimEnd(',');
            dr2["ChargeCycle"] = strChargeCycle;
            dr2["ShouldPay"] = decShouldPay;
            dr2["DelayShouldPay"] = decDelayShouldPay;
            dr2["AllArreaRage"] = decAllArreaRage;
            dtNew.Rows.Add(dr2);

            // A total of zero or less never sends; the room gets state 2.
            if (decAllArreaRage > 0)
            {

                // Window bounds are strict and a bound at or below zero counts as unset. Examples:
                // begin 100 and end 0 send for 150 but not for 100; begin 0 and end 500 send for
                // 499; both negative send any positive total; both exactly 0 match no branch, so
                // the room gets state 2.
                if ((decChargeSumBegin > 0 && decChargeSumEnd > 0 && decAllArreaRage > decChargeSumBegin && decAllArreaRage < decChargeSumEnd)
                    ||
                       (decChargeSumBegin > 0 && decChargeSumEnd <= 0 && decAllArreaRage > decChargeSumBegin)
                    ||
                       (decChargeSumEnd > 0 && decChargeSumBegin <= 0 && decAllArreaRage < decChargeSumEnd)
                    ||
                    (decChargeSumBegin < 0 && decChargeSumEnd < 0)
                    )
                {
                    // The callee takes customer type before the repeat-control flag, the reverse
                    // of this method's parameter order.
                    CRM_MessageGroup_CustomerSendChargeSMS(dtNew, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, strCustomerType, strIsRepeatControl);
                }
                else
                {
                    CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
                }
            }
            else
            {
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
            }
        }

        /// <summary>
        /// 历史客户按 物业费项目汇总发送 
        /// </summary>
        private void HistoricalCustomerSendChargeSMS(DataTable dtMGByChargeClone, long lngMessageGroupID, long lngPrecinctID, long lngHouseID, long lngHouseRoomID, long lngIsIncludeDelaySum, decimal decChargeSumBegin, decimal decChargeSumEnd, string strIsRepeatControl, string strCustomerType)
        {
            //应收金额
            decimal decShouldPay = 0;
            decimal decDelayShouldPay = 0;
            decimal decAllArreaRage = 0;

            string strChargeItemName = string.Empty;
            string strChargeCycle = string.Empty;
            // Counts the customers whose total passes the amount window.
            int ii = 0;

            // One row per distinct CustomerID among the room's charges; the added columns are
            // filled per customer below and IsShouldPay marks who gets a message.
            DataTable dtNewCharge = dtMGByChargeClone.DefaultView.ToTable(true, "CustomerID");
            dtNewCharge.Columns.Add("ChargeItemName", System.Type.GetType("System.String"));
            dtNewCharge.Columns.Add("ChargeCycle", System.Type.GetType("System.String"));
            dtNewCharge.Columns.Add("ShouldPay", System.Type.GetType("System.Decimal"));
            dtNewCharge.Columns.Add("DelayShouldPay", System.Type.GetType("System.Decimal"));
            dtNewCharge.Columns.Add("AllArreaRage", System.Type.GetType("System.Decimal"));
            dtNewCharge.Columns.Add("IsShouldPay", System.Type.GetType("System.Decimal"));

            foreach (DataRow drNewCharge in dtNewCharge.Rows)
            {
                // The running totals are shared across iterations, so they are reset for each
                // customer.
                decShouldPay = 0;
                decDelayShouldPay = 0;
                decAllArreaRage = 0;
                strChargeItemName = string.Empty;
                // Cycle bounds are computed over this customer's rows only; the Compute filter
                // inlines the CustomerID value.
                strChargeCycle = dtMGByChargeClone.Compute("min(CalcStartDate)", "CustomerID=" + drNewCharge["CustomerID"].ToString()) + "-" + dtMGByChargeClone.Compute("max(CalcEndDate)", "CustomerID=" + drNewCharge["CustomerID"].ToString());

                //根据ChargeItemName、CustomerID分组，Sum--应收金额
                var query = (from g in dtMGByChargeClone.AsEnumerable()
                             group g by
                             new
                             {
                                 // The query groups every customer's rows by item name and
                                 // CustomerID and then keeps this customer's groups, so it is
                                 // evaluated again for each customer; CustomerID is compared as a
                                 // decimal on both sides.
                                 ChargeItemName = Convert.ToString(g["ChargeItemName"]),
                                 CustomerID = Convert.ToDecimal(g["CustomerID"])
                             }
                                 into s
                                 select new
                                 {
                                     s.Key.CustomerID,
                                     s.Key.ChargeItemName,
                                     ShouldPay = s.Sum(item => Convert.ToDecimal(item["ShouldPay"])),
                                     DelayShouldPay = s.Sum(item => Convert.ToDecimal(item["DelayShouldPay"]))
                                 }).Where(w => w.CustomerID == decimal.Parse(drNewCharge["CustomerID"].ToString())).ToList();
                // Item list and total follow the same rules as CustomerSendChargeSMS, limited to
                // this customer.
                foreach (var item in query)
                {
                    decShouldPay += item.ShouldPay;
                    decDelayShouldPay += item.DelayShouldPay;

                    if (lngIsIncludeDelaySum == 1)
                    {
                        strChargeItemName += "" + item.ChargeItemName + (item.ShouldPay + item.DelayShouldPay).ToString() + "元,";
                    }
                    else
                    {
                        strChargeItemName += "" + item.ChargeItemName + item.ShouldPay.ToString() + "元,";
                    }
                }

                if (lngIsIncludeDelaySum == 1)
                {
                    decAllArreaRage = decShouldPay + decDelayShouldPay;
                }
                else
                {
                    decAllArreaRage = decShouldPay;
                }

                drNewCharge["ChargeItemName"] = strChargeItemName.TrimEnd(',');
                drNewCharge["ChargeCycle"] = strChargeCycle;
                drNewCharge["ShouldPay"] = decShouldPay;
                drNewCharge["DelayShouldPay"] = decDelayShouldPay;
                drNewCharge["AllArreaRage"] = decAllArreaRage;

                // Same strict window test as CustomerSendChargeSMS; here only the flag is
                // recorded, and sending happens after every customer is scored.
                if (decAllArreaRage > 0)
                {
                    if ((decChargeSumBegin > 0 && decChargeSumEnd > 0 && decAllArreaRage > decChargeSumBegin && decAllArreaRage < decChargeSumEnd)
                        ||
                           (decChargeSumBegin > 0 && decChargeSumEnd <= 0 && decAllArreaRage > decChargeSumBegin)
                        ||
                           (decChargeSumEnd > 0 && decChargeSumBegin <= 0 && decAllArreaRage < decChargeSumEnd)
                        ||
                        (decChargeSumBegin < 0 && decChargeSumEnd < 0)
                        )
                    {
                        drNewCharge["IsShouldPay"] = 1;
                        ii++;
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

            // If no customer qualifies, the room gets state 2 without a basic-data query;
            // otherwise all rows, IsShouldPay 0 included, are passed on and skipped there.
            if (ii > 0)
            {
                CRM_MessageGroup_HistoricalCustomerSendChargeSMS(dtNewCharge, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, strCustomerType, strIsRepeatControl);
            }
            else
            {
                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
            }
        }
        #endregion

        /// <summary>
        /// 获取生成收费的财务科目及欠费对应明细月份
        /// </summary>
        private DataTable AddRestDevelop(DataTable dt, string HouseID, string CustomerID)//dt表示sql中执行方法找出来的表
        {
            ParameterList htParams = new ParameterList();

            // Keeps each row's original ShouldPay as text in oShouldPay2 so the final pass can
            // tell which rows were reduced; the column is added to the caller's table and carries
            // into the returned clone.
            dt.Columns.Add("oShouldPay2", System.Type.GetType("System.String"));//表中添加oShouldPay2列

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow drAudit in dt.Rows)
                {
                    drAudit["oShouldPay2"] = drAudit["ShouldPay"].ToString();                   //吧dt表中所有行的ShouldPay列等于ShouldPay
                }
            }

            htParams.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);                  //将传过来的参数存到htParams参数当中
            htParams.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            // Charge_DevelopWeChat returns records whose ShouldCharge minus PreChargePaid is
            // deducted below from the matching arrears rows; FncMessageSend passes CustomerID '0'.
            DataTable dtCharge = new DataTable();
            //dtCharge为查出来的自定义收费项目的值
            DataSource.RunProc("Charge_DevelopWeChat", htParams, dtCharge);
            foreach (DataRow drCharge in dtCharge.Rows)
            {
                decimal decShouldCharge = decimal.Parse(drCharge["ShouldCharge"].ToString());//获取自定义到出表中的欠费的自定义值存入变量
                decimal decPreChargePaid = decimal.Parse(drCharge["PreChargePaid"].ToString());//已缴金额
                long lngHouseID = long.Parse(drCharge["HouseID"].ToString());//房间ID
                long lngCustomerID = long.Parse(drCharge["CustomerID"].ToString());//客户ID
                string strChargeItemID = drCharge["ChargeItemID"].ToString();//物业费财务科目
                decimal decLeft = decShouldCharge - decPreChargePaid;//欠费-已缴纳=剩余待缴的物业费
                bool blnCustomerID = dt.Columns.Contains("CustomerID");
                bool blnHouseID = dt.Columns.Contains("HouseID");
                string strFilter = string.Empty;
                // The CustomerID filter applies only when dt has that column and the record names
                // a customer other than 0.
                if (blnCustomerID && lngCustomerID != 0)
                {
                    strFilter += " and CustomerID=" + lngCustomerID;
                }
                strFilter += " and (";
                if (!string.IsNullOrEmpty(strChargeItemID))
                {
                    // Each ID becomes a 'ChargeItemID=n or' term and is inlined unquoted, so IDs
                    // must be numeric; Trim, TrimEnd('r') and TrimEnd('o') then strip the last
                    // 'or' so the closing parenthesis follows the final term.
                    foreach (string str in strChargeItemID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        strFilter += " ChargeItemID=" + str + " or ";
                    }

                    //上面循环后串汇后如:
                    //(ChargeItemID=1 or)            ======  原ChargeItemID=1
                    //(ChargeItemID=1 or ChargeItemID=3 or)    =====原ChargeItemID=3
                    strFilter = strFilter.Trim().TrimEnd('r').TrimEnd('o');
                    strFilter += ")";
                }

                //根据上面创建的过滤条件,查去房间下的费用数据
                DataRow[] drFilters;
                // Without a HouseID column, or for a record with HouseID 0, rows of every house
                // are candidates; otherwise only rows of that house.
                if (blnHouseID)
                {
                    if (lngHouseID == 0)
                    {
                        drFilters = dt.Select("1=1 " + strFilter);
                    }
                    else
                    {
                        drFilters = dt.Select("HouseID=" + lngHouseID + strFilter);
                    }
                }
                else
                {
                    drFilters = dt.Select("1=1 " + strFilter);
                }
                //代码实现
                if (drFilters != null && drFilters.Length > 0)
                {
                    // The amount is applied to matched rows in Select order, clearing whole rows
                    // while it lasts and reducing the first row it cannot cover, then stopping.
                    // Example: 700 against three rows of 400 leaves 0, 100 and 400. Rows with
                    // ShouldPay of zero or less are passed over.
                    for (int i = 0; i < drFilters.Length; i++)
                    {
                        decimal decTableShouldPay = decimal.Parse(drFilters[i]["ShouldPay"].ToString());//设未缴纳的费用为1000，从这个费用开始减，一个月的物业费500
                        decimal decTableDelayShouldPay = decimal.Parse(drFilters[i]["DelayShouldPay"].ToString());//延期物业费
                        if (decTableShouldPay > 0)
                        {
                            //剩余待缴>=欠费800>=500
                            if (decLeft >= decTableShouldPay)
                            {
                                drFilters[i]["ShouldPay"] = 0;
                                //剩余待缴=剩余待缴-欠费 800-500
                                decLeft -= decTableShouldPay;
                            }
                            else
                            {
                                //剩余待缴<欠费
                                drFilters[i]["ShouldPay"] = decTableShouldPay - decLeft;//-剩余待缴 此时欠费（物业费）= 500-300=200  
                                decLeft = 0;
                                break;
                            }
                        }
                    }
                }
            }
            DataTable dtNew = new DataTable();
            // Any row whose ShouldPay was lowered, fully or partly, has its late fee set to 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow drAudit in dt.Rows)
                {
                    decimal decshouldpay = decimal.Parse(drAudit["oShouldPay2"].ToString());
                    decimal decds = decimal.Parse(drAudit["ShouldPay"].ToString());
                    decimal decshouldpay2 = decshouldpay - decds;
                    if (decshouldpay2 > 0)
                    {
                        drAudit["DelayShouldPay"] = "0";
                    }
                }
                // The result has dt's schema, oShouldPay2 included, and keeps only rows still
                // owing principal or late fee; for an empty input it is a new table with no
                // columns.
                dtNew = dt.Clone();
                DataRow[] drsNew = dt.Select("ShouldPay>0 or DelayShouldPay>0");
                foreach (DataRow dr in drsNew)
                {
                    dtNew.Rows.Add(dr.ItemArray);
                }
            }
            return dtNew;
        }

        /// <summary>
        /// 收费通知短信发送[BPM中标识为待确认的收费项,不发短信]
        /// </summary>
        /// <param name="id">收费明细主键ID</param>
        private bool GetCheckBPM(string id)
        {
            // Defaults to true, so a charge with no pending item, or an empty query result, is
            // kept in the notice.
            bool blnBPMCheckFlag = true;

            // The detail ID is bound as a BigInt parameter. The script adds three counts for it:
            // open (not cancelled, IsSubmitCheck 1 or 3) charge-modification and discount
            // workflows, and unpaid bank remittances with an empty remark.
            ParameterList htParams = new ParameterList();
            htParams.addParameter("@ChargeDetailID", SqlDbType.BigInt, 8, id);

            //查询该收费项待办变更或优惠单
            string strSource = @"declare @InModifyBPM bigint=0,@InDiscountBPM bigint=0,@InRemittingBank bigint=0
                   SELECT @InModifyBPM=count(1) FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID = @ChargeDetailID
                   SELECT @InDiscountBPM=count(1) FROM Wygl_BPM_ShouldChargeDiscount a with(nolock)
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with(nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID = @ChargeDetailID
                   SELECT @InRemittingBank=count(1) FROM Wygl_Charge_ChargeRemittingBankDetail a with(nolock)
                            LEFT JOIN Wygl_Charge_ChargeRemittingBank b  with(nolock) ON a.RemittingID = b.ID
                            WHERE b.IsPaid = 0 and ISNULL(b.RemittingRemark,'')=''
                            AND a.ChargeDetailID = @ChargeDetailID
                   SELECT @InModifyBPM + @InDiscountBPM + @InRemittingBank";
            DataTable dt = new DataTable();
            DataSource.Query(strSource, htParams, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Any non-zero sum marks the charge as held; FncMessageSend calls this once per
                // charge row, so a room with n charges costs n queries.
                if (decimal.Parse(dt.Rows[0][0].ToString()) != 0)
                {
                    blnBPMCheckFlag = false;
                }
            }

            return blnBPMCheckFlag;
        }

        /// <summary>
        /// 获取短信正文
        /// </summary>
        /// <param name="drNewCharge">应收款信息</param>
        private string GetMessageContent(DataSet ds, DataRow drCustomer, DataRow drNewCharge)
        {
            string strMessageContent = string.Empty;

            // The template is the first row of basic-data table 0; tokens are filled with plain
            // Replace, so every occurrence of a token is substituted.
            strMessageContent = ds.Tables[0].Rows[0]["MessageContent"].ToString();
            if (strMessageContent.IndexOf("[物业服务中心]") > -1)
            {
                // Department, telephone and precinct name all come from the first row of table 1.
                strMessageContent = strMessageContent.Replace("[物业服务中心]", ds.Tables[1].Rows[0]["DepartmentName"].ToString());
            }
            if (strMessageContent.IndexOf("[项目联系电话]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[项目联系电话]", ds.Tables[1].Rows[0]["Telephone"].ToString());
            }
            if (strMessageContent.IndexOf("[项目名称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[项目名称]", ds.Tables[1].Rows[0]["PrecinctName"].ToString());
            }
            if (strMessageContent.IndexOf("[房间名称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[房间名称]", drCustomer["HouseName"].ToString());
            }
            if (strMessageContent.IndexOf("[房间简称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[房间简称]", drCustomer["ResName"].ToString());
            }
            // Parking-space tokens read the same HouseName and ResName columns of the customer row
            // as the room tokens.
            if (strMessageContent.IndexOf("[车位名称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[车位名称]", drCustomer["HouseName"].ToString());
            }
            if (strMessageContent.IndexOf("[车位简称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[车位简称]", drCustomer["ResName"].ToString());
            }
            if (strMessageContent.IndexOf("[客户名称]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[客户名称]", drCustomer["CustomerName"].ToString());
            }
            if (strMessageContent.IndexOf("[客户姓氏]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[客户姓氏]", drCustomer["CustomerSurName"].ToString());
            }
            // Charge tokens need a charge row; without one the amount becomes '0' and the item
            // list and cycle become empty.
            if (strMessageContent.IndexOf("[应交金额]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[应交金额]", drNewCharge != null ? drNewCharge["AllArreaRage"].ToString() : "0");
            }
            if (strMessageContent.IndexOf("[收费项目]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[收费项目]", drNewCharge != null ? drNewCharge["ChargeItemName"].ToString() : "");
            }
            if (strMessageContent.IndexOf("[计费周期]") > -1)
            {
                strMessageContent = strMessageContent.Replace("[计费周期]", drNewCharge != null ? drNewCharge["ChargeCycle"].ToString() : "");
            }
            if (strMessageContent.IndexOf("[车牌号]") > -1)
            {
                // The plate-number token is always replaced with an empty string.
                strMessageContent = strMessageContent.Replace("[车牌号]", "");
            }

            return strMessageContent;
        }

        /// <summary>
        /// 插入通知信明细
        /// </summary>
        private bool InsertMessageSendPre(long lngMessageGroupID, long lngHouseRoomID, string strMobilePhone, string strMessageContent, string strIsRepeat, string strCustomerName)
        {
            string strEdit = "";
            string strMP = "";

            ReturnCode RC = new ReturnCode();

            // Only the first '|'-separated segment is used, trimmed and cut to 11 characters; any
            // result that is not exactly 11 characters returns false without touching the
            // database. Example: a 13-digit entry keeps its first 11 digits, a 10-digit entry is
            // rejected. Only the length is checked.
            if (strMobilePhone.IndexOf('|') > -1)
            {
                strMP = strMobilePhone.Split('|')[0].Trim();
                strMP = strMP.Length > 11 ? strMP.Substring(0, 11) : strMP;
            }
            else
            {
                strMP = strMobilePhone.Trim().Length > 11 ? strMobilePhone.Trim().Substring(0, 11) : strMobilePhone.Trim();
            }

            if (strMP.Length != 11)
            {
                return false;
            }
            // The script first checks whether this phone already has a pre-send message in the
            // same group, and inserts only if it does not.
            strEdit += " declare @tempid bigint \n";
            strEdit += " if not exists(select 1 from crm_messagegroup a with(nolock) \n";

            // With strIsRepeat '1' the check spans every room record of the group; with any other
            // value it is limited to this room record, so the same phone can be added once per
            // room.
            if (strIsRepeat == "1")
            {
                strEdit += " join crm_messagegrouproompre b with(nolock) on b.messagegroupid=a.id \n";//按照群发明细
            }
            else
            {
                strEdit += " join crm_messagegrouproompre b with(nolock) on b.messagegroupid=a.id and b.id=" + lngHouseRoomID.ToString() + " \n";
                //按照群发类别+群发明细
            }
            strEdit += " join crm_messagegrouproomsendpre c with(nolock) on b.id=c.messagegrouproompreid \n";
            // The group ID is numeric and inlined; the phone is quoted with single quotes doubled.
            strEdit += " join crm_messagesendpre d with(nolock) on c.messagesendpreid=d.id where a.id=" + lngMessageGroupID.ToString() + " and d.destination='" + strMP.Replace("'", "''") + "') \n";
            strEdit += " begin \n";
            // Insert and link follow the batch sender: creating user 1, and scope_identity() ties
            // the link row to the new message.
            strEdit += string.Format(" insert into crm_messagesendpre(destination,messagecontent,createuserid,updateuserid,tousername)values('{0}','{1}','{2}','{2}','{3}') \n", strMP.Replace("'", "''"), strMessageContent.Replace("'", "''"), 1, strCustomerName.Replace("'", "''"));
            strEdit += " set @tempid=scope_identity() \n";
            strEdit += string.Format(" insert into crm_messagegrouproomsendpre(messagegrouproompreid,messagesendpreid,createuserid,updateuserid)values('{0}',@tempid,'{1}','{1}') \n", lngHouseRoomID.ToString(), 1);
            strEdit += " end \n";
            strEdit += " else \n";
            strEdit += " begin \n";
            // A duplicate raises a severity-16 error and returns instead of inserting.
            strEdit += " raiserror('手机号码重复!', 16, 1) \n";
            strEdit += " return \n";
            strEdit += " end \n";
            RC = DataSource.Execute(strEdit, null);

            // Only a positive RC.Code counts as success; any other code returns false, which the
            // callers count as a failed recipient.
            if (!(RC.Code > 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Generates messages for a set of room records (dtMGByHouse rows need HouseID, ID and
        /// PrecinctID) using the group settings in drMGByKind. Kind '1' is the charge-notice path:
        /// arrears per room, amount offset, pending-item filter, then one summary message per room
        /// or, for customer type 8, per customer. Any other kind sends the plain template through
        /// the per-room overload.
        /// </summary>
        private void FncMessageSend(DataTable dtMGByHouse, DataRow drMGByKind)
        {
            long lngHouseID = 0;
            long lngPrecinctID = 0;
            long lngHouseRoomID = 0;
            long lngIsIncludeDelaySum = 0;
            long lngMessageGroupID = 0;
            decimal decChargeSumBegin = 0;//收费金额下限
            decimal decChargeSumEnd = 0;//收费金额封顶
            string strIsRepeatControl = string.Empty;//是否重复群发
            string strMessageGroupKind = string.Empty;//群发类别
            string[] arrCustomerType;//客户类型
            string strCustomerType = string.Empty;//客户类型
            DataTable dtCharge = null;

            strIsRepeatControl = drMGByKind["IsRepeatControl"].ToString();
            strMessageGroupKind = drMGByKind["MessageGroupKind"].ToString();
            // An empty CustomerType falls back to '1'; a comma list such as '1,8' processes every
            // room once per listed type.
            strCustomerType = string.IsNullOrEmpty(drMGByKind["CustomerType"].ToString()) ? "1" : drMGByKind["CustomerType"].ToString();
            lngMessageGroupID = long.Parse(drMGByKind["ID"].ToString());
            // The window bounds must be numeric text, since decimal.Parse throws on empty or null
            // values.
            decChargeSumBegin = decimal.Parse(drMGByKind["ChargeSumBegin"].ToString());
            decChargeSumEnd = decimal.Parse(drMGByKind["ChargeSumEnd"].ToString());
            arrCustomerType = strCustomerType.Split(',');
            // Each type pass can rewrite a room's SendState, so with several types the stored
            // state is the one written by the last pass that reached CRM_MessageGroupRoomPre_Edit.
            foreach (string customerType in arrCustomerType)
            {
                switch (strMessageGroupKind)
                {
                    case "1":
                        foreach (DataRow drMGByRoom in dtMGByHouse.Rows)
                        {
                            dtCharge = new DataTable();
                            lngHouseID = long.Parse(drMGByRoom["HouseID"].ToString());
                            lngHouseRoomID = long.Parse(drMGByRoom["ID"].ToString());
                            lngPrecinctID = long.Parse(drMGByRoom["PrecinctID"].ToString());
                            lngIsIncludeDelaySum = long.Parse(drMGByKind["IsIncludeDelaySum"].ToString());
                            ParameterList htParams = new ParameterList();
                            // @HouseArray receives a single house ID as BigInt; the charge-date
                            // and calc-date ranges, the charge subject list and the current
                            // customer type are passed as text.
                            htParams.addParameter("@HouseArray", SqlDbType.BigInt, 8, lngHouseID);
                            //开始时间
                            htParams.addParameter("@BeginChargeDate", SqlDbType.VarChar, 100, drMGByKind["ShouldChargeDateBegin"].ToString());
                            //结束时间
                            htParams.addParameter("@EndChargeDate", SqlDbType.VarChar, 100, drMGByKind["ShouldChargeDateEnd"].ToString());
                            //欠费开始
                            htParams.addParameter("@StartDate", SqlDbType.VarChar, 100, drMGByKind["CalcBeginDate"].ToString());
                            //欠费结束
                            htParams.addParameter("@EndDate", SqlDbType.VarChar, 100, drMGByKind["CalcEndDate"].ToString());
                            //财务科目
                            htParams.addParameter("@ChargeItemID", SqlDbType.VarChar, 100, drMGByKind["ChargeSubject"].ToString());
                            //客户类型
                            htParams.addParameter("@CustomerType", SqlDbType.VarChar, 100, customerType);
                            DataSource.RunProc("CRM_MessageGroup_MessageSmsChargeList", htParams, dtCharge);
                            //获取阶段应收金额
                            dtCharge = AddRestDevelop(dtCharge, lngHouseID.ToString(), "0");

                            if (dtCharge != null && dtCharge.Rows.Count > 0)
                            {
                                // Charges held by a pending workflow or remittance are left out of
                                // the copy.
                                DataTable dtCharge2 = dtCharge.Clone();
                                foreach (DataRow dr1 in dtCharge.Rows)
                                {
                                    if (GetCheckBPM(dr1["ID"].ToString()))
                                    {
                                        dtCharge2.Rows.Add(dr1.ItemArray);
                                    }
                                }
                                if (dtCharge2.Rows.Count > 0)
                                {
                                    // Customer type 8 takes the per-customer path; every other
                                    // type gets one summary message for the room.
                                    if (customerType != "8")
                                    {
                                        CustomerSendChargeSMS(dtCharge2, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, lngIsIncludeDelaySum, decChargeSumBegin, decChargeSumEnd, strIsRepeatControl, customerType);
                                    }
                                    else
                                    {
                                        HistoricalCustomerSendChargeSMS(dtCharge2, lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, lngIsIncludeDelaySum, decChargeSumBegin, decChargeSumEnd, strIsRepeatControl, customerType);
                                    }
                                }
                                else
                                {
                                    // Every remaining charge was held, so the room gets state 2.
                                    CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
                                }
                            }
                            else
                            {
                                // Nothing owed after the offset, so the room gets state 2.
                                CRM_MessageGroupRoomPre_Edit(lngHouseRoomID, lngHouseID, 2);
                            }
                        }
                        break;

                    // Kinds other than '1' skip the charge lookup and the amount window entirely.
                    default:
                        foreach (DataRow drMGByRoom in dtMGByHouse.Rows)
                        {
                            lngHouseID = long.Parse(drMGByRoom["HouseID"].ToString());
                            lngHouseRoomID = long.Parse(drMGByRoom["ID"].ToString());
                            lngPrecinctID = long.Parse(drMGByRoom["PrecinctID"].ToString());

                            // Sends the template to every customer of the room record for the
                            // current customer type.
                            CRM_MessageGroup_SendSMS(lngMessageGroupID, lngPrecinctID, lngHouseID, lngHouseRoomID, customerType, strIsRepeatControl);
                        }
                        break;
                }
            }
        }
        #endregion
        #endregion
    }
}
