/*
 * Serves the filter page for the asset usage summary. On first load it fills the warehouse type
 * checkboxes and sets a default date range. On every request, postbacks included, it rebuilds the
 * project dropdown, limited to the companies posted in hidCompanyId when any are given.
 * QuoteIdList turns that comma list into quoted SQL literals, which the WHERE fragment passed to
 * BindHouseInfo embeds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newsee.Web.Control;
using BelleRia;
using BelleRia.Base;
using WyglClass.House;

namespace WebRoot.StoreHouseManagementNew.Report
{
    /// <summary>
    /// 功能描述：资产使用情况汇总表
    /// </summary>
    public class MaterialUseSummary : BasePage
    {
        protected NewseeComboBox Precincts;               //区域
        protected System.Web.UI.WebControls.CheckBoxList StoreHouseType;//仓库类型
        protected HtmlInputText StartDate;               //开始时间
        protected HtmlInputText EndDate;                 //结束时间
        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                new BindData("30500505", StoreHouseType, 1, "");//绑定仓库类型
                // The default window ends today and starts one month back plus one day; on the
                // 15th, for example, it starts on the 16th of the previous month.
                StartDate.Value = DateTime.Now.AddMonths(-1).AddDays(1).ToString("yyyy-MM-dd");//第一天
                EndDate.Value = DateTime.Now.ToString("yyyy-MM-dd");//最后一天
            }
            //绑定项目控件
            string Precinctss = QuoteIdList(PublicFuction.CNullToStr(Request.Form["hidCompanyId"]));

            // The fragment begins with AND and refers to alias a, so it can only follow an
            // existing condition in a query whose project table is aliased a. With no companies
            // posted it stays empty and no company filter is added.
            string Where = "";
            if (!string.IsNullOrEmpty(Precinctss))
            {
                Where += @" AND exists ( SELECT 1 FROM System_Department b WHERE B.DepartmentID IN ("+ Precinctss + 
                    ") AND b.ID=dbo.F_GetFengZiDepartmentID(a.ID,1)) ";
            }

            BindHouseInfo(Where);
        }

        /// <summary>
        /// 将逗号分隔的ID转为安全的SQL字符串列表
        /// </summary>
        private static string QuoteIdList(string ids)
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            // Example: " a, 'b' ,,c'd" splits into four pieces. Trimming gives a, b, an empty
            // piece that is skipped, and c'd with its inner quote doubled, so the result is
            // 'a','b','c''d'. An empty input yields an empty string.
            foreach (string id in ids.Split(','))
            {
                string item = id.Trim().Trim('\'');
                if (item.Length > 0)
                {
                    items.Add("'" + item.Replace("'", "''") + "'");
                }
            }
            return string.Join(",", items.ToArray());
        }

        private void BindHouseInfo(string Where)
        {
            DataTable dt = new HouseInfo().GetAllPrecinctByUserID(Where);
            // Clearing first stops the rebinding done on every postback from stacking duplicate
            // items.
            Precincts.Items.Clear();
            Precincts.BindDataToControl(dt, "ID", "ResName", "-1");
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent has already attached Page_Load to Load, which is how this
            // private handler runs.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
