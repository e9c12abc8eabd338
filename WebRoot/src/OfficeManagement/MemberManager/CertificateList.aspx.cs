/*
 * Lists certificates for an AjaxPro-driven grid. Page_Load binds the certificate types to a
 * repeater and sets ImportID from system parameter 10403015: the value "15" selects the extended
 * layout "11", and anything else selects "10". Grid turns a '§'/'_' condition string into
 * procedure parameters, runs Certificate_GetList and cuts one page out of the full result in
 * memory. It returns an escaped XML-like string, with extra columns and shelve links in the
 * extended layout. Del and SetStatus run parameterized SQL against Register_Certificate and return
 * the result message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;  
using Microsoft.JScript;

using RegisterManager.CompanyMember;

namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class CertificateList : BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Used here only to fetch the certificate type list for the repeater.
        /// </summary>
        CompanyCertificate cc = new CompanyCertificate();

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDownMain;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnImport;
        protected global::System.Web.UI.WebControls.Repeater certificateTypeRepeater;

        /// <summary>
        /// "11" turns on the extended columns and the view and shelve links in Grid; "10" keeps the
        /// basic set.
        /// </summary>
        protected string ImportID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the page type lets client script call Grid, Del and SetStatus.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CertificateList));

            System.Data.DataTable dt = new DataTable();
            // There is no IsPostBack check, so the type list is fetched and bound on every
            // request.
            dt = cc.GetCertificateTypeList();
            certificateTypeRepeater.DataSource = dt;
            certificateTypeRepeater.DataBind();


            SystemParamValue sysParam = new SystemParamValue();
            // The value defaults to "0". Only an exact "15" hides the download button and selects
            // layout "11".
            if (sysParam.getParamValue("10403015", "0").Equals("15"))
            {
                btnDownMain.Visible = false;
                ImportID = "11";
            }
            else
            {
                ImportID = "10";
            }

        }
        /// <summary>
        /// 获得一页数据
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Grid works out ImportID again itself instead of relying on the value set in
            // Page_Load.
            SystemParamValue sysParam = new SystemParamValue();
            if (sysParam.getParamValue("10403015", "0").Equals("15"))
            {
                ImportID = "11";
            }
            else
            {
                ImportID = "10";
            }


            // A page size of zero or less becomes 20. The client sends a 1-based page number,
            // which is turned into a 0-based index and clamped at 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;


            ParameterList parameters = CreateParameter(condition);

            DataTable dt = new DataTable();
            // The procedure returns every matching row, and paging happens below in memory.
            DataSource.RunProc("Certificate_GetList", parameters, dt);
            // If the requested start lies past the last row, the start jumps to the beginning of
            // the last partial page. For example, 45 rows, page size 20 and index 5 give 100 > 45,
            // so the start is 45 - 45 % 20 = 40 and rows 40–44 are returned. With 40 rows and
            // index 2, the start is 40 and the page is empty.
            int beginIndex = (currentPage * pageSize) > dt.Rows.Count ? (dt.Rows.Count - dt.Rows.Count % pageSize) : (currentPage * pageSize);
            // The end index is capped at the row count, so the last page can be shorter than
            // pageSize.
            int endIndex = ((beginIndex + pageSize) > dt.Rows.Count) ? dt.Rows.Count : (beginIndex + pageSize);


            StringBuilder result = new StringBuilder();
            result.AppendLine("<TABLE>");
            // Count is the total number of matching rows. CurrentPage echoes the requested 0-based
            // index, not the start adjusted above.
            result.AppendLine("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            result.AppendLine("<PageSize>" + pageSize + "</PageSize>");
            result.AppendLine("<CurrentPage>" + currentPage + "</CurrentPage>");

            for (int i = beginIndex; i < endIndex; i++)
            {
                result.AppendLine("<Item>");
                result.AppendLine("<ID CLASS=\"Col0\">");
                // Each value is wrapped in CDATA, with newlines around it, inside an element whose
                // CLASS names the column style.
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["ID"].ToString() + "\n]]>");
                result.AppendLine("</ID>");

                result.AppendLine("<KindName CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["KindName"].ToString() + "\n]]>");
                result.AppendLine("</KindName>");
                // CertificateName appears only in the extended layout, as do the phone, training,
                // level, status, date and photo columns below.
                if(ImportID=="11")
                { 
                result.AppendLine("<CertificateName CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["CertificateName"].ToString() + "\n]]>");
                result.AppendLine("</CertificateName>");
                }   
                result.AppendLine("<CertificateNumber CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["CertificateNumber"].ToString() + "\n]]>");
                result.AppendLine("</CertificateNumber>");


                result.AppendLine("<OwnerName CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["OwnerName"].ToString() + "\n]]>");
                result.AppendLine("</OwnerName>");
                if (ImportID == "11")
                {
                    result.AppendLine("<OwnerCertificateNO CLASS=\"ColL\">");
                    result.AppendLine("<![CDATA[\n" + dt.Rows[i]["OwnerCertificateNO"].ToString() + "\n]]>");
                    result.AppendLine("</OwnerCertificateNO>");


                    result.AppendLine("<PostTitle CLASS=\"ColL\">");
                    result.AppendLine("<![CDATA[\n" + dt.Rows[i]["PostTitle"].ToString() + "\n]]>");
                    result.AppendLine("</PostTitle>");
                    result.AppendLine("<MobilePhone CLASS=\"ColL\">");
                    result.AppendLine("<![CDATA[\n" + dt.Rows[i]["MobilePhone"].ToString() + "\n]]>");
                    result.AppendLine("</MobilePhone>");
                }

                result.AppendLine("<CompanyName CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["CompanyName"].ToString() + "\n]]>");
                result.AppendLine("</CompanyName>");
                if (ImportID == "11")
                {
                result.AppendLine("<TrainName CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["TrainName"].ToString() + "\n]]>");
                result.AppendLine("</TrainName>");

                result.AppendLine("<CertificateLevel CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["CertificateLevel"].ToString() + "\n]]>");
                result.AppendLine("</CertificateLevel>");

                result.AppendLine("<CertStatus CLASS=\"ColL\">");
                // Status "0" renders a red 已下架 span inside CDATA. Any other value renders plain
                // text 上架中 without CDATA.
                if (dt.Rows[i]["CertStatus"].ToString().Equals("0"))
                {
                    result.AppendLine("<![CDATA[\n<span style=\"color:red\">已下架</span>\n]]>");
                }
                else
                {
                    result.AppendLine("上架中");
                }
                result.AppendLine("</CertStatus>"); 

                result.AppendLine("<CertificateValidDate CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n" + dt.Rows[i]["CertificateValidBeginDate"].ToString() + "至" + dt.Rows[i]["CertificateValidEndDate"].ToString() + "\n]]>");
                result.AppendLine("</CertificateValidDate>");

                result.AppendLine("<HeadURL CLASS=\"ColL\">");
                result.AppendLine("<![CDATA[\n");
                // The photo path is HTML-encoded and shown as a 20×15 thumbnail from the site
                // root; an empty path leaves the CDATA block empty.
                if (!string.IsNullOrEmpty(dt.Rows[i]["HeadURL"].ToString()))
                {
                    result.AppendLine("<img src=\"/" + HttpUtility.HtmlEncode(dt.Rows[i]["HeadURL"].ToString()) + "\" width=\"20\" height=\"15\" />");
                }
                result.AppendLine("\n]]>");
                result.AppendLine("</HeadURL>");
                }
                result.AppendLine("<op CLASS=\"ColC\">");

                // In the extended layout, each row gets a view link plus either PutOn or PullOff,
                // depending on whether the status is "0".
                if (ImportID == "11")
                {
                    result.AppendLine("<![CDATA[\n <a href='#' onclick=\"ShowCert(" + dt.Rows[i]["ID"].ToString() + ")\">查看证书</a>\n]]>");

                    if (dt.Rows[i]["CertStatus"].ToString().Equals("0"))
                    {
                        result.AppendLine("<![CDATA[\n <a href='#' onclick=\"PutOn(" + dt.Rows[i]["ID"].ToString() + ")\">上架证书</a>\n]]>");
                    }
                    else
                    {
                        result.AppendLine("<![CDATA[\n <a href='#' onclick=\"PullOff(" + dt.Rows[i]["ID"].ToString() + ")\">下架证书</a>\n]]>");
                    }
                    result.AppendLine("<![CDATA[\n <br/>\n]]>");
                }
                    // Every row, in both layouts, gets the edit link (passing ID and KindId) and
                    // the delete link.
                    result.AppendLine("<![CDATA[\n <a href='#' onclick=\"GoEdit(" + dt.Rows[i]["ID"].ToString() + ",'" + dt.Rows[i]["KindId"].ToString() + "')\">修改</a>\n]]>");
               
                    
                    
                    result.AppendLine("<![CDATA[\n <a href='#' onclick=\"Delete(" + dt.Rows[i]["ID"].ToString() + ")\">删除</a>\n]]>");
                result.AppendLine("</op>");
                result.AppendLine("</Item>");
            }
            result.AppendLine("</TABLE>");
            // The whole string is escaped with JScript's escape, so the client must unescape it
            // before parsing.
            return GlobalObject.escape(result.ToString());

        }
        /// <summary>
        /// 建立参数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private static ParameterList CreateParameter(string condition)
        {
            // An empty condition becomes three keys with empty values. Splitting on '§' gives
            // "certificateType_", "ownerName_", "companyName_" and a trailing "". The trailing
            // entry is skipped, and the other three become @certificateType, @ownerName and
            // @companyName set to "".
            if (string.IsNullOrEmpty(condition))
            {
                condition = "certificateType_§ownerName_§companyName_§";
            }
            ParameterList parameters = new ParameterList();
            if (condition.Length == 0)
                return parameters;
            string[] conditions = condition.Split('§');
            for (int i = 0; i < conditions.Length; i++)
            {
                if (!string.IsNullOrEmpty(conditions[i]))
                {
                    // The name is the text before the first underscore and the value the text
                    // between the first and second. Text after a second underscore is dropped, and
                    // a segment with no underscore throws IndexOutOfRangeException.
                    string[] paraValue = conditions[i].ToString().Split('_');

                    // Every condition value is passed as NVarChar(50), whatever its column type.
                    parameters.addParameter("@" + paraValue[0], System.Data.SqlDbType.NVarChar, 50, paraValue[1]);
                }
                else
                {
                    continue;
                }

            }
            return parameters;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Del(string id)
        {
            StringBuilder SqlStr = new StringBuilder();
            // Deletes the row whose ID matches, with the ID bound as NVarChar, and returns the
            // ReturnCode message to the client.
            SqlStr.Append("delete from Register_Certificate where ID=@ID");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, id ?? "");
            ReturnCode returncode = DataSource.Execute(SqlStr.ToString(), parameters);
            return returncode.Message.ToString();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SetStatus(string id, string Status)
        {
            StringBuilder SqlStr = new StringBuilder();
            // Writes the given status into CertStatus; Grid treats "0" as off the shelf and any
            // other value as on it.
            SqlStr.Append("Update Register_Certificate Set CertStatus = @CertStatus  where ID=@ID");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CertStatus", System.Data.SqlDbType.NVarChar, 50, Status ?? "");
            parameters.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, id ?? "");
            ReturnCode returncode = DataSource.Execute(SqlStr.ToString(), parameters);
            return returncode.Message.ToString();
        }
    }
}
