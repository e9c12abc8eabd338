/*
 * Backs the form for publishing a news or information item into a chosen column. On every request,
 * Page_Load registers AjaxPro types, hides the save button without add rights, hides feature
 * options the user may not set, and picks the editor panel from a system parameter. On the first
 * load it records the requested kind and the user and fills defaults through clearData. On save,
 * getData copies the controls into pageData. save_ServerClick then checks the column, the user's
 * right to it and the required images, clears the news cache, ensures a file ID and hands
 * everything to Resource.Add. The outcome is returned as inline script.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Tools.NSCache;
using HumanResourceLib.Recruitting;
using PrideNex.Process;
using Newsee.Web.Control;
using Newtonsoft.Json;


namespace WebRoot.OfficeManagement.RoutinelyManager.News
{
    /// <summary>
    /// PublishAdd 的摘要说明。
    /// </summary>
    public partial class PublishAdd : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave1;
        protected System.Web.UI.HtmlControls.HtmlForm myForm;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.WebControls.HiddenField hdnTaskID;
        protected System.Web.UI.WebControls.HiddenField hdnPrecincts;

        /// <summary>
        /// Used on save only to supply a default LinkURL when no schedule was entered.
        /// </summary>
        private HumanResourceLib.Recruitting.Resource rs = new HumanResourceLib.Recruitting.Resource();
        /// <summary>
        /// Set in clearData from the RangID query value.
        /// </summary>
        protected int Flag = 0;
        /// <summary>
        /// Set in clearData from the first row of a system parameter query.
        /// </summary>
        protected int CId = 0;
        protected string hidStyle = "style='display:none;'";
        protected System.Web.UI.WebControls.Label titleLab;
        protected System.Web.UI.WebControls.TextBox title;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredTitle;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidfontcolor;
        protected System.Web.UI.HtmlControls.HtmlSelect fontsize;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox keyWords;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_Scroll;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsScroll;
        protected System.Web.UI.WebControls.TextBox txtScrollDays;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsHomeText;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_HomePic;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsHomePic;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsMobileHomePic;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_Bar;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsBar;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_Top;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox TopPoint;
        protected System.Web.UI.WebControls.TextBox txtTopDays;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_BoldRed;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsBoldRed;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spn_New;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsNew;
        protected System.Web.UI.WebControls.TextBox txtNewLastDays;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsUseURL;
        protected System.Web.UI.WebControls.TextBox txtURL;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsMessageSend;
        protected System.Web.UI.HtmlControls.HtmlTextArea MessageContent;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtRange;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtRangeID;
        protected System.Web.UI.WebControls.TextBox txtResourceKind;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtResourceKindID;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton IsRelease_0;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton IsRelease_1;
        protected System.Web.UI.HtmlControls.HtmlTableRow ShowPrecinctID;
        protected NewseeComboBox Precincts;
        protected System.Web.UI.HtmlControls.HtmlTableRow ShowLine;
        protected System.Web.UI.WebControls.TextBox fromBy;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsNoComment;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.TextBox shedule;
        protected System.Web.UI.WebControls.TextBox txtPublicDate;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator11;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
        protected System.Web.UI.WebControls.TextBox txtValidDays;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator2;
        protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden FileID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden imgFileID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden mobileFileID;
        private FileInfo[] fileInfos = new FileInfo[20];
        private string[] fileExt = new string[2];
        private string[] arrUploadFile = new string[4];
        protected System.Web.UI.WebControls.Panel Pan_Type_51;
        protected System.Web.UI.HtmlControls.HtmlTextArea PowerUser;
        protected System.Web.UI.HtmlControls.HtmlInputHidden iJobLevel;
        protected System.Web.UI.HtmlControls.HtmlInputHidden iUserID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden iDepartmentID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden iRoleID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden iTrainClassID;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox IsDownFile;
        /// <summary>
        /// These values are kept in the page's ViewState, so each page instance keeps the value
        /// set on its own first load through its postbacks.
        /// </summary>
        protected string skindid
        {
            get { return ViewState["skindid"] as string ?? ""; }
            set { ViewState["skindid"] = value; }
        }
        /// <summary>
        /// Falls back to "0" while ViewState holds nothing, so precinct data is added only after
        /// clearData has stored "1".
        /// </summary>
        protected string IsShowPrecinctID
        {
            get { return ViewState["IsShowPrecinctID"] as string ?? "0"; }
            set { ViewState["IsShowPrecinctID"] = value; }
        }

        protected System.Web.UI.WebControls.Panel VueEditFlag;
        protected System.Web.UI.WebControls.HiddenField ContentJson;
        protected System.Web.UI.WebControls.Panel CKEditFlag;
        protected System.Web.UI.HtmlControls.HtmlTextArea InfoContent;

        protected System.Web.UI.HtmlControls.HtmlTextArea Summary;
        protected PlaceHolder pHolder;

        /// <summary>
        /// Holds only an ID; fileInfos is an array of these.
        /// </summary>
        private class FileInfo
        {
            public string ID = "";
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registration runs on every request, so the AjaxPro client proxies for these types
            // are emitted on each rendering, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.PublishQueryList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PublishAdd));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.SystemManager.system.DepartmentTree));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.RoutinelyManager.Document.SendDocument));
            // Add rights come from the menu of the publish query list page, not from a menu of
            // this page.
            Authorization au = new Authorization(new WebRoot.OfficeManagement.SystemManager.system.PublishQueryList().MenuID);
            // Runs on every request, before the first-load branch, so the option spans are hidden
            // again on each postback too.
            SpecialRolesControl();
            if (!(au.Add))
            {
                btnSave.Visible = false;
            }
            if (!IsPostBack)
            {
                // Stored once per page instance; skindid is later compared to "2010" to decide
                // whether font color and size are saved.
                skindid = Request.QueryString["ResourceKindID"];
                // getSession must return a value here, since ToString is called on its result.
                this.ViewState["userID"] = getSession("userid").ToString();
                clearData();
            }
            // Re-evaluated on each request; exactly one of the two editor panels is visible.
            VueEditFlag.Visible = new SystemParamValue().getParamValue("10100005", "8").Equals("1");
            CKEditFlag.Visible = !VueEditFlag.Visible;
        }
        //新闻特殊权限控件控制
        protected void SpecialRolesControl()
        {

            // The checks apply only when this system parameter is "1"; otherwise every option span
            // stays visible.
            if (new SystemParamValue().getParamValue("10100005", "1").Equals("1"))
            {

                string readPermission = new Resource().GetInfoReleasePermissionByUserId(SystemUsers.UserID);
                // Each digit found anywhere in the permission string keeps one option visible: "1"
                // scroll, "2" home picture, "3" banner, "4" top, "5" bold red, "6" new. For "1,3"
                // the scroll and banner spans stay and the other four are hidden. Hiding only adds
                // a CSS style, so the checkboxes inside are still posted and read on save.
                if (readPermission.IndexOf("1") < 0)
                {
                    spn_Scroll.Attributes.Add("style", "display:none");
                }
                if (readPermission.IndexOf("2") < 0)
                {
                    spn_HomePic.Attributes.Add("style", "display:none");
                }
                if (readPermission.IndexOf("3") < 0)
                {
                    spn_Bar.Attributes.Add("style", "display:none");
                }
                if (readPermission.IndexOf("4") < 0)
                {
                    spn_Top.Attributes.Add("style", "display:none");
                }
                if (readPermission.IndexOf("5") < 0)
                {
                    spn_BoldRed.Attributes.Add("style", "display:none");
                }
                if (readPermission.IndexOf("6") < 0)
                {
                    spn_New.Attributes.Add("style", "display:none");
                }
            }

        }

        protected override void getData()
        {
            // Copies form values into pageData, which save_ServerClick reads back; it must run
            // before any of those reads.
            pageData.add("title", title.Text);
            pageData.add("keyWords", keyWords.Text);
            pageData.add("resourceKind", txtResourceKindID.Value);
            pageData.add("summary", Summary.Value);
            pageData.add("fromBy", fromBy.Text);
            pageData.add("Content", InfoContent.Value);
            pageData.add("ContentJson", ContentJson.Value);
            pageData.add("IsUseURL", (IsUseURL.Checked ? "1" : "0"));
            pageData.add("URL", txtURL.Text);
            // The checkbox asks for no comments, so the stored IsComment is its inverse: checked
            // gives "0".
            pageData.add("IsComment", (IsNoComment.Checked ? "0" : "1"));

            // Only for kind "2010" are the color and size stored, joined as color|size.
            if (skindid == "2010")
                pageData.add("ColorSize", hidfontcolor.Value + "|" + fontsize.Value);

                // PowerType must be present in the posted form, since ToString is called on it.
                // Each case takes the hidden field for the chosen viewer type and falls back to
                // PowerUser "0" when that field is empty, while PowerType is always stored as
                // posted. PowerType "2" with iDepartmentID "5,9" gives PowerUser "5,9". "0" or any
                // unlisted type gives PowerUser "0".
                switch (Request.Form["PowerType"].ToString())
            {
                case "0":
                    pageData.add("PowerUser", "0");
                    pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    break;
                case "1":
                    if (iUserID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iUserID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else
                    {
                        pageData.add("PowerUser", "0");
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    break;
                case "2":
                    if (iDepartmentID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iDepartmentID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else
                    {
                        pageData.add("PowerUser", "0");
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    break;
                case "3":
                    if (iRoleID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iRoleID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else
                    {
                        pageData.add("PowerUser", "0");
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    break;
                case "8":
                    if (iJobLevel.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iJobLevel.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else
                    {
                        pageData.add("PowerUser", "0");
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    break;
                case "51":
                    if (iTrainClassID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iTrainClassID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else
                    {
                        pageData.add("PowerUser", "0");
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    break;
                default:
                    pageData.add("PowerUser", "0");
                    pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    break;
            }

            pageData.add("PublicDate", txtPublicDate.Text);
            pageData.add("StartDate", txtStartDate.Text);
            pageData.add("ValidDays", txtValidDays.Text);
            pageData.add("pRange", txtRangeID.Value);
            pageData.add("shedule", shedule.Text);
            // Every state other than IsRelease_0 checked, including neither radio being checked,
            // stores "1".
            if (IsRelease_0.Checked) 
            {
                pageData.add("IsRelease", "0");
            }
            else
            {
                pageData.add("IsRelease", "1");
            }
            // Precinct IDs are collected only when the precinct row is shown.
            if (IsShowPrecinctID == "1")
            {
                pageData.add("PrecinctID", hdnPrecincts.Value);
            }
            ////判断是否下载
            if (IsDownFile.Checked)
            {
                 pageData.add("IsDownFile", "1");
            }
            else
            {
                pageData.add("IsDownFile", "0");
            }
            

        }
        protected override void clearData()
        {
            // Flag and CId are set only on the first load, because clearData is called from the
            // non-postback branch.
            Flag = PublicFuction.CNullToInt(Request.QueryString["RangID"]);            
            System.Data.DataTable subdl = (new SystemParamValue()).queryParam(" and  ParamTypeID='10403015' and  ParamValueID=0 ");

            // Needs at least one matching parameter row, since Rows[0] throws on an empty table.
            CId = PublicFuction.CNullToInt(subdl.Rows[0]["ParamValue"]);

            InfoContent.Value = "";
            // The publish date defaults to the current minute and the start date to today.
            txtPublicDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            txtStartDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
            DataTable dtSystemParamValue = (new SystemParamValue()).queryParam(70208005L);
            // The stored value is either an empty string or an inline hiding style; only the empty
            // string makes the message checkbox visible.
            ViewState["IsMessageStyle"] = (dtSystemParamValue.Rows.Count > 0 && dtSystemParamValue.Rows[0]["ParamValue"].ToString().Equals("1")) ? "" : " style=\"display:none;\"";
            IsMessageSend.Visible = ViewState["IsMessageStyle"].ToString().Equals("");

            // A tid query value prefills the form from a LAN send file task and keeps the task ID
            // for linking after save.
            if (!string.IsNullOrEmpty(Request["tid"]))
            {
                int iFindId = PublicFuction.CStrToInt(Request["tid"]);

                if (iFindId > 0)
                {
                    DataTable dt = new LANSendFile(iFindId).Query();
                    // Prefill happens only when exactly one task row is found; otherwise the
                    // fields keep their defaults without any message.
                    if (dt != null && dt.Rows.Count == 1)
                    {
                        title.Text = PublicFuction.CNullToStr(dt.Rows[0]["SendFileName"]);
                        InfoContent.Value = PublicFuction.CNullToStr(dt.Rows[0]["Content"]);
                        hdnTaskID.Value = Request["tid"];
                    }
                }
                else
                    PublicFuction.PopMsg("抱歉,工作流编号有误");
            }

         

            //绑定项目组件
            DataTable dtPrecincts = new WyglClass.House.HouseInfo().GetPrecinctByUserID();
            // Items come from the precincts returned for the current user, with ID as the value
            // and ResName as the text.
            Precincts.BindDataToControl(dtPrecincts, "ID", "ResName", "-1");


            // Refreshed only on the first load and kept in ViewState in the same way as
            // skindid.
            IsShowPrecinctID = new SystemParamValue().getParamValue("10109025", "1").ToString();
            // "0" hides both the precinct row and its separator row, and getData and save then
            // leave out PrecinctID.
            if (IsShowPrecinctID == "0")
            {
                ShowPrecinctID.Visible = false;
                ShowLine.Visible = false;
            }

        }
        /// <summary>
        /// Read-only session access is enough, because the method only queries the kind and returns
        /// it as escaped JSON.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetKind(string KindID)
        {
            Kind k = new Kind();
            System.Data.DataTable subdl = k.QueryKind(KindID);
            return BelleRia.Base.PublicFunction.escape(BelleRia.Base.PublicFunction.Data2Json(subdl));
        }
        /// <summary>
        /// 如果传过文件ID进来说明刷新过页面，不用重新生成ID了
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns>已上传附件的编码</returns>
        private long uploadFile(long FileID)
        {
            //是否需要生存文件编号
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            // The upload is saved unencrypted under the public file folder, keyed by FileID.
            new BelleRia.Tools.FileUoload() { EncryptFlag = false, SetSavePath = "\\upload\\file\\public\\" }.Uoload(FileID);
            // Returning the ID lets the caller store it as the resource's FileId.
            return FileID;
        }

        /// <summary>
        /// Unlike the private overload, this only reserves a new file ID and returns it as escaped
        /// text; no file is saved.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            //生成文件ID，保存在文件表
            long FileID = new SystemFile().getFileId();

            return BelleRia.Base.PublicFunction.escape(BelleRia.Base.PublicFuction.CNullToStr(FileID));
        }

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// InitializeComponent is empty, so initialization comes down to the base page's OnInit.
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

        }
        #endregion

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // Server.Transfer runs the list page within the same request, so the browser address
            // does not change.
            Server.Transfer("/OfficeManagement/SystemManager/system/PublishQueryList.aspx");
        }

        protected void save_ServerClick(object sender, System.EventArgs e)
        {
            // Must run first, because every check and field below reads the values getData puts
            // into pageData.
            getData();
            //判断是否允许进行信息发布
            if (BasePage.CompanyID == 122)
            {
                // Only for company 122: a restricted viewer type (PowerType above 0) with no
                // viewer chosen (PowerUser "0") stops the save with an alert.
                if (PublicFuction.CNullToInt(pageData.getValue("PowerType")) > 0 && pageData.getValue("PowerUser") == "0")
                {
                    Response.Write("<script>alert(\"请选择浏览人！\");</script>");
                    return;
                }
            }
            // Single quotes are doubled because the kind ID is placed inside SQL string literals
            // in both kind queries.
            string safeKindID = PublicFuction.CNullToStr(pageData.getValue("resourceKind")).Replace("'", "''");
            System.Data.DataTable dtKind = new Kind().Query(" And A.KindID='" + safeKindID + "' ");
            // A missing column stops the save. A column whose Status is not "1" is treated as
            // disabled and stops it as well.
            if (dtKind == null || dtKind.Rows.Count <= 0)
            {
                PublicFuction.PopMsg("此栏目不存在，不能在此栏目下做信息发布！");
            }
            else if (dtKind.Rows.Count > 0 && dtKind.Rows[0]["Status"].ToString() != "1")
            {
                PublicFuction.PopMsg("此栏目已停用，不能在此栏目下做信息发布！");
            }
            else
            {
                // The user passes when their ID appears as a whole entry in the comma list, or
                // when the list is empty. PowerUsersID "3,17,25" becomes ",3,17,25,", so user 17
                // matches ",17,". User 1 does not match, since ",1," is absent.
                string strKind = " And A.KindID='" + safeKindID + "' AND (CHARINDEX('," + SystemUsers.UserID.ToString() + ",',','+A.PowerUsersID+',') > 0 OR ISNULL(A.PowerUsersID,'')='') ";
                System.Data.DataTable dtKind2 = new Kind().Query(strKind);
                if (dtKind2 == null || dtKind2.Rows.Count <= 0)
                {
                    PublicFuction.PopMsg("没有此栏目的权限，不能在此栏目下做信息发布！");
                }
                else if (IsHomePic.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(imgFileID.Value)).Rows.Count <= 0)
                {
                    // The home picture and banner checks both look at imgFileID, while the mobile
                    // picture check uses mobileFileID; only the first failing check is reported.
                    PublicFuction.PopMsg("图片首页轮询信息，请上传图片！");
                }
                else if (IsBar.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(imgFileID.Value)).Rows.Count <= 0)
                {
                    PublicFuction.PopMsg("横幅推荐信息，请上传图片！");
                }
                else if (IsMobileHomePic.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(mobileFileID.Value)).Rows.Count <= 0)
                {
                    PublicFuction.PopMsg("移动端首页图片新闻，请上传图片！");
                }
                else
                {
                    try
                    {
                        // Errors while clearing the cache are swallowed, so a cache failure never
                        // blocks saving the item.
                        if (CacheManage.isCacheEnabled)
                        {
                            CacheManage.DeleteLike(new System.Collections.Generic.List<string>() { BelleRia.Tools.NSCache.CacheKey.KeyRule.GenKey(BelleRia.Tools.NSCache.CacheKey.SystemCacheKey.News) });
                        }
                    }
                    catch { }

                    try
                    {
                        //是否需要生存文件编号
                        long FileIDNum = PublicFuction.CNullToInt64(FileID.Value);
                        // A missing or non-positive FileID makes uploadFile create a new ID and
                        // save any upload under it; a positive ID is kept without uploading again.
                        FileIDNum = FileIDNum <= 0 ? uploadFile(FileIDNum) : FileIDNum;

                        System.Collections.Hashtable addParams = new System.Collections.Hashtable();

                        addParams.Add("TypeID", 1);//资源类型：1：信息，2：多媒体
                        addParams.Add("KindID", pageData.getValue("resourceKind"));
                        addParams.Add("keyWords", pageData.getValue("keyWords"));

                        addParams.Add("Title", pageData.getValue("title"));
                        // An empty schedule falls back to rs.getMaxShedule().
                        addParams.Add("LinkURL", pageData.getValue("shedule").Equals("") ? rs.getMaxShedule() : pageData.getValue("shedule"));
                        addParams.Add("Summary", pageData.getValue("summary"));
                        addParams.Add("Content", pageData.getValue("Content"));
                        addParams.Add("ContentJson", pageData.getValue("ContentJson"));

                        // The creator is read from the session directly; a missing UserID entry
                        // throws, and the catch below reports it.
                        addParams.Add("CreateBy", System.Web.HttpContext.Current.Session["UserID"].ToString());
                        addParams.Add("CreateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        addParams.Add("PublicDate", pageData.getValue("PublicDate"));
                        addParams.Add("StartDate", pageData.getValue("StartDate"));
                        addParams.Add("LimitDay", PublicFuction.CStrToInt(pageData.getValue("ValidDays")));

                        // pRange is the hidden txtRangeID value copied in getData.
                        addParams.Add("State", PublicFuction.CStrToSnt(pageData.getValue("pRange")));
                        addParams.Add("FromBy", pageData.getValue("fromBy"));
                        addParams.Add("Hits", 0);
                        addParams.Add("FileId", FileIDNum);
                        addParams.Add("ImgFileID", imgFileID.Value);
                        addParams.Add("MobileImgFileID", mobileFileID.Value);
                        addParams.Add("IsScroll", IsScroll.Checked ? "1" : "0");
                        addParams.Add("IsNew", IsNew.Checked ? "1" : "0");
                        addParams.Add("IsBoldRed", IsBoldRed.Checked ? "1" : "0");
                        addParams.Add("NewLastDays", txtNewLastDays.Text);
                        addParams.Add("TopPoint", TopPoint.Checked ? "1" : "0");
                        addParams.Add("IsHomePic", IsHomePic.Checked ? "1" : "0");
                        addParams.Add("IsBar", IsBar.Checked ? "1" : "0");
                        addParams.Add("IsHomeText", IsHomeText.Checked ? "1" : "0");
                        addParams.Add("IsMobileHomePic", IsMobileHomePic.Checked ? "1" : "0");
                        addParams.Add("IsUseURL", pageData.getValue("IsUseURL"));
                        addParams.Add("URL", pageData.getValue("URL"));
                        addParams.Add("IsComment", pageData.getValue("IsComment"));
                        addParams.Add("ScrollDays", txtScrollDays.Text.Trim());
                        addParams.Add("IsRelease", pageData.getValue("IsRelease"));
                        addParams.Add("IsDownFile", pageData.getValue("IsDownFile"));
                        if (IsShowPrecinctID == "1")
                        {
                            addParams.Add("PrecinctID", pageData.getValue("PrecinctID"));
                        }
                        // IsPush follows the banner checkbox: 1 when checked, 0 otherwise.
                        if (IsBar.Checked)
                        {
                            addParams.Add("IsPush",1);
                        }
                        else
                            addParams.Add("IsPush",0);
                        // TopDays is added only for top-pinned items; otherwise Resource.Add gets
                        // no TopDays key at all.
                        if (TopPoint.Checked)
                        {
                            addParams.Add("TopDays", txtTopDays.Text);
                        }

                        if (skindid == "2010")
                            addParams.Add("ColorSize", pageData.getValue("ColorSize"));

                        // Viewer permission goes to Resource.Add as its own table, apart from the
                        // resource fields.
                        System.Collections.Hashtable table = new System.Collections.Hashtable();
                        table.Add("PowerType", pageData.getValue("PowerType"));
                        table.Add("PowerUser", pageData.getValue("PowerUser"));


                        long resourceId = 0;
                        // The new resource's ID comes back through resourceId and is used by the
                        // task link and the message step below.
                        new Resource().Add(
                            addParams, table, out resourceId);
                        if (!string.IsNullOrEmpty(hdnTaskID.Value))
                        {
                            // A resource ID above Int32.MaxValue makes Convert.ToInt32 throw,
                            // which lands in the catch after the resource has already been added.
                            new LANSendFile(PublicFuction.CStrToInt(hdnTaskID.Value)).UpdateResourceID(Convert.ToInt32(resourceId));
                        }
                        // clearData sets ViewState["IsMessageStyle"] on the first load, so on save
                        // the branch is decided by the message checkbox.
                        if (ViewState["IsMessageStyle"] != null && IsMessageSend.Checked)
                        {
                            // The recipients' mobile table is kept in session for the message
                            // sending step, and the script passes its row count to Message.Send
                            // after load.
                            System.Data.DataTable dt = new AdministrationLib.Document.RelateUser().getRelateUserMobile(resourceId.ToString(), "WEB_Resource");
                            HttpContext.Current.Session["Document_SendMobile_Table"] = dt;
                            Response.Write("<script>window.attachEvent(\"onload\",function(){setTimeout(Message.Send(" + dt.Rows.Count + "),100);});</script>");

                        }
                        else
                        {
                            if (hdnTaskID.Value.Equals(""))
                            {
                            // Without a task, the parent goes back and reloads the list for the
                            // saved kind. The kind is JavaScript-encoded because it is written
                            // inside a quoted script string.
                            Response.Write("<script>alert(\"保存成功！\");parent.back();parent.listInfo('" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(pageData.getValue("resourceKind"))) + "');</script>");
                            }
                            else
                            {

                                // With a task, the page calls UpdateLanSendFileFlow on load with
                                // the new resource ID, continuing that task's flow.
                                Response.Write("<script>alert(\"保存成功！\");window.onload=function(){UpdateLanSendFileFlow(" + resourceId + ");};</script>");
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while building or saving is shown as a popup with the
                        // exception text.
                        PublicFuction.PopMsg(ex.Message);
                    }
                }
            }


        }
        protected void pRange_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
    }
}
