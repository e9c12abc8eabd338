/*
 * Supplies the rows for a log list dialog through an AjaxPro Grid call. Grid splits its condition
 * string into two arguments for StoreHouseNCSync.getNCReturnLog. It writes every returned row into
 * an XML-like TABLE document whose elements carry CLASS hints. The document is returned escaped
 * with the JScript escape function. No paging happens on the server: all rows go back in one
 * response.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagement.Dialog
{
    public class NcReturnLogList : BelleRia.Base.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registration runs on every load so the client can call Grid at any time.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(NcReturnLogList));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public String Grid(Int32 pageSize, Int32 currentPage, String bindCondition)
        {

            // Whatever page size the client sends is replaced with Int32.MaxValue, so the reported
            // PageSize always says every row fits on one page.
            pageSize = Int32.MaxValue;

            // The client's page number is one-based; it is made zero-based and clamped, so 0 or a
            // negative value both become 0. It only feeds the CurrentPage element.
            currentPage = currentPage - 1;
            if (currentPage < 0) currentPage = 0;
            Int32 nRecordCount = 0;
            DataTable dt = new DataTable();


            WyglClass.StoreHouse.StoreHouseNCSync sn = new WyglClass.StoreHouse.StoreHouseNCSync();
            // bindCondition must hold at least one '#': "A#B" passes "A" and "B", while a string
            // without '#' throws IndexOutOfRangeException at index 1. Any segments after the
            // second are ignored.
            dt = sn.getNCReturnLog(bindCondition.Split('#')[0], bindCondition.Split('#')[1]);

            nRecordCount = dt.Rows.Count;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            sb.AppendLine("<Count>" + nRecordCount.ToString() + "</Count>");
            sb.AppendLine("<PageSize>" + pageSize.ToString() + "</PageSize>");
            sb.AppendLine("<CurrentPage>" + currentPage.ToString() + "</CurrentPage>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.AppendLine("<Item>");

                sb.AppendLine("<RowIndex CLASS=\"ColC\"><![CDATA[\n");
                // RowIndex is the one-based position in the result, not a database key.
                sb.AppendLine(PublicFuction.CNullToStr((i + 1)));
                sb.AppendLine("\n]]></RowIndex>");

                sb.AppendLine("<RePerson CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["RePerson"]));
                sb.AppendLine("\n]]></RePerson>");
                sb.AppendLine("<Phone CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["Phone"]));
                sb.AppendLine("\n]]></Phone>");
                sb.AppendLine("<Email CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["Email"]));
                sb.AppendLine("\n]]></Email>");
                sb.AppendLine("<ReTime CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReTime"]));
                sb.AppendLine("\n]]></ReTime>");
                sb.AppendLine("<ReNature CLASS=\"ColL\"><![CDATA[\n");
                // The ReNature and StepReason elements are filled from the ReNatureName and
                // StepReasonName columns, so the returned table must contain those column names.
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReNatureName"]));
                sb.AppendLine("\n]]></ReNature>");
                sb.AppendLine("<StepReason CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["StepReasonName"]));
                sb.AppendLine("\n]]></StepReason>");
                sb.AppendLine("<ReDetails CLASS=\"ColL\"><![CDATA[\n");
                sb.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReDetails"]));
                sb.AppendLine("\n]]></ReDetails>");

                sb.AppendLine("</Item>");
            }

            sb.AppendLine("</TABLE>");

            // escape percent-encodes the whole markup, so the client has to unescape it before
            // reading it as XML.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }


        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
