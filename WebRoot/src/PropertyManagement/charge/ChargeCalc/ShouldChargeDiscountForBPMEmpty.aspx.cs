/*
 * Backs a page for adjusting discounts on amounts receivable. On the first request it builds a
 * toolbar descriptor, records the current database access ID and fills the charge-item dropdown.
 * Everything else runs as AjaxPro methods called from the browser. Those methods either hand off
 * to ShouldChargeDiscount or ChargeDao, or run parameterized SQL over comma-separated ID lists.
 * They send back delimited strings, JSON or XML-like grid markup, most of it passed through
 * GlobalObject.escape. Query picks one of three data sources from the shape of its condition
 * string and renders a page of that data as grid rows.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebRoot;
using WyglClass.Charge;
using System.Text;
using BelleRia.Base;
using WyglClass;
using BelleRia;
using AjaxPro;
using BelleRia.Ado;
using Microsoft.JScript;
namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    /// <summary>
    /// ShouldChargeDiscountForBPMEmpty 应收减免信息－空白页面
    /// </summary>
    public class ShouldChargeDiscountForBPMEmpty : BasePage
    {
        protected HtmlForm paramForm;
        protected HtmlSelect ChargeItemID;

        /// <summary>
        /// Holds the toolbar descriptor that InitAuthorization builds; it stays empty on postbacks
        /// because InitAuthorization runs only on the first request.
        /// </summary>
        public string Toolbar_Top = string.Empty;
        /// <summary>
        /// 主服务ID
        /// </summary>
        public long IsMain = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page and the two related pages with AjaxPro so the browser gets
            // proxies for their AjaxMethod members; this runs on every request, postbacks
            // included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ShouldChargeDiscountForBPMEmpty));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.PropertyManagement.charge.ChargeCalc.ShouldChargeDiscountForBPM));
            AjaxPro.Utility.RegisterTypeForAjax(typeof (WebRoot.PropertyManagement.charge.ChargeCalc.ShouldChargeModifyForBPM));
            // Initialization runs only on the first request, so postbacks do not append the same
            // options again to the dropdown restored from its posted state.
            if (!IsPostBack)
            {
                InitAuthorization();
                IsMainServer();
                BindControl();
            }
        }

        /// <summary>
        ///  是否是主服务
        /// </summary>
        public void IsMainServer()
        {
            // Both a missing setting and any value other than "1" leave IsMain at its default of
            // 0.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] != null &&
                ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl dpu = new DBAccessPageUrl();
                DBAccess da = dpu.GetDBAccess();
                IsMain = da.DBAccessID;
            }
        }
        /// <summary>
        /// 按钮初始化
        /// </summary>
        private void InitAuthorization()
        {
            // Each entry is a [control id, position, caption] triple, and the entries are joined
            // into one bracketed array literal; the last entry has no trailing comma so the
            // literal closes cleanly.
            Toolbar_Top = "[ ";
            Toolbar_Top += "[\"button_search\", 1, \"查询\"],";
            Toolbar_Top += "[\"button_save\", 2, \"确定\"],";
            Toolbar_Top += "[\"btnModifyDiscount\", 3, \"调整减免金额(批量)\"],";
            Toolbar_Top += "[\"btnModifyDiscountAll\", 4, \"调整减免金额(全部)\"],";
            Toolbar_Top += "[\"button_close\", 5, \"关闭\"],";
            Toolbar_Top += "[\"button_Fail\", 6, \"重新调整\"],";
            Toolbar_Top += "[\"button_Fail_All\", 7, \"全部重新调整\"]";
            Toolbar_Top += "]";
        }

        /// <summary>
        /// 绑定页面控件
        /// </summary>
        private void BindControl()
        {
            // Lists each charge item that has at least one customer charge detail.
            // ChargeItemTypeID appears in the select list because SQL Server requires ORDER BY
            // columns to be selected when DISTINCT is used; the Value and Label aliases are the
            // column names the loop reads.
            string sql = "select distinct a.ChargeItemID Value, b.ChargeItemName Label, b.ChargeItemTypeID\r\n"
                       + "from Wygl_Charge_CustomerChargeDetail a  with (nolock) \r\n"
                       + "inner join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID\r\n"
                       + "order by b.ChargeItemTypeID";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                // Option text comes from the item name and the option value from the item ID; rows
                // keep the query's ordering by item type.
                ChargeItemID.Items.Add(new ListItem(dr["Label"].ToString(), dr["Value"].ToString()));
            };


        }

        /// <summary>
        /// 获取应收明细信息　
        /// </summary>
        /// <param name="ChargeItemID">应收项目ID</param>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetCharge(string ChargeItemID)
        {
            // Collects pairs in the form "id￡name§id￡name"; if an exception occurs, the processed
            // error message is returned in its place.
            string Rtr = string.Empty; //返回的内容
            try
            {
                //仅本人管辖交费项目：客户经理管理的房屋 才能减免
                string sql = "select a.ID Value, a.ChargeName Label\r\n"
                            + "from Wygl_Charge_ChargeStandard a  with (nolock) \r\n"
                            + "where  a.ChargeItemID = @ChargeItemID"
                            + " and a.HouseID in (select HouseID from CRM_OperatorHouse where OperatorCode = @UserID)";

                ParameterList param = new ParameterList();
                param.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
                // Session["UserID"] is read here, which is why this method asks AjaxPro for
                // session access.
                param.addParameter("@UserID", SqlDbType.VarChar, 50, Session["UserID"].ToString());

                DataTable dt = new DataTable();
                DataSource.Query(sql, param, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    Rtr += dr["Value"].ToString() + "￡" + dr["Label"].ToString() + "§";
                }
                // Removes the trailing "§". For example, rows (5,"A") and (6,"B") produce
                // "5￡A§6￡B§", which is trimmed to "5￡A§6￡B"; with no rows the string stays empty.
                if (Rtr.Length > 0)
                {
                    Rtr = Rtr.Substring(0, Rtr.Length - 1);
                }
            }
            catch (Exception er)
            {
                Rtr = new MemberCS.MemberPublic().GetReplacedMessage(er.Message);
            }
            // The result is JavaScript-escaped with the JScript escape function, and the error
            // path takes the same route, so the browser has to unescape either one.
            return GlobalObject.escape(Rtr);
        }

        /// <summary>
        /// 执行自动合并操作
        /// </summary>
        /// <param name="info">页面合并的信息</param>
        /// <returns>返回前台显示的DataTable</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string MergeSelct(string info)
        {
            string id = string.Empty;
            string result = string.Empty;

            // The call fills id through the out parameter alongside the table; the literal 1 is
            // passed straight through to ShouldChargeDiscount.
            DataTable dt = new ShouldChargeDiscount().MergeSelct(info, out id, 1);

            if (dt != null && dt.Rows.Count > 0)
            {
                result = BelleRia.Base.PublicFunction.Data2Json(dt);
            }

            // Any "|" in the JSON becomes "/" so the first "|" in the reply is the only separator
            // between id and data. With no rows the reply is just "id|".
            result = result.Replace("|", "/");
            return id + "|" + result;
        }


        /// <summary>
        /// 执行自动合并操作
        /// </summary>
        /// <param name="info">页面合并的信息</param>
        /// <returns>返回前台显示的DataTable</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string EditMergeSelct(string info, string guid)
        {
            string result = string.Empty;

            // Sends back the caller's guid with the JSON, joined by "|"; with no rows the reply is
            // "guid|".
            DataTable dt = new ShouldChargeDiscount().EditMergeSelct(info, guid);

            if (dt != null && dt.Rows.Count > 0)
            {
                result = BelleRia.Base.PublicFunction.Data2Json(dt);

            }
            return guid + "|" + result;
        }

        /// <summary>
        /// 执行自动合并操作(全部)
        /// </summary>
        /// <param name="info">查询条件</param>
        /// <param name="DiscountType">减免方式</param>
        /// <param name="DiscountCalcType">计算方式</param>
        /// <param name="NewSubCharge">计算规则</param>
        /// <returns>返回前台显示的DataTable</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string MergeAllSelct(string info, string DiscountType, string DiscountCalcType, string NewSubCharge)
        {
            string Ids = string.Empty;
            string result = string.Empty;

            // Uses the MergeSelct overload that also takes the discount type, calculation type and
            // rule, and it reports the affected IDs through Ids.
            DataTable dt = new ShouldChargeDiscount().MergeSelct(info, DiscountType, DiscountCalcType, NewSubCharge, out Ids, 1);

            if (dt != null && dt.Rows.Count > 0)
            {
                result = BelleRia.Base.PublicFunction.Data2Json(dt);
                result = result.Replace("|", "/");							
                // The reply has the form "Ids|json", again with "|" inside the JSON swapped for
                // "/".
                return Ids + "|" + result;
            }
            // Unlike MergeSelct, an empty or null table gives an empty reply with no ID part at
            // all.
            return "";
        }

        /// <summary>
        /// 是否进入引擎的标示。
        /// </summary>
        /// <param name="ids">收费ID字符串</param>
        /// <returns>1：是；0:不是</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string IsInBPM(string ids)
        {
            // Turns the boolean check into the "1" or "0" string the browser expects.
            return (new ShouldChargeDiscount()).IsInDiscountBPM(ids) ? "1" : "0";
        }

        /// <summary>
        /// 获取收费ID对应的减免引擎的ID
        /// </summary>
        /// <param name="ids">收费ID字符串</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetInDiscountBPM(string ids)
        {
            // This result is sent back without GlobalObject.escape, unlike the grid and adjustment
            // methods.
            string result = (new ShouldChargeDiscount()).GetInDiscountBPM(ids);
            return result;
        }

        /// <summary>
        /// 获取收费ID对应的调整应收引擎的ID
        /// </summary>
        /// <param name="ids">收费ID字符串</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetInModifyBPM(string ids)
        {
            string result = (new ShouldChargeDiscount()).GetInModifyBPM(ids);
            return result;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="PageSize">一页显示的个数</param>
        /// <param name="CurrentPage">当前页的索引</param>
        /// <param name="condition">条件url编码</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Query(int PageSize, int CurrentPage, string condition)
        {
            StringBuilder result = new StringBuilder();
            // A page size of zero or less falls back to 50. The client sends a 1-based page
            // number, which is converted to a 0-based index and clamped at 0.
            PageSize = (PageSize > 0) ? PageSize : 50;
            CurrentPage--; CurrentPage = (CurrentPage < 0) ? 0 : CurrentPage;

            //0时中间筛选数据 1费用调整中 2调整失败

            int TypeFailMony = 0;
            // Picks the mode. A condition longer than 16 characters is treated as a URL-encoded
            // filter (mode 0). A shorter one that PublicFuction.CNullToInt turns into a value
            // above zero selects mode 2, and any other short value selects mode 1.
            if (!(condition.Length > 16))
            {
                if (PublicFuction.CNullToInt(condition) > 0)
                    TypeFailMony = 2;
                else
                    TypeFailMony = 1;            
            }

            DataTable dt = new DataTable();
            if (TypeFailMony == 2)
            {
                // All three sources get the URL-decoded condition; modes 1 and 2 pass along the
                // short value itself.
                dt = new ShouldChargeDiscount().GetModifyInfoFailDetail(HttpUtility.UrlDecode(condition));
            }
            else if (TypeFailMony == 1)
            {
                dt = new ShouldChargeDiscount().GetModifyInfoDetail(HttpUtility.UrlDecode(condition));
            }
            else
            {
                dt = new ShouldChargeDiscount().GetModifyInfo(HttpUtility.UrlDecode(condition));
            }
           

            // Works out where the page starts. An index past the end jumps to the start of the
            // final partial page. For example, with 120 rows and size 50, index 2 starts at 100
            // and ends at 120, and index 5 gives 250 > 120, so it starts at 120 − 20 = 100.
            int iPageBegin = (CurrentPage * PageSize > dt.Rows.Count) ? (dt.Rows.Count - (dt.Rows.Count % PageSize)) : (CurrentPage * PageSize);
            int iPageOver = ((iPageBegin + PageSize) > dt.Rows.Count) ? dt.Rows.Count : (iPageBegin + PageSize);
            //基本初始化XML格式

            result.Append("<TABLE>");
            // Count is the total number of rows, not the number on this page, and CurrentPage is
            // sent back 0-based.
            result.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            result.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            result.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");


            //减免方式列表
            StringBuilder discountTypeList_temp = new StringBuilder();
            // The mode-0 dropdown template is built once per request and reused for every row;
            // modes 1 and 2 build one per row through GetDiscountTypeList so the stored type can
            // be preselected.
            if (TypeFailMony == 0)
            {
                DataTable dtd = new DataTable();
                dtd = new SystemParamValue().queryParam(30350016);
                if (dtd != null && dtd.Rows.Count > 0)
                {
                    // The literal {0} is a placeholder that AppendFormat later fills with each
                    // row's ID, which gives every dropdown a unique element id.
                    discountTypeList_temp.Append("<select id=\"discountType_{0}\" style=\"width:98%\">");
                    for (int i = 0; i < dtd.Rows.Count; i++)
                    {
                        // Only the system parameter whose value is "3" becomes an option; every
                        // other value in parameter group 30350016 is skipped.
                        if (PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"]) == "3")
                        {
                            discountTypeList_temp.AppendFormat("<option value=\"{0}\">{1}</option>", HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValueName"])));
                        }
                    }
                    discountTypeList_temp.Append("</select>");
                }
            }

            string index="0";
            if (dt.Rows.Count > 0)  //数据项不为空，则文件写入XML格式
            {
                for (int i = iPageBegin; i < iPageOver; i++)
                {
                     // The row's ID becomes the suffix for every element id in the row and the
                     // value of its checkbox.
                     index = "0";

                     index = dt.Rows[i]["ID"].ToString();

	                result.Append("<Item>");
                    result.Append("<ID CLASS=\"Col0\">");
                    result.Append( "<![CDATA[\n");
                    // The checkbox carries the row's RoundType as an attribute, and all cbxId
                    // boxes share one name so they can be collected together.
                    result.AppendFormat("<input type=checkbox value='{0}' ID=\"cbxId{0}\" name=\"cbxId\" roundType='{1}' style=\"border:0:padding:0;\">", HttpUtility.HtmlAttributeEncode(index), HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dt.Rows[i]["RoundType"])));
                    result.Append("\n]]>");
                    result.Append("</ID>");

		            result.Append("<I CLASS=\"WordWarp\"  WIDTH=\"30px\">");
                    // The row number is absolute across pages: on index 2 with size 50, the first
                    // row shown is numbered 101.
                    result.AppendFormat(PublicFuction.CNullToStr(i + 1));
	                result.Append("</I>");

                    result.Append("<HouseName CLASS=\"WordWarp\"  WIDTH=\"200px\">");
                    result.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["HouseName"])));
	                result.Append("</HouseName>");

		            result.Append("<CustomerName CLASS=\"ColR\">");
		            result.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"])));;
	                result.Append("</CustomerName>");

		            result.Append("<ChargeName CLASS=\"ColR\">");
		            result.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["ChargeName"])));
	                result.Append("</ChargeName>");

		            result.Append("<CalcDate CLASS=\"ColR\">");
		            result.Append(PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]));
	                result.Append("</CalcDate>");
		           
		            result.Append("<ChargeSum CLASS=\"ColR\">");
		            result.Append(PublicFuction.CNullToStr(dt.Rows[i]["ChargeSum"]));
	                result.Append("</ChargeSum>");

		            result.Append("<Discount CLASS=\"ColR\">");
		            result.Append(PublicFuction.CNullToStr(dt.Rows[i]["Discount"]));
	                result.Append("</Discount>");

		            result.Append("<FrozenChargeSum CLASS=\"ColR\">");
		            result.Append(PublicFuction.CNullToStr(dt.Rows[i]["FrozenChargeSum"]));
	                result.Append("</FrozenChargeSum>");

                    // The displayed "before" amount is ActualChargeSum in modes 1 and 2 and
                    // LackChargeSum in mode 0; the hidden BeforeAmount input follows the same
                    // rule.
                    if (TypeFailMony > 0)
                    {
		                result.Append("<BeforeAmount CLASS=\"ColR\">");
		                result.Append(PublicFuction.CNullToStr(dt.Rows[i]["ActualChargeSum"]));
	                    result.Append("</BeforeAmount>");
                    }
                    else
                    {
		                result.Append("<BeforeAmount CLASS=\"ColR\">");
		                result.Append(PublicFuction.CNullToStr(dt.Rows[i]["LackChargeSum"]));
	                    result.Append("</BeforeAmount>");
                    }

	           
		            result.Append("<LackChargeSum CLASS=\"ColR\">");

                    // The discount-type dropdown sits in a CDATA block nested inside the
                    // LackChargeSum element.
                    result.Append("<Action ><![CDATA[\n");
                    if (TypeFailMony == 0)
                    {
                        // If the template is empty because no parameters came back, this formats
                        // an empty string and adds nothing.
                        result.AppendFormat(discountTypeList_temp.ToString(), index);
                    }
                    else
                    {
                      result.AppendFormat(GetDiscountTypeList(PublicFuction.CNullToStr(dt.Rows[i]["DiscountType"])), index);
                    }
                    result.Append("\n]]></Action>");
	                result.Append("</LackChargeSum>");
	           
		            result.Append("<ModifyAmount CLASS=\"ColR\">");

                    result.Append("<Action ><![CDATA[\n");
                    // The hidden inputs store per-row values under ids suffixed with the row ID,
                    // so they can be looked up from the row ID alone.
                    result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"CustomerID_{0}\" value=\"{1}\" />", index, HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dt.Rows[i]["CustomerID"])));
                    result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"ChargeItemID_{0}\" value=\"{1}\" />", index, HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemID"])));
                    result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"HouseName_{0}\" value=\"{1}\" />", index, HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dt.Rows[i]["HouseName"])));
                    if (TypeFailMony > 0)
                    {
                        result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"BeforeAmount_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["ActualChargeSum"]));
                    }
                    else
                    {
                      result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"BeforeAmount_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["LackChargeSum"]));
                    }
                    result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"FrozenChargeSum_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["FrozenChargeSum"]));
                    result.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"Discount_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["Discount"]));
                    if (TypeFailMony > 0)
                    {
                        // In modes 1 and 2 the editable amounts start from the stored ModifyAmount
                        // and AfterAmount; in mode 0 both start at 0. On blur each input calls
                        // setAmount with the row ID and 'm' or 'a'.
                        result.AppendFormat("<input type=\"text\" style=\"width:60px\"  onblur=\"setAmount({0},'m')\" id=\"ModifyAmount_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["ModifyAmount"]));
                    }
                    else
                    {
                        result.AppendFormat("<input type=\"text\" style=\"width:60px\" onblur=\"setAmount({0},'m')\" id=\"ModifyAmount_{0}\" value=\"0\" />", index);
                    }
                  
                    result.Append("\n]]></Action>");
                    result.Append("</ModifyAmount>");
	           
		            result.Append("<AfterAmount CLASS=\"ColR\">");
                    result.Append("<Action ><![CDATA[\n");
                    if (TypeFailMony > 0)
                    {

                        result.AppendFormat("<input type=\"text\" style=\"width:60px\"  onblur=\"setAmount({0},'a')\" id=\"AfterAmount_{0}\" value=\"{1}\" />", index, PublicFuction.CNullToStr(dt.Rows[i]["AfterAmount"]));
                    }
                    else
                    {
                        result.AppendFormat("<input type=\"text\" style=\"width:60px\" onblur=\"setAmount({0},'a')\" id=\"AfterAmount_{0}\" value=\"0\" />", index);
                    }
                   

                    result.Append("\n]]></Action>");
                    result.Append("</AfterAmount>");


                    result.Append("<ErrorMsg CLASS=\"ColR\">");
                    // ErrorMsg is read only when the source table has that column; otherwise the
                    // element is left empty.
                    result.Append((!dt.Columns.Contains("ErrorMsg")) ? "" : HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt.Rows[i]["ErrorMsg"])));
                  
                    result.Append("</ErrorMsg>");

		            result.Append("</Item>");
                }
            }
            else
            {
            	// When no rows come back, a single NoInfo item takes the place of the data rows,
            	// while the Count, PageSize and CurrentPage headers are still written.
            	result.Append("<Item>");
		        result.Append("<NoInfo CLASS=\"ColC\" >");
		        result.Append("没有收款信息");
	            result.Append("</NoInfo>");
		        result.Append("</Item>");
            }
           
            //返回XML格式
            result.Append("</TABLE>");
            // The whole XML string is JavaScript-escaped before it is sent back.
            return GlobalObject.escape(result.ToString());
        }

        /// <summary>
        /// 重新调整
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DoModifyFailDiscount(string IDs, string TaskID)
        {
            // Retries the adjustment for the given IDs under the task; the result is escaped
            // before it is returned.
            string result =   (new ShouldChargeDiscount()).DoModifyFailDiscount(IDs,TaskID);
                                  

            return GlobalObject.escape(result);
        }

        /// <summary>
        /// 重新调整
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string DoModifyAllFailDiscount(string TaskID)
        {
            // Works like DoModifyFailDiscount but targets every failed entry of the task instead
            // of a chosen ID list.
            string result = (new ShouldChargeDiscount()).DoModifyAllFailDiscount(TaskID);


            return GlobalObject.escape(result);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string QueryID(string condition)
        {
            string result = "";
            DataTable dtd = new DataTable();
            // Uses the same source as Query's mode 0, but returns only the IDs of every matching
            // row, with no paging.
            dtd = new ShouldChargeDiscount().GetModifyInfo(HttpUtility.UrlDecode(condition));
            if (dtd.Rows.Count > 0)
            {
                for (int i = 0; i < dtd.Rows.Count; i++)
                {
                    result = result + PublicFuction.CNullToStr(dtd.Rows[i]["ID"]) + ",";
                }
            }
            if (result.Length > 0)
            {
                // Removes the trailing comma, so rows with IDs 11 and 12 give "11,12"; no rows
                // give an empty string.
                result = result.Substring(0, result.Length - 1);
            }
            return GlobalObject.escape( result );          
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string CheckHouseByChargeDetailID(string ids)
        {
            // dbo.f_splitstr splits the comma-separated ID list, and the query returns each
            // distinct PrecinctID among those charge details.
            string sql = "select distinct PrecinctID  from Wygl_Charge_CustomerChargeDetail where ID in(SELECT F1 FROM dbo.f_splitstr(@IDS,','))";
            ParameterList param = new ParameterList();
            param.addParameter("@IDS", SqlDbType.VarChar, 8000, ids);
            DataTable dtHouse = new DataTable();
            DataSource.Query(sql, param, dtHouse);
            //如果dt大于1，则选择的房间不是在同一个项目中
            if (dtHouse.Rows.Count > 1)
            {
                return dtHouse.Rows.Count.ToString();
            }
            return "0";
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string CheckHouse(string HouseIDs)
        {
            // The recursive CTE begins with the given houses and keeps adding each row's ParentID
            // parent, so every ancestor joins the set; only the distinct rows with ResKind 1 are
            // kept.
            string sql = ";with cte as(select ID,ParentID,ResKind from CRM_HouseInfo with (nolock)  where ID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,',')) " +
                                " union all" +
                                " select b.ID,b.ParentID,b.ResKind from CRM_HouseInfo b  with (nolock) inner join cte c on b.ID = c.ParentID" +
                                "\t) select distinct * from  cte where ResKind=1 ";
            ParameterList param = new ParameterList();
            param.addParameter("@IDS", SqlDbType.VarChar, 8000, HouseIDs);

            DataTable dtd = new DataTable();
            DataSource.Query(sql, param, dtd);
            // As in CheckHouseByChargeDetailID, a count above one is returned as text and anything
            // else gives "0".
            if (dtd.Rows.Count > 1)
            {
                return dtd.Rows.Count.ToString();
            }
            return "0";
        }

        /// <summary>
        /// 获取减免方式列表，并选中当前的减免方式
        /// </summary>
        /// <param name="discountType">当前减免方式</param>
        public string GetDiscountTypeList(string discountType)
        {
            StringBuilder strBuilder = new StringBuilder();
           

            SystemParamValue paraVal = new SystemParamValue();
            DataTable dtd = new DataTable();
            dtd = paraVal.queryParam(30350016);
            if (dtd != null && dtd.Rows.Count > 0)
            {
                // Has the same {0} placeholder as Query's mode-0 template, so the caller must pass
                // the result through AppendFormat with the row ID.
                strBuilder.Append("<select id=\"discountType_{0}\" style=\"width:98%\">");
                for (int i = 0; i < dtd.Rows.Count; i++)
                {
                    // Only value "3" is ever emitted. It is marked selected when it equals
                    // discountType, so a row stored with any other type gets a dropdown with the
                    // "3" option unselected.
                    if (PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"]) == discountType)
                    {
                        if (PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"]) == "3")
                        {
                            strBuilder.AppendFormat("<option value=\"{0}\" selected =\"selected\">{1}</option>", HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValueName"])));
                        }
                    }
                    else
                    {
                        if (PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"]) == "3")
                        {
                            strBuilder.AppendFormat("<option value=\"{0}\">{1}</option>", HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValue"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtd.Rows[i]["ParamValueName"])));
                        }
                    }
                   
                }
                strBuilder.Append("</select>");
            }

            // Returns an empty string when parameter group 30350016 has no rows.
            return strBuilder.ToString();
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string IsOrderRelation(string ids)
        {
            // Turns ChargeDao's boolean into "1" or "0".
            return (new ChargeDao()).IsOrderRelation(ids) ? "1" : "0";
        }

        #region 检查收费是否已经缴存
        /// <summary>
        /// 检查收费是否已经缴存
        /// </summary>
        /// <param name="ids">收费ID字符串</param>
        /// <returns>1：已缴存；0：未缴存</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string IsChargeInRemittingBank(string ids)
        {
            string result = "0";

            // Matches details in a remitting batch that is unpaid and has a blank remark. Because
            // the WHERE clause tests columns of b, details with no matching batch drop out even
            // though the join is a LEFT JOIN.
            string sql = @"SELECT 1 FROM Wygl_Charge_ChargeRemittingBankDetail a WITH(NOLOCK) 
                            LEFT JOIN Wygl_Charge_ChargeRemittingBank b WITH(NOLOCK) ON a.RemittingID = b.ID
                            WHERE a.ChargeDetailID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,','))
                            AND b.IsPaid = 0 and ISNULL(b.RemittingRemark,'')='' ";

            DataTable dt = new DataTable();

            ParameterList param = new ParameterList();
            param.addParameter("@IDS", SqlDbType.VarChar, 8000, ids);

            DataSource.Query(sql,param, dt);
            // One matching detail in the list is enough to send back "1".
            if (dt != null && dt.Rows.Count > 0)
            {
                result = "1";
            }
            return result;           
        }
        #endregion
    }
}
