/*
 * Imports uploaded Excel sheets of assets for review. Page_Load hands any posted files to
 * SaveFiles, which saves each file to disk and has SaveDataToSession read its worksheets with
 * Aspose.Cells. Sheets whose header row has every name in ColumsNames are kept, the file is
 * deleted, and the kept tables go into Session["UnBuyInMaterial"]. Outcomes reach the hosting
 * frame as script calls to parent.Upload.Finish or parent.Upload.Error. Grid renders every stored
 * row as a single-page escaped XML-like document, and MaterialInfo returns a material's details as
 * JSON.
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
using System.Data.OleDb;
using System.IO;
using System.Text;
using BelleRia.Tools;
using BelleRia.Base;
using WyglClass.StoreHouseNew;
using Microsoft.JScript;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class UnBuyMaterialInUpload : BasePage
    {
        /// <summary>
        /// Holds the seventeen required header names, comma separated. CheckDt splits them, and
        /// Grid reads each one by name, so renaming one here means renaming it in Grid too.
        /// </summary>
        private string ColumsNames = "资产分类编码,资产名称,资产类型,品牌,规格,型号,单位,数量,单价,最小计量单位数量,最小计量单位单价,总金额,发票抬头,质保期,保修期,生产日期,备注";

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(UnBuyMaterialInUpload));
            // Any posted file turns this request into an upload.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    SaveFiles();
                }
                catch (Exception ee)
                {
                    // Line breaks and backslashes are stripped before the message goes into a
                    // double-quoted JavaScript string argument; a raw line break there would end
                    // the script string.
                    Response.Write("<script>parent.Upload.Error(\"" + ee.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }

            }
        }

        private void SaveFiles()
        {
            // Earlier results are cleared first, so an upload that fails or yields no accepted
            // sheet leaves nothing stale for Grid.
            Session["UnBuyInMaterial"] = null;
            HttpFileCollection Filecoll = Request.Files;
            string nowFileServerPath = BelleRia.Tools.FileUoload.ServerPath;
            // Files go under upload\StoreHouse\Material below the configured server path, and the
            // folder is created on first use.
            string FilePath = nowFileServerPath + @"\upload\StoreHouse\Material\";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);

            }


            string name = string.Empty;
            for (int i = 0; i < Filecoll.Count; i++)
            {
                HttpPostedFile hpf = Filecoll[i];
                // The name combines a second-resolution timestamp, the user id and the file index,
                // so files from one request get distinct names. Each file is saved with an .xls
                // extension whatever it was uploaded as.
                name = "UnBuyInMaterial" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + BelleRia.Ado.SystemUsers.UserID + "_" + i + ".xls";
                BelleRia.Tools.FileUoload.SaveAsFile(hpf,FilePath+name);
                // Each file is parsed right after it is saved, and each parse that yields tables
                // overwrites the session value. With several files, the last one that yields
                // tables is what Grid shows.
                SaveDataToSession(FilePath+ name);
            }
        }

        private void SaveDataToSession(string filePath)
        {
            DataSet ds = new DataSet();
            Aspose.Cells.Workbook objWorkbook = new Aspose.Cells.Workbook();
            objWorkbook.Open(filePath);
            int i = 0;
            foreach (Aspose.Cells.Worksheet ws in objWorkbook.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based indexes of the last used row and column. A
                // sheet with only a header row, or only one column, is therefore skipped.
                if (ws.Cells.MaxRow <= 0 || ws.Cells.MaxColumn <= 0)
                {
                    continue;
                }
                else
                {
                    // The counts are the indexes plus one, so MaxRow 10 reads 11 rows. The first
                    // row becomes column names, leaving 10 data rows.
                    DataTable dt = ws.Cells.ExportDataTable(0, 0, ws.Cells.MaxRow + 1, ws.Cells.MaxColumn + 1, true);

                    // A sheet missing any required header is skipped silently. An error reaches
                    // the user only when no sheet passes.
                    if (!CheckDt(dt))
                    {
                        continue;
                    }
                    // Tables are named dt0, dt1 and so on, counting accepted sheets only. This
                    // keeps names unique, since DataSet rejects duplicate table names.
                    dt.TableName = "dt" + i;
                    i++;
                    ds.Tables.Add(dt.Copy());

                }

            }


            // On failure the method returns before the delete below, and
            // Session["UnBuyInMaterial"] keeps the null set in SaveFiles.
            if (Session["UserID"] == null)
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }

            // The saved file is needed only for parsing and is removed once its tables are in
            // memory.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }



            // An empty DataSet means no worksheet carried all the template headers.
            if (ds.Tables.Count == 0)
            {
                    Response.Write("<script>parent.Upload.Error('上传的文件格式不正确，请参照模板文件核对');</script>");
            }
            else
            {

                Session["UnBuyInMaterial"] = ds;
                Response.Write("<script>parent.Upload.Finish();</script>");
            }
         
        }

        /// <summary>
        /// Returns true only if every name in ColumsNames is a column of dt. Extra columns and
        /// column order do not matter. DataColumnCollection's name indexer returns null for a
        /// missing column.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] nameList = ColumsNames.Split(',');
           
            foreach (string s in nameList)
            {
                if (dt.Columns[s] == null)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// PageSize, CurrentPage and Condition are not used. All stored rows come back as one page,
        /// with Count and PageSize both set to the total row count and CurrentPage fixed at 0.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sb = new StringBuilder();

            // With no upload in session, an empty DataSet is used, giving Count 0 and an empty
            // <TABLE>.
            DataSet ds = Session["UnBuyInMaterial"] as DataSet ?? new DataSet();
        
                int count = 0;

                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    count += ds.Tables[i].Rows.Count;
                }
                sb.Append("<TABLE>");
                sb.Append("<Count>" + count + "</Count>");
            sb.Append("<PageSize>" + count + "</PageSize>");
            sb.Append("<CurrentPage>0</CurrentPage>");
            // rowindex runs one-based across all tables; 3 rows in dt0 and 2 in dt1 give 1 to 5.
            // It serves as both the checkbox value and the displayed number.
            int rowindex=0;
            for (int j = 0; j < ds.Tables.Count; j++)
            {
                DataTable dt = ds.Tables[j];
                foreach (DataRow dr in dt.Rows)
                {
                    rowindex++;
                    sb.Append("<Item>");
                    sb.Append("<ID CLASS=\"ColC\" >");
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + rowindex + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    sb.Append("\n]]></ID>");

                    sb.Append("<Num class='Num'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(rowindex.ToString());
                    sb.Append("\n]]>");
                    sb.Append("</Num>");

                    sb.Append("<MaterialCode class=\"MaterialCode\">");
                    sb.Append("<![CDATA[\n ");
                    // Cells are read by the header names CheckDt required. They are HTML-encoded
                    // as raw text, with no numeric or date formatting.
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["资产分类编码"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialCode>");

                    sb.Append("<MaterialName class=\"MaterialName\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["资产名称"])));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialName>");
                    sb.Append("<AssetClass class=\"AssetClass\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["资产类型"])));
                    sb.Append("\n]]>");
                    sb.Append("</AssetClass>");
                    sb.Append("<Brand class=\"Brand\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["品牌"])));
                    sb.Append("\n]]>");
                    sb.Append("</Brand>");

                    sb.Append("<Spec class=\"Spec\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["规格"])));
                    sb.Append("\n]]>");
                    sb.Append("</Spec>");

                    sb.Append("<Model class=\"Model\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["型号"])));
                    sb.Append("\n]]>");
                    sb.Append("</Model>");

                    sb.Append("<Unit class=\"Unit\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["单位"])));
                    sb.Append("\n]]>");
                    sb.Append("</Unit>");

                    sb.Append("<Amount class=\"Amount\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["数量"])));
                    sb.Append("\n]]>");
                    sb.Append("</Amount>");

                    sb.Append("<Price class=\"Price\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["单价"])));
                    sb.Append("\n]]>");
                    sb.Append("</Price>");
                    sb.Append("<MinUnitAmount class=\"MinUnitAmount\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["最小计量单位数量"])));
                    sb.Append("\n]]>");
                    sb.Append("</MinUnitAmount>");

                    sb.Append("<StockPrice class=\"StockPrice\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["最小计量单位单价"])));
                    sb.Append("\n]]>");
                    sb.Append("</StockPrice>");

                    sb.Append("<TotalMoney class=\"TotalMoney\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["总金额"])));
                    sb.Append("\n]]>");
                    sb.Append("</TotalMoney>");

                    // The invoice-header value goes into a Remark element. Only the class
                    // attribute, Invoice versus Remark, tells it apart from the remark element
                    // below.
                    sb.Append("<Remark class=\"Invoice\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["发票抬头"])));
                    sb.Append("\n]]>");
                    sb.Append("</Remark>");

                    sb.Append("<Warranty class=\"Warranty\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["质保期"])));
                    sb.Append("\n]]>");
                    sb.Append("</Warranty>");
                    sb.Append("<WarrantyPeriod class=\"WarrantyPeriod\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["保修期"])));
                    sb.Append("\n]]>");
                    sb.Append("</WarrantyPeriod>");

                    sb.Append("<ProductionDate class=\"ProductionDate\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["生产日期"])));
                    sb.Append("\n]]>");
                    sb.Append("</ProductionDate>");

                    sb.Append("<Remark class=\"Remark\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["备注"])));
                    sb.Append("\n]]>");
                    sb.Append("</Remark>");


                    sb.Append("</Item>");


                }
            }
            sb.Append("</TABLE>");
            // The whole document is escape-encoded for the Ajax caller.
            return GlobalObject.escape(sb.ToString());
        }



        /// <summary>
        /// 查询资产的信息
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string MaterialInfo(string MaterialCode)
        {
            // Looks up the material by the given code and returns the resulting table serialized
            // by Data2Json.
            DataTable dt = new Material().QueryMaterialInfoByMaterialCode(MaterialCode);
            return PublicFunction.Data2Json(dt);
        }
    }
}
