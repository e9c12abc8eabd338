/*
 * Drives a back-office page for reviewing one registration. On the first request it reads the
 * registration ID from the query string and stores it in session. It then loads the registration
 * row and fills the summary table, one of two member views, the audit form markup and the agency
 * radio list. After that the page works through AjaxPro methods called from client script. Grid,
 * GridMember and GridInvoice return row markup run through JScript's escape. Audit, AlterFeeInfo,
 * SaveInvoice and Delete write changes and return a result code and summary joined by '#'.
 * GetAuditHtml depends on MemberName, which FillDataToCtrl sets before calling it.
 */
namespace WebRoot.OfficeManagement.RegisterManager
{
    #region

    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Microsoft.JScript;
    using BelleRia;
    using BelleRia.Base;
    using BelleRia.Ado;
    using RegisterManagerLib;

    #endregion


    /// <summary>
    /// Code-behind for the registration review page. The string fields below are filled only by
    /// FillDataToCtrl, which runs on the first, non-postback request. On postbacks they keep their
    /// initial values.
    /// </summary>
    public class MemberRegisterAudit : BasePage
    {
        /// <summary>
        /// Copied from the MemberId column of the loaded registration row at the very end of
        /// FillDataToCtrl.
        /// </summary>
        public string MemberId = string.Empty;

        /// <summary>
        /// Set by BindMemberInfo from the member row. The value "1" selects the fvMemberC view; any
        /// other value selects fvMember.
        /// </summary>
        protected string MemberType;
        public string MemberTyfvMemberCpe = string.Empty;
        /// <summary>
        /// Copied from the registration row on first load.
        /// </summary>
        public string TrainingClassType = string.Empty;
        /// <summary>
        /// Copied from the registration row on first load. GetAuditHtml uses it as the default
        /// invoice head when RegType is 3 and BillHead is empty, so it must be assigned before that
        /// method runs.
        /// </summary>
        public string MemberName = string.Empty;

        /// <summary>
        /// Server controls from the page markup. FillDataToCtrl writes lblContent, the three text
        /// inputs, litAuditInfo and litAgency. BindMemberInfo binds one of the two FormViews and
        /// hides the other.
        /// </summary>
        protected HtmlForm Form1;
        protected HtmlInputButton btnPass;
        protected HtmlInputButton btnNoPass;
        protected HtmlInputButton btnBack;
        protected HtmlInputButton btnPrint;
        protected HtmlInputButton btnClose;
        protected HtmlGenericControl lblContent;
        protected FormView fvMember;
        protected FormView fvMemberC;
        protected Literal litAuditInfo;
        protected Literal litAgency;
        protected HtmlInputText txtRegisterID;
        protected HtmlTextArea txtRemark;
        protected HtmlTextArea txtRemarkForAdmin;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the client-side proxies for the
            // AjaxMethod members below are always emitted with the page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterAudit));
            try
            {
                // Controls are filled only on the first request; on postbacks their state comes
                // from view state.
                if (!Page.IsPostBack)
                {
                    FillDataToCtrl();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while loading, such as a non-numeric ID or a failed query,
                // ends up here. Its message is shown as a popup, and the page still renders
                // whatever was filled before the failure.
                PublicFuction.PopMsg(ex.Message);
            }
        }

        /// <summary>
        /// Builds the two option tags for an invoice-type select. Only the input "1" selects option
        /// value 1; any other input, including "0", an empty string or null, selects value 0.
        /// Example: "1" marks the second option selected, "" marks the first.
        /// </summary>
        private string GetBillType(string BillType)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value=0 " + (BillType == "1" ? "" : "selected") + ">增值税普通发票</option>");
            sb.Append("<option value=1 " + (BillType == "1" ? "selected" : "") + ">增值税专用发票</option>");
            return sb.ToString();
        }
        #region  学员invoice
        /// <summary>
        /// Hands the class-registration ID and the client-built students string to SaveInvoices
        /// unchanged, so the string's format is whatever that method expects. The code#summary
        /// result is returned without escaping, unlike the grid and audit methods.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveInvoice(string MemberRegisterTrainingClassID,string students)
        {
            ReturnCode rc = new Meeting_TrainingClassStudent().SaveInvoices(MemberRegisterTrainingClassID, students);
            return rc.Code + "#" + rc.Summary;
        }

