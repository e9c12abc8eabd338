/*
 * Builds a charge-detail report for an RDLC viewer from query-string filters. Page_Load calls
 * SetReport. SetReport turns the optional HouseID, StartDate, EndDate, VoucherNo and ChargeArray
 * values into extra SQL conditions, appends them to a fixed query over charge interface records,
 * and runs the query through BelleRia.DataSource.Query. Rows go to ReportViewerControl1 together
 * with the report path and an empty parameter table, and an empty result shows the no-data
 * message. Any exception, including a failed query, is shown as the viewer's error message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.Report
{
    public partial class VacantHouseLaunchesReport : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                SetReport();
            }
            catch (Exception ex)
            {
                // Every failure in SetReport ends up here, including a date string that
                // Convert.ToDateTime rejects and the exception thrown for a negative query return
                // code.
                ReportViewerControl1.SetExceptionMessage(ex.Message);
            }
        }

        private void SetReport()
        {
             string _ProjectId = PublicFuction.CNullToStr(Request["HouseID"]);//传过来的值
             string _StartDate = PublicFuction.CNullToStr(Request["StartDate"]);
             string _EndDate = PublicFuction.CNullToStr(Request["EndDate"]);
             string _ChargeArray = PublicFuction.CNullToStr(Request["ChargeArray"]);

             string _VoucherNo = PublicFuction.CNullToStr(Request["VoucherNo"]);

            string strSQL = "";
            string StrWhere = "";
            if (!string.IsNullOrEmpty(_ProjectId))
            {
                // ToIdList keeps only the numeric parts, so "5,'7',x" becomes "5,7". If nothing
                // parses, the condition becomes in(NULL) and matches no rows.
                StrWhere += " and precinct.ID in(" + ToIdList(_ProjectId) + ")";
            }

            if (!string.IsNullOrEmpty(_StartDate))
            {
                // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss string, so any time of day
                // in the start value is kept.
                string _StartDateTime = Convert.ToDateTime(_StartDate).ToString("s");
                StrWhere += " and charge.CreateDate>='" + _StartDateTime + "'";
            }
            if (!string.IsNullOrEmpty(_EndDate))
            {
                // The end bound is one day later and exclusive, so an end date of the 10th gives
                // CreateDate < the 11th and includes all of the 10th. The yyyy-MM-dd format drops
                // any time of day.
                DateTime newDate = Convert.ToDateTime(_EndDate);
                newDate = newDate.AddDays(1);
                string _EndDateTime = newDate.ToString("yyyy-MM-dd");
                StrWhere += " and charge.CreateDate<'" + _EndDateTime + "'";
            }

            if (!string.IsNullOrEmpty(_VoucherNo))
            {
                // Single quotes are doubled so the voucher number stays inside its SQL string
                // literal.
                StrWhere += " and main.VoucherNo='" + _VoucherNo.Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(_ChargeArray))
            {
                // The fixed item.ID list in the base query also applies, so only IDs present in
                // both lists remain.
                StrWhere += " and item.ID in (" + ToIdList(_ChargeArray) + ")";
            }

            DataTable dt = new DataTable();
            // The CASE gives null for NcState values other than 0 to 3. Each StrWhere condition
            // starts with " and ", so StrWhere can be appended directly after the base WHERE
            // clause.
            strSQL = @"select precinct.HouseName as '项目',customer.CustomerName as '客户',item.ChargeItemName as '收费项目',charge.CreateDate as '生成日期',charge.ShouldChargeDate as '应收日期',charge.CalcStartDate as '计费开始日期',charge.CalcEndDate as '计费结束日期',charge.ChargeSum as '应收金额', charge.NotTaxAmount as '不含税金额',charge.TaxAmount as '税额',detail.Remark as '备注',
					case main.NcState when 0 then '待推送' when 1 then '待提取' when 2 then '审批通过' when 3 then '已退单' end  as '影像附件状态',d.CW_CompanyName  as '公司名称'
					from Wygl_Charge_CW_Interface_Detail detail with(nolock)
					inner join Wygl_Charge_CW_Interface_Main main with(nolock) on detail.VoucherBatchGuid=main.VoucherBatchGuid
					inner join Wygl_Charge_CustomerChargeDetail charge with(nolock) on charge.VoucherBatchGuid=main.VoucherBatchGuid
					left join CRM_HouseInfo precinct with(nolock) on charge.PrecinctID=precinct.ID
					left join System_Department d with(nolock) on precinct.DepartmentID=convert(varchar,d.ID)
					left join Wygl_Tenement_CustomerInfo customer with(nolock) on customer.ID=charge.CustomerID
					left join Wygl_Charge_ChargeItem item with(nolock) on item.ID=charge.ChargeItemID
					left join CRM_RoomInfo house with(nolock) on charge.HouseID=house.HouseID
					where charge.IsCheck=1 and  item.ID in (309,348) " + StrWhere;

            ReturnCode retCode = new ReturnCode();
            retCode = BelleRia.DataSource.Query(strSQL, null, dt);
            if (retCode.Code < 0)
            {
                throw new Exception(retCode.Summary);
            }
            // Report path and data are set only when rows exist, so an empty result never loads
            // the RDLC.
            if (dt.Rows.Count > 0)
            {
                ReportViewerControl1.ReportPath = @"PropertyManagement/Report/VacantHouseLaunchesReport.rdlc";

                ReportViewerControl1.SetReportData(dt);


                Hashtable ht = new Hashtable();

                // No report parameters are supplied; the viewer still receives an empty table.
                ReportViewerControl1.SetReportParameters(ht);
            }
            else
            {
                ReportViewerControl1.SetNoDataMessage();
            }
        }

        /// <summary>
        /// 只保留逗号分隔的整数内码
        /// </summary>
        private static string ToIdList(string value)
        {
            List<string> ids = new List<string>();
            foreach (string part in value.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return ids.Count > 0 ? string.Join(",", ids) : "NULL";
        }
    }
}
