/*
 * Serves an ASP.NET list page for activity declarations. AjaxPro methods page through the records,
 * delete them and audit them. Form posts that carry a method field stream Excel workbooks built
 * with Aspose.Cells, and Import fills a Word comparison sheet with Aspose.Words. Each export turns
 * the posted filter into a comma-separated ID list through GetListByQuery, then asks a
 * CompanyDeveloperInfo instance for the matching table. The Word path keeps its state in page
 * fields: Import fills the label tables List and cList, then DownRecommen loads Curdt, dt1 and
 * dt2, which the GetDiff helpers and GetValue read in place of parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;
using System.Xml.Linq;
using Microsoft.JScript;
using Aspose.Cells;



using Newtonsoft.Json;
using RegisterManager.Activity;
using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using BPM;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using Aspose.Words;
using System.IO;
namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class WebResourceActivityList_Garveria : BasePage
    {
        private string MenuID = "107515";
        /// <summary>
        /// Used by TrialList for the per-developer project lookups and by DownRecommen for the
        /// current, earlier and later records; it is a separate instance from cdiBll, which serves
        /// the export queries in Page_Load and the trial summaries.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Business object behind the page: it supplies Hurl, the paged entity queries used by Grid
        /// and by every export, the raw table for ProjectChangeList, and the Audit call used by
        /// Pass and NoPass.
        /// </summary>
        WebResourceActivity bllWebResourceActivity = new WebResourceActivity();
        private CompanyDeveloperInfo cdiBll = new CompanyDeveloperInfo();

        #region 初始化&页面装载
        #region Page_Load
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Exposes the methods marked with AjaxMethodAttribute to client script; it runs on
            // every load, before the postback branch, so the generated proxies are present on the
            // first render as well as after posts.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebResourceActivityList_Garveria));
            // Hurl is static, so this assignment is shared by every request served by this page
            // class and is refreshed on each load.
            Hurl = bllWebResourceActivity.GetHurl();

            // Exports are only triggered by a form post; a plain first request renders the page
            // without entering any of the branches below.
            if (this.Page.IsPostBack)
            {
                // The posted method field selects the export: downmain builds the main declaration
                // workbook, downlist the project details, TrialList the first-review summary; any
                // other value falls through and the page renders normally.
                string method = Request.Form["method"];
                if (method == "downmain")
                {
                    #region 导出主表

                    int totalCount = 0;
                    string condition = Request.Form["condition"];
                    // The raw filter from the client passes through PublicFrame.FormatCondition
                    // before it reaches any query; an empty result is treated as no filter and
                    // switches to the unfiltered call in the else branch.
                    condition = PublicFrame.FormatCondition(condition);
                    DataTable list = null;
                    if (!string.IsNullOrEmpty(condition))
                    {
                        StringBuilder sb = new StringBuilder();
                        // Fetches at most 10000 matching declarations from page 0, solely to
                        // collect their IDs; GetListByQuery sorts by descending ID, so when more
                        // rows match, the newest 10000 are the ones exported.
                        List<WebResourceActivityEntity> queryresult = GetListByQuery(10000, 0, condition, out totalCount);
                        foreach (WebResourceActivityEntity entity in queryresult)
                        {
                            WebResourceActivityEntity item;
                            item = (WebResourceActivityEntity)entity;
                            sb.Append(item.ID + ",");
                        }
                        // When the filter matches nothing the ID list becomes 0, so the data call
                        // never receives an empty list; otherwise only the trailing comma is
                        // trimmed, e.g. IDs 5 and 9 build "5,9," and pass "5,9".
                        if (sb == null || sb.ToString() == "") sb.Append("0");
                        list = cdiBll.GetAllCompanyDeveloperInfo(sb.ToString().TrimEnd(','));
                    }
                    else
                    {
                        // With no filter the call receives null instead of an ID list.
                        list = cdiBll.GetAllCompanyDeveloperInfo(null);
                    }
                    // Only the Honor and BusinessEvent header texts use this year; the exported
                    // values themselves are not filtered by it.
                    string yearStr = (DateTime.Now.Year - 1).ToString();//续表年份始终为上一年


                    // The workbook is built only when rows came back; otherwise the else branch
                    // writes an alert script and the page continues to render.
                    if (list != null && list.Rows != null && list.Rows.Count > 0)
                    {


                        DataTable data = new DataTable();
                        // Each key names a column of the source table and each value is its header
                        // text. The header loop and the row loop both walk this same dictionary,
                        // so header positions and data columns stay aligned in the order entries
                        // are added, and a repeated key would make Add throw ArgumentException.
                        Dictionary<string, string> topText = new Dictionary<string, string>();
                        topText.Add("ID", "申报编号");
                        topText.Add("CompanyName", "单位名称");
                        topText.Add("RegisterType", "企业登记注册类型");

                        topText.Add("FoundDate", "企业成立时间");
                        topText.Add("ContactAddress", "联系地址");
                        topText.Add("PostCode", "邮编");
                        topText.Add("WebSite", "企业网址");
                        topText.Add("CorporationCode", "统一社会信用代码");
                        topText.Add("Corporation", "法人代表");
                        topText.Add("GeneralManager", "总经理");
                        topText.Add("ManagerPhone", "总经理电话");
                        topText.Add("MobilePhone", "总经理手机");
                        topText.Add("ManagerMail", "总经理邮箱");
                        topText.Add("ContactName", "联系人");
                        topText.Add("ContactTelephone", "联系人电话");
                        topText.Add("ContactMobile", "联系人手机");
                        topText.Add("ContactMail", "联系人邮箱");
                        topText.Add("CompanyRange", "是否总部型企业");
                        topText.Add("Relation", "与开发企业关系");
                        topText.Add("MainBusiness", "主营业务");

                        topText.Add("Honor", yearStr + "年获得省部级以上表彰情况");
                        topText.Add("BusinessEvent", yearStr + "年企业重大事件（包括重大投诉事件）");

                        // From here keys come in scope pairs: the C-prefixed key carries the
                        // nationwide figure and the plain key the Guangdong figure. The 22 entries
                        // added before this point are the identity columns, which is why the first
                        // group title below starts at sheet column 22.
                        topText.Add("CEmployeeNum", "全国范围_企业从业人员总数(人)");		        
		                topText.Add("CEmployeeAWage","全国范围_年人均工资(元)");
                        topText.Add("EmployeeNum", "广东范围_企业从业人员总数(人)");		        
		                topText.Add("EmployeeAWage","广东范围_年人均工资(元)");
		                topText.Add("CRunManagerNum", "全国范围_（一）经营管理人员(人)");		        
		                topText.Add("CRunManagerAWage","全国范围_年人均工资(元)");
                        topText.Add("RunManagerNum", "广东范围_（一）经营管理人员(人)");		        
		                topText.Add("RunManagerAWage","广东范围_年人均工资(元)");
		                topText.Add("CTopManagerNum", "全国范围_其中：企业高层管理人员(人)");		        
		                topText.Add("CTopManagerAWage","全国范围_年人均工资(元)");
                        topText.Add("TopManagerNum", "广东范围_其中：企业高层管理人员(人)");		        
		                topText.Add("TopManagerAWage","广东范围_年人均工资(元)");
		                topText.Add("CManageDirectorNum", "全国范围_管理处主任（项目经理）(人)");		        
		                topText.Add("CManageDirectorAWage","全国范围_年人均工资(元)");
                        topText.Add("ManageDirectorNum", "广东范围_管理处主任（项目经理）(人)");		        
		                topText.Add("ManageDirectorAWage","广东范围_年人均工资(元)");
		                topText.Add("CManagerNum", "全国范围_管理员（主管）(人)");		        
		                topText.Add("CManagerAWage","全国范围_年人均工资(元)");
                        topText.Add("ManagerNum", "广东范围_管理员（主管）(人)");		        
		                topText.Add("ManagerAWage","广东范围_年人均工资(元)");
		                topText.Add("COperatorNum", "全国范围_（二）操作员人数(人)");		        
		                topText.Add("COperatorAWage","全国范围_年人均工资(元)");
                        topText.Add("OperatorNum", "广东范围_（二）操作员人数(人)");		        
		                topText.Add("OperatorAWage","广东范围_年人均工资(元)");
		                topText.Add("CMaintainNum", "全国范围_其中：工程维修工(人)");		        
		                topText.Add("CMaintainAWage","全国范围_年人均工资(元)");
                        topText.Add("MaintainNum", "广东范围_其中：工程维修工(人)");		        
		                topText.Add("MaintainAWage","广东范围_年人均工资(元)");

                        topText.Add("COrderManageNum", "全国范围_秩序维护人员(人)");		        
		                topText.Add("COrderManageAWage","全国范围_年人均工资(元)");
                        topText.Add("OrderManageNum", "广东范围_秩序维护人员(人)");		        
		                topText.Add("OrderManageAWage","广东范围_年人均工资(元)");
		                topText.Add("CCleanerNum", "全国范围_清洁工(人)");		        
		                topText.Add("CCleanerAWage","全国范围_年人均工资(元)");
                        topText.Add("CleanerNum", "广东范围_清洁工(人)");		        
		                topText.Add("CleanerAWage","广东范围_年人均工资(元)");
		                topText.Add("CGreenerNum", "全国范围_绿化工(人)");		        
		                topText.Add("CGreenerAWage","全国范围_年人均工资(元)");
                        topText.Add("GreenerNum", "广东范围_绿化工(人)");		        
		                topText.Add("GreenerAWage","广东范围_年人均工资(元)");
		                topText.Add("COtherWorkerNum", "全国范围_其他工种(人)");		        
		                topText.Add("COtherWorkerAWage","全国范围_年人均工资(元)");
                        topText.Add("OtherWorkerNum", "广东范围_其他工种(人)");		        
		                topText.Add("OtherWorkerAWage","广东范围_年人均工资(元)");
		                topText.Add("CDoctorNum", "全国范围_博士研究生(人)");		        
		                topText.Add("DoctorNum","广东范围_博士研究生(人)");
		                topText.Add("CMasterNum", "全国范围_硕士研究生(人)");		        
		                topText.Add("MasterNum","广东范围_硕士研究生(人)");
		                topText.Add("CCollegerNum", "全国范围_本科生(人)");		        
		                topText.Add("CollegerNum","广东范围_本科生(人)");
		                topText.Add("CJuniorCollegeNum", "全国范围_大专生(人)");		        
		                topText.Add("JuniorCollegeNum","广东范围_大专生(人)");
		                topText.Add("CSecondaryNum", "全国范围_中专生和高中(人)");		        
		                topText.Add("SecondaryNum","广东范围_中专生和高中(人)");
		                topText.Add("CUnderPrimarySchoolNum", "全国范围_高中以下(人)");		        
		                topText.Add("UnderPrimarySchoolNum","广东范围_高中以下(人)");
		                topText.Add("CSeniorTitleNum", "全国范围_高级职称");
		                topText.Add("SeniorTitleNum","广东范围_高级职称");

		                topText.Add("CIntermediateTitleNum", "全国范围_中级职称");		        
		                topText.Add("IntermediateTitleNum","广东范围_中级职称");
		                topText.Add("CPrimaryTitleNum", "全国范围_初级职称");		        
		                topText.Add("PrimaryTitleNum","广东范围_初级职称");
		                topText.Add("CNationalAwards", "全国范围_参加国家级竞赛获奖人数（前15名）");		        
		                topText.Add("NationalAwards","广东范围_参加国家级竞赛获奖人数（前15名）");
		                topText.Add("CNationalPropertyManager", "全国范围_其中：物业管理员（前15名）");		        
		                topText.Add("NationalPropertyManager","广东范围_其中：物业管理员（前15名）");
		                topText.Add("CNationalMechanic", "全国范围_电工技工（前15名）");		        
		                topText.Add("NationalMechanic","广东范围_电工技工（前15名）");
		                topText.Add("CProvinceAwards", "全国范围_参加省级竞赛获奖人数（前5名）");		        
		                topText.Add("ProvinceAwards","广东范围_参加省级竞赛获奖人数（前5名）");
		                topText.Add("CProvincePropertyManager", "全国范围_其中：物业管理员（前5名）");		        
		                topText.Add("ProvincePropertyManager","广东范围_其中：物业管理员（前5名）");
		                topText.Add("CProvinceMechanic", "全国范围_电工技工（前5名）");		        
		                topText.Add("ProvinceMechanic","广东范围_电工技工（前5名）");
		                topText.Add("CTotalCapital", "全国范围_一、总 资 产");		        
		                topText.Add("TotalCapital","广东范围_一、总 资 产");
		                topText.Add("CPureCapital", "全国范围_其中：净资产");		        
		                topText.Add("PureCapital","广东范围_其中：净资产");

		                topText.Add("CYearCapital", "全国范围_二、年经营总收入");		        
		                topText.Add("YearCapital","广东范围_二、年经营总收入");
                        topText.Add("CServPropCapital", "全国范围_（一）物业服务费收入");		        
		                topText.Add("ServPropCapital","广东范围_（一）物业服务费收入");
		                topText.Add("CHousPropCapital", "全国范围_1.住宅物业项目");		        
		                topText.Add("HousPropCapital","广东范围_1.住宅物业项目");
		                topText.Add("CNoHousPropCapital", "全国范围_2.商办物业项目");		        
		                topText.Add("NoHousPropCapital","广东范围_2.商办物业项目");
		                topText.Add("COfficPropCapital", "全国范围_写字楼物业项目");		        
		                topText.Add("OfficPropCapital","广东范围_写字楼物业项目");
		                topText.Add("CIndustPropCapital", "全国范围_工业园区物业项目");		        
		                topText.Add("IndustPropCapital","广东范围_工业园区物业项目");
		                topText.Add("CSchoolPropCapital", "全国范围_学校物业");		        
		                topText.Add("SchoolPropCapital","广东范围_学校物业");
		                topText.Add("CHospPropCapital", "全国范围_医院物业");		        
		                topText.Add("HospPropCapital","广东范围_医院物业");
		                topText.Add("CBusinPropCapital", "全国范围_商业物业");		        
		                topText.Add("BusinPropCapital","广东范围_商业物业");
		                topText.Add("CVenuePropCapital", "全国范围_场馆物业");		        
		                topText.Add("VenuePropCapital","广东范围_场馆物业");
		                topText.Add("CPublicTransportationCapital", "全国范围_公共交通物业");		        
		                topText.Add("PublicTransportationCapital","广东范围_公共交通物业");
		                topText.Add("COtherTypeCapital", "全国范围_其它类型项目");		        
		                topText.Add("OtherTypeCapital","广东范围_其它类型项目");
                        topText.Add("CCityServiceCapital", "全国范围_3.城市服务项目");		        
		                topText.Add("CityServiceCapital","广东范围_3.城市服务项目");
		                topText.Add("CManyManageCapital", "全国范围_（二）多种经营收入");		        
		                topText.Add("ManyManageCapital","广东范围_（二）多种经营收入");
		                topText.Add("CConsultancyRevenue", "全国范围_（三）顾问咨询收入");		        
		                topText.Add("ConsultancyRevenue","广东范围_（三）顾问咨询收入");
		                topText.Add("COtherCapital", "全国范围_（四）其它业务收入");		        
		                topText.Add("OtherCapital","广东范围_（四）其它业务收入");
		                topText.Add("CRunCost", "全国范围_三、营业成本");		        
		                topText.Add("RunCost","广东范围_三、营业成本");
		                topText.Add("CPersonnelCost", "全国范围_人员费用");		        
		                topText.Add("PersonnelCost","广东范围_人员费用");
		                topText.Add("CPersonnelShareCost", "全国范围_物业共用部分共用设施设备日期运行和维护费用");		        
		                topText.Add("PersonnelShareCost","广东范围_物业共用部分共用设施设备日期运行和维护费用");
		                topText.Add("CGreenCost", "全国范围_绿化养护费");		        
		                topText.Add("GreenCost","广东范围_绿化养护费");
		                topText.Add("CSanitationCost", "全国范围_清洁卫生费");		        
		                topText.Add("SanitationCost","广东范围_清洁卫生费");
		                topText.Add("COrderCost", "全国范围_秩序维护费");		        
		                topText.Add("OrderCost","广东范围_秩序维护费");
		                topText.Add("COrderShareCost", "全国范围_物业共用部分共用设施设备及公众责任保险费用");		        
		                topText.Add("OrderShareCost","广东范围_物业共用部分共用设施设备及公众责任保险费用");
		                topText.Add("COfficeCost", "全国范围_办公费用");		        
		                topText.Add("OfficeCost","广东范围_办公费用");
		                topText.Add("COtherCost", "全国范围_其它费用");		        
		                topText.Add("OtherCost","广东范围_其它费用");
		                topText.Add("CTotalProfit", "全国范围_四、利润总额");		        
		                topText.Add("TotalProfit","广东范围_四、利润总额");
		                topText.Add("CYearProfit", "全国范围_五、年净利润");		        
		                topText.Add("YearProfit","广东范围_五、年净利润");
		                topText.Add("CVariousProfit", "全国范围_其中：多种经营净利润");		        
		                topText.Add("VariousProfit","广东范围_其中：多种经营净利润");
		                topText.Add("CYearTaxation", "全国范围_六、年度纳税总额");		        
		                topText.Add("YearTaxation","广东范围_六、年度纳税总额");
		                topText.Add("CIncomeTax", "全国范围_企业所得税");		        
		                topText.Add("IncomeTax","广东范围_企业所得税");
		                topText.Add("CTurnOver", "全国范围_增值税");		        
		                topText.Add("TurnOver","广东范围_增值税");
		                topText.Add("CPartyWorkCover", "全国范围_一、党组织建立和党建工作双覆盖");		        
		                topText.Add("isPartyWorkCover","广东范围_一、党组织建立和党建工作双覆盖");
		                topText.Add("CGetNationAward", "全国范围_其中：国家级表彰");		        
		                topText.Add("isGetNationAward","广东范围_其中：国家级表彰");
		                topText.Add("CGetAward", "全国范围_省级级部门表彰");		        
		                topText.Add("isGetAward","广东范围_省级级部门表彰");



                        // Sheet layout: row 0 holds merged group titles, row 1 the column headers,
                        // and data starts at row 2.
                        Workbook book = new Workbook();
                        Worksheet sheet = book.Worksheets[0];
                        sheet.Name = "sheet1";

                        Aspose.Cells.Cells cells = sheet.Cells;
                        // Styles are copied from A1 and changed before SetStyle; the group titles
                        // use this 15pt style and the headers the grey 13pt style2 built below.
                        Aspose.Cells.Style style = cells["A1"].GetStyle();
                        style.Font.Size = 15;
                        // The title positions follow the dictionary: 11 staff categories times
                        // count and wage times two scopes give 44 columns, 22 to 65, then 12
                        // education columns, 6 title columns, 12 competition columns, 66 business
                        // columns (33 items in two scopes) and 6 party columns, ending at column
                        // 167. Merge takes first row, first column, row count and column count.
                        cells[0, 22].PutValue("续表1 企业从业人员情况");
                        cells[0, 22].SetStyle(style);
                        cells.Merge(0, 22, 1, 44);    // 合并行
                        cells[0, 66].PutValue("按学历分类");
                        cells[0, 66].SetStyle(style);
                        cells.Merge(0, 66, 1, 12);
                        cells[0, 78].PutValue("按职称分类");
                        cells[0, 78].SetStyle(style);
                        cells.Merge(0, 78, 1, 6);
                        cells[0, 84].PutValue("续表2 企业从业人员参加职业技能大赛情况");
                        cells[0, 84].SetStyle(style);
                        cells.Merge(0, 84, 1, 12);
                        cells[0, 96].PutValue("续表3  企业经营情况");
                        cells[0, 96].SetStyle(style);
                        cells.Merge(0, 96, 1, 66);
                        cells[0, 162].PutValue("续表4 党建及所获荣誉");
                        cells[0, 162].SetStyle(style);
                        cells.Merge(0, 162, 1, 6);
                        cells.SetRowHeight(0, 18);

                        Aspose.Cells.Style style2 = cells["A1"].GetStyle();
                        style2.Pattern = BackgroundType.Solid;
                        style2.ForegroundColor = System.Drawing.Color.Gray;
                        style2.BackgroundColor = System.Drawing.Color.Gray;
                        style2.Font.Size = 13;
                        style2.Font.Color = System.Drawing.Color.White;
                        int header_i = 0;
                        // Writes each header text into row 1 and adds a column of the same key to
                        // the staging DataTable, so a column index in the staging table is also
                        // the header's sheet column.
                        foreach (KeyValuePair<string, string> kv in topText)
                        {
                            cells[1, header_i].PutValue(kv.Value);
                            cells[1, header_i].SetStyle(style2);
                            data.Columns.Add(kv.Key);
                            header_i++;
                        }
                        cells.SetRowHeight(1, 15);
                        // This local array hides the field List of the same name inside this
                        // block; only slots 0 to 4 are filled, and the row mapping below reads
                        // slots 1 to 4.
                        string[][] List = new string[11][];
                        List[0] = new string[] { "", "总体服务", "客户服务", "秩序维护服务", "保洁服务", "维修服务", "绿化养护服务", "便民服务", "企业品牌", "社区文化活动", "其它服务" };
                        List[1] = new string[] { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "非会员单位" };
                        List[2] = new string[] { "","物业服务特色企业", "管理突出贡献企业", "商业模式创新企业", "履行社会责任优秀企业", "绿色节能示范企业", "最具成长性企业", "最佳顾问咨询企业" };
                        List[3] = new string[] { "", "住宅物业", "别墅物业", "办公物业", "工业园区物业", "学校物业", "医院物业", "商业物业", "公众物业" };
                        List[4] = new string[] { "否", "是", "否" };



                        // Converts each source row into a staging row, turning coded values into
                        // text and copying everything else as stored.
                        foreach (DataRow row in list.Rows)
                        {
                            DataRow _dr = data.NewRow();
                            foreach (KeyValuePair<string, string> kv in topText)
                            {
                                // Keys of the form SatisfiedContent-N test membership in a comma
                                // list: the 17-character prefix is cut off and a comma appended on
                                // both sides, so a stored value "1,3" with key SatisfiedContent-3
                                // searches "1,3," for "3," and yields 有.
                                if (kv.Key.Contains("SatisfiedContent-"))
                                {
                                    _dr[kv.Key] = (PublicFuction.CNullToStr(row["SatisfiedContent"]) + ",").Contains(kv.Key.Substring(17) + ",")
                                        ? "有" : "无";
                                }
                                else
                                {
                                    switch (kv.Key)
                                    {
                                        case "FoundDate":
                                            // Dates are formatted through CNullToDateString
                                            // instead of being copied raw.
                                            _dr[kv.Key] = BelleRia.Base.PublicFuction.CNullToDateString(row[kv.Key]);
                                            break;
                                        case "ConstructionQuality":
                                            string[] typeArray = new string[] { "", "一级", "二级", "三级" };
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < typeArray.Length ? typeArray[PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "CompanyRange":
                                            // CompanyRange code 1 shows 是; any other value shows
                                            // 不是.
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "不是";
                                            break;
                                        case "Relation":
                                            string[] typeArrayRelation = new string[] { "", "隶属", "合作", "无关系" };
                                            // Relation codes index the label array: 1 gives 隶属, 2
                                            // 合作, 3 无关系, 0 an empty label, and codes of 4 or more
                                            // fall back to an empty string through the length
                                            // check.
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < typeArrayRelation.Length ? typeArrayRelation[PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "SatisfiedFrequency":
                                            if (RegType == 1 || RegType == 6)
                                            {
                                                _dr[kv.Key] = "—";
                                            }
                                            else
                                            {
                                                string[] typeArraySatisFre = new string[] { "", "每年", "每半年", "每季度" };
                                                int tempvalue = PublicFuction.CNullToInt(row["SatisfiedFrequency"]);
                                                _dr[kv.Key] = tempvalue < typeArraySatisFre.Length && tempvalue != 4 && tempvalue != 0
                                                    ? typeArraySatisFre[tempvalue] : "";
                                            }
                                            break;
                                        case "EvaluatOrganization-1":
                                            int value1 = PublicFuction.CNullToInt(row["EvaluatOrganization"]);
                                            if (value1 == 1) { _dr[kv.Key] = "是"; }
                                            break;
                                        case "CreateDate":
                                            _dr[kv.Key] = BelleRia.Base.PublicFuction.CNullToDateString(row["CreateDate"]);
                                            break;
                                        case "CheckerDate":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row["Status"]) > 2 ? BelleRia.Base.PublicFuction.CNullToDateString(row["CheckerDate"]) : "";
                                            break;
                                        case "EndCheckerDate":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row["Status"]) > 4 ? BelleRia.Base.PublicFuction.CNullToDateString(row["EndCheckerDate"]) : "";
                                            break;
                                        case "Status":
                                            _dr[kv.Key] = GetStatusName(BelleRia.Base.PublicFuction.CNullToByte(row["Status"]));
                                            break;
                                        case "EvaluatOrganization-2":
                                            int value2 = PublicFuction.CNullToInt(row["EvaluatOrganization"]);
                                            if (value2 == 2) { _dr[kv.Key] = BelleRia.Base.PublicFuction.CNullToStr(row["EvaluatOrganizationOther"]); }
                                            break;
                                        case "EvaluatOrganization-3":
                                            int value3 = PublicFuction.CNullToInt(row["EvaluatOrganization"]);
                                            if (value3 == 3) { _dr[kv.Key] = BelleRia.Base.PublicFuction.CNullToStr(row["EvaluatOrganizationOther"]); }
                                            break;
                                        case "MemberType":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < List[1].Length ? List[1][PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "GoodProject":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < List[2].Length ? List[2][PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "GoodProjectType":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < List[3].Length ? List[3][PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "IsApplyGood":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) < List[4].Length ? List[4][PublicFuction.CNullToInt(row[kv.Key])] : "";
                                            break;
                                        case "CPartyWorkCover":
                                            // The six party and honour flags, nationwide and
                                            // Guangdong alike, share one rule: code 1 shows 是 and
                                            // anything else 否.
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "CGetNationAward":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "CGetAward":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isPartyWorkCover":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isGetNationAward":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isGetAward":
                                            _dr[kv.Key] = PublicFuction.CNullToInt(row[kv.Key]) == 1 ? "是" : "否";
                                            break;




                                        default:
                                            // Plain keys are copied as stored, so each must exist
                                            // as a column of the GetAllCompanyDeveloperInfo table
                                            // or the indexer throws; continue here moves on to the
                                            // next key of the enclosing foreach, leaving that
                                            // staging cell empty.
                                            if (kv.Key == "PTBuildFile") continue;
                                            _dr[kv.Key] = row[kv.Key];
                                            break;
                                    }
                                }
                            }
                            data.Rows.Add(_dr);
                        }

                        int colCount = topText.Count;

                        // Writes the staging rows from row 2 down, by column index, which matches
                        // the header order written into row 1.
                        int iRow = 2;
                        foreach (DataRow dr in data.Rows)
                        {
                            for (int iCol = 0; iCol < colCount; iCol++)
                            {
                                cells[iRow, iCol].PutValue(dr[iCol]);
                            }
                            iRow++;
                        }
                        // AutoFitColumns runs after every value is written so the widths fit the
                        // data.
                        sheet.AutoFitColumns();
                        string fileName = BelleRia.Tools.Excel.ToHexString("申报主表.xlsx");
                        sheet.Name = "sheet1";
                        // Save with OpenInExcel streams the xlsx into the current response;
                        // Response.End then stops the page so no page markup is appended to the
                        // file.
                        book.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Xlsx, System.Web.HttpContext.Current.Response);
                        Response.End();
                    }
                    else
                    {
                        // The alert script is written before the normal page output, so the user
                        // sees the message and the list page is shown again.
                        Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                    }
                    #endregion
                }
                else if (method == "downlist")
                {
                    #region 导出项目明细


                    int totalCount = 0;
                    string condition = Request.Form["condition"];
                    condition = PublicFrame.FormatCondition(condition);
                    DataTable list = null;
                    if (!string.IsNullOrEmpty(condition))
                    {
                        StringBuilder sb = new StringBuilder();
                        List<WebResourceActivityEntity> queryresult = GetListByQuery(10000, 0, condition, out totalCount);
                        foreach (WebResourceActivityEntity entity in queryresult)
                        {
                            WebResourceActivityEntity item;
                            item = (WebResourceActivityEntity)entity;
                            sb.Append(item.ID + ",");
                        }
                        if (sb == null || sb.ToString() == "") sb.Append("0");
                        // Same ID-list construction as the main export, but the table holds
                        // project records; ToExcelFast lays them out with one row per property
                        // element.
                        list = cdiBll.GetAllCompanyDeveloperProjects(sb.ToString().TrimEnd(','));
                    }
                    else
                    {
                        list = cdiBll.GetAllCompanyDeveloperProjects(null);
                    }

                    if (list == null || list.Rows.Count < 1)
                    {
                        Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                    }
                    else
                    {
                        // ToExcelFast saves into the response itself; Response.End here keeps the
                        // rest of the page from being written after the file.
                        ToExcelFast(form1, list, "申报活动项目明细表.xls");
                        Response.End();
                    }


                    #endregion
                }
                else if (method == "TrialList")
                {
                    // RegType 1 or 6 gets the shorter member-indicator summary; every other type
                    // gets the full first-review table with per-project fee figures.
                    if (RegType == 1 || RegType == 6)
                    {
                        TrialListForNorsalix();
                    }
                    else
                    {
                        TrialList();
                    }
                }

            }
        }
        #endregion
        /// <summary>
        /// 初审资料汇总：会员基础信息、主要指标
        /// </summary>
        private void TrialListForNorsalix()
        {
            // Filters the same way as the exports in Page_Load, except that an empty filter passes
            // an empty string to GetByResourceId instead of null.
            int totalCount = 0;
            string condition = Request.Form["condition"];
            condition = PublicFrame.FormatCondition(condition);

            DataTable list = null;
            if (!string.IsNullOrEmpty(condition))
            {
                StringBuilder sb = new StringBuilder();
                List<WebResourceActivityEntity> queryresult = GetListByQuery(10000, 0, condition, out totalCount);
                foreach (WebResourceActivityEntity entity in queryresult)
                {
                    sb.Append(entity.ID + ",");
                }
                if (sb == null || sb.ToString() == "") sb.Append("0");

                list = cdiBll.GetByResourceId(sb.ToString().TrimEnd(','));
            }
            else
            {
                list = cdiBll.GetByResourceId("");
            }
            // Maps ConstructionQuality codes 0 to 4 to labels; out-of-range codes become an empty
            // string through the length check.
            string[] QualityArray = { "其它", "一级", "二级", "三级", "待定三级" };
            if (list != null && list.Rows != null && list.Rows.Count > 0)
            {
                DataTable data = new DataTable();
                // Fifteen keys; both loops below iterate this dictionary, so the order entries are
                // added is the column order. The first five sit under the member-basics title and
                // the rest under the main-indicators title.
                Dictionary<string, string> topText = new Dictionary<string, string>();
                topText.Add("CompanyName", "单位名称");
                topText.Add("CompanyProvince", "所在省份");
                topText.Add("CompanyCity", "所在城市");
                topText.Add("MemberType", "会员级别");
                topText.Add("RegisterType", "企业登记注册类型");
                topText.Add("ManagerProjectArea", "管理面积（万平方米）");
                topText.Add("YearCapital", "2017年经营总收入（万元）");
                topText.Add("YearCapitalRate", "营业收入复合增长率（百分比）");//;2017年总收入 / 2015年总收入×100%) ^ 0.5-1
                topText.Add("YearUnitCapital", "单位面积产值（元/平方米）");
                topText.Add("YearProfitRate", "年净利润率（百分比）");
                topText.Add("PureCapital", "净资产(万元)");
                topText.Add("YearTaxation", "年度纳税总额(万元)");
                topText.Add("SatisfiedScore", "业主满意度");               
                topText.Add("ServCollRate", "示范项目（个）");
                topText.Add("LastYearCapital", "2015年经营总收入（万元）");


                Workbook book = new Workbook();
                Worksheet sheet = book.Worksheets[0];
                sheet.Name = "sheet1";

                Aspose.Cells.Cells cells = sheet.Cells;
                Aspose.Cells.Style style = cells["A1"].GetStyle();
                style.Font.Size = 15;
                cells[0, 0].PutValue("会员基础信息");
                cells[0, 0].SetStyle(style);
                cells.Merge(0, 0, 1, 5);    // 合并行
                cells[0, 5].PutValue("主要指标");
                cells[0, 5].SetStyle(style);
                cells.Merge(0, 5, 1, 11);
                cells.SetRowHeight(0, 18);

                Aspose.Cells.Style style2 = cells["A1"].GetStyle();
                style2.Pattern = BackgroundType.Solid;
                style2.ForegroundColor = System.Drawing.Color.Gray;
                style2.BackgroundColor = System.Drawing.Color.Gray;
                style2.Font.Size = 13;
                style2.Font.Color = System.Drawing.Color.White;
                int header_i = 0;
                foreach (KeyValuePair<string, string> kv in topText)
                {
                    cells[1, header_i].PutValue(kv.Value);
                    cells[1, header_i].SetStyle(style2);
                    data.Columns.Add(kv.Key);
                    header_i++;
                }
                cells.SetRowHeight(1, 15);
                foreach (DataRow row in list.Rows)
                {
                    DataRow _dr = data.NewRow();
                    foreach (KeyValuePair<string, string> kv in topText)
                    {
                        // Branches match by substring, so order matters: a new key that contains
                        // one of these names is caught by the first branch it matches. MemberType
                        // is shown from the MemberTypeName column instead of its code.
                        if (kv.Key.Contains("MemberType"))
                        {
                            _dr[kv.Key] = row["MemberTypeName"].ToString();
                        }
                        else if (kv.Key.Contains("ConstructionQuality"))
                        {
                            _dr[kv.Key] = PublicFuction.CNullToInt(row["ConstructionQuality"]) < QualityArray.Length ? QualityArray[PublicFuction.CNullToInt(row["ConstructionQuality"])] : "";
                        }
                        else if (kv.Key.Contains("YearCapitalRate"))
                        {
                            //;2017年总收入 / 2015年总收入×100%) ^ 0.5-1
                            if (string.IsNullOrEmpty(row["YearCapital"].ToString()) || string.IsNullOrEmpty(row["LastYearCapital"].ToString())
                                || double.Parse(row["LastYearCapital"].ToString()) == 0)
                            {
                                // Reached when either revenue figure is empty or the earlier one
                                // is zero, so no division happens; a non-numeric string still
                                // makes double.Parse throw.
                                _dr[kv.Key] = "总收入、面积未填写或为0";
                            }
                            else
                            {
                                double lastYearCapital = double.Parse(row["LastYearCapital"].ToString());
                                double yearCapital = double.Parse(row["YearCapital"].ToString());

                                // Two-period compound growth in percent: YearCapital 121 over
                                // LastYearCapital 100 gives ratio 1.21, square root 1.1, minus 1
                                // is 0.1, shown as 10.00%.
                                _dr[kv.Key] = ((Math.Pow(yearCapital / lastYearCapital, 0.5) - 1) * 100).ToString("0.00") + "%";
                            }


                        }
                        else if (kv.Key.Contains("YearUnitCapital"))
                        {
                            //;年经营总收入 / 计费面积
                            if (string.IsNullOrEmpty(row["YearCapital"].ToString()) || string.IsNullOrEmpty(row["ManagerProjectArea"].ToString())
                                || decimal.Parse(row["ManagerProjectArea"].ToString()) == 0)
                            {
                                _dr[kv.Key] = "总收入、面积未填写或为0";
                            }
                            else
                            {
                                // Revenue per unit of managed area with two decimals, e.g. 500
                                // over 25 gives 20.00; the guard above sends an empty or zero area
                                // to the message text.
                                _dr[kv.Key] = (decimal.Parse(row["YearCapital"].ToString()) / decimal.Parse(row["ManagerProjectArea"].ToString())).ToString("0.00");
                            }


                        }
                        else if (kv.Key.Contains("YearProfitRate"))
                        {
                            //;2017年利润总额/2017年年经营总收入
                            if (string.IsNullOrEmpty(row["YearProfit"].ToString()) || string.IsNullOrEmpty(row["YearCapital"].ToString())
                                || decimal.Parse(row["YearCapital"].ToString()) == 0)
                            {
                                _dr[kv.Key] = "总收入、利润未填写或为0";
                            }
                            else
                            {
                                // Profit margin in percent without a percent sign, e.g. profit 30
                                // on revenue 600 gives 3000 / 600 = 5.00.
                                _dr[kv.Key] = (decimal.Parse(row["YearProfit"].ToString()) * 100 / decimal.Parse(row["YearCapital"].ToString())).ToString("0.00");
                            }


                        }
                        else
                        {
                            // All remaining keys are copied raw, so they must be columns of the
                            // GetByResourceId result.
                            _dr[kv.Key] = row[kv.Key];
                        }
                    }
                    data.Rows.Add(_dr);
                }

                int colCount = topText.Count;

                int iRow = 2;
                foreach (DataRow dr in data.Rows)
                {
                    for (int iCol = 0; iCol < colCount; iCol++)
                    {
                        cells[iRow, iCol].PutValue(dr[iCol]);
                    }
                    iRow++;
                }
                sheet.AutoFitColumns();
                string fileName = BelleRia.Tools.Excel.ToHexString("初审资料汇总表.xls");
                sheet.Name = "sheet1";
                // Saved in the Excel97To2003 format that matches the .xls name, streamed into the
                // response, after which the response is ended.
                book.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }
        }
        /// <summary>
        /// Full first-review summary: it filters like the other exports and loads GetTrialList,
        /// then, for each developer, sums yearly receivable and received property fees across its
        /// projects before filling 31 indicator columns.
        /// </summary>
        private void TrialList()
        {
            int totalCount = 0;
            string condition = Request.Form["condition"];
            condition = PublicFrame.FormatCondition(condition);

            DataTable list = null;
            if (!string.IsNullOrEmpty(condition))
            {
                StringBuilder sb = new StringBuilder();
                List<WebResourceActivityEntity> queryresult = GetListByQuery(10000, 0, condition, out totalCount);
                foreach (WebResourceActivityEntity entity in queryresult)
                {
                    sb.Append(entity.ID + ",");
                }
                if (sb == null || sb.ToString() == "") sb.Append("0");
                list = cdiBll.GetTrialList(sb.ToString().TrimEnd(','));
            }
            else
            {
                list = cdiBll.GetTrialList("");
            }

            // Indexed by the MemberType code; codes 0, 1 and 7 all read as non-member, and codes
            // of 8 or more give an empty label through the length check below.
            string[] MemberTypeStr = { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "非会员单位" };
            string[] QualityArray = { "其它", "一级", "二级", "三级", "待定三级" };
            if (list != null && list.Rows != null && list.Rows.Count > 0)
            {
                DataTable data = new DataTable();
                Dictionary<string, string> topText = new Dictionary<string, string>();
                // Column order follows the order entries are added: six basic-info columns,
                // eighteen indicator columns from 6 to 23, and the supporting data from column 24,
                // matching the title merges below.
                topText.Add("CompanyName", "单位名称");
                topText.Add("MemberType", "会员级别");

                topText.Add("CompanyProvince", "省份");
                topText.Add("CompanyCity", "城市");
                topText.Add("RegisterType", "企业登记注册类型");
                topText.Add("ConstructionQuality", "资质等级");
                topText.Add("TotalCapital", "总资产(万元)");
                topText.Add("ManagerProjectNum", "物业管理项目总数(个)");
                topText.Add("ManagerProjectArea", "物业管理项目总管理面积(万平方米)");
                topText.Add("CityNum", "进入城市个数(个)");
                topText.Add("YearCapital", "营业收入(万元)");
                topText.Add("YearProfit", "净利润(万元)");
                // The key EmployeeNu㎡ is matched by its exact text in the branch that computes
                // output per employee; it does not name a source column.
                topText.Add("EmployeeNu㎡", "人均产值(万元)");
                topText.Add("RunCost", "营业成本率");
                topText.Add("ServCollRate", "物业服务费收缴率");
                topText.Add("RenewalRate", "物业管理项目续约率");
                topText.Add("YearCapitalRate", "营业收入增长率");
                topText.Add("ManagerProjectAreaRate", "物业项目总管理面积增长率");
                topText.Add("ReserveArea", "合同储备项目总建筑面积(万平方米)");
                topText.Add("DoctorNum", "本科及以上学历员工总数(人)");
                topText.Add("YearTaxation", "年度纳税总额(万元)");
                topText.Add("EmployeeNum", "就业岗位个数(个)");
                topText.Add("SecurityArea", "保障性住房管理面积(万平方米)");
                topText.Add("DonationCapital", "企业捐款总额(万元)");
                topText.Add("YearCapital2", "2014年总营业收入(万元)");
                topText.Add("ManagerProjectNu㎡", "2014年物业管理项目总数(个)");
                topText.Add("ManagerProjectArea2", "2014年物业总管理面积(万平方米)");
                topText.Add("PTCost", "2015年应收物业服务费(万元)");
                topText.Add("PHasCost", "2015年实收物业服务费(万元)");
                topText.Add("PropertyCRate", "项目清单测算物业收缴率");
                topText.Add("CompanyRemark", "备注");


                Workbook book = new Workbook();
                Worksheet sheet = book.Worksheets[0];
                sheet.Name = "sheet1";

                Aspose.Cells.Cells cells = sheet.Cells;
                Aspose.Cells.Style style = cells["A1"].GetStyle();
                style.Font.Size = 15;
                cells[0, 0].PutValue("会员基础信息");
                cells[0, 0].SetStyle(style);
                cells.Merge(0, 0, 1, 6);
                cells[0, 6].PutValue("主要指标");
                cells[0, 6].SetStyle(style);
                cells.Merge(0, 6, 1, 18);
                cells[0, 24].PutValue("支持数据");
                cells[0, 24].SetStyle(style);
                cells.Merge(0, 24, 1, 6);
                cells.SetRowHeight(0, 18);

                Aspose.Cells.Style style2 = cells["A1"].GetStyle();
                style2.Pattern = BackgroundType.Solid;
                style2.ForegroundColor = System.Drawing.Color.Gray;
                style2.BackgroundColor = System.Drawing.Color.Gray;
                style2.Font.Size = 13;
                style2.Font.Color = System.Drawing.Color.White;
                int header_i = 0;
                foreach (KeyValuePair<string, string> kv in topText)
                {
                    cells[1, header_i].PutValue(kv.Value);
                    cells[1, header_i].SetStyle(style2);
                    data.Columns.Add(kv.Key);
                    header_i++;
                }
                cells.SetRowHeight(1, 15);
                foreach (DataRow row in list.Rows)
                {
                    DataRow _dr = data.NewRow();

                    // Both totals restart for each developer row and accumulate over all of its
                    // projects before the column loop reads them.
                    decimal PTCost = 0;
                    decimal PHasCost = 0;
                    //项目清单测算物业收缴率：
                    //年实收物业费/年应收物业服务费


                    DataTable dt = developBll.GetProjectsByDevelopId(BelleRia.Base.PublicFuction.CNullToStr(row["ID"]));

                    // One query per developer row fetches its projects; each project's SonProperty
                    // XML lists property parts that carry their own area and fee standard.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The monthly payment percentage is taken once per project and applied to
                        // each of its parts.
                        decimal CostPercent = BelleRia.Base.PublicFuction.CNullToDec(dr["CostPercent"]);//物业费缴费率（月）

                        // XElement.Parse throws on an empty or malformed string, so each project
                        // is expected to hold well-formed SonProperty XML.
                        XElement xmlTree1 = XElement.Parse(BelleRia.Base.PublicFuction.CNullToStr(dr["SonProperty"]));
                        var q = from node in xmlTree1.Elements()
                                select node;
                        foreach (XElement element in q)//年实收物业费
                        {
                            // A missing buildArea or CostStandard attribute counts as 0, so that
                            // part adds nothing to either total.
                            decimal buildArea = BelleRia.Base.PublicFuction.CNullToDec(element.Attribute("buildArea") != null
                                ? element.Attribute("buildArea").Value : "0");//计费面积
                            decimal CostStandard = BelleRia.Base.PublicFuction.CNullToDec(element.Attribute("CostStandard") != null
                                ? element.Attribute("CostStandard").Value : "0");//物业费标准
                            // Received fees scale the yearly receivable by CostPercent taken as a
                            // percentage: area 2, standard 3 and 90 percent give 2×3×90×12/100 =
                            // 64.8 received against 2×3×12 = 72 receivable.
                            PHasCost += (buildArea * CostStandard * CostPercent * 12 / 100);
                            PTCost += (buildArea * CostStandard * 12);
                        }
                    }

                    foreach (KeyValuePair<string, string> kv in topText)
                    {
                        // Substring order matters here: YearCapitalRate is tested before
                        // YearCapital2 and ManagerProjectAreaRate before ManagerProjectArea2, so
                        // the rate keys never reach the plain branches, while keys such as
                        // YearCapital or ManagerProjectArea match none and are copied raw.
                        if (kv.Key.Contains("MemberType"))
                        {
                            _dr[kv.Key] = PublicFuction.CNullToInt(row["MemberType"]) < MemberTypeStr.Length ? MemberTypeStr[PublicFuction.CNullToInt(row["MemberType"])] : "";

                        }
                        else if (kv.Key.Contains("ConstructionQuality"))
                        {

                            _dr[kv.Key] = PublicFuction.CNullToInt(row["ConstructionQuality"]) < QualityArray.Length ? QualityArray[PublicFuction.CNullToInt(row["ConstructionQuality"])] : "";
                        }
                        else if (kv.Key.Contains("DoctorNum"))
                        {
                            // This column adds doctoral, master and bachelor staff together.
                            _dr[kv.Key] = PublicFuction.CNullToInt(row["DoctorNum"]) + PublicFuction.CNullToInt(row["MasterNum"]) + PublicFuction.CNullToInt(row["CollegerNum"]);
                        }
                        else if (kv.Key.Contains("EmployeeNu㎡"))
                        {
                            // Output per head divides revenue by headcount, with a zero or missing
                            // count treated as 1: revenue 300 over 150 staff gives 2.00.
                            int tempNum = PublicFuction.CNullToInt(row["EmployeeNum"]) < 1 ? 1 : PublicFuction.CNullToInt(row["EmployeeNum"]);
                            _dr[kv.Key] = (PublicFuction.CNullToDec(row["YearCapital"]) / ((decimal)tempNum)).ToString("f2");
                        }
                        else if (kv.Key.Contains("RunCost"))
                        {
                            // Cost ratio as a fraction, with revenue of zero or less replaced by
                            // 1: cost 450 on revenue 600 gives 0.75.
                            decimal tempValue = PublicFuction.CNullToDec(row["YearCapital"]) <= 0 ? 1 : PublicFuction.CNullToDec(row["YearCapital"]);
                            _dr[kv.Key] = (PublicFuction.CNullToDec(row["RunCost"]) / tempValue).ToString("f2");
                        }
                        else if (kv.Key.Contains("ServCollRate"))
                        {
                            // Stored as percentages, these rates are shown as fractions: 95
                            // becomes 0.95.
                            _dr[kv.Key] = (PublicFuction.CNullToDec(row["ServCollRate"]) / 100).ToString("f2");
                        }
                        else if (kv.Key.Contains("RenewalRate"))
                        {
                            _dr[kv.Key] = (PublicFuction.CNullToDec(row["RenewalRate"]) / 100).ToString("f2");
                        }
                        else if (kv.Key.Contains("YearCapitalRate"))
                        {
                            // Growth against the earlier revenue column: 120 over 100 minus 1
                            // gives 0.20; a zero or missing base shows /.
                            decimal tempValue = PublicFuction.CNullToDec(row["YearCapital2"]);
                            if (tempValue > 0)
                                _dr[kv.Key] = ((PublicFuction.CNullToDec(row["YearCapital"]) / tempValue) - 1).ToString("f2");
                            else
                                _dr[kv.Key] = "/";
                        }
                        else if (kv.Key.Contains("ManagerProjectAreaRate"))
                        {
                            // Same growth rule for managed area: 60 against an earlier 50 gives
                            // 0.20, and a zero or missing base shows /.
                            decimal tempValue = PublicFuction.CNullToDec(row["ManagerProjectArea2"]);
                            if (tempValue > 0)
                                _dr[kv.Key] = ((PublicFuction.CNullToDec(row["ManagerProjectArea"]) / tempValue) - 1).ToString("f2");
                            else
                                _dr[kv.Key] = "/";
                        }
                        else if (kv.Key.Contains("YearCapital2"))
                        {
                            // The supporting figures are shown with two decimals, the project
                            // count included.
                            _dr[kv.Key] = PublicFuction.CNullToDec(row["YearCapital2"]).ToString("f2");
                        }
                        else if (kv.Key.Contains("ManagerProjectNu㎡"))
                        {
                            _dr[kv.Key] = PublicFuction.CNullToDec(row["ManagerProjectNu㎡"]).ToString("f2");
                        }
                        else if (kv.Key.Contains("ManagerProjectArea2"))
                        {
                            _dr[kv.Key] = PublicFuction.CNullToDec(row["ManagerProjectArea2"]).ToString("f2");
                        }
                        else if (kv.Key.Contains("CityNum"))
                        {
                            _dr[kv.Key] = PublicFuction.CNullToInt(row["CityNum"]);
                        }
                        else if (kv.Key.Contains("PTCost"))
                        {

                            _dr[kv.Key] = PTCost.ToString("f2");
                        }
                        else if (kv.Key.Contains("PHasCost"))
                        {

                            _dr[kv.Key] = PHasCost.ToString("f2");
                        }
                        else if (kv.Key.Contains("PropertyCRate"))
                        {

                            // Collection rate from the project sums, e.g. 64.8 / 72 = 0.90; a zero
                            // receivable divides by 1 instead of zero.
                            _dr[kv.Key] = (PHasCost / (PTCost == 0 ? 1 : PTCost)).ToString("f2");
                        }
                        else if (kv.Key.Contains("CompanyRemark"))
                        {

                            // The remark column is always left blank.
                            _dr[kv.Key] = "";
                        }
                        else
                        {
                            _dr[kv.Key] = row[kv.Key];
                        }
                    }
                    data.Rows.Add(_dr);
                }

                int colCount = topText.Count;

                int iRow = 2;
                foreach (DataRow dr in data.Rows)
                {
                    for (int iCol = 0; iCol < colCount; iCol++)
                    {
                        cells[iRow, iCol].PutValue(dr[iCol]);
                    }
                    iRow++;
                }
                sheet.AutoFitColumns();
                string fileName = BelleRia.Tools.Excel.ToHexString("初审资料汇总表.xls");
                sheet.Name = "sheet1";
                // Saved as Excel97To2003 into the response, then the response is ended so no page
                // markup follows the file.
                book.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }
        }
        /// <summary>
        /// Writes project rows into a one-sheet workbook and streams it into the response. Each
        /// project spans one sheet row per element of its SonProperty XML, with the project-level
        /// cells merged down over those rows.
        /// </summary>
        public void ToExcelFast(System.Web.UI.HtmlControls.HtmlForm Cons, DataTable dt, string FileName)
        {
            // Appends .xls only when .xls does not occur after the first character, so names
            // ending in .xls or .xlsx are kept as given.
            if (!(FileName.ToLower().IndexOf(".xls") > 0)) FileName = FileName + ".xls";
            var book = new Workbook();
            Worksheet sheet = book.Worksheets[0];
            sheet.Name = "sheet1";

            Aspose.Cells.Cells cells = sheet.Cells;
            int columnCount = dt.Columns.Count;
            int rowCount = dt.Rows.Count;

            Aspose.Cells.Style style2 = cells["A1"].GetStyle();
            style2.Pattern = BackgroundType.Solid;
            style2.ForegroundColor = System.Drawing.Color.Gray;
            style2.BackgroundColor = System.Drawing.Color.Gray;
            style2.Font.Color = System.Drawing.Color.White;
            style2.Font.Size = 13;
            // Seventeen headers whose positions are the fixed column indexes written below;
            // columns 6 to 8, 12, 13, 15 and 16 come from each property element, the others from
            // the project row.
            string[] top =  new string[]{
                "申报序号",
                "单位名称",
                "项目省份",
                "项目城市",
                "项目是否位于广东",
                "项目名称",
                "物业业态大类",
                "物业业态小类",
                "收费面积（万㎡）",
                "合同开始日期",
                "合同截止日期",
                "服务方案类型",
                "物业费标准（元/㎡/月）",
                "合同总金额（元）",
                "项目所有员工（人）（包括外包人员）",
                "房屋总数（户）",
                "业主委员会情况（已成立、筹备中、未成立）"
            };
            for (int h = 0; h < top.Length; h++)
            {
                cells[0, h].PutValue(top[h]);
                cells[0, h].SetStyle(style2);
            }
            cells.SetRowHeight(0, 15);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // rowNum is the next free sheet row, starting just under the header row.
                int rowNum = 1;
                // Label tables indexed by stored codes; a code outside an array's range throws
                // IndexOutOfRangeException, or ArgumentOutOfRangeException for the two lists.
                string[] PropertyList = { "", "住宅物业", "商写物业", "城市服务" };
                string[] ChildPropertyList = { "", "多层住宅物业", "高层住宅物业", "独立式住宅物业", "其他类型住宅物业", "工业园区物业", "学校物业",
                                               "医院物业", "写字楼物业","商场物业","酒店物业","场馆物业","公共交通物业","其他类型商写物业","城市环境卫生管理","城市公共绿地养护",
                                               "市政基础设施养护","城市市容市貌管理","其他类型城市服务" ,"政府机关物业"};
                List<string> ServiceArray = new List<string>() { "", "全委", "顾问", "单项" };
                List<string> ArrayB = new List<string>() { "", "未成立", "已成立", "筹备中" };

                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    DataRow row = dt.Rows[k];
                    string companyName = PublicFuction.CNullToStr(row["CompanyName"]);

                    //申报序号
                    cells[rowNum, 0].PutValue(BelleRia.Base.PublicFuction.CNullToStr(row["developId"]));
                    //单位名称
                    cells[rowNum, 1].PutValue(companyName);
                    //项目省份
                    cells[rowNum, 2].PutValue(BelleRia.Base.PublicFuction.CNullToStr(row["Province"]));
                    //项目城市
                    cells[rowNum, 3].PutValue(BelleRia.Base.PublicFuction.CNullToStr(row["City"]));
                    //项目是否位于广东
                    cells[rowNum, 4].PutValue(BelleRia.Base.PublicFuction.CNullToStr(row["ProjectPosition"]) == "1" ? "是" : "否");
                    //项目名称
                    cells[rowNum, 5].PutValue(BelleRia.Base.PublicFuction.CNullToStr(row["ProjectName"]));

                    // The literal text undefined in either contract date is written as an empty
                    // cell.
                    string contractBeginDate = BelleRia.Base.PublicFuction.CNullToStr(row["ContractBeginDate"]);
                    string contractCloseDate = BelleRia.Base.PublicFuction.CNullToStr(row["ContractCloseDate"]);

                    //合同开始日期
                    cells[rowNum, 9].PutValue(
                       contractBeginDate == "undefined" ? "" : contractBeginDate);
                    //合同截止日期
                    cells[rowNum, 10].PutValue(
                        contractCloseDate == "undefined" ? "" : contractCloseDate);
                    //服务方案类型
                    cells[rowNum, 11].PutValue(ServiceArray[BelleRia.Base.PublicFuction.CNullToInt(row["ServiceType"])]);

                    //项目所有员工（人）（包括外包人员
                    cells[rowNum, 14].PutValue(BelleRia.Base.PublicFuction.CNullToInt(row["EmployerNumber"]));

                    XElement xmlTree1 = XElement.Parse(BelleRia.Base.PublicFuction.CNullToStr(row["SonProperty"]));
                    var q = from node in xmlTree1.Elements()
                            select node;
                    if (q != null)
                    {
                        // Project-level values above land only in the project's first row; this
                        // loop writes one row per property element and moves rowNum down each
                        // time.
                        foreach (XElement element in q)
                        {
                            // Each element must carry the LargePropertyType, PropertyType,
                            // buildArea, CostStandard, ContractCapital and HouseNumber attributes,
                            // since Value is read without a null check.
                            cells[rowNum, 6].PutValue(PropertyList[BelleRia.Base.PublicFuction.CStrToInt(
                                element.Attribute("LargePropertyType").Value)]);
                            cells[rowNum, 7].PutValue(ChildPropertyList[BelleRia.Base.PublicFuction.CStrToInt(
                                element.Attribute("PropertyType").Value)]);
                            cells[rowNum, 8].PutValue(BelleRia.Base.PublicFuction.CNullToDec(
                                element.Attribute("buildArea").Value).ToString("f2"));
                            cells[rowNum, 12].PutValue(BelleRia.Base.PublicFuction.CNullToDec(
                                element.Attribute("CostStandard").Value).ToString("f2"));
                            cells[rowNum, 13].PutValue(BelleRia.Base.PublicFuction.CNullToDec(
                                element.Attribute("ContractCapital").Value).ToString("f2"));
                            cells[rowNum, 15].PutValue(BelleRia.Base.PublicFuction.CStrToInt(
                                element.Attribute("HouseNumber").Value));

                            // The owners-committee state comes from the project row but is
                            // repeated on every element row and is not among the merged columns.
                            cells[rowNum, 16].PutValue(ArrayB[BelleRia.Base.PublicFuction.CNullToInt(row["QwnersCommittee"])]);
                            rowNum++;
                        }
                        int rowCounts = q.Count();
                        // A project with no elements still takes one row for its project-level
                        // cells.
                        if (rowCounts == 0) rowNum++;
                        if (rowCounts > 1)
                        {
                            // Merges the project-level columns over the element rows: starting at
                            // row 1 with 3 elements, rowNum ends at 4 and firstRow is 4 − 3 = 1,
                            // so rows 1 to 3 are merged.
                            int firstRow = rowNum - rowCounts;
                            sheet.Cells.Merge(firstRow, 0, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 1, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 2, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 3, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 4, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 5, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 9, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 10, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 11, rowCounts, 1);
                            sheet.Cells.Merge(firstRow, 14, rowCounts, 1);
                        }
                    }
                }
            }
            sheet.AutoFitColumns();
            FileName = BelleRia.Tools.Excel.ToHexString(FileName);
            sheet.Name = "sheet1";
            // This method does not end the response; its caller does that after it returns.
            book.Save(FileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
        }
        #endregion
        #region 项目调整生成推荐单
        /// <summary>
        ///项目调整生成推荐单
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Required)]
        public string ProjectChangeList(string condition)
        {

            int totalCount = 0;
            condition = PublicFrame.FormatCondition(condition);
            // Returns the IDs of all matching declarations, up to 99999, as a comma list such as
            // "3,7,12"; with no match the result is an empty string.
            DataTable dt = bllWebResourceActivity.GetByQuery(99999, 0, condition, "", out totalCount);
            string ids = "";
            foreach (DataRow dr in dt.Rows)
            {
                ids += dr["ID"] + ",";
            }
            return ids.TrimEnd(',');
        }
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.NotSupported)]
        public string Import(long PCID)
        {
          // Fills the shared label tables read by DownRecommen and its helpers. Slots 0 to 3 must
          // follow the order of names in cList[0] (ConstructionQuality, Relation, MemberType,
          // CompanyRange); slot 4 serves GetSFrequency and slot 5 GetSfContent.
          List[0]= new string[] { "", "一级", "二级", "三级" };
          List[1] = new string[] { "", "隶属", "合作", "无关系" };
          List[2] = new string[] { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "非会员单位" };
          List[3] = new string[] { "否", "是", "否" };
          List[4] = new string[] { "", "每年", "每半年", "每季度","其它" };
          List[5] = new string[] { "", "总体服务", "客户服务", "秩序维护服务", "保洁服务", "维修服务", "绿化养护服务", "便民服务", "企业品牌", "社区文化活动", "其它服务" };
          List[6] = new string[] { "", "物业服务特色企业", "管理突出贡献企业", "商业模式创新企业", "履行社会责任优秀企业", "绿色节能示范企业", "最具成长性企业", "最佳顾问咨询企业" };
          List[7] = new string[] { "", "住宅物业", "别墅物业", "办公物业", "工业园区物业", "学校物业", "医院物业", "商业物业", "公众物业" };

          // cList[0] lists coded columns shown through List and cList[1] numeric columns shown
          // with change arrows; each name is wrapped in commas so a lookup of ",Name," cannot
          // match part of a longer name.
          cList[0] = ",ConstructionQuality,Relation,MemberType,CompanyRange,";
          cList[1] = ",EmployeeNum,EmployeeAWage,PropertyManagerNum,PropertyManagerAWage,RunManagerNum,RunManagerAWage,TopManagerNum,TopManagerAWage,ManageDirectorNum,ManageDirectorAWage,ManagerNum,ManagerAWage,OperatorNum,OperatorAWage,MaintainNum,MaintainAWage,OrderManageNum,OrderManageAWage,CleanerNum,CleanerAWage,GreenerNum,GreenerAWage,OtherWorkerNum,OtherWorkerAWage,DoctorNum,MasterNum,CollegerNum,JuniorCollegeNum,SecondaryNum,UnderHighSchoolNum,ManagerProjectNum,ManagerProjectArea,HouseProjectNum,HouseProjectArea,MutipleFloorArea,HighFloorArea,OneFloorArea,OfficeNum,OfficeArea,IndustryNum,IndustryArea,OtherProjectNum,OtherProjectArea,SchoolNum,SchoolArea,HospitalNum,HospitalArea,BusinessNum,BusinessArea,ArenaNum,ArenaArea,OtherNum,OtherArea,ConsultantNum,ConsultantArea,DemonstrationNum,DemonstrationCountryNum,DemonstrationProvinceNum,SecurityNum,SecurityArea,OutMaintainNum,OutMaintainArea,OutMaintainerNum,OutOrderManageNum,OutOrderManageArea,OutOrderManagerNum,OutCleanNum,OutCleanArea,OutCleanerNum,OutGreenNum,OutGreenArea,OutGreenerNum,RegisteredCapital,TotalCapital,YearCapital,ManageCapital,RunCapital,MaintainCapital,OtherCapital,RunCost,PersonnelCost,PersonnelShareCost,GreenCost,SanitationCost,OrderCost,OrderShareCost,OfficeCost,OtherCost,TotalProfit,YearProfit,YearTaxation,SatisfiedScore,SatisfiedSample,";
            // The return value is fixed at ErrCode 1; failures inside DownRecommen are reported
            // through its own alert script instead.
            DownRecommen(PCID);
          return "({ErrCode:" + 1 + "})";
        }
        #region 导出推荐单
        /// <summary>
        /// Fills a Word template with the current declaration, the same member's nearest earlier
        /// one and nearest later one, writing into bookmarks named after a column plus 1, 2 or 3,
        /// and saves the document on the server.
        /// </summary>
        private void DownRecommen(long PCID)
        {

            string tempFile =  Server.MapPath("../upload/DevelopInfoChange/DevelopInfoChangeTemplate.docx");
            // RegType 1 or 6 switches to the alternative template.
            if (RegType == 1 || RegType == 6)
            {
                tempFile = Server.MapPath("../upload/DevelopInfoChange/DevelopInfoChangeTemplate_norsalix.docx");
            }
            // Fallback file name built from the current time, replaced below whenever the record
            // lookup returns a row.
            string filename = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
           
            Curdt = developBll.GetCompanyDeveloperInfo(PCID.ToString());
            if (Curdt != null && Curdt.Rows.Count > 0)
            {
                string MemberID = Curdt.Rows[0]["MemberID"].ToString();
                // Both neighbours are limited to the same MemberID and status above 1; sorting
                // descending for the earlier set and ascending for the later set puts the nearest
                // record in row 0, the only row the helpers read.
                dt1 = developBll.GetTopComDeveloperInfo(" and MemberID=" + MemberID + " and status>1 and WebResourceActivityID<" + PCID + " order by WebResourceActivityID desc ");
                dt2 = developBll.GetTopComDeveloperInfo(" and MemberID=" + MemberID + " and status>1 and WebResourceActivityID>" + PCID + " order by WebResourceActivityID asc ");
                // The company name is split on invalid file-name characters and backslashes and
                // rejoined with underscores, so A/B becomes A_B.docx.
                filename = string.Join("_", (Curdt.Rows[0]["CompanyName"] + "").Split(Path.GetInvalidFileNameChars().Concat(new[] { '\\' }).ToArray())) + ".docx";
            }
            try
            {
                Document document = new Document(tempFile);
                DocumentBuilder builder = new DocumentBuilder(document);
                // Each column of the current record is tried against three bookmarks: name+2 for
                // the current value, name+1 for the earlier one, name+3 for the later one;
                // MoveToBookmark returns false when the template lacks a bookmark, and that slot
                // is skipped.
                foreach (DataColumn dc in Curdt.Columns)
                {
                    string Column = dc.ColumnName;
                    if (cList[0].Contains("," + Column + ","))
                    {
                        // len ends as the column's position in cList[0], e.g. MemberType gives 2,
                        // which selects List[2] for its labels.
                        string[] array = cList[0].Trim(',').Split(',');
                        int len = -1;
                        foreach (string arr in array)
                        {
                            len += 1;
                            if (arr == Column) break;
                        }
                        if (builder.MoveToBookmark(Column + "2") && Curdt != null && Curdt.Rows.Count > 0)
                        {
                            // Columns in this set print a dash in the current slot instead of a
                            // value.
                            string[] Fildes = new string[] { "CompanyProvince", "CompanyCity", "RegisteredCapital", "NewProvNum", "NewCityNum", "Fax", "ConstructionQuality"
                                                            , "Telephone", "DemonstrationCountryNum", "RegisteredCapital", "SatisfiedFrequency", "SatisfiedFrequency" };
                            if (Fildes.Contains(Column))
                            {
                                builder.Write("—");
                            }
                            else
                            {
                                GetDiffList(2, Column, len, builder);
                            }
                        }
                        if (builder.MoveToBookmark(Column + "1") && dt1 != null && dt1.Rows.Count > 0)
                        {

                            // YProfitTaxation always prints a dash in the earlier slot.
                            if (Column == "YProfitTaxation")
                                builder.Write("—");
                            else
                            GetDiffList(1, Column, len, builder);
                            
                        }
                        if (builder.MoveToBookmark(Column + "3") && dt2 != null && dt2.Rows.Count > 0)
                        {
                            GetDiffList(3, Column, len, builder);
                        }
                    }
                    else if (cList[1].Contains("," + Column + ",")) //数字类型
                    {
                        // Numeric columns compare the current value with each neighbour through
                        // GetDiffSum; the earlier slot shows its value as stored.
                        if (builder.MoveToBookmark(Column + "2") && Curdt != null && Curdt.Rows.Count > 0)
                        {
                            string[] Fildes = new string[] { "CompanyProvince", "CompanyCity", "RegisteredCapital", "NewProvNum", "NewCityNum", "Fax", "ConstructionQuality"
                                                            , "Telephone", "DemonstrationCountryNum", "RegisteredCapital", "SatisfiedFrequency", "SatisfiedFrequency" };
                            if (Fildes.Contains(Column))
                            {
                                builder.Write("—");
                            }
                            else
                                GetDiffSum(true, Column, builder);
                        }
                        if (builder.MoveToBookmark(Column + "1") && dt1 != null && dt1.Rows.Count > 0)
                        {
                            if (Column == "YProfitTaxation")
                                builder.Write("—");
                            else builder.Write(GetValue(Column, dt1));
                        }
                        if (builder.MoveToBookmark(Column + "3") && dt2 != null && dt2.Rows.Count > 0)
                        {
                            GetDiffSum(false, Column, builder);
                        }
                    }
                    else //字符串类型
                    {
                        // Remaining columns are text: CreateDate is shown as its year followed by
                        // 年度, and other columns go through GetDiffStr so changed values turn blue.
                        if (builder.MoveToBookmark(Column + "2") && Curdt != null && Curdt.Rows.Count > 0)
                        {
                            if (Column == "CreateDate") builder.Write(BelleRia.Base.PublicFuction.CNullToDate(Curdt.Rows[0]["CreateDate"]).ToString("yyyy") + "年度");
                            else
                            {
                                string[] Fildes = new string[] { "CompanyProvince", "CompanyCity", "RegisteredCapital", "NewProvNum", "NewCityNum", "Fax", "ConstructionQuality"
                                                            , "Telephone", "DemonstrationCountryNum", "RegisteredCapital", "SatisfiedFrequency", "SatisfiedFrequency" };
                                if (Fildes.Contains(Column))
                                {
                                    builder.Write("—");
                                }
                                else
                                {
                                    GetDiffStr(true, Column, builder);
                                }
                            }
                        }
                        if (builder.MoveToBookmark(Column + "1") && dt1 != null && dt1.Rows.Count > 0)
                        {
                            if (Column == "CreateDate") builder.Write(BelleRia.Base.PublicFuction.CNullToDate(dt1.Rows[0]["CreateDate"]).ToString("yyyy") + "年度");
                            else
                            {

                                if (Column == "YProfitTaxation")
                                    builder.Write("—");
                                else  builder.Write(GetValue(Column, dt1));
                            }
                        }
                        if (builder.MoveToBookmark(Column + "3") && dt2 != null && dt2.Rows.Count > 0)
                        {
                            if (Column == "CreateDate") builder.Write(BelleRia.Base.PublicFuction.CNullToDate(dt2.Rows[0]["CreateDate"]).ToString("yyyy") + "年度");
                            else
                                GetDiffStr(false, Column, builder);
                        }
                    }
                }
                // The document is saved on the server, and the folder is created on first use;
                // nothing is streamed to the client here.
                string path = Server.MapPath("~") + "\\upload\\DevelopInfoChange\\";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                document.Save(path + filename);
            }
            catch (Exception e)
            {

                // Any failure while filling or saving is logged, shown to the user as an alert
                // with the exception message, and the response is ended.
                new BelleRia.Log.DBLogger().LogException("导出word异常", e);
                Response.Write("<script type='text/javascript'>alert('" + e.Message + "')</script>");
                Response.End();
            }
        }
        /// <summary>
        /// b selects the slot: true writes the current value, blue when its text differs from the
        /// earlier record; false writes the later record's value, blue when it differs from the
        /// current one.
        /// </summary>
        public void GetDiffStr(bool b, string Column, DocumentBuilder builder)
        {
            if (b)
            {
                if (Column == "CompanyProvince" || Column == "CompanyCity" || Column == "RegisteredCapital" || Column == "NewProvNum" || Column == "NewCityNum" || Column == "Fax" || Column == "ConstructionQuality"
                    || Column == "Telephone" || Column == "DemonstrationCountryNum" || Column == "RegisteredCapital" || Column == "SatisfiedFrequency" || Column == "SatisfiedFrequency")
                {
                    builder.Write("—");
                }
                else if (dt1 != null && dt1.Rows.Count > 0 && dt1.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString())
                    builder.Font.Color = System.Drawing.Color.Blue;
                builder.Write(GetValue(Column, Curdt));
            }
            else
            {
                if (dt2 != null && dt2.Rows.Count > 0 && dt2.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString())
                    builder.Font.Color = System.Drawing.Color.Blue;
                builder.Write(GetValue(Column, dt2));
            }
        }
        /// <summary>
        /// Writes the label for a coded column: b 2 is the current record, 3 the later one (blue
        /// when its code differs), any other value the earlier one. len picks the label table, e.g.
        /// Relation with code 2 prints List[1][2], 合作.
        /// </summary>
        public void GetDiffList(int b, string Column, int len, DocumentBuilder builder)
        {
            if (b == 2) //当前
            {
                if (Column == "")
                if (dt1 != null && dt1.Rows.Count > 0 && dt1.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString())
                    builder.Font.Color = System.Drawing.Color.Blue;
                if (Column == "CompanyProvince" || Column == "CompanyCity" || Column == "RegisteredCapital" || Column == "NewProvNum" || Column == "NewCityNum" || Column == "Fax" || Column == "ConstructionQuality"
                     || Column == "Telephone" || Column == "DemonstrationCountryNum" || Column == "RegisteredCapital" || Column == "SatisfiedFrequency" || Column == "SatisfiedFrequency")
                {
                    builder.Write("—");
                }
                else
                {
                    // The code indexes the table directly, so a code at or beyond the table's
                    // length throws.
                    builder.Write(List[len][PublicFuction.CNullToInt(Curdt.Rows[0][Column])]);
                }
            }
            else if (b == 3) //下届
            {
                if (dt2 != null && dt2.Rows.Count > 0 && dt2.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString())
                    builder.Font.Color = System.Drawing.Color.Blue;
                builder.Write(List[len][PublicFuction.CNullToInt(dt2.Rows[0][Column])]);
            }
            else
            {
                if (Column == "YProfitTaxation")
                {
                    builder.Write("—");
                }
                else
                {
                    builder.Write(List[len][PublicFuction.CNullToInt(dt1.Rows[0][Column])]);
                }
            }
        }
        /// <summary>
        /// 求数字差
        /// </summary>
        /// <param name="b"></param>
        /// <param name="Column"></param>
        /// <param name="builder"></param>
        public void GetDiffSum(bool b, string Column, DocumentBuilder builder)
        {
            // Columns in this list print a dash in every branch instead of a number.
            string[] Fildes = new string[] { "CompanyProvince", "CompanyCity", "RegisteredCapital", "NewProvNum", "NewCityNum", "Fax", "ConstructionQuality"
                                                            , "Telephone", "DemonstrationCountryNum", "RegisteredCapital", "SatisfiedFrequency", "SatisfiedFrequency" };

            if (b) //当前
            {
                if (dt1 != null && dt1.Rows.Count > 0 && PublicFuction.CNullToDec(dt1.Rows[0][Column]) > PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Green;
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, Curdt)).ToString() + "↓");
                }
                else if (dt1 != null && dt1.Rows.Count > 0 && PublicFuction.CNullToDec(dt1.Rows[0][Column]) < PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Red;
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, Curdt)).ToString() + "↑");
                }
                else
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, Curdt)).ToString());
               
            }
            else //下届
            {
                if (dt2 != null && dt2.Rows.Count > 0 && PublicFuction.CNullToDec(dt2.Rows[0][Column]) > PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Red;
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, dt2)).ToString() + "↑");
                }
                else if (dt2 != null && dt2.Rows.Count > 0 && PublicFuction.CNullToDec(dt2.Rows[0][Column]) < PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Green;
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, dt2)).ToString() + "↓");
                }
                else
                    builder.Write(Fildes.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, dt2)).ToString());
            }
        }
        /// <summary>
        /// Reads row 0 of the given table; three columns that have an Other companion column are
        /// expanded into readable text, and all others are returned as stored text.
        /// </summary>
        public string GetValue(string Column, DataTable dt)
        {
            string val = PublicFuction.CNullToStr(dt.Rows[0][Column]);
            string value = "";
            switch (Column)
            {
                case "SatisfiedContent":
                    value = GetSfContent(val, PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedContentOther"]));
                    break;
                case "EvaluatOrganization":
                    value = GetEOV(val, PublicFuction.CNullToStr(dt.Rows[0]["EvaluatOrganizationOther"]));
                    break;
                case "SatisfiedFrequency":
                    value = GetSFrequency(val, PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedFrequencyOther"]));
                    break;
                default:
                    value = val;
                    break;
            }
            return value;
        }
        /// <summary>
        /// Maps each code of a comma list through List[5] and joins the labels with full-width
        /// commas; code 10 gets the free text appended, so "1,10" with other X gives 总体服务，其它服务：X.
        /// </summary>
        public string GetSfContent(string val, string other)
        {
            string value = "";

            string[] strs = val.Split(',');
            foreach (string s in strs)
            {

                value += List[5][PublicFuction.CNullToInt(s)] + "，";
                if (s == "10") { value = value.TrimEnd('，') + "：" + other + "，"; }
            }
            return value.TrimEnd('，');
        }
        /// <summary>
        /// Code n indexes List[4]; code 2 returns 每半年, and code 4 with free text X returns 其它：X.
        /// </summary>
        public string GetSFrequency(string val, string other)
        {
            string s = "";
            int n = PublicFuction.CNullToInt(val);
            s = List[4][n];
            if (n == 4) s = s + "：" + other;
            return s;
        }
        /// <summary>
        /// Codes 1 to 3 map to fixed descriptions, with the free text appended for 2 and 3; any
        /// other value, empty included, returns an empty string.
        /// </summary>
        public string GetEOV(string val, string other)
        {
            string s = "";
            if (val == "1")
                s = "企业内部管理部门";
            else if (val == "2")
                s = "两者相结合方式：" + other;
            else if (val == "3")
                s = "第三方测评机构：" + other;
            return s;
        }
        /// <summary>
        /// Ten slots, of which Import fills 0 to 7; DownRecommen's helpers read them, so Import has
        /// to fill them first within the same request.
        /// </summary>
        public string[][] List = new string[10][];
        /// <summary>
        /// Five slots, of which Import fills 0 and 1.
        /// </summary>
        public string[] cList = new string[5];
        /// <summary>
        /// Current record, then its nearest earlier and nearest later declarations; set by
        /// DownRecommen and read by the diff helpers, each of which uses only row 0.
        /// </summary>
        public DataTable Curdt = null;
        public DataTable dt1 = null;
        public DataTable dt2 = null;
        #endregion
        #endregion
        /// <summary>
        /// 查询
        /// </summary>
        /// <returns>返回查询的page</returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Required)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A non-positive page size falls back to 20, and the 1-based page number from the
            // client becomes 0-based, clamped at 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int totalCount = 0;
            condition = PublicFrame.FormatCondition(condition);
            // RegType 5 limits the grid to declarations with typeid 1.
            if (RegType == 5)
            {
                condition = condition + " and typeid=1";
            }
            List<WebResourceActivityEntity> list = GetListByQuery(pageSize, currentPage, condition, out totalCount);
            StringBuilder str = new StringBuilder();
            str.AppendLine("<TABLE>");
            // CurrentPage is sent back 0-based.
            str.AppendLine("     <Count>" + totalCount + "</Count>");
            str.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            str.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int idex = 0;
            foreach (WebResourceActivityEntity entity in list)
            {
                idex++;
                // Rows with status 2 to 4 open in mode 1 on double-click, status 5 and above in
                // mode 2, and lower statuses get no handler.
                if (entity.status > 1 && entity.status < 5)
                {
                    str.AppendLine("     <Item ONDBLCLICK=\"WebResourceActivityList.Grid.RowDBLClick('" + entity.ID + "',1)\">");
                }
                else if (entity.status >= 5)
                {
                    str.AppendLine("     <Item ONDBLCLICK=\"WebResourceActivityList.Grid.RowDBLClick('" + entity.ID + "',2)\">");
                }
                else
                {
                    str.AppendLine("     <Item>");
                }
                str.AppendLine("         <chk CLASS=\"Col0\">");
                // The checkbox value joins ID and TypeID with |, the format Delete splits.
                str.AppendLine("             <![CDATA[\n<input type=checkbox   value='" + entity.ID + "|" + entity.TypeID + "' ID=\"cbxId" + entity.ID + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                str.AppendLine("         </chk>");
                str.AppendLine("         <ID CLASS=\"Col0\">");
                // Running number across pages: on the third page of 20, currentPage is 2 and the
                // first row shows 41.
                str.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + idex) + "\n]]>");
                str.AppendLine("         </ID>");
                str.AppendLine("         <ResourceID CLASS=\"ColL\">");
                // Titles and member names are HTML-encoded inside the CDATA blocks; checker names
                // are written as stored.
                str.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(entity.ResourceTitle) + "\n]]>");
                str.AppendLine("         </ResourceID>");
                str.AppendLine("         <MemberID CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(entity.MemberName) + "\n]]>");
                str.AppendLine("         </MemberID>");
                str.AppendLine("         <status CLASS=\"ColC\">");
                str.AppendLine("             <![CDATA[\n" + GetStatusName(entity.status) + "\n]]>");
                str.AppendLine("         </status>");
                str.AppendLine("         <CreateDate CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(entity.CreateDate, "yyyy-MM-dd") + "\n]]>");
                str.AppendLine("         </CreateDate>");

                str.AppendLine("         <CheckerUserID CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + entity.CheckerUserName + "\n]]>");
                str.AppendLine("         </CheckerUserID>");
                str.AppendLine("         <CheckerDate CLASS=\"ColL\">");
                // Review dates appear only once the status has passed that stage: the first-check
                // date above 2, the final-check date above 4.
                if (entity.status > 2)
                {
                    str.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(entity.CheckerDate, "yyyy-MM-dd") + "\n]]>");
                }
                str.AppendLine("         </CheckerDate>");

                str.AppendLine("         <EndCheckerUserID CLASS=\"ColL\">");
                str.AppendLine("             <![CDATA[\n" + entity.EndCheckerUserName + "\n]]>");
                str.AppendLine("         </EndCheckerUserID>");
                str.AppendLine("         <EndCheckerDate CLASS=\"ColL\">");
                if (entity.status > 4)
                {
                    str.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(entity.EndCheckerDate, "yyyy-MM-dd") + "\n]]>");
                }
                str.AppendLine("         </EndCheckerDate>");
                str.AppendLine("         <op CLASS=\"ColC\">");
                // Status 2 or 6 offers the first-review link and 3 or 5 the data-review link; the
                // edit link is always present, and the export link only for TypeID 1.
                if (entity.status == 2 || entity.status == 6)
                {
                    str.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoAudit(" + entity.ID + ",1)'>初审</a>\n]]>");
                }
                else if (entity.status == 3 || entity.status == 5)
                {
                    str.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoAudit(" + entity.ID + ",2)'>资料审核</a>\n]]>");
                }
                str.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoEdit(" + entity.ID + "," + entity.TypeID + ")'>修改</a>\n]]>");
                if (entity.TypeID == 1)
                {

                    str.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoPrint(" + entity.ID + ")'>导出</a>\n]]>");
                }
                str.AppendLine("         </op>");
                str.AppendLine("     </Item>");
            }
            str.AppendLine("</TABLE>");
            // The whole payload goes through JScript's escape, so the client must unescape it
            // before parsing.
            return GlobalObject.escape(str.ToString());

        }
        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Required)]
        public string Delete(string ids)
        {
            // Input is ID|TypeID pairs separated by commas, e.g. "12|1,15|2,18|1", grouped by type
            // into 1 → "12,18," and 2 → "15,"; an entry without | makes arr[1] throw.
            string[] arrids = ids.Split(',');
            string[] arr = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (arrids != null && arrids.Length > 0)
            {
                foreach (string id in arrids)
                {
                    arr = id.Split('|');
                    if (dic.Keys.Contains(arr[1]))
                    {
                        dic[arr[1]] += arr[0] + ",";
                    }
                    else
                    {
                        dic[arr[1]] = arr[0] + ",";
                    }
                }
            }
            ReturnCode r = new ReturnCode();
            foreach (KeyValuePair<string, string> value in dic)
            {
                // Each type group goes to the delete routine of its own table, with the trailing
                // comma trimmed; r keeps only the result of the last group processed, and that is
                // what the client receives.
                switch (value.Key)
                {
                    case "1":
                        r = new global::RegisterManager.Activity.CompanyDeveloperInfo().GdDel(value.Value.TrimEnd(','));
                        break;
                    case "2":
                        r = new global::RegisterManager.Activity.ActivityBase("Register_AdvancedCommunity").Delete(value.Value.TrimEnd(','));
                        break;
                    case "3":
                        r = new global::RegisterManager.Activity.ActivityBase("Register_AdvancedGarden").Delete(value.Value.TrimEnd(','));
                        break;
                    case "4":
                        r = new global::RegisterManager.Activity.ActivityBase("Register_AdvancedManager").Delete(value.Value.TrimEnd(','));
                        break;
                    case "5":
                        r = new global::RegisterManager.Activity.ActivityBase("Register_AdvancedServicer").Delete(value.Value.TrimEnd(','));
                        break;
                    case "6":
                        r = new global::RegisterManager.Activity.IntegrityActivity("Register_IntegrityActivity").Delete(value.Value.TrimEnd(','));
                        break;
                    case "7":
                        r = new global::RegisterManager.Activity.ThemeActivity("Register_ThemeActivity").Delete(value.Value.TrimEnd(','));
                        break;
                    default:
                        // Type keys outside 1 to 7 go to ThemeActivity.DeleteAll.
                        r = new global::RegisterManager.Activity.ThemeActivity("Register_ThemeActivity").DeleteAll(value.Value.TrimEnd(','));
                        break;

                }
            }
            return GlobalObject.escape(JsonConvert.SerializeObject(r));

        }
        #endregion
        #region 审核
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Required)]
        public string Pass(string ids, long userID)
        {
            // The userID argument is replaced by the session user; status 3 is the one
            // GetStatusName labels 待资料审核.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            ReturnCode r = bllWebResourceActivity.Audit(ids, 3, "通过", userID);
            return GlobalObject.escape(JsonConvert.SerializeObject(r));
        }
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Required)]
        public string NoPass(string ids, string rmk, long userID)
        {
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            // Status 4, labelled 初审未通过 by GetStatusName, recorded with the reviewer's remark
            // instead of a fixed text.
            ReturnCode r = bllWebResourceActivity.Audit(ids, 4, rmk, userID);
            return GlobalObject.escape(JsonConvert.SerializeObject(r));
        }
        #endregion
        #region 封装查询方法

        /// <summary>
        /// 封装查询方法
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<WebResourceActivityEntity> GetListByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Always sorts by A.ID descending, so every caller, the 10000-row exports included,
            // sees the newest declarations first.
            List<WebResourceActivityEntity> list = bllWebResourceActivity.GetListByQuery(pageSize, currentPage, condition, " A.ID desc", out totalCount);

            return list;
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 返回状态名
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetStatusName(byte status)
        {
            // Codes 1 to 6 have their own labels; 0 and anything above 6 read as 未上报, the same as
            // code 1.
            switch (status)
            {
                case 01: return "未上报";
                case 02: return "已上报待初审";
                case 03: return "待资料审核";
                case 04: return "初审未通过";
                case 05: return "审核通过";
                case 06: return "资料审核未通过";
                default: return "未上报";
            }
        }
        #endregion

        /// <summary>
        /// Static, so one value is shared by all instances and requests of this page; Page_Load
        /// overwrites it on each load.
        /// </summary>
        protected static string Hurl = "";
    }
}