        /// <summary>
        /// Returns one page of the invoice rows for a registration as editable grid markup.
        /// Condition must be a numeric registration ID; long.Parse throws on anything else. The
        /// rows come from QueryInvoiceByRegID with a second argument of 1.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridInvoice(int PageSize, int CurrentPage, string Condition)
        {
            Meeting_MemberRegister mr = new Meeting_MemberRegister();
            DataTable dt = mr.QueryInvoiceByRegID(long.Parse(Condition), 1);
            StringBuilder sB = new StringBuilder();

            int count = 0;
            // The count stays 0 when the query returns null or no rows, so Grid is built with a
            // zero total.
            if (dt != null && dt.Rows.Count > 0) count = dt.Rows.Count;
            Grid objG = new Grid(PageSize, CurrentPage, count);
            sB.Append(objG.GridHead);
            // Emits only the rows from BeginRow up to, but not including, EndRow, as computed by
            // Grid from the page size, current page and count. Example: BeginRow 10 and EndRow 20
            // emit rows 10 through 19, numbered 11 through 20.
            for (int i = objG.BeginRow; i < objG.EndRow; i++)
            {
                sB.Append("<Item>");
               sB.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // The hidden ID input lets client code tie each edited row back to its invoice
                // record. The visible number is i + 1, the row's absolute position rather than its
                // position on the page.
                sB.Append("<input type=\"hidden\" id=\"ID\" name=\"ID\" Value=\"" + dt.Rows[i]["ID"].ToString() + "\" />" + (i + 1).ToString());
                sB.Append("\n]]></ID>");

                sB.Append("<BillType><![CDATA[\n");
                // Every row's select carries the same id, sltBillType, so client code must tell
                // rows apart by position or by the BillType name, not by id.
                sB.Append("<select id=\"sltBillType\" name=\"BillType\"  style=\"width:100px;\">" + GetBillType(dt.Rows[i]["BillType"].ToString()) + "</select>");
                sB.Append("\n]]></BillType>");
                sB.Append("<TrainingClassName WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                // The company-name input also carries the invoice ID in an MID attribute. Stored
                // text is HTML-encoded so that quotes in the data cannot end the value attribute
                // early. The cell reuses the TrainingClassName column element.
                sB.Append("<input type=\"text\" name=\"BillCompanyName\"  MID=\"" + dt.Rows[i]["ID"].ToString() + "\" style=\"width:60px;\" value=\"" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["BillCompanyName"].ToString()) + "\"  ><span class=\"red\">*</span>");
                sB.Append("\n]]></TrainingClassName>");

                sB.Append("<BillTaxpayer><![CDATA[\n");
                sB.Append("<input type=\"text\" name=\"BillTaxpayer\" style=\"width:100px;\" value=\"" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["BillTaxpayer"].ToString()) + "\">");
                sB.Append("\n]]></BillTaxpayer>");

                sB.Append("<BillPeopleNum><![CDATA[\n");
                sB.Append("<input type=\"text\" name=\"BillPeopleNum\"  style=\"width:100px;\" value=\"" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["BillPeopleNum"].ToString()) + "\">");
                sB.Append("\n]]></BillPeopleNum>");

