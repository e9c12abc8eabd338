/*
 * Serves a paged list of interface call logs with retry actions. On the first load, Page_Load
 * fills the bill-type and interface-type filter lists from their enums. Browser script then calls
 * the AjaxPro methods: GridDataBand returns one page of log rows as an XML-like string, RePush
 * retries one log entry, and BatchRePushFailed calls InterfaceRepush.batchRepushFailed. Each of
 * these methods creates its own InterfaceRepush and returns its text through JScript escape, so
 * the caller has to unescape it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.Text;
using WyglClass.StoreHouse;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse.Common.Enums;
using System.Linq;

namespace WebRoot.StoreHouseManagement
{
    public class InterfaceRepushList : BasePage
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAddGroup;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected System.Web.UI.WebControls.Label CheckSchemeLab;
        protected System.Web.UI.WebControls.Label flowBeginDateLab;
        protected System.Web.UI.WebControls.TextBox BeginDate;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected System.Web.UI.WebControls.TextBox EndDate;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList IsSuccess;
        protected System.Web.UI.WebControls.RadioButtonList BillType;
        protected System.Web.UI.WebControls.RadioButtonList InterfaceType;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registering the type lets the browser call the AjaxMethod members below. This sits
            // outside the IsPostBack check, so it runs on every load.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InterfaceRepushList));

            // The lists are filled only on the first request. On postbacks, view state keeps their
            // items and the selection.
            if (!IsPostBack)
            {
                //绑定NC单据类型
                BillType.Items.Clear();
                // Inserting at index 0 reverses the enum order: members A, B, C end up listed as
                // C, B, A. Each item's value is the member's numeric value.
                foreach (NCBillType value in Enum.GetValues(typeof(NCBillType)))
                {
                    BillType.Items.Insert(0,new ListItem { Text = value.ToString(), Value = ((int)value).ToString()});
                }
                // This item is inserted after the loop, so it ends up first in the list, with -1
                // as its value.
                BillType.Items.Insert(0,new ListItem { Text = "不限", Value = "-1"});

                //绑定NC接口日志类型
                InterfaceType.Items.Clear();
                foreach (InterfaceLogType value in Enum.GetValues(typeof(InterfaceLogType)))
                {
                    InterfaceType.Items.Insert(0, new ListItem { Text = value.ToString(), Value = ((int)value).ToString() });
                }
                InterfaceType.Items.Insert(0, new ListItem { Text = "不限", Value = "-1" });
            }
        }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {
            // A non-empty condition is rewritten by PublicFrame.FormatCondition. Null or empty
            // becomes "", so LogList always receives a non-null string.
            if (Condition != null && !Condition.Equals(""))    //重新编辑查询条件If
            {
                Condition = PublicFrame.FormatCondition(Condition);
            }
            else
            {
                Condition = "";
            }
            StringBuilder str = new StringBuilder();
            // A zero or negative page size falls back to 20. The page number from the browser is
            // 1-based and becomes 0-based here, clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 20; //每页大小
            CurrentPage = CurrentPage - 1;           //页面传递过来的定位减一
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            // Row bounds are 1-based and inclusive. For example, browser page 3 with size 20 gives
            // CurrentPage 2, so FromRow is 41 and ToRow is 60.
            int FromRow = CurrentPage * PageSize + 1;    //获得结果集开始位置
            int ToRow = FromRow + PageSize - 1;      //获得结果集结束位置
            System.Data.DataTable DT = new InterfaceRepush().LogList(Condition, FromRow,ToRow);
            // The total comes from a second, unpaged LogList call with the same condition, which
            // counts every matching row.
            int Count = new InterfaceRepush().LogList(Condition).Rows.Count;


            str.Append("<TABLE>");
            str.Append("<Count>" + Count + "</Count>");
            str.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            // The page number sent back is the 0-based value, not the one the browser passed in.
            str.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

            // When nothing matches, the reply holds only the Count, PageSize and CurrentPage tags
            // inside TABLE.
            if (Count > 0)
            {
                for (int row = 0; row < DT.Rows.Count; row++)
                {
                    str.Append("<Item>");
                    // Each Item holds one element per column. CDATA lets the HTML inside pass
                    // through as text. The ID cell carries a checkbox valued with the log ID and a
                    // hidden BillID field.
                    str.Append("<ID  CLASS=\"Col0\" CID=\"" + PublicFuction.CNullToStr(DT.Rows[row]["ID"]) + "\">");
                    str.Append("<![CDATA[\n");
                    str.Append("<input type=checkbox value='" + PublicFuction.CNullToStr(DT.Rows[row]["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    str.Append("<input type=hidden value='" + PublicFuction.CNullToStr(DT.Rows[row]["BillID"]) + "' ID=\"BillID\" name=\"BillID\" >");
                    str.Append("\n]]></ID>");
                    str.Append("<BillNo><![CDATA[\n");
                    str.Append("<a href=\"#\" onclick=\"doView(this)\">" + PublicFuction.CNullToStr(DT.Rows[row]["BillNo"]) + "</a>");
                    str.Append("\n]]></BillNo>");
                    str.Append("<BillType><![CDATA[\n");
                    // The numeric code is shown by its enum name. Enum.GetName gives null for a
                    // number with no member, and Append adds nothing for null.
                    str.Append(Enum.GetName(typeof(NCBillType), PublicFuction.CNullToInt(DT.Rows[row]["BillType"])));
                    str.Append("<input name=\"BusinessType\" type=\"hidden\" value=\"" + PublicFuction.CNullToInt(DT.Rows[row]["BillType"]) + "\" />");
                    str.Append("\n]]></BillType>");
                    str.Append("<InterfaceType><![CDATA[\n");
                    str.Append(Enum.GetName(typeof(InterfaceLogType), PublicFuction.CNullToInt(DT.Rows[row]["InterfaceType"])));
                    str.Append("<input name=\"BusinessType\" type=\"hidden\" value=\"" + PublicFuction.CNullToInt(DT.Rows[row]["InterfaceType"]) + "\" />");
                    str.Append("\n]]></InterfaceType>");
                    str.Append("<IsSuccess><![CDATA[\n");
                    // Zero reads as failure; any other number reads as success.
                    str.Append((PublicFuction.CNullToInt(DT.Rows[row]["IsSuccess"])==0) ? "失败" : "成功");
                    str.Append("\n]]></IsSuccess>");
                    str.Append("<RequestMsg><![CDATA[\n");
                    // The request and response messages are HTML-encoded both in the title
                    // attribute and in the visible text. The other columns are inserted as they
                    // stand.
                    str.Append("<p title=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[row]["RequestMsg"])) + "\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[row]["RequestMsg"])) + "</p>");
                    str.Append("\n]]></RequestMsg>");  
                    str.Append("<ResponseMsg><![CDATA[\n");
                    str.Append("<p title=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[row]["ResponseMsg"])) + "\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(DT.Rows[row]["ResponseMsg"])) + "</p>");
                    str.Append("\n]]></ResponseMsg>");
                    str.Append("<CreateTime>");
                    str.Append(PublicFuction.CNullToStr(DT.Rows[row]["CreateTime"]));
                    str.Append("</CreateTime>");
                    str.Append("<RequestURL>");
                    str.Append(PublicFuction.CNullToStr(DT.Rows[row]["RequestURL"]));
                    str.Append("</RequestURL>");
                    str.Append("<Action><![CDATA[\n");
                    // Only failed rows (IsSuccess 0) get a retry link, which passes the row's ID
                    // to the page's Repush script function. Successful rows get an empty Action
                    // cell.
                    if (PublicFuction.CNullToInt(DT.Rows[row]["IsSuccess"]) == 0)
                    {
                        str.Append("<a href=\"#\" onclick=\"Repush('" + DT.Rows[row]["ID"] + "')\">重推</a>");
                       
                    }
                    str.Append("\n]]></Action>");
                    str.Append("</Item>");
                }
            }
          str.Append("</TABLE>");
          // The whole markup is escaped in one pass, so the browser must unescape it before
          // parsing.
          return Microsoft.JScript.GlobalObject.escape(str.ToString());
      }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string RePush(long ID)
        {
            // The code and summary are joined with "##" and then escaped, so the caller can split
            // them apart after unescaping.
            ReturnCode returnCode = new InterfaceRepush().RepushInterface(ID);
            return Microsoft.JScript.GlobalObject.escape(returnCode.Code + "##" + returnCode.Summary);
        }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string BatchRePushFailed()
        {
            // The reply is always an escaped empty string, so nothing about the batch outcome is
            // returned.
            new InterfaceRepush().batchRepushFailed();
            return Microsoft.JScript.GlobalObject.escape("");
        }

        #region Web Form 设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches Page_Load before base.OnInit runs, so the handler is in
        /// place when the Load event fires.
        /// </summary>
        override protected void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(Page_Load);

        }
        #endregion
    }
}
