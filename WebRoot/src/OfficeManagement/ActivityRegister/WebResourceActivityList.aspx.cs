/*
 * Backs an administration list of activity registrations. AjaxPro methods feed the client grid,
 * delete or audit selected rows, and return matching IDs. Form postbacks that carry a method field
 * stream Excel workbooks built with Aspose.Cells; each export turns the filter condition into a
 * comma-separated ID list through GetListByQuery and then fetches company or project rows for
 * those IDs. Import fills the lookup fields List and cList and then calls DownRecommen, which
 * fills a Word template with the current record (Curdt) beside the nearest earlier (dt1) and later
 * (dt2) records of the same member, so the diff and label helpers depend on Import running first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using BelleRia.Tools;
using BelleRia;
using BelleRia.Base;
using Aspose.Cells;
using Newtonsoft.Json;
using Microsoft.JScript;
using System.Data;
using System.Text;
using System.Collections;
using BelleRia.Log;
using AjaxPro;
using System.Xml.Linq;

using DevExpress.Web.ASPxGridView.Export;
using System.Web.UI.HtmlControls;
using Aspose.Words;
namespace WebRoot.OfficeManagement.ActivityRegister
{
    using RegisterManager = global::RegisterManager;
    public partial class WebResourceActivityList_bellato : BasePage
    {
        
        private string MenuID = "107515";
        /// <summary>
        /// Data-access object used by the Word export (the current record and its neighbouring
        /// records) and by TrialList (the project rows behind each company's two fee figures).
        /// </summary>
        RegisterManager.Activity.CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        /// <summary>
        /// Activity-level data access: the Hurl lookup, the paged activity queries behind the grid
        /// and exports, and the audit calls in Pass and NoPass.
        /// </summary>
        private RegisterManager.Activity.WebResourceActivity bllWebResourceActivity = new RegisterManager.Activity.WebResourceActivity();
        /// <summary>
        /// Ten slots of code-to-label tables that Import fills (slots 0 to 7). GetDiffList picks a
        /// slot by a column's position in cList[0], GetSFrequency uses slot 4 and GetSfContent uses
        /// slot 5, so those methods need Import to have run on this instance first.
        /// </summary>
        public string[][] List = new string[10][];
        /// <summary>
        /// Comma-delimited sets of column names. The leading and trailing commas let a search for
        /// "," + name + "," match only whole names, so "EmployeeNum" does not match inside
        /// "EmployeeNum2". Slot 0 holds list-coded columns and slot 1 holds numeric columns.
        /// </summary>
        public string[] cList = new string[5];
        /// <summary>
        /// Single-row table for the record being exported to Word, loaded by DownRecommen and read
        /// by every GetDiff helper as the comparison baseline.
        /// </summary>
        public DataTable Curdt = null;
        /// <summary>
        /// dt1 holds the nearest earlier record of the same member and dt2 the nearest later one;
        /// both are filled by DownRecommen. The local variables named dt1 in Page_Load and the
        /// export methods hide this field inside those methods.
        /// </summary>
        public DataTable dt1 = null; public DataTable dt2 = null;
        /// <summary>
        /// Static, so one value is shared by every instance and request of this page; each
        /// Page_Load overwrites it with the current GetHurl result.
        /// </summary>
        protected static String Hurl = "";
        /// <summary>
        /// Second instance of the same data-access type. Only the Excel export paths use it, to
        /// fetch rows by ID list.
        /// </summary>
        private RegisterManager.Activity.CompanyDeveloperInfo cdiBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the class with AjaxPro on every request, postbacks included, so the
            // client-side proxies for the AjaxMethod members are emitted with the page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebResourceActivityList_bellato));
            Hurl = bllWebResourceActivity.GetHurl();
            if(!IsPostBack)
            {

            }
            // Postbacks are routed by the hidden form field "method". Only "downmain", "downlist"
            // and "TrialList" do anything; any other value, or none, leaves the page to render
            // normally.
            if (this.Page.IsPostBack)
            {
                string method = Request.Form["method"];
                if (method == "downmain")
                {
                    // The button is cleared and disabled before the workbook is built. It is
                    // re-enabled only after every row has been written.
                    btnDownMain.Value = "";
                    btnDownMain.Disabled = true;
                    int totalRecord = 0;
                    string condition = Request.Form["condition"];
                    // The raw filter text is passed through FormatCondition before being used as a
                    // query condition. Each export branch does this in the same way.
                    condition = BelleRia.PublicFrame.FormatCondition(condition);
                    DataTable dt1 = null;

                    // With a condition, the matching activity IDs are collected first and the
                    // company rows are fetched for those IDs. Without one,
                    // GetAllCompanyDeveloperInfo is given null.
                    if (!string.IsNullOrEmpty(condition))
                    {
                        StringBuilder sb1 = new StringBuilder();
                        // Page size 10000 with page index 0 fetches at most the first 10000
                        // matches, ordered by A.ID descending inside GetListByQuery.
                        List<RegisterManager.Activity.WebResourceActivityEntity> list = GetListByQuery(10000, 0, condition, out totalRecord);
                        foreach (RegisterManager.Activity.WebResourceActivityEntity item in list)
                        {
                            sb1.Append(item.ID.ToString() + ",");
                        }
                        // If nothing matched, "0" is appended so the ID list passed on is never
                        // empty. Example: IDs 12 and 7 build "12,7,", and TrimEnd turns this into
                        // "12,7".
                        if (sb1 == null || sb1.ToString() == "") sb1.Append("0");
                        dt1 = cdiBll.GetAllCompanyDeveloperInfo(sb1.ToString().TrimEnd(','));
                    }
                    else
                    {
                        dt1 = cdiBll.GetAllCompanyDeveloperInfo(null);
                    }
                    // An empty or null result skips the workbook and falls through to the alert
                    // script.
                    if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
                    {

                        // Receives one column per List1 key, in the same order as the header
                        // cells, so column k of this table matches spreadsheet column k when rows
                        // are copied.
                        DataTable newtable = new DataTable();

                        // Maps each source column name to its header label. The header row and the
                        // table columns are both produced by enumerating this one dictionary, so
                        // their positions agree with each other. Add throws on a repeated key, so
                        // keys must stay unique.
                        Dictionary<string, string> List1 = new Dictionary<string, string>();
                        List1.Add("CompanyName", "单位名称");
                        List1.Add("RealMemberType", "会员级别");
                        List1.Add("CompanyProvince", "省份");
                        List1.Add("CompanyCity", "城市");
                        List1.Add("PostCode", "邮编");
                        List1.Add("RegistAddress", "公司注册地址");
                        List1.Add("RegisterType", "企业登记注册类型");
                        List1.Add("ContactAddress", "公司办公地址");
                        List1.Add("FoundDate", "企业成立时间");
                        List1.Add("WebSite", "企业网址");
                        List1.Add("CorporationCode", "统一社会信用代码");
                        List1.Add("Corporation", "法人代表");
                        List1.Add("CorporationPhone", "法人手机");
                        List1.Add("GeneralManager", "总经理");
                        List1.Add("ManagerPhone", "总经理电话");
                        List1.Add("MobilePhone", "总经理手机");
                        List1.Add("ManagerMail", "总经理邮箱");
                        List1.Add("ContactName", "联系人");
                        List1.Add("ContactTelephone", "联系人电话");
                        List1.Add("ContactMobile", "联系人手机");
                        List1.Add("ContactMail", "联系人邮箱");
                        List1.Add("CompanyRange", "是否总部型企业");
                        List1.Add("Relation", "与开发企业关系");
                        List1.Add("MainBusiness", "主营业务");
                        List1.Add("Honor", "获得省部级表彰情况");
                        List1.Add("BusinessEvent", "企业重大事件");
                        List1.Add("EmployeeNum", "企业从业人员总数(人)");
                        List1.Add("EmployeeAWage", "年人均工资(元)");
                        List1.Add("RunManagerNum", "（一）经营管理人员(人)");
                        List1.Add("RunManagerAWage", "年人均工资(元)");
                        List1.Add("TopManagerNum", "其中：企业高层管理人员(人)");
                        List1.Add("TopManagerAWage", "年人均工资(元)");
                        List1.Add("ManageDirectorNum", "管理处主任（项目经理）(人)");
                        List1.Add("ManageDirectorAWage", "年人均工资(元)");
                        List1.Add("ManagerNum", "管理员（主管）(人)");
                        List1.Add("ManagerAWage", "年人均工资(元)");
                        List1.Add("OperatorNum", "（二）操作员人数(人)");
                        List1.Add("OperatorAWage", "年人均工资(元)");
                        List1.Add("MaintainNum", "其中：工程维修工(人)");
                        List1.Add("MaintainAWage", "年人均工资(元)");
                        List1.Add("OrderManageNum", "秩序维护人员(人)");
                        List1.Add("OrderManageAWage", "年人均工资(元)");
                        List1.Add("CleanerNum", "清洁工(人)");
                        List1.Add("CleanerAWage", "年人均工资(元)");
                        List1.Add("GreenerNum", "绿化工(人)");
                        List1.Add("GreenerAWage", "年人均工资(元)");
                        List1.Add("OtherWorkerNum", "其他工种(人)");
                        List1.Add("OtherWorkerAWage", "年人均工资(元)");
                        List1.Add("DoctorNum", "其中博士研究生(人)");
                        List1.Add("MasterNum", "硕士研究生(人)");
                        List1.Add("CollegerNum", "本科生(人)");
                        List1.Add("JuniorCollegeNum", "大专生(人)");
                        List1.Add("SecondaryNum", "中专生(人)");
                        List1.Add("UnderHighSchoolNum", "高中以下(人)");
                        List1.Add("yearObtainEmploymentNum", "年度安置就业、再就业总人数");
                        List1.Add("recieveUndergraduateNum", "其中：接收应届本科毕业生");
                        List1.Add("setSoldierNum", "安置部队复转退军人");
                        List1.Add("setLaidoffWorkerNum", "安置下岗、失业人员再就业");
                        List1.Add("recieveFarmerNum", "接收农村务工人员");
                        List1.Add("recievePoorNum", "接收建档立卡贫困户");
                        List1.Add("recieveHandicappedNum", "接收残疾人群体");
                        List1.Add("ManagerProjectNum", "一、管理物业项目总数(个)");
                        List1.Add("ManagerProjectArea", "房屋建筑面积(万m2)");
                        List1.Add("HouseProjectNum", "1.住宅物业项目数(个)");
                        List1.Add("HouseProjectArea", "房屋建筑面积(万m2)");
                        List1.Add("MutipleFloorNum", "多层住宅项目数（个）");
                        List1.Add("MutipleFloorArea", "其中：多层住宅房屋建筑面积(万m2)");
                        List1.Add("HignFloorNum", "高层住宅项目个数（个）");
                        List1.Add("HighFloorArea", "高层住宅房屋建筑面积(万m2)");
                        List1.Add("SingleFloorNum", "独立式住宅项目数（个）");
                        List1.Add("OneFloorArea", "独立式住宅房屋建筑面积(万m2)");
                        List1.Add("OfficeNum", " 2.办公物业项目(个)");
                        List1.Add("OfficeArea", "房屋建筑面积(万m2)");
                        List1.Add("IndustryNum", " 3.工业园区物业项目(个)");
                        List1.Add("IndustryArea", "房屋建筑面积(万m2)");
                        List1.Add("OtherProjectNum", "4.其它类型项目(个)");
                        List1.Add("OtherProjectArea", "房屋建筑面积(万m2)");
                        List1.Add("SchoolNum", "(1).学校物业项目(个)");
                        List1.Add("SchoolArea", "房屋建筑面积(万m2)");
                        List1.Add("HospitalNum", "(2).医院物业项目(个)");
                        List1.Add("HospitalArea", "房屋建筑面积(万m2)");
                        List1.Add("BusinessNum", "(3)商业物业项目(个)");
                        List1.Add("BusinessArea", "房屋建筑面积(万m2)");
                        List1.Add("ArenaNum", "(4).场馆物业项目(个)");
                        List1.Add("ArenaArea", "房屋建筑面积(万m2)");
                        List1.Add("OtherNum", "(5).其它物业项目(个)");
                        List1.Add("OtherArea", "房屋建筑面积(万m2)");
                        List1.Add("ConsultantNum", "二、物业顾问项目数(个)");
                        List1.Add("ConsultantArea", "房屋建筑面积(万m2)");
                        List1.Add("SecurityNum", "三、保障性住房项目数(个)");
                        List1.Add("SecurityArea", "房屋建筑面积(万m2)");
                        List1.Add("ReserveNum", "四、合同储备项目(个)");
                        List1.Add("ReserveArea", "房屋建筑面积(万m2)");
                        List1.Add("OutProjectSNum", "企业外包项目合计(个)");
                        List1.Add("OutHousSArea", "房屋建筑面积(万m2)");
                        List1.Add("OutPersenSNum", "外包单位投入人数");
                        List1.Add("OutMaintainNum", "一、设备维修养护业务外包项目(个)");
                        List1.Add("OutMaintainArea", "房屋建筑面积(万m2)");
                        List1.Add("OutMaintainerNum", "外包单位投入人数");
                        List1.Add("OutOrderManageNum", "二、秩序维护业务外包项目(个)");
                        List1.Add("OutOrderManageArea", "房屋建筑面积(万m2)");
                        List1.Add("OutOrderManagerNum", "外包单位投入人数");
                        List1.Add("OutCleanNum", "三、保洁业务外包项目(个)");
                        List1.Add("OutCleanArea", "房屋建筑面积(万m2)");
                        List1.Add("OutCleanerNum", "外包单位投入人数");
                        List1.Add("OutGreenNum", "四、绿化业务外包项目(个)");
                        List1.Add("OutGreenArea", "房屋建筑面积(万m2)");
                        List1.Add("OutGreenerNum", "外包单位投入人数");
                        List1.Add("TotalCapital", "一、总资产（万元）");
                        List1.Add("PureCapital", "其中：净资产");
                        List1.Add("YearCapital", "二、年经营性收入");
                        List1.Add("ServPropCapital", "（一）物业服务费收入");
                        List1.Add("HousPropCapital", "1.住宅物业");
                        List1.Add("OfficPropCapital", "2.办公物业");
                        List1.Add("IndustPropCapital", "3.工业园区物业");
                        List1.Add("OtherTypeCapital", "4.其他类型项目");
                        List1.Add("SchoolPropCapital", "其中：学校物业");
                        List1.Add("HospPropCapital", "医院物业");
                        List1.Add("BusinPropCapital", "商业物业");
                        List1.Add("VenuePropCapital", "场馆物业");
                        List1.Add("OtherPropCapital", "其他物业");
                        List1.Add("ManyManageCapital", "（二）多种经营收入");
                        List1.Add("CommunServCapital", "1.社区服务收入");
                        List1.Add("ElectrServCapital", "其中：社区电商服务收入");
                        List1.Add("HouseServCapital", "社区房屋经纪收入");
                        List1.Add("HomeServCapital", "社区家政服务收入");
                        List1.Add("PensServCapital", "社区养老服务收入");
                        List1.Add("OtherCommCapital", "社区其他服务收入");
                        List1.Add("AdviceServCapital", "2.顾问咨询收入");
                        List1.Add("OtherServCapital", "3.其他业务收入");
                        List1.Add("RunCost", "三、营业成本");
                        List1.Add("PersonnelCost", "人员费用");
                        List1.Add("PersonnelShareCost", "物业共用部分共用设施设备日期运行和维护费用");
                        List1.Add("GreenCost", "绿化养护费");
                        List1.Add("SanitationCost", "清洁卫生费");
                        List1.Add("OrderCost", "秩序维护费");
                        List1.Add("OrderShareCost", "物业共用部分共用设施设备及公众责任保险费用");
                        List1.Add("OfficeCost", "办公费用");
                        List1.Add("OtherCost", "其它费用");
                        List1.Add("TotalProfit", "四、利润总额");
                        List1.Add("YearProfit", "五、年净利润");
                        List1.Add("YProfitTaxation", "其中：多种经营净利润");
                        List1.Add("YearTaxation", "六、年度纳税总额");
                        List1.Add("YearSocialSecurity", "七、交纳社保总额");
                        List1.Add("SatisfiedScore", "一、业主满意度测评分值");
                        List1.Add("EvaluatOrganizationOther", "二、第三方测评机构名称");
                        List1.Add("SatisfiedSample", "三、服务满意度（率）测评的抽样率（%）");

                        // These nine keys are not database columns. The digit after the
                        // 17-character prefix "SatisfiedContent-" is the code looked up in the
                        // comma-separated SatisfiedContent value. "SatisfiedContentOther" lacks
                        // the hyphen, so it is copied directly.
                        List1.Add("SatisfiedContent-1", "四、业主满意度测评内容-总体服务");
                        List1.Add("SatisfiedContent-2", "四、业主满意度测评内容-客户服务");
                        List1.Add("SatisfiedContent-3", "四、业主满意度测评内容-秩序维护服务");
                        List1.Add("SatisfiedContent-4", "四、业主满意度测评内容-保洁服务");
                        List1.Add("SatisfiedContent-5", "四、业主满意度测评内容-维修服务");
                        List1.Add("SatisfiedContent-6", "四、业主满意度测评内容-绿化养护服务");
                        List1.Add("SatisfiedContent-7", "四、业主满意度测评内容-便民服务");
                        List1.Add("SatisfiedContent-8", "四、业主满意度测评内容-企业品牌");
                        List1.Add("SatisfiedContent-9", "四、业主满意度测评内容-社区文化活动");
                        List1.Add("SatisfiedContentOther", "四、业主满意度测评内容-其它服务");

                        List1.Add("DonationCapital", "一、企业捐赠总额");
                        List1.Add("NaturalDisaster", "二、抗洪抢险或其他自然灾害");
                        List1.Add("CityBuildingDevote", "三、投入城市建设（卫生、文明、环保等）资金");
                        List1.Add("SoldierSportsDevote", "四、迎军运投入资金");
                        List1.Add("FedOlderOrganNum", "五、养老/助残机构个数");
                        List1.Add("HousServiceNum", "六、住宅物业服务总户数");
                        List1.Add("ServCollRate", "七、2017、2018年省级示范项目");
                        List1.Add("RedWorkTeamNum", "其中：红色工作队数量");

                        List1.Add("VolunteerNum", "行业志愿者数量");
                        List1.Add("isCommonwealCompany", "是否为公益性企业");

                        List1.Add("TrusteeshipProjectNum", "市场化企业以顾问、托管项目个数");

                        List1.Add("isPartyWorkCover", "党组织建立和党建工作双覆盖");
                        List1.Add("isGetAward", "党组织获得市级以上部门表彰");

                        List1.Add("SchoolCompanyCorporationNum", "其中：校企合作数量");
                        List1.Add("CollegeTrainingBaseNum", "大学生培训基地数量");
                        List1.Add("isLinkageMechanism", "其中：建立多方共治联动机制");
                        List1.Add("JoinSocialContradictionsNum", "参与社会矛盾物业纠纷数量");

                        List1.Add("NpcDeputyNum", "其中：人大代表人数");
                        List1.Add("PoliticalAdviserNum", "政协委员人数");
                        List1.Add("SubmitBillNum", "提交议案数量");
                        List1.Add("SubmitAdvicesNum", "参与政策法规制（修）订，提出意见数量");

                        List1.Add("isUseIT", "其中：管理、服务运用互联网技术");
                        List1.Add("NewTechInvestment", "新技术运用改造投入资金");

                        // Layout: row 0 holds group titles merged across column ranges, row 1
                        // holds the column labels, and data starts at row 2.
                        Aspose.Cells.Workbook wbook = new Aspose.Cells.Workbook();
                        Aspose.Cells.Worksheet wsheet = wbook.Worksheets[0];
                        wsheet.Name = "sheet1";
                        Aspose.Cells.Cells wcells = wsheet.Cells;
                        Aspose.Cells.Style st1 = wcells["A1"].GetStyle();
                        st1.Font.Size = 15;

                        // Merge ranges are hard-coded positions in List1 order. EmployeeNum sits
                        // at index 26, the staffing group covers 28–47, education 48–53, placement
                        // 54–60, projects 61–92, outsourcing 93–107, finance 108–143, satisfaction
                        // 144–156 and the last group 157–179. Inserting or removing a List1 entry
                        // before a group shifts every later range. Columns 0–25 get no group
                        // title.
                        wcells[0, 26].PutValue("续表1 企业从业人员情况");
                        wcells[0, 26].SetStyle(st1);
                        wcells.Merge(0, 26, 1, 2);

                        wcells[0, 28].PutValue("按岗位分类");
                        wcells[0, 28].SetStyle(st1);
                        wcells.Merge(0, 28, 1, 20);

                        wcells[0, 48].PutValue("按学历分类");
                        wcells[0, 48].SetStyle(st1);
                        wcells.Merge(0, 48, 1, 6);
                        wcells[0, 54].PutValue("年度安置就业、再就业情况");
                        wcells[0, 54].SetStyle(st1);
                        wcells.Merge(0, 54, 1, 7);

                        wcells[0, 61].PutValue("续表2 物业管理项目情况");
                        wcells[0, 61].SetStyle(st1);
                        wcells.Merge(0, 61, 1, 32);

                        wcells[0, 93].PutValue("续表3  企业基本业务外包情况");
                        wcells[0, 93].SetStyle(st1);
                        wcells.Merge(0, 93, 1, 15);

                        wcells[0, 108].PutValue("续表4  企业经营情况");
                        wcells[0, 108].SetStyle(st1);
                        wcells.Merge(0, 108, 1, 36);

                        wcells[0, 144].PutValue("续表5  业主满意度");
                        wcells[0, 144].SetStyle(st1);
                        wcells.Merge(0, 144, 1, 13);

                        wcells[0, 157].PutValue("续表6  其他指标数据");
                        wcells[0, 157].SetStyle(st1);
                        wcells.Merge(0, 157, 1, 23);

                        wcells.SetRowHeight(0, 18);

                        // Style for the label row: solid gray fill with white 13-point text. Every
                        // label cell gets it as it is written.
                        Aspose.Cells.Style st2 = wcells["A1"].GetStyle();
                        st2.Pattern = Aspose.Cells.BackgroundType.Solid;
                        st2.ForegroundColor = System.Drawing.Color.Gray;
                        st2.BackgroundColor = System.Drawing.Color.Gray;
                        st2.Font.Size = 13;
                        st2.Font.Color = System.Drawing.Color.White;
                        int j = 0;
                        // One pass writes each label into row 1 and adds the matching key as a
                        // column of newtable, keeping the two in step.
                        foreach (KeyValuePair<string, string> item in List1)
                        {

                            wcells[1, j].PutValue(item.Value);
                            wcells[1, j].SetStyle(st2);
                            newtable.Columns.Add(item.Key);
                            j++;
                        }
                        wcells.SetRowHeight(1, 15);
                        // Member-level labels indexed by the integer RealMemberType code. Codes 0
                        // and 1 give the same label; codes of 13 or more give an empty cell.
                        string[] List4 = new string[] { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "监事会监事单位", "监事会主席单位", "会长单位", "秘书长单位", "常务副会长单位", "会员代表单位" };

                        string[] List5 = new string[] { "", "物业服务特色企业", "管理突出贡献企业", "商业模式创新企业", "履行社会责任优秀企业", "绿色节能示范企业", "最具成长性企业", "最佳顾问咨询企业" };
                        string[] List6 = new string[] { "", "住宅物业", "别墅物业", "办公物业", "工业园区物业", "学校物业", "医院物业", "商业物业", "公众物业" };
                        // Codes 0 and 2 both map to the first label and code 1 maps to the second.
                        string[] List7 = new string[] { "否", "是", "否" };
                        // Each source row becomes one newtable row: coded fields are turned into
                        // labels and other fields are copied as they are.
                        foreach (DataRow dr in dt1.Rows)
                        {
                            DataRow ndr = newtable.NewRow();

                            foreach (KeyValuePair<string, string> item in List1)
                            {
                                if (item.Key.Contains("SatisfiedContent-"))
                                {
                                    // A trailing comma is appended so each code can be matched
                                    // with its own trailing comma. Example: "1,3" becomes "1,3,".
                                    // SatisfiedContent-1 finds "1," and gets "有", while
                                    // SatisfiedContent-2 does not find "2," and gets "无".
                                    ndr[item.Key] = (PublicFuction.CNullToStr(dr["SatisfiedContent"]) + ",").Contains(item.Key.Substring(17) + ",") ? "有" : "无";

                                }
                                else
                                {
                                    // Keys that have their own case are converted to labels or
                                    // formatted dates. Every other key reaches the default branch
                                    // and is copied unchanged.
                                    switch (item.Key)
                                    {
                                        case "FoundDate":
                                            ndr[item.Key] = PublicFuction.CNullToDateString(dr[item.Key]);
                                            break;
                                        case "ConstructionQuality":
                                            string[] List8 = new string[] { "", "一级", "二级", "三级" };
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List8.Length ? List8[PublicFuction.CNullToInt(dr[item.Key])] : "";
                                            break;
                                        case "CreateDate":

                                            ndr[item.Key] = PublicFuction.CNullToDateString(dr[item.Key]);
                                            break;
                                        case "CompanyRange":
                                            // Only code 1 gives "是"; every other value gives "不是".
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 1 ? "是" : "不是";

                                            break;
                                        case "Relation":
                                            string[] List3 = new string[] { "", "隶属", "合作", "无关系" };
                                            // Codes 1 to 3 select a label. Code 0, or any code of
                                            // 4 or more, gives an empty cell.
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List3.Length ? List3[PublicFuction.CNullToInt(dr[item.Key])] : "";

                                            break;
                                        case "SatisfiedFrequency":
                                            // RegType values 1 and 6 show a dash for this field
                                            // instead of the frequency label.
                                            if (RegType == 1 || RegType == 6)
                                            {
                                                ndr[item.Key] = "—";
                                            }
                                            else
                                            {
                                                string[] List = new string[] { "", "每年", "每半年", "每季度", "其它" };
                                                int j1 = PublicFuction.CNullToInt(dr["SatisfiedFrequency"]);
                                                // Codes 0 and 4, and any code past the table's end,
                                                // give an empty string. Example: code 2 gives
                                                // List[2]; code 7 gives an empty string.
                                                ndr[item.Key] = j1 >= List.Length ? "" : j1 == 4 || j1 == 0 ? "" : List[j1];
                                            }
                                            break;
                                        case "EvaluatOrganization-1":
                                            int o = PublicFuction.CNullToInt(dr["EvaluatOrganization"]);
                                            if (o == 1)
                                            {
                                                ndr[item.Key] = "是";
                                            }

                                            break;
                                        case "EvaluatOrganization-2":
                                            int o1 = PublicFuction.CNullToInt(dr["EvaluatOrganization"]);
                                            if (o1 == 2)
                                            {
                                                ndr[item.Key] = PublicFuction.CNullToStr(dr["EvaluatOrganizationOther"]);
                                            }
                                            break;
                                        case "EvaluatOrganization-3":
                                            int o2 = PublicFuction.CNullToInt(dr["EvaluatOrganization"]);
                                            if (o2 == 3)
                                            {
                                                ndr[item.Key] = PublicFuction.CNullToStr(dr["EvaluatOrganizationOther"]);
                                            }
                                            break;
                                        case "CheckerDate":
                                            // The check date is shown only once Status is above 2.
                                            // The grid applies the same rule.
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr["Status"]) > 2 ? PublicFuction.CNullToDateString(dr["CheckerDate"]) : "";
                                            break;
                                        case "EndCheckerDate":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr["Status"]) > 4 ? PublicFuction.CNullToDateString(dr["EndCheckerDate"]) : "";
                                            break;
                                        case "Status":
                                            // The numeric status is turned into its label through
                                            // GetStatusName.
                                            ndr[item.Key] = GetStatusName(PublicFuction.CNullToByte(dr["Status"]));
                                            break;
                                        case "RealMemberType":
                                            // Example: RealMemberType 3 gives List4[3]; 13 or
                                            // above gives an empty cell.
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List4.Length ? List4[PublicFuction.CNullToInt(dr[item.Key])] : "";
                                            break;
                                        case "GoodProject":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List5.Length ? List5[PublicFuction.CNullToInt(dr[item.Key])] : "";
                                            break;
                                        case "GoodProjectType":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List6.Length ? List6[PublicFuction.CNullToInt(dr[item.Key])] : "";
                                            break;
                                        case "IsApplyGood":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) < List7.Length ? List7[PublicFuction.CNullToInt(dr[item.Key])] : "";
                                            break;
                                        case "isCommitCommunityPower":
                                            // Only the stored code 2 counts as yes.
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key])==2 ? "是" : "否";
                                            break;
                                        case "joinCommunityPowerNum":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]);
                                            break;
                                        case "isPartyWorkCover":
                                            // Only the stored code 3 counts as yes for this field,
                                            // unlike the flags below, which treat 1 as yes.
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 3 ? "是" : "否";
                                            break;
                                        case "isGetAward":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isUseIT":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isLinkageMechanism":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 1 ? "是" : "否";
                                            break;
                                        case "isCommonwealCompany":
                                            ndr[item.Key] = PublicFuction.CNullToInt(dr[item.Key]) == 1 ? "是" : "否";
                                            break;
                                        default:
                                            // This continue applies to the enclosing foreach over
                                            // List1, not to the switch, so the cell for that key
                                            // is left empty.
                                            if(item.Key=="PTBuildFile")
                                            {
                                                continue;
                                            }
                                            // The source row must have a column with this exact
                                            // key name. Otherwise the DataRow indexer throws
                                            // ArgumentException and the export stops.
                                            ndr[item.Key] = dr[item.Key];
                                            break;
                                    }

                                }

                            }
                            newtable.Rows.Add(ndr);
                        }
                        int Columncount = List1.Count;

                        // Data rows start below the title row (0) and the label row (1).
                        int x = 2;

                        btnDownMain.Value = "正在导出" + newtable.Rows.Count + "条记录！";

                        // Countdown of rows still to be written. It is shown in the button text
                        // after each row.
                        int i = newtable.Rows.Count;
                        foreach (DataRow ndr in newtable.Rows)
                        {
                            for (int k = 0; k < Columncount; k++)
                            {

                                // Positional copy: newtable column k lines up with spreadsheet
                                // column k because both come from the same List1 enumeration.
                                wcells[x, k].PutValue(ndr[k]);

                            }
                            x++;

                            i--;
                            btnDownMain.Value = "正在导出" + i + "条记录！";
                        }
                        btnDownMain.Disabled = false;
                        wsheet.AutoFitColumns();

                        string fileName = Excel.ToHexString("申报主表.xls");
                        wsheet.Name = "sheet1";
                        // Streams the workbook into the current response as an Excel 97–2003 file
                        // named from the hex-converted name. Response.End then ends the request,
                        // so no page markup is appended to the download.
                        wbook.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
                        Response.End();
                    }
                    else
                    {
                        // No rows: an alert script is written and the page renders as usual.
                        Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                    }
                }
                else if (method == "downlist")
                {
                    int totalRecord = 0;
                    string condition = Request.Form["condition"];
                    condition = BelleRia.PublicFrame.FormatCondition(condition);

                    DataTable dt1 = null;

                    if (!string.IsNullOrEmpty(condition))
                    {
                        StringBuilder sb1 = new StringBuilder();
                        // Same ID-collection pattern as the main export, with the same 10000-row
                        // cap and "0" fallback, but project rows are fetched instead.
                        List<RegisterManager.Activity.WebResourceActivityEntity> list = GetListByQuery(10000, 0, condition, out totalRecord);
                        foreach (RegisterManager.Activity.WebResourceActivityEntity item in list)
                        {
                            sb1.Append(item.ID.ToString() + ",");
                        }
                        if (sb1 == null || sb1.ToString() == "") sb1.Append("0");
                        dt1 = cdiBll.GetAllCompanyDeveloperProjects(sb1.ToString().TrimEnd(','));
                    }
                    else
                    {
                        dt1 = cdiBll.GetAllCompanyDeveloperProjects(null);
                    }
                    // Unlike the main export, a null Rows collection is not checked here; only a
                    // null table or zero rows trigger the alert.
                    if (dt1 == null || dt1.Rows.Count < 1)
                    {
                        Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                    }
                    else
                    {
                        // ToExcelFast writes the workbook into the response without ending it, so
                        // Response.End is called here to stop the rest of the page.
                        ToExcelFast(form1, dt1, "申报活动项目明细表.xls");
                        Response.End();
                    }
                }
                else if (method == "TrialList")
                {
                    // RegType 1 or 6 selects the short summary layout; every other value selects
                    // the full layout with the computed indicators.
                    if (RegType == 1|| RegType==6)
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

        /// <summary>
        /// Builds a 15-column summary workbook, with five base columns and ten indicator columns,
        /// from GetByResourceId rows. It uses the same ID-list filtering as the other exports and
        /// streams the result as an .xls download.
        /// </summary>
        private void TrialListForNorsalix()
        {
            int totalRecord = 0;
            string condition = Request.Form["condition"];
            condition = BelleRia.PublicFrame.FormatCondition(condition);

            DataTable dt1 = null;

            if (!string.IsNullOrEmpty(condition))
            {

                StringBuilder sb2 = new StringBuilder();
                List<RegisterManager.Activity.WebResourceActivityEntity> list = GetListByQuery(10000, 0, condition, out totalRecord);
                foreach (RegisterManager.Activity.WebResourceActivityEntity item in list)
                {
                    sb2.Append(item.ID.ToString() + ",");
                }
                if (sb2 == null || sb2.ToString() == "") sb2.Append("0");
                dt1 = cdiBll.GetByResourceId(sb2.ToString().TrimEnd(','));
            }
            else
            {
                // With no condition, an empty string rather than null is passed as the ID list.
                dt1 = cdiBll.GetByResourceId("");
            }
            string[] List = new string[] { "其它", "一级", "二级", "三级", "待定三级" };
            if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
            {

                DataTable newtable = new DataTable();

                Dictionary<string, string> List1 = new Dictionary<string, string>();
                List1.Add("CompanyName", "单位名称");
                List1.Add("CompanyProvince", "所在省份");
                List1.Add("CompanyCity", "所在城市");
                List1.Add("MemberType", "会员级别");
                List1.Add("RegisterType", "企业登记注册类型");
                List1.Add("ManagerProjectArea", "管理面积（万平方米）");
                // The label carries the year before the current one, computed when the export
                // runs.
                List1.Add("YearCapital", (DateTime.Now.Year-1) + "年经营总收入（万元）");
                List1.Add("YearTaxation", "年度纳税总额(万元)");
                List1.Add("SatisfiedScore", "业主满意度");
                List1.Add("ServCollRate", "示范项目（个）");
                List1.Add("YearProfit", "年净利润（万元）");
                List1.Add("isCommitCommunityPower", "提报“社区的力量”专项行动参战书");
                List1.Add("joinCommunityPowerNum", "参与“社区的力量”专项行动项目数量");

                List1.Add("isPartyWorkCover", "党组织建立和党建工作双覆盖");
                List1.Add("isGetAward", "党组织获得省级（省会城市）政府以上部门表彰");
                Aspose.Cells.Workbook wbook = new Aspose.Cells.Workbook();
                Aspose.Cells.Worksheet wsheet = wbook.Worksheets[0];
                wsheet.Name = "sheet1";
                Aspose.Cells.Cells wcells = wsheet.Cells;
                Aspose.Cells.Style st1 = wcells["A1"].GetStyle();
                st1.Font.Size = 15;

                // Title row: base information spans columns 0–4 (CompanyName through RegisterType)
                // and indicators span columns 5–14, matching the 15 entries of List1.
                wcells[0, 0].PutValue("会员基础信息");
                wcells[0, 0].SetStyle(st1);
                wcells.Merge(0, 0, 1, 5);

                wcells[0, 5].PutValue("主要指标");
                wcells[0, 5].SetStyle(st1);
                wcells.Merge(0, 5, 1, 10);
                wcells.SetRowHeight(0, 18);

                Aspose.Cells.Style st2 = wcells["A1"].GetStyle();
                st2.Pattern = Aspose.Cells.BackgroundType.Solid;
                st2.ForegroundColor = System.Drawing.Color.Gray;
                st2.BackgroundColor = System.Drawing.Color.Gray;
                st2.Font.Size = 13;
                st2.Font.Color = System.Drawing.Color.White;
                int j = 0;
                foreach (KeyValuePair<string, string> item in List1)
                {

                    wcells[1, j].PutValue(item.Value);
                    wcells[1, j].SetStyle(st2);
                    newtable.Columns.Add(item.Key);
                    j++;
                }
                wcells.SetRowHeight(1, 15);
                foreach (DataRow dr in dt1.Rows)
                {
                    DataRow ndr = newtable.NewRow();

                    
                    foreach (KeyValuePair<string, string> item in List1)
                    {
                        // Branch selection uses substring Contains, not equality, and the first
                        // match wins. A key such as "RealMemberType" would also match here, so
                        // branch order and key names must be kept distinct.
                        if (item.Key.Contains("MemberType"))
                        {
                            // The member level comes from the MemberTypeName column already in the
                            // row, not from a lookup table.
                            ndr[item.Key] = dr["MemberTypeName"].ToString();
                        }
                        else if (item.Key.Contains("ConstructionQuality"))
                        {
                            ndr[item.Key] = PublicFuction.CNullToInt(dr["MemberType"]) < List.Length ? List[PublicFuction.CNullToInt(dr["ConstructionQuality"])] : "";
                        }
                        else if (item.Key.Contains("YearCapitalRate"))
                        {
                            if (string.IsNullOrEmpty(dr["YearCapital"].ToString()) || (string.IsNullOrEmpty(dr["LastYearCapital"].ToString())) || double.Parse(dr["LastYearCapital"].ToString()) == 0)
                            {
                                ndr[item.Key] = "总收入、面积未填写或为0";
                            }
                            else
                            {
                                double d = double.Parse(dr["LastYearCapital"].ToString());
                                double d3 = double.Parse(dr["YearCapital"].ToString());
                                // Square root of this year's capital over last year's, minus one,
                                // as a percentage. Example: 121 over 100 gives sqrt(1.21) = 1.1,
                                // so the cell reads "10.00%".
                                ndr[item.Key] = ((Math.Pow(d3 / d, 0.5) - 1) * 100).ToString("0.00") + "%";
                            }
                        }
                        else if (item.Key.Contains("YearUnitCapital"))
                        {
                            if (string.IsNullOrEmpty(dr["YearCapital"].ToString()) || string.IsNullOrEmpty(dr["ManagerProjectArea"].ToString()) || decimal.Parse(dr["ManagerProjectArea"].ToString()) == 0)
                            {
                                ndr[item.Key] = "总收入、面积未填写或为0";
                            }
                            else
                            {
                                // Capital per unit of managed area. Example: 500 over 250 gives
                                // "2.00".
                                ndr[item.Key] = (decimal.Parse(dr["YearCapital"].ToString()) / decimal.Parse(dr["ManagerProjectArea"].ToString())).ToString("0.00");
                            }

                        }
                        else if (item.Key.Contains("YearProfitRate"))
                        {
                            if (string.IsNullOrEmpty(dr["YearProfit"].ToString()) || string.IsNullOrEmpty(dr["YearCapital"].ToString()) || decimal.Parse(dr["YearCapital"].ToString()) == 0)
                            {
                                ndr[item.Key] = "总收入、利润未填写或为0";
                            }
                            else
                            {
                                // Profit as a percentage of capital without a percent sign.
                                // Example: profit 30 and capital 200 give "15.00".
                                ndr[item.Key] = ((decimal.Parse(dr["YearProfit"].ToString()) * 100) / decimal.Parse(dr["YearCapital"].ToString())).ToString("0.00");
                            }

                        }
                        else if (item.Key.Contains("isCommitCommunityPower"))
                        {
                            // Compared as text, so only the value whose string form is "2" counts
                            // as yes.
                            ndr[item.Key] = dr["isCommitCommunityPower"].ToString() == "2" ? "是" : "否";
                        }
                        else if (item.Key.Contains("isPartyWorkCover"))
                        {
                            ndr[item.Key] = dr["isPartyWorkCover"].ToString() == "3" ? "是" : "否";
                        }
                        else if (item.Key.Contains("isGetAward"))
                        {
                            ndr[item.Key] = dr["isGetAward"].ToString() == "1" ? "是" : "否";
                        }
                        else ndr[item.Key] = dr[item.Key];
                    }
                    newtable.Rows.Add(ndr);
                }
                int Columncount = List1.Count;

                int x = 2;
                foreach (DataRow ndr in newtable.Rows)
                {
                    for (int k = 0; k < Columncount; k++)
                    {

                        wcells[x, k].PutValue(ndr[k]);

                    }
                    x++;
                }
                wsheet.AutoFitColumns();
                // Same download name as TrialList; the two layouts differ only in their columns.
                string fileName = Excel.ToHexString("初审资料汇总表.xls");
                wsheet.Name = "sheet1";
                wbook.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }
        }
        /// <summary>
        /// Builds the 31-column review workbook. For each company it computes two fee totals from
        /// its project list, derives ratios and growth rates from the stored figures, and streams
        /// the result as an .xls download.
        /// </summary>
        private void TrialList()
        {
            int totalRecord = 0;
            string condition = Request.Form["condition"];
            condition = BelleRia.PublicFrame.FormatCondition(condition);

            DataTable dt1 = null;

            if (!string.IsNullOrEmpty(condition))
            {

                StringBuilder sb2 = new StringBuilder();
                List<RegisterManager.Activity.WebResourceActivityEntity> list = GetListByQuery(10000, 0, condition, out totalRecord);
                foreach (RegisterManager.Activity.WebResourceActivityEntity item in list)
                {
                    sb2.Append(item.ID.ToString() + ",");
                }
                if (sb2 == null || sb2.ToString() == "") sb2.Append("0");
                dt1 = cdiBll.GetTrialList(sb2.ToString().TrimEnd(','));
            }
            else
            {
                dt1 = cdiBll.GetTrialList("");
            }
            // Member-level labels indexed by code. Codes 0, 1 and 7 all map to the non-member
            // label, and codes of 8 or more give an empty cell.
            string[] List2 = new string[] { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "非会员单位" };
            // Qualification labels for codes 0–4; any other non-negative code gives an empty cell.
            string[] List = new string[] { "其它", "一级", "二级", "三级", "待定三级" };
            if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
            {

                DataTable newtable = new DataTable();

                // Column order matters for the merges below: six base columns (0–5), eighteen
                // indicators from TotalCapital to DonationCapital (6–23), six support columns from
                // YearCapital2 to PropertyCRate (24–29), and CompanyRemark at 30 outside any
                // merge.
                Dictionary<string, string> List1 = new Dictionary<string, string>();
                List1.Add("CompanyName", "单位名称");
                List1.Add("MemberType", "会员级别");
                List1.Add("CompanyProvince", "省份");
                List1.Add("CompanyCity", "城市");
                List1.Add("RegisterType", "企业登记注册类型");
                List1.Add("ConstructionQuality", "资质等级");
                List1.Add("TotalCapital", "总资产(万元)");
                List1.Add("ManagerProjectNum", "物业管理项目总数(个)");
                List1.Add("ManagerProjectArea", "物业管理项目总管理面积(万平方米)");
                List1.Add("CityNum", "进入城市个数(个)");
                List1.Add("YearCapital", "营业收入(万元)");
                List1.Add("YearProfit", "净利润(万元)");
                List1.Add("EmployeeNum2", "人均产值(万元)");
                List1.Add("RunCost", "营业成本率");
                List1.Add("ServCollRate", "物业服务费收缴率");
                List1.Add("RenewalRate", "物业管理项目续约率");
                List1.Add("YearCapitalRate", "营业收入增长率");
                List1.Add("ManagerProjectAreaRate", "物业项目总管理面积增长率");
                List1.Add("ReserveArea", "合同储备项目总建筑面积(万平方米)");
                List1.Add("DoctorNum", "本科及以上学历员工总数(人)");
                List1.Add("YearTaxation", "年度纳税总额(万元)");
                List1.Add("EmployeeNum", "就业岗位个数(个)");
                List1.Add("SecurityArea", "保障性住房管理面积(万平方米)");
                List1.Add("DonationCapital", "企业捐款总额(万元)");
                List1.Add("YearCapital2", "2014年总营业收入(万元)");
                List1.Add("ManagerProjectNum2", "2014年物业管理项目总数(个)");
                List1.Add("ManagerProjectArea2", "2014年物业总管理面积(万平方米)");
                List1.Add("PTCost", "2015年应收物业服务费(万元)");
                List1.Add("PHasCost", "2015年实收物业服务费(万元)");
                List1.Add("PropertyCRate", "项目清单测算物业收缴率");
                List1.Add("CompanyRemark", "备注");
                Aspose.Cells.Workbook wbook = new Aspose.Cells.Workbook();
                Aspose.Cells.Worksheet wsheet = wbook.Worksheets[0];
                wsheet.Name = "sheet1";
                Aspose.Cells.Cells wcells = wsheet.Cells;
                Aspose.Cells.Style st1 = wcells["A1"].GetStyle();
                st1.Font.Size = 15;

                wcells[0, 0].PutValue("会员基础信息");
                wcells[0, 0].SetStyle(st1);
                wcells.Merge(0, 0, 1, 6);

                wcells[0, 6].PutValue("主要指标");
                wcells[0, 6].SetStyle(st1);
                wcells.Merge(0, 6, 1, 18);

                wcells[0, 24].PutValue("支持数据");
                wcells[0, 24].SetStyle(st1);
                wcells.Merge(0, 24, 1, 6);
                wcells.SetRowHeight(0, 18);

                Aspose.Cells.Style st2 = wcells["A1"].GetStyle();
                st2.Pattern = Aspose.Cells.BackgroundType.Solid;
                st2.ForegroundColor = System.Drawing.Color.Gray;
                st2.BackgroundColor = System.Drawing.Color.Gray;
                st2.Font.Size = 13;
                st2.Font.Color = System.Drawing.Color.White;
                int j = 0;
                foreach (KeyValuePair<string, string> item in List1)
                {

                    wcells[1, j].PutValue(item.Value);
                    wcells[1, j].SetStyle(st2);
                    newtable.Columns.Add(item.Key);
                    j++;
                }
                wcells.SetRowHeight(1, 15);
              

                foreach (DataRow dr in dt1.Rows)
                {
                    DataRow ndr = newtable.NewRow();

                    double d1;
                    double d2;
                    #region 计算两年总经营收入



                    // Loads this company's projects once per row. The two fee figures d1 and d2
                    // come from this table only.
                    DataTable dt2 = developBll.GetProjectsByDevelopId(PublicFuction.CNullToStr(dr["ID"]));
                    // First window: projects whose service start lies between 15 and 3 months
                    // before now, both ends inclusive. Field<DateTime> and Field<decimal> throw on
                    // DBNull, so these columns must be filled for every project row.
                    var result1 = from c in dt2.AsEnumerable()
                                  where c.Field<DateTime>("ServStartDate") >= DateTime.Now.AddMonths(-15) && c.Field<DateTime>("ServStartDate") <= DateTime.Now.AddMonths(-3)
                                  select new ProjectEntity()
                                  {
                                      BuildArea = c.Field<decimal>("BuildArea"),
                                      ServStartDate = c.Field<DateTime>("ServStartDate"),
                                      CostStandard = c.Field<decimal>("CostStandard"),
                                      CostType = c.Field<int>("CostType"),
                                      CostPercent = c.Field<decimal>("CostPercent"),
                                      PropertyType = c.Field<int>("PropertyType"),
                                      CostPay = 0,
                                      CostNopay = 0,
                                      ContractCloseDate = c.Field<DateTime>("ContractCloseDate")
                                  };
                    // Second window: service start between 27 and 15 months before now. A start
                    // date falling exactly on the 15-month mark can satisfy both windows.
                    var result2 = from c in dt2.AsEnumerable()
                                  where c.Field<DateTime>("ServStartDate") >= DateTime.Now.AddMonths(-27) && c.Field<DateTime>("ServStartDate") <= DateTime.Now.AddMonths(-15)
                                  select new ProjectEntity()
                                  {
                                      BuildArea = c.Field<decimal>("BuildArea"),
                                      ServStartDate = c.Field<DateTime>("ServStartDate"),
                                      CostStandard = c.Field<decimal>("CostStandard"),
                                      CostType = c.Field<int>("CostType"),
                                      CostPercent = c.Field<decimal>("CostPercent"),
                                      PropertyType = c.Field<int>("PropertyType"),
                                      CostPay = 0,
                                      CostNopay = 0,
                                      ContractCloseDate = c.Field<DateTime>("ContractCloseDate")
                                  };
                    // ToList runs the deferred queries here, so DateTime.Now is read while the
                    // rows are filtered.
                    List<ProjectEntity> projectList1 = result1.ToList();
                    List<ProjectEntity> projectList2 = result2.ToList();
                    // The first argument 1 is passed to both ComputerCapital calls. The
                    // later-window result feeds the PTCost column and the earlier-window result
                    // feeds the PHasCost column.
                    d2 = PublicFuction.ComputerCapital(1, projectList2);
                    d1= PublicFuction.ComputerCapital(1, projectList1);
                    #endregion
                    foreach (KeyValuePair<string, string> item in List1)
                    {
                        if (item.Key.Contains("MemberType"))
                        {
                            // Example: MemberType 2 gives List2[2], and any code of 8 or more
                            // gives an empty cell.
                            ndr[item.Key] = PublicFuction.CNullToInt(dr["MemberType"]) < List2.Length ? List2[PublicFuction.CNullToInt(dr["MemberType"])] : "";
                        }
                        else if (item.Key.Contains("ConstructionQuality"))
                        {
                            ndr[item.Key] = PublicFuction.CNullToInt(dr["ConstructionQuality"]) < List.Length ? List[PublicFuction.CNullToInt(dr["ConstructionQuality"])] : "";
                        }
                        else if(item.Key.Contains("DoctorNum"))
                        {
                            // Counts staff with a bachelor's degree or higher by adding the three
                            // education columns.
                            ndr[item.Key] = PublicFuction.CNullToInt(dr["DoctorNum"]) + PublicFuction.CNullToInt(dr["MasterNum"]) + PublicFuction.CNullToInt(dr["CollegerNum"]);
                        }
                        else if (item.Key.Contains("EmployeeNum2"))
                        {
                            // Headcount below 1 is replaced by 1 to avoid dividing by zero.
                            // Example: capital 500 with 0 staff gives "500.00"; with 250 staff it
                            // gives "2.00".
                            int EmployeeNum = PublicFuction.CNullToInt(dr["EmployeeNum"])<1?1: PublicFuction.CNullToInt(dr["EmployeeNum"]);
                            ndr[item.Key] = (PublicFuction.CNullToDec(dr["YearCapital"])/ EmployeeNum).ToString("f2");
                        }
                        else if (item.Key.Contains("RunCost"))
                        {
                            // Cost over capital, with capital of zero or less replaced by 1.
                            // Example: cost 300 and capital 400 give "0.75".
                            decimal YearCapital2 = PublicFuction.CNullToDec(dr["YearCapital"]) <= 0 ?1: PublicFuction.CNullToDec(dr["YearCapital"]);
                            ndr[item.Key] = (PublicFuction.CNullToDec(dr["RunCost"]) / YearCapital2).ToString("f2");
                        }
                        else if (item.Key.Contains("ServCollRate"))
                        {
                            // Stored as a whole percentage and shown as a fraction. Example: 95
                            // becomes "0.95".
                            ndr[item.Key] = (PublicFuction.CNullToDec(dr["ServCollRate"]) / 100).ToString("f2");
                        }
                        else if (item.Key.Contains("RenewalRate"))
                        {
                            ndr[item.Key] = (PublicFuction.CNullToDec(dr["RenewalRate"]) / 100).ToString("f2");
                        }
                        else if (item.Key.Contains("YearCapitalRate"))
                        {
                            decimal YearCapital = PublicFuction.CNullToDec(dr["YearCapital2"]);
                            // Growth against the stored earlier figure. Example: 120 over 100
                            // gives "0.20". An earlier figure of zero or less shows "/".
                            if(YearCapital>0)ndr[item.Key] = ((PublicFuction.CNullToDec(dr["YearCapital"]) / YearCapital) - 1).ToString("f2");
                            else ndr[item.Key] = "/";
                        }
                        else if (item.Key.Contains("ManagerProjectAreaRate"))
                        {
                            decimal ManagerProjectArea = PublicFuction.CNullToDec(dr["ManagerProjectArea2"]);
                            // Same rule for managed area. Example: 90 over 100 gives "-0.10".
                            if (ManagerProjectArea>0)ndr[item.Key] = ((PublicFuction.CNullToDec(dr["ManagerProjectArea"]) / ManagerProjectArea) - 1).ToString("f2");
                            else ndr[item.Key] = "/";
                        }
                        else if (item.Key.Contains("YearCapital2"))
                        {
                            ndr[item.Key] = PublicFuction.CNullToDec(dr["YearCapital2"]).ToString("f2");
                        }
                        else if (item.Key.Contains("ManagerProjectNum2"))
                        {
                            // Formatted with two decimals even though it is a count, so 12 becomes
                            // "12.00".
                            ndr[item.Key] = PublicFuction.CNullToDec(dr["ManagerProjectNum2"]).ToString("f2");
                        }
                        else if (item.Key.Contains("ManagerProjectArea2"))
                        {
                            ndr[item.Key] = PublicFuction.CNullToDec(dr["ManagerProjectArea2"]).ToString("f2");
                        }
                        else if (item.Key.Contains("CityNum"))
                        {
                            ndr[item.Key] = PublicFuction.CNullToInt(dr["CityNum"]);
                        }
                        else if (item.Key.Contains("PTCost"))
                        {
                            ndr[item.Key] =d1.ToString("f2");
                        }
                        else if (item.Key.Contains("PHasCost"))
                        {
                            ndr[item.Key] = d2.ToString("f2");
                        }
                        else if (item.Key.Contains("PropertyCRate"))
                        {
                            // The earlier-window total divided by the later-window total, with a
                            // zero later total replaced by 1. Example: 150 over 200 gives "0.75";
                            // 30 over 0 gives "30.00".
                            ndr[item.Key] = (d2 / (d1==0?1:d1)).ToString("f2");
                        }
                        else if (item.Key.Contains("CompanyRemark"))
                        {
                            // Always left blank for the reviewer to fill in.
                            ndr[item.Key] = "";
                            
                        }
                        else ndr[item.Key] = dr[item.Key];
                    }
                    newtable.Rows.Add(ndr);
                }
                int Columncount = List1.Count;

                int x = 2;
                foreach (DataRow ndr in newtable.Rows)
                {
                    for (int k = 0; k < Columncount; k++)
                    {

                        wcells[x, k].PutValue(ndr[k]);

                    }
                    x++;
                }
                wsheet.AutoFitColumns();
                string fileName = Excel.ToHexString("初审资料汇总表.xls");
                wsheet.Name = "sheet1";
                wbook.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
                Response.End();
            }
            else
            {
                Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
            }
        }
        /// <summary>
        /// 快速输出
        /// </summary>
        /// <param name="Cons">当前form</param>
        /// <param name="dt">数据表</param>
        /// <param name="FileName">保存文件</param>
        public void ToExcelFast(System.Web.UI.HtmlControls.HtmlForm Cons, DataTable dt, string FileName)
        {
            // IndexOf returns 0 for a name starting with ".xls" and -1 when the text is absent; in
            // both cases the suffix is appended. Example: "report" becomes "report.xls".
            if (FileName.ToLower().IndexOf(".xls") <= 0) FileName = FileName + ".xls";
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet worksheet = workbook.Worksheets[0];
            worksheet.Name = "sheet1";
            Aspose.Cells.Cells cells = worksheet.Cells;//数据表对象

            int ColumnCount = dt.Columns.Count;//列数
            int RowCount = dt.Rows.Count;//行数

            Aspose.Cells.Style style = cells["A1"].GetStyle();

            style.Pattern = Aspose.Cells.BackgroundType.Solid;
            style.ForegroundColor = System.Drawing.Color.Gray;
            style.BackgroundColor = System.Drawing.Color.Gray;
            style.Font.Color = System.Drawing.Color.White;
            style.Font.Size = 13;
            // Seventeen fixed labels. Data cells are written by index: 0 sequence, 1–4 company,
            // province, city and project, 5 and 6 per-element type and area, 7 contract end, 8
            // developer, 9 person, 10 fee standard, 11 CostPercent, 12 HouseFold, 13 cost type, 14
            // committee, 15–16 award year and award.
            string[] heads = new string[]
            {
                "序号",
                "单位名称",
                "项目省份",
                "项目城市",
                "项目名称",
                 "物业类型",
                "建筑面积（万m2）" ,
                "合同截止日期",
                 "项目开发企业名称",
                   "项目负责人",
                   "物业费标准（元/m2/月）",
                   "上年度缴费率%",
                   "二手房交易均价（元/m2）",
                   "收费方式（包干制、酬金制）",
                   "业主委员会情况（已成立、筹备中、未成立）",
                  "示范项目年份","省级或市级"
            };
            //Excel表中写入表的第一行标题
            for (int i = 0; i < heads.Length; i++)
            {
                cells[0, i].PutValue(heads[i]);
                cells[0, i].SetStyle(style);
            }
            cells.SetRowHeight(0, 15);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // j1 is the next sheet row, starting below the header. n is the sequence number
                // shown in column 0.
                int j1 = 1;
                int n1 = 1;
                string Name =null;
                // Property-type labels indexed by the PropertyType attribute, codes 0–14. A larger
                // code throws IndexOutOfRangeException.
                string[] Projects = new string[] { "", "多层住宅","高层住宅","独立式住宅","写字楼", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" ,"大厦","酒店","政府办公楼","码头"};
                // Indexed by CostType (0–2) and QwnersCommittee (0–3); a code past either list's
                // end throws ArgumentOutOfRangeException.
                List<string> CostList = new List<string>() { "", "包干制", "酬金制" };
                List<string> CommitteeList = new List<string>() { "", "未成立", "已成立", "筹备中" };
                int n = 1;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];

                    string CompanyName = PublicFuction.CNullToStr(row["CompanyName"]);

                    if (i==0|| j1>0&& CompanyName != Name)
                    {
                        n1 = j1;

                    }
                    Name = CompanyName;
                    // The sequence number counts source rows, not sheet rows, so a project spread
                    // over several rows keeps one number.
                    cells[j1, 0].PutValue(n);
                    n = n + 1;
                    cells[j1, 1].PutValue(CompanyName);
                    cells[j1, 2].PutValue(PublicFuction.CNullToStr(row["Province"]));
                    cells[j1, 3].PutValue(PublicFuction.CNullToStr(row["City"]));
                    cells[j1, 4].PutValue(PublicFuction.CNullToStr(row["ProjectName"]));
                    cells[j1, 9].PutValue(PublicFuction.CNullToStr(row["ProjectPerson"]));
                  
                    string ContractCloseDate = PublicFuction.CNullToStr(row["ContractCloseDate"]);
                    // The literal text "undefined" is shown as an empty cell.
                    cells[j1, 7].PutValue(ContractCloseDate=="undefined"?"": ContractCloseDate);
                    string RewardInfoYear = PublicFuction.CNullToStr(row["RewardInfoYear"]);
                    string RewardInfo = PublicFuction.CNullToStr(row["RewardInfo"]);

                    // SonProperty must hold an XML fragment with one root element; XElement.Parse
                    // throws XmlException on empty or malformed text, and nothing here catches it.
                    // Each child element becomes one sheet row for this project.
                    XElement root = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                    IEnumerable<XElement> item = root.Elements();
                    if (item != null)
                    {
                       
                        foreach (var element in item)
                        {
                            // Attribute names are case-sensitive ("PropertyType", "buildArea",
                            // "CostStandard"). A missing attribute makes .Value throw
                            // NullReferenceException; only HouseFold is optional.
                            cells[j1, 5].PutValue(Projects[PublicFuction.CStrToInt(element.Attribute("PropertyType").Value)]);
                            cells[j1, 6].PutValue(PublicFuction.CNullToDec(element.Attribute("buildArea").Value).ToString("f2"));
                            cells[j1, 10].PutValue(PublicFuction.CNullToDec(element.Attribute("CostStandard").Value).ToString("f2"));
                            // Project-level values are written on every element row and then
                            // merged below, so the merged cell keeps the top row's value.
                            cells[j1, 8].PutValue(PublicFuction.CNullToStr(row["DevelopName"]));
                            cells[j1, 11].PutValue(PublicFuction.CNullToStr(row["CostPercent"]));
                            cells[j1, 13].PutValue(CostList[PublicFuction.CNullToInt(row["CostType"])]);
                            cells[j1, 14].PutValue(CommitteeList[PublicFuction.CNullToInt(row["QwnersCommittee"])]);
                            cells[j1, 15].PutValue(RewardInfoYear);
                            cells[j1, 16].PutValue(RewardInfo);
                            if (element.Attribute("HouseFold") != null)
                            {
                                cells[j1, 12].PutValue(element.Attribute("HouseFold").Value);
                            }
                            j1++;
                            
                        }
                        int n2 = item.Count();
                        // A project with no child elements still takes one row, so its company and
                        // project cells are not overwritten by the next project.
                        if (n2 == 0) j1++;

                        // Merges the project-level columns vertically across the project's rows,
                        // leaving the per-element columns 5, 6, 10 and 12 separate. Example:
                        // starting at row 4 with three elements, rows 4–6 are written, j1 becomes
                        // 7, n3 is 7 − 3 = 4, and rows 4–6 are merged.
                        if (n2 > 1)
                        {
                            int n3 = j1 - n2;


                            
                                
                                    cells.Merge(n3, 0, n2, 1);
                                    cells.Merge(n3, 1, n2, 1);
                                    cells.Merge(n3, 2, n2, 1);
                                    cells.Merge(n3, 3, n2, 1);
                                    cells.Merge(n3, 4, n2, 1);
                                    cells.Merge(n3, 7, n2, 1);
                                    cells.Merge(n3, 8, n2, 1);
                                    cells.Merge(n3, 9, n2, 1);
                                    cells.Merge(n3, 11, n2, 1);
                                    cells.Merge(n3, 13, n2, 1);
                                    cells.Merge(n3, 14, n2, 1);
                                    cells.Merge(n3, 15, n2, 1);
                                    cells.Merge(n3, 16, n2, 1);
                        }
                    }
                        
                    
                  

                   
                }

                
               
            }
            worksheet.AutoFitColumns();

            FileName = Excel.ToHexString(FileName);
            worksheet.Name = "sheet1";
            // Writes the workbook into the current response but does not end it; the downlist
            // branch calls Response.End afterwards.
            workbook.Save(FileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
            
        }
        /// <summary>
        /// 导出报告
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string ProjectChangeList(string condition)
        {
            // Returns the IDs of every activity matching the condition, up to 99999 rows, joined
            // with commas. Example: "15,9,3"; it returns an empty string when nothing matches.
            int totalRecord = 0;
            condition = BelleRia.PublicFrame.FormatCondition(condition);
            DataTable list = bllWebResourceActivity.GetByQuery(99999, 0, condition, "", out totalRecord);
            string Ids = "";
            foreach (DataRow dr in list.Rows)
            {

                Ids = Ids + dr["ID"] + ",";
            }

            return Ids.TrimEnd(',');
        }
        /// <summary>
        /// 差异导出修改
        /// </summary>
        /// <param name="PCID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Import(long PCID)
        {
            // Slot order must follow the names in cList[0]: ConstructionQuality uses 0, Relation
            // 1, MemberType 2 and CompanyRange 3. Slots 4 and 5 serve GetSFrequency and
            // GetSfContent; slots 6 and 7 are filled but no lookup shown here selects them.
            List[0] = new string[] { "", "一级", "二级", "三级" };
            List[1] = new string[] { "", "隶属", "合作", "无关系" };
            // Eight member-level labels for the Word export, where codes 0, 1 and 7 give the
            // non-member label. This is a shorter table than the 13-entry one in the main Excel
            // export.
            List[2] = new string[] { "非会员单位", "非会员单位", "会员单位", "副会长单位", "副秘书长单位", "理事单位", "常务理事单位", "非会员单位" };
            List[3] = new string[] { "否", "是", "否" };
            List[4] = new string[] { "", "每年", "每半年", "每季度", "其它" };
            // Code 10 is the entry GetSfContent extends with the free-text "other" value.
            List[5] = new string[] { "", "总体服务", "客户服务", "秩序维护服务", "保洁服务", "维修服务", "绿化养护服务", "便民服务", "企业品牌", "社区文化活动", "其它服务" };
            List[6] = new string[] { "", "物业服务特色企业", "管理突出贡献企业", "商业模式创新企业", "履行社会责任优秀企业", "绿色节能示范企业", "最具成长性企业", "最佳顾问咨询企业" };
            List[7] = new string[] { "", "住宅物业", "别墅物业", "办公物业", "工业园区物业", "学校物业", "医院物业", "商业物业", "公众物业" };
            // Position in this list is the List slot used by GetDiffList. Example: MemberType is
            // third, so index 2 selects List[2].
            cList[0] = ",ConstructionQuality,Relation,MemberType,CompanyRange,";

            // Columns in this set are compared numerically by GetDiffSum, which marks rises and
            // falls with colours and arrows.
            cList[1] = ",EmployeeNum,EmployeeAWage,PropertyManagerNum,PropertyManagerAWage,RunManagerNum,RunManagerAWage,TopManagerNum,TopManagerAWage,ManageDirectorNum,ManageDirectorAWage,ManagerNum,ManagerAWage,OperatorNum,OperatorAWage,MaintainNum,MaintainAWage,OrderManageNum,OrderManageAWage,CleanerNum,CleanerAWage,GreenerNum,GreenerAWage,OtherWorkerNum,OtherWorkerAWage,DoctorNum,MasterNum,CollegerNum,JuniorCollegeNum,SecondaryNum,UnderHighSchoolNum,ManagerProjectNum,ManagerProjectArea,HouseProjectNum,HouseProjectArea,MutipleFloorArea,HighFloorArea,OneFloorArea,OfficeNum,OfficeArea,IndustryNum,IndustryArea,OtherProjectNum,OtherProjectArea,SchoolNum,SchoolArea,HospitalNum,HospitalArea,BusinessNum,BusinessArea,ArenaNum,ArenaArea,OtherNum,OtherArea,ConsultantNum,ConsultantArea,DemonstrationNum,DemonstrationCountryNum,DemonstrationProvinceNum,SecurityNum,SecurityArea,OutMaintainNum,OutMaintainArea,OutMaintainerNum,OutOrderManageNum,OutOrderManageArea,OutOrderManagerNum,OutCleanNum,OutCleanArea,OutCleanerNum,OutGreenNum,OutGreenArea,OutGreenerNum,RegisteredCapital,TotalCapital,YearCapital,ManageCapital,RunCapital,MaintainCapital,OtherCapital,RunCost,PersonnelCost,PersonnelShareCost,GreenCost,SanitationCost,OrderCost,OrderShareCost,OfficeCost,OtherCost,TotalProfit,YearProfit,YearTaxation,SatisfiedScore,SatisfiedSample,";


            // The string below is returned once DownRecommen comes back. When DownRecommen fails
            // it ends the response itself, so nothing after it runs.
            DownRecommen(PCID);
            return "({ErrCode:" + 1 + "})";
        }
        //用Aspose组件导出word
        private void DownRecommen(long PCID)
        {

            // RegType 1 or 6 selects the alternative template; both are read from the upload
            // folder relative to this page.
            string fileDir = Server.MapPath("../upload/DevelopInfoChange/DevelopInfoChangeTemplate.docx");
            if (RegType == 1 || RegType == 6)
            {
                fileDir = Server.MapPath("../upload/DevelopInfoChange/DevelopInfoChangeTemplate_norsalix.docx");
            }
            // Timestamp name used only when no current record is found; otherwise the company name
            // replaces it.
            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
            Curdt = developBll.GetCompanyDeveloperInfo(PCID.ToString());
            if (Curdt != null && Curdt.Rows.Count > 0)
            {
                string MemberIDStr = Curdt.Rows[0]["MemberID"].ToString();
                // Both queries take the same member's records with status above 1. dt1 orders
                // lower IDs descending and dt2 orders higher IDs ascending, so row 0 is the
                // nearest neighbour on each side. Example: PCID 50 with records 30, 42 and 61
                // gives dt1 row 0 = 42 and dt2 row 0 = 61.
                dt1 = developBll.GetTopComDeveloperInfo(" and MemberID=" + MemberIDStr + " and status>1 and WebResourceActivityID<"+PCID+" order by WebResourceActivityID desc ");
                dt2 = developBll.GetTopComDeveloperInfo(" and MemberID=" + MemberIDStr + " and status>1 and WebResourceActivityID>" + PCID + " order by WebResourceActivityID asc ");

                // Characters that are invalid in file names, plus backslash, are removed by
                // splitting on them and joining with "_". Example: "A/B" becomes "A_B.docx". A
                // later export for the same company name writes to the same path.
                fileName = string.Join("_", (Curdt.Rows[0]["CompanyName"] + "").Split(Path.GetInvalidFileNameChars().Concat(new[] { '\\' }).ToArray())) + ".docx";
            }
            // Any failure from here to the save, including a null Curdt when no record was found,
            // is logged, shown to the user as an alert with the exception message, and ends the
            // response.
            try
            {
                Document doc = new Document(fileDir);

                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);

                #region MyRegion
                // Each column of the current record is matched to template bookmarks named with
                // the column name plus "1" (previous), "2" (current) or "3" (next). MoveToBookmark
                // returns false when a bookmark is absent, and that slot is then skipped.
                foreach (DataColumn dc in Curdt.Columns)
                {
                    var name = dc.ColumnName;
                    if (cList[0].Contains("," + name + ","))
                    {
                        // Finds the column's position in cList[0] to pick its List slot. Example:
                        // "MemberType" splits into four names and the loop stops with index 2.
                        var str = cList[0].Trim(',').Split(',');
                        int index = -1;
                        foreach (var item in str)
                        {
                            index++;
                            if (item == name)
                            {
                                break;
                            }
                        }



                        var foundCurrent = builder.MoveToBookmark(name + "2");
                        if (foundCurrent && Curdt!=null && Curdt.Rows.Count>0)
                        {

                            // For this fixed set of column names the current slot shows a dash
                            // instead of a value. The same list is repeated in each branch and in
                            // the GetDiff helpers.
                            if (name == "CompanyProvince" || name == "CompanyCity" || name == "RegisteredCapital" || name == "NewProvNum" || name == "NewCityNum" || name == "Fax" || name == "ConstructionQuality" || name == "Telephone" || name == "DemonstrationCountryNum" || name == "RegisteredCapital" || name == "SatisfiedFrequency" || name == "SatisfiedFrequency")
                            {
                                builder.Write("—");
                            }
                            else
                            {
                                GetDiffList(2, name, index, builder);
                            }
                        }
                        // The previous slot is written without colour, because GetDiffList(1) does
                        // no comparison; profit-tax shows a dash.
                        var foundPrevious = builder.MoveToBookmark(name + "1");
                        if (foundPrevious && dt1 != null && dt1.Rows.Count > 0)
                        {
                            if (name == "YProfitTaxation") builder.Write("—"); else GetDiffList(1, name, index, builder);
                        }
                        // The next slot is coloured blue by GetDiffList when its code differs from
                        // the current record.
                        var foundNext = builder.MoveToBookmark(name + "3");
                        if (foundNext && dt2 != null && dt2.Rows.Count > 0)
                        {
                            GetDiffList(3, name, index, builder);
                        }

                    }
                    else if (cList[1].Contains("," + name + ","))
                    {
                        // Numeric columns: the current value is compared with the previous record
                        // and the next value with the current record inside GetDiffSum.
                        var foundCurrent = builder.MoveToBookmark(name + "2");
                        if (foundCurrent && Curdt != null && Curdt.Rows.Count > 0)
                        {

                            if (name == "CompanyProvince" || name == "CompanyCity" || name == "RegisteredCapital" || name == "NewProvNum" || name == "NewCityNum" || name == "Fax" || name == "ConstructionQuality" || name == "Telephone" || name == "DemonstrationCountryNum" || name == "RegisteredCapital" || name == "SatisfiedFrequency" || name == "SatisfiedFrequency")
                            {
                                builder.Write("—");
                            }
                            else GetDiffSum(true, name, builder);

                        }
                        var foundPrevious = builder.MoveToBookmark(name + "1");
                        if (foundPrevious && dt1 != null && dt1.Rows.Count > 0)
                        {
                            // The previous slot shows the plain value through GetValue with no
                            // comparison.
                            if (name == "YProfitTaxation") builder.Write("—"); else builder.Write(GetValue(name, dt1));
                        }
                        var foundNext = builder.MoveToBookmark(name + "3");
                        if (foundNext && dt2 != null && dt2.Rows.Count > 0)
                        {
                            GetDiffSum(false, name, builder);
                        }
                    }
                    else
                    {
                        // Every other column is treated as text: GetDiffStr marks differences in
                        // blue.
                        var foundCurrent = builder.MoveToBookmark(name + "2");
                        if (foundCurrent && Curdt != null && Curdt.Rows.Count > 0)
                        {
                            // CreateDate is shown only as its four-digit year followed by the year
                            // suffix, in all three slots.
                            if (name == "CreateDate") builder.Write(PublicFuction.CNullToDate(Curdt.Rows[0]["CreateDate"]).ToString("yyyy") + "年度"); else
                            {
                                if (name == "CompanyProvince" || name == "CompanyCity" || name == "RegisteredCapital" || name == "NewProvNum" || name == "NewCityNum" || name == "Fax" || name == "ConstructionQuality" || name == "Telephone" || name == "DemonstrationCountryNum" || name == "RegisteredCapital" || name == "SatisfiedFrequency" || name == "SatisfiedFrequency")
                                {
                                    builder.Write("—");
                                }
                                else
                                {
                                    GetDiffStr(true, name, builder);
                                }

                            }

                        }
                        var foundPrevious = builder.MoveToBookmark(name + "1");
                        if (foundPrevious && dt1 != null && dt1.Rows.Count > 0)
                        {
                            if (name == "CreateDate") builder.Write(PublicFuction.CNullToDate(dt1.Rows[0]["CreateDate"]).ToString("yyyy") + "年度"); else
                            {
                                if (name == "YProfitTaxation") builder.Write("—"); else builder.Write(GetValue(name, dt1));
                            }
                        }
                        var foundNext = builder.MoveToBookmark(name + "3");
                        if (foundNext && dt2 != null && dt2.Rows.Count > 0)
                        {
                            if (name == "CreateDate") builder.Write(PublicFuction.CNullToDate(dt2.Rows[0]["CreateDate"]).ToString("yyyy") + "年度"); else GetDiffStr(false, name, builder);
                        }

                    }
                }
                #endregion



                // The output folder sits under the application root and is created on first use;
                // the template folder is resolved relative to this page instead.
                string path = Server.MapPath("~") + "\\upload\\DevelopInfoChange\\";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                doc.Save(path + fileName);
            }
            catch (Exception ex)
            {
                // Logs through DBLogger and puts the exception message into an alert script;
                // Response.End stops the request, so the return below is not reached.
                new DBLogger().LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
                return;
            }
        }
        /// <summary>
        /// 对比显示差异 String
        /// </summary>
        /// <param name="b"></param>
        /// <param name="Column"></param>
        /// <param name="builder"></param>
        public void GetDiffStr(bool b, string Column, Aspose.Words.DocumentBuilder builder)
        {
            // b = true writes the current value and turns the builder font blue when it differs
            // from the previous record; b = false writes the next record's value and turns it blue
            // when it differs from the current one. Values are compared as strings.
            if (b)
            {
                if (Column == "CompanyProvince" || Column == "CompanyCity" || Column == "RegisteredCapital" || Column == "NewProvNum" || Column == "NewCityNum" || Column == "Fax" || Column == "ConstructionQuality" || Column == "Telephone" || Column == "DemonstrationCountryNum" || Column == "RegisteredCapital" || Column == "SatisfiedFrequency" || Column == "SatisfiedFrequency")
                {
                    builder.Write("—");
                }
                else if (dt1 != null && dt1.Rows.Count > 0 && dt1.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString()) builder.Font.Color = System.Drawing.Color.Blue;
                builder.Write(GetValue(Column, Curdt));
            }
            else
            {
                // For the next slot the comparison baseline is the current record, not the
                // previous one.
                if (dt2 != null && dt2.Rows.Count > 0 && dt2.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString()) builder.Font.Color = System.Drawing.Color.Blue;
                builder.Write(GetValue(Column, dt2));
            }
        }
        /// <summary>
        /// 对比显示差异 List
        /// </summary>
        /// <param name="b"></param>
        /// <param name="Column"></param>
        /// <param name="len"></param>
        /// <param name="builder"></param>
        public void GetDiffList(int b, string Column, int len, Aspose.Words.DocumentBuilder builder)
        {

            // b selects the slot: 2 is current, 3 is next, and any other value is previous. len is
            // the List slot found from cList[0]. A code past the end of that slot throws
            // IndexOutOfRangeException, which DownRecommen catches.
            if (b==2)
            {
                if(Column == "")if (dt1 != null && dt1.Rows.Count > 0 && dt1.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString()) builder.Font.Color = System.Drawing.Color.Blue;

                if (Column == "CompanyProvince" || Column == "CompanyCity" || Column == "RegisteredCapital" || Column == "NewProvNum" || Column == "NewCityNum" || Column == "Fax" || Column == "ConstructionQuality" || Column == "Telephone" || Column == "DemonstrationCountryNum" || Column == "RegisteredCapital" || Column == "SatisfiedFrequency" || Column == "SatisfiedFrequency")
                {
                    builder.Write("—");
                }
                else
                {
                    // Example: MemberType 3 with len 2 writes List[2][3].
                    builder.Write(List[len][PublicFuction.CNullToInt(Curdt.Rows[0][Column])]);
                }
            }
            else if (b == 3)
            {
                // The next slot is blue when its raw value differs, as text, from the current
                // record's value.
                if (dt2!=null && dt2.Rows.Count>0&& dt2.Rows[0][Column].ToString() != Curdt.Rows[0][Column].ToString()) builder.Font.Color = System.Drawing.Color.Blue;

                builder.Write(List[len][PublicFuction.CNullToInt(dt2.Rows[0][Column])]);
            }
            else
            {

                 if (Column == "YProfitTaxation")
                {
                    builder.Write("—");
                }

                else builder.Write(List[len][PublicFuction.CNullToInt(dt1.Rows[0][Column])]);

            }

        }
        /// <summary>
        /// 对比显示差异 数字
        /// </summary>
        /// <param name="b"></param>
        /// <param name="Column"></param>
        /// <param name="builder"></param>
        public void GetDiffSum(bool b, string Column, Aspose.Words.DocumentBuilder builder)
        {
            // Columns shown as a dash instead of a number. The list repeats the same names as the
            // checks in DownRecommen.
            string[] strList = new string[] { "CompanyProvince", "CompanyCity", "RegisteredCapital", "NewProvNum", "NewCityNum", "Fax", "ConstructionQuality", "Telephone", "DemonstrationCountryNum", "RegisteredCapital", "SatisfiedFrequency", "SatisfiedFrequency" };
            if (b)
            {
                // Previous larger than current means a fall: green text with a down arrow.
                // Example: previous 120 and current 100 write "100↓" in green.
                if (dt1 != null && dt1.Rows.Count > 0 && PublicFuction.CNullToDec(dt1.Rows[0][Column]) > PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Green;
                    builder.Write(strList.Contains(Column) ? "—" : (PublicFuction.CNullToDec(GetValue(Column, Curdt)) + "↓"));
                }

                else if (dt1 != null && dt1.Rows.Count > 0 && PublicFuction.CNullToDec(dt1.Rows[0][Column]) < PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    // Previous smaller than current means a rise: red text with an up arrow. Equal
                    // values, or no previous record, print the plain number.
                    builder.Font.Color = System.Drawing.Color.Red;
                    builder.Write(strList.Contains(Column) ? "—" : (PublicFuction.CNullToDec(GetValue(Column, Curdt)) + "↑"));
                }

                else builder.Write(strList.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, Curdt)) + "");

            }
            else
            {
                // Next compared with current: a higher next value is red with an up arrow.
                // Example: current 100 and next 130 write "130↑" in red.
                if (dt2 != null && dt2.Rows.Count > 0 && PublicFuction.CNullToDec(dt2.Rows[0][Column]) > PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Red;
                    builder.Write(strList.Contains(Column) ? "—" : (PublicFuction.CNullToDec(GetValue(Column, dt2)) + "↑"));
                }
                else if (dt2 != null && dt2.Rows.Count > 0 && PublicFuction.CNullToDec(dt2.Rows[0][Column]) < PublicFuction.CNullToDec(Curdt.Rows[0][Column]))
                {
                    builder.Font.Color = System.Drawing.Color.Green;
                    builder.Write(strList.Contains(Column) ? "—" : (PublicFuction.CNullToDec(GetValue(Column, dt2)) + "↓"));
                }
                else
                {
                    builder.Write(strList.Contains(Column) ? "—" : PublicFuction.CNullToDec(GetValue(Column, dt2)) + "");

                }


            }

        }
        /// <summary>
        /// 取得最新值
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetValue(string Column, DataTable dt)
        {
            // Reads only row 0 of the given table. Three columns are turned into labels using the
            // free-text "other" column alongside them; every other column is returned as text.
            string newstr = PublicFuction.CNullToStr(dt.Rows[0][Column]);
            string strout = "";
            switch (Column)
            {
                case "SatisfiedContent":
                    strout = GetSfContent(newstr, PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedContentOther"]));
                    break;
                case "EvaluatOrganization":
                    strout = GetEOV(newstr, PublicFuction.CNullToStr(dt.Rows[0]["EvaluatOrganizationOther"]));
                    break;
                case "SatisfiedFrequency":
                    strout = GetSFrequency(newstr, PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedFrequencyOther"]));
                    break;
                default:
                    strout = newstr;
                    break;
            }

            return strout;
        }
        /// <summary>
        /// SatisfiedContent
        /// </summary>
        /// <param name="val"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public string GetSfContent(string val, string other)
        {
            // Each comma-separated code is turned into its List[5] label and followed by a
            // full-width comma. Code "10" also gets the other-text. Example: "1,10" with "X"
            // becomes "总体服务，其它服务：X".
            string str = "";
            foreach (var vall in val.Split(','))
            {
                str = str + List[5][PublicFuction.CNullToInt(vall)] + "，";
                if (vall == "10")
                    str = str.TrimEnd('，') + "：" + other + "，";
            }


            // Removes the trailing full-width comma left by the last item.
            return str.TrimEnd('，');
        }
        /// <summary>
        ///  SatisfiedFrequency
        /// </summary>
        /// <param name="val"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public string GetSFrequency(string val, string other)
        {
            string str = "";
            // The code indexes List[4] directly, so a code of 5 or more throws. Code 4 also
            // appends the other-text. Example: "2" gives "每半年".
            int n = PublicFuction.CNullToInt(val);
            str = List[4][n];
            if (n == 4) str = str + "：" + other;

            return str;
        }
        /// <summary>
        /// EvaluatOrganization
        /// </summary>
        /// <param name="val"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public string GetEOV(string val, string other)
        {
            string str = "";
            // Codes 1–3 select a fixed label; codes 2 and 3 append the other-text. Any other value
            // gives an empty string.
            if (val == "1") str = "企业内部管理部门";
            else if (val == "2") str = "两者相结合方式：" + other;
            else if (val == "3") str = "第三方测评机构：" + other;


            return str;
        }
        #region grid
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // Defaults to 20 rows per page and converts the client's 1-based page number to
            // 0-based. Example: page 3 becomes 2, and page 0 or below becomes 0.
            pageSize = pageSize > 0 ? pageSize : 20;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int totalRecord = 0;
            condition = BelleRia.PublicFrame.FormatCondition(condition);
            // RegType 5 narrows the listing to type 1 activities by appending to the condition.
            if (RegType == 5)
            {
                condition+=" and typeid=1";
            }
            List<RegisterManager.Activity.WebResourceActivityEntity> source = GetListByQuery(pageSize, currentPage, condition, out totalRecord);
            StringBuilder returnString = new StringBuilder();
            // XML envelope read by the client grid. CurrentPage is reported 0-based, as used in
            // the query.
            returnString.AppendLine("<TABLE>");
            returnString.AppendLine("     <Count>" + totalRecord + "</Count>");
            returnString.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            returnString.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int rowIndex = 0;
            foreach (RegisterManager.Activity.WebResourceActivityEntity sr in source)
            {
                rowIndex++;
                // Status 2–4 rows open in mode 1 on double-click, status 5 and above open in mode
                // 2, and lower statuses get no handler.
                if (sr.status > 1 && sr.status < 5)
                {
                    returnString.AppendLine("     <Item ONDBLCLICK=\"WebResourceActivityList.Grid.RowDBLClick('" + sr.ID + "',1)\">");
                }
                else if (sr.status >= 5)
                {
                    returnString.AppendLine("     <Item ONDBLCLICK=\"WebResourceActivityList.Grid.RowDBLClick('" + sr.ID + "',2)\">");
                }
                else
                {
                    returnString.AppendLine("     <Item>");
                }



                returnString.AppendLine("         <chk CLASS=\"Col0\">");
                // The checkbox value has the form "ID|TypeID", which is exactly the format Delete
                // splits.
                returnString.AppendLine("             <![CDATA[\n<input type=checkbox   value='" + sr.ID + "|" + sr.TypeID + "' ID=\"cbxId" + sr.ID + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                returnString.AppendLine("         </chk>");

                returnString.AppendLine("         <ID CLASS=\"Col0\">");
                // Running row number across pages. Example: 20 rows per page, page index 2, first
                // row gives 41.
                returnString.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + rowIndex) + "\n]]>");
                returnString.AppendLine("         </ID>");

                returnString.AppendLine("         <ResourceID CLASS=\"ColL\">");
                // Titles and member names are HTML-encoded before being placed in the CDATA block.
                returnString.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(sr.ResourceTitle) + "\n]]>");
                returnString.AppendLine("         </ResourceID>");

                returnString.AppendLine("         <MemberID CLASS=\"ColL\">");
                returnString.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(sr.MemberName) + "\n]]>");
                returnString.AppendLine("         </MemberID>");

                returnString.AppendLine("         <status CLASS=\"ColC\">");
                returnString.AppendLine("             <![CDATA[\n" + GetStatusName(sr.status) + "\n]]>");
                returnString.AppendLine("         </status>");

                returnString.AppendLine("         <CreateDate CLASS=\"ColL\">");
                returnString.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(sr.CreateDate, "yyyy-MM-dd") + "\n]]>");
                returnString.AppendLine("         </CreateDate>");

                returnString.AppendLine("         <CheckerUserID CLASS=\"ColL\">");
                returnString.AppendLine("             <![CDATA[\n" + sr.CheckerUserName + "\n]]>");
                returnString.AppendLine("         </CheckerUserID>");

                returnString.AppendLine("         <CheckerDate CLASS=\"ColL\">");
                // Dates follow the same status gates as the Excel export: first-check date above
                // 2, final-check date above 4.
                if (sr.status > 2)
                {
                    returnString.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(sr.CheckerDate, "yyyy-MM-dd") + "\n]]>");
                }
                returnString.AppendLine("         </CheckerDate>");

                returnString.AppendLine("         <EndCheckerUserID CLASS=\"ColL\">");
                returnString.AppendLine("             <![CDATA[\n" + sr.EndCheckerUserName + "\n]]>");
                returnString.AppendLine("         </EndCheckerUserID>");

                returnString.AppendLine("         <EndCheckerDate CLASS=\"ColL\">");
                if (sr.status > 4)
                {
                    returnString.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(sr.EndCheckerDate, "yyyy-MM-dd") + "\n]]>");
                }
                returnString.AppendLine("         </EndCheckerDate>");
                returnString.AppendLine("         <op CLASS=\"ColC\">");
                // Status 2–4 offers the first review, with a second review link only at status 3.
                // Status 5 and above offers the second review only. Every row gets the difference
                // and edit links.
                if (sr.status > 1 && sr.status < 5)
                {
                    returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoAudit(" + sr.ID + ",1)'>初审</a>\n]]>");
                    if (sr.status == 3)
                    {
                        returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoAudit(" + sr.ID + ",2)'>资料审核</a>\n]]>");
                    }
                }
                else if (sr.status >= 5)
                {
                    returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoAudit(" + sr.ID + ",2)'>资料审核</a>\n]]>");
                }
                returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoProjectChange(" + sr.ID + ")'>差异</a>\n]]>");
                returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoEdit(" + sr.ID + "," + sr.TypeID  + ")'>修改</a>\n]]>");
                // Only type 1 activities get the export link.
                if (sr.TypeID == 1)
                {
                    returnString.AppendLine("             <![CDATA[\n<a href='#' onclick='WebResourceActivityList.Grid.GoPrint(" + sr.ID + ")'>导出</a>\n]]>");
                }
                returnString.AppendLine("         </op>");
                returnString.AppendLine("     </Item>");
            }
            returnString.AppendLine("</TABLE>");
            // The whole XML string is passed through JScript escape before it is returned to the
            // client.
            return GlobalObject.escape(returnString.ToString());
        }
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(string ids)
        {
            // Each entry must have the form "ID|TypeID"; an entry without "|" throws
            // IndexOutOfRangeException. IDs are grouped by type. Example: "5|1,8|2,9|1" becomes
            // {"1": "5,9", "2": "8"} after trimming.
            string[] listarry = ids.Split(',');
            string[] listinfo = null;
            Dictionary<string, string> list = new Dictionary<string, string>();
            if (listarry != null && listarry.Length > 0)
            {
                foreach (string item in listarry)
                {
                    listinfo = item.Split('|');
                    if (list.Keys.Contains(listinfo[1]))
                    {
                        list[listinfo[1]] += listinfo[0] + ",";
                    }
                    else
                    {
                        list[listinfo[1]] = listinfo[0] + ",";
                    }
                }
            }

            ReturnCode returnValue = new ReturnCode();

            // Each type key is sent to its own data object. Only the result of the last group
            // processed is returned, because each call overwrites returnValue.
            foreach (KeyValuePair<string, string> kvp in list)
            {
                string ids2=kvp.Value.TrimEnd(',');
                switch (kvp.Key)
                {
                    case "1":
                        returnValue = new RegisterManager.Activity.CompanyDeveloperInfo().del(ids2);
                        break;
                    case "2":
                        returnValue = new RegisterManager.Activity.ActivityBase("Register_AdvancedCommunity").Delete(ids2);
                        break;
                    case "3":
                        returnValue = new RegisterManager.Activity.ActivityBase("Register_AdvancedGarden").Delete(ids2);
                        break;

                    case "4":
                        returnValue = new RegisterManager.Activity.ActivityBase("Register_AdvancedManager").Delete(ids2);
                        break;
                    case "5":
                        returnValue = new RegisterManager.Activity.ActivityBase("Register_AdvancedServicer").Delete(ids2);
                        break;
                    case "6":
                        returnValue = new RegisterManager.Activity.IntegrityActivity("Register_IntegrityActivity").Delete(ids2);
                        break;
                    case "7":
                        returnValue = new RegisterManager.Activity.ThemeActivity("Register_ThemeActivity").Delete(ids2);
                        break;
                    default:
                        // Any type key other than 1–7 goes to DeleteAll.
                        returnValue = new RegisterManager.Activity.ThemeActivity("Register_ThemeActivity").DeleteAll(ids2);
                        break;
                }
            }
            return GlobalObject.escape(JsonConvert.SerializeObject(returnValue));
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Pass(string ids,long userID)
        {
            // The userID argument is replaced by the session's UserID, so the client value is
            // never used. Pass sets audit state 3 with a fixed remark.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            ReturnCode value = bllWebResourceActivity.Audit( ids, 3, "通过", userID);
            return GlobalObject.escape(JsonConvert.SerializeObject(value));
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string NoPass(string ids, string rmk,long userID)
        {
            // Same as Pass, but with audit state 4 and the caller's remark text.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            ReturnCode value = bllWebResourceActivity.Audit( ids, 4, rmk, userID);
            return GlobalObject.escape(JsonConvert.SerializeObject(value));
        }

        #endregion
        public List<RegisterManager.Activity.WebResourceActivityEntity> GetListByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Fixes the sort to A.ID descending for every caller, so the exports' 10000-row cap
            // keeps the highest IDs.
            List<RegisterManager.Activity.WebResourceActivityEntity> list = bllWebResourceActivity.GetListByQuery( pageSize, currentPage, condition, " A.ID desc", out totalCount);
            return list;
        }
        public static string GetStatusName(byte status)
        {
            // Codes 1–6 have their own labels; 0 and any other value fall back to the same label
            // as code 1.
            switch (status)
            {
                case 1:
                    return "未上报";

                case 2:
                    return "已上报待初审";

                case 3:
                    return "待资料审核";

                case 4:
                    return "初审未通过"; 

                case 5:
                    return "审核通过"; 

                case 6:
                    return "资料审核未通过"; 
                default:
                    return "未上报";
            }
        }
    }
}