                sB.Append("<BillMoney><![CDATA[\n");
                sB.Append("<input type=\"text\" name=\"BillMoney\"  style=\"width:100px;\" value=\"" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["BillMoney"].ToString()) + "\">");
                sB.Append("\n]]></BillMoney>");

                sB.Append("<BillMail><![CDATA[\n");
                sB.Append("<input type=\"text\" name=\"BillMail\"  style=\"width:100px;\" value=\"" + System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["BillMail"].ToString()) + "\">");
                sB.Append("\n]]></BillMail>");

                sB.Append("<op><![CDATA[\n");
                // The delete link appears only when BillState is not "3"; rows in state 3 get an
                // empty operation cell.
                if (dt.Rows[i]["BillState"].ToString() != "3")
                {
                    sB.Append("<a href='javascript:void(0);' onclick='GridStudent.DelInvoice(\"" + dt.Rows[i]["ID"].ToString() + "\")'>删除</a>"); 
                }
                sB.Append("\n]]></op>");
                
               sB.Append("</Item>");
            }
            sB.Append("</TABLE>");
            // The whole markup is run through JScript's escape, so the client must unescape it
            // before it can parse the rows.
            return GlobalObject.escape(sB.ToString());
        }
        #endregion 

        /// <summary>
        /// 填充控件数据
        /// </summary>
        private void FillDataToCtrl()
        {
            // Without an ID in the query string, the page shows a popup and returns at once,
            // leaving every control unfilled.
            if (Request.QueryString["ID"] == null)
            {
                PublicFuction.PopMsg("传入的参数错误！");
                return;
            }
            // The ID is kept in session so that later requests, including the AjaxMethod calls
            // with read-only session access, can reach it.
            Session["MemberRegisterID"] = Request.QueryString["ID"].ToString();
            MemberRegister objMemberRegister = new MemberRegister();
           // The ID is parsed as a long before it is concatenated into the filter. A non-numeric
           // value therefore throws, and Page_Load's catch reports it.
           DataTable dt = objMemberRegister.Query(" and a.ID = " + long.Parse(Request.QueryString["ID"].ToString()));
            if (dt != null && dt.Rows.Count > 0)
            {
                MemberName = dt.Rows[0]["MemberName"].ToString();
                TrainingClassType = dt.Rows[0]["TrainingClassType"].ToString();
                // Builds the summary table. Content, MemberName and Remark are HTML-encoded; the
                // date and the fee amounts are inserted exactly as they come from the row.
                lblContent.InnerHtml = "<table cellspacing=\"1\" cellpadding=\"1\" width=\"100%\" border=\"0\" >" +
                                                            "<tr class=\"row6\"  style=\"height:20px;vertical-align:middle;\" >" +
                                                                   "<td width=\"40%\">报名主题：" + System.Web.HttpUtility.HtmlEncode(dt.Rows[0]["Content"].ToString()) + "</td>" +
                                                                   "<td>报 名 者：" + System.Web.HttpUtility.HtmlEncode(dt.Rows[0]["MemberName"].ToString()) + "</td>" +
                                                                   "<td>报名时间：" + dt.Rows[0]["RegisterDate"].ToString() + "</td>" +
                                                              "</tr>" +
                                                              "<tr class=\"row6\" style=\"height:30px;vertical-align:middle;\" >" +
                                                                      "<td>应收金额：" + dt.Rows[0]["ShouldBalance"].ToString() +
                                                                        "<br/>（报名费" + dt.Rows[0]["RegisterFee"].ToString() + "，住宿费" + dt.Rows[0]["HotelFee"].ToString() +
                                                                        "，住宿人员餐费" + dt.Rows[0]["HotelMealsFee"].ToString() + "，非住宿餐费" + dt.Rows[0]["LunchFee"].ToString() + "）</td>" +
                                                                        "<td>已收金额：" + dt.Rows[0]["ActuralBalance"].ToString() + "</td>" +
                                                                     "<td>审核结果：" + System.Web.HttpUtility.HtmlEncode(dt.Rows[0]["Remark"].ToString()) + "</td>" +
                                                              "</tr></tr></table>";

                // The following steps must stay in this order. MemberName is assigned above before
                // GetAuditHtml runs, because its invoice-head fallback reads that field.
                txtRegisterID.Value = dt.Rows[0]["RegisterID"].ToString();
                txtRemark.Value = dt.Rows[0]["remark"].ToString();
                txtRemarkForAdmin.Value = PublicFuction.CNullToStr(dt.Rows[0]["remarkForAdmin"]);
                BindMemberInfo(dt.Rows[0]["MemberId"].ToString());
                litAuditInfo.Text = GetAuditHtml(dt.Rows[0]);
                litAgency.Text = GetAgencyHtml(dt.Rows[0]["agencyId"].ToString(), dt.Rows[0]["resourceId"].ToString());
            }
            // Runs whether or not a registration row was found.
            BindDataSquareType();

            MemberId = dt.Rows[0]["MemberId"].ToString();
        }

        /// <summary>
        /// Loads the member by ID and binds the table to exactly one of the two FormViews.
        /// MemberType "1" binds fvMemberC and hides fvMember; any other type does the reverse.
        /// </summary>
        private void BindMemberInfo(string memberId)
        {
            Member dm = new Member();
           DataTable dt = dm.Query(" and  a.id=" + memberId);
            MemberType = dt.Rows[0]["MemberType"].ToString();
            if (MemberType == "1")
            {
                fvMemberC.DataSource = dt;
                fvMemberC.DataBind();
                fvMember.Visible = false;
              
            }
            else
            {
                fvMember.DataSource = dt;
                fvMember.DataBind();
                fvMemberC.Visible = false;
            }
        }
        /// <summary>
        /// Turns a level code into its display label. "2" and "3" get their own labels; "1" and
        /// every other value, including null, return the first-level label.
        /// </summary>
        public string GetLevelName(string level)
        {
            switch (level)
            {
                case "1":
                    return "一级";
                case "2":
                    return "二级";
                case "3":
                    return "三级";
                default:
                    return "一级";
            }
        }

        /// <summary>
        /// Builds the rows of the audit form. The client reads its inputs by id or name: hotel
        /// dates, invoice head, payment mode, receipt way, book purchase and book pickup way, and
        /// student type. Invoice details are added only when RegType is 0. Hidden hotel and meal
        /// radios close the form. Each radio group is pre-checked from the matching column of the
        /// registration row.
        /// </summary>
        private string GetAuditHtml(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            string billHead = dr["BillHead"].ToString();
            // Falls back to the member's name for the invoice head when BillHead is empty and
            // RegType is 3. Example: an empty BillHead and a MemberName of "Li Hua" pre-fill the
            // box with "Li Hua"; for any other RegType the box stays empty.
            if ((billHead == null || billHead == "") && RegType == 3)
                billHead = MemberName;
            sb.AppendLine("<tr >");  
              sb.AppendLine("<td class=\"row5\">入住时间</td>");
                // Both dates go through CDateToStr before being placed into the two date inputs
                // built by GetHotelDate.
                sb.AppendLine("<td class=\"row6\"><div id='divHotelDate' >" + GetHotelDate(PublicFuction.CDateToStr(dr["InDate"]), PublicFuction.CDateToStr(dr["OutDate"])) + "</div></td>");
                sb.AppendLine("<td class=\"row5\">发票抬头</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine("     <input type=\"text\" id=\"txtBillHead\" style='width:300px;' value=\"" + System.Web.HttpUtility.HtmlEncode(billHead) + "\" />");
                sb.AppendLine("</td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("<tr><td colspan=\"4\" class=\"LINE\"></td></tr>");
            sb.AppendLine("<tr>");
             sb.AppendLine("<td class=\"row5\">支付方式</td>");
                sb.AppendLine("<td class=\"row6\">");
                // Each payment-mode radio is checked only when PayMode equals its value, 1 to 4. A
                // value outside that range leaves all four unchecked.
                sb.AppendLine("<input type=\"radio\" id=\"PayMode_1\" class=\"Null\" value='1'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"PayMode_1\">现金</label>");
                sb.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" value='2'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"PayMode_2\">支票</label>");
                sb.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" value='3'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + "><label for=\"PayMode_3\">汇款</label>");
                sb.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" value='4'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label for=\"PayMode_4\">银行转账</label>");
                sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\">收据领取方式 </td>");
                // An empty disabled argument keeps the receipt-way radios editable.
                sb.AppendLine("<td class=\"row6\">" + GetReceiveReceiptWay(dr["ReceiveReceiptWay"].ToString(),"") + "</td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("<tr><td colspan=\"4\" class=\"LINE\"></td></tr>");
            sb.AppendLine("<tr>");
            sb.AppendLine("<td class=\"row5\">是否购买教材</td>");
            sb.AppendLine("<td class=\"row6\">");
            sb.AppendLine("<input type=\"radio\" id=\"rdBuyBook_1\" value='1' class=\"Null\" name=\"rdBuyBook\" onclick='ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_1\">是</label>");
            sb.AppendLine("<input type=\"radio\" id=\"rdBuyBook_2\" value='2' class=\"Null\" name=\"rdBuyBook\" onclick='ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_2\">否</label>");
            sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\">领取教材方式</td>");
                // The book-pickup block starts hidden when BuyBook is "2". Clicking either BuyBook
                // radio calls ShowReceiveWay in the page's script.
                sb.AppendLine("<td class=\"row6\"><div id='divReceiveBookWay'" + (dr["BuyBook"].ToString().Equals("2") ? " style=\"display:none\" " : "") + " >" + GetReceiveBookWay(dr["ReceiveBookWay"].ToString(), "") + "</div></td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("<tr >");
            
            sb.AppendLine("<td class=\"row5\">考生类型</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine("     <input type=\"radio\" id=\"rdoStudentType_1\" class=\"Null\" value='1'  name=\"rdoStudentType\" " + (dr["StudentType"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdoStudentType_1\">新考生</label>");
                sb.AppendLine("     <input type=\"radio\" id=\"rdoStudentType_2\" class=\"Null\" value='2'  name=\"rdoStudentType\" " + (dr["StudentType"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdoStudentType_2\">老考生</label>");
                sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\"></td>");
                sb.AppendLine("<td class=\"row6\"></td>");
            sb.AppendLine("</tr>");
            // The invoice detail inputs are emitted only for RegType 0. Their ids, BillType,
            // BillBank, BillCredit, billtaxpayer, BillPhone and BillAddress, match the parameters
            // of AlterFeeInfo, which saves them.
            if (RegType == 0)
            {
                sb.AppendLine("<tr>");
                sb.AppendLine("<td class=\"row5\">发票类型</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine("<input type=\"radio\" id=\"BillType_1\" value='0' class=\"Null\" name=\"BillType\"  " + (dr["BillType"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"BillType_1\">增值税普通发票</label>");
                sb.AppendLine("<input type=\"radio\" id=\"BillType_2\" value='1' class=\"Null\" name=\"BillType\"  " + (dr["BillType"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"BillType_2\">增值税专用发票</label>");
                sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\">开户行</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine(" <input type=\"text\" id=\"BillBank\" style='width:300px;' value='" + dr["BillBank"] + "' />");
                sb.AppendLine("</td>");
                sb.AppendLine("</tr>");
                sb.AppendLine("<tr>");
                sb.AppendLine("<td class=\"row5\">帐号</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine(" <input type=\"text\" id=\"BillCredit\" style='width:300px;' value='" + dr["BillCredit"] + "' />");
                sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\">纳税人识别号</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine(" <input type=\"text\" id=\"billtaxpayer\" style='width:300px;' value='" + dr["billtaxpayer"] + "' />");
                sb.AppendLine("</td>");
                sb.AppendLine("</tr>");
                sb.AppendLine("<tr>");
                sb.AppendLine("<td class=\"row5\">座机</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine(" <input type=\"text\" id=\"BillPhone\" style='width:300px;' value='" + dr["BillPhone"] + "' />");
                sb.AppendLine("</td>");
                sb.AppendLine("<td class=\"row5\">地址</td>");
                sb.AppendLine("<td class=\"row6\">");
                sb.AppendLine(" <input type=\"text\" id=\"BillAddress\" style='width:300px;' value='" + dr["BillAddress"] + "' />");
                sb.AppendLine("</td>");
                sb.AppendLine("</tr>");
            }
            sb.AppendLine("<tr >");
            // The hotel and meal cells are hidden with display:none, but their radios are still in
            // the form, so client script can read rdIsHotel and rdIsMeal.
            sb.AppendLine("<td class=\"row5\" style='display:none'>是否住宿</td>"); 
                sb.AppendLine("<td class=\"row6\" style='display:none'>");
                sb.AppendLine("<input type=\"radio\" id=\"rdIsHotel_1\" value='1' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_1\">单人间</label>");
                sb.AppendLine("<input type=\"radio\" id=\"rdIsHotel_2\" value='2' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_2\">双人间</label>");
                sb.AppendLine("<input type=\"radio\" id=\"rdIsHotel_0\" value='0' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_0\">不住宿</label>");
                sb.AppendLine("</td>");
            sb.AppendLine("<td class=\"row5\" style='display:none'>是否用餐</td>");
                sb.AppendLine("<td class=\"row6\" style='display:none'>");
                sb.AppendLine("     <input type=\"radio\" id=\"rdIsMeal_1\" value='1' class=\"Null\" name=\"rdIsMeal\"   " + (dr["IsMeal"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsMeal_1\">用餐</label>");
                sb.AppendLine("     <input type=\"radio\" id=\"rdIsMeal_0\" value='0' class=\"Null\" name=\"rdIsMeal\"   " + (dr["IsMeal"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsMeal_0\">不用餐</label>");
                sb.AppendLine("</td>");
            sb.AppendLine("</tr>");

            return sb.ToString();
        }
        /// <summary>
        ///酒店日期
        /// </summary>
        /// <param name="inDate"></param>
        /// <param name="outDate"></param>
        /// <returns></returns>
        private string GetHotelDate(string inDate, string outDate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<input type=\"text\" class=\"DTB Wdate\" id=\"txtInDate\" onFocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'txtOutDate\\');}'})\" value=\"" + inDate + "\" />");
            sb.AppendLine("离开时间<input type=\"text\" class=\"DTB Wdate\" id=\"txtOutDate\" onFocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'txtInDate\\');}'})\" value=\"" + outDate + "\" />");
            return sb.ToString();
        }

        /// <summary>
        /// 领取教材方式
        /// </summary>
        /// <param name="checkValue"></param>
        /// <returns></returns>
        private string GetReceiveBookWay(string checkValue,string disabled)
        {
            StringBuilder sb = new StringBuilder();
            SystemParamValue pv = new SystemParamValue();
            DataTable dtReceiveBookWay = pv.queryParam(10601501);
            foreach (DataRow row in dtReceiveBookWay.Rows)
            {
                string ischecked = row["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sb.AppendLine("<input type=\"radio\" id=\"rdReceiveBookWay_" + row["ParamValueID"].ToString() + "\" value='" + row["ParamValueID"].ToString() + "' class=\"Null\""+ disabled + " name=\"rdReceiveBookWay\" " + ischecked + " >");
                sb.AppendLine("<label for=\"rdReceiveBookWay_" + row["ParamValueID"].ToString() + "\">" + row["ParamValueName"].ToString() + "</label>");
            }
            return sb.ToString();
        }
        /// <summary>
        /// 收据领取方式
        /// </summary>
        /// <param name="checkValue"></param>
        /// <returns></returns>
        private string GetReceiveReceiptWay(string checkValue,string disabled)
        {
            StringBuilder sb = new StringBuilder();
            SystemParamValue pv = new SystemParamValue();
            DataTable dtReceiveReceiptWay = pv.queryParam(10601502);
            foreach (DataRow row in dtReceiveReceiptWay.Rows)
            {
                string ischecked = row["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sb.AppendLine("<input type=\"radio\" id=\"rdReceiveReceiptWay_" + row["ParamValueID"].ToString() + "\" value='" + row["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"rdReceiveReceiptWay\" " + ischecked + " >");
                sb.AppendLine("<label for=\"rdReceiveReceiptWay_" + row["ParamValueID"].ToString() + "\">" + row["ParamValueName"].ToString() + "</label>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Looks up the comma-separated agency IDs and names mapped to the resource and passes them
        /// on. When no mapping row exists it passes two empty lists.
        /// </summary>
        private string GetAgencyHtml(string agencyId,string resourceId)
        {
            MemberRegister mr = new MemberRegister();
            DataTable dt = mr.GetReportPrintMap(" and b.id=" + resourceId);
            if (dt.Rows.Count > 0)
            {
                return GetAgencyHtml(agencyId, dt.Rows[0]["agencyIds"].ToString(), dt.Rows[0]["agencyNames"].ToString());
            }
            else
            {
                return GetAgencyHtml(agencyId, "", "");
            }
        }

        /// <summary>
        /// Pairs the agency IDs and names by their index after splitting each list on commas, and
        /// checks the radio whose ID equals agencyId. Example: IDs "3,7", names "A,B" and agencyId
        /// "7" give two radios, with the second checked. Empty lists still split into one empty
        /// element, so one blank radio is produced. The names list needs at least as many entries
        /// as the IDs list.
        /// </summary>
        private string GetAgencyHtml(string agencyId,string agencyIds,string agencyNames)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < agencyIds.Split(',').Length; i++)
            {
                string ischecked = agencyId == agencyIds.Split(',')[i] ? "checked='true'" : "";
                sb.AppendLine("<input id='rdoAgency_" + i + "' name='rdoAgency' type='radio' " +
          "value='" + agencyIds.Split(',')[i] + "' " + ischecked + "  />" + agencyNames.Split(',')[i] + " ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 绑定考试工种
        /// </summary>
        private void BindDataSquareType()
        {
            string sqlQuery =
            "select ParamValueName Label, ParamValue Value from System_ParamValue where ParamTypeID = '30350002' and ParamValue <> '0' order by ParamValue";

            DataTable dt = new DataTable();
            DataSource.Query(sqlQuery, null, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string label = dr["Label"].ToString();
                string value = dr["Value"].ToString();
                string chk = string.Empty;
                if (i == 0)
                {
                    chk = "checked";
                }
                string html =
           "<input type=radio value=" + value + " name=sSquareTypeID id=sSquareTypeID" + value + " "+chk+" ><label for=sSquareTypeID" + value
           + ">" + label + "</label>";
            }
        }

        #region Grid班级
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
       
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sB = new StringBuilder();
            string[] ConditionArr = Condition.Split('$');
            string MemberRegisterId = ConditionArr[0];
            string isEdit = string.Empty;
            if (ConditionArr.Length == 2)
            {
                isEdit = ConditionArr[1];
            }
            int count = 0;
            Condition = " and a.MemberRegisterID =" + long.Parse(MemberRegisterId);
            MemberRegister objRegMember = new MemberRegister();
           DataTable dt = objRegMember.QueryTrainingClass(Condition);
            if (dt != null && dt.Rows.Count > 0) count = dt.Rows.Count;
            Grid objG = new Grid(PageSize, CurrentPage, count);
            sB.Append(objG.GridHead);
            for (int i = objG.BeginRow; i < objG.EndRow; i++)
            {
                sB.Append("<Item>");
               
                // The row checkbox is always rendered checked and disabled; its value is the
                // class-registration ID.
                string disabled = "disabled";
                sB.Append("<ID CLASS=\"Col0\"  WIDTH=\"10px\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                sB.Append("<![CDATA[\n<input type=checkbox checked value='" + dt.Rows[i]["ID"].ToString() + "'" + disabled + " ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                sB.Append("\n]]></ID>");
                sB.Append("<ID CLASS=\"Col0\" WIDTH=\"10px\" ><![CDATA[\n");
                sB.Append((i + 1).ToString());
                sB.Append("\n]]></ID>");
                sB.Append("<TrainingClassName WIDTH=\"120px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                sB.Append(dt.Rows[i]["TrainingClassName"].ToString());
                sB.Append("\n]]></TrainingClassName>");
                sB.Append("<RegisterEndDateContent WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["RegisterEndDateContent"].ToString());
                sB.Append("\n]]></RegisterEndDateContent>");
                sB.Append("<StudyDate WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["StudyDate"].ToString());
                sB.Append("\n]]></StudyDate>");
                sB.Append("<StudyPlace WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["StudyPlace"].ToString());
                sB.Append("\n]]></StudyPlace>");
                sB.Append("<Amount CLASS=\"ColR\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["Amount"].ToString());
                sB.Append("\n]]></Amount>");

                sB.Append("<ShouldBalance><![CDATA[\n");
                // The hidden hidId carries the record ID so client code can match the four fee
                // boxes in the same row. These ids repeat in every row, so rows must be told apart
                // by position.
                sB.Append("<input id=\"hidId\" type=\"hidden\" Value=\"" + dt.Rows[i]["ID"].ToString() + "\" />");

                sB.Append("报名费<input id=\"txtRegisterFee\" type=\"text\" style=\"width:40px\"  value=\"" + dt.Rows[i]["RegisterFee"].ToString() + "\" /><br/>");
                sB.Append("住宿费<input id=\"txtHotelFee\" type=\"text\" style=\"width:40px\"  value=\"" + dt.Rows[i]["HotelFee"].ToString() + "\" /><br/>");
                sB.Append("住宿人员餐费<input id=\"txtHotelMealsFee\" type=\"text\" style=\"width:40px\"  value=\"" + dt.Rows[i]["HotelMealsFee"].ToString() + "\" /><br/>");
                sB.Append("非住宿餐费<input id=\"txtLunchFee\" type=\"text\" style=\"width:40px\"  value=\"" + dt.Rows[i]["lunchFee"].ToString() + "\" />");
                sB.Append("\n]]></ShouldBalance>");


                // The second ShouldBalance cell shows the stored total, as read-only text, beside
                // the editable breakdown.
                sB.Append("<ShouldBalance CLASS=\"ColC\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["ShouldBalance"].ToString());
                sB.Append("\n]]></ShouldBalance>");


                sB.Append("<MemberName WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["MemberName"].ToString());
                sB.Append("\n]]></MemberName>");
                sB.Append("<Remark WIDTH=\"100px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["Remark"].ToString());
                sB.Append("\n]]></Remark>");
                sB.Append("<Action CLASS=\"ColR\"><![CDATA[\n");
                // The delete link passes the class-registration ID to the page's Delete script.
                // The Delete AjaxMethod below removes such records through
                // DeleteRegisterTrainingClass.
                sB.Append("<a href=\"#\" onclick=\"javascript:Delete(this,'" + dt.Rows[i]["ID"].ToString() + "');\" >删除</a>");

                if (isEdit == "1") {
                    sB.Append("<a href=\"#\" onclick=\"javascript:Grid.Edit(" + dt.Rows[i]["ID"].ToString() + ");\" >编辑学员</a>");
                }
                

                sB.Append("\n]]></Action>");
                sB.Append("</Item>");
            }
            sB.Append("</TABLE>");
            return GlobalObject.escape(sB.ToString());
        }

        #endregion
        #region grid学员
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridMember(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sB = new StringBuilder();
            int count = 0;
            Member objMember = new Member();
          // Condition goes through long.Parse and back to a string, so only a normalised number
          // reaches the query. Example: "0042" is queried as "42".
          DataTable dt = objMember.QueryByMemberRegisterID(long.Parse(Condition).ToString());
            if (dt != null && dt.Rows.Count > 0) count = dt.Rows.Count;
            Grid objG = new Grid(PageSize, CurrentPage, count);
            sB.Append(objG.GridHead);
            // Declared outside the loop but reassigned for every row before it is used, so no
            // value carries over between students.
            int meals = 0;
            for (int i = objG.BeginRow; i < objG.EndRow; i++)
            {
                sB.Append("<Item>");
                sB.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                sB.Append((i + 1).ToString());
                sB.Append("\n]]></ID>");
                sB.Append("<TrainingClassName WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                sB.Append(dt.Rows[i]["MemberName"].ToString());
                sB.Append("\n]]></TrainingClassName>");
                sB.Append("<RegisterEndDateContent WIDTH=\"80px\" CLASS=\"WordWarp\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["CardID"].ToString());
                sB.Append("\n]]></RegisterEndDateContent>");
                sB.Append("<JobTitle WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                // A JobTitle of "0" shows the free-text OtherJobTitle; any other code shows
                // JobTitleName.
                sB.Append(dt.Rows[i]["JobTitle"].ToString().Equals("0") ? dt.Rows[i]["OtherJobTitle"].ToString() : dt.Rows[i]["JobTitleName"].ToString());
                sB.Append("\n]]></JobTitle>");
                sB.Append("<Mobile WIDTH=\"100px\"><![CDATA[\n");
                sB.Append(dt.Rows[i]["Mobile"].ToString());
                sB.Append("\n]]></Mobile>");
                sB.Append("<Phone WIDTH=\"100px\" ><![CDATA[\n");
                sB.Append(dt.Rows[i]["Phone"].ToString());
                sB.Append("\n]]></Phone>");
                sB.Append("<hotel><![CDATA[\n");
                sB.Append(GetIsHotelHtml(dt.Rows[i]["ID"].ToString(), dt.Rows[i]["Is_Hotel"].ToString()));
                sB.Append("\n]]></hotel>");



                // The meal column is left out entirely when RegType is 1.
                if (RegType != 1)
                {
                    meals = PublicFuction.CNullToInt(dt.Rows[i]["MealsCount"]);
                    sB.Append("<meal><![CDATA[\n");
                    // When MealsCount is above 0, the single meal select is hidden and one
                    // checkbox per meal is added instead. Example: MealsCount 3 with Meals_Str
                    // "101" gives meals 1 and 3 checked and meal 2 unchecked.
                    sB.Append(GetIsMealHtml(dt.Rows[i]["ID"].ToString(), dt.Rows[i]["Is_Meal"].ToString(), (meals > 0 ? " style='display:none' " : "")));
                    if (meals > 0)
                    {
                        sB.Append(GetMealCheckHtml(meals, dt.Rows[i]["ID"].ToString(), dt.Rows[i]["Meals_Str"].ToString(), ""));
                    }
                    sB.Append("\n]]></meal>");
                }
                
                sB.Append("<op><![CDATA[\n");
                sB.Append("\n]]></op>");
                sB.Append("</Item>");
            }
            sB.Append("</TABLE>");
            return GlobalObject.escape(sB.ToString());
        }
        /// <summary>
        /// 是否住宿可选项
        /// </summary>
        /// <param name="id">记录ID</param>
        /// <param name="val">当前选择的值</param>
        /// <returns></returns>
        private string GetIsHotelHtml(string id, string val)
        {
            string str = "<select id='sltIs_Hotel' name='Is_Hotel' MID='" + id + "' >" +
                "<option value=1 " + (val == "1" ? " selected=true " : "") + " >单人间</option> <option value=2 " + (val == "2" ? " selected=true " : "") + ">双人间</option> <option value=0 " + (val == "0" ? " selected=true " : "") + ">不住</option></select>";
            return str;
        }

        /// <summary>
        /// Builds a meal select with options 1 and 0. disp is inserted into the tag as written, for
        /// example a display:none style when per-meal checkboxes replace the select.
        /// </summary>
        private string GetIsMealHtml(string id, string val, string disp)
        {
            string str = "<select id='sltIs_Meal' name='Is_Meal' MID='" + id + "' " + disp + " >" +
                "<option value=1 " + (val == "1" ? " selected=true " : "") + " >用餐</option> <option value=0 " + (val == "0" ? " selected=true " : "") + ">不用餐</option></select>";
            return str;
        }
        /// <summary>
        /// 多餐选项
        /// </summary>
        /// <param name="count">餐次数</param>
        /// <param name="id">记录id</param>
        /// <param name="vals">VAL串</param>
        /// <returns></returns>
        private string GetMealCheckHtml(int count, string id, string vals,string disa)
        {
            string hand = "";
            string chect = "";
            for (int i = 0; i < count; i++)
            {
                chect = ((vals.Length > i && vals.Substring(i, 1) == "1") ? "checked=true" : "");
                hand = hand + "<input type=checkbox  name=cbxMealsStr_" + id + " value=" + i + " "+chect+"  " + disa+">餐" + (i + 1) + " ";
            }
            return hand;
        }
        #endregion

        #region 

        /// <summary>
        /// 审核
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Audit(string id, string status, string remark,string remarkForAdmin, string registerId, string BuyBook, string ReceiveBookWay, string isHotel, string inDate, string outDate, int isMeal, int PayMode, string ReceiveReceiptWay,long agencyId,int studentType, string GridUpdate, string billHead,string isHotelSaveStr)
        {
            MemberRegister objMemberRegister = new MemberRegister();
            ReturnCode rc = objMemberRegister.AuditMemberRegister(id, status, remark, remarkForAdmin, registerId, BuyBook, ReceiveBookWay, isHotel, inDate, outDate, isMeal, PayMode, ReceiveReceiptWay, agencyId, studentType, billHead,GridUpdate,"","","");


             //更新学员是否住宿
            Audit_UpdateIsHotel(id, isHotelSaveStr);
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }

        /// <summary>
        /// 修改发票信息
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string AlterFeeInfo(string BillType, string BillBank, string BillCredit,string billtaxpayer, string BillPhone, string BillAddress, string id)
        {
            string sql = "update Register_MemberRegister set BillType=@BillType,BillBank=@BillBank,BillCredit=@BillCredit,billtaxpayer=@billtaxpayer,BillPhone=@BillPhone,BillAddress=@BillAddress";
            sql += "  where id =@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@BillType", SqlDbType.NVarChar, 4000, BillType ?? "");
            param.addParameter("@BillBank", SqlDbType.NVarChar, 4000, BillBank ?? "");
            param.addParameter("@BillCredit", SqlDbType.NVarChar, 4000, BillCredit ?? "");
            param.addParameter("@billtaxpayer", SqlDbType.NVarChar, 4000, billtaxpayer ?? "");
            param.addParameter("@BillPhone", SqlDbType.NVarChar, 4000, BillPhone ?? "");
            param.addParameter("@BillAddress", SqlDbType.NVarChar, 4000, BillAddress ?? "");
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            ReturnCode rc = DataSource.Execute(sql, param);
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }
        /// <summary>
        /// 更新学员是否住宿
        /// </summary>
        /// <param name="id"></param>
        /// <param name="saveStr"></param>
        private void Audit_UpdateIsHotel(string id, string saveStr)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, id);
            param.addParameter("@SaveStr", SqlDbType.NVarChar, 4000, saveStr);
            DataSource.RunProc("Register_TrainingClassStudent_UpdateIsHotel", param);
        }

        /// <summary>
        /// 判断注册号是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <param name="RegisterID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string ExistRegisterID(string id, string RegisterID)
        {
            return new MemberRegister().ExistRegisterID(id, RegisterID).ToString();
        }

        /// <summary>
        /// 删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string Id)
        {
            MemberRegister objMemberRegister = new MemberRegister();
            ReturnCode rc = objMemberRegister.DeleteRegisterTrainingClass(Id);
            return GlobalObject.escape(rc.Code + "#" + rc.Summary);
        }

        /// <summary>
        /// 获取会议证明类型的名字
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public string GetCertificateName(string val)
        {
            if (val == "0")
            {
                return "";
            }
            DataTable dt = new TrainingClass().GetCertificate();
            DataRow[] rs = dt.Select("ParamValue=" + val);
            if (rs.Length > 0)
            {
                return rs[0]["ParamValueName"].ToString();
            }
            else
            {
                return "";
            }
        }
        #endregion
    }
}
