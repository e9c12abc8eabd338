/*
 * Lists bank quota records and offers delete and sync actions, all called from the browser over
 * AjaxPro and guarded by the rights of authorization code 30350555. Grid reads one page through
 * ChargeAllinpayBank.Query and builds an XML TABLE document by hand: totals first, then one Item
 * per row whose cells are HTML inside CDATA. The whole string is escape()d for the client grid.
 * DoDelete passes the client's tax id string to ChargeAllinpayBank.Delete and answers
 * "code|message". DoSync decrypts each stored connection string and runs a data sync against that
 * server.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WyglClass.Charge;
using BelleRia;
using BelleRia.Base;
using System.Text;
using BelleRia.Ado;
using WyglClass.Basic;

namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public class ChargeBankQuotaList : BasePage
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeBankQuotaList));
            if (!IsPostBack)
            {
                Authorization author = new Authorization("30350555");


            }
        }

        /// <summary> 查询银行限额列表数据 </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">过滤条件</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // The Modify right decides whether each row gets an edit link.
            Authorization author = new Authorization("30350555");
            //分页初始化
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a 1-based page and Query gets it 0-based: page 1 becomes 0, and 0
            // or a negative page is clamped to 0; a pageSize of 0 or less becomes 20.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            //查询
            int count = 0;
            DataTable dt = new ChargeAllinpayBank().Query(pageSize, currentPage, out count);

            //前台解析
            StringBuilder sbXml = new StringBuilder();
            sbXml.AppendLine("<TABLE>");
            sbXml.AppendLine("     <Count>" + count + "</Count>"); //总条数
            sbXml.AppendLine("     <PageSize>" + pageSize + "</PageSize>"); //页大小
            // The echoed page is the 0-based value, so a request for page 3 reports 2.
            sbXml.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>"); //当期页码
            foreach (DataRow row in dt.Rows)
            {
                string rowindex = PublicFuction.CNullToStr(row["RowIndex"]);
                string taxID = PublicFuction.CNullToStr(row["TaxID"]);

                string bankID = PublicFuction.CNullToStr(row["BankID"]);
                sbXml.AppendLine("     <Item>");

                sbXml.AppendLine("         <ID CLASS=\"ColC\">");
                // The checkbox value is the row's RowIndex, while the TaxID attribute carries the
                // record key the page uses for actions.
                sbXml.AppendLine("             <![CDATA[\n" + "<input type=\"checkbox\" value='" + rowindex + "' TaxID='" + taxID + "'  ID=\"cbxId" + rowindex + "\" name=\"cbxId\" style=\"border:0:padding:0;\">" + "\n]]>");

                sbXml.AppendLine("         </ID>");
                sbXml.AppendLine("         <RowIndex CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(row["RowIndex"]) + "\n]]>");
                sbXml.AppendLine("         </RowIndex>");
                sbXml.AppendLine("         <BankName CLASS=\"ColC\">");
                // Text columns are HTML-encoded inside CDATA, so stored markup shows as text and
                // cannot break the XML.
                sbXml.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BankName"])) + "\n]]>");
                sbXml.AppendLine("         </BankName>");
                sbXml.AppendLine("         <BankCode CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BankCode"])) + "\n]]>");
                sbXml.AppendLine("         </BankCode>");
                sbXml.AppendLine("         <BankCardTypeName CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["BankCardTypeName"])) + "\n]]>");
                sbXml.AppendLine("         </BankCardTypeName>");
                sbXml.AppendLine("         <Quota CLASS=\"ColC\">");
                // Quota is written with decimal ToString, which follows the server's current
                // culture.
                sbXml.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDec(row["Quota"]).ToString() + "\n]]>");
                sbXml.AppendLine("         </Quota>");
                sbXml.AppendLine("         <Remark CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Remark"])) + "\n]]>");
                sbXml.AppendLine("         </Remark>");
                sbXml.AppendLine("         <UserName CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["UserName"])) + "\n]]>");
                sbXml.AppendLine("         </UserName>");
                sbXml.AppendLine("         <UpdateDate CLASS=\"ColC\">");
                sbXml.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(row["UpdateDate"], "yyyy-MM-dd HH:mm:ss") + "\n]]>");
                sbXml.AppendLine("         </UpdateDate>");
                if (author.Modify)
                {
                    sbXml.AppendLine("         <Action CLASS=\"ColC\">");
                    // taxID and bankID are inserted without quotes, so doEdit receives them as
                    // JavaScript literals.
                    sbXml.AppendLine("             <![CDATA[\n" + "<a href='###' onclick='doEdit(" + taxID + "," + bankID + ")'>修改</a>" + "\n]]>");
                    sbXml.AppendLine("         </Action>");
                }
                sbXml.AppendLine("     </Item>");

            }
            sbXml.AppendLine("</TABLE>");

            // The client must unescape this before parsing it as XML.
            return Microsoft.JScript.GlobalObject.escape(sbXml.ToString());
        }

        /// <summary>
        /// 删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DoDelete(string taxIDs)
        {
            string retCode = string.Empty;
            Authorization author = new Authorization("30350555");
            if (!author.Delete)
            {
                // Results use "code|message"; -100 marks a rights failure or an exception.
                return Microsoft.JScript.GlobalObject.escape("-100|没有删除权限");
            }
            try
            {


                ReturnCode returnCode = new ChargeAllinpayBank().Delete(taxIDs);
                if (returnCode.Code > 0)
                {

                    // Success leaves the message part empty, so the client still finds the "|"
                    // separator.
                    retCode = returnCode.Code + "|";
                }
                else
                {
                    retCode = returnCode.Code + "|" + returnCode.Summary;
                }
            }
            catch (Exception ex)
            {
                // Any exception from Delete is returned as text instead of reaching AjaxPro.
                retCode = "-100|" + ex.Message;
            }

            return Microsoft.JScript.GlobalObject.escape(retCode);
        }

        /// <summary>
        /// 同步快捷数据
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int DoSync()
        {
            // Unlike the other methods, a missing Add right throws instead of returning a message,
            // so the client sees an AjaxPro error.
            if (!new Authorization("30350555").Add) throw new UnauthorizedAccessException();
            SystemParamValue SPV = new SystemParamValue();
            // Each row of parameter type 90100585 holds an encrypted connection string to one
            // server.
            DataTable dt = SPV.queryParam(90100585);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int paramValueId = PublicFuction.CNullToInt(dt.Rows[i]["ParamValueID"]);
                // The row with ParamValueID 1 is skipped, and every other row is synced in table
                // order.
                if (paramValueId != 1)
                {
                    string connectionStr = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);

                    connectionStr = PublicFuction.Decrypt(connectionStr);
                    // Each server is synced with "9012" and the current user ID, and the
                    // ReturnCode is not inspected.
                    ReturnCode rc = new DBDataSync().DataSyncOneServer(connectionStr, "9012", SystemUsers.UserID);
                }

            }
            // 100 is returned once the loop ends, whatever each sync reported.
            return 100;
        }
    }
}
