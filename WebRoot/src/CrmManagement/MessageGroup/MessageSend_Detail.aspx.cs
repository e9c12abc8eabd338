/*
 * Serves a detail page for one message group: on first load it reads the group ID from the query
 * string and looks up its kind, and it exposes two AjaxPro methods the browser calls afterwards.
 * Grid turns filter text into SQL predicate fragments, fetches one page of send rows for the
 * session's database and returns them as an escaped XML table. PreUpload copies each pre-send row
 * of a group into the send table, links each new send record back to its pre-send row, then sets
 * the group's PreStatus to 2 and returns an escaped JSON result. Both Ajax methods use the shared
 * bll instance.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Text;
using System.Web.UI;

namespace WebRoot.CrmManagement.MessageGroup
{
    public partial class MessageSend_Detail : BasePage
    {
        /// <summary>
        /// Set only on non-postback requests; on a postback it stays null.
        /// </summary>
        protected string MessageGroupID;

        ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on every request, postbacks included, so the page always carries the AjaxPro
            // client proxy for the methods marked AjaxMethod.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSend_Detail));
            if (!this.IsPostBack)
            {
                MessageGroupID = (Request.QueryString["MessageGroupID"] == null) ? "" : Request.QueryString["MessageGroupID"].ToString();

                System.Data.DataTable dt = new System.Data.DataTable();
                if (!string.IsNullOrEmpty(MessageGroupID))
                {
                    // A non-numeric ID makes long.Parse throw here, since nothing catches it in
                    // Page_Load.
                    dt = bll.GetByID(long.Parse(MessageGroupID));
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only the first row's kind is used; when no row is found MessageGroupKind
                        // keeps its "" default.
                        MessageGroupKind = dt.Rows[0]["MessageGroupKind"].ToString();

                    }
                }
            }
        }
        protected string MessageGroupKind = "";

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal, e.g. O'Neil becomes
        /// O''Neil; a null value becomes "".
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, String condition)
        {
            // A page size of zero or less falls back to 20; the 1-based page becomes 0-based and
            // is clamped at 0, so page 3 becomes 2 and page 0 or 1 becomes 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int count = 0;
            string housID = string.Empty;
            string Source = string.Empty;
            string dbAccessID = string.Empty;
            System.Collections.Hashtable paras = new System.Collections.Hashtable();
            paras = PublicFunction.Str2HashTable(condition);
            // The parsed filter text is discarded and the variable reused; each fragment added
            // below begins with " and ", so it builds a chain of extra predicates.
            condition = "";
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(paras["Destination"])))
            {
                condition += " and ltrim(rtrim(t.Destination)) = '" + SqlText(PublicFuction.CNullToStr(paras["Destination"])) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(paras["BeginSendDate"])))
            {
                // Style 120 cut to ten characters leaves only the date part, so both bounds
                // compare as text and include whole days, provided the inputs use the same
                // year-month-day form.
                condition += " and convert(varchar(10),t.createtime,120) >= '" + SqlText(PublicFuction.CNullToStr(paras["BeginSendDate"])) + "'";
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(paras["EndSendDate"])))
            {
                condition += " and convert(varchar(10),t.createtime,120) <= '" + SqlText(PublicFuction.CNullToStr(paras["EndSendDate"])) + "'";
            }

            // The group ID and house ID go to the query as separate arguments rather than into the
            // condition string.
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(paras["MessageGroupID"])))
            {
                Source = PublicFuction.CNullToStr(paras["MessageGroupID"]);
            }
            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(paras["HouseID"])))
            {
                housID = PublicFuction.CNullToStr(paras["HouseID"]);
            }
            // Throws if the session holds no DBAccessID.
            dbAccessID = System.Web.HttpContext.Current.Session["DBAccessID"].ToString();
            System.Data.DataTable dt = bll.GetDetailByQuery(pageSize, currentPage, condition, "", dbAccessID, Source, housID, out count);
            StringBuilder strXML = new StringBuilder();
            strXML.AppendLine("<TABLE>");
            strXML.AppendLine("     <Count>" + count + "</Count>");
            strXML.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            // The page number sent back is the 0-based value.
            strXML.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int iNu = 0;
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                iNu += 1;
                strXML.AppendLine("     <Item>");
                strXML.AppendLine("         <ID CLASS=\"Col0\">");
                // Numbering continues across pages: with pageSize 20 and 0-based page 2, the third
                // row shows 43.
                strXML.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + iNu) + "\n]]>");
                strXML.AppendLine("         </ID>");
                strXML.AppendLine("         <Destination CLASS=\"ColL\">");
                strXML.AppendLine("             <![CDATA[\n" + dr["Destination"] + "\n]]>");
                strXML.AppendLine("         </Destination>");
                strXML.AppendLine("         <HouseName CLASS=\"ColL\">");
                strXML.AppendLine("             <![CDATA[\n" + dr["HouseName"] + "\n]]>");
                strXML.AppendLine("         </HouseName>");
                strXML.AppendLine("         <MessageContent CLASS=\"ColL\">");
                strXML.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(dr["MessageContent"].ToString()) + "\n]]>");
                strXML.AppendLine("         </MessageContent>");
                strXML.AppendLine("         <CreateTime CLASS=\"ColL\">");
                // Reformats to 24-hour text; a value DateTime.Parse cannot read throws.
                strXML.AppendLine("             <![CDATA[\n" + DateTime.Parse(dr["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "\n]]>");
                strXML.AppendLine("         </CreateTime>");
                strXML.AppendLine("     </Item>");
            }
            strXML.AppendLine("</TABLE>");
            // The whole XML is percent-encoded, so the caller has to unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(strXML.ToString());
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string PreUpload(string messageGroupID)
        {

            System.Data.DataTable dt = new System.Data.DataTable();
            string strSQL = "";
            ReturnCode result = new ReturnCode();
            try
            {
                // A bad ID throws here and is reported through the outer catch as code -99.
                dt = bll.GetDetailPreByMessageGroupID(long.Parse(messageGroupID));
                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        strSQL = "";
                        // Each row is its own batch: insert the send row with MessageID 0, capture
                        // its identity via SCOPE_IDENTITY, then insert the link to the pre-send
                        // row ID and group ID.
                        strSQL += " BEGIN TRANSACTION \n";
                        strSQL += " DECLARE @tempID BIGINT \n";
                        strSQL += string.Format("insert into CRM_MessageSend(MessageID,Destination,MessageContent,SendTime,CreateTime,CreateUserID,OperateUserID,ToUserName)values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}') \n", 0, SqlText(dr["Destination"]), SqlText(dr["MessageContent"]), DateTime.Now.ToString(), DateTime.Now.ToString(), 1, 1, SqlText(dr["ToUserName"]));
                        strSQL += " SET @tempID=SCOPE_IDENTITY() \n";

                        strSQL += string.Format(" insert into CRM_MessageSendPreUpload(MessageGroupID,MessageSendPreID,MessageSendID,CreateUserID,UpdateUserID)values('{0}','{1}',@tempID,1,1) \n", dr["MessageGroupID"], dr["ID"]);
                        strSQL += " COMMIT TRANSACTION \n";
                        try
                        {
                            result = DataSource.Execute(strSQL, null);
                            // A negative code becomes an exception, which stops the loop; rows
                            // already written stay, and the outer catch returns -99 with that
                            // summary.
                            if (result.Code < 0) throw new Exception(result.Summary);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    // Reached only when every row's batch succeeded.
                    strSQL = string.Format("update CRM_MessageGroup set PreStatus=2 where ID={0}", messageGroupID);
                    DataSource.Execute(strSQL, null);
                }
                else
                {
                    // A group with no pre-send rows returns -99 with a fixed message.
                    result.Code = -99;
                    result.Summary = "没有预发送明细！";
                }
            }
            catch (System.Exception e)
            {
                result.Code = -99;
                result.Summary = e.Message;
            }
            // The result is serialized to JSON and escaped the same way as Grid's output.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(result));
        }
    }

}
