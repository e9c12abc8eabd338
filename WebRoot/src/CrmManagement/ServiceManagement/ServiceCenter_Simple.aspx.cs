/*
 * Serves a service-request list page. A plain load sets which buttons are visible from permission
 * checks. A request that carries an Action parameter gets data back instead of the page: a JSON
 * grid page, an Excel export, or an XML option list for a combo box. Every load first builds the
 * report-source, service-state and satisfaction strings that the public fields expose. Grid turns
 * the request's filter parameters into flags and an ORDER BY fragment, then asks
 * ServiceLib.Service for one page of ServiceE rows. It writes that page as JSON or passes it to
 * DoExcel (a flat sheet) or OutExecl (an inspection sheet with embedded photos). Each data handler
 * finishes with Response.End, so no page markup follows its output.
 */
using System;
using System.Data;
using BelleRia.Ado;
using System.Collections.Generic;
using BelleRia.Base;
using ServiceLib.Entity;
using System.Linq;
using NPOI.SS.Util; 
using System.IO;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using System.Text;
using Aspose.Cells;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServiceCenter_Simple : BelleRia.Base.BasePage
    {
        /// <summary>
        /// Menu identifier given to Authorization in the default branch of Page_Load; it controls
        /// whether the add, print and search buttons are visible.
        /// </summary>
        private string MenuID = "602030";
        /// <summary>
        /// Stays 0 unless the default branch of Page_Load finds the rollback right, in which case
        /// it becomes 1; the same right also sets liBack.Visible.
        /// </summary>
        public int BackFlowRight = 0;//回退权限
        /// <summary>
        /// Stays 0 unless the default branch finds the void right, in which case it becomes 1; it
        /// mirrors liCancel.Visible as an integer.
        /// </summary>
        public int DelRight = 0;//作废权限
        /// <summary>
        /// Built on every load as "全部|" followed by "&amp;name|id" for each report-source row. For
        /// example, two rows give "全部|&amp;A|1&amp;B|2". It stays empty when the query returns no
        /// rows.
        /// </summary>
        public string SourceName = "";//报事来源值
        /// <summary>
        /// Same "name|id" joined format as SourceName, built from the service-state rows on every
        /// load.
        /// </summary>
        public string ServiceState = "";//串服务状态名称和值
        /// <summary>
        /// Set from SystemCompany on every load. Grid declares a local long with the same name, so
        /// the company value passed to the service there comes from that local, not from this
        /// field.
        /// </summary>
        public int CompanyID = 0;
        /// <summary>
        /// Holds "names&amp;values" as produced by FormatSatisfactionName, rebuilt on every
        /// request.
        /// </summary>
        public string SatisfactionParamValue = "";//满意度参数

        /// <summary>
        /// Read from the query string on each load. When it is non-empty, Grid ignores the filter
        /// parameters and pages through SearchServiceByServiceState for the tab it selects.
        /// </summary>
        public string SonMenuID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // This must be read before any Action handler runs, because Grid branches on
            // SonMenuID.
            SonMenuID = PublicFuction.CNullToStr(Request.QueryString["SonMenuID"]);
            CompanyID = new BelleRia.Ado.SystemCompany().CompanyID;
            // This runs on every request, including the AJAX grid and combo requests, so
            // FormatSatisfactionName must succeed even when only data is wanted.
            SatisfactionParamValue = FormatSatisfactionName(new ServiceLib.Service().GetSatisfactionNameDT());
            DataTable dtSourceName = new ServiceLib.Service().GetSourcesName();
            if (dtSourceName != null && dtSourceName.Rows.Count > 0)
            {
                // The leading "全部" (all) entry has an empty id after its bar, so the client gets
                // an all option before the real sources.
                string strsss = "全部|";
                for (int i = 0; i < dtSourceName.Rows.Count; i++)
                {
                    // The separator goes before each row rather than after it, so the finished
                    // string never ends with "&".
                    strsss += "&";
                    strsss += dtSourceName.Rows[i]["ParamValueName"].ToString() + "|" + dtSourceName.Rows[i]["ParamValueID"].ToString();
                }
                SourceName = strsss;
            }
            // Built exactly like SourceName, but from the service-state parameter rows.
            DataTable dtServiceName = new ServiceLib.Service().GetServiceState();
            if (dtServiceName != null && dtServiceName.Rows.Count > 0)
            {
                // Same leading all-entry convention as the source list above.
                string strsss = "全部|";
                for (int i = 0; i < dtServiceName.Rows.Count; i++)
                {
                    strsss += "&";
                    strsss += dtServiceName.Rows[i]["ParamValueName"].ToString() + "|" + dtServiceName.Rows[i]["ParamValueID"].ToString();
                }
                ServiceState = strsss;
            }
            // Binding and Action dispatch happen only on a non-postback request; a postback only
            // refreshes the public strings built above.
            if (!IsPostBack)
            {
                // Fills the CblSite checkbox list before dispatch. Grid later reads the posted
                // CblSite value as SiteID.
                new BelleRia.BindData("60200006", CblSite, 7, null);

                // Action decides whether this request returns a data payload or the normal page;
                // an empty or unknown value falls to the default branch.
                string Action = PublicFuction.CNullToStr(Request["Action"]);
                switch (Action)
                {
                    // Each combo case writes an XML option list and ends the response.
                    case "ComboPrecinct":
                        this.ComboPrecinct();
                        break;
                    case "ComboNationality":
                        this.ComboNationality();
                        break;
                    case "ComboEthnicGroup":
                        this.ComboEthnicGroup();
                        break;
                    // Grid(false) returns one JSON page; Grid(true) with the same parameters
                    // streams an Excel file instead.
                    case "Grid":
                        this.Grid(false);
                        break;
                    case "Excel":
                        this.Grid(true);
                        break;
                    // Normal page render: sets control visibility from the user's rights.
                    default:

                        // Authorization is scoped to MenuID; its Add, Print and Read flags map
                        // directly onto the three buttons below.
                        BelleRia.Base.Authorization oSysUserRight = new BelleRia.Base.Authorization(MenuID);
                        //新增权限
                        btnAdd.Visible = oSysUserRight.Add;
                        //打印权限
                        btnPrint.Visible = oSysUserRight.Print;
                        //查询权限
                        btnSearch.Visible = oSysUserRight.Read;

                        string strsql = " select ID,ResName from CRM_HouseInfo where reskind = 1 and id in ( select HouseID from CRM_OperatorHouse where OperatorCode =" + Session["UserID"].ToString() + " ) order by orderid ";

                        // Each right is checked against the same function id and page name, with a
                        // different operation name: transfer, rollback, void, order handover,
                        // linked recording, Excel export and inspection-detail export.
                        bool right = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "转单", BelleRia.Ado.SystemUsers.UserID);
                        bool rightBack = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "回退", BelleRia.Ado.SystemUsers.UserID);
                        bool rightDel = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "作废", BelleRia.Ado.SystemUsers.UserID);
                        bool rightbatch = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "工单交接", BelleRia.Ado.SystemUsers.UserID);
                        bool rightrecording = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "关联录音", BelleRia.Ado.SystemUsers.UserID);
                        bool exprot = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "导出到Excel", BelleRia.Ado.SystemUsers.UserID);
                        bool ExportAcceptance = BelleRia.Ado.SystemRoleRight.VerifyFunctionIDRight("60203001", "报事总览详情页", "导出验房工单明细", BelleRia.Ado.SystemUsers.UserID);

                        // The rollback and void results are also copied into public integer
                        // fields, as 1 or 0, alongside the control visibility set below.
                        if (rightBack)
                        {
                            BackFlowRight = 1;
                        }
                        if (rightDel)
                        {
                            DelRight = 1;
                        }
                        // Controls whose right is missing are hidden, which keeps them out of the
                        // rendered markup.
                        liBack.Visible = rightBack;
                        liCancel.Visible = rightDel;
                        btnTransferbatch.Visible = rightbatch;
                        RelevanceCar.Visible = rightrecording;
                        btnExcel.Visible = exprot;
                        btnRoomExcel.Visible = ExportAcceptance;

                        break;
                }

            }
        }

        /// <summary>
        /// Reads every filter from the request, normalises it, and fetches one page through
        /// ServiceLib.Service. With doExcel false the page is written as JSON with row numbers;
        /// with doExcel true it is handed to one of the two Excel writers, chosen by the simple
        /// parameter.
        /// </summary>
        private void Grid(Boolean doExcel)
        {
            // IsButton is 0 until the client marks a real search. Until then the JSON path returns
            // an empty list, so the grid's first load does not run the full query. Exports skip
            // this check.
            int IsButton = PublicFuction.CNullToInt(Request["IsButton"]);
            if (IsButton == 0 && !doExcel)
            {
                // An empty ListData with count 0 is written and the response is ended here, so
                // nothing below runs for that request.
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new WebRoot.Helper.ListData(null, 0)));
                Response.End();
            }

            // pState picks one processing sub-state. It only matters when sStateHandling is 1, as
            // traced further down.
            int pState = PublicFuction.CNullToInt(Request["pState"]);
            int sStateHandling = PublicFuction.CNullToInt(Request["sStateHandling"]);
            int sStateComplete = PublicFuction.CNullToInt(Request["sStateComplete"]);
            int sStateCancel = PublicFuction.CNullToInt(Request["sStateCancel"]);
            // This value is read directly with ToString instead of through CNullToStr, so the
            // request must carry pSatisfaction.
            string pSatisfaction = Request["pSatisfaction"].ToString();
            string pServiceState = PublicFuction.CNullToStr(Request["pServiceState"]);

            string CreateDateBegin = PublicFuction.CNullToStr(Request["CreateDateBegin"]);
            string CreateDateEnd = PublicFuction.CNullToStr(Request["CreateDateEnd"]);
            // Both bounds come from the same ReceptionDateStr parameter, so this filter always
            // covers a single day.
            string ReceptionDateBegin = PublicFuction.CNullToStr(Request["ReceptionDateStr"]);
            string ReceptionDateEnd = PublicFuction.CNullToStr(Request["ReceptionDateStr"]);
            // When a day d is given, the range becomes "d 00:00:00" to "d 23:59:59", which covers
            // the whole day. When no day is given, both bounds stay empty.
            if (!string.IsNullOrEmpty(ReceptionDateBegin))
            {
                ReceptionDateBegin += " 00:00:00";
                ReceptionDateEnd += " 23:59:59";
            }
            string AccomplishTimeBegin = PublicFuction.CNullToStr(Request["AccomplishTimeBegin"]);
            string AccomplishTimeEnd = PublicFuction.CNullToStr(Request["AccomplishTimeEnd"]);
            string PrecinctIDs = PublicFuction.CNullToStr(Request["PrecinctIDs"]);
            string sourceLevel = PublicFuction.CNullToStr(Request["rDelay"]);

            // rDelay is a comma list of codes, and each code raises one flag. For example, "1,4,8"
            // sets onerDelay, sixtyDelay and WebDelay. An empty value splits to one empty string
            // and leaves every flag at 0.
            string[] sourceLevels = sourceLevel.Split(',');
            int onerDelay = 0,
                thirtyDelay = 0,
                sixtyDelay = 0,
                ninetyDelay = 0,
                sixthDDelay = 0,
                EmailDelay = 0,
                WebDelay = 0;

            // Chooses the export layout: 0 gives the flat DoExcel sheet, and any other value gives
            // the photo sheet built by OutExecl.
            int simple = PublicFuction.CNullToInt(Request["simple"]);

            foreach (string str in sourceLevels)
            {
                switch (str)
                {
                    case "1":
                        onerDelay = 1;
                        break;
                    case "2":
                        thirtyDelay = 1;
                        break;
                    // Code 3 sets ninetyDelay and code 4 sets sixtyDelay. Codes 6 and above 8
                    // match no case and are ignored.
                    case "3":
                        ninetyDelay = 1;
                        break;
                    case "4":
                        sixtyDelay = 1;
                        break;
                    case "5":
                        sixthDDelay = 1;
                        break;
                    case "7":
                        EmailDelay = 1;
                        break;
                    case "8":
                        WebDelay = 1;
                        break;
                    default: break;
                }
            }

            // Free-text filters are URL-decoded because the client encodes them. Id-like values
            // such as CustomerRoomID, OrderDepartment and ReceptionUserID are used as received.
            string LevelName = Server.UrlDecode(PublicFuction.CNullToStr(Request["LevelName"]));
            string ServicesID = Server.UrlDecode(PublicFuction.CNullToStr(Request["ServicesID"]));
            string CustomerName = Server.UrlDecode(PublicFuction.CNullToStr(Request["CustomerName"]));
            string ContactName = Server.UrlDecode(PublicFuction.CNullToStr(Request["ContactName"]));
            string CustomerRoomName = Server.UrlDecode(PublicFuction.CNullToStr(Request["CustomerRoomName"]));
            string CustomerRoomID = PublicFuction.CNullToStr(Request["CustomerRoomID"]);
            string TypeName = Server.UrlDecode(PublicFuction.CNullToStr(Request["TypeName"]));
            string Title = Server.UrlDecode(PublicFuction.CNullToStr(Request["Title"]));
            // Always empty; it is passed only to SearchService on the export path.
            string ProcessType = "";
            string SourcesName = Server.UrlDecode(PublicFuction.CNullToStr(Request["SourcesName"]));
            string ReceptionUserName2 = Server.UrlDecode(PublicFuction.CNullToStr(Request["ReceptionUserName2"]));
            string ReceptionUserName = Server.UrlDecode(PublicFuction.CNullToStr(Request["ReceptionUserName"]));
            string SubUserName = Server.UrlDecode(PublicFuction.CNullToStr(Request["SubUserName"]));

            // A comma means several names were chosen. In that case the second reception-user
            // filter is dropped entirely, so only a single name narrows the export.
            if (ReceptionUserName2.Contains(",")) ReceptionUserName2 = "";

            // -1 means the parameter was absent. Any present value, even an empty one, is replaced
            // by its CNullToInt conversion, so 0 still filters.
            int LastDispatchingPrintCount = -1;
            if (Request["LastDispatchingPrintCount"] != null)
            {
                LastDispatchingPrintCount = PublicFuction.CNullToInt(Request["LastDispatchingPrintCount"]);
            }

            string OrderDepartment = PublicFuction.CNullToStr(Request["OrderDepartment"]);
            long OrderUserID = PublicFuction.CNullToInt64(Request["OrderUserID"]);
            string ReceptionUserID = PublicFuction.CNullToStr(Request["ReceptionUserID"]);

            string Content = Server.UrlDecode(PublicFuction.CNullToStr(Request["Content"]));
            string LastFollow = Server.UrlDecode(PublicFuction.CNullToStr(Request["LastFollow"]));
            string LastFeedback = Server.UrlDecode(PublicFuction.CNullToStr(Request["LastFeedback"]));

            string CreateUserName = Server.UrlDecode(PublicFuction.CNullToStr(Request["CreateUserName"]));
            string CreateDate = Server.UrlDecode(PublicFuction.CNullToStr(Request["CreateDateStr"]));
            string OrderDepartmentName = Server.UrlDecode(PublicFuction.CNullToStr(Request["OrderDepartmentName"]));
            string OrderUserName = Server.UrlDecode(PublicFuction.CNullToStr(Request["OrderUserName"]));

            int DispatchingTypeName = PublicFuction.CNullToInt(Request["DispatchingTypeName"]);

            // Read raw, without URL decoding, and passed to both service calls as the flow-class
            // filter.
            string otherflowClass = PublicFuction.CNullToStr(Request["flowClass"]);    //其他包括：疑难、投诉

            string ServiceTypeIDs = "";

            // Precedence: a non-empty ServiceTypeIDs wins. Otherwise hdnServiceTypeIDs is used,
            // but only when ServiceTypeID is non-empty. With neither, no type filter is applied.
            if (Server.UrlDecode(PublicFuction.CNullToStr(Request["ServiceTypeIDs"])) != "")
            {
                ServiceTypeIDs = Server.UrlDecode(PublicFuction.CNullToStr(Request["ServiceTypeIDs"]));
            }
            else
            {
                if (!string.IsNullOrEmpty(Server.UrlDecode(PublicFuction.CNullToStr(Request["ServiceTypeID"]))))
                    ServiceTypeIDs = PublicFuction.CNullToStr(Request["hdnServiceTypeIDs"]);
            }

            // Prefers the decoded ContactPhone. If that is empty, it falls back to the raw
            // txtContactPhone field.
            string ContactPhone = Server.UrlDecode(PublicFuction.CNullToStr(Request["ContactPhone"])) == "" ? PublicFuction.CNullToStr(Request["txtContactPhone"]) : Server.UrlDecode(PublicFuction.CNullToStr(Request["ContactPhone"]));
            string SiteID = PublicFuction.CNullToStr(Request["CblSite"]);
            string IsChargePay = PublicFuction.CNullToStr(Request["IsChargePay"]);

            string ServiceKind = PublicFuction.CNullToStr(Request["ServiceKind"]);
            int PageSize = PublicFuction.CNullToInt(Request["PageSize"]);
            // The client's page is 1-based and becomes 0-based here. For example, page=3 with
            // PageSize=20 gives PageIndex 2.
            int PageIndex = PublicFuction.CNullToInt(Request["page"]) - 1;

            // iStateHandling1, iStateHandling2 and iStateComplete only reach SearchService on the
            // export path. The JSON path uses just the cancel, complete and satisfaction flags.
            int iStateHandling1 = 0;  //办理中
            int iStateHandling2 = 0;  //办理中
            int iStateComplete = -1; //办毕
            int DiffTime = 0;
            int isStateCancel = 0;//作废
            int isStateComplete = 0; //办毕
            int isSubmitSatisfaction = 0; //提交满意度


            // Mapping when the handling box is on: pState 1 sets iStateHandling1, 2 sets
            // iStateHandling2, 3 and 4 pass through as iStateComplete, and 5 becomes
            // iStateComplete 2. Any other pState leaves iStateComplete at -1.
            if (sStateHandling == 1)
            {
                // The satisfaction flag follows the handling checkbox, not pState.
                isSubmitSatisfaction = 1;
                if (pState == 1)
                {
                    iStateHandling1 = 1;
                }
                else if (pState == 2)
                {
                    iStateHandling2 = 1;
                }
                else if (pState == 3)
                {
                    iStateComplete = 3;
                }
                else if (pState == 4)
                {
                    iStateComplete = 4;
                }
                else if (pState == 5)
                {
                    iStateComplete = 2;
                }
            }
            // The cancel and complete checkboxes are independent of each other and of pState; each
            // simply turns its flag from 0 to 1.
            if (sStateCancel == 1)
            {
                isStateCancel = 1;
            }
            if (sStateComplete == 1)
            {
                isStateComplete = 1;
            }

            // The client sends "field dir" pairs separated by commas. Grid field names are mapped
            // to table columns and prefixed with "a.". For example, "levelname
            // desc,receptiondatestr asc" becomes " a.serviceLevel desc,a.ReceptionDate asc" once
            // the trailing comma is removed.
            string sort = PublicFuction.CNullToStr(Request["sort"]);
            string orderby = " ";
            if (!string.IsNullOrEmpty(sort))
            {
                string[] sortLst = sort.Split(',');
                for (int i = 0; i < sortLst.Length; i++)
                {
                    if (!string.IsNullOrEmpty(sortLst[i]))
                    {
                        // An entry that does not split into exactly two space-separated parts is
                        // dropped without notice.
                        string[] sortKey = sortLst[i].Split(' ');
                        if (sortKey.Length == 2)
                        {
                            switch (sortKey[0].ToLower())
                            {
                                case "levelname":
                                    sortKey[0] = "serviceLevel";
                                    break;
                                case "receptiondatestr":
                                    sortKey[0] = "ReceptionDate";
                                    break;
                                case "servicetypename":
                                    sortKey[0] = "ServiceTypeID";
                                    break;
                                case "sourcesname":
                                    sortKey[0] = "sources";
                                    break;
                                case "lastdispatchingprintcount":
                                    // The mapped name keeps a trailing space. It still passes the
                                    // identifier check because that check trims, and it only adds
                                    // an extra space to the clause.
                                    sortKey[0] = "LastDispatchingPrintCount ";
                                    break;
                                default:
                                    break;
                            }
                            string sortDirection = sortKey[1].ToLower();
                            // Only a direction of asc or desc, together with a name matching the
                            // identifier pattern, reaches the SQL text. The direction is appended
                            // in its original case.
                            if ((sortDirection == "asc" || sortDirection == "desc") && System.Text.RegularExpressions.Regex.IsMatch(sortKey[0].Trim(), "^[A-Za-z_][A-Za-z0-9_]*$"))
                            {
                                orderby += "a." + sortKey[0] + " " + sortKey[1] + ",";
                            }
                        }
                    }
                }
            }
            // With no accepted entries, orderby stays " " and no comma is removed.
            if (orderby.EndsWith(","))
            {
                orderby = orderby.Substring(0, orderby.Length - 1);
            }

            // This local shadows the CompanyID field. It stays 0 unless the system parameter read
            // below equals "0", in which case it carries the current user id.
            long CompanyID = 0;
            BelleRia.Ado.SystemParamValue spv = new BelleRia.Ado.SystemParamValue();
            if ("0".Equals(spv.getParamValue("60203006", "4")))
            {
                CompanyID = BelleRia.Ado.SystemUsers.UserID;
            }
            ServiceLib.Service oService = new ServiceLib.Service();
            string TabType = "";
            string tableName = "";

            // Each known sub-menu maps to a tab type and a table key; 602035 and 602036 share the
            // same table key but use different tab types. An unknown non-empty SonMenuID leaves
            // both strings empty, and they are still sent to SearchServiceByServiceState.
            switch (SonMenuID)
            {
                case "602035":
                    TabType = "0";
                    tableName = "602036";
                    break;
                case "602036":
                    TabType = "1";
                    tableName = "602036";
                    break;
                case "602037":
                    TabType = "2";
                    tableName = "602037";
                    break;
                case "602038":
                    TabType = "7";
                    tableName = "602038";
                    break;
            }

            NSList<ServiceE> list = new NSList<ServiceE>();
            if (!doExcel)
            {

                // The grid path calls GetServiceList with the full filter set. When SonMenuID is
                // set, it calls SearchServiceByServiceState, which takes only the tab, page and
                // table key.
                list = SonMenuID == "" ? oService.GetServiceList(CreateDateBegin, CreateDateEnd, ReceptionDateBegin, ReceptionDateEnd, AccomplishTimeBegin, AccomplishTimeEnd, onerDelay, thirtyDelay, sixtyDelay, ninetyDelay, ServicesID, CustomerName, CustomerRoomName, TypeName, Title, SourcesName, DiffTime, LastDispatchingPrintCount, LevelName,
                    OrderDepartment, OrderUserID, LastFollow, LastFeedback, CreateUserName, CreateDate, OrderDepartmentName, OrderUserName, DispatchingTypeName, CustomerRoomID, Content, isStateCancel, isStateComplete, isSubmitSatisfaction, ServiceTypeIDs, pSatisfaction, pServiceState, CompanyID, otherflowClass, ReceptionUserID,
                    sixthDDelay, EmailDelay, WebDelay, ContactPhone, ReceptionUserName, PageIndex, PageSize, orderby, PrecinctIDs, SiteID, SubUserName, ServiceKind, ContactName, IsChargePay) : oService.SearchServiceByServiceState(TabType, PageIndex, PageSize, tableName);
            }
            else
            {
                // The export path calls SearchService, which also receives the processing
                // sub-state flags, ReceptionUserName2 and a fixed set of literal arguments. The
                // doExcel ? 1 : 0 argument is always 1 inside this branch.
                var ccc = SonMenuID == "" ? oService.SearchService(CreateDateBegin, CreateDateEnd, ReceptionDateBegin, ReceptionDateEnd, AccomplishTimeBegin, AccomplishTimeEnd, PrecinctIDs, onerDelay, thirtyDelay, sixtyDelay, ninetyDelay, ServicesID, CustomerName, CustomerRoomName, TypeName, Title,
                    ProcessType, SourcesName, iStateHandling1, iStateHandling2, iStateComplete, DiffTime, LastDispatchingPrintCount, LevelName, OrderDepartment, OrderUserID, LastFollow, LastFeedback, CreateUserName, CreateDate,
                    OrderDepartmentName, OrderUserName, DispatchingTypeName, CustomerRoomID, Content, isStateCancel, isStateComplete, isSubmitSatisfaction, ServiceTypeIDs, pSatisfaction, pServiceState, CompanyID,
                    otherflowClass, ReceptionUserID, sixthDDelay, EmailDelay, WebDelay, ContactPhone, ReceptionUserName, ReceptionUserName2, "", "", "", "", 0, -1, PageIndex, PageSize, orderby, doExcel ? 1 : 0, 0, 0, 0, 0, 0, "", SiteID, SubUserName, IsChargePay, ServiceKind, ContactName) : oService.SearchServiceByServiceState(TabType, PageIndex, PageSize, tableName);
                list = ccc;
            }

            // The same page of rows feeds either export writer, so the export covers PageIndex and
            // PageSize exactly as the grid would.
            if (doExcel)
            {
                if (simple == 0)
                {
                    DoExcel(list, PageSize, PageIndex);
                }
                else
                {
                    OutExecl(list, PageSize, PageIndex);
                }
            }
            else
            {
                // Row numbers continue across pages. For example, PageIndex 2 with PageSize 20
                // numbers the rows 41 to 60.
                int RowNumberStart = PageIndex * PageSize;
                foreach (var l in list)
                {
                    l.RowNumber = (RowNumberStart + 1);
                    RowNumberStart++;
                }

                // RecodeCount is the total match count from the service, so the client pager can
                // show all pages while only this page's rows are sent.
                WebRoot.Helper.ListData result = new WebRoot.Helper.ListData(list, list.RecodeCount);
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(result));
                Response.End();
            }
        }

        /// <summary>
        /// Flattens one page of ServiceE rows into a DataTable with fixed Chinese column titles. It
        /// appends one yes/no column per image-type parameter, then streams the table as an .xls
        /// file through DoExportExcel.
        /// </summary>
        private void DoExcel(NSList<ServiceE> list, int PageSize, int PageIndex)
        {
            // These are 1-based bounds of the requested page. For example, PageIndex 1 with
            // PageSize 5000 gives 5001 to 10000. endIndex comes from PageSize, not from the number
            // of rows returned.
            int startIndex = PageSize * PageIndex + 1;
            int endIndex = PageSize * (PageIndex + 1);

            DataTable dt = new DataTable();

            // The column titles are also the DataRow keys used below, so a renamed title must be
            // changed in both places.
            dt.Columns.Add("序号");
            dt.Columns.Add("单据号");
            dt.Columns.Add("所在项目");
            dt.Columns.Add("房号");
            dt.Columns.Add("联系人");
            dt.Columns.Add("联系电话");
            dt.Columns.Add("客户备注");
            dt.Columns.Add("报事类型");
            dt.Columns.Add("事务状态");
            dt.Columns.Add("当前步骤");
            dt.Columns.Add("受理类型");
            dt.Columns.Add("受理人");
            dt.Columns.Add("报事人");
            dt.Columns.Add("紧急度");
            dt.Columns.Add("报事时间");
            dt.Columns.Add("报事分类");
            dt.Columns.Add("服务类型");
            dt.Columns.Add("维修区域");
            dt.Columns.Add("报事主题");
            dt.Columns.Add("报事详情");
            dt.Columns.Add("报事来源");
            dt.Columns.Add("打印次数");
            dt.Columns.Add("跟进情况");
            dt.Columns.Add("反馈情况");
            dt.Columns.Add("登记人");
            dt.Columns.Add("登记时间");
            dt.Columns.Add("预约上门时间");
            dt.Columns.Add("受理用时");
            dt.Columns.Add("处理用时");
            dt.Columns.Add("接单部门");
            dt.Columns.Add("接单人");
            dt.Columns.Add("派工时间");
            dt.Columns.Add("派单人");
            dt.Columns.Add("派工情况");
            dt.Columns.Add("处理人员");
            dt.Columns.Add("处理结果");
            dt.Columns.Add("工时");
            dt.Columns.Add("回访人");
            dt.Columns.Add("回访时间");
            dt.Columns.Add("回访方式");
            dt.Columns.Add("客户满意度");
            dt.Columns.Add("不满意分类");
            dt.Columns.Add("不满意原因");
            dt.Columns.Add("客户意见");
            DataTable dtt = new DataTable();
            // Each row this query returns becomes one extra column, titled by ParamValueName, in
            // ParamValue order.
            string strSql = "select ParamValue , ParamValueName  from System_ParamValue where ParamTypeID = '3046' order by  ParamValue ";
            BelleRia.DataSource.Query(strSql, null, dtt);
            // Marks where the dynamic columns begin, which is after the 44 fixed ones. The loop
            // below maps column j back to parameter row j minus this value.
            int imageColumnStart = dt.Columns.Count;
            foreach (DataRow dr in dtt.Rows)
            {
                dt.Columns.Add(PublicFuction.CNullToStr(dr["ParamValueName"]));
            }
            for (int i = 0; i < list.Count; i++)
            {
                DataRow dr = dt.NewRow();
                var ls = list[i];
                // The serial number continues from the page start, matching the grid's RowNumber.
                dr["序号"] = (startIndex + i);
                dr["单据号"] = ls.ServicesID;
                dr["所在项目"] = ls.PrecinctName;
                dr["房号"] = ls.CustomerRoomName;
                dr["联系人"] = ls.CustomerName;
                dr["联系电话"] = ls.ContactPhone;
                dr["客户备注"] = ls.CustomerRemark;
                dr["报事类型"] = ls.flowClass;
                dr["事务状态"] = ls.ServiceStateName;
                dr["当前步骤"] = ls.CurrentStepName;
                dr["受理类型"] = ls.ServiceKindName;
                dr["受理人"] = ls.ReceptionUserName;
                dr["报事人"] = ls.CustomerName;
                dr["紧急度"] = ls.LevelName;
                // ReceptionDate is formatted with ToDateTimeString; the other dates arrive already
                // formatted as *Str properties.
                dr["报事时间"] = ls.ReceptionDate.ToDateTimeString();
                dr["报事分类"] = ls.ServiceTypeName;
                dr["服务类型"] = ls.IsChargePayName;
                dr["维修区域"] = ls.SiteName;
                dr["报事主题"] = ls.Title;
                dr["报事详情"] = ls.Content;
                dr["报事来源"] = ls.SourcesName;
                dr["打印次数"] = ls.LastDispatchingPrintCount;
                dr["跟进情况"] = ls.LastFollow;
                dr["反馈情况"] = ls.LastFeedback;
                dr["登记人"] = ls.CreateUserName;
                dr["登记时间"] = ls.CreateDateStr;
                dr["预约上门时间"] = ls.AppointDateStr;
                // Both durations are minute counts, which getDayHour turns into day, hour and
                // minute text.
                dr["受理用时"] = getDayHour(ls.ReceptionUseTime);
                dr["处理用时"] = getDayHour(ls.ProcessUseTime);
                dr["接单部门"] = ls.OrderDepartmentName;
                dr["接单人"] = ls.OrderUserName;
                dr["派工时间"] = ls.DistributeDateStr;
                dr["派单人"] = ls.DispatchingUserName;
                dr["派工情况"] = ls.DispatchingTypeName;
                dr["处理人员"] = ls.BackOrderUserName;
                dr["处理结果"] = ls.SpotCircs;
                dr["工时"] = ls.WorkHour;
                dr["回访人"] = ls.BackUserName;
                dr["回访时间"] = ls.BackDateStr;
                dr["回访方式"] = ls.ModeName;
                dr["客户满意度"] = ls.SatisfactionName;
                dr["不满意分类"] = ls.SatisfactionReason;
                dr["不满意原因"] = ls.BackDescription;
                dr["客户意见"] = ls.BackCustomerIdea;
                // dt.NewRow().ItemArray.Count() equals the column count, so j walks only the
                // dynamic columns. Each column becomes "是" when ServiceImage contains that
                // parameter's ParamValue as a substring, and "否" otherwise. ServiceImage must not
                // be null here.
                for (int j = imageColumnStart; j < dt.NewRow().ItemArray.Count(); j++)
                {
                    if (ls.ServiceImage.Contains(PublicFuction.CNullToStr(dtt.Rows[j - imageColumnStart]["ParamValue"])))
                    {
                        dr[j] = "是";
                    }
                    else
                    {
                        dr[j] = "否";
                    }
                }
                dt.Rows.Add(dr);
            }


            // The sheet and file name start with the export date in yyyy-MM-dd format.
            string sheetName = "报事信息" + DateTime.Now.ToString("yyyy-MM-dd");
            // A range suffix is added for any page after the first, and for a first page that
            // returns exactly 5000 rows. For example, the second 5000-row page gets
            // "(5001-10000)".
            if (startIndex > 1 || (startIndex == 1 && list.Count == 5000))
            {

                sheetName += "(" + startIndex + "-" + endIndex + ")";
            }

            // The name ends in .xls, while the actual layout is left to DoExportExcel's save call.
            DoExportExcel(sheetName + ".xls", dt);
        }



        /// <summary>
        /// 导出 Excel
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="dt">要导出的数据表</param>
        private void DoExportExcel(string fileName, DataTable dt)
        {
            // Uses Aspose.Cells to write the table into the first worksheet, with a gray header
            // row, and streams the workbook to the current response.
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet worksheet = workbook.Worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;

            // 设置表格表头
            Aspose.Cells.Style headerStyle = cells["A1"].GetStyle();
            headerStyle.Pattern = Aspose.Cells.BackgroundType.HorizontalStripe;
            headerStyle.ForegroundColor = System.Drawing.Color.Gray;
            headerStyle.BackgroundColor = System.Drawing.Color.Gray;
            headerStyle.Font.Color = System.Drawing.Color.White;

            // Only as many header cells as the table has columns are styled; ImportDataTable then
            // writes the column names into that first row.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                cells[0, i].SetStyle(headerStyle);
            }

            // 填充数据
            worksheet.Cells.ImportDataTable(dt, true, "A1");

            // 自动调整所有列
            worksheet.AutoFitColumns();

            // The name is passed through PublicFunction.ToHexString before it goes into the
            // download response.
            fileName = PublicFunction.ToHexString(fileName);

            // 保存 Excel 文件并将其返回给客户端浏览器
            workbook.Save(fileName, SaveType.OpenInExcel, FileFormatType.Default, Response);
        }


        /// <summary>
        /// Turns a minute count into day, hour and minute text. For example, 1500 gives 1 day
        /// (1500/1440), then 60 minutes remain, which is 1 hour and 0 minutes: "1天 1小时 0分钟 ".
        /// Because C# division truncates, a negative count gives negative parts.
        /// </summary>
        public string getDayHour(int n)
        {
            int m1 = 1440;
            int m2 = 60;
            int D = n / m1;
            int H = n % m1 / m2;
            int M = n % m1 % m2;
            return D + "天 " + H + "小时 " + M + "分钟 ";

        }

        /// <summary>
        /// Returns an XML option list of reskind 1 houses for a combo box. The query variant
        /// depends on HDlist and limit; mask, mid and cityIds narrow the non-HDlist variants. Which
        /// option is selected depends on svalue, then select, then on whether exactly one row came
        /// back.
        /// </summary>
        private void ComboPrecinct()
        {
            // mask is the text typed into the combo. It is unescaped later, and the "其他" option
            // check below also uses it.
            string strmask = Request["mask"] != null ? Request["mask"].ToString() : "";
            DataTable dt = new DataTable();
            string strSQL = "";
            // The uid parameter overrides the current user. An empty uid falls back to
            // SystemUsers.UserID.
            long myUID = string.IsNullOrEmpty(Request["uid"]) ? BelleRia.Ado.SystemUsers.UserID : PublicFuction.CNullToInt64(Request["uid"]);
            // svalue is the id to preselect. The value "-1" selects the all option when showall is
            // on.
            string strvalue = Request["svalue"] != null ? Request["svalue"].ToString() : "";
            ParameterList PList = new ParameterList();
            // HDlist=1 collects, for every house linked to the operator, the reskind 1 ancestors
            // returned by F_House_GetFatherID. This branch ignores mask, mid and cityIds.
            if (Request["HDlist"] == "1")
            {
                strSQL = "select distinct hf.id ,py + '_' + resname resname,oh.OperatorCode,hf.orderid from CRM_OperatorHouse oh with(nolock) "
                    + "cross apply F_House_GetFatherID(oh.HouseID) f "
                    + "left join CRM_HouseInfo hf with(nolock) on f.ID=hf.ID "
                    + "where hf.reskind = '1' and oh.OperatorCode=" + myUID
                    + " order by hf.orderid ";
            }
            else
            {
                // limit=1 keeps houses linked to the operator either directly or through
                // AncestorID. The AncestorID test is a text LIKE on the id, so id 1 also matches
                // an AncestorID that contains 12.
                if ("1".Equals(Request["limit"]))
                {
                    strSQL = " select distinct hf.id ,py + '_' + resname  resname,oh.OperatorCode,hf.orderid from crm_houseinfo hf with (nolock),CRM_OperatorHouse oh with (nolock) where reskind = '1' and (hf.ID = oh.HouseID or oh.AncestorID like '%'+Convert(varchar,hf.ID)+'%') and oh.OperatorCode=" + myUID;
                }
                else
                {
                    // Without limit, every reskind 1 house is listed regardless of operator.
                    strSQL = " select hf.id ,py + '_' + resname as  resname from crm_houseinfo hf with (nolock) where reskind = '1' ";
                }

                if (strmask != "")
                {
                    // The mask is unescaped from the client's escape encoding and bound as the
                    // @Mask parameter. It matches either the py prefix text or the house name.
                    strmask = PublicFunction.unescape(strmask);
                    strSQL = strSQL + " and ( py like '%' + @Mask + '%' or resname like '%' + @Mask + '%' )";
                    PList.addParameter("@Mask", System.Data.SqlDbType.NVarChar, 4000, strmask);
                }
                if (!string.IsNullOrEmpty(Request["mid"]))
                {
                    // Removes houses where the user holds a role lacking menu mid, unless the same
                    // user also holds, on that house, a role that has the menu. Houses with no
                    // role rows at all stay in the list.
                    strSQL = strSQL + " and hf.id not in (select PrecinctID from Sales_UserPrecinctRole with (nolock) where UserID = @UserID and RoleID not in (SELECT RoleID FROM System_RoleRight with (nolock) where MenuID = @MenuID) and PrecinctID not in ( select PrecinctID from Sales_UserPrecinctRole with (nolock) where UserID = @UserID  and RoleID in (SELECT RoleID FROM System_RoleRight with (nolock) where MenuID = @MenuID) )  ) ";
                    PList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, myUID);
                    PList.addParameter("@MenuID", System.Data.SqlDbType.VarChar, 100, Request["mid"]);

                }

                //锁定了工单中新建或者跟进时候的info信息 当前产品业态带出项目
                string cityIds = Request["cityIds"];
                if (!string.IsNullOrEmpty(cityIds))
                {
                    // Only digits and commas survive. The "-1" wrapper expects the client list to
                    // begin and end with a comma, so ",3,5," becomes "-1,3,5,-1".
                    cityIds = System.Text.RegularExpressions.Regex.Replace(cityIds, "[^0-9,]", "");
                    cityIds = "-1" + cityIds + "-1";
                    strSQL = strSQL + " and hf.id  in (SELECT ProjectHouseID FROM Knowledge_ProjectProduct with (nolock) WHERE CityID IN(" + cityIds + ")) ";
                }

                // The order clause is appended last because every filter above is added with
                // "and".
                strSQL = strSQL + " order by hf.orderid";
            }
            BelleRia.DataSource.Query(strSQL, PList, dt);
            StringBuilder strxml = new StringBuilder();

            // select is a 0-based row index used when svalue does not pick a row; -1 means no
            // index was given.
            int select = string.IsNullOrEmpty(Request["select"]) ? -1 : PublicFuction.CNullToInt(Request["select"]);
            bool flag = false;
            // svalue drives the selection only when exactly one row has that id. A missing or
            // duplicated id falls back to select or to the single-row rule.
            if (!string.IsNullOrEmpty(strvalue))
            {
                int matchCount = 0;
                foreach (DataRow row in dt.Rows)
                {
                    if (strvalue.Equals(row["id"].ToString()))
                    {
                        matchCount++;
                    }
                }
                flag = (matchCount == 1) ? true : false;
            }
            strxml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strxml.Append("<complete>");
            // showall=1 prepends an all option with value -1.
            if (Request["showall"] != null && Request["showall"].ToString().Equals("1"))
            {

                if (strvalue == "-1")
                {
                    strxml.Append("<option  selected='selected'  value=\"-1\">QB_全部</option>");
                }
                else
                {
                    strxml.Append("<option value=\"-1\">QB_全部</option>");
                }
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Selection order: a unique svalue match first, then the row at index select,
                    // then the only row when the result has one row.
                    if (!string.IsNullOrEmpty(strvalue) && flag)
                    {
                        if (strvalue.Equals(dt.Rows[i]["id"].ToString()))
                        {
                            strxml.Append("<option selected='selected' value=\"" + dt.Rows[i]["id"] + "\"><![CDATA[" + dt.Rows[i]["resname"] + "]]></option>");
                        }
                        else
                        {
                            strxml.Append("<option value=\"" + dt.Rows[i]["id"] + "\"><![CDATA[" + dt.Rows[i]["resname"] + "]]></option>");
                        }
                    }
                    else
                    {
                        if (i == select)
                        {
                            strxml.Append("<option selected='selected' value=\"" + dt.Rows[i]["id"] + "\"><![CDATA[" + dt.Rows[i]["resname"] + "]]></option>");
                        }
                        else
                        {
                            // With a single row and no other selection rule, that row is selected
                            // by default.
                            if (dt.Rows.Count.ToString() == "1")
                            {
                                strxml.Append("<option selected='selected' value=\"" + dt.Rows[i]["id"] + "\"><![CDATA[" + dt.Rows[i]["resname"] + "]]></option>");
                            }
                            else
                            {
                                strxml.Append("<option value=\"" + dt.Rows[i]["id"] + "\"><![CDATA[" + dt.Rows[i]["resname"] + "]]></option>");
                            }
                        }
                    }
                }
            }
            // showother=1 appends a "其他" (other) option with value 0. With a mask, it is added
            // only when "QT_其他" contains the upper-cased mask; for example, "qt" matches.
            if (Request["showother"] != null && Request["showother"].ToString().Equals("1"))
            {
                if (strmask != "")
                {
                    if ("QT_其他".IndexOf(strmask.ToUpper()) >= 0)
                        strxml.Append("<option value=\"0\">QT_其他</option>");
                }
                else
                {
                    strxml.Append("<option value=\"0\">QT_其他</option>");
                }
            }
            strxml.Append("</complete>");

            // The content type is set so the combo client parses the body as XML; the body is the
            // complete XML list.
            Response.ContentType = "text/xml";
            Response.Clear();
            Response.Write(strxml.ToString());
            Response.End();
        }

        /// <summary>
        /// Writes a fixed country list as XML options. Each option's value is its position in the
        /// list, so inserting or reordering entries changes the values that stored data refers to.
        /// </summary>
        private void ComboNationality()
        {
            string strvalue = "";
            StringBuilder strxml = new StringBuilder();
            strxml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strxml.Append("<complete>");

            List<string> otherflowClass = new List<string>()
            {
                "中华人民共和国",
                "蒙古",
                 "朝鲜",
                 "韩国",
                 "日本",
                 " 菲律宾",
                 "越南",
                 "老挝 ",
                 "柬埔寨",
                 "缅甸",
                 "马来西亚",
                 "文莱",
                 "新加坡",
                 "印度尼西亚",
                 "东帝汶",
                 "尼泊尔",
                 "不丹",
                 "孟加拉国",
                 "印度",
                 "巴基斯坦",
                 "斯里兰卡",
                 "马尔代夫",
                 "哈萨克斯坦",
                 "吉尔吉斯斯坦",
                 "塔吉克斯坦",
                 "乌兹别克斯坦",
                 "土库曼斯坦",
                 "阿富汗",
                 "伊拉克",
                 "伊朗",
                 "叙利亚",
                 "约旦",
                 "黎巴嫩",
                 "以色列",
                 "巴勒斯坦",
                 "沙特阿拉伯",
                 "巴林",
                 "卡塔尔",
                 "科威特",
                 "阿拉伯联合酋长国（阿联酋）",
                 "阿曼",
                 "也门",
                 "格鲁吉亚",
                 "亚美尼亚",
                 "阿塞拜疆",
                 "土耳其",
                 "塞浦路斯",
                 "芬兰",
                 "瑞典",
                 "挪威",
                 "冰岛",
                 "丹麦",
                 "爱沙尼亚",
                 "拉脱维亚",
                 "立陶宛",
                 "白俄罗斯",
                 "俄罗斯",
                 "乌克兰",
                 "摩尔多瓦",
                 "波兰",
                 "捷克",
                 "斯洛伐克",
                 "匈牙利",
                 "德国",
                 "奥地利",
                 "瑞士",
                 "列支敦士登",
                 "英国",
                 "爱尔兰",
                 "荷兰",
                 "比利时",
                 "卢森堡",
                 "法国",
                 "摩纳哥",
                 "罗马尼亚",
                 "保加利亚",
                 "塞尔维亚",
                 "马其顿",
                 "阿尔巴尼亚",
                 "希腊",
                 "斯洛文尼亚",
                 "克罗地亚",
                 "黑山",
                 "马耳他",
                 "意大利",
                 "梵蒂冈",
                 "圣马力诺",
                 "西班牙",
                 "葡萄牙",
                 "安道尔",
                 "直布罗陀",
                 "埃及",
                 "利比亚",
                 "突尼斯",
                 "阿尔及利亚",
                 "摩洛哥",
                 "苏丹",
                 "南苏丹",
                 "埃塞俄比亚",
                 "厄立特里亚",
                 "索马里",
                 "吉布提",
                 "肯尼亚",
                 "坦桑尼亚",
                 "乌干达",
                 "卢旺达",
                 "布隆迪",
                 "塞舌尔",
                 "乍得",
                 "中非",
                 "喀麦隆",
                 "赤道几内亚",
                 "加蓬",
                 "圣多美和普林西比",
                 "毛里塔尼亚",
                 "塞内加尔",
                 "冈比亚",
                 "马里",
                 "布基纳法索",
                 "几内亚",
                 "几内亚比绍",
                 "佛得角",
                 "塞拉利昂",
                 "利比里亚",
                 "科特迪瓦",
                 "加纳",
                 "多哥",
                 "贝宁",
                 "尼日尔",
                 "尼日利亚",
                 "赞比亚",
                 "安哥拉",
                 "津巴布韦",
                 "马拉维",
                 "莫桑比克",
                 "博茨瓦纳",
                 "纳米比亚",
                 "南非",
                 "斯威士兰",
                 "莱索托",
                 "马达加斯加",
                 "科摩罗",
                 "毛里求斯",
                 "加拿大",
                 "美国",
                 "墨西哥",
                 "危地马拉",
                 "伯利兹",
                 "萨尔瓦多",
                 "洪都拉斯",
                 "尼加拉瓜",
                 "哥斯达黎加",
                 "巴拿马",
                 "巴哈马",
                 "古巴",
                 "牙买加",
                 "海地",
                 "多米尼加共和国",
                 "安提瓜和巴布达",
                 "圣基茨和尼维斯",
                 "多米尼克",
                 "圣卢西亚",
                 "圣文森特和格林纳丁斯",
                 "格林纳达",
                 "巴巴多斯",
                 "特立尼达和多巴哥",
                 "法属圣马丁",
                 "哥伦比亚",
                 "委内瑞拉",
                 "圭亚那",
                 "苏里南",
                 "厄瓜多尔",
                 "秘鲁",
                 "玻利维亚",
                 "巴西",
                 "智利",
                 "阿根廷",
                 "乌拉圭",
                 "巴拉圭",
                 "澳大利亚",
                 "新西兰",
                 "密克罗尼西亚",
                 "帕劳",
                 "密克罗尼西亚联邦",
                 "基里巴斯",
                 "瑙鲁",
                 "美拉尼西亚",
                 "巴布亚新几内亚",
                 "瓦努阿图",
                 "美属萨摩亚",
                 "波利尼西亚",
                 "图瓦卢",
                 "萨摩亚",
                 "汤加",
                 "法属波利尼西亚"
            };

            for (int i = 0; i < otherflowClass.Count; i++)
            {
                strvalue = otherflowClass[i];
                // Names are written inside CDATA exactly as listed, including the stray leading or
                // trailing spaces on a few entries.
                strxml.Append("<option  value=\"" + i + "\"><![CDATA[" + strvalue + "]]></option>");
            }
            strxml.Append("</complete>");

            Response.ContentType = "text/xml";
            Response.Clear();
            Response.Write(strxml.ToString());
            Response.End();
        }

        /// <summary>
        /// Writes a fixed ethnic-group list as XML options, using the same index-as-value scheme as
        /// ComboNationality.
        /// </summary>
        private void ComboEthnicGroup()
        {
            string strvalue = "";
            StringBuilder strxml = new StringBuilder();
            strxml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strxml.Append("<complete>");

            List<string> otherflowClass = new List<string>()
            {
                "汉",
                "蒙古",
                "回",
                "藏",
                "维吾尔",
                "苗",
                "彝",
                "壮",
                "布依",
                "朝鲜",
                "满",
                "侗",
                "瑶",
                "白",
                "土家",
                "哈尼",
                "哈萨克",
                "傣",
                "黎",
                "僳僳",
                "佤",
                "畲",
                "高山",
                "拉祜",
                "水",
                "东乡",
                "纳西",
                "景颇",
                "柯尔克孜",
                "土",
                "达斡尔",
                "仫佬",
                "羌",
                "布朗",
                "撒拉",
                "毛南",
                "仡佬",
                "锡伯",
                "阿昌",
                "普米",
                "塔吉克",
                "怒",
                "乌兹别克",
                "俄罗斯",
                "鄂温克",
                "德昂",
                "保安",
                "裕固",
                "京",
                "塔塔尔",
                "独龙",
                "鄂伦春",
                "赫哲",
                "门巴",
                "珞巴",
"基诺"
            };

            for (int i = 0; i < otherflowClass.Count; i++)
            {
                strvalue = otherflowClass[i];
                // The index is the stored value, so this list must keep its order for existing
                // selections to stay valid.
                strxml.Append("<option  value=\"" + i + "\"><![CDATA[" + strvalue + "]]></option>");
            }
            strxml.Append("</complete>");

            Response.ContentType = "text/xml";
            Response.Clear();
            Response.Write(strxml.ToString());
            Response.End();
        }

        //满意度的名称转化为value ，对方法字段进行优化
        private string FormatSatisfactionName(DataTable dt)
        {
            // Joins names and values into two comma lists separated by "&". For example, rows
            // (A,1) and (B,2) give "A,B&1,2". The table needs at least one row, because cutting
            // the last comma takes a Substring of length minus one.
            string reString = "";
            string reValue = "";
            foreach (DataRow dr in dt.Rows)
            {
                reString += PublicFuction.CNullToStr(dr["ParamValueName"]) + ",";
                reValue += PublicFuction.CNullToStr(dr["ParamValue"]) + ",";
            }
            reString = reString.Substring(0, reString.Length - 1);
            reValue = reValue.Substring(0, reValue.Length - 1);
            return reString + "&" + reValue;
        }


        ///导出验房工单明细
        private void OutExecl(NSList<ServiceE> list, int PageSize, int PageIndex)
        {

            // Builds the inspection-detail sheet. Room, description, a photo file path, checker
            // and time are taken from each row, and the result is written by OutPutFile with a
            // title based on today's month and day.
            int startIndex = PageSize * PageIndex + 1;
            int endIndex = PageSize * (PageIndex + 1);

            // Keys are the visible titles and values are DataTable column names. OutPutFile walks
            // these keys for both the title row and each data row, so every title lines up with
            // its value.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("序号", "Code");
            header.Add("房号", "CustomerRoomName");
            header.Add("部位问题描述", "Content");
            header.Add("问题照片", "ReportPhotoPath");
            header.Add("检查人", "CreateUserName");
            header.Add("检查时间", "CreateDateStr");

            DataTable dt = new DataTable();
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("CustomerRoomName", typeof(string));
            dt.Columns.Add("Content", typeof(string));
            dt.Columns.Add("ReportPhotoPath", typeof(string));
            dt.Columns.Add("CreateUserName", typeof(string));
            dt.Columns.Add("CreateDateStr", typeof(string));


            for (int i = 0; i < list.Count; i++)
            {
                DataRow dr = dt.NewRow();
                dr["Code"] = (startIndex + i);
                dr["CustomerRoomName"] = list[i].CustomerRoomName;
                dr["Content"] = list[i].Content;
                // Only a positive ReportPhoto id is resolved to a disk path; otherwise the path
                // cell stays DBNull and no picture is embedded.
                if (list[i].ReportPhoto > 0)
                {
                    dr["ReportPhotoPath"] = GetImagePath(list[i].ReportPhoto);
                }
                dr["CreateUserName"] = list[i].CreateUserName;
                dr["CreateDateStr"] = list[i].CreateDateStr;
                dt.Rows.Add(dr);
            }

            // The "Md" format gives month and day without leading zeros in front of the fixed
            // title text.
            OutPutFile(header, dt, DateTime.Now.ToString("Md") + "批次具备交付条件户检查问题明细");

        }

        /// <summary>
        /// Lays out the sheet as row 0 for the merged title, row 1 for the headers, and rows 2
        /// onward for data. Photo cells get an embedded picture read from disk instead of text. The
        /// header rows are frozen, and the workbook is streamed as .xlsx to the current response.
        /// </summary>
        private void OutPutFile(Dictionary<string, string> header, DataTable dt, string filename)
        {
            Workbook workbook = new Workbook();
            Worksheet sheet = workbook.Worksheets[0];
            Cells cells = sheet.Cells;


            // Each style is created in the workbook's style collection and then fetched by the
            // index Add returns.
            Style noStyle1 = workbook.Styles[workbook.Styles.Add()];
            noStyle1.Font.Color = System.Drawing.Color.FromArgb(255, 99, 71);
            noStyle1.ForegroundColor = System.Drawing.Color.FromArgb(250, 240, 230);
            noStyle1.HorizontalAlignment = TextAlignmentType.Center;
            noStyle1.Font.Name = "宋体";
            noStyle1.Font.Size = 18;
            noStyle1.Font.IsBold = true;

            Style noStyle2 = workbook.Styles[workbook.Styles.Add()];
            noStyle2.HorizontalAlignment = TextAlignmentType.Center;
            noStyle2.Font.Name = "宋体";
            noStyle2.Font.Size = 14;
            noStyle2.Font.IsBold = true;
            noStyle2.IsTextWrapped = true;

            Style noStyle3 = workbook.Styles[workbook.Styles.Add()];
            noStyle3.HorizontalAlignment = TextAlignmentType.Center;
            noStyle3.VerticalAlignment = TextAlignmentType.Center;
            noStyle3.Font.Name = "宋体";
            noStyle3.Font.Size = 12;
            noStyle3.IsTextWrapped = true;
            noStyle3.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            noStyle3.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            noStyle3.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            noStyle3.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

            // The title spans as many columns as there are headers, so adding a header also widens
            // the title.
            cells.Merge(0, 0, 1, header.Keys.Count);
            cells[0, 0].PutValue(filename);
            cells[0, 0].SetStyle(noStyle1);
            cells.SetRowHeight(0, 50);

            int i = 0;
            foreach (string k in header.Keys)
            {
                string Key = k;
                cells[1, i].PutValue(Key);
                cells[1, i].SetStyle(noStyle2);
                // Each header column is set to 200 pixels wide. The photo column is resized later
                // once a picture is placed in it.
                cells.SetColumnWidthPixel(i, 200);
                cells.SetRowHeightPixel(1, 30);
                i++;
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                //设置行高
                cells.SetRowHeight(2 + j, 24);
                //从第三行开始写入数据
                int k = 0;
                foreach (string h in header.Keys)
                {
                    string Key = h;
                    // A DataRow indexer returns DBNull rather than null, so empty cells rely on
                    // CNullToStr for their text.
                    string value = (dt.Rows[j][header[Key]] == null ? "" : PublicFuction.CNullToStr(dt.Rows[j][header[Key]]));
                    // The photo column gets no text value. When a path is present, the file is
                    // read and embedded as a picture; otherwise only the border style is applied.
                    if (Key == "问题照片")
                    {
                        if (dt.Rows[j][header[Key]] != null && dt.Rows[j][header[Key]].ToString() != "00000000-0000-0000-0000-000000000000")
                        {
                            if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[j]["ReportPhotoPath"])))
                            {
                                // The path comes from GetImagePath. File.ReadAllBytes throws if
                                // the file is missing, which ends the whole export.
                                byte[] bytes = File.ReadAllBytes(PublicFuction.CNullToStr(dt.Rows[j]["ReportPhotoPath"]));
                                if (bytes.Length > 0)
                                {
                                    MemoryStream ms = new MemoryStream(bytes);
                                    System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
                                    //缩小图片
                                    image = resizeImage(image, new System.Drawing.Size(400, 400));
                                    MemoryStream ms1 = new MemoryStream();

                                    // JPEG quality is set to 100, the maximum value of the Quality
                                    // encoder parameter.
                                    System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
                                    long[] qy = new long[1];
                                    qy[0] = 100;
                                    System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
                                    ep.Param[0] = eParam;

                                    System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                                    System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                                    // The JPEG encoder is found by its FormatDescription. If none
                                    // is installed, the image is saved as PNG instead.
                                    for (int e = 0; e < arrayICI.Length; e++)
                                    {
                                        if (arrayICI[e].FormatDescription.Equals("JPEG"))
                                        {
                                            jpegICIinfo = arrayICI[e];
                                            break;
                                        }
                                    }
                                    if (jpegICIinfo != null)
                                    {
                                        image.Save(ms1, jpegICIinfo, ep);
                                    }
                                    else
                                    {
                                        image.Save(ms1, System.Drawing.Imaging.ImageFormat.Png);
                                    }

                                    // The picture is anchored at the data cell and then offset by
                                    // 30 and 20 inside it. The row is made 350 tall, and column 3,
                                    // the photo column under the current header order, is widened
                                    // to 65.
                                    int index = sheet.Pictures.Add(2 + j, k, ms1);
                                    sheet.Pictures[index].Placement = Aspose.Cells.PlacementType.MoveAndSize;
                                    sheet.Pictures[index].Left = 30;
                                    sheet.Pictures[index].Top = 20;
                                    cells.SetRowHeight(2 + j, 350);
                                    cells.SetColumnWidth(3, 65);
                                }
                            }
                        }
                        // The photo cell gets only the border style and carries no text.
                        cells[2 + j, k].SetStyle(noStyle3);
                    }
                    else
                    {
                        cells[2 + j, k].PutValue(value);
                        cells[2 + j, k].SetStyle(noStyle3);
                    }
                    k++;
                }
            }
            //固定表头
            sheet.FreezePanes(2, 0, 2, header.Keys.Count);
            // The current HttpContext response is fetched directly; it is the same response the
            // page uses.
            System.Web.HttpResponse response = System.Web.HttpContext.Current.Response;
            //文件名，可换成excel格式
            workbook.Save(System.Web.HttpUtility.UrlEncode(filename, System.Text.Encoding.UTF8) + ".xlsx", SaveType.OpenInExcel, FileFormatType.Default, response);
        }

        /// <summary>
        /// Scales an image to at most 150 pixels wide while keeping its aspect ratio. For example,
        /// a 600x400 image becomes 150 wide and round(400*150/600) = 100 high. Any failure while
        /// drawing returns null.
        /// </summary>
        System.Drawing.Bitmap PercentImage(System.Drawing.Image srcImage)
        {
            int width = srcImage.Width < 150 ? srcImage.Width : 150;
            int height = int.Parse(System.Math.Round(((double)srcImage.Height * (double)width / (double)srcImage.Width)).ToString());
            try
            {
                System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(width, height);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newImage);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                g.DrawImage(srcImage, new System.Drawing.Rectangle(0, 0, width, height), new System.Drawing.Rectangle(0, 0, srcImage.Width, srcImage.Height), System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();
                return newImage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves a file id to a disk path. The stored URL is joined to SavePath when SavePath is
        /// set, or mapped under the application root when it is not. An empty URL or no matching
        /// row returns "".
        /// </summary>
        private string GetImagePath(long FileId)
        {
            string imagePath = "";
            // FileId is a long, so only digits and an optional sign enter the filter text.
            string strSql = " and FileID=" + FileId;
            DataTable dtFile = new BelleRia.Ado.SystemFile().QueryDesc(strSql, "");
            if (dtFile != null && dtFile.Rows.Count > 0)
            {
                imagePath = PublicFuction.CNullToStr(dtFile.Rows[0]["URL"]);

                string filepath = PublicFuction.CNullToStr(dtFile.Rows[0]["SavePath"]);
                // A backslash is appended when SavePath does not already end with one. For
                // example, "D:\files" and "a.jpg" give "D:\files\a.jpg". A one-character SavePath
                // is left as it is.
                if (filepath.Length > 1)
                    if (!filepath.Substring(filepath.Length - 1, 1).Equals("\\")) filepath = filepath + "\\";
                imagePath = !imagePath.Equals(string.Empty) ? (!filepath.Equals(string.Empty) ? filepath + imagePath : Server.MapPath("~\\" + imagePath)) : "";
            }
            return imagePath;
        }

        /// <summary>
        /// Draws the whole source image into a fixed 400 by 400 bitmap using high-quality bicubic
        /// settings. Non-square photos are therefore stretched, not cropped or padded.
        /// </summary>
        private System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, System.Drawing.Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            //固定400 * 400 的大小 
            int destWidth = 400;
            int destHeight = 400;

            System.Drawing.Bitmap b = new System.Drawing.Bitmap(destWidth, destHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage((System.Drawing.Image)b);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;


            g.DrawImage(imgToResize, new System.Drawing.Rectangle(0, 0, destWidth, destHeight), new System.Drawing.Rectangle(0, 0, imgToResize.Width, imgToResize.Height), System.Drawing.GraphicsUnit.Pixel);
            g.Dispose();
            return (System.Drawing.Image)b;

        }


    }
}
