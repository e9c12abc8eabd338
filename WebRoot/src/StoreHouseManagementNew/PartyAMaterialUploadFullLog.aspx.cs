/*
 * Lists and exports the current user's rows from PartyAMaterialUploadErrorLog. Grid returns one
 * escaped XML page for the client grid, with paging done in SQL through ROW_NUMBER and a second
 * query supplying the total. Page_Load calls DoExport instead when the request carries DoExport=1,
 * which writes all of the user's log rows to an Excel file with Chinese column headers.
 */
using System;
using System.Web;
using AjaxPro;
using System.Data;
using Newtonsoft.Json;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Tools;
using System.Text;
using BelleRia.Base;
using Microsoft.JScript;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.StoreHouseNew;

namespace WebRoot.StoreHouseManagementNew
{
    public class PartyAMaterialUploadFullLog : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(PartyAMaterialUploadFullLog));
            if (PublicFuction.CNullToInt(Request["DoExport"]) == 1)
            {
                DoExport();
            }
        }
        /// <summary>
        /// 分页显示列表数据
        /// </summary>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">查询条件</param>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder b = new StringBuilder();//用于生成客户端所需的XML
            DataSet ds = new DataSet();

            if (PageSize == 0)
            {
                // Unlike the upload grid, PageSize 0 falls back to 20 rows, since paging here
                // happens in the database.
                PageSize = 20;
            }

            long totalCount = 0;
            string sql = "SELECT ID,SAPCode,Detail,CreateTime FROM PartyAMaterialUploadErrorLog WHERE CreateUserID=@CreateUserID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@CreateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
       
            CurrentPage--;//因为客户端第一页为1
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;//兼容处理第一页

            // Both bounds are one-based and inclusive to match ROW_NUMBER: client page 1 with
            // PageSize 20 gives 1 to 20, page 3 gives 41 to 60.
            int fromIndex = CurrentPage * PageSize + 1, toIndex = fromIndex + PageSize - 1;

            // The page query and the count query go in one batch, so Tables[0] holds the page rows
            // ordered by ID and Tables[1] the single total; only the two integer bounds are
            // formatted into the SQL, while the user ID stays a parameter.
            string sqlData = string.Format("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.ID) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} \r\n", sql, fromIndex, toIndex);
            string sqlCount = string.Format(" SELECT COUNT(1) FROM ({0}) t ", sql);
            DataSource.QueryDataSet(sqlData + sqlCount, pars, ds);
            DataTable table = new DataTable();
            if (ds != null)
            {
                table = ds.Tables[0];//由实际SQL及查询条件动态生成
                totalCount = int.Parse(ds.Tables[1].Rows[0][0].ToString());//查询出的总记录数，由实际SQL及查询条件动态获得
            }

            b.Append("<TABLE>");
            //在客户端用Count节点获取总数
            b.Append("<Count>" + totalCount + "</Count>");
            b.Append("<PageSize>" + PageSize + "</PageSize>");
            b.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
            //数据区
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                b.Append("<Item>");
                b.Append("<ID CLASS=\"ColC\" >");
                b.Append("<![CDATA[\n" + "<input type=checkbox ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                b.Append("\n]]></ID>");
                b.Append("<Num class='Num'>");
                // Num continues from fromIndex, so numbering carries on across pages instead of
                // restarting at 1.
                b.Append("<![CDATA[\n " + ((fromIndex + i).ToString()) + "\n]]>");
                b.Append("</Num>");
                b.Append("<SAPCode class=\"SAPCode\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["SAPCode"])) + "\n]]>");
                b.Append("</SAPCode>");
                b.Append("<Result>");
                // Result is the fixed text 失败 for every row.
                b.Append("<![CDATA[\n " + "失败" + "\n]]>");
                b.Append("</Result>");
                b.Append("<Detail class=\"Detail\">");
                b.Append("<![CDATA[\n " + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Detail"])) + "\n]]>");
                b.Append("</Detail>");
                b.Append("<Time>");
                b.Append("<![CDATA[\n " + PublicFuction.CNullToStr(row["CreateTime"]) + "\n]]>");
                b.Append("</Time>");
                b.Append("</Item>");
            }
            b.Append("</TABLE>");
            return GlobalObject.escape(b.ToString());
        }


        /// <summary>
        /// 导出Excel
        /// </summary>
        public void DoExport()
        {
            // Builds an export table whose headers include every name in the upload page's
            // ColumsNames plus 资产名称, a one-based 序号 and 错误详情 taken from Detail; all of the user's
            // log rows are exported with no paging.
            string sql = "SELECT * FROM PartyAMaterialUploadErrorLog WHERE CreateUserID=@CreateUserID";
            ParameterList pars = new ParameterList();
            pars.addParameter("@CreateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pars, dt);

            DataTable table = new DataTable();
            table.Columns.Add("序号");
            table.Columns.Add("甲供材类型");
            table.Columns.Add("材料类别");
            table.Columns.Add("资产名称");
            table.Columns.Add("资产分类编码");
            table.Columns.Add("SAP物料编码");
            table.Columns.Add("品牌");
            table.Columns.Add("规格");
            table.Columns.Add("型号");
            table.Columns.Add("色号");
            table.Columns.Add("单位");
            table.Columns.Add("单价");
            table.Columns.Add("单位/最小单位换算比例");
            table.Columns.Add("供应商编码");
            table.Columns.Add("供应商");
            table.Columns.Add("供应商版本");
            table.Columns.Add("供货周期");
            table.Columns.Add("使用位置");
            table.Columns.Add("备注");
            table.Columns.Add("错误详情");

            for (int index = 0; index < dt.Rows.Count; index++)
            {
                DataRow row = dt.Rows[index];
                DataRow rowNew = table.NewRow();
                rowNew["序号"] = index + 1;
                rowNew["甲供材类型"] = PublicFuction.CNullToStr(row["MaterialTypeName"]);
                rowNew["材料类别"] = PublicFuction.CNullToStr(row["MaterialCatagory"]);
                rowNew["资产名称"] = PublicFuction.CNullToStr(row["MaterialName"]);
                rowNew["资产分类编码"] = PublicFuction.CNullToStr(row["MaterialCode"]);
                rowNew["SAP物料编码"] = PublicFuction.CNullToStr(row["SAPCode"]);
                rowNew["品牌"] = PublicFuction.CNullToStr(row["Brand"]);
                rowNew["规格"] = PublicFuction.CNullToStr(row["Spec"]);
                rowNew["型号"] = PublicFuction.CNullToStr(row["Model"]);
                rowNew["色号"] = PublicFuction.CNullToStr(row["ColorNo"]);
                // The 单位 header is filled from the log's UnitName column.
                rowNew["单位"] = PublicFuction.CNullToStr(row["UnitName"]);
                rowNew["单价"] = PublicFuction.CNullToStr(row["Price"]);
                rowNew["单位/最小单位换算比例"] = PublicFuction.CNullToStr(row["UnitConvertRate"]);
                rowNew["供应商编码"] = PublicFuction.CNullToStr(row["SupplierCode"]);
                rowNew["供应商"] = PublicFuction.CNullToStr(row["Supplier"]);
                rowNew["供应商版本"] = PublicFuction.CNullToStr(row["SupplierVersion"]);
                rowNew["供货周期"] = PublicFuction.CNullToStr(row["SupplyCycle"]);
                rowNew["使用位置"] = PublicFuction.CNullToStr(row["UsePlace"]);
                rowNew["备注"] = PublicFuction.CNullToStr(row["Remark"]);
                rowNew["错误详情"] = PublicFuction.CNullToStr(row["Detail"]);
                table.Rows.Add(rowNew);
            }
            // The title carries the export day in yyyy-MM-dd form.
            string title = "甲供档案批量导入错误信息(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";
            // FormatData prepares the table and ToExcelFast writes it out under the title.
            dt = new Excel().FormatData(table);
            new Excel().ToExcelFast(null, dt, title);
        }
    }
}
