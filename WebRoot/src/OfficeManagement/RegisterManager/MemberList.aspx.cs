/*
 * Member list page. Page_Load may take the menu ID from the request and hides the delete button
 * based on permission and the admin name. Grid asks Member.GetByQuery for a single page, newest ID
 * first, plus the total count. It emits each row with edit and delete links for users who have the
 * rights or are admin. Del checks the rights, turns the comma-separated IDs into integer text and
 * passes them to Member.Del.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Text;
using BelleRia;
using BelleRia.Base;

using RegisterManagerLib;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberList : BasePage
    {

        /// <summary>
        /// This is the default. Page_Load replaces it from Request["MenuID"] only on first load and
        /// only when that value is non-empty. Grid and Del use whatever value their instance holds.
        /// </summary>
        private string MenuID = "105502";

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberList));
            if (!Page.IsPostBack)
            {
                if (PublicFuction.CNullToStr(Request["MenuID"]).Length > 0)
                    MenuID = PublicFuction.CNullToStr(Request["MenuID"]);
                Authorization au = new Authorization(MenuID);

                // Admin means the user name equals "admin", ignoring case.
                bool isAdmin = Session["UserName"].ToString().ToLower().Equals("admin");
                // The button is hidden when the user lacks delete rights, and also for the admin
                // user.
                if (au.Delete==false || isAdmin)
                {
                    btnDel.Visible = false;
                }

            }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            Authorization au = new Authorization(MenuID);
            bool isAdmin = Session["UserName"].ToString().ToLower().Equals("admin");
            StringBuilder strB = new StringBuilder();
            int RecordCount = 0;
            Condition =BelleRia.PublicFrame.FormatCondition(Condition);
            // The page index passed is 0-based. RecordCount returns the total, and dt holds only
            // this page's rows, so the loop starts at 0.
            DataTable dt = new RegisterManagerLib.Member().GetByQuery(CurrentPage - 1, PageSize, Condition, "A.ID desc", out RecordCount);
            BelleRia.Grid objPage = new BelleRia.Grid(PageSize, CurrentPage, RecordCount);
            strB.Append(objPage.GridHead);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strB.Append("<Item>");
                strB.Append("<ID CLASS=\"Col0\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                strB.Append("<![CDATA[\n<input type=checkbox value='" + dt.Rows[i]["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                strB.Append("\n]]></ID>");

                // This second ID element holds the running row number, not the record key.
                strB.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // For PageSize 20 and CurrentPage 3, the first row shows 0 + 1 + 40 = 41.
                strB.Append((i + 1 + PageSize * (CurrentPage - 1)).ToString());
                strB.Append("\n]]></ID>");

                strB.Append("<RegisterID ><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["RegisterID"].ToString()));
                strB.Append("\n]]></RegisterID>");

                strB.Append("<MemberName WIDTH=\"100px\" CLASS=\"WordWarp\"><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["MemberName"].ToString()));
                strB.Append("\n]]></MemberName>");

                strB.Append("<CardID ><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["CardID"].ToString()));
                strB.Append("\n]]></CardID>");

                strB.Append("<MemberID><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["MemberID"].ToString()));
                strB.Append("\n]]></MemberID>");


                strB.Append("<MemberTypeName><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["MemberTypeName"].ToString()));
                strB.Append("\n]]></MemberTypeName>");
                

                strB.Append("<LinkMan><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["LinkMan"].ToString()));
                strB.Append("\n]]></LinkMan>");

                strB.Append("<Mobile><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["Mobile"].ToString()));
                strB.Append("\n]]></Mobile>");

                strB.Append("<Phone><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["Phone"].ToString()));
                strB.Append("\n]]></Phone>");

                strB.Append("<RegisterDate><![CDATA[\n");
                // The registration date includes hours and minutes.
                strB.Append(PublicFuction.CNullToDate(dt.Rows[i]["RegisterDate"], "yyyy-MM-dd HH:mm"));
                strB.Append("\n]]></RegisterDate>");

                strB.Append("<IP><![CDATA[\n");
                strB.Append(HttpUtility.HtmlEncode(dt.Rows[i]["IP"].ToString()));
                strB.Append("\n]]></IP>");


                strB.Append("<Action CLASS=\"ColC\"><![CDATA[\n");
                // Admin gets both links regardless of menu permissions.
                if (au.Modify || isAdmin)
                    strB.Append("<a href=\"javascript:Grid.Edit(" + dt.Rows[i]["ID"].ToString() + ");\" >修改</a>");
                if (au.Delete || isAdmin)
                    strB.Append("<a href=\"javascript:Grid.Del(" + dt.Rows[i]["ID"].ToString() + ");\" >删除</a>");
                strB.Append("\n]]></Action>");
                strB.Append("</Item>");

            }
            strB.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(strB.ToString());
        }



        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Del(string CID)
        {
            Authorization au = new Authorization(MenuID);
            bool isAdmin = Session["UserName"].ToString().ToLower().Equals("admin");
            // Without delete rights or admin, the reply is "-1" and nothing is deleted.
            if (!(au.Delete || isAdmin))
                return "-1";
            // CID is a comma-separated list of member IDs taken from the checked boxes.
            string[] cIDs = CID.Split(',');
            StringBuilder strIDs = new StringBuilder();

            for (int i = 0; i < cIDs.Length; i++)
            {
                try
                {
                    // Commas go only between items, so the last item gets none.
                    if (i == cIDs.Length - 1)
                    {
                        // Each entry is converted to an int and written back as integer text, so
                        // only numeric text reaches Del.
                        strIDs.Append(PublicFuction.CStrToInt(cIDs[i]).ToString());
                    }
                    else
                    {
                        strIDs.Append(PublicFuction.CStrToInt(cIDs[i]).ToString() + ",");
                    }
                }
                catch
                {
                    // An entry whose conversion throws is skipped.
                    continue;
                }
            }
            // If no entry survives, the reply is "-1".
            if (strIDs.ToString().Length < 1)
            {
                return "-1";
            }

            // The string returned by Member.Del goes back to the client unchanged.
            return new RegisterManagerLib.Member().Del(strIDs.ToString());
        }
    }
}
