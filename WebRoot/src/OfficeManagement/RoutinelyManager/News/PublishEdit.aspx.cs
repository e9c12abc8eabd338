/*
 * Edits one existing information-release record on a Web Forms page, covering title, content,
 * display flags, viewer permissions, organisation domains and attached files. On the first
 * request, Page_Load stores the record id in ViewState and calls setData. setData loads the row
 * into the shared Resource instance rs, fills the controls, rebuilds the permission pickers from
 * related-user rows, and hides save and upload buttons when GetUserPower denies access. On save,
 * save_ServerClick calls getData to copy the controls into pageData, checks the column and
 * required pictures, clears the news cache, uploads attachments, and writes two Hashtables through
 * Resource.Edit. ViewState carries Id, SID, the file ids and UserPower between requests. The
 * static skindid and IsShowPrecinctID are shared by every request to this class.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Aspose.Words;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BelleRia.Tools;
using AdministrationLib.Document;
using Newsee.Web.Control;
using WyglClass.House;
using BelleRia.Tools.NSCache;
using BelleRia.Tools.NSCache.CacheKey;

namespace WebRoot.OfficeManagement.RoutinelyManager.News
{
    /// <summary>
    /// Relies on BasePage for pageData, CompanyID and the getData/setData pair. This class
    /// overrides getData and setData and calls each of them itself.
    /// </summary>
    public class PublishEdit : BasePage
    {
        #region 控件
        protected HtmlTableRow bb;
        protected HtmlInputButton btnRead;
        protected HtmlForm myForm;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnBack;
        protected Label titleLab;
        protected TextBox title;
        protected RequiredFieldValidator RequiredTitle;
        protected Label Label4;
        protected HtmlInputText hidfontcolor;
        protected HtmlSelect fontsize;
        protected Label Label5;
        protected TextBox keyWords;
        protected HtmlGenericControl spn_Scroll;
        protected HtmlInputCheckBox IsScroll;
        protected HtmlGenericControl SpnScrollDays;
        protected TextBox txtScrollDays;
        protected HtmlInputCheckBox IsHomeText;
        protected HtmlGenericControl spn_HomePic;
        protected HtmlInputCheckBox IsHomePic;
        protected HtmlInputCheckBox IsMobileHomePic;
        protected HtmlGenericControl spn_Bar;
        protected HtmlInputCheckBox IsBar;
        protected HtmlGenericControl spn_Top;
        protected HtmlInputCheckBox TopPoint;
        protected HtmlGenericControl spnTopDays;
        protected TextBox txtTopDays;
        protected HtmlGenericControl spn_BoldRed;
        protected HtmlInputCheckBox IsBoldRed;
        protected HtmlGenericControl spn_New;
        protected HtmlInputCheckBox IsNew;
        protected HtmlGenericControl spnIsNewDate;
        protected TextBox txtNewLastDays;
        protected HtmlInputCheckBox IsUseURL;
        protected TextBox txtURL;
        protected HtmlInputCheckBox IsMessageSend;
        protected HtmlTextArea MessageContent;
        protected Label Label2;
        protected TextBox txtRange;
        protected HtmlInputHidden txtRangeID;
        protected TextBox txtResourceKind;
        protected HtmlInputHidden txtResourceKindID;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected HtmlInputRadioButton IsRelease_0;
        protected HtmlInputRadioButton IsRelease_1;
        protected HtmlTableRow ShowPrecinctID;
        protected NewseeComboBox Precincts;
        protected HtmlTableRow ShowLine;
        protected TextBox fromBy;
        protected HtmlInputCheckBox IsNoComment;
        protected Label Label6;
        protected TextBox shedule;
        protected TextBox txtPublicDate;
        protected RequiredFieldValidator Requiredfieldvalidator11;
        protected Label lblStartDate;
        protected TextBox txtStartDate;
        protected RequiredFieldValidator Requiredfieldvalidator1;
        protected Label Label1;
        protected TextBox txtValidDays;
        protected RequiredFieldValidator Requiredfieldvalidator2;
        protected CompareValidator CompareValidator2;
        protected RangeValidator RangeValidator1;
        protected ValidationSummary ValidationSummary1;
        protected Panel affixLab;
        protected Label Label8;
        protected HtmlInputHidden hidFileID;
        protected HtmlGenericControl BtnUpLoad;
        protected Panel Panel1;
        protected Label Label3;
        protected HtmlInputHidden imgFileID;
        protected HtmlGenericControl BtnUpLoadForImg;
        protected Panel Panel2;
        protected Label Label7;
        protected HtmlInputHidden mobileFileID;
        protected HtmlGenericControl BtnUpLoadForMobile;
        protected HtmlInputRadioButton Type_0;
        protected HtmlInputRadioButton Type_1;
        protected HtmlInputRadioButton Type_2;
        protected HtmlInputRadioButton Type_3;
        protected HtmlInputRadioButton Type_8;
        protected HtmlInputRadioButton Type_51;
        protected HtmlTextArea PowerUser;
        protected HtmlInputHidden iJobLevel;
        protected HtmlInputHidden iJobLevelName;
        protected HtmlInputHidden iUserName;
        protected HtmlInputHidden iUserID;
        protected HtmlInputHidden iDepartmentName;
        protected HtmlInputHidden iDepartmentID;
        protected HtmlInputHidden iRoleName;
        protected HtmlInputHidden iRoleID;
        protected HtmlInputHidden iTrainClassName;
        protected HtmlInputHidden iTrainClassID;
        protected HtmlInputCheckBox IsDownFile;
        protected Panel VueEditFlag;
        protected HiddenField ContentJson;
        protected Panel CKEditFlag;
        protected HtmlTextArea InfoContent;
        protected HtmlTextArea Summary;
        protected PlaceHolder pHolder;
        #endregion

        #region 属性变量
        /// <summary>
        /// Filled by setData only on the first request. On a postback this is a fresh, unloaded
        /// instance, so later code must not expect record fields from it.
        /// </summary>
        HumanResourceLib.Recruitting.Resource rs = new HumanResourceLib.Recruitting.Resource();
        private string fileID = "";
        /// <summary>
        /// The loaded record's State value. Together with CId, it decides whether the SMS checkbox
        /// is offered.
        /// </summary>
        protected int Flag = 0;
        /// <summary>
        /// The ParamValue of the first row returned for parameter type 10403015. A value of 1
        /// suppresses the SMS option.
        /// </summary>
        protected int CId = 0;
        protected string hidStyle = "style='display:none;'";
        FileInfo[] fileInfos = new FileInfo[20];
        string[] fileExt = new string[2];
        string[] arrUploadFile = new string[4];
        /// <summary>
        /// Either an empty string, meaning the SMS block is shown, or an inline style attribute
        /// that hides it. The markup can embed it directly.
        /// </summary>
        protected string IsMessageStyle = string.Empty;

        public string ResourceKindID = string.Empty;        // 栏目
        public string RangID = string.Empty;                // 内网
        /// <summary>
        /// The KindId of the record loaded by the most recent setData call. Because it is static,
        /// getData and save_ServerClick read whatever value the last first-load request set, not a
        /// value stored per user.
        /// </summary>
        protected static string skindid = "";
        /// <summary>
        /// Refreshed at the end of every setData call from parameter 10109025. getData and
        /// save_ServerClick include PrecinctID only when it equals "1".
        /// </summary>
        protected static string IsShowPrecinctID = "0";        // 显示组织域

        private class FileInfo
        {
            public string ID = "";
            public string URL = "";
        }
        #endregion
        #region 初始化
        /// <summary>
        /// Runs on every request. The AjaxPro registrations let client script call AjaxMethods on
        /// these page types. The save-button check runs before the first-load branch, so a user
        /// without rights never sees Save, even on a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region ajax
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PublishEdit));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PublishAdd));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.PublishQueryList));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.SystemManager.system.DepartmentTree));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.RoutinelyManager.Document.SendDocument));
            #endregion
            // The constructor receives a quoted, comma-separated list of function codes. Its
            // Modify flag is the only property read here.
            Authorization Session_pv = new Authorization("'101000','101009','106000','1040300510'");

            // Called on every request, so the hidden spans stay hidden after a postback as well.
            SpecialRolesControl();

            // The special-function string is searched with surrounding commas, so ",19," matches
            // the entry 19 but not 119 or 190. The session value must exist, because ToString is
            // called on it directly.
            if (!Session_pv.Modify && !(Session["SpecialFunction"]).ToString().Contains(",19,"))
            {
                btnSave.Visible = false;
            }
            if (!IsPostBack)
            {
                // A missing id becomes "-1". setData later overwrites this with the real ID when a
                // record is found.
                this.ViewState["Id"] = Request.QueryString["id"] != null ? Request.QueryString["id"].ToString() : "-1";
                setData();
            }
        }
        /// <summary>
        /// Runs only when parameter 10100005 is "1". Each digit 1–6 missing from the user's
        /// permission string hides one flag span. The test is a character search, so a string such
        /// as "1,3" keeps the scroll and bar spans and hides the other four. A string "12" counts
        /// as containing both 1 and 2.
        /// </summary>
        protected void SpecialRolesControl()
        {
            if (new SystemParamValue().getParamValue("10100005", "1").Equals("1"))
            {
                string sRolesID = new HumanResourceLib.Recruitting.Resource().GetInfoReleasePermissionByUserId(SystemUsers.UserID);
                if (sRolesID.IndexOf("1") < 0)
                {
                    spn_Scroll.Attributes.Add("style", "display:none");
                }
                if (sRolesID.IndexOf("2") < 0)
                {
                    spn_HomePic.Attributes.Add("style", "display:none");
                }
                if (sRolesID.IndexOf("3") < 0)
                {
                    spn_Bar.Attributes.Add("style", "display:none");
                }
                if (sRolesID.IndexOf("4") < 0)
                {
                    spn_Top.Attributes.Add("style", "display:none");
                }
                if (sRolesID.IndexOf("5") < 0)
                {
                    spn_BoldRed.Attributes.Add("style", "display:none");
                }
                if (sRolesID.IndexOf("6") < 0)
                {
                    spn_New.Attributes.Add("style", "display:none");
                }
            }
        }
        #endregion

        #region super class
        /// <summary>
        /// Copies control values into pageData so save_ServerClick can validate them and build the
        /// update tables. It must run before any pageData.getValue call.
        /// </summary>
        protected override void getData()
        {
            pageData.add("title", title.Text);              //标题
            pageData.add("keyWords", keyWords.Text);        //关键词
            pageData.add("resourceKind", txtResourceKindID.Value);   //知识分类
            pageData.add("summary", Summary.Value);         //摘要
            pageData.add("fromBy", fromBy.Text);            //资源来源

            pageData.add("IsUseURL", IsUseURL.Checked ? "1" : "0");   //是否URL跳转
            pageData.add("URL", txtURL.Text);               //URL地址
            // The checkbox means "no comments", so its value is inverted. Checked stores "0", and
            // setData reverses the same mapping when loading.
            pageData.add("IsComment", IsNoComment.Checked ? "0" : "1"); //是否评论
            // Stored as colour and size joined by '|'. It is only added for column 2010, and
            // setData splits it back apart.
            if (skindid == "2010") pageData.add("ColorSize", hidfontcolor.Value + "|" + fontsize.Value);   //字体颜色

            #region 权限
            // PowerType comes from the posted radio group, so the field must be present in the
            // form. Each specific type stores the matching hidden id list. When that list is
            // empty, PowerUser falls back to "0" while PowerType keeps the chosen type.
            // save_ServerClick rejects exactly that combination for CompanyID 122.
            switch (Request.Form["PowerType"].ToString())
            {
                case "0": //公开
                    pageData.add("PowerUser", "0");
                    pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    break;
                case "1": //指定人员               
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
                case "2": //部门               
                    if (iDepartmentID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iDepartmentID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else { pageData.add("PowerUser", "0"); pageData.add("PowerType", Request.Form["PowerType"].ToString()); }
                    break;
                case "3": //角色              
                    if (iRoleID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iRoleID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else { pageData.add("PowerUser", "0"); pageData.add("PowerType", Request.Form["PowerType"].ToString()); }
                    break;
                case "8":  //岗位           
                    if (iJobLevel.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iJobLevel.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else { pageData.add("PowerUser", "0"); pageData.add("PowerType", Request.Form["PowerType"].ToString()); }
                    break;
                case "51":  //培训班           
                    if (iTrainClassID.Value.Length > 0)
                    {
                        pageData.add("PowerUser", iTrainClassID.Value);
                        pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    }
                    else { pageData.add("PowerUser", "0"); pageData.add("PowerType", Request.Form["PowerType"].ToString()); }
                    break;
                // Unknown types are treated like public. The posted type string itself is still
                // kept.
                default:  //公开 
                    pageData.add("PowerUser", "0");
                    pageData.add("PowerType", Request.Form["PowerType"].ToString());
                    break;
            }
            #endregion

            // Both editors' outputs are posted. setData hid one of the panels, so only the visible
            // editor's value is expected to be filled.
            pageData.add("Content", InfoContent.Value);     //内容
            pageData.add("ContentJson", ContentJson.Value);     //内容
            pageData.add("PublicDate", txtPublicDate.Text); //发布时间
            pageData.add("StartDate", txtStartDate.Text);   //生效时间
            pageData.add("ValidDays", txtValidDays.Text);   //有效天数
            pageData.add("pRange", txtRangeID.Value);       //范围
            pageData.add("shedule", shedule.Text);          //状态
            pageData.add("FileID", hidFileID.Value);        //文件ID
            pageData.add("ImgFileID", imgFileID.Value);        //图片文件ID
            pageData.add("MobileImgFileID", mobileFileID.Value);        //移动端首页图片文件ID
            //发布方式
            if (IsRelease_0.Checked)
            {
                pageData.add("IsRelease", "0");
            }
            else
            {
                pageData.add("IsRelease", "1");
            }
            //组织域
            if (IsShowPrecinctID == "1")
            {
                pageData.add("PrecinctID", Precincts.SelectedValuesToString());
            }

            if (IsDownFile.Checked)
            {
                pageData.add("IsDownFile", "1");
            }
            else
            {
                pageData.add("IsDownFile", "0");
            }
        }
        /// <summary>
        /// Loads the record and fills every control. When no row is found, only the domain-row
        /// visibility at the end is applied.
        /// </summary>
        protected override void setData()
        {

            // An RID query value looks the record up by its ResourceID field. Otherwise the lookup
            // uses the ViewState id taken from the query string.
            if (Request.QueryString["RID"] != null)
            {
                rs.findByfldName("ResourceID", Request.QueryString["RID"]);
            }
            else
            {
                rs.findById(this.ViewState["Id"].ToString());
            }

            if (rs.Datatable != null && rs.Datatable.Rows.Count > 0)
            {
                DataTable db_param = new SystemParamValue().queryParam(" and  ParamTypeID='10403015' and  ParamValueID=0 ");
                // Assumes the parameter query returns at least one row. Indexing Rows[0] on an
                // empty table would throw.
                CId = PublicFuction.CNullToInt(db_param.Rows[0]["ParamValue"]);

                Flag = PublicFuction.CNullToInt(rs.fieldByName("State"));

                // Replaces the query-string id with the record's own ID, so a record opened by RID
                // is saved against its real key.
                this.ViewState["Id"] = rs.fieldByName("ID").ToString();
                //版本区分
                ContentJson.Value = PublicFuction.CNullToStr(rs.fieldByName("contentjson"));
                // A non-empty contentjson marks content from the newer editor, so the CKEditor
                // panel is hidden. Otherwise the Vue panel is hidden and the raw content field is
                // loaded.
                if (ContentJson.Value != "")
                {
                    CKEditFlag.Visible = false;
                }
                else
                {
                    VueEditFlag.Visible = false;
                    InfoContent.Value = PublicFuction.CNullToStr(rs.fieldByName("content"));
                }

                title.Text = PublicFuction.CNullToStr(rs.fieldByName("title"));    //标题
                keyWords.Text = PublicFuction.CNullToStr(rs.fieldByName("keyWords"));  //关键字
                txtStartDate.Text = PublicFuction.CNullToDate(rs.fieldByName("StartDate"), "yyyy-MM-dd");  //开始时间
                txtPublicDate.Text = PublicFuction.CNullToDate(rs.fieldByName("PublicDate"), "yyyy-MM-dd  HH:mm");  //发布时间
                txtValidDays.Text = rs.fieldByName("LimitDay").ToString();         //有效天数
                skindid = rs.fieldByName("KindId").ToString();

                IsRelease_0.Checked = (PublicFuction.CNullToInt(rs.fieldByName("IsRelease")) == 0) ? true : false; //发布方式
                IsRelease_1.Checked = (PublicFuction.CNullToInt(rs.fieldByName("IsRelease")) == 1) ? true : false; //发布方式

                #region 显示字体颜色和大小
                // Only column 2010 carries a colour and size. The stored value needs at least two
                // '|' parts. For example, "#ff0000|14px" gives colour "#ff0000" and size "14px",
                // which are applied to the fontcolor input and the title field's style.
                if (skindid == "2010")
                {
                    object objColorSize = rs.fieldByName("ColorSize");                      //字体颜色
                    if (objColorSize != null && objColorSize.ToString().Split('|').Length > 1)
                    {
                        string colorsizeValue = objColorSize.ToString();
                        hidfontcolor.Value = colorsizeValue.Split('|')[0];
                        fontsize.Value = colorsizeValue.Split('|')[1];
                        string strFontColor = "<script type='text/javascript'>window.onload = function() {";
                        // JavaScriptStringEncode escapes quotes and backslashes, so the stored
                        // values stay inside the single-quoted literals of the emitted script.
                        string jsFontColor = System.Web.HttpUtility.JavaScriptStringEncode(colorsizeValue.Split('|')[0]);
                        string jsFontSize = System.Web.HttpUtility.JavaScriptStringEncode(colorsizeValue.Split('|')[1]);
                        strFontColor += "document.getElementById('fontcolor').value = '" + jsFontColor + "';";
                        strFontColor += "document.getElementById('title').style.color = '" + jsFontColor + "';";
                        strFontColor += "document.getElementById('title').style.fontSize = '" + jsFontSize + "';";
                        strFontColor += "}</script>";
                        // Written straight to the response, ahead of the rendered page. The
                        // assignment to window.onload runs after the elements exist.
                        Response.Write(strFontColor);
                    }
                }
                #endregion

                // The range uses the State column. "1" selects the first label, and any other
                // value selects the second.
                txtRangeID.Value = rs.fieldByName("State").ToString();   //内外网ID
                txtRange.Text = rs.fieldByName("State").ToString() == "1" ? "外网" : "内网"; //内外网名称

                txtResourceKindID.Value = rs.fieldByName("KindId").ToString();    //栏目ID
                ResourceKindID = rs.fieldByName("KindId").ToString();        //栏目
                RangID = rs.fieldByName("State").ToString();                 //内网

                IsUseURL.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsUseURL")) == "1" ? true : false;   //URL
                txtURL.Text = rs.fieldByName("URL").ToString();                 //URL链接
                Summary.Value = rs.fieldByName("summary").ToString();          //摘要
                fromBy.Text = rs.fieldByName("fromBy").ToString();           //资源来源
                // The attachment id is kept as a number in ViewState, while the two image ids
                // below are kept as raw strings. The getters convert each of them with
                // CNullToInt64.
                this.ViewState["fileID"] = (PublicFuction.CNullToInt64(rs.fieldByName("fileID").ToString()));
                hidFileID.Value = (PublicFuction.CNullToInt64(rs.fieldByName("fileID").ToString())).ToString();
                this.ViewState["ImgFileID"] = rs.fieldByName("ImgFileID").ToString();
                imgFileID.Value = (PublicFuction.CNullToInt64(rs.fieldByName("ImgFileID").ToString())).ToString();
                this.ViewState["MobileImgFileID"] = rs.fieldByName("MobileImgFileID").ToString();
                mobileFileID.Value = (PublicFuction.CNullToInt64(rs.fieldByName("MobileImgFileID").ToString())).ToString();
                shedule.Text = rs.fieldByName("linkURL").ToString(); //启用
                // The ResourceID is kept for the related-user lookup below and for the SMS
                // recipient query on save.
                this.ViewState["SID"] = rs.fieldByName("ResourceID").ToString();

                IsNew.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsNew")) == "1" ? true : false;
                // The day-count input is shown only for a flagged record. The scroll and top-point
                // blocks below follow the same pattern.
                if (IsNew.Checked)
                {
                    txtNewLastDays.Text = PublicFuction.CNullToStr(rs.fieldByName("NewLastDays"));
                    spnIsNewDate.Style["display"] = "block";
                }
                else
                {
                    spnIsNewDate.Style["display"] = "none";
                }

                IsBoldRed.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsBoldRed")) == "1" ? true : false;
                IsScroll.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsScroll")) == "1" ? true : false;
                TopPoint.Checked = PublicFuction.CNullToStr(rs.fieldByName("TopPoint")) == "1" ? true : false;
                IsDownFile.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsDownFile")) == "1" ? true : false;

                if (TopPoint.Checked)
                {
                    txtTopDays.Text = PublicFuction.CNullToStr(rs.fieldByName("TopDays"));
                    spnTopDays.Style["display"] = "block";
                }
                else
                {
                    spnTopDays.Style["display"] = "none";
                }

                if (IsScroll.Checked)
                {
                    txtScrollDays.Text = PublicFuction.CNullToStr(rs.fieldByName("ScrollDays"));
                    SpnScrollDays.Style["display"] = "block";
                }
                else
                {
                    SpnScrollDays.Style["display"] = "none";
                }

                IsHomePic.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsHomePic")) == "1" ? true : false;
                IsBar.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsBar")) == "1" ? true : false;
                IsMobileHomePic.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsMobileHomePic")) == "1" ? true : false;
                IsHomeText.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsHomeText")) == "1" ? true : false;
                IsNoComment.Checked = PublicFuction.CNullToStr(rs.fieldByName("IsComment")) == "0" ? true : false;

                #region 获取权限针
                // Related-user rows for this resource are joined into parallel comma lists of CIDs
                // and names, with no trailing comma. For example, three rows give "a,b,c".
                RelateUser rse = new RelateUser();
                DataTable dbRSEOA = rse.getRelateName(null, null, this.ViewState["SID"].ToString(), "WEB_Resource");
                StringBuilder strName = new StringBuilder(); StringBuilder strID = new StringBuilder();
                for (int i = 0; i < dbRSEOA.Rows.Count; i++)
                {
                    if (i == dbRSEOA.Rows.Count - 1)
                    {
                        strID.Append(dbRSEOA.Rows[i]["CID"].ToString());
                        strName.Append(dbRSEOA.Rows[i]["RelateName"].ToString());
                    }
                    else
                    {
                        strID.Append(dbRSEOA.Rows[i]["CID"].ToString() + ",");
                        strName.Append(dbRSEOA.Rows[i]["RelateName"].ToString() + ",");
                    }
                }
                // The permission type comes from the first row only. With no rows, the record is
                // treated as public and no hidden ids are filled.
                switch (dbRSEOA.Rows.Count > 0 ? dbRSEOA.Rows[0]["TypeID"].ToString().Trim() : "0")
                {
                    case "0":    //公开
                        Type_0.Checked = true;
                        break;
                    case "1":    //指定人员
                        Type_1.Checked = true;
                        iUserID.Value = strID.ToString();
                        iUserName.Value = strName.ToString();
                        break;
                    case "2":    //部门
                        Type_2.Checked = true;
                        iDepartmentID.Value = strID.ToString();
                        iDepartmentName.Value = strName.ToString();
                        break;
                    case "3":    //角色
                        Type_3.Checked = true;
                        iRoleID.Value = strID.ToString();
                        iRoleName.Value = strName.ToString();
                        break;
                    case "8":    //岗位
                        Type_8.Checked = true;
                        iJobLevel.Value = strID.ToString();
                        iJobLevelName.Value = strName.ToString();
                        break;
                    case "51":    //培训班
                        Type_51.Checked = true;
                        iTrainClassID.Value = strID.ToString();
                        iTrainClassName.Value = strName.ToString();
                        break;
                    default:
                        Type_0.Checked = true;
                        break;
                }
                // The visible text area always shows the joined names, whichever type was
                // selected.
                PowerUser.Value = strName.ToString();
                #endregion

                #region 短信功能
                db_param = new SystemParamValue().queryParam(70208005);                                         //短信设置开关按钮
                // The SMS block is visible only when the parameter row exists, its value is "1",
                // CId is not 1 and Flag is not 1. In every other case, including no row, the
                // hiding style is used. The result is also kept in ViewState.
                this.ViewState["IsMessageStyle"] = IsMessageStyle = db_param.Rows.Count > 0 ? (db_param.Rows[0]["ParamValue"].ToString().Equals("1") && (CId != 1) && (Flag != 1)) ? "" : " style=\"display:none;\"" : " style=\"display:none;\"";
                IsMessageSend.Visible = IsMessageStyle.Equals("") ? true : false;
                #endregion

                #region 组织域
                HouseInfo houseInfo = new HouseInfo();
                DataTable dtPrecinct = houseInfo.GetPrecinctByUserID();
                Precincts.BindDataToControl(dtPrecinct, "ID", "ResName", "-1");
                // 共享填数
                if (PublicFuction.CNullToStr(rs.fieldByName("PrecinctID")) != "")
                {
                    // Each stored domain id is trimmed and preselected if the user's own domain
                    // list contains it. Ids outside that list are skipped silently.
                    string[] strPrecincts = rs.fieldByName("PrecinctID").ToString().Split(new char[1] { ',' });
                    for (int i = 0; i < strPrecincts.Length; i++)
                    {
                        if (Precincts.Items.FindByValue(strPrecincts[i].Trim()) != null)
                            Precincts.Items.FindByValue(strPrecincts[i].Trim()).Selected = true;
                    }
                }
                #endregion

                #region 附件权限

                // Without column rights the record stays viewable, but it cannot be saved and no
                // files can be uploaded.
                if (!GetUserPower())
                {
                    btnSave.Visible = false;
                    BtnUpLoad.Visible = false;
                    BtnUpLoadForImg.Visible = false;
                    BtnUpLoadForMobile.Visible = false;
                }
                #endregion
            }

            #region 组织域
            // Runs even when no record was found. It hides both domain rows when the parameter
            // returns "0".
            IsShowPrecinctID = new SystemParamValue().getParamValue("10109025", "1").ToString();
            if (IsShowPrecinctID == "0")
            {
                ShowPrecinctID.Visible = false;
                ShowLine.Visible = false;
            }
            #endregion
        }

        /// <summary>
        /// Answers from ViewState on postbacks, because rs is not loaded then. Only a true result
        /// is cached, so a user denied on the first load reads null later, which gives false.
        /// </summary>
        private bool GetUserPower()
        {
            if (IsPostBack) return true.Equals(this.ViewState["UserPower"]);

            // Both the user id and the stored list are wrapped in commas before CHARINDEX. User 5
            // therefore matches ",3,5," but not ",15,". An empty or NULL PowerUsersID grants
            // access to everyone.
            string sqlWhere = " And A.KindID='" + rs.fieldByName("KindId").ToString() + "' " +
                              "AND (CHARINDEX('," + SystemUsers.UserID.ToString() + ",',','+A.PowerUsersID+',') > 0 " +" OR ISNULL(A.PowerUsersID,'')='') ";
            DataTable dbKind = new HumanResourceLib.Recruitting.Kind().Query(sqlWhere);
            if (dbKind == null || dbKind.Rows.Count <= 0)
            {
                return false;
            }

            this.ViewState["UserPower"] = true;
            return true;
        }

        /// <summary>
        /// Reuses the record's attachment id when it is positive, and otherwise asks SystemFile for
        /// a new one. The upload component saves the posted files under that id, unencrypted, in
        /// the public upload folder. The returned id is what the record must store.
        /// </summary>
        private long uploadFile(long FileID)
        {
            //文件附件信息
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload fileups = new FileUoload()
            {
                EncryptFlag = false,
                SetSavePath = @"\upload\file\public\"
            };
            fileups.Uoload(FileID);

            return FileID;
        }
        #endregion
        #region 自定义函数
        /// <summary>
        /// Chooses a download-only list when downloading is enabled, and otherwise an editable list
        /// whose edit rights follow GetUserPower. Both lists use the attachment id kept in
        /// ViewState by setData.
        /// </summary>
        public String GetEditFileList
        {
            get
            {
                if (IsDownFile.Checked)
                {
                    return new SystemFile().GetDowloadList(PublicFuction.CNullToInt64(this.ViewState["fileID"]), "0");
                }
                else
                {
                    return new SystemFile().GetEditList(PublicFuction.CNullToInt64(this.ViewState["fileID"]), GetUserPower());
                }
            }
        }

        public String GetEditFileListForImg
        {
            // A zero image id returns an empty string without querying the file store. The mobile
            // getter below does the same.
            get { return PublicFuction.CNullToInt64(this.ViewState["ImgFileID"]) == 0 ? "" : new SystemFile().GetEditList(PublicFuction.CNullToInt64(this.ViewState["ImgFileID"]), GetUserPower()); }
        }

        public String GetEditFileListForMobile
        {
            get { return PublicFuction.CNullToInt64(this.ViewState["MobileImgFileID"]) == 0 ? "" : new SystemFile().GetEditList(PublicFuction.CNullToInt64(this.ViewState["MobileImgFileID"]), GetUserPower()); }
        }
        #endregion

        //---------------------------------- 添加方法实现 -------------------------------------------//
        protected override void OnInit(EventArgs e)
        {
            // Runs before the base initialisation.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {

        }

        #region 保存按钮
        /// <summary>
        /// The order matters: the controls are collected first, then the input is validated, the
        /// cache is cleared, files are uploaded and finally the record is written. Any failed check
        /// writes a message and returns before the database is touched.
        /// </summary>
        protected void save_ServerClick(object sender, EventArgs e)
        {
            getData();

            if (CompanyID == 122)
            {
                // For this company, a restricted permission type with no chosen ids is refused.
                // This is the "0" fallback produced by getData.
                if (PublicFuction.CNullToInt(pageData.getValue("PowerType")) > 0 && pageData.getValue("PowerUser") == "0")
                {
                    Response.Write("<script>alert(\"请选择浏览人！\");</script>");
                    return;
                }
            }

            // Single quotes in the column id are doubled before it is placed in the SQL filter. A
            // null value becomes an empty string.
            DataTable dbKind = new HumanResourceLib.Recruitting.Kind().Query(" And A.KindID='" + (pageData.getValue("resourceKind") ?? "").Replace("'", "''") + "' ");
            if (dbKind == null || dbKind.Rows.Count <= 0)
            {
                PublicFuction.PopMsg("此栏目不存在，不能在此栏目下做信息发布！");
                return;
            }
            else
            {
                // The column must exist and have Status "1". Any other status blocks saving.
                if (dbKind.Rows.Count > 0 && dbKind.Rows[0]["Status"].ToString() != "1")
                {
                    PublicFuction.PopMsg("此栏目已停用，不能在此栏目下做信息发布！");
                    return;
                }
            }
            //NS2016-2353，图片首页轮询，必需要有图片
            if (IsHomePic.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(imgFileID.Value)).Rows.Count <= 0)
            {
                PublicFuction.PopMsg("图片首页轮询信息，请上传图片！");
                return;
            }
            //NS2016-2354，横幅推荐，必需要有图片
            if (IsBar.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(imgFileID.Value)).Rows.Count <= 0)
            {
                PublicFuction.PopMsg("横幅推荐信息，请上传图片！");
                return;
            }
            if (IsMobileHomePic.Checked && new SystemFile().QueryFile(PublicFuction.CNullToInt64(mobileFileID.Value)).Rows.Count <= 0)
            {
                PublicFuction.PopMsg("移动端首页图片新闻，请上传图片！");
                return;
            }

            #region 操作数据库

            try
            {
                // Clears every cache key matching the news prefix so lists refresh after the edit.
                // Any cache failure is swallowed so it cannot block the save.
                if (CacheManage.isCacheEnabled)
                    CacheManage.DeleteLike(new List<string> { KeyRule.GenKey(SystemCacheKey.News) });
            }
            catch { };

            try
            {
                long FileID = PublicFuction.CNullToInt64(pageData.getValue("FileID"));    //文件ID
                // The upload runs before the update table is built, so a new attachment id is what
                // gets written to FileID.
                FileID = uploadFile(FileID);             // 上传附件

                #region 编辑
                Hashtable tbResource = new Hashtable();
                tbResource.Add("KindId", pageData.getValue("resourceKind"));                 //知识分类
                tbResource.Add("Keywords", pageData.getValue("keyWords"));                  //关键字
                tbResource.Add("Title", pageData.getValue("title"));                          //标题
                // An empty status code is replaced with rs.getMaxShedule(). On a postback rs is an
                // unloaded instance, so the value comes from that call, not from the record.
                tbResource.Add("LinkURL", pageData.getValue("shedule").Equals("") ? rs.getMaxShedule() : pageData.getValue("shedule"));      //启用编码
                tbResource.Add("Summary", pageData.getValue("summary"));                        //摘要
                tbResource.Add("Content", pageData.getValue("Content"));                        //内容
                tbResource.Add("ContentJson", pageData.getValue("ContentJson"));                //内容
                tbResource.Add("StartDate", PublicFuction.CStrToDate(pageData.getValue("StartDate")));            //生效时间
                tbResource.Add("PublicDate", PublicFuction.CStrToDate(pageData.getValue("PublicDate")));            //发布时间
                tbResource.Add("LimitDay", PublicFuction.CStrToInt(pageData.getValue("ValidDays")));             //有效天数
                tbResource.Add("State", PublicFuction.CStrToSnt(pageData.getValue("pRange")));                  //范围
                tbResource.Add("FileID", FileID);                                      //文件ID 
                tbResource.Add("ImgFileID", PublicFuction.CNullToInt64(pageData.getValue("ImgFileID")));                     //图片文件ID
                tbResource.Add("MobileImgFileID", PublicFuction.CNullToInt64(pageData.getValue("MobileImgFileID")));                     //移动端图片文件ID
                tbResource.Add("FromBy", pageData.getValue("fromBy"));                        //资源来源
                tbResource.Add("IsScroll", IsScroll.Checked ? "1" : "0");       //是否滚动
                tbResource.Add("IsNew", IsNew.Checked ? "1" : "0");       //是否最新
                tbResource.Add("IsBoldRed", IsBoldRed.Checked ? "1" : "0");       //是否加粗标红
                tbResource.Add("NewLastDays", txtNewLastDays.Text);       //最新天数
                tbResource.Add("TopPoint", TopPoint.Checked ? "1" : "0");     //是否置顶
                tbResource.Add("IsHomePic", IsHomePic.Checked ? "1" : "0");   //图片首页轮询
                tbResource.Add("IsBar", IsBar.Checked ? "1" : "0");   //横幅推荐
                tbResource.Add("IsHomeText", IsHomeText.Checked ? "1" : "0");   //主页文字新闻
                tbResource.Add("IsMobileHomePic", IsMobileHomePic.Checked ? "1" : "0");   //移动端首页图片
                tbResource.Add("IsUseURL", pageData.getValue("IsUseURL"));           //URL转跳
                tbResource.Add("URL", pageData.getValue("URL"));           //URL转跳
                tbResource.Add("IsComment", pageData.getValue("IsComment"));           //是否评论
                tbResource.Add("ScrollDays", txtScrollDays.Text.Trim());              //滚动
                tbResource.Add("IsRelease", pageData.getValue("IsRelease"));          //发布范围
                tbResource.Add("IsDownFile", pageData.getValue("IsDownFile"));      //是否提供下载
                if (IsShowPrecinctID == "1")
                {
                    tbResource.Add("PrecinctID", pageData.getValue("PrecinctID"));          //组织域
                }
                if (skindid == "2010") tbResource.Add("ColorSize", pageData.getValue("ColorSize"));   //字体颜色

                // An unpinned record stores "0" top days, so a stale count from earlier is not
                // kept.
                if (TopPoint.Checked)
                {
                    tbResource.Add("TopDays", txtTopDays.Text);
                }
                else
                {
                    tbResource.Add("TopDays", "0");
                }

                // The permission type and ids are passed alongside the resource fields. Edit
                // receives both tables together with the record id from ViewState.
                Hashtable tbRSEOA = new Hashtable();
                tbRSEOA.Add("PowerType", pageData.getValue("PowerType"));             //权限类型
                tbRSEOA.Add("PowerUser", pageData.getValue("PowerUser"));             //权限用户
                new HumanResourceLib.Recruitting.Resource().Edit(tbResource, tbRSEOA, PublicFuction.CNullToInt64(this.ViewState["Id"]));
                #endregion

                #region 发送短信

                // The recipients' mobile numbers are left in session for the client-side
                // Message.Send routine. The row count is passed into the emitted script.
                if (IsMessageSend != null && IsMessageSend.Checked)
                {
                    DataTable db = new RelateUser().getRelateUserMobile(this.ViewState["SID"].ToString(),
                                                                        "WEB_Resource");
                    System.Web.HttpContext.Current.Session["Document_SendMobile_Table"] = db;

                    this.Response.Write("<script>window.attachEvent(\"onload\",function(){setTimeout(Message.Send(" + db.Rows.Count + "),100);});</script>");
                }
                else
                {
                    // Without SMS, the user gets an alert and SaveOK runs once the page reloads.
                    Response.Write("<script>alert(\"保存成功！\");window.onload=function(){SaveOK();};</script>");
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure in the upload or the edit only shows the exception message. Nothing
                // already done is undone here.
                PublicFuction.PopMsg(ex.Message);
                return;
            }
            #endregion
        }
        #endregion
        protected void pRange_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
