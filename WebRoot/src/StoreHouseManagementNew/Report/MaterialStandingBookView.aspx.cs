/*
 * Builds the asset ledger detail report from request values. Page_Load calls SetReport, which
 * reads thirteen request fields and turns all but StatisDate and ToExcel into stored procedure
 * parameters. It then runs either the plain procedure or the dated statistics one, through
 * segmented commands keyed on @HouseID. The resulting DataTable goes either to
 * ReportViewerControl1 with an rdlc layout or, when ToExcel is nonzero, to an Excel export whose
 * Chinese headers map to table columns. Any exception along the way, including a negative return
 * code from the procedure, ends up as a message in that same viewer control.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;

namespace WebRoot.StoreHouseManagementNew.Report
{
    /// <summary>
    /// 功能描述：资产台账明细表预览界面
    /// </summary>
    public class MaterialStandingBookView : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// This control receives the rendered report, the no-data message or the exception text;
        /// the Excel path does not use it unless something throws.
        /// </summary>
        protected WebRoot.ExtendControl.ReportViewerControl ReportViewerControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Wrapping SetReport means any exception it throws, whether from the query, a request
            // value or the export, is shown in the viewer instead of escaping the page.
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
            // Request[...] searches query string, form, cookies and server variables, so filters
            // may arrive by GET or POST; note that the Precincts field is what is sent as
            // @HouseID.
            string CompanyId = PublicFuction.CNullToStr(Request["CompanyId"]);
            string HouseID = PublicFuction.CNullToStr(Request["Precincts"]);
            string StoreHouseTypeId = PublicFuction.CNullToStr(Request["StoreHouseTypeId"]);
            string SupplyType = PublicFuction.CNullToStr(Request["SupplyType"]);
            string AssetName = PublicFuction.CNullToStr(Request["AssetName"]);
            string ClassIds = PublicFuction.CNullToStr(Request["ClassIds"]);
            string MaterialType = PublicFuction.CNullToStr(Request["MaterialType"]);
            // InvoiceType is the only filter sent as SqlDbType.Int; every other filter goes as
            // VarChar with size 0.
            int InvoiceType = PublicFuction.CNullToInt(Request["InvoiceType"]);
            string AssetStatus = PublicFuction.CNullToStr(Request["AssetStatus"]);
            string StartDate = PublicFuction.CNullToStr(Request["StartDate"]);
            string EndDate = PublicFuction.CNullToStr(Request["EndDate"]);
            string StatisDate = PublicFuction.CNullToStr(Request["StatisDate"]);
            int ToExcel = PublicFuction.CNullToInt(Request["ToExcel"]);


            ParameterList pList = new ParameterList();
            DataTable dt = new DataTable();
            ReturnCode rcode = new ReturnCode();
            pList.addParameter("@CompanyId", SqlDbType.VarChar, 0, CompanyId);  //地区ID
            pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);    //项目
            pList.addParameter("@StoreHouseTypeId", SqlDbType.VarChar, 0, StoreHouseTypeId);  //仓库类型
            pList.addParameter("@SupplyType", SqlDbType.VarChar, 0, SupplyType);//供货类型
            
            pList.addParameter("@AssetName", SqlDbType.VarChar, 0, AssetName);  //资产名称
            pList.addParameter("@MaterialClassID", SqlDbType.VarChar, 0, ClassIds);//资产类别
            pList.addParameter("@MaterialType", SqlDbType.VarChar, 0, MaterialType);   //资产类型
            pList.addParameter("@InvoiceType", SqlDbType.Int, 0, InvoiceType);   //发票抬头类型 

            pList.addParameter("@AssetStatus", SqlDbType.VarChar, 0, AssetStatus);//资产状态
            pList.addParameter("@StartDate", SqlDbType.VarChar, 0, StartDate);   //开始时间
            pList.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);       //结束时间

            IList<SegmentCommand> icmdList;
            // StatisDate picks the procedure: empty means Report_MaterialStandingBook with the
            // eleven common parameters, and any value means Report_MaterialStandingBook_Statis
            // with @StatisDate added as a twelfth.
            if (string.IsNullOrEmpty(StatisDate))
            {
                // The procedure name, the parameter list and "@HouseID" as the segmenting
                // parameter are combined into commands; RunProc executes them and fills dt.
                icmdList = SegmentCommandRule.Instance().
                CreateSegmentCommandList("Report_MaterialStandingBook", pList, "@HouseID");//实例化IList<SegmentCommand>结构
                rcode = DataSource.RunProc(icmdList, dt);//分割执行和调用存储过程
            }
            else
            {
                // The suffix turns a day such as yyyy-MM-dd into yyyy-MM-dd 23:59:59, so the
                // statistics cut-off is the last second of the chosen day rather than its midnight
                // start.
                pList.addParameter("@StatisDate", SqlDbType.VarChar, 0, StatisDate + " 23:59:59");   //统计时间
                icmdList = SegmentCommandRule.Instance().
                CreateSegmentCommandList("Report_MaterialStandingBook_Statis", pList, "@HouseID");//实例化IList<SegmentCommand>结构
                rcode = DataSource.RunProc(icmdList, dt);//分割执行和调用存储过程
            }
            
            // A negative code becomes an exception carrying Summary, which Page_Load catches and
            // shows; neither a report nor a file is produced then.
            if (rcode.Code < 0)
            {
                throw new Exception(rcode.Summary);
            }

            if (ToExcel == 0)//数据到报表
            {
                // Only the report path checks for an empty result; an empty table still goes to
                // the Excel export below.
                if (dt.Rows.Count > 0)
                {
                    ReportViewerControl1.ReportPath = "StoreHouseManagementNew/Report/MaterialStandingBookView.rdlc";//设置报表路径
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

                // Keys are the exported header texts and values the dt column names.
                // Dictionary.Add throws on a repeated key, so every header text must stay unique.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("序号", "ID");
                dic.Add("地区物业公司", "DepartmentName");
                dic.Add("项目名称", "ResName");
                dic.Add("仓库类型", "StoreHouseType");
                dic.Add("资产名称", "MaterialName");
                dic.Add("供货类型", "MaterialType");
                dic.Add("资产类别", "MaterialClassName");
                dic.Add("资产编码", "AssetCode");
                dic.Add("财务NC编码", "NCCode");
                dic.Add("品牌", "Brand");
                dic.Add("规格", "Spec");
                dic.Add("型号", "Model");
                dic.Add("数量", "Amount");
                dic.Add("单位", "MinUnitName");
                dic.Add("单价", "StockPrice");
                dic.Add("金额", "TotalMoney");
                dic.Add("资产状态", "AssetStatusName");
                dic.Add("使用人", "OBApplyUserName");
                dic.Add("使用部门", "ApplyDeptName");
                dic.Add("使用位置", "ODUsePlace");
                dic.Add("购置部门", "BuyDeptName");
                dic.Add("购置日期", "InOutStockDate");
                dic.Add("发票抬头", "IBInvoice");
                dic.Add("发票抬头所属单位", "IBInvoiceUnit");
                dic.Add("资产分类编码", "AssetClassCode");
                dic.Add("备注", "Remark");

                // The file name is the report title followed by the server's current date in
                // yyyyMMdd form.
                excel.ExportExcelByRows(dt, 65535, dic, "资产台账明细表" + System.DateTime.Now.ToString("yyyyMMdd"), sigleheaders);
            }
        }
    }
}
