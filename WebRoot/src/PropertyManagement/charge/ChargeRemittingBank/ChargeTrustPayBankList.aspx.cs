/*
 * Backs a list page of trust-pay bank batches and its AjaxPro calls. Page_Load registers the class
 * for AJAX, records whether the user holds menu right "3035203510", reads BankType from the query
 * string and defaults the creation-date boxes to yesterday and today. Grid takes a '#'-joined
 * filter and runs one parameterised query over the batch records. It slices out the requested page
 * and returns it as escaped XML whose cells hold HTML links calling doDetail, doSend, doDelete and
 * doBatchacp. BiztranSquery, BiztranSend and BiztranDelete pass one batch ID to
 * WyglClass.Charge.ChargeRemittingBank, and send and delete refuse callers without that menu
 * right.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Ado;
using BelleRia.Base;
using System.Text;

namespace WebRoot.PropertyManagement.charge.ChargeRemittingBank
{
    public partial class ChargeTrustPayBankList : BasePage
    {
        /// <summary>
        /// Starts at 1, but Page_Load overwrites it on every request with the parsed BankType query
        /// parameter.
        /// </summary>
        public int BankType = 1;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeTrustPayBankList));
            // Holds 1 when the current user has menu right "3035203510" and 0 otherwise. It is a
            // protected field, so the page markup can read it.
            p3035203510 = new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035203510") ? 1 : 0;
            BankType = PublicFuction.CNullToInt(Request.QueryString["BankType"]);
            // Page_Load has no postback check, so both boxes are reset on every load. They default
            // to yesterday through today, in the yyyy-MM-dd form that the query's date filters
            // compare against.
            this.BeginDate.Value = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            this.EndDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string bindCondition)
        {
            // A zero or negative page size falls back to 20. This also keeps the modulo in the
            // beginIndex calculation from dividing by zero.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client page number is 1-based. It is shifted to 0-based and clamped at zero.
            currentPage = currentPage - 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int totalCount = 0;
            BelleRia.Base.ParameterList param = new BelleRia.Base.ParameterList();
            // bindCondition must have six '#'-separated parts: house ID, creation begin, creation
            // end, update begin, update end and bank type. Fewer parts make a Split index throw.
            // The four date parts are bound as varchar(10).
            param.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(bindCondition.Split('#')[0]));
            param.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(bindCondition.Split('#')[1]));
            param.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(bindCondition.Split('#')[2]));
            param.addParameter("@BeginUpdateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(bindCondition.Split('#')[3]));
            param.addParameter("@EndUpdateDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(bindCondition.Split('#')[4]));
            // A bank-type part that parses to 0 is replaced by 1.
            param.addParameter("@BankType", SqlDbType.Int, 10, PublicFuction.CNullToInt(bindCondition.Split('#')[5]) != 0 ? PublicFuction.CNullToInt(bindCondition.Split('#')[5]) : 1);
            System.Data.DataTable table = new System.Data.DataTable();
            // The derived table a2 counts, per KftID, the detail rows with KStatus 4 as dhp and
            // those with KStatus 3 as yhp. It counts only details of houses whose PrecinctID
            // equals @HouseID. It is left-joined, so batches without such details still appear.
            // Main rows need KStatus >= 0 and must match both @BankType and @HouseID. Creator and
            // updater names come from two left joins on System_Users.
            string strSql = @" select a.*,b.HouseName,u.UserName,u2.UserName as UserName2,a2.dhp,a2.yhp from  Wygl_Charge_KftRemittingBank a with (nolock) 
                left join System_Users u with (nolock) on u.UserID=a.CreateUserID 
                left join System_Users u2 with (nolock) on u2.UserID=a.UpdateUserID 
                left join (select KftID,Sum(case when a.KStatus=4 then 1 else 0 end) dhp,Sum(case when a.KStatus=3 then 1 else 0 end) yhp 
                 from Wygl_Charge_KftRemittingBankDetail a with(nolock) 
                 inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID 
                 where b.PrecinctID=@HouseID group by KftID) a2 on a2.KftID=a.ID 
                 inner join Crm_HouseInfo b with (nolock) 
                 on a.HouseID=b.ID where a.KStatus>=0 and a.BankType=@BankType and a.HouseID=@HouseID ";
            // Each date filter is appended only when its part is non-empty, although all
            // parameters are bound either way. A begin bound compares the datetime column
            // directly, so a yyyy-MM-dd value counts from midnight of that day.
            if (PublicFuction.CNullToStr(bindCondition.Split('#')[1]) != "")
            {
                strSql += " and a.CreateTime>=@BeginDate ";
            }
            if (PublicFuction.CNullToStr(bindCondition.Split('#')[2]) != "")
            {
                // An end bound compares only the first 10 characters of style 120, which is
                // yyyy-mm-dd. A record at any time on the end day itself therefore still matches.
                strSql += " and convert(varchar(10),a.CreateTime,120)<=@EndDate ";
            }
            if (PublicFuction.CNullToStr(bindCondition.Split('#')[3]) != "")
            {
                strSql += " and a.UpdateTime>=@BeginUpdateDate ";
            }
            if (PublicFuction.CNullToStr(bindCondition.Split('#')[4]) != "")
            {
                strSql += " and convert(varchar(10),a.UpdateTime,120)<=@EndUpdateDate ";
            }
            // Sorts by newest submission date, then by newest creation time. The whole ordered
            // result is loaded and paged in memory below.
            strSql += " order by a.SubDate desc, a.CreateTime desc ";
            BelleRia.DataSource.Query(strSql, param, table);
            StringBuilder xmlBuilder = new StringBuilder();
            totalCount = PublicFuction.CNullToInt(table.Rows.Count);
            // Example with 45 rows and pageSize 20: page index 1 starts at row 20. Page index 3
            // would start at 60, past the end, so it snaps to 45 - 45 % 20 = 40 and shows rows 40
            // to 44. With exactly 40 rows, the same snap gives 40 and an empty page. CurrentPage
            // still reports the requested index.
            int beginIndex = currentPage * pageSize > table.Rows.Count ? table.Rows.Count - table.Rows.Count % pageSize : currentPage * pageSize;
            // The page end is clamped to the row count, so a short last page stops at the final
            // row.
            int endIndex = (beginIndex + pageSize) > table.Rows.Count ? table.Rows.Count : (beginIndex + pageSize);
            xmlBuilder.AppendLine("<TABLE>");
            xmlBuilder.AppendLine("<Count>" + totalCount.ToString() + "</Count>");
            xmlBuilder.AppendLine("<PageSize>" + pageSize.ToString() + "</PageSize>");
            xmlBuilder.AppendLine("<CurrentPage>" + currentPage.ToString() + "</CurrentPage>");
            // The checkbox id suffix and RowIndex use i + 1, which is the absolute position in the
            // full result, not the position within the page.
            for (int i = beginIndex; i < endIndex; i++)
            {
                xmlBuilder.AppendLine("<Item>");
                xmlBuilder.AppendLine("<C CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine("<input type=checkbox name=cbx id=cbx" + (i + 1) + "  value=" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + " >");
                xmlBuilder.AppendLine("\n]]></C>");
                xmlBuilder.AppendLine("<RowIndex CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(i + 1));
                xmlBuilder.AppendLine("\n]]></RowIndex>");
                xmlBuilder.AppendLine("<BatNo CLASS=\"ColL\"><![CDATA[\n");
                // The batch number is rendered as a link that calls doDetail with the batch ID as
                // a quoted string.
                xmlBuilder.AppendLine("<a href=\"#\" onclick=\"doDetail('" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + "')\">" + PublicFuction.CNullToStr(table.Rows[i]["BatNo"]) + "</a>");
                xmlBuilder.AppendLine("\n]]></BatNo>");
                xmlBuilder.AppendLine("<TotalNum CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(table.Rows[i]["TotalNum"]));
                xmlBuilder.AppendLine("\n]]></TotalNum>");
                xmlBuilder.AppendLine("<TotalMoney CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(table.Rows[i]["TotalMoney"]));
                xmlBuilder.AppendLine("\n]]></TotalMoney>");
                xmlBuilder.AppendLine("<SubDate CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(table.Rows[i]["SubDate"]));
                xmlBuilder.AppendLine("\n]]></SubDate>");
                xmlBuilder.AppendLine("<KStatus CLASS=\"ColC\"><![CDATA[\n");
                // Status 2 is labelled returned (green), and 3 business in doubt, 0 pending send
                // and 4 failed (red). Any other value, including 1, shows plain awaiting-return
                // text.
                if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 2) xmlBuilder.AppendLine("<span style=\"color:green;\">已回盘</span>");
                else if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 3) xmlBuilder.AppendLine("<span style=\"color:red;\">业务存疑</span>");
                else if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 0) xmlBuilder.AppendLine("<span style=\"color:red;\">待发送</span>");
                else if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 4) xmlBuilder.AppendLine("<span style=\"color:red;\">失败</span>");
                else xmlBuilder.AppendLine("待回盘");
                xmlBuilder.AppendLine("\n]]></KStatus>");
                xmlBuilder.AppendLine("<CreateTime CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToDate(table.Rows[i]["CreateTime"]).ToString("yyyy-MM-dd HH:mm:ss"));
                xmlBuilder.AppendLine("\n]]></CreateTime>");
                xmlBuilder.AppendLine("<UserName CLASS=\"ColC\"><![CDATA[\n");
                xmlBuilder.AppendLine(PublicFuction.CNullToStr(table.Rows[i]["UserName"]));
                xmlBuilder.AppendLine("\n]]></UserName>");
                xmlBuilder.AppendLine("<UpdateTime CLASS=\"ColC\"><![CDATA[\n");
                // Update time and updater name are filled only for status 2. For other statuses
                // the cells are still written but empty, so every Item keeps the same elements.
                if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 2)
                {
                    xmlBuilder.AppendLine(PublicFuction.CNullToDate(table.Rows[i]["UpdateTime"]).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else {
                    xmlBuilder.AppendLine("");
                
                }
                xmlBuilder.AppendLine("\n]]></UpdateTime>");
                xmlBuilder.AppendLine("<UserName2 CLASS=\"ColC\"><![CDATA[\n");
                if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 2)
                {
                    xmlBuilder.AppendLine(PublicFuction.CNullToStr(table.Rows[i]["UserName2"]));
                }
                else {
                    xmlBuilder.AppendLine("");
                
                }
                xmlBuilder.AppendLine("\n]]></UserName2>");
                xmlBuilder.AppendLine("<HPQK CLASS=\"ColC\"><![CDATA[\n");
                // Shown as dhp/yhp, the counts of KStatus-4 and KStatus-3 detail rows from the a2
                // subquery.
                xmlBuilder.AppendLine(PublicFuction.CNullToInt(table.Rows[i]["dhp"]) + "/" + PublicFuction.CNullToInt(table.Rows[i]["yhp"]));
                xmlBuilder.AppendLine("\n]]></HPQK>");
                // Every branch writes a Batchacp cell. Status 0 gets send and delete links, status
                // 4 gets delete only, status 2 gets an empty cell, and any other status gets a
                // return link.
                if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 0|| PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 4)
                {
                    xmlBuilder.AppendLine("<Batchacp CLASS=\"ColC\"><![CDATA[\n");
                    if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) == 0)
                    {
                        xmlBuilder.AppendLine("<a href=\"#\" id=asend" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + " onclick=\"doSend(" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + ")\">发送</a>");
                    }
                    xmlBuilder.AppendLine("<a href=\"#\" id=adelete" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + " onclick=\"doDelete(" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + ")\">删除</a>");
                    xmlBuilder.AppendLine("\n]]></Batchacp>");
                }
                else
                {
                    if (PublicFuction.CNullToInt(table.Rows[i]["KStatus"]) != 2)
                    {
                        xmlBuilder.AppendLine("<Batchacp CLASS=\"ColC\"><![CDATA[\n");
                        // The return link passes doBatchacp the batch ID and the creation date as
                        // yyyy-MM-dd.
                        xmlBuilder.AppendLine("<a href=\"#\" onclick=\"doBatchacp('" + PublicFuction.CNullToStr(table.Rows[i]["ID"]) + "','"+ PublicFuction.CNullToDate(table.Rows[i]["CreateTime"]).ToString("yyyy-MM-dd")+"')\">回盘</a>");
                        xmlBuilder.AppendLine("\n]]></Batchacp>");
                    }
                    else
                    {
                        xmlBuilder.AppendLine("<Batchacp CLASS=\"ColC\"><![CDATA[\n");
                        xmlBuilder.AppendLine("");
                        xmlBuilder.AppendLine("\n]]></Batchacp>");
                    }
                }
                xmlBuilder.AppendLine("</Item>");
            }
            xmlBuilder.AppendLine("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(xmlBuilder.ToString());
        }




        /// <summary>
        /// Dispatches on bank type: 2, 3, 4 and 5 call their numbered TrustPayBack method, and any
        /// other value, including 1, calls the unnumbered one. Each call receives the ID and
        /// BankType. An exception's message is returned in place of the remark, so the caller gets
        /// one escaped string either way.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BiztranSquery(Int64 ID, int BankType)
        {
            WyglClass.Charge.ChargeRemittingBank crm = new WyglClass.Charge.ChargeRemittingBank();
            string remark = "";
            try
            {
                if (BankType == 3)
                {
                    remark = crm.TrustPayBack3(ID, BankType);
                }
                else if (BankType == 4)
                {
                    remark = crm.TrustPayBack4(ID, BankType);
                }
                else if (BankType == 2)
                {
                    remark = crm.TrustPayBack2(ID, BankType);
                }
                else if (BankType == 5)
                {
                    remark = crm.TrustPayBack5(ID, BankType);
                }
                else
                {
                    remark = crm.TrustPayBack(ID, BankType);
                }
                return Microsoft.JScript.GlobalObject.escape(remark);
            }
            catch (System.Exception e)
            {
                return Microsoft.JScript.GlobalObject.escape(e.Message);
            }
        }

        //发送
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BiztranSend(Int64 ID, int BankType)
        {
            WyglClass.Charge.ChargeRemittingBank crm = new WyglClass.Charge.ChargeRemittingBank();
            string remark = "发送成功";
            // The menu-right check runs before the try. A caller without the right gets the
            // refusal text, and no send method is called.
            if (!new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035203510"))
            {
                return Microsoft.JScript.GlobalObject.escape("无操作权限");
            }
            try
            {
                // Uses the same bank-type mapping as BiztranSquery, but the send methods take only
                // the ID.
                if (BankType == 3)
                {
                    remark = crm.TrustPaySend3(ID);
                }
                else if (BankType == 4)
                {
                    remark = crm.TrustPaySend4(ID);
                }
                else if (BankType == 2)
                {
                    remark = crm.TrustPaySend2(ID);
                }
                else if (BankType == 5)
                {
                    remark = crm.TrustPaySend5(ID);
                }
                else
                {
                    remark = crm.TrustPaySend(ID);
                }
                return Microsoft.JScript.GlobalObject.escape(remark);
            }
            catch (System.Exception e)
            {
                return Microsoft.JScript.GlobalObject.escape(e.Message);
            }
        }

        //删除
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BiztranDelete(Int64 ID)
        {
            WyglClass.Charge.ChargeRemittingBank crm = new WyglClass.Charge.ChargeRemittingBank();
            string remark = "";
            // Uses the same menu-right check as BiztranSend. The deletion and its result text come
            // from ChargeRemittingBank.BiztranDelete.
            if (!new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035203510"))
            {
                return Microsoft.JScript.GlobalObject.escape("无操作权限");
            }
            try
            {
                remark = crm.BiztranDelete(ID);
                return Microsoft.JScript.GlobalObject.escape(remark);
            }
            catch (System.Exception e)
            {
                return Microsoft.JScript.GlobalObject.escape(e.Message);
            }
        }

        /// <summary>
        ///支付入账
        /// </summary>
        /// <param name="SettleDate">结算日期</param>
        /// <param name="BankType">银行类型</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SettleRequest(string SettleDate, int BankType)
        {
            WyglClass.Charge.ChargeRemittingBank crm = new WyglClass.Charge.ChargeRemittingBank();
            string remark = "";
            try
            {
                // Only bank type 1 calls SettleRequest. Every other type returns an escaped empty
                // string without any call.
                if (BankType == 1)
                {
                    remark = crm.SettleRequest(SettleDate);
                }
                return Microsoft.JScript.GlobalObject.escape(remark);
            }
            catch (System.Exception e)
            {
                return Microsoft.JScript.GlobalObject.escape(e.Message);
            }
        }
        /// <summary>
        /// Stays 0 until Page_Load sets it from the menu-right check.
        /// </summary>
        protected int p3035203510 = 0;
    }
}
