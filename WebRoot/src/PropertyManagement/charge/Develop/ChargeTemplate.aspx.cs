/*
 * Serves a page that supplies drop-down choices to the browser and streams an Excel template of
 * customers for a house tree. Page_Load reads DataFlag and DBAccessID from the query string. The
 * two AjaxPro methods return escaped, delimited value/label lists. The download button runs
 * downloadFile, which reads three hidden fields and calls CreateFileAdmin1 to query customers and
 * write the workbook to the response. Database calls use a per-account connection from
 * DBConnection when the account ID parses above zero, and the default DataSource connection
 * otherwise.
 */
namespace WebRoot.PropertyManagement.charge.Develop
{
    using Aspose.Cells;
    using AjaxPro;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class ChargeTemplate : BasePage
    {
        public string DataFlag = "";
        /// <summary>
        /// downloadFile sets this to another name, but the workbook is saved under
        /// "Developlist.xls".
        /// </summary>
        protected string sFile = "ShouldChargeDetail.xls";
        /// <summary>
        /// These are comma-separated lists in the shape SetList splits on.
        /// </summary>
        string MeterTypes = "水表,电表,气表,油表";
        string ChargeCustomers = "业主,租户,开发商,其他";
        public string DiscountType = "";
        public string SquareTypeID = "";

        /// <summary>
        /// Read from the query string on every request, including the postback that triggers
        /// downloadFile, so CreateFileAdmin1 sees the same account ID.
        /// </summary>
        protected string DBAccessID = "0";

        #region "加载"
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registration lets browser script call the AjaxMethod members of this page.
            Utility.RegisterTypeForAjax(typeof(ChargeTemplate));
            DataFlag = PublicFuction.CNullToStr(Request.QueryString["DataFlag"]);
            DBAccessID = PublicFuction.CNullToStr(Request.QueryString["DBAccessID"]);
        }
        #endregion

        #region AjaxMethod 获得预交收费项目
        /// <summary>
        /// Lists prepayment settings flagged IsDevelopCharge = 1 as "value￡label" pairs separated
        /// by "§". For example, rows (5, A) and (9, B) give "5￡A§9￡B" before escaping. On error,
        /// the exception message is returned in place of the list.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetPreCharge(string dBAccessID)
        {
            string strReturn = string.Empty;
            try
            {
                string sqlCharge = @"select a.ID Value, a.PreSettingName Label
from Wygl_Charge_PrePaymentSetting a with(nolock) where a.IsDevelopCharge = 1
";

                DataTable dtTemp = new DataTable();
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    DataSource.Query(DBConnection(PublicFuction.CNullToInt(dBAccessID)), sqlCharge, null, dtTemp);
                }
                else
                {
                    DataSource.Query(sqlCharge, null, dtTemp);
                }

                foreach (DataRow dr in dtTemp.Rows)
                {
                    strReturn += dr["Value"].ToString() + "￡" + dr["Label"].ToString() + "§";
                }
                // Drops the trailing "§"; an empty result stays empty.
                if (strReturn.Length > 0)
                {
                    strReturn = strReturn.Substring(0, strReturn.Length - 1);
                }
            }
            catch (Exception ex)
            {
                strReturn = ex.Message;
            }

