/*
 * Backs a registration audit page: on first load it reads the registration ID from the query
 * string, keeps it in session, and fills the page controls with a summary table, the member form,
 * an audit form built as HTML, agency radio buttons, contact fields and a hotel dropdown. The
 * AjaxPro methods serve the client-side grids (invoices, training classes, members, hotel
 * availability) as percent-escaped markup that Grid pages from a DataTable. Other AjaxPro methods
 * save audits, invoices, bill details and hotel flags, or delete registrations, and most of them
 * return "Code#Summary". Audit runs three writes in a fixed order, and only a failed hotel-day
 * rewrite replaces the audit's own result.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterAudit_norsalix : BasePage
    {
        #region 变量定义
        /// <summary>
        /// Public page fields are set only inside FillDataToCtrl, which runs on the first load
        /// only, so on postbacks and AjaxPro calls they keep their initial values. This one is
        /// assigned last, from the registration row's MemberId.
        /// </summary>
        public string MemberId = string.Empty;
        public string MemberTyfvMemberCpe = string.Empty;
        /// <summary>
        /// Copied from the registration row's TrainingClassType column in FillDataToCtrl.
        /// </summary>
        public string TrainingClassType = string.Empty;
        /// <summary>
        /// Shared instance, used only by FillDataToCtrl to read the class's hotel places. Every
        /// other method creates its own Meeting_MemberRegister.
        /// </summary>
        private Meeting_MemberRegister bll = new Meeting_MemberRegister();//培训班学员
        #endregion

        #region 初始化

        /// <summary>
        /// HotelID of the first saved hotel row for this registration. It is set only when the
        /// class has active hotels and the registration has saved rows, and is null otherwise.
        /// </summary>
        protected string HotelVal ;
        /// <summary>
        /// Option list that starts with value 0 (not staying), followed by one option per active
        /// hotel of the class. It stays null when the class has no active hotels.
        /// </summary>
        protected string HotelHtml ;
        /// <summary>
        /// Filled by BindMemberInfo. The value "1" selects the fvMemberC form view, and any other
        /// value selects fvMember.
        /// </summary>
        protected string MemberType;

        //培训班ID
        protected string TrainingClassID;
        //当前学员
        public string MemberName = string.Empty;
        
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, before the IsPostBack check.
            // The client proxies for this page's AjaxMethods and for those of the two other page
            // types therefore always exist.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterAudit_norsalix));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterAudit));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.RegisterManager.StudentEdit));
            try
            {
                // Controls are filled only on the first load, so the fields above are not filled
                // again on postbacks.
                if (!Page.IsPostBack)
                {
                    FillDataToCtrl();
                }
            }
            catch (Exception Err)
            {
                // Any exception thrown while filling the controls is shown to the user as a popup
                // message and does not fail the request.
                PublicFuction.PopMsg(Err.Message);
            }
        }
        #endregion

        #region 逻辑

        /// <summary>
        /// Builds the two invoice-type options. "1" selects the option with value 1, and any other
        /// input, including an empty string, selects value 0: for example "0" or "" selects the
        /// first option.
        /// </summary>
        private string GetBillType(string BillType) {
            StringBuilder Strb = new StringBuilder();
            Strb.Append("<option value=0 "+(BillType=="1"?"":"selected")+">增值税普通发票</option>");
            Strb.Append("<option value=1 "+(BillType=="1"?"selected":"")+">增值税专用发票</option>");
            return Strb.ToString();
        }
        /// <summary>
        /// 保存发票
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveInvoice(string MemberRegisterTrainingClassID, string students)
        {
            // Passes both strings on unchanged. Unlike most of the methods below, the
            // "Code#Summary" result is returned without escaping.
            ReturnCode Code = new Meeting_TrainingClassStudent().SaveInvoices(MemberRegisterTrainingClassID, students);
            return Code.Code + "#" + Code.Summary;
        }
        /// <summary>
        /// 显示发票
        /// </summary>
        /// <param name="Condition">报名ID</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridInvoice(int PageSize, int CurrentPage, string Condition)
        {
            // Condition is the registration ID and must parse as a long, because long.Parse throws
            // on empty or non-numeric text.
            DataTable Dt = new Meeting_MemberRegister().QueryInvoiceByRegID(long.Parse(Condition),1);
           
            StringBuilder Str = new StringBuilder();
            int RecordCount = 0;
            // The count stays 0 when the table is null or empty. Grid takes the total and supplies
            // the header and the BeginRow..EndRow window of the requested page, and only rows
            // inside that window are emitted.
            if (Dt != null && Dt.Rows.Count > 0) RecordCount = Dt.Rows.Count;
            Grid Grid = new Grid(PageSize, CurrentPage, RecordCount);
            Str.Append(Grid.GridHead);
            //内容
            for (int i = Grid.BeginRow; i < Grid.EndRow; i++)
            {
                Str.Append("<Item>");
                //选项框
                Str.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // The row number is i + 1, and i indexes the whole table, so numbering continues
                // across pages: the first row of page 2 with 10 rows per page shows 11.
                Str.Append("<input type=\"hidden\" id=\"ID\" name=\"ID\" Value=\"" + Dt.Rows[i]["ID"].ToString() + "\" />" + (i + 1).ToString());
                Str.Append("\n]]></ID>");
                
                //开票类型
                Str.Append("<BillType><![CDATA[\n");
                // The current BillType picks the selected option through GetBillType.
                Str.Append("<select id=\"sltBillType\" name=\"BillType\"  style=\"width:100px;\">"+GetBillType(Dt.Rows[i]["BillType"].ToString())+"</select>");
                Str.Append("\n]]></BillType>");

                //发票名称
                Str.Append("<TrainingClassName WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                // Text values are HTML-encoded before they go into the value attribute. The MID
                // attribute carries the invoice row ID next to the company-name input.
                Str.Append("<input type=\"text\" name=\"BillCompanyName\"  MID=\"" + Dt.Rows[i]["ID"].ToString() + "\" style=\"width:60px;\" value=\"" + HttpUtility.HtmlEncode(Dt.Rows[i]["BillCompanyName"].ToString()) + "\"  ><span class=\"red\">*</span>");
                Str.Append("\n]]></TrainingClassName>");
                //纳税人识别号
                Str.Append("<BillTaxpayer><![CDATA[\n");
                Str.Append("<input type=\"text\" name=\"BillTaxpayer\" style=\"width:100px;\" value=\"" + HttpUtility.HtmlEncode(Dt.Rows[i]["BillTaxpayer"].ToString()) + "\">");
                Str.Append("\n]]></BillTaxpayer>");
                //参会人数
                Str.Append("<BillPeopleNum><![CDATA[\n");
                Str.Append("<input type=\"text\" name=\"BillPeopleNum\"  style=\"width:100px;\" value=\"" + HttpUtility.HtmlEncode(Dt.Rows[i]["BillPeopleNum"].ToString()) + "\">");
                Str.Append("\n]]></BillPeopleNum>");
                //发票金额
                Str.Append("<BillMoney><![CDATA[\n");
                Str.Append("<input type=\"text\" name=\"BillMoney\"  style=\"width:100px;\" value=\"" + HttpUtility.HtmlEncode(Dt.Rows[i]["BillMoney"].ToString()) + "\">");
                Str.Append("\n]]></BillMoney>");
                //邮箱
                Str.Append("<BillMail><![CDATA[\n");
                Str.Append("<input type=\"text\" name=\"BillMail\"  style=\"width:100px;\" value=\"" + HttpUtility.HtmlEncode(Dt.Rows[i]["BillMail"].ToString()) + "\">");
                Str.Append("\n]]></BillMail>");
                //操作
                Str.Append("<op><![CDATA[\n");
                // A row whose BillState is "3" gets no delete link. Every other state, empty
                // included, gets one that passes the row ID.
                if (Dt.Rows[i]["BillState"].ToString() != "3")
                {
                    Str.Append("<a href='javascript:void(0);' onclick='GridStudent.DelInvoice(\"" + Dt.Rows[i]["ID"].ToString() + "\")'>删除</a>");
                }
                Str.Append("\n]]></op>");

                Str.Append("</Item>");
            }
            Str.Append("</TABLE>");
            // The whole markup (Grid head, Item elements, closing TABLE tag) is percent-escaped
            // with JScript escape, so the client has to unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(Str.ToString());
        }

        
        /// <summary>
        /// 获取日期 2014-08-20
        /// </summary>
        public string GetDateStr(Object obj)
        {
            // Null and DBNull both give an empty string.
            if (obj != null && !DBNull.Value.Equals(obj))
            {
                string s = obj.ToString();
                // An 8-character value is read as yyyyMMdd, so "20140820" becomes "2014-08-20".
                // Other text goes to Convert.ToDateTime unchanged, and that call throws when it
                // cannot parse it.
                if (s.Length == 8)
                {
                    s = s.Substring(0, 4) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
                }
                DateTime Dt = Convert.ToDateTime(s);
                // DateTime.MinValue and MaxValue are treated as "no date" and give an empty
                // string.
                if (Dt == DateTime.MaxValue || Dt == DateTime.MinValue) return "";
                return Dt.ToString("yyyy-MM-dd");
            }
            return "";
        }

        /// <summary>
        /// 转换为数字编号，非数字时为0
        /// </summary>
        private static long ToId(string value)
        {
            // Forces caller text into a number before it is joined into SQL condition strings.
            long result;
            // TryParse sets result to 0 when parsing fails, so "abc", "" or null give 0, while
            // "12" gives 12.
            long.TryParse(value, out result);
            return result;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetHotelList( string HotelID,string mid,string tid)
        {
            StringBuilder sb = new StringBuilder();

            // The first fragment limits rows to type 1, class tid and hotel HotelID. The second
            // excludes MemberRegisterID mid. Any non-numeric ID becomes 0 through ToId.
            DataTable dt = new Meeting_MemberRegister().GetHotelList(" and a.type=1  and a.TrainingClassID="+ToId(tid)+" and a.HotelID="+ToId(HotelID), " and b.MemberRegisterID<>" + ToId(mid));


            // Only the first row emits the label cell, and its rowspan equals the total row count,
            // so one cell spans the whole list.
            bool first = false;
         
            foreach (DataRow dr in dt.Rows)
            {
                //日期
                sb.Append("<tr id=\"");
                // The row id is the raw HotelDate value, while the label below shows it formatted
                // by GetDateStr.
                sb.Append(dr["HotelDate"]);
                sb.Append("\">");
                if (!first) sb.Append("<td class=\"row5\" rowspan=\"" + dt.Rows.Count + "\">酒店信息<br />详细列表</td>");
                sb.Append("<td colspan=\"3\">");
                sb.Append("日期：<label name=\"DateRoom\" style=\"color:blue;\" >" + GetDateStr(dr["HotelDate"]) + "</label>&nbsp;&nbsp;");
                sb.Append("标准单人间总数量：<label name=\"SingRoomSum\" style=\"color:blue;width:46px;\" >" + PublicFuction.CNullToInt(dr["SingRoomSum"]) + "</label>");
                // The double-room total is StandRoomSum times 2, and the remaining figure
                // subtracts StandRoom from that doubled value: StandRoomSum 5 and StandRoom 3 show
                // a total of 10 and 7 remaining.
                sb.Append("标准双人间总数量：<label name=\"StandRoomSum\" style=\"color:blue;width:46px;\" >" + (PublicFuction.CNullToInt(dr["StandRoomSum"]) * 2) + "</label>");
                // Remaining singles are SingRoomSum minus SingRoom: 10 and 4 show 6.
                sb.Append("剩余的单人间数量：<label name=\"SingRoomSup\" style=\"color:green;width:46px;\" >" 
                    + (PublicFuction.CNullToInt(dr["SingRoomSum"]) - PublicFuction.CNullToInt(dr["SingRoom"])) 
                    + "</label>");
                sb.Append("剩余的双人间数量：<label name=\"StandRoomSup\" style=\"color:green;width:46px;\" >" + (PublicFuction.CNullToInt(dr["StandRoomSum"]) * 2 - PublicFuction.CNullToInt(dr["StandRoom"])) + "</label>");
                sb.Append("</td>");

                sb.Append("</tr>");
                first = true;
            }
            // An empty table gives an empty string, with no label cell.
            return sb.ToString();
        }
             
        /// <summary>
        /// Fills the controls from a single registration row. TrainingClassID and MemberName are
        /// set before GetAuditHtml runs, because that method reads MemberName.
        /// </summary>
        private void FillDataToCtrl()
        {
            // With no ID parameter the user gets a message and nothing is filled, so all page
            // fields keep their initial values.
            if (Request.QueryString["ID"] == null)
            {
                PublicFuction.PopMsg("传入的参数错误！");
                return;
            }
            // The raw query-string ID is stored in session before the row lookup, so it is kept
            // even when no row matches.
            Session["MemberRegisterID"] = Request.QueryString["ID"].ToString();

            // A non-numeric ID turns into a lookup of a.ID = 0 through ToId.
            DataTable dt = new MemberRegister().Query(" and a.ID = " + ToId(Request.QueryString["ID"].ToString()));
            // When no row is found, nothing else is filled and no message is shown.
            if (dt != null && dt.Rows.Count > 0)
            {
                //培训班ID
                TrainingClassID = dt.Rows[0]["TID"].ToString();

                //当前学员
                MemberName = dt.Rows[0]["MemberName"].ToString();

                //培训班类型
                TrainingClassType = dt.Rows[0]["TrainingClassType"].ToString();

                // The subject, member name and remark are HTML-encoded. The date and the amounts
                // are inserted as stored. The amount due is shown with its four parts:
                // registration, hotel, meals for hotel guests, and meals for others.
                lblContent.InnerHtml = "<table cellspacing=\"1\" cellpadding=\"1\" width=\"100%\" border=\"0\" >" +
                                       "<tr class=\"row6\"  style=\"height:20px;vertical-align:middle;\" >" +
                                       "<td width=\"40%\">报名主题：" + HttpUtility.HtmlEncode(dt.Rows[0]["Content"].ToString()) + "</td>" +
                                       "<td>报 名 者：" + HttpUtility.HtmlEncode(dt.Rows[0]["MemberName"].ToString())+ "</td>" +
                                       "<td>报名时间：" + dt.Rows[0]["RegisterDate"].ToString() + "</td>" +
                                       "</tr>" +

                                       "<tr class=\"row6\" style=\"height:30px;vertical-align:middle;\" >" +
                                       "<td>应收金额：" + dt.Rows[0]["ShouldBalance"].ToString() + "<br/>（报名费" + dt.Rows[0]["RegisterFee"].ToString() + "，住宿费" + dt.Rows[0]["HotelFee"].ToString() + "，住宿人员餐费" + dt.Rows[0]["HotelMealsFee"].ToString() + "，非住宿餐费" + dt.Rows[0]["LunchFee"].ToString() + "）</td>" +
                                       "<td>已收金额：" + dt.Rows[0]["ActuralBalance"].ToString() + "</td>" +
                                       "<td>审核结果：" + HttpUtility.HtmlEncode(dt.Rows[0]["Remark"].ToString()) + "</td>" +
                                       "</tr>" +
                                       "</tr>" +
                                       "</table>";
                // The registration number and the two remarks go into editable inputs that the
                // page posts back for the audit.
                txtRegisterID.Value = dt.Rows[0]["RegisterID"].ToString();
                txtRemark.Value = dt.Rows[0]["remark"].ToString();
                txtRemarkForAdmin.Value = PublicFuction.CNullToStr(dt.Rows[0]["remarkForAdmin"]);
                // Receives the member ID straight from the row, because the MemberId field is only
                // assigned at the end of this method.
                BindMemberInfo(dt.Rows[0]["MemberId"].ToString());
                // Builds the audit form rows. This step needs MemberName, which was set earlier in
                // this method.
                litAuditInfo.Text = GetAuditHtml(dt.Rows[0]);
                // Agency choices come from the resource's report mapping, and the registration's
                // current agencyId is preselected.
                litAgency.Text = GetAgencyHtml(dt.Rows[0]["agencyId"].ToString(), dt.Rows[0]["resourceId"].ToString());

                ContactName.Value = dt.Rows[0]["ContactName"].ToString();
                ContactMobile.Value = dt.Rows[0]["ContactMobile"].ToString();
                CerMailAddr.Value = dt.Rows[0]["CerMailAddr"].ToString();


                //酒店
                DataTable Dt=new Meeting_MemberRegister().GetMHotelList("and type=1 and MemberRegisterID=" + ToId(Request.QueryString["ID"].ToString()));
                // Active places (StateID=1, type 1) for the class, read through the shared bll.
                // The line above reads this registration's saved type-1 hotel rows.
                DataTable hotelDt = bll.GetMeetDPlaces(" and type=1 and StateID=1 and TrainingClassID= " + dt.Rows[0]["TID"].ToString());

                // When the class has no active hotels, hotelInfo is not made visible here and
                // HotelHtml and HotelVal stay null.
                if (hotelDt != null && hotelDt.Rows.Count > 0) {
                    // "Not staying" (value 0) always comes first, ahead of the hotel options.
                    string m_option = "<option value=\"0\"  >不住宿</option>";

                    foreach (DataRow pl in hotelDt.Rows)
                    {
                        // Each hotel adds one option, with HotelID as its value and HotelName as
                        // its text.
                        m_option += string.Format("<option value=\"{0}\"  >{1}</option>", pl["HotelID"], pl["HotelName"]);
                    }

                    HotelHtml = m_option;
                    hotelInfo.Visible = true;

                    // Only the first saved row decides the preselected hotel.
                    if(Dt!=null&&Dt.Rows.Count>0)HotelVal = Dt.Rows[0]["HotelID"].ToString();
                    
                }
                
                BindDataSquareType();
                // Assigned last, after every control has been filled.
                MemberId = dt.Rows[0]["MemberId"].ToString();
            }
        }

        /// <summary>
        /// 绑定学员信息
        /// </summary>
        private void BindMemberInfo(string memberId)
        {
            Member member = new Member();
            DataTable dt = member.Query(" and  a.id=" + memberId);
            // MemberType comes from the first row returned for the member ID.
            MemberType = dt.Rows[0]["MemberType"].ToString();

            // Only one of the two form views is bound and kept visible. Type "1" uses fvMemberC,
            // and everything else uses fvMember.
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
        /// 显示学历名称
        /// </summary>
        public string GetLevelName(string level)
        {
            // "1", "2" and "3" map to their level names. Any other value, null included, falls to
            // the default, which gives the same text as "1".
            switch (level)
            {
                case "1":
                    {
                        return "一级";
                    }
                case "2":
                    {
                        return "二级";
                    }
                case "3":
                    {
                        return "三级";
                    }
                default:
                    return "一级";
            }
        }
        /// <summary>
        /// 获取酒店日期
        /// </summary>
        /// <param name="inDate"></param>
        /// <param name="outDate"></param>
        private string GetHotelDate(string inDate, string outDate, int cid) {
            StringBuilder Str = new StringBuilder();
            DateTime checkInDate = PublicFuction.CStrToDate(inDate);
            // The stay length is the tick difference turned into whole days, plus one: check-in
            // 2014-08-20 and check-out 2014-08-22 give 2 + 1 = 3.
            long TotDays = PublicFuction.CStrToDate(outDate).Ticks - checkInDate.Ticks;
            int Days = new System.TimeSpan(TotDays).Days + 1;

            // The saved type-1 days for registration cid are read once, and then each candidate
            // date is tested against this table in memory.
            DataTable HotelDay = new Meeting_MemberRegister().GetMHotelList("and type=1 and MemberRegisterID=" + cid);

            // The loop starts two days before check-in and ends on check-in plus Days. With the
            // example above it shows Aug 18 through Aug 23, six boxes, one day past the check-out
            // date.
            for (int i = -2; i <= Days; i++)
            {
                string date = checkInDate.AddDays(i).ToString("yyyy-MM-dd");
                string date1 = checkInDate.AddDays(i).ToString("yyyyMMdd");
                // The filter compares HotelDate with the yyyyMMdd number, so a saved day such as
                // 20140820 gets its box checked.
                if (HotelDay.Select("HotelDate=" + date1).Length > 0)
                {
                    // The checkbox value is the yyyyMMdd form and datestr holds the dashed form.
                    // The id uses the loop index, which can be negative, as in HoteDay_-2.
                    Str.AppendLine("<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + date1 + "\" datestr=\"" + date + "\" type=\"checkbox\"  checked/><label for=\"HoteDay_" + i + "\">" + date + "</label> ");
                }
                else
                {
                    Str.AppendLine("<input id=\"HoteDay_" + i + "\" name=\"HoteDay\" value=\"" + date1 + "\" datestr=\"" + date + "\" type=\"checkbox\"  /><label for=\"HoteDay_" + i + "\">" + date + "</label> ");
                }
            }
            // Hidden inputs keep the original check-in and check-out strings under the ids
            // txtInDate and txtOutDate.
            Str.AppendLine("<input type=\"hidden\"  id=\"txtInDate\" value=\"" + inDate + "\" />");
            Str.AppendLine("<input type=\"hidden\"  id=\"txtOutDate\" value=\"" + outDate + "\" />");
            return Str.ToString();
        }
        
        /// <summary>
        /// 生成审核表单
        /// </summary>
        private string GetAuditHtml(DataRow dr)
        {
            StringBuilder str = new StringBuilder();
            string billHeadOrg = dr["BillHead"].ToString();
            if ((billHeadOrg == null || billHeadOrg == "") && BasePage.RegType==3)
                billHeadOrg = MemberName;
            
            str.AppendLine("<tr >");
            str.AppendLine("<td class=\"row5\">入住时间</td>");
            // The training start and end dates become the stay range, and the registration ID
            // selects the saved days.
            str.AppendLine("<td class=\"row6\"><div id='divHotelDate'>" + GetHotelDate(PublicFuction.CDateToStr(dr["TrainingBeginDate"]), PublicFuction.CDateToStr(dr["TrainingEndDate"]), PublicFuction.CNullToInt(dr["ID"])) + "</div></td>");
            str.AppendLine("<td class=\"row5\"></td>");
            str.AppendLine("<td class=\"row6\">");
            str.AppendLine("</td>");
            str.AppendLine("</tr>");

            str.AppendLine("<tr><td colspan=\"4\" class=\"LINE\"></td></tr>");
             
            str.AppendLine("<tr>");
            str.AppendLine("<td class=\"row5\">支付方式</td>");
            str.AppendLine("<td class=\"row6\">");
            // Payment radios use values 1 to 4. A radio is checked only when PayMode equals its
            // value as a string, so an empty value leaves all four unchecked.
            str.AppendLine("<input type=\"radio\" id=\"PayMode_1\" class=\"Null\" value='1'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"PayMode_1\">现金</label>");
            str.AppendLine("<input type=\"radio\" id=\"PayMode_2\" class=\"Null\" value='2'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"PayMode_2\">支票</label>");
            str.AppendLine("<input type=\"radio\" id=\"PayMode_3\" class=\"Null\" value='3'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("3") ? " checked=\"checked\" " : "") + "><label for=\"PayMode_3\">汇款</label>");
            str.AppendLine("<input type=\"radio\" id=\"PayMode_4\" class=\"Null\" value='4'  name=\"PayMode\" " + (dr["PayMode"].ToString().Equals("4") ? " checked=\"checked\" " : "") + "><label for=\"PayMode_4\">银行转账</label>");
            str.AppendLine("</td>");
            str.AppendLine("<td class=\"row5\">收据领取方式 </td>");
            // The receipt options come from system parameters. The empty second argument leaves
            // the inputs enabled.
            str.AppendLine("<td class=\"row6\">" + GetReceiveReceiptWay(dr["ReceiveReceiptWay"].ToString(), "") + "</td>");
            str.AppendLine("</tr>");
            str.AppendLine("<tr><td colspan=\"4\" class=\"LINE\"></td></tr>");

            str.AppendLine("<tr>");
            str.AppendLine("<td class=\"row5\">是否购买教材</td>");
            str.AppendLine("<td class=\"row6\">");
            // Clicking either radio calls the client-side ShowReceiveWay.
            str.AppendLine("<input type=\"radio\" id=\"rdBuyBook_1\" value='1' class=\"Null\" name=\"rdBuyBook\" onclick='ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_1\">是</label>");
            str.AppendLine("<input type=\"radio\" id=\"rdBuyBook_2\" value='2' class=\"Null\" name=\"rdBuyBook\" onclick='ShowReceiveWay(this)' " + (dr["BuyBook"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdBuyBook_2\">否</label>");
            str.AppendLine("</td>");
            str.AppendLine("<td class=\"row5\">领取教材方式</td>");
            // The book-collection block is hidden only when BuyBook is "2". An empty or other
            // value leaves it shown.
            str.AppendLine("<td class=\"row6\"><div id='divReceiveBookWay'"+ (dr["BuyBook"].ToString().Equals("2") ? " style=\"display:none\" " : "") + " >" + GetReceiveBookWay(dr["ReceiveBookWay"].ToString(),"") + "</div></td>");
            str.AppendLine("</tr>");

            str.AppendLine("<tr >");
            str.AppendLine("<td class=\"row5\">考生类型</td>");
            str.AppendLine("<td class=\"row6\">");
            str.AppendLine("     <input type=\"radio\" id=\"rdoStudentType_1\" class=\"Null\" value='1'  name=\"rdoStudentType\" " + (dr["StudentType"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdoStudentType_1\">新考生</label>");
            str.AppendLine("     <input type=\"radio\" id=\"rdoStudentType_2\" class=\"Null\" value='2'  name=\"rdoStudentType\" " + (dr["StudentType"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdoStudentType_2\">老考生</label>");
            str.AppendLine("</td>");
            str.AppendLine("<td class=\"row5\"></td>");
            str.AppendLine("<td class=\"row6\"></td>");
            str.AppendLine("</tr>");

            //发票类型
            if (BasePage.RegType == 0)
            {
                //发票类型
                str.AppendLine("<tr>");
                str.AppendLine("<td class=\"row5\">发票类型</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine("<input type=\"radio\" id=\"BillType_1\" value='0' class=\"Null\" name=\"BillType\"  " + (dr["BillType"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"BillType_1\">增值税普通发票</label>");
                str.AppendLine("<input type=\"radio\" id=\"BillType_2\" value='1' class=\"Null\" name=\"BillType\"  " + (dr["BillType"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"BillType_2\">增值税专用发票</label>");
                str.AppendLine("</td>");
                //开户行
                str.AppendLine("<td class=\"row5\">开户行</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine(" <input type=\"text\" id=\"BillBank\" style='width:300px;' value='" + dr["BillBank"] + "' />");
                str.AppendLine("</td>");
                str.AppendLine("</tr>");
                //帐号
                str.AppendLine("<tr>");
                str.AppendLine("<td class=\"row5\">帐号</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine(" <input type=\"text\" id=\"BillCredit\" style='width:300px;' value='" + dr["BillCredit"] + "' />");
                str.AppendLine("</td>");
                //纳税人识别号
                str.AppendLine("<td class=\"row5\">纳税人识别号</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine(" <input type=\"text\" id=\"billtaxpayer\" style='width:300px;' value='" + dr["billtaxpayer"] + "' />");
                str.AppendLine("</td>");
                str.AppendLine("</tr>");
                //座机
                str.AppendLine("<tr>");
                str.AppendLine("<td class=\"row5\">座机</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine(" <input type=\"text\" id=\"BillPhone\" style='width:300px;' value='" + dr["BillPhone"] + "' />");
                str.AppendLine("</td>");
                //地址
                str.AppendLine("<td class=\"row5\">地址</td>");
                str.AppendLine("<td class=\"row6\">");
                str.AppendLine(" <input type=\"text\" id=\"BillAddress\" style='width:300px;' value='" + dr["BillAddress"] + "' />");
                str.AppendLine("</td>");
                str.AppendLine("</tr>");
            }

            str.AppendLine("<tr >");
            // The hotel and meal cells are rendered but hidden with display:none, and their radios
            // still carry the stored IsHotel and IsMeal values.
            str.AppendLine("<td class=\"row5\" style='display:none'>是否住宿</td>");
            str.AppendLine("<td class=\"row6\" style='display:none'>");
            // IsHotel 1 is a single room, 2 a double room and 0 no stay. Clicking any of them
            // calls the client-side ShowHotelDate.
            str.AppendLine("<input type=\"radio\" id=\"rdIsHotel_1\" value='1' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_1\">单人间</label>");
            str.AppendLine("<input type=\"radio\" id=\"rdIsHotel_2\" value='2' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("2") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_2\">双人间</label>");
            str.AppendLine("<input type=\"radio\" id=\"rdIsHotel_0\" value='0' class=\"Null\" name=\"rdIsHotel\" onclick='ShowHotelDate(this)' " + (dr["IsHotel"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsHotel_0\">不住宿</label>");
            str.AppendLine("</td>");
            str.AppendLine("<td class=\"row5\" style='display:none'>是否用餐</td>");
            str.AppendLine("<td class=\"row6\" style='display:none'>");
            str.AppendLine("     <input type=\"radio\" id=\"rdIsMeal_1\" value='1' class=\"Null\" name=\"rdIsMeal\"   " + (dr["IsMeal"].ToString().Equals("1") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsMeal_1\">用餐</label>");
            str.AppendLine("     <input type=\"radio\" id=\"rdIsMeal_0\" value='0' class=\"Null\" name=\"rdIsMeal\"   " + (dr["IsMeal"].ToString().Equals("0") ? " checked=\"checked\" " : "") + " ><label for=\"rdIsMeal_0\">不用餐</label>");
            str.AppendLine("</td>");
            str.AppendLine("</tr>");
            return str.ToString();
        }

        private string GetHotelDate(string inDate, string outDate)
        { 
            StringBuilder str = new StringBuilder();
            str.AppendLine("<input type=\"text\" class=\"DTB Wdate\" id=\"txtInDate\" onFocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'txtOutDate\\');}'})\" value=\"" + inDate + "\" />");
            str.AppendLine("离开时间<input type=\"text\" class=\"DTB Wdate\" id=\"txtOutDate\" onFocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'txtInDate\\');}'})\" value=\"" + outDate + "\" />");
            return str.ToString();
        }

        /// <summary>
        /// 领取教材方式
        /// </summary>
        private string GetReceiveBookWay(string checkValue,string disabled)
        {
            StringBuilder returnStr = new StringBuilder();
            // Each returned parameter row becomes one radio whose value is ParamValueID, checked
            // when it equals checkValue as a string. The disabled text is appended directly after
            // class="Null", so a caller must include its own leading space, for example "
            // disabled".
            System.Data.DataTable dt = new BelleRia.Ado.SystemParamValue().queryParam(10601501);
            String checkStr;
            foreach (System.Data.DataRow item in dt.Rows)
            {
                checkStr = item["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                returnStr.AppendLine("<input type=\"radio\" id=\"rdReceiveBookWay_" + item["ParamValueID"].ToString() + "\" value='" + item["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"rdReceiveBookWay\" " + checkStr + " >");
                returnStr.AppendLine("<label for=\"rdReceiveBookWay_" + item["ParamValueID"].ToString() + "\">" + item["ParamValueName"].ToString() + "</label>");
            }
            return returnStr.ToString();
        }

        /// <summary>
        /// 收据领取方式
        /// </summary>
        private string GetReceiveReceiptWay(string checkValue, string disabled)
        {
            StringBuilder returnStr = new StringBuilder();
            // Built the same way as the book-collection radios, from a different parameter type
            // and under the radio name rdReceiveReceiptWay.
            System.Data.DataTable dt = new BelleRia.Ado.SystemParamValue().queryParam(10601502);
            String checkStr;
            foreach (System.Data.DataRow item in dt.Rows)
            {
                checkStr = item["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                returnStr.AppendLine("<input type=\"radio\" id=\"rdReceiveReceiptWay_" + item["ParamValueID"].ToString() + "\" value='" + item["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"rdReceiveReceiptWay\" " + checkStr + " >");
                returnStr.AppendLine("<label for=\"rdReceiveReceiptWay_" + item["ParamValueID"].ToString() + "\">" + item["ParamValueName"].ToString() + "</label>");
            }
            return returnStr.ToString();
        }

        private string GetAgencyHtml(string agencyId, string resourceId) {
            // Looks up the report mapping for the resource and takes the comma-separated agency
            // IDs and names from its first row.
            System.Data.DataTable dt = new MemberRegister().GetReportPrintMap(" and b.id="+resourceId);//资源播报单位
            if (dt.Rows.Count > 0)
            {
                return GetAgencyHtml(agencyId, dt.Rows[0]["agencyIds"].ToString(), dt.Rows[0]["agencyNames"].ToString());
            }
            else { 
                return GetAgencyHtml(agencyId,"",""); 
            }
        }

        private string GetAgencyHtml(string agencyId,string agencyIds, string agencyNames)
        {
            StringBuilder str = new StringBuilder();

            // IDs and names are paired by position, so the names list needs at least as many
            // entries as the IDs list. For example, "5,7" with "A,B" gives radio 5 labelled A and
            // radio 7 labelled B, and the one whose value equals agencyId as a string is checked.
            int len = agencyIds.Split(',').Length;
            for (int i = 0; i < len; i++)
            {
                string checkstr = agencyId == agencyIds.Split(',')[i] ? "checked='true'" : "";
                str.AppendLine(
                    "<input id='rdoAgency_" + i + "' name='rdoAgency' type='radio' value='"+agencyIds.Split(',')[i] +"' "+checkstr+"  />"
                        + agencyNames.Split(',')[i]
                    );
            }
            return str.ToString();
        }

        /// <summary>
        /// 绑定方正固定下拉列表
        /// </summary>
        private void BindDataSquareType() {
            // Reads label/value pairs for one parameter type, skips the value '0' and sorts by
            // value.
            string sql = "select ParamValueName Label, ParamValue Value from System_ParamValue where ParamTypeID = '30350002' and ParamValue <> '0' order by ParamValue";
            DataTable dtI = new DataTable();
            BelleRia.DataSource.Query(sql, null, dtI);
 
            for (int i = 0; i < dtI.Rows.Count; i++)
            {
                DataRow row = dtI.Rows[i];
                string Label = row["Label"].ToString();
                string Value = row["Value"].ToString();
                string strChecked = string.Empty;
                // Only the first row gets the checked flag.
                if (i == 0)
                {
                    strChecked = "checked";
                }
                string str = "<input type=radio value=" + Value + " name=sSquareTypeID id=sSquareTypeID" + Value + " " + strChecked + " ><label for=sSquareTypeID" + Value + ">" + Label + "</label>";
            }
        }

        /// <summary>
        /// 显示学员
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // An empty or null condition returns an empty string without querying.
            if (string.IsNullOrEmpty(Condition))
            {
                return "";
            }
            //指定的MemberRegisterID
            StringBuilder Str = new StringBuilder();
            // The condition has the form "regId$act": "42$1" gives registration 42 and act "1",
            // while "42" or "42$1$x" leaves act empty.
            string[] conArry = Condition.Split(new char[] { '$' });
            string regId = conArry[0];
            string act = string.Empty;
            if (conArry.Length == 2)
            {
                act = conArry[1];
            }
            int RecordCount = 0;
            // The incoming text is replaced by a SQL fragment, and the ID is forced to a number
            // through ToId.
            Condition = " and a.MemberRegisterID =" + ToId(regId);
            DataTable Dt = new MemberRegister().QueryTrainingClass(Condition);
            if (Dt != null && Dt.Rows.Count > 0) RecordCount = Dt.Rows.Count;
            Grid Grid = new Grid(PageSize, CurrentPage, RecordCount);
            Str.Append(Grid.GridHead);
            //内容
            for (int i = Grid.BeginRow; i < Grid.EndRow; i++)
            {
                Str.Append("<Item>");
                //选项框
                string thdisabled = "disabled";
                // Each row's checkbox is always rendered checked and disabled, and the row ID sits
                // both in the CID attribute and in the value.
                Str.Append("<ID CLASS=\"Col0\"  WIDTH=\"10px\" CID=\"" + Dt.Rows[i]["ID"].ToString() + "\">");
                Str.Append("<![CDATA[\n<input type=checkbox checked value='" + Dt.Rows[i]["ID"].ToString() + "'" + thdisabled + " ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                Str.Append("\n]]></ID>");
                //序号
                Str.Append("<ID CLASS=\"Col0\" WIDTH=\"10px\" ><![CDATA[\n");
                Str.Append((i + 1).ToString());
                Str.Append("\n]]></ID>");

                //培训班名称
                Str.Append("<TrainingClassName WIDTH=\"120px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                Str.Append(Dt.Rows[i]["TrainingClassName"].ToString());
                Str.Append("\n]]></TrainingClassName>");
                //班级截止报名时间
                Str.Append("<RegisterEndDateContent WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["RegisterEndDateContent"].ToString());
                Str.Append("\n]]></RegisterEndDateContent>");
                //学习时间
                Str.Append("<StudyDate WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["StudyDate"].ToString());
                Str.Append("\n]]></StudyDate>");
                //学习地点
                Str.Append("<StudyPlace WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["StudyPlace"].ToString());
                Str.Append("\n]]></StudyPlace>");
                //费用
                Str.Append("<Amount CLASS=\"ColR\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["Amount"].ToString());
                Str.Append("\n]]></Amount>");

                //报名费修改
                Str.Append("<ShouldBalance><![CDATA[\n");
                // A hidden row ID is followed by four fee inputs prefilled with the row's
                // registration, hotel, hotel-meal and non-hotel meal fees.
                Str.Append("<input id=\"hidId\" type=\"hidden\" Value=\"" + Dt.Rows[i]["ID"].ToString() + "\" />");
                Str.Append("报名费<input id=\"txtRegisterFee\" type=\"text\" style=\"width:40px\"  value=\"" + Dt.Rows[i]["RegisterFee"].ToString() + "\" /><br/>");
                Str.Append("住宿费<input id=\"txtHotelFee\" type=\"text\" style=\"width:40px\"  value=\"" + Dt.Rows[i]["HotelFee"].ToString() + "\" /><br/>");
                Str.Append("住宿人员餐费<input id=\"txtHotelMealsFee\" type=\"text\" style=\"width:40px\"  value=\"" + Dt.Rows[i]["HotelMealsFee"].ToString() + "\" /><br/>");
                Str.Append("非住宿餐费<input id=\"txtLunchFee\" type=\"text\" style=\"width:40px\"  value=\"" + Dt.Rows[i]["lunchFee"].ToString() + "\" />");
                Str.Append("\n]]></ShouldBalance>");

                //应收金额
                Str.Append("<ShouldBalance CLASS=\"ColC\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["ShouldBalance"].ToString());
                Str.Append("\n]]></ShouldBalance>");
                //姓名
                Str.Append("<MemberName WIDTH=\"120px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["MemberName"].ToString());
                Str.Append("\n]]></MemberName>");
                //备注
                Str.Append("<Remark WIDTH=\"100px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["Remark"].ToString());
                Str.Append("\n]]></Remark>");

                //操作
                Str.Append("<Action CLASS=\"ColR\"><![CDATA[\n");
                Str.Append("<a href=\"#\" onclick=\"javascript:Delete(this,'" + Dt.Rows[i]["ID"].ToString() + "');\" >删除</a>");
                // The edit link appears only when act is "1". The delete link is always present.
                if (act == "1") {
                    Str.Append("<a href=\"#\" onclick=\"javascript:Grid.Edit(" + Dt.Rows[i]["ID"].ToString() + ");\" >编辑学员</a>");
                }
                Str.Append("\n]]></Action>");
                
                Str.Append("</Item>");
            }

            Str.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(Str.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridMember(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder Str = new StringBuilder();

            int RecordCount = 0;
            // The condition is forced through ToId and back to text, so a non-numeric value
            // queries registration "0".
            DataTable Dt = new Member().QueryByMemberRegisterID(ToId(Condition).ToString());

            if (Dt != null && Dt.Rows.Count > 0) RecordCount = Dt.Rows.Count;

            Grid Grid = new Grid(PageSize, CurrentPage, RecordCount);
            Str.Append(Grid.GridHead);
            int MealsCount = 0;
            //内容
            for (int i = Grid.BeginRow; i < Grid.EndRow; i++)
            {
                Str.Append("<Item>");
                //选项框
                Str.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                Str.Append("<input type=\"hidden\" id=\"ID\" name=\"ID\" Value=\"" + Dt.Rows[i]["ID"].ToString() + "\" />" + (i + 1).ToString());
                Str.Append("\n]]></ID>");
                //学员名称
                Str.Append("<TrainingClassName WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                Str.Append(Dt.Rows[i]["MemberName"].ToString());
                Str.Append("\n]]></TrainingClassName>");
                //考生编号
                Str.Append("<RegisterEndDateContent WIDTH=\"80px\" CLASS=\"WordWarp\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["CardID"].ToString());
                Str.Append("\n]]></RegisterEndDateContent>");
                if (BasePage.RegType == 6)
                {
                    Str.Append("<ProjectName WIDTH=\"80px\" CLASS=\"WordWarp\"><![CDATA[\n");
                    Str.Append(Dt.Rows[i]["ProjectName"].ToString());
                    Str.Append("\n]]></ProjectName>");
                }
                //职位
                Str.Append("<JobTitle WIDTH=\"80px\" CLASS=\"WordWarp\" ><![CDATA[\n");
                // JobTitle "0" shows the free-text OtherJobTitle. Any other value shows
                // JobTitleName.
                Str.Append(
                    Dt.Rows[i]["JobTitle"].ToString().Equals("0") ?
                     Dt.Rows[i]["OtherJobTitle"].ToString() : Dt.Rows[i]["JobTitleName"].ToString()
                    );
                Str.Append("\n]]></JobTitle>");
                //手机号
                Str.Append("<Mobile WIDTH=\"100px\"><![CDATA[\n");
                Str.Append(Dt.Rows[i]["Mobile"].ToString());
                Str.Append("\n]]></Mobile>");
                //座机号
                Str.Append("<Phone WIDTH=\"100px\" ><![CDATA[\n");
                Str.Append(Dt.Rows[i]["Phone"].ToString());
                Str.Append("\n]]></Phone>");
                //酒店信息
                Str.Append("<hotel><![CDATA[\n");
                // A per-member select preselects the stored Is_Hotel value and carries the member
                // ID in MID.
                Str.Append(GetIsHotelHtml(Dt.Rows[i]["ID"].ToString(), Dt.Rows[i]["Is_Hotel"].ToString()));
                Str.Append("\n]]></hotel>");
                //餐饮信息
                if (BasePage.RegType != 1 && BasePage.RegType != 6)
                {
                    MealsCount = PublicFuction.CNullToInt(Dt.Rows[i]["MealsCount"]);
                    Str.Append("<meal><![CDATA[\n");
                    // When MealsCount is above 0 the meal select is hidden and per-meal checkboxes
                    // follow it. When it is 0 only the select is shown.
                    Str.Append(GetIsMealHtml(Dt.Rows[i]["ID"].ToString(), Dt.Rows[i]["Is_Meal"].ToString(), (MealsCount > 0 ? " style='display:none' " : "")));
                    if (MealsCount > 0)
                    {
                        Str.Append(GetMealCheckHtml(MealsCount, Dt.Rows[i]["ID"].ToString(), Dt.Rows[i]["Meals_Str"].ToString(), ""));
                    }
                    Str.Append("\n]]></meal>");
                }

                //如果是在线教育，一次性显示
                if (BasePage.RegType == 6)
                {
                    Str.Append("<ProjectName WIDTH=\"100px\" ><![CDATA[\n");
                    Str.Append(Dt.Rows[i]["ProjectName"].ToString());
                    Str.Append("\n]]></ProjectName>");
                }

                //如果是新教育网报自学考试
                if (BasePage.RegType == 1)
                {
                    Str.Append("<Age WIDTH=\"100px\" ><![CDATA[\n");
                    Str.Append(Dt.Rows[i]["Age"].ToString());
                    Str.Append("\n]]></Age>");
                    Str.Append("<Education WIDTH=\"100px\" ><![CDATA[\n");
                    Str.Append(Dt.Rows[i]["Education"].ToString());
                    Str.Append("\n]]></Education>");
                }

                //操作
                Str.Append("<op><![CDATA[\n");
                Str.Append("\n]]></op>");
             

                Str.Append("</Item>");
            }

            Str.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(Str.ToString());
        }

        private string GetIsHotelHtml(string id, string val)
        {
            // Stored values 1, 2 and 0 preselect single, double or no stay. Any other value
            // selects none, so the browser shows the first option.
            string str = "<select id='sltIs_Hotel' name='IsHotel' MID='" + id + "' >" +
                        "<option value=1 " + (val == "1" ? " selected=true " : "") + " >单人间</option> " +
                        "<option value=2 " + (val == "2" ? " selected=true " : "") + ">双人间</option> " +
                        "<option value=0 " + (val == "0" ? " selected=true " : "") + ">不住</option></select>";
            return str;
        }
        private string GetIsMealHtml(string id, string val, string disp)
        {
            // The disp text goes straight into the select tag, which GridMember uses to hide the
            // select with a style attribute.
            string str = "<select id='sltIs_Meal' name='Is_Meal' MID='" + id + "' "+disp+" >" +
                        "<option value=1 " + (val == "1" ? " selected=true " : "") + " >用餐</option> " +
                        "<option value=0 " + (val == "0" ? " selected=true " : "") + ">不用餐</option></select>";
            return str;
        }
        private string GetMealCheckHtml(int count, string id, string vals, string disa)
        {
            string str = "";
            string check = "";
            for (int i = 0; i < count; i++)
            {
                // vals holds one flag character per meal. Position i set to '1' checks meal i, and
                // a string shorter than count leaves the rest unchecked: count 3 with "10" checks
                // only meal 1. The values count from 0 and the labels from 1.
                check = (vals.Length>i)&&(vals.Substring(i, 1)=="1") ? "checked=true" : "";
                str += "<input type=checkbox  name=cbxMealsStr_" + id + " value=" + i + " " + check + "  " + disa + ">餐"+(i+1)+" ";
            }
            return str;
        }

        #endregion

        #region 审核不通过

        /// <summary>
        /// 审核 不通过
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Audit(string id, string status, string remark, string remarkForAdmin, string registerId,
            String BuyBook, String ReceiveBookWay, String isHotel, String inDate, String outDate, int isMeal,
            int PayMode, string ReceiveReceiptWay, Int64 agencyId, int studentType, String GridUpdate, String billHead,
            String isHotelSaveStr, String DateList,string TrainingClassID
            , string CerMailAddr,string ContactName,string ContactMobile
            )
        {
            // The steps run in order: the registration audit, then the per-member hotel flags,
            // then the hotel-day rewrite. AuditMemberRegister takes billHead before GridUpdate,
            // the reverse of this method's parameter order.
            MemberRegister member = new MemberRegister();
            ReturnCode Code = member.AuditMemberRegister(id, status, remark, remarkForAdmin, registerId,
                BuyBook, ReceiveBookWay, isHotel, inDate,
                outDate, isMeal, PayMode, ReceiveReceiptWay, agencyId, studentType, billHead, GridUpdate,
                CerMailAddr, ContactName, ContactMobile);
            // The result of the hotel-flag procedure is not checked.
            Audit_UpdateIsHotel(id, isHotelSaveStr);

            // The class ID is passed as updateHotelDay's id and this registration as its
            // registerId. A failure here returns "-1" even when the audit itself succeeded.
            if (!updateHotelDay(DateList, TrainingClassID, id))
                return Microsoft.JScript.GlobalObject.escape("-1#保存酒店入住日期失败！");

            // Without a hotel-day failure the audit's own code and summary are returned, escaped.
            return Microsoft.JScript.GlobalObject.escape(Code.Code + "#" + Code.Summary);
        }

        #region 赛区酒店

        /// <summary>
        /// 保存登录日期及对应的酒店和房间数量
        /// </summary>
        /// <param name="DateList"></param>
        /// <param name="id"></param>
        public bool updateHotelDay(string DateList, string id,string registerId)
        {
            // Any exception, from parsing entries or from the database, makes the method return
            // false.
            try
            {
                ParameterList Param = new ParameterList();
                Param.addParameter("@TrainingClassID", SqlDbType.BigInt, 8, id);
                Param.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, registerId);
                // The delete clears all type-1 days for this class and registration. The inserts
                // appended below run in the same batch, so the saved days are replaced as a whole.
                string sql = "delete Register_Meeting_HotelList where TrainingClassID=@TrainingClassID and type=1 and MemberRegisterID=@MemberRegisterID";
                // DateList holds '#'-separated entries of "date,standRoom,singRoom,hotelId":
                // "20140820,1,0,3#20140821,1,0,3" yields two value tuples.
                string[] datelist = DateList.Split('#');
                // An empty DateList runs only the delete, which clears every saved day.
                if (datelist.Length > 0 && datelist[0].Length > 0)
                {
                    sql += @"   insert into Register_Meeting_HotelList ([TrainingClassID]
                               ,[MemberRegisterID]
                               ,[HotelDate]
                               ,[StandRoom]
                               ,[SingRoom]
                               ,[HotelID]
                               ,[type])
                                 VALUES";
                    int n = 0;
                    foreach (string date in datelist)
                    {
                        string[] datearry = date.Split(',');
                        // Entries with fewer than two fields are skipped. Each entry that is kept
                        // must supply all four fields, which are read by index.
                        if (datearry.Length > 1)
                        {
                            // n advances only for entries that are kept, so the parameter names
                            // stay consecutive: @HotelDate0, @HotelDate1 and so on.
                            sql = sql + "(@TrainingClassID,@MemberRegisterID,@HotelDate" + n + ",@StandRoom" + n + ",@SingRoom" + n + ",@HotelID" + n + ",1),";
                            Param.addParameter("@HotelDate" + n, SqlDbType.BigInt, 8, datearry[0]);
                            Param.addParameter("@StandRoom" + n, SqlDbType.BigInt, 8, datearry[1]);
                            Param.addParameter("@SingRoom" + n, SqlDbType.BigInt, 8, datearry[2]);
                            Param.addParameter("@HotelID" + n, SqlDbType.BigInt, 8, datearry[3]);
                            n++;
                        }
                    }
                    // Removes the trailing comma after the last value tuple.
                    sql = sql.Substring(0, sql.Length - 1);
                }

                // True only when Execute reports a positive Code.
                return DataSource.Execute(sql, Param).Code > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 强制修改学员发票数据，日期 2015-1-4
        /// </summary>
        /// <param name="BillType">开票类型</param>
        /// <param name="BillBank">开户行</param>
        /// <param name="BillCredit">账号</param>
        /// <param name="billtaxpayer">纳税人识别号</param>
        /// <param name="BillPhone">座机</param>
        /// <param name="BillAddress">地址</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string AlterFeeInfo(string BillType, string BillBank, string BillCredit, string billtaxpayer, string BillPhone, string BillAddress, string id)
        {
            // Overwrites six bill columns of one registration row. A null argument is stored as an
            // empty string, and the ID goes in as a BigInt parameter.
            string sql = "update Register_MemberRegister set BillType=@BillType,BillBank=@BillBank"
                + ",BillCredit=@BillCredit,billtaxpayer=@billtaxpayer,BillPhone=@BillPhone"
                + ",BillAddress=@BillAddress";
            sql = sql + "  where id =@id";

            ParameterList Param = new ParameterList();
            Param.addParameter("@BillType", SqlDbType.NVarChar, 4000, BillType ?? "");
            Param.addParameter("@BillBank", SqlDbType.NVarChar, 4000, BillBank ?? "");
            Param.addParameter("@BillCredit", SqlDbType.NVarChar, 4000, BillCredit ?? "");
            Param.addParameter("@billtaxpayer", SqlDbType.NVarChar, 4000, billtaxpayer ?? "");
            Param.addParameter("@BillPhone", SqlDbType.NVarChar, 4000, BillPhone ?? "");
            Param.addParameter("@BillAddress", SqlDbType.NVarChar, 4000, BillAddress ?? "");
            Param.addParameter("@id", SqlDbType.BigInt, 8, id);
            ReturnCode Code = DataSource.Execute(sql, Param);
            return Microsoft.JScript.GlobalObject.escape(Code.Code + "#" + Code.Summary);
        }

        /// <summary>
        /// 关闭修改酒店入住情况
        /// </summary>
        /// <param name="id"></param>
        /// <param name="saveStr"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Audit_UpdateIsHotel(string id, string saveStr)
        {            
            // The registration ID and the save string go unchanged to a stored procedure that
            // interprets them, and its code and summary come back escaped.
            ParameterList Param = new ParameterList();
            Param.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, id);
            Param.addParameter("@SaveStr", SqlDbType.NVarChar, 4000, saveStr);
            ReturnCode Code = DataSource.RunProc("Register_TrainingClassStudent_UpdateIsHotel", Param);
            return Microsoft.JScript.GlobalObject.escape(Code.Code + "#" + Code.Summary);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string ExistRegisterID(string id, string RegisterID)
        {
            // Returns the lookup result converted with ToString, without escaping.
            return new MemberRegister().ExistRegisterID(id, RegisterID).ToString();
        }

        /// <summary>
        /// 删除该报名表
        /// </summary>
        /// <param name="Id"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string Id)
        {
            MemberRegister Member = new MemberRegister();

            // Deletes through the library with the raw Id, and returns the escaped code and
            // summary.
            ReturnCode Code = Member.DeleteRegisterTrainingClass(Id);
            return Microsoft.JScript.GlobalObject.escape(Code.Code + "#" + Code.Summary);
        }

        /// <summary>
        /// 获取方正固定下拉列表的值
        /// </summary>
        /// <param name="val"></param>
        public string GetCertificateName(string val)
        {
            // "0" returns an empty string without querying.
            if (val == "0")
            {
                return "";
            }
            else
            {
                DataTable dt =  new TrainingClass().GetCertificate();
                // val goes unquoted into the DataTable filter, so it must be numeric text. When no
                // row matches, the result is an empty string.
                DataRow[] rows = dt.Select("ParamValue=" + val);
                if (rows.Length > 0)
                {
                    return rows[0]["ParamValueName"].ToString();
                }
                else
                    return "";
            }
        }
        
    }
}
