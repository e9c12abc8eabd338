/*
 * Takes uploaded Excel workbooks and parses each sheet whose header row holds every required
 * column into a DataSet kept in session under "PartyAMaterialS". It reports the outcome to the
 * parent frame through parent.Upload script calls. Grid later reads that DataSet and returns an
 * escaped XML table listing every row of every stored sheet on one page, with each value passed
 * through ReplaceStr. The remaining AjaxPro methods look up a type number in System_ParamValue,
 * fetch an ID through Material, and call Material's Delete. Until an upload succeeds, the session
 * holds nothing and Grid returns an empty table.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using WyglClass.StoreHouseNew;
using System.Text;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.Ado;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class PartyAMaterialUpload : BasePage
    {
       /// <summary>
       /// Required header names, comma separated. CheckDt skips a sheet whole if any one of them is
       /// missing, and Grid reads each of them by name. Extra columns are allowed and ignored.
       /// </summary>
       string ColumsNames = "甲供材类型,材料类别,资产分类编码,SAP物料编码,品牌,规格,型号,色号,单位,单价,单位/最小单位换算比例,供应商编码,供应商,供应商版本,供货周期,使用位置,备注";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering both types lets page script call their AjaxPro methods.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PartyAMaterialUpload));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PartyAMaterialDetail));
            // The upload branch runs only when the request carries files; otherwise Page_Load only
            // registers the types.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    this.SaveFiles();
                }
                catch (Exception exception)
                {
                    // The message goes inside a double-quoted script string. Line breaks and
                    // backslashes are stripped so the parent.Upload.Error call stays on one line.
                    base.Response.Write("<script>parent.Upload.Error(\"" + exception.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace(@"\", "") + "\");</script>");
                }
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        private void SaveFiles()
        {
            // Cleared before any parsing, so a failed upload leaves no earlier data for Grid to
            // show.
            Session["PartyAMaterialS"] = null; //清理上次的文件
            HttpFileCollection Files = Request.Files;
            string Path = FileUoload.ServerPath + @"\upload\StoreHouse\Material\";
            if (!System.IO.Directory.Exists(Path))
            {
                System.IO.Directory.CreateDirectory(Path);
            }

            string fileName = "";
            for (int i = 0; i < Files.Count; i++)
            {
                HttpPostedFile objFile = Files[i];
                // The timestamp has second resolution, so the user ID and loop index keep files
                // saved in the same second apart. The .xls extension is fixed whatever was
                // uploaded.
                fileName = "PartyAMaterial" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + SystemUsers.UserID + "_" + i.ToString() + ".xls";
                FileUoload.SaveAsFile(objFile, Path + @"" + fileName);

                // Each successful file replaces the session DataSet and writes its own script.
                // With several files, the last one that passes keeps its data.
                SaveDataToSession(Path + @"" + fileName);
            }
        }
        /// <summary>
        /// 加载Excel文档数据到session
        /// </summary>
        /// <param name="filePath"></param>
        private void SaveDataToSession(string filePath)
        {
            DataSet ds = new DataSet();
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            workbook.Open(filePath);
            string strExcelSheetName = string.Empty;
            int sheetIndex = 0;

            foreach (Aspose.Cells.Worksheet worksheet in workbook.Worksheets)
            {
                // MaxRow and MaxColumn are zero-based, so a sheet holding only a header row or a
                // single column is skipped.
                if (worksheet.Cells.MaxRow > 0 && worksheet.Cells.MaxColumn > 0)
                {
                    string Err = string.Empty;
                    // The first row becomes the column names (the last argument is true), and
                    // every cell is exported as a string. That is why CheckDt and Grid look
                    // columns up by header text.
                    DataTable dt = worksheet.Cells.ExportDataTableAsString(0, 0, worksheet.Cells.MaxRow + 1, worksheet.Cells.MaxColumn + 1, true);

                    //检查格式
                    if (!CheckDt(dt))
                    {
                        // A sheet without the full header is dropped silently; only an upload
                        // where every sheet fails gets the format error below.
                        continue;
                    }
                     
                    // sheetIndex counts only kept sheets, so the names run dt0, dt1… without gaps
                    // even when sheets in between are skipped.
                    dt.TableName = "dt" + sheetIndex.ToString();
                    sheetIndex += 1;

                    ds.Tables.Add(dt.Copy());
                }
            }
            // The session check comes after parsing. On an expired session nothing is stored and
            // the saved file stays on disk.
            if (Session["UserID"] == null)
            {
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
            }
            else if (ds.Tables.Count == 0)
            {
                Response.Write("<script>parent.Upload.Error('上传的文件格式不正确，请参照模板文件核对');</script>");
            }
            else
            {
                // The file is deleted only on success, once its data has been copied into the
                // DataSet.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                Session["PartyAMaterialS"] = ds;
                Response.Write("<script>parent.Upload.Finish();</script>");
            }
        }

        private bool CheckDt(DataTable dt)
        {
            // Returns true only if every required name is among the table's columns; the first
            // missing name ends the check.
            string[] array = ColumsNames.Split(new char[] { ',' });
            for (int i = 0; i < array.Length; i++)
            {
                if (dt.Columns[array[i]] == null)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// 表格
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            System.Text.StringBuilder XmlStr = new System.Text.StringBuilder();

            // With no stored DataSet, an empty one is used, so Grid returns a table with Count 0
            // and no Item elements instead of throwing.
            DataSet CheckStandardSet = Session["PartyAMaterialS"] as DataSet ?? new DataSet();

            //总记录数
            int totalCount = 0;
            // All stored sheets are listed together, so the count sums rows over every table. For
            // example, sheets with 3 and 2 rows give 5.
            for (int i = 0; i < CheckStandardSet.Tables.Count; i++)
            {
                totalCount += CheckStandardSet.Tables[i].Rows.Count;
            }

            XmlStr.Append("<TABLE>");
            XmlStr.Append("<Count>" + totalCount.ToString() + "</Count>");
            // PageSize is set to the total and CurrentPage to 0, so the client receives every row
            // as one page. The PageSize, CurrentPage and Condition arguments are not read.
            XmlStr.Append("<PageSize>" + totalCount.ToString() + "</PageSize>");
            XmlStr.Append("<CurrentPage>0</CurrentPage>");

            // rowIndex carries on across tables and is 1-based. Sheets with 3 and 2 rows give rows
            // numbered 1 to 5.
            int rowIndex = 0;
            for (int i = 0; i < CheckStandardSet.Tables.Count; i++)
            {
                DataTable dt = CheckStandardSet.Tables[i];
                foreach (DataRow dr in dt.Rows)
                {
                    rowIndex += 1;

                    XmlStr.Append("<Item>");
                    //标记
                    XmlStr.Append("<ID CLASS=\"ColC\" >");
                    // The checkbox value equals the row's Num, counted across all sheets, not a
                    // position within one table.
                    XmlStr.Append("<![CDATA[\n<input type=checkbox value='" + rowIndex + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    XmlStr.Append("\n]]></ID>");
                    //序号
                    XmlStr.Append("<Num class='Num'>");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(rowIndex.ToString());
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Num>");
                    //甲供材类型
                    XmlStr.Append("<MaterialType class=\"MaterialType\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["甲供材类型"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</MaterialType>");
                    //材料类别
                    XmlStr.Append("<MaterialCatagory class=\"MaterialCatagory\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["材料类别"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</MaterialCatagory>");
                    //资产名称
                    XmlStr.Append("<MaterialName class=\"MaterialName\">");
                    XmlStr.Append("<![CDATA[\n ");
                    // MaterialName is not a required column; when a sheet lacks it, the cell is
                    // left empty.
                    if (dt.Columns["MaterialName"]==null)
                    {
                        XmlStr.Append("");
                    }
                    else
                    {
                        XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["MaterialName"])));
                    }
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</MaterialName>");
                    //资产分类编码
                    XmlStr.Append("<MaterialCode class=\"MaterialCode\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["资产分类编码"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</MaterialCode>");
                    //SAP物料编码
                    XmlStr.Append("<SAPCode class=\"SAPCode\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["SAP物料编码"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</SAPCode>");
                    //品牌
                    XmlStr.Append("<Brand class=\"Brand\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["品牌"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Brand>");
                    //规格
                    XmlStr.Append("<Spec class=\"Spec\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["规格"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Spec>");
                    //型号
                    XmlStr.Append("<Model class=\"Model\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["型号"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Model>");
                    //色号
                    XmlStr.Append("<ColorNo class=\"ColorNo\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["色号"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</ColorNo>");
                    //单位
                    XmlStr.Append("<Unit class=\"Unit\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["单位"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Unit>");
                    //价格
                    XmlStr.Append("<Price class=\"Price\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["单价"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Price>");
                    //单位/最小单位换算比例
                    XmlStr.Append("<UnitConvertRate class=\"UnitConvertRate\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["单位/最小单位换算比例"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</UnitConvertRate>");
                    //供应商编码
                    XmlStr.Append("<SupplierCode class=\"SupplierCode\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["供应商编码"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</SupplierCode>");
                    //供应商
                    XmlStr.Append("<Supplier class=\"Supplier\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["供应商"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Supplier>");
                    //供应商版本
                    XmlStr.Append("<SupplierVersion class=\"SupplierVersion\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["供应商版本"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</SupplierVersion>");
                     //供货周期
                    XmlStr.Append("<SupplyCycle class=\"SupplyCycle\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["供货周期"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</SupplyCycle>");
                    //使用位置
                    XmlStr.Append("<UsePlace class=\"UsePlace\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["使用位置"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</UsePlace>");
                    //备注
                    XmlStr.Append("<Remark class=\"Remark\">");
                    XmlStr.Append("<![CDATA[\n ");
                    XmlStr.Append(ReplaceStr(PublicFuction.CNullToStr(dr["备注"])));
                    XmlStr.Append("\n]]>");
                    XmlStr.Append("</Remark>");

                    //结束标记
                    XmlStr.Append("</Item>");
                }
            }
            XmlStr.Append("</TABLE>");
            // The XML is escaped the way JavaScript's escape() does it, so the client must
            // unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(XmlStr.ToString());
        }
        #region
        public string ReplaceStr(string str)
        {
            // Read on every call, which means 17 times per row in Grid, or 18 when MaterialName
            // exists.
            string strRe=PublicFuction.CNullToStr(new SystemParamValue().getParamValue("305020201013","1"));
            if(!string.IsNullOrEmpty(strRe))
            { 
                // Each comma-separated token is removed from the text in order. With the parameter
                // "a,b", the text "abcab" becomes "c".
                string[] reArray=strRe.Split(',');
                foreach (string re in reArray)
                {
                    str=str.Replace(re,"");
                }
            }
            return str;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetMaterialTypeValue(string MaterialType)
        {
            int ParamValue= 0;
            // Matches the given name within parameter type 305017. When several rows match, only
            // the first one's value is used.
            string strSql = "select ParamValue from System_ParamValue with (nolock) where ParamTypeID='305017' and ParamValueName=@ParamValueName";

            ParameterList PList = new ParameterList();
            PList.addParameter("@ParamValueName", MaterialType);
            DataTable dt = new DataTable();

            BelleRia.DataSource.Query(strSql, PList, dt);
            if(dt.Rows.Count>0)
            {
                ParamValue = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            // Returned as a JSON number, for example "3", or "0" when no row matches.
            return Newtonsoft.Json.JsonConvert.SerializeObject(ParamValue);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetCID(string SAPCode, string SupplierCode, string SupplierVersion)
        {
            Material material = new Material();
            // The three values go straight to Material.QueryPartyAmaterialID, and its long result
            // is returned as JSON.
            long CID = material.QueryPartyAmaterialID(SAPCode, SupplierCode, SupplierVersion);

            return Newtonsoft.Json.JsonConvert.SerializeObject(CID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete()
        {
            
            // No row selection is passed from here. The ReturnCode from Material.Delete is
            // returned serialized as JSON.
            ReturnCode returncode = new Material().Delete();

            return Newtonsoft.Json.JsonConvert.SerializeObject(returncode);
        }

        #endregion
    }
}