            // escape percent-encodes the result, turning non-ASCII characters, including both
            // separators, into %uXXXX sequences.
            return Microsoft.JScript.GlobalObject.escape(strReturn);
        }

        /// <summary>
        /// Uses the same format and error handling as GetPreCharge, but the pairs come from
        /// System_ParamValue rows of one parameter type.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetDevelopCharge(string dBAccessID)
        {
            string strReturn = string.Empty;
            try
            {
                string sqlCharge = @"select a.ParamValue Value, a.ParamValueName Label
from System_ParamValue a where a.ParamTypeID=30353600
";

                DataTable dtTemp = new DataTable();
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    DataSource.Query(DBConnection(PublicFuction.CNullToInt(dBAccessID)), sqlCharge, null, dtTemp);
                }
                else
                {
                    DataSource.Query(sqlCharge, null, dtTemp);
                }

                foreach (DataRow dr in dtTemp.Rows)
                {
                    strReturn += dr["Value"].ToString() + "￡" + dr["Label"].ToString() + "§";
                }
                if (strReturn.Length > 0)
                {
                    strReturn = strReturn.Substring(0, strReturn.Length - 1);
                }
            }
            catch (Exception ex)
            {
                strReturn = ex.Message;
            }

            return Microsoft.JScript.GlobalObject.escape(strReturn);
        }
        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent attaches Page_Load to the Load event; without it, the private
        /// Page_Load would never run.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
        /// 下拉框列表
        /// </summary>
        /// <param name="validations"></param>
        /// <param name="Lists"></param>
        /// <param name="Column"></param>
        private void SetList(Validations validations, Workbook workbook, string Lists, int Column, string ColumnName)
        {
            // Writes the comma-separated choices into a newly added worksheet and names that range
            // "MyRange" plus Column. It then adds a stop-style list validation that points at the
            // range over rows 0 to 65525 of the given column. For example, ColumnName "A", Column
            // 3 and four choices make cells A1:A4 of the new sheet into MyRange3, and column index
            // 3 gets the drop-down.
            int index = workbook.Worksheets.Add();
            Worksheet sheet1 = workbook.Worksheets[index];
            Cells cell1 = sheet1.Cells;
            // The end cell uses the item count as its row number, so four items give A1 to A4.
            Range areas = cell1.CreateRange(ColumnName + "1", ColumnName + Lists.Split(',').Length);
            areas.Name = "MyRange" + Column;
            for (int l = 0; l < Lists.Split(',').Length; l++)
            {
                areas[l, 0].PutValue(Lists.Split(',')[l]);
            }

            // Validations.Add returns the new index, which is used here to fetch the added
            // validation.
            Validation validation = validations[validations.Add()];
            validation.Type = ValidationType.List;
            validation.Operator = OperatorType.None;
            validation.InCellDropDown = true;
            validation.Formula1 = "=MyRange" + Column;
            validation.ShowError = true;
            validation.AlertStyle = ValidationAlertType.Stop;
            validation.ErrorTitle = "错误";
            validation.ErrorMessage = "请选择输入正确的内容";

            CellArea area;
            area.StartRow = 0;
            // Row indexes are zero-based, so the drop-down covers the first 65526 rows, within the
            // 65536-row limit of the .xls format.
            area.EndRow = 65525;
            area.StartColumn = Column;
            area.EndColumn = Column;
            validation.AreaList.Add(area);

        }

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void downloadFile(object sender, System.EventArgs e)
        {
            // The three hidden fields are the only inputs here; the account ID comes from the
            // query string read in Page_Load.
            string HouseID = this.HouseID.Value;
            string DevelopType = this.hidDevelopType.Value;
            string PreSettingID = this.hidChargeID.Value;
            sFile = "ChargeDevelop.xls";
            CreateFileAdmin1(HouseID, DevelopType, PreSettingID);
        }

        /// <summary>
        /// Joins every name of one parameter type with commas; when none exist, it returns a fixed
        /// fallback text instead.
        /// </summary>
        private string GetDeposit()
        {
            string str = "";
            string strSQl = "select ParamValueName from System_ParamValue where ParamTypeID='30350004'";
            DataTable dt = new DataTable();
            DataSource.Query(strSQl, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    str += dt.Rows[i]["ParamValueName"].ToString() + ",";
                }
            }
            if (str.Length > 0)
                str = str.TrimEnd(',');
            else
                str = "装修押金、服装押金";
            return str;
        }

        /// <summary>
        /// Collects customers tied to a house and all its descendants, then writes them into a
        /// workbook streamed to the response.
        /// </summary>
        private void CreateFileAdmin1(string HouseID, string DevelopType, string PreSettingID)
        {
            // The recursive CTE starts at @HouseID and follows ParentID links downward, so an
            // upper-level ID pulls in every house beneath it. The leading semicolon keeps WITH
            // valid after any earlier statement.
            string sql = @" ;with cte as( select ID from CRM_HouseInfo with(nolock) " +
               " where ID=@HouseID union all " +
               " select b.ID from CRM_HouseInfo b  with(nolock) " +
               "	inner join cte c on b.ParentID = c.ID"
               + " ) ";

            // Three branches gather customers from sales, from rent records with IsCeased=1, and
            // from charge-standard customers. Each branch must keep the same six columns for UNION
            // ALL, and the outer DISTINCT merges identical rows found by more than one branch. The
            // outer select sets IDNumber to an empty string whatever the inner branch computed.
            // The parameter and prepayment joins do not depend on the row, so every row carries
            // the same type name and plan name, or NULL.
            sql = sql + @" select distinct HouseName,PrecinctName,CustomerName,'' as IDNumber,ParamValueName,PreSettingName from (select a.HouseName,c.HouseName as PrecinctName,e.CustomerName,case when ff.ID is null then f.IDNumber else ff.Licence end as IDNumber,p.ParamValueName,ps.PreSettingName  from CRM_HouseInfo a with(nolock) 
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID 
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID 
inner join Wygl_Tenement_Sales d with(nolock) on d.HouseID=a.ID 
inner join Wygl_Tenement_CustomerInfo e with(nolock) on e.ID=d.CustomerID and e.departmentid=c.DepartmentID 
left join Wygl_Tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID 
left join Wygl_Tenement_GroupInfo ff with(nolock) on ff.CustomerID=e.ID 
left join System_ParamValue p with(nolock) on p.ParamTypeID=30353600 and p.ParamValue=@DevelopType
left join Wygl_Charge_PrePaymentSetting ps with(nolock) on ps.ID=@PreSettingID
inner join cte on cte.ID=a.ID 
";
            sql = sql + @"union all 
 select a.HouseName,c.HouseName as PrecinctName,e.CustomerName,'' as IDNumber,p.ParamValueName,ps.PreSettingName  from CRM_HouseInfo a with(nolock) 
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID 
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID 
inner join Wygl_Tenement_RentMaster d with(nolock) on d.HouseID=a.ID and d.IsCeased=1 
inner join Wygl_Tenement_CustomerInfo e with(nolock) on e.ID=d.RentCustomerID and e.departmentid=c.DepartmentID 
left join Wygl_Tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID 
left join Wygl_Tenement_GroupInfo ff with(nolock) on ff.CustomerID=e.ID 
left join System_ParamValue p with(nolock) on p.ParamTypeID=30353600 and p.ParamValue=@DevelopType
left join Wygl_Charge_PrePaymentSetting ps with(nolock) on ps.ID=@PreSettingID
inner join cte on cte.ID=a.ID 
";
            sql = sql + @"union all 
 select a.HouseName,c.HouseName as PrecinctName,e.CustomerName,'' as IDNumber,p.ParamValueName,ps.PreSettingName  from CRM_HouseInfo a with(nolock) 
inner join CRM_RoomInfo b with(nolock) on a.ID=b.HouseID 
inner join CRM_HouseInfo c with(nolock) on c.ID=b.PrecinctID 
inner join Wygl_Charge_HouseChargeStandard d with(nolock) on d.HouseID=a.ID 
inner join Wygl_Charge_HouseChargeStandardCustomer dd with(nolock) on dd.HouseChargeID=d.ID 
inner join Wygl_Tenement_CustomerInfo e with(nolock) on e.ID=dd.CustomerID and e.departmentid=c.DepartmentID 
left join Wygl_Tenement_IndividualInfo f with(nolock) on f.CustomerID=e.ID 
left join Wygl_Tenement_GroupInfo ff with(nolock) on ff.CustomerID=e.ID 
left join System_ParamValue p with(nolock) on p.ParamTypeID=30353600 and p.ParamValue=@DevelopType
left join Wygl_Charge_PrePaymentSetting ps with(nolock) on ps.ID=@PreSettingID
inner join cte on cte.ID=a.ID 
) nc";

            ParameterList para = new ParameterList();
            para.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
            para.addParameter("@DevelopType", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(DevelopType));
            para.addParameter("@PreSettingID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PreSettingID));

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            //双服务器判断
            if (PublicFuction.CNullToInt(DBAccessID) > 0)
            {
                rc = DataSource.Query(DBConnection(PublicFuction.CNullToInt(DBAccessID)), sql, para, dt);
            }
            else
            {
                rc = DataSource.Query(sql, para, dt);
            }
            // Throwing on a negative code means no workbook is written when the query fails.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            // Row 1 holds seven headers; data starts at row index 1 and fills only the first six
            // columns, leaving the amount column blank for entry.
            Workbook workbook = new Workbook();
            workbook.Worksheets[0].Name = "地产支付";
            Validations validations = workbook.Worksheets[0].Validations;
            Cells cells = workbook.Worksheets[0].Cells;
            cells["A1"].PutValue("项目名称");
            cells["B1"].PutValue("房产名称");
            cells["C1"].PutValue("客户姓名");
            cells["D1"].PutValue("证件号码");
            cells["E1"].PutValue("赠送类型");
            cells["F1"].PutValue("预交方案");
            cells["G1"].PutValue("开发商赠送应付金额");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Column A takes PrecinctName and column B takes HouseName, following the header
                // order rather than the select order.
                cells[i + 1, 0].PutValue(dr["PrecinctName"].ToString());
                cells[i + 1, 1].PutValue(dr["HouseName"].ToString());
                cells[i + 1, 2].PutValue(dr["CustomerName"].ToString());
                cells[i + 1, 3].PutValue(dr["IDNumber"].ToString());
                cells[i + 1, 4].PutValue(dr["ParamValueName"].ToString());
                cells[i + 1, 5].PutValue(dr["PreSettingName"].ToString());
            }
            // Streams the workbook in Excel 97-2003 format to the current HTTP response under the
            // name "Developlist.xls".
            workbook.Save("Developlist.xls", FileFormatType.Excel97To2003, SaveType.OpenInExcel, System.Web.HttpContext.Current.Response);
        }

        /// <summary>
        /// Looks up the connection string by account ID, passes it through PublicFuction.Decrypt
        /// and returns a new SqlConnection without opening it.
        /// </summary>
        public System.Data.SqlClient.SqlConnection DBConnection(int dBAccessID)
        {
            //连接配置
            string strconn = new DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            System.Data.SqlClient.SqlConnection DBConnection = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(strconn));
            return DBConnection;
        }
    }
}
