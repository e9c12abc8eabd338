/*
 * Accepts Excel workbooks posted to the page, reads each worksheet into a DataTable, and keeps
 * only sheets whose header row holds every name in ColumsNames. It stores the kept tables as one
 * DataSet in session under "ContractMaterialS" and writes a script that calls the parent frame's
 * Upload.Finish or Upload.Error. The AJAX method Grid later reads that same session entry and
 * renders its rows as escaped XML-like markup for a client grid, so an upload must come first;
 * without one Grid returns an empty table with a count of zero. Two other AJAX methods look up a
 * department ID by name, or house IDs from a list of names, through parameterized queries.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Aspose.Cells;
using BelleRia;
using BelleRia.Base;
using Newsee.Web.Control;
using System.Security.Cryptography;
using BelleRia.Tools;
using Microsoft.JScript;

namespace WebRoot.StoreHouseManagementNew
{
	public class ContractMaterialUpload : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.PlaceHolder dataHolder;

        /// <summary>
        /// CheckDt requires each of these eleven comma-separated header names as a column, and Grid
        /// reads rows by the same names, so the two must be kept in sync.
        /// </summary>
        private string ColumsNames = "资产名称,资产分类编码,合同内物料名称,品牌,规格,型号,供货周期,最小起订量,单位,单价,备注";
		#region 下面是service里边的东西
		protected void Page_Load(object sender, EventArgs e)
        {
            //注册Ajax
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.StoreHouseManagementNew.ContractMaterialUpload));
            // Two more page types are registered besides this one, so their AJAX proxies are also
            // emitted on this page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.StoreHouseManagementNew.ContractMaterialDetail));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.StoreHouseManagementNew.PartyAMaterialDetail));


            // Requests without posted files, such as a plain page load, do nothing beyond the
            // registrations above.
            if (Request.Files != null && Request.Files.Count > 0)
            {
                try
                {
                    //执行文件上传与Session保存操作
                    SaveFiles();
                }
                catch (Exception exc)
                {
                    // Newlines and backslashes are stripped so the message stays on one line
                    // inside the JavaScript string literal passed to Upload.Error.
                    Response.Write("<script>parent.Upload.Error(\"" + exc.Message.Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\\", "") + "\");</script>");
                }
            }
        }

      

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns></returns>
        private void SaveFiles()
        {
            // 默认Session值为空
            Session["ContractMaterialS"] = null;
            // 获取上传文件
            HttpFileCollection PostedFiles = Request.Files;

            // 上传目录
            string folder = BelleRia.Tools.FileUoload.ServerPath + "\\upload\\StoreHouse\\Material\\";
            // The upload folder is created on first use, so a fresh server needs no setup.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // 文件名
            string fileName = string.Empty;
            // Every file gets its own name from the timestamp to the second, the user ID and the
            // index i, so files in one request don't overwrite each other. Each call to
            // SaveDataToSession replaces the session entry, so after several files it holds the
            // data of the last file that passed the checks.
            for (int i = 0; i < PostedFiles.Count; i++)
            {
                HttpPostedFile postFile = PostedFiles[i];
                // 设置文件名
                fileName = "ContractMaterial" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + BelleRia.Ado.SystemUsers.UserID + "_" + i + ".xls";
                // 上传文件
                FileUoload.SaveAsFile(postFile, folder + fileName);
                // 保存数据到Session变量中
                SaveDataToSession(folder + fileName);
            }
        }

        /// <summary>
        /// 将Excel中的数据保存到Session中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        private void SaveDataToSession(string filePath)
        {
            // 数据集
            DataSet dst = new DataSet();
            Workbook wBook = new Workbook();
            // The workbook is read from the copy just saved to disk, not from the request stream.
            wBook.Open(filePath);
            // 文档名称
            string documentName = string.Empty;
            // 文档索引
            int documentIndex = 0;
            // 装载数据
            foreach (Worksheet workSheet in wBook.Worksheets)
            {
                // 判断当前工作表是否为空表
                if (workSheet.Cells.MaxRow <= 0 || workSheet.Cells.MaxColumn <= 0)
                {
                    // A sheet with MaxRow 0 has at most a header row and no data, so it is
                    // skipped; a sheet whose only column is A (MaxColumn 0) is skipped as well.
                    continue;
                }
                // 临时文档名称
                string tempName = string.Empty;
                // 将工作表内容导入到表中
                DataTable dt = workSheet.Cells.ExportDataTable(0, 0, workSheet.Cells.MaxRow + 1, workSheet.Cells.MaxColumn + 1, true);

                //判断导入Table的正确性
                if (!CheckDt(dt))
                {
                    // ExportDataTable was called with true, so the first row became the column
                    // names, and a header that doesn't match exactly drops the sheet without an
                    // error. Only accepted sheets advance documentIndex, so the tables are named
                    // dt0, dt1 and so on without gaps.
                    continue;
                }
                // 更改表名
                dt.TableName = "dt" + documentIndex.ToString();
                //添加文档索引
                documentIndex++;
                //装载数据
                dst.Tables.Add(dt.Copy());
            }
          
            //如果Session失效的 提示超时
            if (Session["UserID"] == null)
            {
                // The session check comes after the workbook is parsed, and this return happens
                // before the delete below, so the saved file remains in the upload folder.
                Response.Write("<script>parent.Upload.Error('用户Session失效，请重新登录！');</script>");
                return;
            }

            // 如果文件存在,则删除文件
            if (File.Exists(filePath))
            {
                // Once parsed, the disk copy is removed and the data lives on only in session.
                File.Delete(filePath);
            }
            //提示导入的数据 文件格式不正确
            if (dst.Tables.Count == 0)
            {
                // Reached when no sheet passed both checks; the session entry then stays null, as
                // SaveFiles set it, unless an earlier file in the same request had stored its
                // data.
                Response.Write("<script>parent.Upload.Error('上传的文件格式不正确，请参照模板文件核对');</script>");
                return;
            }
                
            // 保存数据集
            HttpContext.Current.Session["ContractMaterialS"] = dst;
            // 提示用
            Response.Write("<script>parent.Upload.Finish();</script>");
        }

        /// <summary>
        /// DataColumnCollection returns null for a missing column name, so one absent header
        /// rejects the table, while extra columns are allowed.
        /// </summary>
        private bool CheckDt(DataTable dt)
        {
            string[] proStr = ColumsNames.Split(',');
            for (int i = 0; i < proStr.Length; i++)
            {
                if (dt.Columns[proStr[i]] == null) return false;
            }
            return true;
        }
        #endregion
        #region 拖过来的东西

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="PageSize">每页大小</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            // 声明构造
            StringBuilder sb = new StringBuilder();
            // 从Session中获取导入的数据
            DataSet ds = HttpContext.Current.Session["ContractMaterialS"] as DataSet ?? new DataSet();
            // 统计总记录数
            int _totalCount = 0;
            // PageSize, CurrentPage and Condition are not used; every row of every session table
            // is counted and returned. For example, tables of 3 and 5 rows give a Count of 8.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                _totalCount += ds.Tables[i].Rows.Count;
            }
            // 初始化COunt,PageSize,CurrentPage属性
            sb.Append("<TABLE>");
            sb.Append("<Count>" + _totalCount + "</Count>");
            // PageSize is set to the total and CurrentPage to 0, so the client treats all rows as
            // a single page.
            sb.Append("<PageSize>" + _totalCount + "</PageSize>");
            sb.Append("<CurrentPage>0</CurrentPage>");
            // 总行数
            int iNum = 0;
            // 将数据集加载到表格中
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                //循环Session中保存的Datatable集合
                DataTable dt = ds.Tables[i];
                // iNum keeps counting across tables, so rows are numbered 1 to the total in
                // session order, and the checkbox value is that same number.
                foreach (DataRow row in dt.Rows)
                {
                    //Json格式的当前循环项目
                    iNum++; //行号
                    sb.Append("<Item>");//开始一行
                    sb.Append("<ID CLASS=\"ColC\" >");
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + iNum + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                    sb.Append("\n]]></ID>");
                    sb.Append("<Num class='Num'>");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(iNum.ToString());
                    sb.Append("\n]]>");
                    sb.Append("</Num>");
                    sb.Append("<MaterialName class=\"MaterialName\">");
                    sb.Append("<![CDATA[\n ");
                    // These lookups by name can't fail on a missing column, because only tables
                    // that passed CheckDt reach the session.
                    sb.Append(PublicFuction.CNullToStr(row["资产名称"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialName>");
                    sb.Append("<MaterialCode class=\"MaterialCode\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["资产分类编码"]));
                    sb.Append("\n]]>");
                    sb.Append("</MaterialCode>");
                    sb.Append("<ContractMaterialName class=\"ContractMaterialName\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["合同内物料名称"]));
                    sb.Append("\n]]>");
                    sb.Append("</ContractMaterialName>");
                    sb.Append("<Brand class=\"Brand\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["品牌"]));
                    sb.Append("\n]]>");
                    sb.Append("</Brand>");
                    sb.Append("<Spec class=\"Spec\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["规格"]));
                    sb.Append("\n]]>");
                    sb.Append("</Spec>");
                    sb.Append("<Model class=\"Model\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["型号"]));
                    sb.Append("\n]]>");
                    sb.Append("</Model>");
                    sb.Append("<SupplyCycle class=\"SupplyCycle\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["供货周期"]));
                    sb.Append("\n]]>");
                    sb.Append("</SupplyCycle>");
                    sb.Append("<MinOrder class=\"MinOrder\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["最小起订量"]));
                    sb.Append("\n]]>");
                    sb.Append("</MinOrder>");
                    sb.Append("<Unit class=\"Unit\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["单位"]));
                    sb.Append("\n]]>");
                    sb.Append("</Unit>");
                    sb.Append("<Price class=\"Price\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["单价"]));
                    sb.Append("\n]]>");
                    sb.Append("</Price>");
                    sb.Append("<Remark class=\"Remark\">");
                    sb.Append("<![CDATA[\n ");
                    sb.Append(PublicFuction.CNullToStr(row["备注"]));
                    sb.Append("\n]]>");
                    sb.Append("</Remark>");
                    sb.Append("</Item>");//结束
                }
            }
            sb.Append("</TABLE>");
            // The whole markup goes through the JScript escape function, so the client has to
            // unescape it before parsing.
            return GlobalObject.escape(sb.ToString());
        }
        #endregion 拖过来的东西
       

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetDepartmentId(string DepartmentName)
        {
            string _departmentID = "";
            string _sql = "select top 1 DepartmentID from System_Department where DepartmentName=@DepartmentName";
            ParameterList _parameterList = new ParameterList();
            _parameterList.addParameter("@DepartmentName", DepartmentName);
            DataTable _dtDepartment = new DataTable();
            DataSource.Query(_sql, _parameterList, _dtDepartment);
            // With "top 1" the query returns at most one row, so the result is an empty string
            // when no department has that name.
            if (_dtDepartment.Rows.Count == 1)
            {
                _departmentID = PublicFuction.CNullToStr(_dtDepartment.Rows[0][0]);
            }
            return _departmentID;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetHouseIds(string HouseNames)
        {
            string _houseIds = "";
            // The names are split on ASCII and full-width commas and semicolons, empty entries and
            // duplicates are dropped, and the rest are rejoined with commas. For example, "A，B;A"
            // becomes "A,B".
            HouseNames = string.Join(",",HouseNames.Split(new char[]{',', ';', '，', '；'}, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray());
            // When no names remain, HouseNames is empty, and Split still yields one empty entry,
            // so the query runs with a single empty parameter.
            string[] _houseNameList = HouseNames.Split(',');
            string[] _paramNames = new string[_houseNameList.Length];
            ParameterList _parameterList = new ParameterList();
            for (int i = 0; i < _houseNameList.Length; i++)
            {
                // Each name is bound to its own parameter, @HouseName0 and up, and the IN list
                // contains only these parameter names.
                _paramNames[i] = "@HouseName" + i;
                _parameterList.addParameter(_paramNames[i], _houseNameList[i]);
            }
            string _sql = "select ID from CRM_HouseInfo where ResKind=1 and ResName in (" + string.Join(",", _paramNames) + ")";
            DataTable _dt = new DataTable();
            DataSource.Query(_sql, _parameterList, _dt);
            // IDs are returned only when the row count equals the number of distinct names; for
            // "A,B", exactly two rows give both IDs and any other count gives an empty string.
            if (_dt.Rows.Count == HouseNames.Split(',').Length)
            {
                foreach (DataRow _dr in _dt.Rows)
                {
                    _houseIds += "," + PublicFuction.CNullToStr(_dr[0]);
                }
                // Every ID was prefixed with a comma, so trimming the leading one leaves a plain
                // comma-separated list in the order the query returned it.
                _houseIds = _houseIds.TrimStart(',');
            }
            return _houseIds;
        }

    }
}
