/*
 * Serves a page that lists the return-money operations of one develop charge detail, plus the AJAX
 * methods that page calls. Page_Load registers the class with AjaxPro and reads DevelopDetailID
 * and type from the query string on first load. Query pages the operations from ChargeDevelop into
 * an escaped XML string. CancelBackMoney and RedPushMoney each run one SQL batch that reverses a
 * return-money row by adding its negated amount back to the linked charge detail. CanRedPushMoney
 * counts live rows that already point back at a given row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WyglClass.Charge;
using BelleRia;
using BelleRia.Ado;
using System.Text;
using System.Data;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.Develop
{
    public class DevelopOperationDetail : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected int DevelopDetailID = 0;
        protected int type = 0;
        /// <summary>
        /// Role checker; Query uses its SpecialRole("80") result to hide the cancel link from users
        /// holding that role.
        /// </summary>
        private SystemRoles sr = new SystemRoles();
        protected void Page_Load(object sender, EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(DevelopOperationDetail));
            if (!IsPostBack)
            {
                // These are read only on the first GET; on a postback both fields keep their
                // initial 0.
                DevelopDetailID = BelleRia.Base.PublicFuction.CNullToInt(Request["DevelopDetailID"]);
                type = BelleRia.Base.PublicFuction.CNullToInt(Request["type"]);
            }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Query(int PageSize, int CurrentPage, string Condition)
        {
            bool isMoneyManager = sr.SpecialRole("80");
            StringBuilder TableData = new StringBuilder();
            // The client sends a 1-based page. A non-positive size falls back to 20, and the page
            // is made 0-based and clamped at 0. For PageSize 20 and CurrentPage 3, CurrentPage
            // becomes 2, ni becomes 40 and n becomes 60; these are the row bounds passed to
            // GetDevelopOperation.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            int Records = 0;
            int ni = PageSize * CurrentPage;
            int n = PageSize * (CurrentPage + 1);
            // Condition must hold at least two '|'-separated parts, and only the first two are
            // passed on.
            string[] strv = Condition.Split('|');
            DataTable dt = new ChargeDevelop().GetDevelopOperation(strv[0], strv[1], ni, n, out Records);
            TableData.Append("<TABLE>");
            TableData.Append("<Count>" + Records + "</Count>");
            TableData.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            // The page echoed back is the 0-based one, so client page 3 is reported as 2.
            TableData.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

            foreach (DataRow row in dt.Rows)
            {
                TableData.Append("<Item>");
                string dayclosing = row["IsDayClosing"].ToString();
                string subname = row["SubjectName"].ToString();
                string refid = PublicFuction.CNullToStr(row["RefDevelopPaymentID"]);
                TableData.Append("<SubjectName>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(PublicFuction.CNullToStr(row["SubjectName"]));
                TableData.Append("\n]]>");
                TableData.Append("</SubjectName>");
                TableData.Append("<Amount>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(PublicFuction.CNullToStr(row["Amount"]));
                TableData.Append("\n]]>");
                TableData.Append("</Amount>");
                TableData.Append("<CreateTime>");
                TableData.Append("<![CDATA[\n");
                TableData.Append(
                    DateTime.Parse(row["CreateTime"].ToString()).
                        ToString("yyyy-MM-dd"));
                TableData.Append("\n]]>");
                TableData.Append("</CreateTime>");


                // The cancel link appears only when IsFrozen is 0, IsDayClosing reads exactly "0",
                // and the user lacks special role 80. A null IsDayClosing gives an empty string,
                // so that row gets no link.
                TableData.Append("<Operation>");
                TableData.Append("<![CDATA[\n");
                if (PublicFuction.CNullToInt(row["IsFrozen"]) == 0)
                {
                    if (dayclosing == "0")
                    {
                        if (!isMoneyManager)
                        {
                            TableData.Append("<a href=\"javascript:CancelMoney('"
                                + row["ID"].ToString() + "')\" class=\"Blue\">冲销</a>");
                        }
                    }
                }

                TableData.Append("\n]]>");
                TableData.Append("</Operation>");
                TableData.Append("</Item>");
            }
            TableData.Append("</TABLE>");
            // JScript escape percent-encodes the whole XML string, so the client has to unescape
            // it before parsing.
            return Microsoft.JScript.GlobalObject.escape(TableData.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string CancelBackMoney(int id)
        {
            try
            {
                // The row is flagged canceled only if it is not already canceled, day-closed or
                // frozen. If @@ROWCOUNT is 0 the batch ends with no balance change, so a repeated
                // or blocked call does nothing. Otherwise the amount is negated and added back:
                // for a should-charge detail (no ShouldDevelopID), to its ShouldCharge and to the
                // ShouldCharge of details pointing at it; otherwise to ChargePaid. A row of 150.00
                // lowers that balance by 150.00.
                string sql = @"declare @Amount decimal(18,2)
declare @SubjectCode varchar(20)
declare @DevelopReturnID int
set @DevelopReturnID={0}
declare @DevelopChargeDetailID int
update Wygl_Charge_DevelopReturnMoney set IsCanceled=1 where ID=@DevelopReturnID and isnull(IsCanceled,0)=0 and isnull(IsDayClosing,0)=0 and isnull(IsFrozen,0)=0
if @@ROWCOUNT=0 return
select @Amount=-1*Amount,@SubjectCode=SubjectCode,@DevelopChargeDetailID=DevelopChargeDetailID from Wygl_Charge_DevelopReturnMoney with(nolock) where ID=@DevelopReturnID
if exists(select 1 from Wygl_Charge_DevelpChargeDetail with(nolock) where ID=@DevelopChargeDetailID and isnull(ShouldDevelopID,0)=0)
begin
    update Wygl_Charge_DevelpChargeDetail set ShouldCharge=ShouldCharge+@Amount where ID=@DevelopChargeDetailID
    update Wygl_Charge_DevelpChargeDetail set ShouldCharge=ShouldCharge+@Amount where ShouldDevelopID=@DevelopChargeDetailID
end
else
begin
    update Wygl_Charge_DevelpChargeDetail set ChargePaid=ChargePaid+@Amount where ID=@DevelopChargeDetailID
end
update Wygl_Charge_DevelopReturnMoney set IsCanceled=1 where ID=@DevelopReturnID";
                sql = string.Format(sql, id);
                DataSource.Execute(sql, null);
                return "";
            }
            catch (Exception ex)
            {
                // Success is an empty string and any failure returns the exception message, so
                // callers test for empty text.
                return ex.Message;
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string RedPushMoney(int id)
        {
            try
            {
                // The reversal depends on the subject code. For the first literal code, the
                // negated amount is added to ShouldCharge of the detail and of the details linked
                // by ShouldDevelopID; for the second, it is added to ChargePaid. Either branch
                // inserts a row with the negated amount, the current user, a fixed subject code,
                // and RefDevelopPaymentID set to the original ID. The original row is then linked
                // to the new row's identity, or set to NULL when the code matches neither literal.
                string sql = @"declare @Amount decimal(18,2)
declare @SubjectCode varchar(20)
declare @DevelopReturnID int
set @DevelopReturnID={0}
declare @DevelopChargeDetailID int
declare @UserID int
set @UserID={1}
declare @PreDevelopID int
select @Amount=-1*Amount,@SubjectCode=SubjectCode,@DevelopChargeDetailID=DevelopChargeDetailID from Wygl_Charge_DevelopReturnMoney with(nolock) where ID=@DevelopReturnID
if(@SubjectCode='30100302')
begin
    update Wygl_Charge_DevelpChargeDetail set ShouldCharge=ShouldCharge+@Amount where ID=@DevelopChargeDetailID
    update Wygl_Charge_DevelpChargeDetail set ShouldCharge=ShouldCharge+@Amount where ShouldDevelopID=@DevelopChargeDetailID
    insert into Wygl_Charge_DevelopReturnMoney(
		[DevelopChargeDetailID]
           ,[Amount]
           ,[CreateTime]
           ,[UserID]
           ,[IsCanceled]
           ,[IsDayClosing]
           ,[DayClosingUserID]
           ,[RefDevelopPaymentID]
           ,[SubjectCode]
           ,[ClosingDate]
		) select @DevelopChargeDetailID,@Amount,GETDATE(),@UserID,0,0,0,@DevelopReturnID,'300125',''
	select @PreDevelopID= @@identity 
end
else if(@SubjectCode='30100301')
begin
    update Wygl_Charge_DevelpChargeDetail set ChargePaid=ChargePaid+@Amount where ID=@DevelopChargeDetailID
    insert into Wygl_Charge_DevelopReturnMoney(
		[DevelopChargeDetailID]
           ,[Amount]
           ,[CreateTime]
           ,[UserID]
           ,[IsCanceled]
           ,[IsDayClosing]
           ,[DayClosingUserID]
           ,[RefDevelopPaymentID]
           ,[SubjectCode]
           ,[ClosingDate]
		) select @DevelopChargeDetailID,@Amount,GETDATE(),@UserID,0,0,0,@DevelopReturnID,'300125',''
	select @PreDevelopID= @@identity
end
update Wygl_Charge_DevelopReturnMoney set RefDevelopPaymentID=@PreDevelopID where ID=@DevelopReturnID";
                // {0} is the row ID and {1} is the signed-in user's ID, which is recorded on the
                // inserted row.
                sql = string.Format(sql, id, BelleRia.Ado.SystemUsers.UserID);
                DataSource.Execute(sql, null);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public int CanRedPushMoney(string id)
        {
            // Counts uncanceled rows whose RefDevelopPaymentID equals id, such as the row that
            // RedPushMoney inserts; any result above 0 means a live reversal already exists.
            string sql = "select Count(ID) from Wygl_Charge_DevelopReturnMoney where isnull(IsCanceled,0)=0 and RefDevelopPaymentID=@RefID";
            ParameterList param = new ParameterList();
            param.addParameter("@RefID", System.Data.SqlDbType.VarChar, 50, (object)id ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }
    }
}
