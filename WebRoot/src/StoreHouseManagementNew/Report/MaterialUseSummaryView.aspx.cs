/*
 * Produces the asset usage summary for filters passed in the request. Page_Load runs SetReport,
 * which sends nine filter values to Report_MaterialUseSummary through segmented commands keyed on
 * @HouseID and collects the rows in one DataTable. With ToExcel at 0 the table is shown in
 * ReportViewerControl1 through the MaterialUseSummaryView.rdlc layout, or a no-data message
 * appears if it is empty. Otherwise the table is exported to Excel, with inbound quantity and
 * amount columns per source and outbound ones per type. A negative return code is raised as an
 * exception and, like any other failure in SetReport, is shown as a message in the viewer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using System.Collections.Generic;

namespace WebRoot.StoreHouseManagementNew.Report
{
    /// <summary>
    /// 功能描述：资产使用情况汇总表预览界面
    /// </summary>
    public class MaterialUseSummaryView : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// This control shows the report, the no-data message or the text of any exception caught
        /// in Page_Load.
        /// </summary>
        protected WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception from SetReport, including the one raised for a negative return code,
            // is caught here and shown in the viewer.
            try
            {
                SetReport();
            }
            catch (Exception ex)
            {
                ReportViewerControl1.SetExceptionMessage(ex.Message);//设置报表异常消息
            }
        }

        /// <summary>
        /// 设置报表
        /// </summary>
        private void SetReport()
        {
            string CompanyId = PublicFuction.CNullToStr(Request["CompanyId"]);
            // The page's Precincts field is what reaches the procedure as @HouseID, which is also
            // the segmenting parameter below.
            string HouseID = PublicFuction.CNullToStr(Request["Precincts"]);
            string StoreHouseTypeId = PublicFuction.CNullToStr(Request["StoreHouseTypeId"]);
            string MaterialCode = PublicFuction.CNullToStr(Request["MaterialCode"]);
            string AssetName = PublicFuction.CNullToStr(Request["AssetName"]);
            string ClassIds = PublicFuction.CNullToStr(Request["ClassIds"]);
            string MaterialType = PublicFuction.CNullToStr(Request["MaterialType"]);
            string StartDate = PublicFuction.CNullToStr(Request["StartDate"]);
            string EndDate = PublicFuction.CNullToStr(Request["EndDate"]);
            // Zero selects the on-screen report; any other value selects the Excel export.
            int ToExcel = PublicFuction.CNullToInt(Request["ToExcel"]);

            ParameterList pList = new ParameterList();
            DataTable dt = new DataTable();
            ReturnCode rcode = new ReturnCode();
            pList.addParameter("@CompanyId", SqlDbType.VarChar, 0, CompanyId);  //地区ID
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);    //项目
            pList.addParameter("@StoreHouseTypeId", SqlDbType.VarChar, 0, StoreHouseTypeId);  //仓库类型
            pList.addParameter("@MaterialCode", SqlDbType.VarChar, 0, MaterialCode);//资产编码/名称
            pList.addParameter("@AssetName", SqlDbType.VarChar, 0, AssetName);  //资产名称
            pList.addParameter("@MaterialType", SqlDbType.VarChar, 0, MaterialType);   //资产类型
            pList.addParameter("@MaterialClassID", SqlDbType.VarChar, 0, ClassIds);//资产类别
            pList.addParameter("@StartDate", SqlDbType.VarChar, 0, StartDate);   //开始时间
            pList.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);       //结束时间

            // Unlike the ledger report there is no alternative procedure here; every request runs
            // Report_MaterialUseSummary with the same nine parameters, and RunProc fills dt.
            IList<SegmentCommand> icmdList = SegmentCommandRule.Instance().
                CreateSegmentCommandList("Report_MaterialUseSummary", pList, "@HouseID");//实例化IList<SegmentCommand>结构
            rcode = DataSource.RunProc(icmdList, dt);//分割执行和调用存储过程
            // A negative code is rethrown with its Summary text, so the viewer shows the
            // procedure's own message and no output is produced.
            if (rcode.Code < 0)
            {
                throw new Exception(rcode.Summary);
            }

            if (ToExcel == 0)//数据到报表
            {
                // The row check applies only to the report; the export below runs even when dt is
                // empty.
                if (dt.Rows.Count > 0)
                {
                    ReportViewerControl1.ReportPath = "StoreHouseManagementNew/Report/MaterialUseSummaryView.rdlc";//设置报表路径
                    ReportViewerControl1.SetReportData(dt);//设置报表数据源和参数 
                }
                else
                {
                    ReportViewerControl1.SetNoDataMessage();//设置报表无数据消息
                }
            }
            else//数据到EXCEL
            {
                Excel excel = new Excel();
                string[] sigleheaders = new string[] { }; //空或单行表头

                // Keys are the header texts written to the sheet and values the dt column names;
                // Dictionary.Add throws on a repeated key, so header texts must stay unique.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("序号", "ID");
                dic.Add("地区物业公司", "CompanyName");
                dic.Add("项目名称", "ResName");
                dic.Add("仓库类型", "StoreHouseType");
                dic.Add("仓库名称", "StoreHouseName");
                dic.Add("资产名称", "MaterialName");
                dic.Add("供货类型", "MaterialType");
                dic.Add("资产编码", "AssetsCode");
                dic.Add("资产分类编码", "MaterialCode");
                dic.Add("品牌", "Brand");
                dic.Add("规格", "Spec");
                dic.Add("型号", "Model");
                dic.Add("最小计量单位", "MinUnitName");
                dic.Add("最小计量单价", "Price");
                dic.Add("购置入库数量", "BuyInAmount");
                dic.Add("购置入库金额", "BuyInMoney");
                dic.Add("赠品礼品入库数量", "ZPInAmount");
                dic.Add("赠品礼品入库总金额", "ZPInMoney");
                dic.Add("盘盈入库数量", "PYInAmount");
                dic.Add("盘盈入库总金额", "PYInMoney");
                dic.Add("自有资产入库数量", "ZYInAmount");
                dic.Add("自有资产入库总金额", "ZYInMoney");
                // The transfer-in quantity heading reads DBInAmount and the amount heading reads DBInMoney.
                dic.Add("调拨入库数量", "DBInAmount");
                dic.Add("调拨入库总金额", "DBInMoney");
                dic.Add("回收入库数量", "HSInAmount");
                dic.Add("回收入库总金额", "HSInMoney");
                dic.Add("归还数量", "GHInAmount");
                dic.Add("归还金额", "GHInMoney");
                // These two columns are read straight from the procedure's result like all the
                // others; nothing here adds up the per-source columns above.
                dic.Add("入库总数量", "TotalInAmount");
                dic.Add("入库总金额", "TotalInMoney");
                dic.Add("领用数量", "LYOutAmount");
                dic.Add("领用金额", "LYOutMoney");
                dic.Add("调出数量", "DBOutAmount");
                dic.Add("调出金额", "DBOutMoney");
                dic.Add("报废数量", "BFOutAmount");
                dic.Add("报废金额", "BFOutMoney");
                dic.Add("遗失数量", "PKOutAmount");
                dic.Add("遗失金额", "PKOutMoney");
                // The outbound totals are likewise taken from the result as returned, not computed
                // from the four outbound pairs above.
                dic.Add("出库总数量", "TotalOutAmount");
                dic.Add("出库总金额", "TotalOutMoney");
                dic.Add("备注", "Remark");
                // The exported file is named with the report title plus the server's current date
                // in yyyyMMdd form.
                excel.ExportExcelByRows(dt, 65535, dic, "资产使用情况汇总表" + System.DateTime.Now.ToString("yyyyMMdd"), sigleheaders);
            }
        }
    }
}
