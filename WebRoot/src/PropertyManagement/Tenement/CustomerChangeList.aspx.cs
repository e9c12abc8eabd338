/*
 * Serves AJAX calls for the customer change record list. Page_Load registers this class and
 * PaymentAdd with AjaxPro so the page script can call their AjaxMethod members. GetFamilyInfo and
 * GetHistoryInfo return escaped TABLE markup with Count, PageSize, CurrentPage and one Item per
 * row. GetCustomerInfo and GetHouseChangeDateInfo return DataTables as JSON. GetHistoryInfo reads
 * its filters through ConditionToDict, and all four methods fetch rows through the two business
 * objects held in fields.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using WyglClass.Tenement;
using BelleRia.Base;
using WebRoot.PropertyManagement.charge.ChargePay;

namespace WebRoot.PropertyManagement.Tenement
{
    /// <summary>
    /// 客户变更记录表列表页面
    /// </summary>
    public partial class CustomerChangeList : BasePage
    {
        /// <summary>
        /// A new pair of business objects is created for each page instance and shared by the AJAX
        /// methods below.
        /// </summary>
        CustomerFamily bllCustomerFamily = new CustomerFamily();
        CustomerInfo bllCustomerInfo = new CustomerInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            //初始化ajax分类方法
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PaymentAdd));//付款管理
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CustomerChangeList));//客户变更记录
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetFamilyInfo(int PageSize, int CurrentPage, string condition)
        {
            DataTable dt = null;
            // The whole condition string is read as one Int64 customer key; PageSize and
            // CurrentPage are not used.
            dt = bllCustomerFamily.GetFamilyMember(PublicFuction.CNullToInt64(condition));

            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE>");

            sb.Append("<Count>" + PublicFuction.CNullToInt64(dt.Rows.Count) + "</Count>");
            // All rows come back as one page: PageSize equals the row count and CurrentPage is
            // fixed at 1, so 7 members give Count 7, PageSize 7 and CurrentPage 1.
            sb.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
            sb.Append("<CurrentPage>1</CurrentPage>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<Item>");
                sb.Append("<RelationName CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["RelationName"])));
                sb.Append("</RelationName>");
                sb.Append("<CustomerName CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"])));
                sb.Append("</CustomerName>");
                sb.Append("<Gender CLASS=\"ColL\">");
                // An empty gender gives an empty cell, "1" gives 男, and any other value gives 女.
                sb.AppendFormat(string.IsNullOrEmpty(dt.Rows[i]["Gender"].ToString()) ? "" : dt.Rows[i]["Gender"].ToString() == "1" ? "男" : "女");
                sb.Append("</Gender>");
                sb.AppendFormat("<Birthday CLASS=\"ColL\">");
                sb.AppendFormat(PublicFuction.CNullToStr(dt.Rows[i]["Birthday"]));
                sb.Append("</Birthday>");

                // The stored phone passes through StrReplace and then DecryptLinkPhone before it
                // is written out.
                string linkPhone = CustomerInfo.DecryptLinkPhone(bllCustomerInfo.StrReplace(dt.Rows[i]["LinkPhone"].ToString()));
                sb.Append("<LinkPhone CLASS=\"ColL\">");
                sb.AppendFormat(linkPhone);
                sb.Append("</LinkPhone>");
                sb.Append("</Item>");
            }

            sb.Append("</TABLE>");

            // JScript escape percent-encodes the markup, so the client has to unescape it before
            // parsing.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetHistoryInfo(int PageSize, int CurrentPage, string condition)
        {
            // The condition must supply type, isCurrent and houseId, or the lookups below throw
            // KeyNotFoundException. An empty condition gives a null dictionary, and those lookups
            // then throw NullReferenceException.
            Dictionary<string, string> dicCondition = ConditionToDict(condition);
            DataTable dt = null; 
            dt = bllCustomerInfo.GetHouseMasterInfo(dicCondition["type"]
                                                , dicCondition["isCurrent"]
                                                , dicCondition["houseId"]);

            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE>");

            sb.Append("<Count>" + PublicFuction.CNullToInt64(dt.Rows.Count) + "</Count>");
            // As in GetFamilyInfo, the full result is one page and the paging arguments are
            // ignored.
            sb.Append("<PageSize>" + dt.Rows.Count + "</PageSize>");
            sb.Append("<CurrentPage>1</CurrentPage>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append("<Item>");
                sb.Append("<CustomerName CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"])));
                sb.Append("</CustomerName>");
                sb.Append("<Gender CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["Gender"])));
                sb.Append("</Gender>");
                sb.Append("<IDNumber CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["IDNumber"])));
                sb.Append("</IDNumber>");
                sb.Append("<KindName CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["KindName"])));
                sb.Append("</KindName>");
                // When CustomerKind is "1", the cell shows the mobile, work and home phones joined
                // by spaces. Any other kind shows the link phone and fax. DBNull columns print as
                // empty text, so the spaces remain.
                string linkPhone = dt.Rows[i]["CustomerKind"].ToString() == "1" ? dt.Rows[i]["MobilePhone"] + " " + dt.Rows[i]["WorkPhone"] + " " + dt.Rows[i]["HomePhone"] : dt.Rows[i]["LinkPhone"] + " " + dt.Rows[i]["LinkFax"];
                sb.Append("<LinkPhone CLASS=\"ColL\">");
                sb.Append(HttpUtility.HtmlEncode(linkPhone));
                sb.Append("</LinkPhone>");
                sb.AppendFormat("<BeginDate CLASS=\"ColL\">");
                sb.AppendFormat(PublicFuction.CNullToStr(dt.Rows[i]["BeginDate"]));
                sb.Append("</BeginDate>");
                sb.AppendFormat("<EndDate CLASS=\"ColL\">");
                sb.AppendFormat(PublicFuction.CNullToStr(dt.Rows[i]["EndDate"]));
                sb.Append("</EndDate>");
                // The link is wrapped in CDATA so its markup travels as text inside Action and is
                // not parsed as child elements. ShowDetail receives the row ID and the requested
                // type.
                sb.Append("<Action CLASS=\"ColC\"><![CDATA[\n");
                sb.Append("<a href=\"Javascript:ShowDetail(" + dt.Rows[i]["ID"] + "," + dicCondition["type"] + ");\" >查看</a>");
                sb.Append("\n]]></Action>");
                sb.Append("</Item>");
            }

            sb.Append("</TABLE>");

            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        /// 获取客户基本信息
        /// </summary>
        /// <param name="houseId">房屋表内码</param>
        /// <param name="type">1：业主；2：租户</param>
        /// <param name="isCurrent">0：全部；1：当前</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetCustomerInfo(string houseId, string type, string isCurrent)
        {
            DataTable dt;
            // The arguments are passed in the order type, isCurrent, houseId, which differs from
            // this method's own parameter order. Json.NET writes the DataTable as an array of row
            // objects keyed by column name.
            dt = bllCustomerInfo.GetHouseMasterInfo(type, isCurrent, houseId);
            return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// 获取入住和退房时间
        /// </summary>
        /// <param name="houseId">房屋表内码</param>
        /// <param name="customerId">客户表内码</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetHouseChangeDateInfo(string houseId, string customerId)
        {
            DataTable dt;
            // Same JSON shape as GetCustomerInfo: one object per row returned for the house and
            // customer pair.
            dt = bllCustomerInfo.GetHouseChangeDate(houseId, customerId);
            return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// 条件字串转换为字符组
        /// </summary>
        /// <param name="condition">检索条件，§：间隔符，∝：赋值符</param>
        /// <returns></returns>
        protected Dictionary<String, String> ConditionToDict(String condition)
        {
            // For a null or empty condition the method returns null, not an empty dictionary.
            Dictionary<string, string> dicCondition = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dicCondition = new Dictionary<string, string>();
                // "type∝1§isCurrent∝0§houseId∝25" parses to type=1, isCurrent=0 and houseId=25.
                // Empty segments, such as one left by a trailing §, are skipped. A repeated key
                // keeps its last value, text after a second ∝ is dropped, and a segment without ∝
                // throws IndexOutOfRangeException.
                foreach (var kv in condition.Split('§'))
                {
                    if (!string.IsNullOrEmpty(kv))
                    {
                        string[] arr = kv.Split('∝');
                        dicCondition[arr[0]] = arr[1];
                    }
                }
            }
            return dicCondition;
        }
    }
}
