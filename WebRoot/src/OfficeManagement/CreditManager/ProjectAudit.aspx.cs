/*
 * Serves a page for listing and editing the projects filed under one developer-info record, and
 * answers Ajax calls on the same URL selected by the "method" query value. OnInit takes the user
 * ID from the member session ("WEBUserID") or else the internal session ("UserID"), and rejects an
 * unauthenticated save with a JSON code 444. Page_Load handles each Ajax method by writing its own
 * response and ending the request. Otherwise it loads the provinces, the record named by
 * "developId", its area totals and its project rows into public fields that the markup reads.
 * GetProjects builds the HTML table bodies that the page and several Ajax methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Data;
using BelleRia;
using BelleRia.Base;

using RegisterManager.Activity;

namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class ProjectAudit : BasePage
    {
        /// <summary>
        /// Set from the "jumptype" query value; the value "web" lets a request without an internal
        /// session skip the checks in OnInit.
        /// </summary>
        public string jumptype = "";
        /// <summary>
        /// The member session ID takes precedence over the internal session ID; the field stays
        /// empty when neither is present.
        /// </summary>
        public string userID = "";

        private CompanyDeveloperInfo developBll = new global::RegisterManager.Activity.CompanyDeveloperInfo();//资源数据(原活动)Bll
        public DataTable proTable = null;//省份表
        protected DataRow row;
        /// <summary>
        /// Receives the project table markup from GetProjects when a developId is routed in.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();//动态行内容
        /// <summary>
        /// Holds a ten-number array literal of area totals, filled in Page_Load.
        /// </summary>
        public StringBuilder typeValueBuilder = new StringBuilder();//物业初始化面积
        public StringBuilder ErrorBuilder = new StringBuilder();
        public bool isAdmin = false;
        public string webResourceActivityID;
        public string resourceID;
        public string comPro;
        public string comCity;
        

        public string type = "";

        /// <summary>
        /// For any method other than "save", base.OnInit runs only when there is no internal
        /// session and jumptype is not "web". For "save" base.OnInit is never called; instead the
        /// request ends with JSON code 444 and id -1 if neither session key is present.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"];
                Session["UserID"] = Request.QueryString["UserID"].ToString();
            }
            if (method != "save")
            {
                if (Session["UserID"] == null && jumptype != "web")
                    base.OnInit(e);
            }
            else if (Session["WEBUserID"] == null && Session["UserID"] == null && jumptype != "web")
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                Response.End();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {


            
            // Each Ajax branch below ends with Response.End, which stops the request, so only one
            // branch produces output. Calls that match no branch, and "setapplygood", go on to the
            // page rendering code from the provinces lookup onward.
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];//资源数据ID，由活动页面路由过来

            string value = Request.QueryString["value"];
            jumptype = Request.QueryString["jumptype"];

            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();//会员界面ID传来
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();//内部ID管理层登录ID
            }
            if (!string.IsNullOrEmpty(Request.QueryString["type"]))
                type = Request.QueryString["type"];
         
            

          

            //=====Ajax方法

            //会员只能修改、删除本公司申报的项目（申报信息由该会员创建，同下面打开申报时的判断）
            bool otherCompanyProject = false;
            // The ownership check applies only to members, meaning a member session with no
            // internal session. The id may hold several project IDs separated by commas, because
            // the query hands it to f_splitstr with ','.
            if ((method == "save" || method == "del") && !string.IsNullOrEmpty(id) && Session["WEBUserID"] != null && Session["UserID"] == null)
            {
                ParameterList owner = new ParameterList();
                owner.addParameter("@IDs", SqlDbType.NVarChar, -1, id);
                DataTable dtOwner = new DataTable();
                DataSource.Query("select D.CreateUserID from Register_CompanyProject P inner join Register_CompanyDeveloperInfo D on D.ID=P.developId where CAST(P.ID AS nvarchar(20)) in (select LTRIM(RTRIM(F1)) from f_splitstr(@IDs, ','))", owner, dtOwner);
                // One project whose developer record was created by another member flags the whole
                // request. For example, ids "5,9" where only 9 belongs to someone else are
                // rejected together.
                otherCompanyProject = dtOwner.Select().Any(r => PublicFuction.CNullToStr(r["CreateUserID"]) != Session["WEBUserID"].ToString());
            }

            if (otherCompanyProject)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = -1, summary = "你没有操作的权限！", id = "-1" }));
                Response.End();
            }
            else if (method == "getCity")//取市
            {
                // Returns the cities of the posted areaCode as bare option tags, AreaCode as the
                // value and AreaName as the text, for the client to insert into a select. An empty
                // or null table yields an empty string.
                string areaCode = Request.Form["areaCode"];
                DataTable cityTable = developBll.GetCitys2(areaCode);
                StringBuilder optionBuss = new StringBuilder("");
                if (cityTable != null && cityTable.Rows != null)
                {
                    foreach (DataRow row in cityTable.Rows)
                    {
                        optionBuss.AppendFormat("<option value='{0}'>{1}</option>", row["AreaCode"], row["AreaName"]);
                    }
                }
                Response.Clear(); Response.Write(optionBuss.ToString()); Response.End();
            }

            else if (method == "save")//保存
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                  Response.Write(JsonConvert.SerializeObject(new { code = 444, summary = "登入失效", id = "-1'"}));
                    Response.End();
                } 
                
                // The form fields are added after the three fixed keys, and Dictionary.Add throws
                // on a repeat, so the posted form must not itself contain "id", "CompanyMemberID"
                // or "CreateDate". An empty id is passed on unchanged. The ID to send back comes
                // out through resultId.
                Dictionary<string, string> dt = new Dictionary<string, string>();
                dt.Add("id", id);
                dt.Add("CompanyMemberID", userID);
                // Only the year and month are stored, e.g. "2024-03".
                dt.Add("CreateDate", DateTime.Now.ToString("yyyy-MM"));

                foreach (string key in Request.Form.Keys)
                {
                    dt.Add(key, Request.Form[key]);
                }
                string resultId = "";

                BelleRia.Base.ReturnCode rc = developBll.SaveProjectItems(dt, ref resultId);
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rc.Code, summary = rc.Summary, id = resultId }));
                Response.End();
            }  
            else if (method == "GetOldProject")//取旧项目
            {
                // The count from CopyProject is written directly in front of the table markup with
                // no separator. For example, 3 copied projects give "3<tbody class=...". The
                // client has to split off the leading digits.
                int oldnum = developBll.CopyProject(userID, developId, "1");//取上年项目数据
                string strProjects = GetProjects(developId);
                Response.Clear();
                Response.Write(oldnum + strProjects);
                Response.End();
            }
            else if (method == "setapplygood")//内部处理优质 通过
            {
                
                // Only internal users may mark a record as good. Others get an empty, ended
                // response.
                if (Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.End();
                }
                   CompanyDeveloperInfo d = new CompanyDeveloperInfo();
                   // The result code from SetApplygood is handed to UpdateNumArea along with the
                   // same developId, so the totals update follows the flag change.
                   BelleRia.Base.ReturnCode rc1 = d.SetApplygood(value, developId);
                   d.UpdateNumArea(rc1, developId);
            } 
            else if (method == "UpFinish")//完成按钮
            {
                StringBuilder build = new StringBuilder();
                // Error rows are numbered from 1 in the order GetProjectError returns them.
                DataTable dtErr = developBll.GetProjectError(userID);
                if (dtErr != null)
                {
                    for (int i = 0; i < dtErr.Rows.Count; i++)
                    {
                        build.Append("<tr><td>" + (i + 1) + "</td><td>" + dtErr.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                string strProjects = GetProjects(developId);

                // The section sign divides the error rows from the project markup, so the client
                // splits the response on "§" to get both parts.
                build.Append("§" + strProjects);

               // UpdateNumArea needs a ReturnCode, so one is made here with Code 100 before the
               // totals are refreshed.
               BelleRia.Base.ReturnCode   rc2 = new BelleRia.Base.ReturnCode();
                   rc2.Code = 100;
                developBll.UpdateNumArea(rc2, developId);
                

                Response.Clear();
                Response.Write(build.ToString());
                Response.End();
            }           
            else if (method == "GetCurProject")
            {
                string strProjects = GetProjects(developId);
                Response.Clear();
                Response.Write(strProjects);
                Response.End();
            }  
            else if (method == "del")//删除
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, summary = "登入失效", id = "-1'" }));
                    Response.End();
                }
               // The id may name several projects separated by commas, as in the ownership check
               // above. The JSON returns only code and summary, without an id.
               BelleRia.Base.ReturnCode rc = developBll.DelProject(id);
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rc.Code, summary = rc.Summary }));
                Response.End();
            }
            proTable = developBll.GetProvinces2();

            string developIdRoute = Request.QueryString["developId"];
            string IsApplyGood = Request.QueryString["IsApplyGood"];
            if (!string.IsNullOrEmpty(developIdRoute))
            {
                // The hidden fields carry the developer record ID and the IsApplyGood flag back to
                // client script for later Ajax calls.
                hidId.Value = developIdRoute;
                hidApplyGood.Value = IsApplyGood;
                // This first lookup only confirms that the record exists and supplies its
                // WebResourceActivityID. The row used below is read again by that activity ID.
                DataTable dtCompanyDeveloperInfo = developBll.GetCompanyDeveloperInfoById(developIdRoute);
                if (dtCompanyDeveloperInfo != null && dtCompanyDeveloperInfo.Rows != null && dtCompanyDeveloperInfo.Rows.Count > 0)
                {
                    //获取维度数据
                    dtCompanyDeveloperInfo = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(dtCompanyDeveloperInfo.Rows[0]["WebResourceActivityID"]));

                    // The code takes the activity lookup to return at least one row whenever the
                    // first lookup did.
                    DataRow row = dtCompanyDeveloperInfo.Rows[0];
                    // A member who did not create the record is sent back to /TrainingReg with an
                    // alert, using the same owner rule as the save/del check.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // A site at the root gives "/", which is turned into an empty string so
                        // the redirect reads "/TrainingReg" and not "//TrainingReg". Under "/app"
                        // it reads "/app/TrainingReg".
                        string apppath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + apppath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            isAdmin = true;
                        }
                    }
                    webResourceActivityID = PublicFuction.CNullToStr(row["WebResourceActivityID"]);
                    DataTable dtActivity = new global::RegisterManager.Activity.WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (dtActivity != null && dtActivity.Rows != null && dtActivity.Rows.Count > 0)
                    {
                        // The activity's MemberID picks the member whose CompanyProvince and
                        // CompanyCity become the default province and city. The code expects that
                        // member row to exist.
                        resourceID = PublicFuction.CNullToStr(dtActivity.Rows[0]["ResourceID"]);
                        //原公司的省市。
                        string sql = "  select CompanyProvince,CompanyCity from Register_companyMember where memberid="+ PublicFuction.CNullToInt64(dtActivity.Rows[0]["MemberID"]);
                        DataTable dt = new DataTable();
                        DataSource.Query(sql,null, dt);
                        comPro = dt.Rows[0]["CompanyProvince"].ToString();
                        comCity = dt.Rows[0]["CompanyCity"].ToString();
                    }


                    // The ten areas keep the order of entries 1 to 10 in the property type list in
                    // GetProjects, so array position k matches property type code k+1.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                        PublicFuction.CNullToDec(row["MutipleFloorArea"]),
                        PublicFuction.CNullToDec(row["HighFloorArea"]),
                        PublicFuction.CNullToDec(row["OneFloorArea"]),
                        PublicFuction.CNullToDec(row["OfficeArea"]),
                        PublicFuction.CNullToDec(row["IndustryArea"]),
                        PublicFuction.CNullToDec(row["SchoolArea"]),
                        PublicFuction.CNullToDec(row["HospitalArea"]),
                        PublicFuction.CNullToDec(row["BusinessArea"]),
                        PublicFuction.CNullToDec(row["ArenaArea"]),
                        PublicFuction.CNullToDec(row["OtherArea"]));
                }
                else
                {
                    string apppath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + apppath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                // Runs for both an existing and a missing record, but a missing record has already
                // ended the request.
                itemsBuilder.Append(GetProjects(developIdRoute));
            }
        }
        /// <summary>
        /// Builds one tbody per project, whose class is the HTML-encoded project ID, and returns an
        /// empty string when the lookup has no rows. Text fields are HTML-encoded. Coded fields are
        /// turned into labels by indexing the lists below. Index 0 is the empty label, so code 0
        /// shows nothing and code 2 shows the second named entry.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder build = new StringBuilder();

			// Entries 1 to 10 match the ten property area columns read in Page_Load.
			var listPropertyType = new List<string>(){"", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业"};
			
            var listContractType = new List<string>(){"", "包干制", "酬金制"};
            var listQwnersCommittee = new List<string>(){"", "未成立", "已成立", "筹备中"};
            // Both IsOld and IsSecurity use this list, so 1 shows "否" and 2 shows "是".
            var listIsOld = new List<string>(){"", "否", "是"};
            DataTable dt = developBll.GetProjectsByDevelopId(developId);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                int n = 1;
                foreach (DataRow row in dt.Rows)
                {
                    string rewardInfoYear = PublicFuction.CNullToStr(row["RewardInfoYear"]);
                    // SonProperty has to hold XML whose root has at least one child element with
                    // PropertyType, buildArea and CostStandard attributes. First() throws on an
                    // empty root, and an attribute that is missing gives a null reference.
                    XElement root = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                    var Properties = root.Elements();
                    var FirstEle = Properties.First();

                    // The first property element shares this row with the project-level cells,
                    // which span every property row. For example, a project with 3 elements gets
                    // rowspan 3 here, followed by 2 extra rows from the loop below.
                    build.AppendFormat(@"<tbody class='{0}'><tr>
                                              <td class='sortNum' rowspan='{1}'>{2}</td>
                                              <td rowspan='{1}'>{3}<br />{4}<br/>{5}<br/>{6}</td>
                                              <td rowspan='{1}'>{7}</td>

                                              <td>{8}</td>
                                              <td name='buildArea' class='Center'>{9}</td>
                                              <td style='display:none'>{10}</td>

                                              <td rowspan='{1}'>{11}</td>
                                              <td rowspan='{1}'>{12}</td>
                                              <td rowspan='{1}'style='text-align:center'>{13}</td>
                                              <td rowspan='{1}'style='text-align:center'>{14}</td>
                                              <td rowspan='{1}'>{15}</td>
                                              <td rowspan='{1}' style='display:none'>{16}</td>
                                              <td rowspan='{1}'>{17}</td>
                                              <td rowspan='{1}'>{18}</td>
                                              <td rowspan='{1}' style='display:none'>{19}</td>
                                              <td rowspan='{1}' style='display:none'>{20}</td>

                                              <td rowspan='{1}' style='display:none'>{21}</td>
                                              <td rowspan='{1}'>{22}</td>
                                              <td rowspan='{1}'>{23}</td>
                                              <td rowspan='{1}'>{24}</td>
                                              <td rowspan='{1}'style='display:none'>{25}</td>",
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ID"])),
                       Properties.Count(),
                       n++,
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["p"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["c"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["a"] != null ? row["a"] : "")),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Address"] != null ? row["Address"] : "")),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                       listPropertyType[PublicFuction.CNullToInt(FirstEle.Attribute("PropertyType").Value)],
                       HttpUtility.HtmlEncode(FirstEle.Attribute("buildArea").Value),
                       HttpUtility.HtmlEncode(FirstEle.Attribute("CostStandard").Value),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ContractBeginDate"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ContractCloseDate"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CompanyName"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["DevelopName"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectPerson"])),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectManagePhone"])),
                       PublicFuction.CNullToStr(row["IsOld"] != null ? listIsOld[PublicFuction.CNullToInt(row["IsOld"])] : ""),
                       PublicFuction.CNullToStr(row["IsSecurity"] != null ? listIsOld[PublicFuction.CNullToInt(row["IsSecurity"])] : ""),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CensusNum"] != null ? row["CensusNum"] : "")),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["YearCapital"] != null ? row["YearCapital"] : "")),
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CostPercent"])),
                       listContractType[PublicFuction.CNullToInt(row["CostType"])],
                       listQwnersCommittee[PublicFuction.CNullToInt(row["QwnersCommittee"])],
                       "<a class='update' href='javascript:void(0);'>修改</a>",
                       HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ContractFile"] != null ? row["ContractFile"] : "")));

                    // j counts the elements so that the first one, already rendered above, is
                    // skipped.
                    int j = -1;
                    foreach (XElement Property in Properties)
                    {
                        j++;
                        if (j == 0)
                            continue;
                        // Property cells are written without HTML encoding, unlike in the first
                        // row. A missing HouseFold attribute gives an empty string instead of an
                        // error.
                        build.AppendFormat("<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'style='display:none'>{2}</td><td class='Center' style='display:none'>{3}</td></tr>",
                            listPropertyType[PublicFuction.CNullToInt(Property.Attribute("PropertyType").Value)],
                            Property.Attribute("buildArea").Value,
                            Property.Attribute("CostStandard").Value,
                            Property.Attribute("HouseFold") != null ? Property.Attribute("HouseFold").Value : "",
                            Property.Attribute("HouseFold") != null ? Property.Attribute("HouseFold").Value : "");
                    }
                    // Each project's rows are closed in their own tbody, so the client can treat a
                    // project as one unit through its ID class.
                    build.Append("</tbody>");
                }
            }
            return build.ToString();
        }
    }
}
