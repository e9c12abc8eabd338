/*
 * Serves an AJAX grid of return-log records. Page_Load registers the page class with AjaxPro so
 * client script can call Grid. Grid splits the '#'-joined filter into two values and fetches the
 * matching rows through StoreHouseNCSync.getNCReturnLog. It writes them into a TABLE XML document
 * with Count, PageSize and CurrentPage headers, followed by one Item per row, and returns the XML
 * escaped as a single string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WyglClass.StoreHouse;
using BelleRia.Base;
using System.Text;
namespace WebRoot.PropertyManagement.FinancialInterface.UFIDA
{
    public partial class NcReturnLogList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(NcReturnLogList));
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string bindCondition)
        {
            // The caller's page size is ignored and forced to int.MaxValue. Every row forms one
            // page, and the loop below writes all rows whatever currentPage says.
            pageSize = int.MaxValue;
            // The client sends a 1-based page number. It is shifted to 0-based and clamped at
            // zero, so an input of 0 or less reports page 0.
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int totalCount = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            StoreHouseNCSync house = new StoreHouseNCSync();
            // bindCondition must hold at least two '#'-separated parts; for example "a#b" passes
            // "a" and "b". With no '#', the [1] index throws IndexOutOfRangeException, and any
            // parts after the second are ignored.
            dt = house.getNCReturnLog(bindCondition.Split('#')[0], bindCondition.Split('#')[1]);
            totalCount = dt.Rows.Count;

            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.AppendLine("<TABLE>");
            xmlBuilder.AppendLine("<Count>" + totalCount.ToString() + "</Count>");
            xmlBuilder.AppendLine("<PageSize>" + pageSize.ToString() + "</PageSize>");
            xmlBuilder.AppendLine("<CurrentPage>" + currentPage.ToString() + "</CurrentPage>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                xmlBuilder.AppendLine("<Item>");
                xmlBuilder.AppendLine("<RowIndex CLASS=\"ColC\"><![CDATA[\n");
                // RowIndex is the 1-based position of the row in the result.
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(i+1));
                xmlBuilder.AppendLine("\n]]></RowIndex>");
                xmlBuilder.AppendLine("<RePerson CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["RePerson"]));
                xmlBuilder.AppendLine("\n]]></RePerson>");
                xmlBuilder.AppendLine("<Phone CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["Phone"]));
                xmlBuilder.AppendLine("\n]]></Phone>");
                xmlBuilder.AppendLine("<Email CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["Email"]));
                xmlBuilder.AppendLine("\n]]></Email>");
                xmlBuilder.AppendLine("<ReTime CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReTime"]));
                xmlBuilder.AppendLine("\n]]></ReTime>");
                xmlBuilder.AppendLine("<ReNature CLASS=\"ColL\"><![CDATA[\n");
                // The ReNature and StepReason elements are filled from the ReNatureName and
                // StepReasonName columns, not from columns of the same name.
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReNatureName"]));
                xmlBuilder.AppendLine("\n]]></ReNature>");
                xmlBuilder.AppendLine("<StepReason CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["StepReasonName"]));
                xmlBuilder.AppendLine("\n]]></StepReason>");
                xmlBuilder.AppendLine("<ReDetails CLASS=\"ColL\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(dt.Rows[i]["ReDetails"]));
                xmlBuilder.AppendLine("\n]]></ReDetails>");
                xmlBuilder.AppendLine("</Item>");
            }
            xmlBuilder.AppendLine("</TABLE>");
            // GlobalObject.escape percent-encodes the whole XML the way JavaScript escape does, so
            // the AJAX result is one encoded string.
            return Microsoft.JScript.GlobalObject.escape(xmlBuilder.ToString());
        }

    }
}
