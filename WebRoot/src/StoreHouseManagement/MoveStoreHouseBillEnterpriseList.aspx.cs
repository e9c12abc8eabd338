/*
 * Serves the list page of internal stock transfer bills, each moving stock from one company,
 * project and warehouse to another. Page_Load sets button visibility from the user's Authorization
 * and, when the request asks for it, writes an Excel export of the bill list or of one bill's
 * assets. Grid, Delete and the two cross-area resubmit methods are called from the page script
 * through AjaxPro. Grid and DoExport turn the same Condition string into a Hashtable of query
 * parameters, then add the current user and view right on the server. The resubmit links that Grid
 * writes into each row lead to ReSubmitCrossArea or LLReSubmitCrossArea.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using AjaxPro;


namespace WebRoot.StoreHouseManagement
{
    public partial class MoveStoreHouseBillEnterpriseList : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration has to happen on each load so the page script gets proxies for the
            // methods marked AjaxMethod below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MoveStoreHouseBillEnterpriseList));
            // The same permission code is passed to GetViewRight in Grid and DoExport, so button
            // visibility and row filtering come from one right.
            BelleRia.Base.Authorization au = new Authorization("30502030");
            if (!au.Add) { btnAdd.Visible = false; }
            if (!au.Delete) { btnDel.Visible = false; }
            // The Print right controls both Excel buttons, and it also guards the two export
            // branches below, so a hidden button cannot be bypassed by posting DoExport.
            if (!au.Print)
            {
                this.btnExcelBillOut.Visible = false;
                this.btnExcelOut.Visible = false;
            }
            // DoExport=1 exports the filtered bill list and DoExport=2 exports the assets of the
            // single bill in Request["CID"]; any other value only renders the page.
            if (au.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 1)
                DoExport();
            if (au.Print && PublicFuction.CNullToInt(Request["DoExport"]) == 2)
                DoDetailExport();
        }


        /// <summary>
        /// Returns the grid as an escaped XML-like string whose cells hold HTML fragments in CDATA
        /// for the client grid to render; on failure it returns only the escaped exception message.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string mlog = string.Empty;
            var sb = new StringBuilder();
            // A non-positive page size falls back to 10 rows.
            PageSize = PageSize > 0 ? PageSize : 10;
            // The client sends 1-based page numbers while the query takes 0-based ones: page 1
            // becomes 0, and 0 or a negative value is clamped to 0.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            try
            {
                //获取查询条件[ 查询类型,查询内容]
                Hashtable hash = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // Hashtable.Add throws if Condition already carries @SearchUserID; the catch below
                // then returns that message instead of a table.
                hash.Add("@SearchUserID", SystemUsers.UserID);
                // Paging keys already present in Condition win over the arguments and are passed
                // unchanged, without the 1-to-0 shift applied above.
                if (!hash.ContainsKey("@PageNum")) { hash.Add("@PageNum", CurrentPage); }
                if (!hash.ContainsKey("@PageSize")) { hash.Add("@PageSize", PageSize); }
                // The view right is sent as a string, so the query can limit rows to what this
                // user may see.
                Int32 ViewRight = new BelleRia.Ado.SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502030");
                hash.Add("@ViewRight", ViewRight.ToString());
                Int64 TotalCount = 0;
                WyglClass.StoreHouseNew.InOutStock des = new InOutStock();
                // TotalCount receives the count across all pages, which the client needs for its
                // pager, while the table holds only the requested page.
                DataTable oDatatables = des.QueryInOutBillList(hash, out TotalCount);
                sb.Append("<TABLE>");
                sb.Append("<Count>" + TotalCount + "</Count>");
                sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                // The echoed page is the 0-based value after clamping.
                sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                foreach (DataRow oDataRow in oDatatables.Rows)
                {
                    sb.Append("<Item>");
                    // The first column is a checkbox named CID whose value is the bill ID, giving
                    // the page script the IDs of the selected rows.
                    sb.Append("<ID CLASS=\"Col0\" >");
                    sb.Append("<![CDATA[\n"
                                + "<input type=checkbox  value='"
                                + PublicFuction.CNullToInt(oDataRow["ID"])
                                + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">"
                                + "\n]]>");
                    sb.Append("</ID>");
                    sb.Append("<z CLASS=\"ColL\">");
                    // The bill number is HTML-encoded and links to MoveBill.Detail with the bill
                    // ID and a second argument of 0.
                    sb.Append("<![CDATA[\n"
                               + " <a href='#' onclick=\"MoveBill.Detail('"
                               + PublicFuction.CNullToInt64(oDataRow["ID"]) + "\',0)\">" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["BillNo"]))
                               + "</a> "
                               + "\n]]>");
                    sb.Append("</z>");
                    // A hidden column carries the raw LanLingBPMIncident value for the page
                    // script.
                    sb.Append("<z display=\"none\" CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n"
                              + PublicFuction.CNullToStr(oDataRow["LanLingBPMIncident"]) + " "
                               + "\n]]>");
                    sb.Append("</z>");

                     //调出物业公司
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n"
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["CompanyName"])) + " "
                              + "\n]]>");
                    sb.Append("</z>");

                    //调出项目
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["HouseName"]))
                             + "\n]]>");
                    sb.Append("</z>");
                    //调出仓库
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n"
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["StoreHouseName"])) + " "
                              + "\n]]>");
                    sb.Append("</z>");
                    
                     //调入物业公司
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n"
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["InCompanyName"])) + " "
                              + "\n]]>");
                    sb.Append("</z>");

                    //调入项目
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["InHouseName"]))
                             + "\n]]>");
                    sb.Append("</z>");
                   

                    //调入仓库
                    string strCrossAreaWarehouseName = PublicFuction.CNullToStr(oDataRow["InStoreHouseName"]);
                    // For a cross-area bill (CrossAreaRelationDBID not 0), the in-warehouse name
                    // is looked up again by InStoreHouseId and InHouseId with the flag true.
                    if( PublicFuction.CNullToInt(oDataRow["CrossAreaRelationDBID"]) != 0 )
                    {

                        //如果是跨分区的单据需要  申请虚拟一个调入库房  查询 出实际上的调入库房
                        DataTable oDataTable = new StoreHouse().QueryStoreHouseInfoById(PublicFuction.CNullToInt64(oDataRow["InStoreHouseId"]), PublicFuction.CNullToInt64(oDataRow["InHouseId"]), true);

                        // If the lookup returns null or no rows, the name stored on the row is
                        // kept.
                        if (oDataTable != null && oDataTable.Rows.Count > 0)
                        {
                            strCrossAreaWarehouseName = PublicFuction.CNullToStr(oDataTable.Rows[0]["StoreHouseName"]);
                        }

                    }

                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n"
                             + HttpUtility.HtmlEncode(strCrossAreaWarehouseName) + " "
                              + "\n]]>");
                    sb.Append("</z>");

                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                             + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["ApplyUserName"]))
                             + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                             + PublicFuction.CNullToDateString(oDataRow["SubmitDate"])
                             + "\n]]>");
                    sb.Append("</z>");
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                             + PublicFuction.CNullToDateString(oDataRow["InOutStockDate"])
                             + "\n]]>");
                    sb.Append("</z>");
                    // Enum.GetName returns null for a status the enum does not define, and
                    // concatenating null adds nothing, so such a row shows an empty status cell.
                    Int32 iCheckStatus = PublicFuction.CNullToInt(oDataRow["CheckStatus"]);
                    sb.Append("<z CLASS=\"ColL\">");
                    sb.Append("<![CDATA[\n "
                               + Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), iCheckStatus)
                               + "\n]]>");
                    sb.Append("</z>");
                    // The action cell is opened for every row, so rows not created by the current
                    // user still get an empty cell and the columns stay aligned.
                    sb.Append("<z CLASS=\"ColL\">" + "<![CDATA[\n");
                    // Only the creator of a bill sees workflow actions.
                    if (PublicFuction.CNullToInt64(oDataRow["CreateUserID"]) == SystemUsers.UserID)
                    {
                        // Status 0 offers submission. Statuses 1, 2 and 4 link to BPMURL. Status 1
                        // adds a cross-area resubmit link when the bill is cross-area and
                        // CrossAreaRelationSuccess is 0. Statuses 2 and 3 add withdraw, resubmit
                        // or discard links. Any other status leaves the cell empty.
                        switch (iCheckStatus)
                        {
                            //==0	未提交
                            case 0:
                                //发起审批
                                sb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit("
                                    + PublicFuction.CNullToInt(oDataRow["ID"])
                                    + ",\'0\',this)\">发起审批</a>");
                               
                                break;

                            //==1	提交中
                            case 1:
                                //查看流程
                                sb.Append("<a href=\""
                                    + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["BPMURL"]))
                                    + "\" target= \"_blank\">查看流程</a>");
                                //假如 跨分区传输 失败,那么 重新推送到跨分区传输接口
                                if (PublicFuction.CNullToInt(oDataRow["CrossAreaRelationDBID"]) != 0 && PublicFuction.CNullToInt(oDataRow["CrossAreaRelationSuccess"]) == 0)
                                {
                                    //重新推送到跨分区传输接口
                                   
                                    if (PublicFuction.CNullToStr(oDataRow["BPMIncident"]).Length > 0)
                                    {
                                        //重新推送到跨分区传输接口
                                        sb.Append("<a href=\"javascript:void(0);\" onclick=\"ReSubmitCrossArea(\'"
                                           + PublicFuction.CNullToStr(oDataRow["BPMIncident"])
                                           + "\')\">跨分区重推</a>");
                                    }
                                    else
                                    {
                                        //重新推送到跨分区传输接口
                                        sb.Append("<a href=\"javascript:void(0);\" onclick=\"LLReSubmitCrossArea(\'"
                                           + PublicFuction.CNullToStr(oDataRow["LanLingBPMIncident"])
                                           + "\')\">跨分区重推</a>");
                                    }
                                }
                                break;
                            //==2	执行中
                            case 2:
                                //查看流程
                                sb.Append("<a href=\""
                                    + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["BPMURL"]))
                                    + "\" target= \"_blank\">查看流程</a>");
                                //撤回
                                if (PublicFuction.CNullToStr(oDataRow["BPMIncident"]).Length > 0)
                                {
                                    // A non-empty BPMIncident selects the BPMOper script function
                                    // with that incident; otherwise LLBPMOper is used with
                                    // LanLingBPMIncident. Case 1 chooses between ReSubmitCrossArea
                                    // and LLReSubmitCrossArea in the same way.
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper(\'BPMGetBack\',"
                                    + PublicFuction.CNullToInt(oDataRow["ID"])
                                    + ",\'"
                                    + PublicFuction.CNullToStr(oDataRow["BPMIncident"])
                                    + "\')\">撤回</a>");
                                }
                                else
                                {
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper(\'BPMGetBack\',"
                                    + PublicFuction.CNullToInt(oDataRow["ID"])
                                    + ",\'"
                                    + PublicFuction.CNullToStr(oDataRow["LanLingBPMIncident"])
                                    + "\')\">撤回</a>");
                                }
                                break;

                            //==3	执行完成
                            case 3:
                                // For status 3, the same BPMIncident test picks between the
                                // BPMSubmit/BPMOper pair and the LLBPMSubmit/LLBPMOper pair for
                                // resubmitting and discarding.
                                if (PublicFuction.CNullToStr(oDataRow["BPMIncident"]).Length > 0)
                                {
                                    //【重新审批】
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMSubmit("
                                        + PublicFuction.CNullToInt(oDataRow["ID"])
                                        + ",\'" + PublicFuction.CNullToStr(oDataRow["BPMIncident"])
                                        + "\')\">重新审批</a>");

                                    //【废弃】notexecute 
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"BPMOper(\'BPMGiveUp\',"
                                    + PublicFuction.CNullToInt(oDataRow["ID"])
                                    + ",\'" + PublicFuction.CNullToStr(oDataRow["BPMIncident"])
                                    + "\')\">废弃</a>");
                                }
                                else
                                {
                                    //【重新审批】
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMSubmit("
                                        + PublicFuction.CNullToInt(oDataRow["ID"])
                                        + ",\'" + PublicFuction.CNullToStr(oDataRow["LanLingBPMIncident"])
                                        + "\',this)\">重新审批</a>");

                                    //【废弃】notexecute 
                                    sb.Append("<a href=\"javascript:void(0);\" onclick=\"LLBPMOper(\'BPMGiveUp\',"
                                    + PublicFuction.CNullToInt(oDataRow["ID"])
                                    + ",\'" + PublicFuction.CNullToStr(oDataRow["LanLingBPMIncident"])
                                    + "\')\">废弃</a>");
                                   
                                }
                                
                                
                                break;

                            //==4	执行完成
                            case 4:

                                // Status 4 only offers the link to the process view.
                                sb.Append("<a href=\""
                                    + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(oDataRow["BPMURL"]))
                                    + "\" target= \"_blank\">查看流程</a>");
                                break;
                        }
                    }
                    // This closes the CDATA and the action cell that were opened before the owner
                    // check.
                    sb.Append("\n]]></z>");
                    sb.Append("</Item>");
                }
                sb.Append("</TABLE>");
                // JScript escape turns the whole string, including the Chinese text, into %XX and
                // %uXXXX sequences, so the client must unescape it before parsing.
                mlog = Microsoft.JScript.GlobalObject.escape(sb.ToString());
            }
            catch (Exception ex)
            {
                mlog = ex.Message;
                // Errors are escaped the same way so the client decodes both results identically,
                // but they lack the TABLE wrapper.
                mlog = Microsoft.JScript.GlobalObject.escape(mlog);
            }
            return mlog;
        }

        /// <summary>
        /// Passes the raw ids string and the current user to DeleteOutBill, and returns the
        /// resulting DataTable serialized by Json.NET as an array of row objects.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Delete(String ids)
        {
            WyglClass.StoreHouseNew.InOutStock des = new InOutStock();
            DataTable oDatatables = des.DeleteOutBill(ids, SystemUsers.UserID);

            return Newtonsoft.Json.JsonConvert.SerializeObject(oDatatables);
        }

        //导出页面
        public void DoExport()
        {
            //获取查询条件
            string Condition = PublicFuction.CNullToStr(Request["Condition"]);

            // The Condition arrives in the query string and is parsed the same way as in Grid.
            Hashtable hash = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
            // As in Grid, this Add throws if Condition already contains @SearchUserID.
            hash.Add("@SearchUserID", SystemUsers.UserID);
            // Paging is forced to the first page of 5000 rows even when the client sent its own
            // values, so an export holds at most 5000 bills.
            if (!hash.ContainsKey("@PageNum")) { hash.Add("@PageNum", 0); } else { hash["@PageNum"] = 0; }
            if (!hash.ContainsKey("@PageSize")) { hash.Add("@PageSize", 5000); } else { hash["@PageSize"] = 5000; }
            Int32 ViewRight = new BelleRia.Ado.SystemRoleRight().GetViewRight(SystemUsers.UserID, "30502030");
            // The indexer replaces any @ViewRight from the client, whereas Add would throw on a
            // duplicate key.
            hash["@ViewRight"] = ViewRight.ToString();

            long lngTotalRecords = 0;
            //根据查询条件获取数据
            WyglClass.StoreHouseNew.InOutStock des = new InOutStock();
            DataTable oDatatables = des.QueryInOutBillList(hash, out lngTotalRecords);

            DataTable aa = new DataTable();
            // Column headers are the Chinese titles shown in the spreadsheet; rows are filled by
            // these header names.
            aa.Columns.Add("序号");
            aa.Columns.Add("调拨单号");
            aa.Columns.Add("调出物业公司");
            aa.Columns.Add("调出项目");
            aa.Columns.Add("调出仓库");
            aa.Columns.Add("调入物业公司");
            aa.Columns.Add("调入项目");
            aa.Columns.Add("调入仓库");
            aa.Columns.Add("申请人");
            aa.Columns.Add("申请日期");
            aa.Columns.Add("审核状态");
            aa.Columns.Add("创建日期");
           

            for (int i = 0; i < oDatatables.Rows.Count; i++)
            {
                DataRow dr  = oDatatables.Rows[i];
                DataRow NewDr = aa.NewRow();
                // The sequence number is 1-based: the first row gets 1.
                NewDr["序号"] = i + 1;
                NewDr["调拨单号"] = PublicFuction.CNullToStr(dr["BillNo"]);
                NewDr["调出物业公司"] = PublicFuction.CNullToStr(dr["CompanyName"]);
                NewDr["调出项目"] = PublicFuction.CNullToStr(dr["HouseName"]);
                NewDr["调出仓库"] = PublicFuction.CNullToStr(dr["StoreHouseName"]);
                NewDr["调入物业公司"] = PublicFuction.CNullToStr(dr["InCompanyName"]);
                NewDr["调入项目"] = PublicFuction.CNullToStr(dr["InHouseName"]);
                NewDr["调入仓库"] = PublicFuction.CNullToStr(dr["InStoreHouseName"]);
                NewDr["申请人"] = PublicFuction.CNullToStr(dr["ApplyUserName"]);
                // The 申请日期 column takes InOutStockDate, and 创建日期 below takes SubmitDate.
                NewDr["申请日期"] = PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                NewDr["审核状态"] = Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.CheckStatusName), PublicFuction.CNullToInt(dr["CheckStatus"]));
                // A DBNull SubmitDate gives an empty cell; otherwise the date is written as
                // yyyy-MM-dd.
                NewDr["创建日期"] = dr["SubmitDate"] is DBNull ? "" : Convert.ToDateTime(dr["SubmitDate"]).ToString("yyyy-MM-dd");

                aa.Rows.Add(NewDr);
            }

            // The file name carries the export day, for example a name ending in (2024-05-01).
            string fileName = "物业系统内部调拨单据列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            oDatatables = new BelleRia.Tools.Excel().FormatData(aa);


            // The formatted table goes to ToExcelFast with null as its first argument.
            new BelleRia.Tools.Excel().ToExcelFast(null, oDatatables, fileName);
        }

        //详细数据   excel 输出
        //导出页面
        public void DoDetailExport()
        {
            //获取查询id
            long lngId = PublicFuction.CNullToInt64(Request["CID"]);

            // The asset lines of the bill are read with null as the second argument.
            DataTable oDatatables = new InOutStock().QueryBuyInStockDetailInfo(lngId, null);
            DataTable aa = new DataTable();
            aa.Columns.Add("序号");
            aa.Columns.Add("资产分类编码");
            aa.Columns.Add("资产名称");
            aa.Columns.Add("品牌");
            aa.Columns.Add("规格");
            aa.Columns.Add("型号");
            aa.Columns.Add("资产类别");

            aa.Columns.Add("资产编码");
            aa.Columns.Add("财务NC编码");
            aa.Columns.Add("最小计量单位");
            aa.Columns.Add("最小计量单位数量");
            aa.Columns.Add("最小计量单位单价");
            aa.Columns.Add("总金额");
            aa.Columns.Add("购置日期");
            aa.Columns.Add("发票抬头");
            aa.Columns.Add("备注");


            for (int i = 0; i < oDatatables.Rows.Count; i++)
            {
                DataRow dr = oDatatables.Rows[i];
                DataRow NewDr = aa.NewRow();
                NewDr["序号"] = i + 1;
                NewDr["资产分类编码"] = PublicFuction.CNullToStr(dr["MaterialCode"]);
                NewDr["资产名称"] = PublicFuction.CNullToStr(dr["MaterialName"]);
                NewDr["品牌"] = PublicFuction.CNullToStr(dr["Brand"]);
                NewDr["规格"] = PublicFuction.CNullToStr(dr["Spec"]);
                NewDr["型号"] = PublicFuction.CNullToStr(dr["Model"]);
                NewDr["资产类别"] = PublicFuction.CNullToStr(dr["AssetClassName"]);
                NewDr["资产编码"] = PublicFuction.CNullToStr(dr["AssetCode"]);
                NewDr["财务NC编码"] = PublicFuction.CNullToStr(dr["NCCode"]);
                NewDr["最小计量单位"] = PublicFuction.CNullToStr(dr["MinUnitName"]);
                // Quantity, unit price and total are each passed through KeepFourDec.
                NewDr["最小计量单位数量"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["MinUnitAmount"]));
                NewDr["最小计量单位单价"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["StockPrice"]));
                NewDr["总金额"] = PublicFuction.KeepFourDec(PublicFuction.CNullToDec(dr["TotalMoney"]));
                // Convert.ToDateTime throws on a DBNull RKDate, so a missing purchase date stops
                // the export rather than leaving a blank cell.
                string strBuyDate = Convert.ToDateTime(dr["RKDate"]).ToString("yyyy-MM-dd");//时间为1900-01-01 则在excel表格中空白
                if (strBuyDate == "1900-01-01") strBuyDate = "";
                NewDr["购置日期"] = strBuyDate;
                NewDr["发票抬头"] = PublicFuction.CNullToStr(dr["Invoice"]);
                NewDr["备注"] = PublicFuction.CNullToStr(dr["Remark"]);
                aa.Rows.Add(NewDr);
            }

            // As in DoExport, the file name ends with today's date in yyyy-MM-dd.
            string fileName = "物业系统内部调拨单据内资产列表清单(" + DateTime.Now.ToString("yyyy-MM-dd") + ")";
            oDatatables = new BelleRia.Tools.Excel().FormatData(aa);
            new BelleRia.Tools.Excel().ToExcelFast(null, oDatatables, fileName);
        }
        

        //假如 跨分区传输 失败,那么 重新推送到跨分区传输接口
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ReSubmitCrossArea(string BPMIncident)
        { bool bResult = false;
            // These defaults are overwritten by the out parameters of the check below.
            int iOutHouseId = 0;
            int iInHouseId = 0;
            long iAssetTransferId = 0;
           
            string strMessage ="";

            // From the incident, CheckCrossAreaTransfer yields the transfer ID, a success flag,
            // and the out and in house IDs.
            new InOutStock().CheckCrossAreaTransfer(BPMIncident, null, out iAssetTransferId, out bResult, out iOutHouseId, out iInHouseId);

            // When the check fails, nothing is pushed and an empty string is returned.
            if (bResult)
            {
                // The connection string is looked up for the out house. An empty one gives a null
                // connection; otherwise it is decrypted and wrapped in a SqlConnection that is not
                // opened here.
                string connection = new Inventory().QuerySubHouseConnStr(iOutHouseId.ToString());
                SqlConnection  oLocalProjectConn = connection == "" ? null: new SqlConnection(PublicFuction.Decrypt(connection));

                //重新推送到跨分区传输接口
                strMessage = new InOutStock().CreateCrossAreaUnBuyRKBill(iAssetTransferId, iInHouseId, iOutHouseId, null, oLocalProjectConn);
            }

            // Returns the message from CreateCrossAreaUnBuyRKBill, or an empty string if the check
            // failed.
            return strMessage;
        }

        //假如 跨分区传输 失败,那么 重新推送到跨分区传输接口
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string LLReSubmitCrossArea(string BPMIncident)
        {
            // Same flow as ReSubmitCrossArea, but it is reached from rows whose BPMIncident is
            // empty and receives their LanLingBPMIncident.
            bool bResult = false;
            int iOutHouseId = 0;
            int iInHouseId = 0;
            long iAssetTransferId = 0;

            string strMessage = "";
            // ThirdCheckCrossAreaTransfer fills the same four outputs as CheckCrossAreaTransfer,
            // here for the LanLingBPMIncident value.
            new InOutStock().ThirdCheckCrossAreaTransfer(BPMIncident, null, out iAssetTransferId, out bResult, out iOutHouseId, out iInHouseId);

            if (bResult)
            {
                string connection = new Inventory().QuerySubHouseConnStr(iOutHouseId.ToString());
                // As above, an empty connection string leaves the connection null, and anything
                // else is decrypted first.
                SqlConnection oLocalProjectConn = connection == "" ? null : new SqlConnection(PublicFuction.Decrypt(connection));

                //重新推送到跨分区传输接口
                strMessage = new InOutStock().CreateCrossAreaUnBuyRKBill(iAssetTransferId, iInHouseId, iOutHouseId, null, oLocalProjectConn);
            }

            // The result is empty when the check fails; otherwise it is the message from the push.
            return strMessage;
        }
    }
}
