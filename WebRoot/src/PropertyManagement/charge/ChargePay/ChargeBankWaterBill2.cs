/*
 * Backs the page for matching bank transaction records to charge bills. Page_Load registers this
 * page and ChargeHouseAdd with AjaxPro, sets default dates, fills the payment-type list and
 * handles an Excel export request; the remaining work runs in AJAX calls. Grid lists bank records
 * and Grid2 lists bills, both through WyglClass.Charge.ChargeNcBankWaterBill, returning escaped
 * XML whose rows hold checkboxes with ID, date, amount and claim attributes and calcMoney or
 * calcMoney2 click handlers. doClaim sends selected bank and bill IDs with a new key from
 * GuidTo16String to a claim stored procedure, and doUnClaim calls the same procedure with
 * different parameters. GetHouseName and GetPayBankNo answer house lookups.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using NPOI.HPSF;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebRoot.MemberCS;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;
using NPOI.SS.UserModel;
using WebRoot.PropertyManagement.Charge.ChargeSet;

namespace WebRoot.PropertyManagement.charge.ChargePay
{
    /// <summary>
    /// 银行流水认领
    /// </summary>
    public partial class ChargeBankWaterBill2 : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the types lets AjaxPro emit client proxies for the AjaxMethod members of
            // this page and of ChargeHouseAdd.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeBankWaterBill2));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeHouseAdd));

            // The date defaults and the payment-type list below run before the postback check, so
            // they execute on every request; both start-date boxes get the first day of the
            // current month in yyyy-MM-dd.
            DateTime dt = DateTime.Now;
            DateTime beginmonth = new DateTime(dt.Year, dt.Month, 1);
            BillBeginDate.Value = beginmonth.ToString("yyyy-MM-dd");
            BeginDate.Value = beginmonth.ToString("yyyy-MM-dd");


            #region 加载付款方式
            DataTable BillTypeTable = new DataTable();
            // Options come from system parameters of a single type, with ParamValue as the option
            // value and ParamValueName as its text; NOLOCK reads without taking shared locks.
            string BillType_sql = "select ParamValue Value, ParamValueName Label from System_paramValue with(nolock) where ParamTypeID = '30350005'";
            DataSource.Query(BillType_sql, null, BillTypeTable);
            foreach (DataRow row in BillTypeTable.Rows)
            {
                string BillTypeValue = row["Value"].ToString();
                string BillTypeLabel = row["Label"].ToString();
                BillType.Items.Add(new ListItem(BillTypeLabel, BillTypeValue));
            }
            #endregion
            // The export runs only on a first, non-postback request whose Action value is ToExcel;
            // any other Action value, or none, does nothing here.
            if (!IsPostBack)
            {
                string Action = PublicFuction.CNullToStr(Request["Action"]);
                string condition = PublicFuction.CNullToStr(Request["condition"]);
                switch (Action)
                {
                    case "ToExcel":
                        ToExcel(condition);
                        break;
                }
            }
        }

        #region 数据处理
        /// <summary>
        /// 数据模版到出
        /// </summary>
        /// <param name="conditions"></param>
        private void ToExcel(string conditions)
        {
            // Uses the same query as Grid with the caller's condition string, taking page 0 with
            // up to 50000 rows, and writes it through paramForm under a name ending in today's
            // date.
            string excel_name = "银行流水数据" + System.DateTime.Now.ToString("yyyy-MM-dd");
            WyglClass.Charge.ChargeNcBankWaterBill ChargeBankWaterBill = new WyglClass.Charge.ChargeNcBankWaterBill();
            int count = 0;
            DataTable InprisePackageTable = ChargeBankWaterBill.BindDataNewGB(conditions, 50000, 0, out count);
            BelleRia.Tools.Excel Excel = new BelleRia.Tools.Excel();
            Excel.ToExcel(paramForm, InprisePackageTable, excel_name);
        }
        #endregion  

        #region AJAX方法

        /// <summary>
        /// 获取房号名称
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetHouseName(string HouseID)
        {
            // Returns the house name for the ID, an empty string when no row matches, or on
            // failure the message text from GetReplacedMessage; all three pass through the same
            // JavaScript-style escape, so the caller receives them on one channel.
            string ReturnValue = string.Empty;
            try
            {
                string sql = "select HouseName from CRM_HouseInfo with(nolock) where ID = @HouseID";
                DataTable HouseTable = new DataTable();
                ParameterList Parameters = new ParameterList();
                Parameters.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                DataSource.Query(sql, Parameters, HouseTable);
                if (HouseTable.Rows.Count > 0)
                {
                    ReturnValue = HouseTable.Rows[0][0].ToString();
                }
            }
            catch (Exception e)
            {
                ReturnValue = new MemberPublic().GetReplacedMessage(e.Message);
            }
            return Microsoft.JScript.GlobalObject.escape(ReturnValue);
        }




        /// <summary>
        /// 收款银行账号
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetPayBankNo(string HouseID)
        {
            // The batch first stores the house's PrecinctID, then lists distinct ParamText values
            // of one parameter type for that precinct as PayBankNo. If no house matches,
            // @PrecinctID stays NULL and the equality test matches no rows, so an empty table is
            // serialized.
            string strSql = @"   declare @PrecinctID  bigint
                             select @PrecinctID=PrecinctID  from CRM_HouseInfo WITH(NOLOCK) where ID =@HouseID 

                             select distinct convert(varchar(100),ParamText) PayBankNo FROM dbo.System_ParamValue WITH(NOLOCK)  WHERE ParamTypeID=25051530  and PrecinctID=@PrecinctID ";

            DataTable PayBankNoTable = new DataTable();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            DataSource.Query(strSql, Parameters, PayBankNoTable);
            // Data2Json turns the table into JSON, which is then escaped for the client.
            return PublicFunction.escape(PublicFunction.Data2Json(PayBankNoTable));
        }
        /// <summary>
        /// 银行账单
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            //定义变量
            StringBuilder strHtml = new StringBuilder();
            //设置分页大小
            PageSize = PageSize > 0 ? PageSize : 20;
            //处理当前页数
            CurrentPage--;
            // The client sends 1-based page numbers: after the decrement 3 becomes 2, while 1 and
            // 0 (which becomes -1) both end up as 0. A PageSize at or below zero has already been
            // set to 20. The zero-based page is what the query gets and what CurrentPage echoes.
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            //查询数据
            WyglClass.Charge.ChargeNcBankWaterBill ChargeBankWaterBill = new WyglClass.Charge.ChargeNcBankWaterBill();

            int count = 0;
            // count receives the total number of matching records, which the client needs for
            // paging, separately from the rows of this page.
            DataTable ChargeBankWaterBillTable = ChargeBankWaterBill.BindDataNewGB(Condition, PageSize, CurrentPage, out count);
            //拼接XML



            strHtml.Append("<TABLE>");

            strHtml.Append("<Count>" + count + "</Count>");
            strHtml.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            strHtml.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            for (int dr = 0; dr < ChargeBankWaterBillTable.Rows.Count; dr++)
            {
                string ID = ChargeBankWaterBillTable.Rows[dr]["ID"].ToString();
                // dfamount and tradedate feed only the checkbox attributes; the TradeDate and
                // DfAmount columns written below show the stored values unchanged.
                decimal dfamount = PublicFuction.CNullToDec(ChargeBankWaterBillTable.Rows[dr]["DfAmount"]);
                string tradedate = "";
                DateTime dt ;
                dt = PublicFuction.CNullToDate(ChargeBankWaterBillTable.Rows[dr]["TradeDate"]);
                tradedate = dt.ToString("yyyy-MM-dd");

                // Ampersands in the remark are swapped for a small ampersand character so the
                // assembled XML text carries no bare ampersand.
                string strremark = PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Remark"]).Replace('&','﹠');
                // Records from one specific counterparty name get the previous day's trade date
                // and an amount topped up from the remark: any text after the first 16 characters
                // is converted to a decimal and added. For example, DfAmount 100 with a remark of
                // 16 characters followed by 5.5 gives Amount 105.5; a remark of 16 characters or
                // fewer adds nothing.
                if (PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["PartyName"])=="通联支付网络服务股份有限公司")
                {
                    dt = PublicFuction.CNullToDate(ChargeBankWaterBillTable.Rows[dr]["TradeDate"]);
                    dt = dt.AddDays(-1);
                    tradedate = dt.ToString("yyyy-MM-dd");
                    if (strremark.Length>16)
                    {
                        dfamount += PublicFuction.CNullToDec(strremark.Substring(16));
                    }
                }

                strHtml.Append("<Item>");
                //复选框

                strHtml.Append("<ID CLASS=\"Col0\" CID=\"" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ID"]) + "\">");
                // The checkbox sits inside CDATA so its markup passes through the XML as text; its
                // value is the record ID, and it carries the adjusted date and amount, the
                // HTML-encoded counterparty name and IsClaim converted to an integer.
                strHtml.Append("<![CDATA[\n<input type=checkbox value='" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ID"]) + "' TradeDate='" + tradedate + "' PartyName='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["PartyName"])) + "' Amount='" + dfamount.ToString() + "' IsClaim='" + PublicFuction.CNullToInt(ChargeBankWaterBillTable.Rows[dr]["IsClaim"]) + "' ID=\"CID\" name=\"CID\" onclick=\"calcMoney()\" style=\"border:0:padding:0;background:null;\">");

                strHtml.Append("\n]]></ID>");



                strHtml.Append("<BillNo>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillNo"]));
                strHtml.Append("</BillNo>");

                //客户账号
                strHtml.Append("<PartyAccountNo>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["PartyAccountNo"]));
                strHtml.Append("</PartyAccountNo>");
                //客户名称
                strHtml.Append("<PartyName>");
                // PartyName and Name are HTML-encoded; the other columns are written as CNullToStr
                // returns them.
                strHtml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["PartyName"])));
                strHtml.Append("</PartyName>");
                //交易时间
                strHtml.Append("<TradeDate>");
                strHtml.Append(PublicFuction.CNullToDate(ChargeBankWaterBillTable.Rows[dr]["TradeDate"]).ToString("yyyy-MM-dd"));
                strHtml.Append("</TradeDate>");
                //借方
                strHtml.Append("<Amount>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Amount"]));
                strHtml.Append("</Amount>");
                //贷方
                strHtml.Append("<DfAmount>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["DfAmount"]));
                strHtml.Append("</DfAmount>");
                //对方账号
                strHtml.Append("<AccountNo>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["AccountNo"]));
                strHtml.Append("</AccountNo>");
                //对方账户名称
                strHtml.Append("<Name>");
                strHtml.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Name"])));
                strHtml.Append("</Name>");
                //对方银行
                strHtml.Append("<AccountBank>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["AccountBank"]));
                strHtml.Append("</AccountBank>");
                //交易附言
                strHtml.Append("<Remark>");
                // Same ampersand substitution as used for the checkbox remark; Purpose below gets
                // it too.
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Remark"]).Replace('&', '﹠'));
                strHtml.Append("</Remark>");
                //用途
                strHtml.Append("<Purpose>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Purpose"]).Replace('&', '﹠'));
                strHtml.Append("</Purpose>");
                //认领状态
                strHtml.Append("<ClaimStatus>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ClaimStatus"]));
                strHtml.Append("</ClaimStatus>");
                //认领人
                strHtml.Append("<ClaimUserName>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ClaimUserName"]));
                strHtml.Append("</ClaimUserName>");
                strHtml.Append("<Guid>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["Guid"]));
                strHtml.Append("</Guid>");
                strHtml.Append("</Item>");
            }
            strHtml.Append("</TABLE>");
            // The whole XML string is escaped with the JScript escape function before it is
            // returned.
            return Microsoft.JScript.GlobalObject.escape(strHtml.ToString());
        }
        /// <summary>
        /// 账单
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid2(int PageSize, int CurrentPage, string Condition)
        {
            //定义变量
            StringBuilder strHtml = new StringBuilder();
            //设置分页大小
            PageSize = PageSize > 0 ? PageSize : 100;
            //处理当前页数
            CurrentPage--;
            // Same page handling as Grid, except that a PageSize at or below zero becomes 100 and
            // the rows come from BindDataNewGB2.
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            //查询数据
            WyglClass.Charge.ChargeNcBankWaterBill ChargeBankWaterBill = new WyglClass.Charge.ChargeNcBankWaterBill();

            int count = 0;
            DataTable ChargeBankWaterBillTable = ChargeBankWaterBill.BindDataNewGB2(Condition, PageSize, CurrentPage, out count);
            //拼接XML



            strHtml.Append("<TABLE>");

            strHtml.Append("<Count>" + count + "</Count>");
            strHtml.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            strHtml.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            for (int dr = 0; dr < ChargeBankWaterBillTable.Rows.Count; dr++)
            {
                // Bill rows are written as stored, with none of the date or amount adjustment that
                // bank rows get.
                string ID = ChargeBankWaterBillTable.Rows[dr]["ID"].ToString();

                strHtml.Append("<Item>");
                //复选框
                strHtml.Append("<ID CLASS=\"Col0\" BID=\"" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ID"]) + "\">");
                // Bill checkboxes are named BID and call calcMoney2; they carry UsedDate,
                // BillTitle, IsClaim as an integer and BillFund as Amount.
                strHtml.Append("<![CDATA[\n<input type=checkbox value='" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ID"]) + "' UsedDate='" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["UsedDate"]) + "' ID=\"BID\" BillTitle='" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillTitle"]) + "'  IsClaim='" + PublicFuction.CNullToInt(ChargeBankWaterBillTable.Rows[dr]["IsClaim"]) + "' Amount='" + PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillFund"]) + "' name=\"BID\" onclick=\"calcMoney2()\" style=\"border:0:padding:0;background:null;\">");
                strHtml.Append("\n]]></ID>");
                //房间
                strHtml.Append("<HouseList>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["HouseList"]));
                strHtml.Append("</HouseList>");
                //账单标题
                strHtml.Append("<BillTitle>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillTitle"]));
                strHtml.Append("</BillTitle>");
                //收费项目
                strHtml.Append("<ChargeItemName>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ChargeItemName"]));
                strHtml.Append("</ChargeItemName>");
                //出账日期
                strHtml.Append("<CalcDate>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["CalcDate"]));
                strHtml.Append("</CalcDate>");
                //账单编号
                strHtml.Append("<BillNum>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillNum"]));
                strHtml.Append("</BillNum>");
                //计费截止
                strHtml.Append("<UsedDate>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["UsedDate"]));
                strHtml.Append("</UsedDate>");
                //账单金额
                strHtml.Append("<BillFund>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["BillFund"]));
                strHtml.Append("</BillFund>");
                //账单类型
                strHtml.Append("<SquareTypeName>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["SquareTypeName"]));
                strHtml.Append("</SquareTypeName>");
                //认领状态
                strHtml.Append("<ClaimStatus>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ClaimStatus"]));
                strHtml.Append("</ClaimStatus>");
                //认领人
                strHtml.Append("<UserName>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["UserName"]));
                strHtml.Append("</UserName>");
                strHtml.Append("<ClaimGuid>");
                strHtml.Append(PublicFuction.CNullToStr(ChargeBankWaterBillTable.Rows[dr]["ClaimGuid"]));
                strHtml.Append("</ClaimGuid>");
                strHtml.Append("</Item>");
            }
            strHtml.Append("</TABLE>");
            return Microsoft.JScript.GlobalObject.escape(strHtml.ToString());
        }


        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns> 
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string doClaim(string CID, string BID)
        {
            string returnString = "1";
            try
            {
                // Each claim gets a new key from GuidTo16String, sent as @Guid together with the
                // bank record IDs in CID, the bill IDs in BID, the current user's ID and WaterType
                // 1.
                string Guid = GuidTo16String();
                ParameterList pars = new ParameterList();
                pars.addParameter("@Guid", System.Data.SqlDbType.VarChar, 0, Guid);
                pars.addParameter("@CID", System.Data.SqlDbType.VarChar, 0, CID);
                pars.addParameter("@BID", System.Data.SqlDbType.VarChar, 0, BID);
                pars.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                pars.addParameter("@WaterType", System.Data.SqlDbType.Int, 0, 1);
                ReturnCode status = DataSource.RunProc("Wygl_Charge_ChargeBankWaterClaim", pars);
                // A negative Code from the procedure is turned into an exception, so its Summary,
                // after GetReplacedMessage, becomes the reply; "1" means the claim succeeded.
                if (status.Code < 0)
                {
                    throw new Exception(status.Summary);
                }
            }
            catch (Exception e)
            {
                returnString = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return Microsoft.JScript.GlobalObject.escape(returnString);
        }
        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns> 
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string doUnClaim(string CID)
        {
            string returnString = "1";
            try
            {
                // Calls the same procedure as doClaim but sends @flag 1 and no @Guid, @BID or
                // @WaterType; the reply follows the same convention of "1" on success or the
                // replaced error message.
                ParameterList pars = new ParameterList();
                pars.addParameter("@CID", System.Data.SqlDbType.VarChar, 0, CID);
                pars.addParameter("@flag", System.Data.SqlDbType.Int, 0, 1);
                pars.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                ReturnCode status = DataSource.RunProc("Wygl_Charge_ChargeBankWaterClaim", pars);
                if (status.Code < 0)
                {
                    throw new Exception(status.Summary);

                }
            }
            catch (Exception e)
            {
                returnString = new PublicFrame().GetReplacedMessage(e.Message);


            }
            return Microsoft.JScript.GlobalObject.escape(returnString);
        }
        #endregion

        #region 事务Guid



        /// <summary>
        /// Multiplies the 16 bytes of a new GUID, each plus one so that no factor is zero,
        /// subtracts the current tick count and formats the long as lowercase hex. For example, a
        /// product of 1000 with 10 ticks would give 990, printed as 3de; a negative result prints
        /// as 16 hex digits in two's complement.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;

            foreach (byte b in System.Guid.NewGuid().ToByteArray())

                i *= ((int)b + 1);

            return string.Format("{0:x}", i - DateTime.Now.Ticks);

        }
        #endregion
    }
}
