/*
 * Serves a paged grid of one message group's sent-message details and a pre-upload step for that
 * group, both as AjaxPro methods that browser script calls after Page_Load registers the type.
 * Grid turns a filter string into SQL condition text plus separate group and house IDs, asks the
 * MessageNew service for one page of rows, and returns an escaped XML-like table. PreUpload reads
 * the group's pre-send rows, writes each one as a CRM_MessageSend record linked through
 * CRM_MessageSendPreUpload in its own transaction batch, then sets the group's PreStatus to 2. It
 * reports success or the first error as an escaped JSON ReturnCode.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using ServiceLib;
using ServiceLib.MessageGroupSend;
using Newtonsoft.Json;
using System.Web.Configuration;
using System.Security.Cryptography;
using BelleRia.Base;
using log4net;

namespace WebRoot.CrmManagement.MessageGroup
{
    /// <summary>
    /// The only page-level state is MessageGroupID, read from the query string on first load; the
    /// Ajax methods take everything else from their arguments and the session.
    /// </summary>
    public class MessageSend_Detail_Park : BasePage
    {
        private MessageNew bll = new MessageNew();
        protected string MessageGroupID;
        protected HtmlForm paramForm;
        protected HtmlInputButton btnGenerate;
        protected HtmlTextArea txtHouseName;
        protected HtmlInputHidden hidHouseID;
        protected HtmlInputText txtBeginSendDate;
        protected HtmlInputText txtEndSendDate;
        protected HtmlInputText txtParkChargeDateBegin;
        protected HtmlInputText txtParkChargeDateEnd;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every load, postbacks included, so the client proxies for the
            // AjaxMethod members stay available.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSend_Detail_Park));
            if (!IsPostBack)
            {
                // A missing MessageGroupID parameter becomes an empty string rather than null.
                MessageGroupID = Request.QueryString["MessageGroupID"] == null ? "" : Request.QueryString["MessageGroupID"].ToString();
            }
        }

        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or less falls back to 20 rows.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a 1-based page number, and it is made 0-based here; 0 or negative
            // input clamps to page 0, so requesting page 1 or page 0 both return the first page.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int total = 0;
            string _houseID = string.Empty;
            string _messageGroupID = string.Empty;
            string _dbAccessID = "";

            System.Collections.Hashtable ht = new Hashtable();
            // The condition argument is parsed into key/value pairs, and the variable is then
            // reused to build SQL text in which every piece begins with " and " and embedded
            // single quotes are doubled.
            ht = BelleRia.Base.PublicFunction.Str2HashTable(condition);
            condition = "";
            // Destination is matched exactly against the stored column after trimming it on both
            // sides.
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["Destination"])))
            {
                condition += " and ltrim(rtrim(t.Destination)) = '" + BelleRia.Base.PublicFuction.CNullToStr(ht["Destination"]).Replace("'", "''") + "'";
            }
            // Style 120 cut to ten characters yields yyyy-mm-dd, so both send-date bounds compare
            // by day and are inclusive; a row created late on the end day still matches.
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["BeginSendDate"])))
            {
                //获取开始月
                condition += " and convert(varchar(10),t.createtime,120) >= '" + BelleRia.Base.PublicFuction.CNullToStr(ht["BeginSendDate"]).Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["EndSendDate"])))
            {
                //获取结束月
                condition += " and convert(varchar(10),t.createtime,120) <= '" + BelleRia.Base.PublicFuction.CNullToStr(ht["EndSendDate"]).Replace("'", "''") + "'";
            }
            // MessageGroupID and HouseID are not added to the condition text; they are passed to
            // the service as separate arguments.
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["MessageGroupID"])))
            {
                _messageGroupID = BelleRia.Base.PublicFuction.CNullToStr(ht["MessageGroupID"]);
            }
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["HouseID"])))
            {
                _houseID = BelleRia.Base.PublicFuction.CNullToStr(ht["HouseID"]);
            }
            // ParkChargeDate is compared directly against the raw text the client supplied.
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["ParkChargeDateBegin"])))
            {
                condition += " and t.ParkChargeDate >= '" + BelleRia.Base.PublicFuction.CNullToStr(ht["ParkChargeDateBegin"]).Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(BelleRia.Base.PublicFuction.CNullToStr(ht["ParkChargeDateEnd"])))
            {
                condition += " and t.ParkChargeDate <= '" + BelleRia.Base.PublicFuction.CNullToStr(ht["ParkChargeDateEnd"]).Replace("'", "''") + "'";
            }
            // The database selector comes from session, not from the request; if the session has
            // no DBAccessID entry, ToString on null throws and the call fails.
            _dbAccessID = System.Web.HttpContext.Current.Session["DBAccessID"].ToString();
            // total receives the count of all matching rows, not only the rows on this page, and
            // it feeds the Count element.
            DataTable table = bll.GetDetailByQuery(pageSize, currentPage, condition, "", _dbAccessID, _messageGroupID, _houseID, out total);

            StringBuilder str = new StringBuilder();
            str.AppendLine("<TABLE>");
            // CurrentPage echoes the 0-based index, one less than the page number the client sent.
            str.AppendLine("     <Count>" + total + "</Count>");
            str.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            str.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");

            // i counts rows within this page, and each row number is pageSize * currentPage + i;
            // with page size 20 and client page 3, currentPage is 2 and the first row is numbered
            // 41.
            int i = 0;
            foreach (DataRow dtrow in table.Rows)
            {
                i++;
                str.AppendLine("     <Item>");
                str.AppendLine("         <ID CLASS=\"Col0\">");
                str.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + i) + "\n]]>");
                str.AppendLine("         </ID>");
                str.AppendLine("         <Destination CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + dtrow["Destination"] + "\n]]>");
                str.AppendLine("         </Destination>");
                str.AppendLine("         <HouseName CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + dtrow["HouseName"] + "\n]]>");
                str.AppendLine("         </HouseName>");
                str.AppendLine("         <ParkChargeDate CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + dtrow["ParkChargeDate"] + "\n]]>");
                str.AppendLine("         </ParkChargeDate>");
                str.AppendLine("         <MessageContent CLASS=\"ColL\">");
                // Only MessageContent is HTML-encoded; the other columns go into their CDATA
                // blocks as stored.
                str.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(dtrow["MessageContent"].ToString()) + "\n]]>");
                str.AppendLine("         </MessageContent>");
                str.AppendLine("         <CreateTime CLASS=\"ColL\">");
                // CreateTime is round-tripped through its string form, so a null or unparseable
                // value throws here.
                str.AppendLine("             <![CDATA[\n" + DateTime.Parse(dtrow["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                str.AppendLine("         </CreateTime>");
                str.AppendLine("     </Item>");
            }
            str.AppendLine("</TABLE>");
            // The whole payload is escape-encoded, so the client has to unescape it before reading
            // the XML.
            return Microsoft.JScript.GlobalObject.escape(str.ToString());
        }

        /// <summary>
        /// 根据生成批次生成message_send
        /// </summary>
        /// <param name="messageGroupID"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string PreUpload(string messageGroupID)
        {
            DataTable table = new DataTable();
            string sql = "";
            // On success the method returns whatever the last Execute call left in returnCode.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                // messageGroupID must parse as Int64; otherwise the exception reaches the outer
                // catch and comes back as code -99 with its message.
                table = bll.GetDetailPreByMessageGroupID(Int64.Parse(messageGroupID));
                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        // Each row gets its own batch: it inserts the message with MessageID 0,
                        // user IDs 1 and the current server time, captures the new identity
                        // through SCOPE_IDENTITY within that same batch, and links it to the group
                        // and the pre-send row ID.
                        sql = "";
                        sql += " BEGIN TRANSACTION \n";
                        sql += " DECLARE @tempID BIGINT \n";
                        sql += string.Format("insert into CRM_MessageSend(MessageID,Destination,MessageContent,SendTime,CreateTime,CreateUserID,OperateUserID,ToUserName)values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}') \n", 0, dr["Destination"].ToString().Replace("'", "''"), dr["MessageContent"].ToString().Replace("'", "''"), DateTime.Now.ToString(), DateTime.Now.ToString(), 1, 1, dr["ToUserName"].ToString().Replace("'", "''"));
                        sql += " SET @tempID=SCOPE_IDENTITY() \n";
                        sql += string.Format(" insert into CRM_MessageSendPreUpload(MessageGroupID,MessageSendPreID,MessageSendID,CreateUserID,UpdateUserID)values('{0}','{1}',@tempID,1,1) \n", dr["MessageGroupID"], dr["ID"]);
                        sql += " COMMIT TRANSACTION \n";
                        try
                        {
                            // A negative code becomes an exception that is rethrown to the outer
                            // catch, so the remaining rows are skipped, rows already committed
                            // stay committed, and PreStatus is not updated.
                            returnCode = BelleRia.DataSource.Execute(sql, null);
                            if (returnCode.Code < 0) throw new Exception(returnCode.Summary);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    //更新预生成记录表状态为已预生成
                    sql = string.Format("update CRM_MessageGroup set PreStatus=2 where ID={0}", Int64.Parse(messageGroupID));
                    // This runs only after every row was inserted, and its result is not checked,
                    // so returnCode still holds the last insert's result.
                    BelleRia.DataSource.Execute(sql, null);
                }
                else
                {
                    // A null or empty pre-send table is reported as -99 and leaves the group's
                    // status untouched.
                    returnCode.Code = -99;
                    returnCode.Summary = "没有预发送明细！";
                }
            }
            catch (Exception ex)
            {
                returnCode.Code = -99;
                returnCode.Summary = ex.Message;
            }

            // The serialized ReturnCode is escape-encoded in the same way as the Grid output.
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(returnCode));
        }
    }
}
