/*
 * Loads developer-gift charge data from a spreadsheet into the current user's rows of a staging
 * table, then runs each staged row through a stored procedure in either check or import mode. The
 * client first pages the parsed rows held in Session["TargetResult"] through BindData. It then
 * stages them with InitData, which hands off to InitData2. Finally it calls ImportData repeatedly
 * with DoIndex 1, 2, 3…; the first call caches the staged IDs and two counters in session, and the
 * last call reports the counts and clears them. A DBAccessID above zero sends SQL to that account
 * set's decrypted connection, otherwise the default data source is used. ToExcel exports a charge
 * batch's detail rows as an .xls file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Text;
using WebRoot.MemberCS;
using Aspose.Cells;
using WyglClass.Charge;
using WyglClass.ParingCloud;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.Develop
{
    /// <summary>
    /// 制数据导入
    /// </summary>	
    public class DevelopImport : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.PlaceHolder pHolder;
        protected System.Web.UI.WebControls.PlaceHolder pHolder2;
        protected System.Web.UI.HtmlControls.HtmlSelect DBAccess;
        protected System.Web.UI.HtmlControls.HtmlSelect sSquareTypeID;
        protected System.Web.UI.HtmlControls.HtmlInputButton CarbarnbtnCheck;
        protected System.Web.UI.HtmlControls.HtmlInputButton CarbarnbtnImport;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidBatchId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidDBAccessID;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.HtmlControls.HtmlSelect sPayBank;
        protected System.Web.UI.HtmlControls.HtmlInputHidden OFileID;

        public string URL = string.Empty;

        /// <summary>
        /// Set by Page_Load for each request from DataFlag; the Ajax methods do not read these
        /// fields and take their own TableName, ProcName and DataFlag arguments instead.
        /// </summary>
        protected string DataFlag = string.Empty;
        protected string DataName = string.Empty;
        protected string FileName = string.Empty;
        protected string TableName = string.Empty;
        protected string ProcName = string.Empty;
        /// <summary>
        /// Stays "0" unless the UsingDBAccess app setting exists; only the exact value "1" makes
        /// Page_Load fill the account-set dropdown.
        /// </summary>
        protected string usingDBAccess = "0";
        /// <summary>
        /// Filled by BindDBAccess through GetJsArray's out parameter: the checked account set, or
        /// the first one when none is checked; stays 0 when the setting is off or the user has no
        /// account sets.
        /// </summary>
        protected long DBAccessID = 0;
        protected long nFileID = 0;
        /// <summary>
        /// Becomes 1 when WF_Business holds an active row for the fixed business code checked in
        /// Page_Load; otherwise it stays 0.
        /// </summary>
        protected int isOpenBpm = 0;
        protected int nIsCheck = 0;
        protected int CheckFail = 0;

        /// <summary>
        /// InitData2 and ImportData compare client-supplied names with these two constants using an
        /// ordinal, case-sensitive match, because the names are concatenated straight into SQL
        /// text; any other value throws before SQL is built.
        /// </summary>
        private const string ImportTableName = "开发商赠送导入中间表";
        private const string ImportProcName = "Wygl_System_TransDataForDevelopCharge";
        #region 内置属性
        /// <summary>
        /// Runs on every request, postbacks included, so the dropdowns and flags below are rebuilt
        /// each time rather than restored from view state.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers this page and three other page types with AjaxPro so that their AjaxMethod
            // members can be called from client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(DevelopImport));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.SystemManager.system.DepartmentTree));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(OfficeManagement.SystemManager.system.DataImport));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.BPMSite.WorkFlow.Business2BPMList));
            nFileID = new BelleRia.Ado.SystemFile().getFileId();
            DataTable dt = new DataTable();

            string sql = "select ParamValueName Label, ParamValue Value from System_ParamValue  with (nolock) where ParamTypeID = '30350002'  order by orderid asc ";

            BelleRia.DataSource.Query(sql, null, dt);

            // The list is cleared before it is refilled, so loading the page again does not
            // duplicate the options.
            sSquareTypeID.Items.Clear();

            // An empty-value "请选择" option is always first; the parameter rows follow in orderid
            // order.
            sSquareTypeID.Items.Add(new ListItem("请选择", ""));

            foreach (DataRow dr in dt.Rows)
            {
                sSquareTypeID.Items.Add(new ListItem(dr["Label"].ToString(), dr["Value"].ToString()));
            }

            // A missing key yields "0", so by default every query in the Ajax methods runs on the
            // default data source unless the client passes a positive dBAccessID.
            usingDBAccess = ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            if (usingDBAccess == "1")
            {
                //加载可用账套列表			
                BindDBAccess();
            }

            nIsCheck = BelleRia.Base.PublicFuction.CNullToInt(Request.QueryString["nIsCheck"]);
            CheckFail = BelleRia.Base.PublicFuction.CNullToInt(Request.QueryString["CheckFail"]);
            DataFlag = BelleRia.Base.PublicFuction.CNullToStr(Request.QueryString["DataFlag"]);

            // An empty DataFlag falls back to 1000, the payment-data mode.
            if (string.IsNullOrEmpty(DataFlag))
                DataFlag = "1000";

            //是否开通BPM审批
            string strSql = "select 1 from WF_Business where BusinessCode=303518590 and Status=1";
            DataTable dt1 = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt1);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                isOpenBpm = 1;
            }
            // Modes 1000 and 1001 only change the sample file name and title; both stage into the
            // same table and use the same procedure. Any other number leaves all four names empty.
            switch (int.Parse(DataFlag))
            {
                case 1000:
                    FileName = "地产支付数据样表.xls";
                    DataName = "地产支付数据导入";
                    TableName = "开发商赠送导入中间表";
                    ProcName = "Wygl_System_TransDataForDevelopCharge";
                    break;
                case 1001:
                    FileName = "地产已付数据样表.xls";
                    DataName = "地产已付数据导入";
                    TableName = "开发商赠送导入中间表";
                    ProcName = "Wygl_System_TransDataForDevelopCharge";
                    break;
                default:
                    break;
            }
            // On the first GET, the export button is hidden for every DataFlag except 1001. The
            // empty branch leaves its markup default unchanged.
            if (!IsPostBack)
            {
                if (DataFlag == "1001")
                {
                }
                else
                    Button1.Visible = false;
            }
        }

        /// <summary>
        /// Lists the account sets returned for the current user, records the preferred one in the
        /// DBAccessID field through GetJsArray, and selects that option when it is present in the
        /// list.
        /// </summary>
        private void BindDBAccess()
        {
            DBAccess.Items.Clear();
            //取出可用账套列表
            BelleRia.Base.DBAccessPageUrl dbAP = new BelleRia.Base.DBAccessPageUrl();
            BelleRia.Base.DBAccess[] dbArray = dbAP.GetDBAccessByUserID(BelleRia.Ado.SystemUsers.UserID);
            foreach (BelleRia.Base.DBAccess db in dbArray)
            {
                DBAccess.Items.Add(new ListItem(db.DBAccessName.ToString(), db.DBAccessID.ToString()));
            }
            string arrayString = GetJsArray(dbArray, out DBAccessID);
            if (DBAccess != null && DBAccess.Items.FindByValue(DBAccessID.ToString()) != null)
            {
                DBAccess.Items.FindByValue(DBAccessID.ToString()).Selected = true;
            }
        }

        /// <summary>
        /// Builds a JavaScript-style array literal, one [id,checked,'name','conn'] entry per
        /// account set, and reports which set counts as checked. Example: with IsChecked values
        /// 0,1,1 the last checked ID wins; with 0,0 the first set's ID is returned and its
        /// IsChecked is set to 1. An empty array gives "[]" and 0.
        /// </summary>
        private string GetJsArray(BelleRia.Base.DBAccess[] dbArray, out long checkedDBAccessID)
        {
            string resultString1 = string.Empty;
            long checkDBAccessID = 0;
            foreach (BelleRia.Base.DBAccess db in dbArray)
            {
                // A comma is added only before the second and later entries, so the list has no
                // leading or trailing separator.
                if (!String.IsNullOrEmpty(resultString1))
                {
                    resultString1 += ",";
                }
                resultString1 += "[" + db.DBAccessID + "," + db.IsChecked + ",'" + db.DBAccessName + "','" + db.ConnStr + "']";
                if (db.IsChecked == 1)
                {
                    checkDBAccessID = db.DBAccessID;
                }
            }
            // Fallback used only when at least one set exists and none was flagged; it also marks
            // that set as checked in the caller's array.
            if (dbArray.Length > 0 && checkDBAccessID == 0)
            {
                checkDBAccessID = dbArray[0].DBAccessID;
                dbArray[0].IsChecked = 1;
            }
            checkedDBAccessID = checkDBAccessID;
            return "[" + resultString1 + "]";
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent must run before base.OnInit so that Page_Load is attached to Load
        /// before the page lifecycle reaches it.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// 异步提交数据
        /// </summary>
        /// <param name="FreshData">是否为重新取数据。1=是；0=否，直接按分页读数据。</param> 
        /// <param name="CurrPage">当前已取出的客户端数据集的最后页号</param>      
        /// <param name="PageRows">分页行数</param>
        /// <param name="BindCondition">检索语句</param>
        /// <returns>返回数据集，4部分构成：总记录数§新取出的记录数§HTML§字段列表</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string BindData(int FreshData, int CurrPage, int PageRows, string BindCondition)
        {
            // Returns one page of the spreadsheet rows kept in Session["TargetResult"] as HTML
            // table rows. If that session entry is missing, the access to dt.Rows throws, and the
            // error message is returned in place of data.
            string tmpResult = string.Empty;
            try
            {
                DataTable dt = Session["TargetResult"] as DataTable;

                int i = dt.Rows.Count;

                string dataField = string.Empty;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Column names are joined with "￡"; the trailing separator is cut off below,
                    // so two columns give "A￡B".
                    dataField += dt.Columns[j].ColumnName + "￡"; //分隔符号
                }

                if (dataField.Length > 0)
                {
                    dataField = dataField.Substring(0, dataField.Length - 1);
                }

                System.Text.StringBuilder strHTML = new System.Text.StringBuilder();
                int n = 0;
                // Reads the zero-based rows from (CurrPage-1)*PageRows up to CurrPage*PageRows-1,
                // skipping indexes past the end. Example: CurrPage=2, PageRows=20 over 25 rows
                // reads rows 20–24, numbers them 21–25 and sets n=5.
                for (int j = (CurrPage - 1) * PageRows; j < CurrPage * PageRows; j++)
                {
                    if (j < dt.Rows.Count)
                    {
                        DataRow dr = dt.Rows[j];

                        strHTML.Append("<tr height=20>");
                        strHTML.Append("<td>" + (j + 1).ToString() + "</td>");
                        foreach (DataColumn dc in dt.Columns)
                        {
                            string fieldName = dc.ColumnName;
                            string fieldValue = dr[fieldName].ToString();
                            strHTML.Append("<td>" + fieldValue + "</td>");
                        }
                        strHTML.Append("</tr>");
                        strHTML.Append("\r\n");
                        n++;
                    }
                }

                // The reply has four "§"-separated parts: total row count, rows returned in this
                // page, the HTML, and the field list.
                tmpResult = i + "§" + n + "§" + strHTML + "§" + dataField.ToString();
            }
            catch (Exception ex)
            {
                // On failure the reply is just the message text, with none of the "§" parts.
                tmpResult = new MemberPublic().GetReplacedMessage(ex.Message);
            }
            // Both success and error replies are passed through JScript escape, so the client has
            // to unescape them before splitting.
            return Microsoft.JScript.GlobalObject.escape(tmpResult);
        }

        /// <summary>
        /// 异步将数据保存到EXCEL
        /// </summary>    
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string InitData(string TableName, string DataFlag, string dBAccessID, string CheckOrImport)
        {
            //记录服务器返回信息
            string errorString = string.Empty;
            DataTable dataCollection;
            try
            {
                // The staged rows come from the same session table that BindData pages. The
                // success reply is returned unescaped; only the error text is escaped.
                dataCollection = Session["TargetResult"] as DataTable;
                errorString = InitData2(dataCollection, TableName, dBAccessID, DataFlag, CheckOrImport).ToString();

                return errorString;
            }
            catch (Exception ex)
            {
                errorString = new MemberPublic().GetReplacedMessage(ex.Message);
                return Microsoft.JScript.GlobalObject.escape(errorString);
            }
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public long GetBatchId(string batchName, string dBAccessID)
        {
            // Turns a batch name already registered through AddFileInfo into its numeric ID.
            // InitData2 calls it in import mode and rejects a result of 0.
            long batchId = new BelleRia.Ado.SystemDataImport().GetBatchId(batchName, dBAccessID);
            return batchId;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetFileName(long FileID)
        {
            // Replies "0" only when getFileName finds exactly one System_File row with a non-empty
            // URL; every other case, including an empty URL, replies "-100".
            string url = getFileName(FileID);
            if (string.IsNullOrEmpty(url))
            {
                return "-100";
            }
            else return "0";
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetDataInfo()
        {
            string result = "";
            // Totals the payable amount for the current user's staged rows, grouped by project and
            // gift type, after converting each amount to decimal(18,2).
            string sql = "select 项目名称,赠送类型,SUM(convert(decimal(18,2),开发商赠送应付金额)) as 开发商赠送应付金额 from 开发商赠送导入中间表 where UserID=" + BelleRia.Ado.SystemUsers.UserID + " group by 项目名称,赠送类型";

            DataTable Names = new DataTable();
            BelleRia.DataSource.Query(sql, null, Names);

            if (Names != null && Names.Rows.Count > 0)
            {
                foreach (DataRow dr in Names.Rows)
                {
                    result = result + dr["项目名称"].ToString() + '|' + dr["赠送类型"].ToString() + '|' + dr["开发商赠送应付金额"].ToString() + '§';
                }
            }
            // Each group is written as "project|type|amount§". Trimming the last "§" gives, for
            // example, "P|T1|100.00§P|T2|50.00", and "" when there are no staged rows.
            result = result.TrimEnd('§');

            return result;

        }




        /// <summary>
        /// 将数据写入某个表
        /// </summary>
        public string InitData2(DataTable dt, string TableName, string dBAccessID, string dataFlag, string CheckOrImport)
        {

            // Writes one INSERT per spreadsheet row into the current user's staging rows and
            // returns how many rows the user now has. Mode 1001 also returns the charge batch ID
            // and name. Any failure throws, which InitData turns into an escaped message.
            string batchID = "";

            // The connection string is looked up even when dBAccessID is 0; it is only decrypted
            // and used in the branches where the ID is above 0.
            string sConnection = new BelleRia.Base.DBAccessPageUrl().GetServerConnStringByDBID(BelleRia.Base.PublicFuction.CNullToInt(dBAccessID));

            #region 获取指定表的字段信息

            int messgeCode = 0;
            long userID = BelleRia.Ado.SystemUsers.UserID;
            string tableName = TableName;

            if (!string.Equals(tableName, ImportTableName, StringComparison.Ordinal))
            {
                throw new Exception("导入表名称无效");
            }

            string strSql = string.Empty;

            if (dataFlag == "1000" || dataFlag == "1001")
            {
                // One batch first deletes this user's earlier staging rows and then selects the
                // whole table. Only the returned column list is used, to build the insert field
                // list and to decide how each value is quoted.
                strSql = " delete from " + tableName + " where UserID =" + userID + " select * from " + tableName;
            }

            DataTable tableSchema = new DataTable();
            BelleRia.Base.ReturnCode returnResult = new BelleRia.Base.ReturnCode();

            if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));

                returnResult = BelleRia.DataSource.Query(objConnection, strSql, null, tableSchema);
            }
            else
                returnResult = BelleRia.DataSource.Query(strSql, null, tableSchema);

            // The data layer signals failure with a negative Code and puts the text in Summary;
            // each such result here is turned into an exception.
            if (returnResult.Code < 0)
            {
                throw new Exception(returnResult.Summary);
            }

            #endregion

            #region 取出当前表中除ID的字段
            string sFields = string.Empty;
            // The field list skips auto-increment columns and any column named ID. The value loop
            // further down walks the same Columns collection with the same skip rule, so the field
            // order and value order always line up.
            foreach (DataColumn dc in tableSchema.Columns)
            {
                //主键约束，不允许显示和保存
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                {
                    continue;//循环到下一个
                }
                sFields += "[" + dc.ColumnName + "],";
            }
            if (sFields.Length > 0)
            {
                sFields = sFields.Substring(0, sFields.Length - 1);
            }
            #endregion


            #region 生成写入数据的SQL语句

            // FIELDVALUES is a placeholder that each row replaces with its comma-joined literal
            // values.
            string tSql = "insert into " + tableName + " (" + sFields + ") values (FIELDVALUES)";
            StringBuilder sbSql = new StringBuilder();
            #endregion

            string batchName = "";

            #region
            try
            {
                // The batch name is derived from the first row's 项目名称. An empty sheet makes
                // dt.Rows[0] throw, and that exception is re-thrown carrying only its message.
                batchName = new ChargeDevelop().GetBatchIDNew(dataFlag, dt.Rows[0]["项目名称"].ToString(), dBAccessID);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            batchID = batchName;

            // Check mode ("检查") registers no batch and uses the current time as a 14-digit
            // yyyyMMddHHmmss number. Import mode registers the name with AddFileInfo and then
            // swaps it for the numeric batch ID.
            if (CheckOrImport == "检查")
            {

                batchName = DateTime.Now.ToString("yyyyMMddHHmmss");
            }

            else
            {
                //批次登记
                BelleRia.Base.ReturnCode batchSubmitResult = new BelleRia.Ado.SystemDataImport().AddFileInfo(batchName, batchName, 0, "", BelleRia.Base.PublicFuction.CNullToInt(dataFlag));
                batchName = GetBatchId(batchName, dBAccessID).ToString();
            }


            // Both modes must leave a non-zero Int64 here. In practice only import mode can fail,
            // when GetBatchId returns 0.
            if (BelleRia.Base.PublicFuction.CNullToInt64(batchName) == 0)
                throw new Exception("生成批次号失败，请重新操作");

            #endregion

            //地产收取步骤1、拿到是那条工位应收记录
            long id = 0;
            //各字段附值语句
            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder sValues = new StringBuilder();

                // A row is skipped when the sheet has a 姓名 column and that cell is blank or
                // whitespace. Sheets without that column keep every row.
                if (dt.Columns.IndexOf("姓名") != -1)
                {
                    if (dr["姓名"] == null || dr["姓名"].ToString().Trim().Equals(""))
                    {
                        continue;
                    }
                }

                // In mode 1001 each row overwrites id with its DevelopID. After the loop, only the
                // last inserted row's DevelopID is used to find the charge batch.
                if (dataFlag == "1001")
                {
                    id = BelleRia.Base.PublicFuction.CNullToInt64(dr["DevelopID"]);
                }

                // Builds the value list in staging-table column order. Columns missing from the
                // sheet still get a default literal, so the value count matches sFields.
                foreach (DataColumn dc in tableSchema.Columns)
                {
                    //主键约束，不允许显示和保存
                    if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                        continue;//循环到下一个
                    else if (dc.ColumnName.Trim().Equals("备注"))
                    {
                        // 备注 is always written as a quoted string with single quotes doubled. If
                        // the sheet has no such column, it becomes ''.
                        string dataField = dc.ColumnName;//字段名称            
                        string value = string.Empty;
                        if (dt.Columns.IndexOf(dataField) != -1)
                        {
                            value = dr[dataField].ToString(); //EXCEL表格中的字段名称
                            //转成字符串比较
                            value = value.Replace("'", "''");
                        }

                        value = "'" + value + "'";

                        sValues.Append(value + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("客户姓名"))
                    {
                        // 客户姓名 uses an N'' literal so non-ASCII names stay as Unicode text in the
                        // SQL statement.
                        string dataField = dc.ColumnName;//字段名称            
                        string value = string.Empty;
                        if (dt.Columns.IndexOf(dataField) != -1)
                        {
                            value = dr[dataField].ToString(); //EXCEL表格中的字段名称
                            //转成字符串比较
                            value = value.Replace("'", "''");
                        }
                        value = "N'" + value + "'";
                        sValues.Append(value + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("UserID"))
                    {
                        // UserID always comes from the signed-in user and never from the sheet.
                        // The delete and count queries rely on this to find the rows.
                        sValues.Append(BelleRia.Ado.SystemUsers.UserID.ToString() + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("BatchType"))
                    {
                        // BatchType is 0 for payment data (1000) and 1 for paid data (1001).
                        if (dataFlag == "1000")
                        {
                            sValues.Append("0" + ",");
                        }

                        if (dataFlag == "1001")
                        {
                            sValues.Append("1" + ",");
                        }
                    }
                    else if (dc.ColumnName.Trim().Equals("本次导入批次号"))
                    {
                        // In check mode this is the timestamp number; in import mode it is the
                        // numeric batch ID from GetBatchId.
                        sValues.Append("'" + batchName + "',");
                    }
                    else
                    {
                        // Remaining columns take the cell with the same name, or an empty string
                        // when the sheet lacks that column.
                        string dataField = dc.ColumnName;//字段名称            
                        string value = string.Empty;
                        if (dt.Columns.IndexOf(dataField) != -1)
                        {
                            value = dr[dataField].ToString(); //EXCEL表格中的字段名称
                        }
                        // The quoting follows the staging column's .NET type, not the cell
                        // content.
                        if (dc.DataType.IsValueType) //值类型直接拼接SQL语句
                        {
                            //非字符串，才可以转成数值或日期
                            if (dc.DataType == Type.GetType("System.DateTime"))
                            {
                                // A DateTime value whose time part is 00:00:00 is written as
                                // 'yyyy-MM-dd'; any other time is written in full as 'yyyy-MM-dd
                                // HH:mm:ss'.
                                value = "'" + (BelleRia.Base.PublicFuction.CNullToDate(value, "HH:mm:ss").Equals("00:00:00") ? BelleRia.Base.PublicFuction.CNullToDate(value, "yyyy-MM-dd") : BelleRia.Base.PublicFuction.CNullToDate(value, "yyyy-MM-dd HH:mm:ss")) + "'";
                            }
                            else
                            {
                                // Numeric columns: an empty cell becomes 0, a cell that parses as
                                // decimal stays unquoted (for example 12.5), and any other text is
                                // quoted so SQL Server does the conversion.
                                if (value.Length == 0)
                                {
                                    value = "0";
                                }
                                else
                                {
                                    decimal number;
                                    if (!decimal.TryParse(value, out number))
                                    {
                                        value = "'" + value.Replace("'", "''") + "'";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reference-type columns, such as strings, are always quoted, with
                            // embedded single quotes doubled.
                            value = "'" + value.Replace("'", "''") + "'";
                        }

                        sValues.Append(value + ",");
                    }
                }

                if (sValues.Length > 0)
                {
                    // Removes the trailing comma left by the last value.
                    sValues = sValues.Remove(sValues.Length - 1, 1);
                }

                string insertSql = tSql.Replace("FIELDVALUES", sValues.ToString());

                // The inserts are collected and then sent together as one batch below.
                sbSql.Append(insertSql).Append("\r\n");
            }

            #region 执行导入Excel数据的SQL语句
            // When every row was skipped, no batch is executed and the count check below raises
            // the error.
            if (sbSql.ToString() != "")
            {
                if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));

                    returnResult = BelleRia.DataSource.Execute(objConnection, sbSql.ToString(), null);
                }
                else
                    returnResult = BelleRia.DataSource.Execute(sbSql.ToString(), null);

                if (returnResult.Code < 0)
                {
                    throw new Exception(returnResult.Summary);
                }
            }

            #endregion

            if (dataFlag == "1000" || dataFlag == "1001")
            {
                // After inserting, the user's staging rows are counted; the delete above means
                // this count covers only this call's rows.
                strSql = "select count(*) from " + tableName + " where UserID=" + userID;
            }
            //读出成功导入记录数
            DataTable ct;
            ct = new DataTable();

            if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));

                returnResult = BelleRia.DataSource.Query(objConnection, strSql, null, ct);
            }
            else
                returnResult = BelleRia.DataSource.Query(strSql, null, ct);

            if (returnResult.Code < 0)
            {
                throw new Exception(returnResult.Summary);
            }

            if (ct.Rows.Count > 0)
            {
                messgeCode = int.Parse(ct.Rows[0][0].ToString());
            }

            // A count of zero, for example when every row lacked a 姓名, ends the call with
            // "无正确的导入数据！".
            if (!(messgeCode > 0))
            {
                throw new Exception("无正确的导入数据！");
            }


            // Mode 1001 looks up the charge batch owning the last row's DevelopID and returns
            // "count|batchID|batchName", for example "15|7|name". Other modes return only the
            // count.
            if (dataFlag == "1001")
            {
                string sql2 = "select top 1 b.ID,b.BatchName from Wygl_Charge_DevelpChargeDetail a inner join System_DataImportBatch b on a.ChargeBatchID=b.ID where a.ID=" + id;

                DataTable dt3 = new DataTable();

                if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));

                    BelleRia.DataSource.Query(objConnection, sql2, null, dt3);
                }
                else
                    BelleRia.DataSource.Query(sql2, null, dt3);

                if (dt3 == null || dt3.Rows.Count == 0)
                {
                    throw new Exception("获取应收批次错误！");
                }

                return messgeCode + "|" + dt3.Rows[0]["ID"].ToString() + "|" + dt3.Rows[0]["BatchName"].ToString();
            }
            else
            {
                return messgeCode.ToString();
            }

        }

        /// <summary>
        /// Returns the URL only when exactly one System_File row matches; zero or several matches
        /// give "".
        /// </summary>
        public string getFileName(long FileID)
        {
            string sql = "select URL from System_File where FileID=" + FileID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["URL"].ToString();
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Streams the detail rows of one charge batch to the response as an .xls download. Columns
        /// A–G and the hidden K are filled; the paid amount, collection date and remark columns are
        /// left empty.
        /// </summary>
        public void ToExcel(string BatchID, string DbID)
        {
            try
            {

                string sConnection = new BelleRia.Base.DBAccessPageUrl().GetServerConnStringByDBID(BelleRia.Base.PublicFuction.CNullToInt(DbID));
                // BatchID is converted with CNullToInt64 before it is concatenated into the
                // filter.
                string strSql = "select a.ID,c.HouseName PrecinctName,b.HouseName,d.CustomerName,case when ff.ID is null then e.IDNumber else ff.Licence end as IDNumber,p.ParamValueName,f.PreSettingName,a.ShouldCharge from Wygl_Charge_DevelpChargeDetail a with(nolock) inner join Crm_HouseInfo b with(nolock) on a.HouseID=b.ID inner join Crm_HouseInfo c on c.ID=a.PrecinctID inner join Wygl_tenement_CustomerInfo d with(nolock) on d.ID=a.CustomerID left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=d.ID left join Wygl_Tenement_GroupInfo ff with(nolock) on ff.CustomerID=d.ID inner join Wygl_Charge_PrePaymentSetting f with(nolock) on f.ID=a.PreSettingID inner join System_ParamValue p with(nolock) on p.ParamValue=a.DevelopType and p.ParamTypeID='30353600' where ChargeBatchID='" + BelleRia.Base.PublicFuction.CNullToInt64(BatchID) + "'";

                DataTable dt = new DataTable();


                if (BelleRia.Base.PublicFuction.CNullToInt(DbID) > 0)
                {
                    SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));

                    BelleRia.DataSource.Query(objConnection, strSql, null, dt);
                }
                else
                    BelleRia.DataSource.Query(strSql, null, dt);

                Workbook book = new Workbook();

                book.Worksheets[0].Name = "地产应付导出";

                Validations validations = book.Worksheets[0].Validations;
                //书写第一行的文字信息
                Cells cells1 = book.Worksheets[0].Cells;

                cells1["A1"].PutValue("项目名称");

                cells1["B1"].PutValue("房产名称");

                cells1["C1"].PutValue("客户姓名");

                cells1["D1"].PutValue("证件号码");

                cells1["E1"].PutValue("赠送类型");

                cells1["F1"].PutValue("预交方案");

                cells1["G1"].PutValue("开发商赠送应付金额");

                cells1["H1"].PutValue("开发商赠送已付金额");

                cells1["I1"].PutValue("地产收取日期");

                cells1["J1"].PutValue("备注");

                // Column K carries each detail row's ID under the header DevelopID, the same
                // column name InitData2 reads for mode 1001 imports.
                cells1["K1"].PutValue("DevelopID");




                // Data starts at row index 1, right under the header row; row i of the table goes
                // to sheet row i+1.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    cells1[i + 1, 0].PutValue(dr["PrecinctName"].ToString());
                    cells1[i + 1, 1].PutValue(dr["HouseName"].ToString());
                    cells1[i + 1, 2].PutValue(dr["CustomerName"].ToString());
                    cells1[i + 1, 3].PutValue(dr["IDNumber"].ToString());
                    cells1[i + 1, 4].PutValue(dr["ParamValueName"].ToString());
                    cells1[i + 1, 5].PutValue(dr["PreSettingName"].ToString());
                    cells1[i + 1, 6].PutValue(dr["ShouldCharge"].ToString());
                    cells1[i + 1, 10].PutValue(dr["ID"].ToString());


                }



                // Index 10 is column K, so the DevelopID values are in the file but hidden from
                // view.
                cells1.HideColumn(10);

                // Saves in Excel 97–2003 format straight into the current HTTP response, with
                // SaveType.OpenInExcel.
                book.Save("Developbatchlist.xls", FileFormatType.Excel97To2003, SaveType.OpenInExcel, HttpContext.Current.Response);

            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception's type and stack trace are
                // dropped.
                throw new Exception(ex.Message);

            }
        }



        /// <summary>
        /// 异步提交数据
        /// </summary>
        /// <param name="PerSize">每次提交记录数</param> 
        /// <param name="DoIndex">本次提交的记录索引(从1开始)</param>
        /// <param name="TableName">保存数据的表名称</param>     
        /// <param name="ProcName">保存数据的存储过程名称</param>     
        /// <param name="BatchName">批次名</param>
        /// <param name="ExcelName">EXCEL文件名</param>
        /// <param name="dBAccessID">账套编码</param>
        /// <param name="PayBankNo">付款银行</param>
        /// <param name="SquareTypeID">规格类型</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string ImportData(int PerSize, int DoIndex, string TableName, string ProcName, string DataFlag, string CheckOrImport, string BatchName, string ExcelName, string BatchId, string dBAccessID, string PayBankNo, string SquareTypeID, string fileID)
        {
            // Processes one slice of the staged rows. An empty reply means more slices remain;
            // "|success|fail" marks the final slice; any other text is an error message.
            string result = string.Empty;
            try
            {
                // Both names are checked against the constants before either one is concatenated
                // into SQL or called as a procedure.
                if (!string.Equals(TableName, ImportTableName, StringComparison.Ordinal) || !string.Equals(ProcName, ImportProcName, StringComparison.Ordinal))
                {
                    throw new Exception("导入表或存储过程名称无效");
                }

                DataTable dt = new DataTable();
                BelleRia.Base.ReturnCode returnData = new BelleRia.Base.ReturnCode();

                // The slice covers indexes (DoIndex-1)*PerSize up to PerSize*DoIndex-1. Example:
                // PerSize=50, DoIndex=3 with 120 rows clamps to rows 100–119, and because 120 is
                // not less than 120 this call is the last.
                int doEndCount = PerSize * DoIndex;
                string sql;
                // Only the first call clears the log and reads the IDs ordered by ID. Later calls
                // reuse the cached list, so the slices stay stable between calls.
                if (DoIndex == 1)
                {
                    //清除日志
                    ClearLog(dBAccessID);
                    //取出要导入的数据集,只取出关键字列
                    //修成可选账套
                    sql = string.Empty;

                    //改动值 增加了order by ID 第二次进入 直接读取 所以说保证了不会变化

                    sql = "select ID from " + TableName + " with(nolock) where UserID=" + BelleRia.Ado.SystemUsers.UserID + " order by ID";

                    if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
                    {

                        returnData = BelleRia.DataSource.Query(DBConnection(BelleRia.Base.PublicFuction.CNullToInt(dBAccessID)), sql, null, dt);
                    }

                    else
                        returnData = BelleRia.DataSource.Query(sql, null, dt);

                    if (returnData.Code < 0)
                    {
                        throw new Exception(returnData.Summary);
                    }
                    // These three session keys hold state across the calls; they are removed only
                    // when the final slice completes.
                    HttpContext.Current.Session["BufferKey"] = dt;
                    HttpContext.Current.Session["SuccessCount"] = 0;
                    HttpContext.Current.Session["FailCount"] = 0;
                }
                else
                {
                    // A later call depends on an earlier first call in the same session. Without
                    // it dt is null, the loop is skipped, and the completion check throws; the
                    // catch returns that error message.
                    dt = HttpContext.Current.Session["BufferKey"] as DataTable;
                }

                #region 批量导入
                if (dt != null)
                {

                    if (doEndCount > dt.Rows.Count)
                    {
                        doEndCount = dt.Rows.Count;
                    }

                    for (int i = (DoIndex - 1) * PerSize; i < doEndCount; i++)
                    {

                        // The cached table has only the ID column, so column 0 is the staging
                        // row's primary key.
                        string ID = dt.Rows[i][0].ToString();

                        BelleRia.Base.ParameterList list = new BelleRia.Base.ParameterList();

                        //主键标识
                        list.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                        //指名导入数据的记录数
                        list.addParameter("@UserID", SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);


                        // The procedure receives the mode text ("检查" or "导入") as @IsCheck, and the
                        // BatchId argument, not BatchName, as @BatchName.
                        list.addParameter("@IsCheck", SqlDbType.VarChar, 50, CheckOrImport);
                        list.addParameter("@DataFlag", SqlDbType.VarChar, 50, DataFlag);
                        //批次名称
                        list.addParameter("@BatchName", SqlDbType.VarChar, 200, BatchId);

                        // @DoIndex is the 1-based position of the row in the whole run, not the
                        // call number.
                        list.addParameter("@DoIndex", SqlDbType.Int, 200, i + 1);

                        list.addParameter("@PayBankNo", SqlDbType.VarChar, 200, PayBankNo);

                        list.addParameter("@fileID", SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(fileID));

                        list.addParameter("@SquareTypeID", SqlDbType.Int, 0, BelleRia.Base.PublicFuction.CNullToInt(SquareTypeID));


                        // With an account set, a new connection is built for each row and the
                        // procedure's result set goes into a throwaway table.
                        if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
                        {
                            DataTable t = new DataTable();

                            returnData = BelleRia.DataSource.RunProc(DBConnection(BelleRia.Base.PublicFuction.CNullToInt(dBAccessID)), ProcName, list, t);
                        }
                        else
                            returnData = BelleRia.DataSource.RunProc(ProcName, list);

                        // A failing row only increments FailCount; processing continues with the
                        // next row.
                        if (returnData.Code < 0)
                        {
                            HttpContext.Current.Session["FailCount"] = int.Parse(HttpContext.Current.Session["FailCount"].ToString()) + 1;
                        }
                        else
                        {
                            HttpContext.Current.Session["SuccessCount"] = int.Parse(HttpContext.Current.Session["SuccessCount"].ToString()) + 1;
                        }
                    }
                }
                #endregion
                //当总记录数大于实际要导入的记录数，说明已经执行完成

                if (!(doEndCount < dt.Rows.Count))
                {
                    result += "|" + HttpContext.Current.Session["SuccessCount"].ToString() + "|" + HttpContext.Current.Session["FailCount"].ToString();

                    HttpContext.Current.Session.Remove("BufferKey");
                    HttpContext.Current.Session.Remove("SuccessCount");
                    HttpContext.Current.Session.Remove("FailCount");

                    // After a completed import, the batch is flagged as imported, and charges are
                    // recalculated for the precinct of the newest detail row in the whole table.
                    if (!string.IsNullOrEmpty(BatchId) && CheckOrImport == "导入")
                    {
                        sql = "update System_DataImportCheck set IsImport=1 where BatchID=" + BelleRia.Base.PublicFuction.CNullToInt64(BatchId);
                        BelleRia.DataSource.Execute(sql, null);


                        sql = "select top 1 PrecinctID from Wygl_Charge_DevelpChargeDetail order by ID desc";
                        long precinctID = 0;
                        // An empty result makes Rows[0] throw; that is caught and treated as
                        // precinct 0, so the recalculation is skipped.
                        try
                        {
                            DataTable ctt = new DataTable();
                            BelleRia.DataSource.Query(sql, null, ctt);
                            precinctID = BelleRia.Base.PublicFuction.CNullToInt64(ctt.Rows[0][0]);
                        }
                        catch
                        {
                            precinctID = 0;
                        }


                        if (precinctID > 0)
                        {
                            DataTable dt22 = new DataTable();

                            BelleRia.Base.ParameterList pp = new BelleRia.Base.ParameterList();
                            pp.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar, 500, precinctID.ToString());

                            // The precinct ID is passed as a varchar parameter. The returned rows
                            // feed AddRestDevelop_Report.
                            BelleRia.Base.ReturnCode ce = BelleRia.DataSource.RunProc("Charge_Calc_BindChargeDetailList_Develop", pp, dt22);

                            if (dt22 != null && dt22.Rows.Count > 0)
                            {
                                DataTable dt33 = new ChargeDevelop().AddRestDevelop_Report(dt22, precinctID.ToString(), "", 0, "");

                                if (dt33 != null && dt33.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dt33.Rows)
                                    {
                                        decimal shouldPay = BelleRia.Base.PublicFuction.CNullToDec(dr["ShouldPay"]);
                                        int isCarInterface = BelleRia.Base.PublicFuction.CNullToInt(dr["IsCarInterface"]);
                                        int isCarPush = BelleRia.Base.PublicFuction.CNullToInt(dr["IsCarPush"]);

                                        decimal shouldPay2 = BelleRia.Base.PublicFuction.CNullToDec(dr["oShouldPay2"]);

                                        // A row is pushed to the parking system and to
                                        // Erp2SmartCommunityHD only when ShouldPay is 0,
                                        // IsCarInterface is 1, IsCarPush is 0 and oShouldPay2 is
                                        // above 0.
                                        if (shouldPay == 0 && isCarInterface == 1 && isCarPush == 0 && shouldPay2 > 0)
                                        {
                                            //抛送停车场系统,抛送高点物业系统
                                            string postResult = new ParkingCloud().PostDataToParkingSystemDevelop(0, BelleRia.Base.PublicFuction.CNullToInt64(dr["HouseID"].ToString()), 3, 0, BelleRia.Base.PublicFuction.CNullToInt64(dr["ID"]));
                                            Erp2SmartCommunityHD erp2Hd = new Erp2SmartCommunityHD();
                                            erp2Hd.PostToSmartCommunity(dr["PrecinctID"].ToString(), dr["HouseID"].ToString(), shouldPay2, dr["CalcStartDate"].ToString(), dr["CalcEndDate"].ToString(), BelleRia.Base.PublicFuction.CNullToStr(dr["CarNum"]), BelleRia.Base.PublicFuction.CNullToStr(dr["HouseShortName"]), 1);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    //检查 标记为已检查

                    if (!string.IsNullOrEmpty(BatchId) && CheckOrImport == "检查")
                    {
                        // A completed check run marks the batch as checked and successful. Rows
                        // that failed in the procedure do not change this flag.
                        sql = "update System_DataImportCheck set IsCheck=1,IsSuccess=1 where BatchID=" + BelleRia.Base.PublicFuction.CNullToInt64(BatchId);
                        BelleRia.DataSource.Execute(sql, null);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The error message replaces any partial result and is returned without escaping.
                result = new MemberPublic().GetReplacedMessage(ex.Message);
            }

            return result;
        }

        #region 清除日志
        /// <summary>
        /// Deletes the current user's calculation-error rows for the fixed ChargeItemtypeID. A
        /// failure throws, which aborts the first ImportData call before any rows are read.
        /// </summary>
        private void ClearLog(string dBAccessID)
        {
            //清除日志
            string sql = "delete from Wygl_Charge_CalcError where ChargeItemtypeID = '9999' and UserID= " + BelleRia.Ado.SystemUsers.UserID;
            BelleRia.Base.ReturnCode result = new BelleRia.Base.ReturnCode();
            // Uses the same rule as the other methods: a positive account-set ID selects that
            // set's connection, anything else the default source.
            if (BelleRia.Base.PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                result = BelleRia.DataSource.Execute(DBConnection(BelleRia.Base.PublicFuction.CNullToInt(dBAccessID)), sql, null);
            }
            else
                result = BelleRia.DataSource.Execute(sql, null);
            if (result.Code < 0)
            {
                throw new Exception(result.Summary);
            }
        }
        #endregion

        #region 连接账套
        /// <summary>
        /// 连接账套
        /// </summary>
        /// <param name="dBAccessID">账套编码</param>
        public SqlConnection DBConnection(int dBAccessID)
        {
            // Each call returns a new, unopened SqlConnection built from the decrypted string; the
            // data-layer method the caller passes it to does the work.
            string sConnection = new BelleRia.Base.DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            SqlConnection objConnection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(sConnection));
            return objConnection;
        } 
        #endregion

        #endregion
        protected void Button1_Click(object sender, EventArgs e)
        {
            // The batch ID and account set come from hidden form fields posted with the button
            // click.
            string batchID = hidBatchId.Value;
            ToExcel(batchID, hidDBAccessID.Value);
        }

        /// <summary>
        /// 更新FileID信息
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdateFileID(string fileID)
        {
            // Stamps the given file ID on every staging row of the user taken from
            // Session["UserID"]. The reply is always empty.
            string sql = "update 开发商赠送导入中间表 set FileID={0} where UserID={1}";

            sql = string.Format(sql, BelleRia.Base.PublicFuction.CNullToInt64(fileID), Session["UserID"].ToString());

            BelleRia.DataSource.Execute(sql, null);

            return "";
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetNoBPM()
        {
            // Yields 1 when a task-detail row exists for the FileID of the user's first staging
            // row with no DevelopID. When no such staging row exists, the subquery gives NULL, the
            // test fails and 0 is returned.
            string sql = @"if exists(select 1 from 开发商赠送导入中间表_TaskDetail where FileID is not null and FileID=(select top 1 FileID from 开发商赠送导入中间表 where UserID={0} and isnull(DevelopID,0)=0))
begin
	select 1 NoBpmCount
end
else
begin
    select 0 NoBpmCount
end";
            sql = string.Format(sql, Session["UserID"].ToString());

            DataTable dtBPM = new DataTable();

            BelleRia.DataSource.Query(sql, null, dtBPM);

            if (dtBPM != null && dtBPM.Rows.Count > 0)
            {
                return dtBPM.Rows[0][0].ToString();
            }
            // "1" is also the reply when the query returns no row at all.
            return "1";
        }
    }
}
