/*
 * Shows the change log of customer charge-standard settings for houses, as a paged grid or as an
 * Excel export. Page_Load is attached explicitly in InitializeComponent. On first load it resolves
 * an optional HouseID query value into nHouseID and nHouseName for the page, and it runs ToExcel
 * when jzr_Grid_ToExcel is 1. Grid and ToExcel both call GetLogData. GetLogData parses a
 * comma-separated condition, builds SQL with an optional recursive house-subtree filter and date
 * filters, and runs a count query and then a page query. GetLogData takes a 1-based page number,
 * while Grid works with 0-based pages internally.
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

using System.Text;
using AjaxPro;
using BelleRia;
using BelleRia.Base;
using WyglClass.Charge;
using BelleRia.Tools;
using Microsoft.JScript;


namespace WebRoot.PropertyManagement.Charge.ChargeSet
{
    /// <summary>
    /// 客户收费标准变动日志
    /// </summary>
    public class ChargeStandardCustomerLog : BasePage
    {
        protected HtmlForm Form1;
        /// <summary>
        /// These fields stay empty unless a first load carries a HouseID that matches an existing
        /// house row. They are protected, so the page markup can read them.
        /// </summary>
        protected string nHouseID=string.Empty;
        protected string nHouseName=string.Empty;
        private void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(ChargeStandardCustomerLog));
            if (!IsPostBack)
            {
                //获取到房间ID
                if (PublicFuction.CNullToInt(Request["HouseID"]) > 0)
                {
                    // Request["HouseID"] is converted to an int before concatenation, so only a
                    // number is placed in the SQL text.
                    string sql="select ID,HouseName from Crm_HouseInfo with(nolock) where ID="+ PublicFuction.CNullToInt(Request["HouseID"]);
                    DataTable dtHouseInfo=new DataTable();
                    DataSource.Query(sql,null,dtHouseInfo);
                    if (dtHouseInfo != null && dtHouseInfo.Rows.Count > 0)
                    {
                        // Columns are read by position, in the select order: 0 is ID and 1 is
                        // HouseName.
                        nHouseID = PublicFuction.CNullToStr(dtHouseInfo.Rows[0][0]);
                        nHouseName = PublicFuction.CNullToStr(dtHouseInfo.Rows[0][1]);
                    }
                }
      
                // The export branch runs only on non-postback requests that carry
                // jzr_Grid_ToExcel=1.
                if (PublicFuction.CNullToInt(Request["jzr_Grid_ToExcel"]) == 1)
                {
                    ToExcel(); //Excel导出
                }
                else { }
            }
        }

        //Excel导出
        private void ToExcel()
        {
            string strValue = string.Empty;
            // The title is fixed text followed by today's date in yyyy-MM-dd form.
            string treeNodeText = "房间收费对象设置变动日志" + System.DateTime.Now.ToString("yyyy-MM-dd");
            // Both values are passed by ref, so FormatRequest can replace them. Whatever strValue
            // holds afterwards is used as the query condition.
            new Excel().FormatRequest(ref strValue, ref treeNodeText);
            int count = 0;
            // The export asks for page 1 with a size of 50000, so at most the 50000 newest log
            // rows are exported.
            DataTable dt = GetLogData(strValue,50000,1,out count);
            new Excel().ToExcel(this.Form1, dt, treeNodeText);
        }

        /// <summary>
        /// 房间收费对象设置变动日志列表查询
        /// </summary>
        /// <param name="PageSize">每页显示条数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件</param> 
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sb = new StringBuilder();
            // A non-positive page size becomes 20, and the 1-based client page is made 0-based and
            // clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            ChargeCustomer charge = new ChargeCustomer();

            int Count = 0;
            // GetLogData expects a 1-based page, so +1 undoes the earlier decrement. Client page 3
            // becomes 2 here and is passed as 3, which gives rows 41 to 60 at size 20. The
            // response still reports the 0-based value.
            DataTable dt = GetLogData(Condition,PageSize,CurrentPage+1,out Count);
                                                        sb.Append("<TABLE>");
            sb.Append("<Count>" + Count.ToString() + "</Count>");
            sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            foreach (DataRow dr in dt.Rows)
            {
		    sb.Append("<Item>");
                // Every column except RowID is written as an element named after its SQL alias,
                // such as PrecinctName or HouseKind. Values are written without CDATA wrapping.
                foreach (DataColumn Dc in dt.Columns)
                {
                        if (Dc.ColumnName == "RowID")
		        {
				//不处理
		        }
		        else
                        sb.Append("<" + Dc.ColumnName + " >" + PublicFuction.CNullToStr(dr[Dc.ColumnName]) + "</" + Dc.ColumnName + ">");
                }
		     sb.Append("</Item>");
            }
            sb.Append("</TABLE>");
            return GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        /// 房间收费对象设置变动日志列表查询
        /// </summary>
        /// <param name="PageSize">每页显示条数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件</param> 
        /// <param name="Count">返回总记录数</param> 
        /// <returns></returns>
        public DataTable GetLogData(string Condition,int PageSize,int CurrentPage,out int Count)
        {
				DataTable dt = new DataTable();
                try{
				//筛选条件
				string houseId = string.Empty;
				string startTime = string.Empty;
				string endTime = string.Empty;
				string WhereFilter = string.Empty;
				string PageFilter = string.Empty;
				string PrecinctFilter = string.Empty;
                // The condition is a list of key=value pairs separated by commas. Only HouseID,
                // BeginTime and EndTime are read, other keys are ignored, and a repeated key
                // overwrites the earlier value. A recognized key with no '=' throws on [1], and
                // the catch below then returns an empty result.
                string[] filters = Condition.Split(',');
                foreach (string f in filters)
                {
                   if( f.Split('=')[0]=="HouseID")houseId=f.Split('=')[1];
                   if( f.Split('=')[0]=="BeginTime")startTime=f.Split('=')[1];
                   if( f.Split('=')[0]=="EndTime")endTime=f.Split('=')[1];
                }
                
				if(!string.IsNullOrEmpty(houseId))
				{
                    // The recursive CTE starts at the given house and keeps adding rows whose
                    // ParentID is already in the set. Choosing a parent node therefore includes
                    // every descendant house.
                    PageFilter=string.Format(@";With cte As (
		            Select ID From CRM_HouseInfo   with (nolock) Where ID={0}
		            Union All
		            Select A.ID From CRM_HouseInfo A  with (nolock) 
		            Inner Join cte B On A.ParentID=B.ID)",PublicFuction.CNullToInt64(houseId));

		            // The inner join keeps only log rows whose HouseID falls in that subtree.
		            // Without a HouseID, both fragments stay empty and no house filter applies.
		            PrecinctFilter="INNER JOIN cte ON cte.ID = hcsLog.HouseID";
				}
				if(!string.IsNullOrEmpty(startTime))
				{
					// BeginTime is an inclusive lower bound. Single quotes are doubled so the
					// value stays inside the SQL string literal.
					WhereFilter+=" and hcsLog.AddDate>='"+startTime.Replace("'", "''")+"' ";
				}
				if(!string.IsNullOrEmpty(endTime))
				{				
					// EndTime covers its whole day. One day is added, the result is cut to a
					// yyyy-mm-dd string (style 121, 10 characters), and the comparison is strict.
					// So EndTime D matches AddDate values before midnight at the start of D+1.
					WhereFilter+=" and hcsLog.AddDate< Convert(varchar(10),DATEADD(D,1,CONVERT(DATETIME,'"+endTime.Replace("'", "''")+"')),121) ";
				}

                // A 1-based page maps to an inclusive RowID range. With PageSize 20 and page 3,
                // that is 41 to 60. Page 0 would give -19 to 0 and return no rows.
                int beginNumber = PageSize * (CurrentPage - 1) + 1;
                int endNumber = PageSize * (CurrentPage);

				// ROW_NUMBER over ID descending numbers the filtered rows newest first, and the
				// outer query keeps the requested range. The left joins supply display names,
				// which are null when the related row is absent.
				string sql=
				string.Format(@"
            {0}
             select * from (
             select ROW_NUMBER() over(order by hcsLog.ID desc) as RowID,  hcsLog.AreaLandCompany,hi.HouseName PrecinctName,hi2.HouseName,pv.ParamValueName HouseKind,
            ci.CustomerName,cs.ChargeName,hcsLog.OldCustomerName, hcsLog.NewCustomerName,
            CONVERT(varchar(19),hcsLog.AddDate,121) AddDate,CONVERT(varchar(10),ISNULL(hcsLog.ContractGetHouseDate,''),121) ContractGetHouseDate,
            CONVERT(varchar(10),ISNULL(hcsLog.MoveInDate,''),121) MoveInDate,u.UserName
            from Wygl_Charge_HouseChargeStandardLog hcsLog  with(nolock) 
            {1}
            left join CRM_HouseInfo hi with(nolock) on hcsLog.PrecinctID = hi.ID
            left join CRM_HouseInfo hi2 with(nolock) on hcsLog.HouseID = hi2.ID
            left join System_ParamValue pv with(nolock) on pv.ParamValue = hcsLog.HouseKind and pv.ParamTypeID = 1035
            left join Wygl_Tenement_CustomerInfo ci with(nolock) on ci.ID=hcsLog.CustomerID
            left join System_Users u with(nolock) on u.UserID=hcsLog.UserID
            left join Wygl_Charge_ChargeStandard cs with(nolock)  on cs.ID =hcsLog.ChargeStandardID 
            where 1=1  {2} ) t where  t.RowID BETWEEN {3} AND {4}  
"
                , PageFilter, PrecinctFilter, WhereFilter, beginNumber, endNumber
               );
             
		 // This uses the same CTE, joins and filters as the page query but no row numbering, so
		 // Count is the total before paging.
		 string CountSql=string.Format(@"
            {0}
            select Count(0)
            from Wygl_Charge_HouseChargeStandardLog hcsLog  with(nolock)
            {1}
            left join CRM_HouseInfo hi with(nolock) on hcsLog.PrecinctID = hi.ID
            left join CRM_HouseInfo hi2 with(nolock) on hcsLog.HouseID = hi2.ID
            left join System_ParamValue pv with(nolock) on pv.ParamValue = hcsLog.HouseKind and pv.ParamTypeID = 1035
            left join Wygl_Tenement_CustomerInfo ci with(nolock) on ci.ID=hcsLog.CustomerID
            left join System_Users u with(nolock) on u.UserID=hcsLog.UserID
            left join Wygl_Charge_ChargeStandard cs with(nolock)  on cs.ID =hcsLog.ChargeStandardID 
            where 1=1  "+WhereFilter,PageFilter,PrecinctFilter);

               
                
                 dt = new DataTable();
	             // The count runs first into its own table. dt is then replaced by a new table for
	             // the page rows, so the count row is not returned.
	             ReturnCode rt=  DataSource.Query(CountSql, (ParameterList)null, dt);
	             Count = PublicFuction.CNullToInt(dt.Rows[0][0]);

	             dt = new DataTable();
	             rt = DataSource.Query(sql, (ParameterList)null, dt);

                }
                catch(Exception e){
                dt=new DataTable();
                Count =0;
                }
            return dt;
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent attaches the private Page_Load before base.OnInit runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
