/*
 * Serves a compensation bill list page. On first load it registers three types for AjaxPro calls
 * and hides the add, delete and export buttons according to the rights for code "30502067". When
 * the DoExport request value is 1 or 2 and print rights hold, it also runs an Excel export. Grid
 * answers client paging calls: it turns a condition string into a Hashtable of @-prefixed
 * parameters, queries Compensation, and returns an escaped tag table whose last column holds
 * workflow links chosen by check status. Delete, CheckTaskSubmitted and UpdatePlanTaskStatus pass
 * client requests on to Compensation or Inventory. DoExport reuses Grid's query as one large page,
 * and DoDetailExport lists the asset lines of the single bill named by CID.
 */
namespace WebRoot.StoreHouseManagementNew
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using BelleRia.Tools;
    using Microsoft.JScript;
	using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
	using WebRoot.BPMSite.WorkFlow;
	using WyglClass.StoreHouseNew;
	using WyglClass.StoreHouseNew.Entity.Enums;

    public class CompensationManageList : BasePage
    {

        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected HtmlInputButton btnAdd;
        protected HtmlInputButton btnDel;
        protected HtmlInputButton btnExcelBillOut;
        protected HtmlInputButton btnExcelOut;
        protected HtmlGenericControl Excel;
        protected HtmlInputText CompanyName;
        protected HtmlInputHidden hidCompanyId;
        protected HtmlInputText PrecinctName;
        protected HtmlInputHidden hidHouseId;
        protected HtmlInputText DepartmentName;
        protected HtmlInputHidden hidDepartmentID;
        protected HtmlInputHidden hidApplyUserID;
        protected Label Label2;
        protected DropDownList dStoreHouseType;
        protected HtmlInputText CompensatorDeptName;
        protected HtmlInputHidden hidCompensatorDeptID;
        protected HtmlInputHidden hidCompensatorUserID;

		/// <summary>
		/// 加载方法
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                // These registrations, done only on the first request, let client script call the
                // AjaxMethod members of each listed type.
                AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryList));
                AjaxPro.Utility.RegisterTypeForAjax(typeof(CompensationManageList));
                AjaxPro.Utility.RegisterTypeForAjax(typeof(Business2BPMList));

                // Grid and Delete use the same right code, so the hidden buttons and the server
                // checks stay in line.
                Authorization authorization = new Authorization("30502067");
                if (!authorization.Add)
                {
                    btnAdd.Visible = false;
                }
                if (!authorization.Delete)
                {
                    btnDel.Visible = false;
                }
                if(!authorization.Print)
                {
                    btnExcelOut.Visible = false;
                    btnExcelBillOut.Visible = false;
                }
                // Both branches read the same DoExport value, so at most one export runs: 1
                // exports the bill list and 2 exports the detail of one bill. Without the Print
                // right, neither export runs, even if the value is set.
                if(authorization.Print && PublicFuction.CNullToInt(Request["DoExport"])==1)
                {
                    DoExport();
                }
                if (authorization.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2)
                {
                    DoDetailExport();
                }
            }
            // Unlike the block above, this runs on postbacks too; the constructor receives
            // dStoreHouseType together with code "30500505".
            BindData data = new BindData("30500505", dStoreHouseType, 1, "");
        }

        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string Error = string.Empty;
            StringBuilder list = new StringBuilder();
            // A page size of zero or less falls back to 10.
            PageSize = PageSize > 0 ? PageSize : 10; //每页数量
            // The client sends a 1-based page number, and the query expects it 0-based. For
            // example, 3 becomes 2, while 0 becomes -1 and is clamped to 0.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            try
            {
                // @PageNum or @PageSize keys already present in Condition take precedence over the
                // method arguments, because the arguments are only added when those keys are
                // absent.
                Hashtable ht = PublicFunction.Str2HashTable(Condition);
                // If Condition already contains this key, Hashtable.Add throws, and the catch
                // below returns the exception message instead of a table.
                ht.Add("@SearchUserID", SystemUsers.UserID);
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                // The view right level is converted to text before it goes into the parameter
                // table.
                int iViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502067");
				ht.Add("@ViewRight", iViewRight.ToString());
				long totalRowCount = 0;
                Compensation compensation = new Compensation();
                // totalRowCount receives the row count across all pages, which feeds the Count tag
                // used for paging.
                DataTable dtInfo = compensation.QueryCompensationList(ht, out totalRowCount);
                
                list.Append("<TABLE>");
                list.Append("<Count>" + totalRowCount + "</Count>");
                list.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                // The page number written back is the 0-based value, not the one the client sent.
                list.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

				int checkStatus;

				// Each row becomes one Item. Its first child is an ID cell holding a checkbox,
				// followed by z cells in a fixed column order that the client layout depends on.
				foreach (DataRow io in dtInfo.Rows)
                {
                    list.Append("<Item>");
                    //业务ID
                    list.Append("<ID CLASS=\"Col0\" >");
                    // Every checkbox is named CID and carries the row ID as its value, so the
                    // selected rows can be read back by that name.
                    list.Append("<![CDATA[\n<input type=checkbox  value='" + PublicFuction.CNullToInt(io["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    list.Append("</ID>");
                    list.Append("<z CLASS=\"ColL BillNo\">");
                    // Text fields are HtmlEncoded inside the CDATA, while IDs are inserted as
                    // numbers via CNullToInt64, so none of the values can break the markup.
                    list.Append("<![CDATA[\n <a href='#' onclick=\"CompensationBill.Detail('"
                                + PublicFuction.CNullToInt64(io["ID"]) + "')\">" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["BillNo"])) + "</a> \n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n"+ System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["CompanyName"])) +" \n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["HouseName"])) + "\n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["StoreHouseTypeName"])) + "\n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n"+System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["StoreHouseName"]))+" \n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["ApplyUserName"])) + " \n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(PublicFuction.CNullToStr(io["CompensatorUserName"])) + " \n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(io["SubmitDate"]) + "\n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n " + PublicFuction.CNullToDateString(io["CheckDate"]) + "\n]]>");
                    list.Append("</z>");
                    checkStatus = PublicFuction.CNullToInt(io["CheckStatus"]);
                    list.Append("<z CLASS=\"ColL CheckStatusName\">");
                    // Enum.GetName returns null for a status value that CheckStatusName does not
                    // define, and concatenating null adds nothing, so that cell ends up blank.
                    list.Append("<![CDATA[\n " + Enum.GetName(typeof(CheckStatusName), checkStatus) + "\n]]>");
                    list.Append("</z>");
                    list.Append("<z CLASS=\"ColL\">");
                    list.Append("<![CDATA[\n");
                    // Action links appear only on rows the current user created; for every other
                    // row, this cell stays empty.
                    if (PublicFuction.CNullToInt64(io["CreateUserID"])==SystemUsers.UserID)
                    {
    
                        //新拟，发起审批
                        if (checkStatus == (int)CheckStatus.New)
                        {
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + ",'','提交',this)\">发起审批</a>");

                        }
                        //已提交，查看流程
                        else if (checkStatus == (int)CheckStatus.Submit)
                        {
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'查看流程',this)\">查看流程</a>");
                        }
						//审核中，撤回
						else if (checkStatus==(int)CheckStatus.Process)
						{
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'查看流程',this)\">查看流程</a>");
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'撤回',this)\">撤回</a>");
                        }
                        //撤回，重新提交，作废
                        else if (checkStatus == (int)CheckStatus.Regression)
                        {
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'重新提交',this)\">重新提交</a>");
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + ",'','作废',this)\">作废</a>");
                        }
                        //重新发起，查看流程
                        else if(checkStatus==(int)CheckStatus.ProcessRepeat)
						{ 
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'查看流程',this)\">查看流程</a>");
                        }
                        //通过
                        else if (checkStatus==(int)CheckStatus.Accept)
						{
                            list.Append("<a href='#' onclick=\"CompensationBill.Process(" + PublicFuction.CNullToInt64(io["ID"]) + "," + PublicFuction.CNullToInt(io["DBID"]) + "," + PublicFuction.CNullToInt64(io["ErpProcessTaskID"]) + ",'查看流程',this)\">查看流程</a>");
                        }


                    }
                    // This closes the CDATA opened before the status branches, so it runs even
                    // when no link was written.
                    list.Append("\n]]></z>");
                    list.Append("</Item>");
                }
                list.Append("</TABLE>");
                // The whole reply is escaped with JScript escape, so the client has to unescape it
                // before parsing.
                Error = GlobalObject.escape(list.ToString());
            }
            catch (Exception e)
            {
                // Errors come back through the same string as the table, with no separate flag;
                // only the content shows which one it is.
                Error = GlobalObject.escape(e.Message);
            }
            return Error;
        }

		/// <summary>
		/// 删除方法
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(string ids)
        {
            // The delete right is checked again here, because AjaxPro lets this method be called
            // even when the button is hidden.
            if (!new Authorization("30502067").Delete)
            {
                // A refused delete returns a one-row JSON array with ID 0, an empty BillNo and a
                // Reason, instead of throwing.
                return JsonConvert.SerializeObject(new[] { new { ID = 0L, BillNo = "", Reason = "没有删除权限" } });
            }
            Compensation compensation = new Compensation();
            // The ids string is passed on exactly as received, together with the current user.
            DataTable dt = compensation.DelBill(ids, SystemUsers.UserID);
            // Json.NET serializes a DataTable as an array of objects, one per row, keyed by column
            // name.
            return JsonConvert.SerializeObject(dt);
        }

		/// <summary>
		/// 检查计划明细是否被提交
		/// </summary>
		/// <param name="PlanDetailID"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public int CheckTaskSubmitted(long PlanDetailID)
		{
			Inventory inventory = new Inventory();
			// The PlanDetailID is handed to Inventory, and its integer result is returned
			// unchanged.
			return inventory.CheckTaskSubmitted(PlanDetailID);
        }

		/// <summary>
		/// 更新实物赔偿处理单状态
		/// </summary>
		/// <param name="Status"></param>
		/// <param name="TaskID"></param>
		/// <param name="ID"></param>
		/// <param name="DBID"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
		public string UpdatePlanTaskStatus(int Status, string TaskID, string ID, string DBID)
		{
			// All four arguments are passed through as given, and the ReturnCode result is sent
			// back as JSON.
			ReturnCode rnt = new Compensation().UpdatePlanTaskStatus(Status, TaskID, ID, DBID);
			return JsonConvert.SerializeObject(rnt);
		}




		/// <summary>
		/// 导出赔偿处理单列表
		/// </summary>
        public void DoExport()
        {
            // Condition uses the same format as Grid's argument, so the export matches the list
            // currently on screen.
            string aa = PublicFuction.CNullToStr(Request["Condition"]);
            Hashtable ht = PublicFunction.Str2HashTable(aa);
            ht.Add("@SearchUserID", SystemUsers.UserID);
            if (!ht.ContainsKey("@PageNum"))
                ht.Add("@PageNum", 0);
            if (!ht.ContainsKey("@PageSize"))
                ht.Add("@PageSize", 100000);
            int iViewRight = (int)new SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502067");
            ht.Add("@ViewRight", iViewRight.ToString());
            long totalRowCount = 0;
            Compensation compensation = new Compensation();
            DataTable dt = compensation.QueryCompensationList(ht, out totalRowCount);
            

            // A second table is built with display headers, so the exported columns and their
            // order do not depend on the query's column names.
            DataTable dt1 = new DataTable();
            dt1.Columns.Add("序号");
            dt1.Columns.Add("赔偿单号");
            dt1.Columns.Add("地区物业公司");
            dt1.Columns.Add("申请项目");
            dt1.Columns.Add("仓库分类");
            dt1.Columns.Add("仓库名称");
            dt1.Columns.Add("申请人");
            dt1.Columns.Add("赔偿人");
            dt1.Columns.Add("创建日期");
            dt1.Columns.Add("赔偿日期");
            dt1.Columns.Add("审核状态");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow drNew = dt1.NewRow();
                // The sequence number is 1-based, following the row order the query returned.
                drNew["序号"] = i + 1;
                drNew["赔偿单号"] = PublicFuction.CNullToStr(dr["BillNo"]);
                drNew["地区物业公司"] = PublicFuction.CNullToStr(dr["CompanyName"]);
                drNew["申请项目"] = PublicFuction.CNullToStr(dr["HouseName"]);
                drNew["仓库分类"] = PublicFuction.CNullToStr(dr["StoreHouseTypeName"]);
                drNew["仓库名称"] = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                drNew["申请人"] = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                drNew["赔偿人"] = PublicFuction.CNullToStr(dr["CompensatorUserName"]);
                drNew["创建日期"] = PublicFuction.CNullToDateString(dr["SubmitDate"]);
                drNew["赔偿日期"] = PublicFuction.CNullToDateString(dr["CheckDate"]);
                // This uses the same enum lookup as Grid, so an undefined status also exports as a
                // blank cell here.
                drNew["审核状态"] = Enum.GetName(typeof(CheckStatusName), PublicFuction.CNullToInt(dr["CheckStatus"]));
                dt1.Rows.Add(drNew);
            }
            // The export title includes today's date in yyyy-MM-dd form.
            string Subject = "赔偿处理单(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";

            // FormatData's result replaces dt, and that formatted table is what ToExcelFast
            // receives along with Subject.
            dt = new Excel().FormatData(dt1);
            new Excel().ToExcelFast(null, dt, Subject);

        }


		/// <summary>
		/// 导出详细报表
		/// </summary>
        public void DoDetailExport()
        {
            // The bill ID comes from the CID request value, the name the list checkboxes use.
            long ID = PublicFuction.CNullToInt64(Request["CID"]);

            Compensation compensation = new Compensation();
            // The null is cast to SqlConnection so the call binds to the overload that takes a
            // connection.
            DataTable dt = compensation.QueryCompensationDetailInfo(ID, (SqlConnection)null);

            DataTable dt1 = new DataTable();
            dt1.Columns.Add("序号");
            dt1.Columns.Add("资产分类编码");
            dt1.Columns.Add("资产名称");
            dt1.Columns.Add("品牌");
            dt1.Columns.Add("规格");
            dt1.Columns.Add("型号");
            dt1.Columns.Add("资产类别");
            dt1.Columns.Add("数量");
            dt1.Columns.Add("最小计量单位");
            dt1.Columns.Add("最小计量单位单价");
            dt1.Columns.Add("总金额");
            dt1.Columns.Add("资产编码");
            dt1.Columns.Add("财务NC编码");
            dt1.Columns.Add("库存余量");
            dt1.Columns.Add("购置日期");
            dt1.Columns.Add("使用年限");
            dt1.Columns.Add("已使用年限");
            dt1.Columns.Add("折旧后净值");

            dt1.Columns.Add("是否有理赔");
            dt1.Columns.Add("理赔金额");
            dt1.Columns.Add("赔偿差额");
            dt1.Columns.Add("处罚金额");
            dt1.Columns.Add("总计扣罚金额");

            dt1.Columns.Add("发票抬头");
            dt1.Columns.Add("当前使用人");
            dt1.Columns.Add("赔偿原因");
            dt1.Columns.Add("备注");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataRow drNew = dt1.NewRow();
                drNew["序号"] = i + 1;
                drNew["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                drNew["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                drNew["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);
                drNew["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                drNew["型号"] = PublicFuction.CNullToStr(dr["Model"]);
                drNew["资产类别"] = PublicFuction.CNullToStr(dr["AssetClassName"]);

                // Quantities, prices and amounts go through KeepFourDec after conversion to
                // decimal.
                drNew["数量"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Amount"]));
                drNew["最小计量单位"] = PublicFuction.CNullToStr(dr["MinUnitName"]);
                drNew["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["Price"]));
                drNew["总金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));
                drNew["资产编码"] = PublicFuction.CNullToStr(dr["AssetCode"]);
                drNew["财务NC编码"] = PublicFuction.CNullToStr(dr["NCCode"]);
                drNew["库存余量"] = PublicFuction.CNullToStr(dr["StockAmount"]);
                drNew["购置日期"] = PublicFuction.CNullToDateString(dr["BuyDate"]);

                // Service life and age in use get a 月 suffix only when the value is above zero;
                // for example, 36 becomes "36月", while zero gives an empty cell.
                drNew["使用年限"] = PublicFuction.CNullToDec(dr["UseAgeLimit"]) > 0 ? PublicFuction.CNullToStr(dr["UseAgeLimit"]) + "月" : "";
                drNew["已使用年限"] = PublicFuction.CNullToDec(dr["UsedAge"]) > 0 ? PublicFuction.CNullToStr(dr["UsedAge"]) + "月" : "";

                drNew["折旧后净值"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["DepreciatedWorth"]));

                // A claim flag of 0 becomes 无, and any other value becomes 有.
                drNew["是否有理赔"] = PublicFuction.CNullToInt(dr["HasInsuranceClaims"]) == 0 ? "无" : "有";
                drNew["理赔金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["InsuranceClaimsBalance"]));
                drNew["赔偿差额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["CompensatorGap"]));
                drNew["处罚金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["PunishBalance"]));
                // The total deduction is the sum of the claim amount, the compensation gap and the
                // penalty, each read as a decimal. For example, 100 + 50 + 20 = 170 before
                // KeepFourDec.
                drNew["总计扣罚金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["InsuranceClaimsBalance"])
                                        + PublicFuction.CNullToDec(dr["CompensatorGap"])
                                        + PublicFuction.CNullToDec(dr["PunishBalance"]));


                drNew["发票抬头"] = PublicFuction.CNullToStr(dr["Invoice"]);
                drNew["当前使用人"] = PublicFuction.CNullToStr(dr["DrawUserName"]);
                drNew["赔偿原因"] = PublicFuction.CNullToStr(dr["CompensatorReason"]);
                drNew["备注"] = PublicFuction.CNullToStr(dr["Remark"]);

                dt1.Rows.Add(drNew);
            }
            // The detail export title also carries today's date in yyyy-MM-dd form.
            string Subject = "赔偿处理单据内资产列表清单(" + System.DateTime.Now.ToString("yyyy-MM-dd") + ")";

            dt = new Excel().FormatData(dt1);
            new Excel().ToExcelFast(null, dt, Subject);

        }

    }
}
