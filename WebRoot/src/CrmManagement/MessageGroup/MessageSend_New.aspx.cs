/*
 * Builds the edit form for a group text message and serves its Ajax calls. On first load it reads
 * the message kind from the query string and the access ID from session, then decides which
 * customer types, buttons and repeat-control options are usable. It either fills the form from a
 * stored record through GetData, or, for a new record, resolves the type label and template list.
 * SetMessageGroupType must run before BindMessageTemplate, because the template lookup reads the
 * label it writes into spanMessageGroupType. The AjaxPro methods let client script save the form
 * as JSON, fetch templates and keywords, and write an existing record's edits back to the main
 * database through SyncMessageGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using AjaxPro;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib;
using Microsoft.JScript;

namespace WebRoot.CrmManagement.MessageGroup
{
    public partial class MessageSend_New : BasePage
    {
        /// <summary>
        /// Service object that every data call on this page goes through; each page instance
        /// creates its own.
        /// </summary>
        private ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        /// <summary>
        /// Set from session only on first load, so it is empty on postbacks; the Ajax methods read
        /// Session directly instead of this field.
        /// </summary>
        protected string DBAccessID = "";
        /// <summary>
        /// Starts as the query-string kind, and GetData overwrites it with the stored record's
        /// kind.
        /// </summary>
        protected string MessageGroupKind = "";
        /// <summary>
        /// Stays 0 for a new record; GetData sets it from the loaded row's ID.
        /// </summary>
        protected long PrimaryID = 0;//表ID
        protected string MessageGroupCode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including postbacks, so client script can always reach the
            // AjaxMethod members.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CrmManagement.MessageGroup.MessageSend_New)); //初始化
            if (!IsPostBack)
            {
                // Session must hold DBAccessID; if it is missing, ToString throws before any
                // control is set up.
                DBAccessID = Session["DBAccessID"].ToString();
                MessageGroupKind = Request.QueryString["MessageGroupKind"] == null ? "" : Request.QueryString["MessageGroupKind"].ToString();
                long id;
                // TryParse leaves id at 0 when the parameter is missing or not a number, so such a
                // request is handled as a new record.
                long.TryParse(Request.QueryString["id"], out id);
                if (MessageGroupKind != "1")
                {
                    //分期类短信 修改、提交和同步才显示
                    if (MessageGroupKind == "4" || MessageGroupKind == "6" || MessageGroupKind == "7")
                    {
                        // For the kinds 4, 6 and 7, Submit replaces the add button; the access
                        // rule at the end of Page_Load can still hide Submit.
                        btnSubmit.Visible = true;
                        btnMsgAdd.Visible = false;
                    }
                    // Every kind except "1" loses customer-type option "8", and kinds 3, 4 and 5
                    // also lose option "2"; GetData repeats this rule after it enables all items.
                    chkCustomerType.Items.FindByValue("8").Enabled = false;
                    if (MessageGroupKind == "3" || MessageGroupKind == "4" || MessageGroupKind == "5")
                        chkCustomerType.Items.FindByValue("2").Enabled = false;
                }
                // Kind 5 is the only kind for which the repeat-control choice is editable.
                if (MessageGroupKind == "5")
                    rdoControlNum.Enabled = true;
                // Default repeat-control choice: kinds 1 and 5 select the item with value "0", and
                // every other kind selects "1"; GetData later replaces this with the stored value.
                rdoControlNum.SelectedIndex = rdoControlNum.Items.IndexOf(MessageGroupKind == "1" || MessageGroupKind == "5" ? rdoControlNum.Items.FindByValue("0") : rdoControlNum.Items.FindByValue("1"));
                DataTable dt = bll.GetChargeSubjectList();
                // Bound before GetData runs, so the stored ChargeSubject values can be matched
                // against these items.
                cboChargeSubject.BindDataToControl(dt, "ID", "ChargeItemName", "-1");

                if (id > 0)
                {
                    // GetData may replace MessageGroupKind with the stored kind, and the access
                    // check below then uses that value.
                    GetData(id);
                }
                else
                {
                    // For a new record the type label must exist first, because
                    // BindMessageTemplate looks templates up by it.
                    SetMessageGroupType();
                    BindMessageTemplate(id, 0);
                }
                // Hides every edit button when access ID "1" meets kinds 1, 2 or 5, or when any
                // other access ID meets any other kind. For example, access ID "1" with kind "4"
                // keeps the buttons, while access ID "2" with kind "4" hides them. This step runs
                // last, so it overrides the visibility that earlier steps and GetData set.
                if (DBAccessID == "1" && (MessageGroupKind == "1" || MessageGroupKind == "2" || MessageGroupKind == "5")
                    || DBAccessID != "1" && MessageGroupKind != "1" && MessageGroupKind != "2" && MessageGroupKind != "5")
                {
                    btnMsgAdd.Visible = false;
                    btnSaveDraft.Visible = false;
                    btnSubmit.Visible = false;
                }
            }
        }

        #region AJAXPRO 方法
        /// <summary>
        /// 保存短信数据，Status=1 提交，Status=0 保存草稿
        /// </summary>
        /// <param name="saveJson"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string saveJson)
        {
            // The client posts the whole form as one JSON string, which is mapped onto
            // MessageEntity.
            ServiceLib.MessageGroupSend.MessageEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.MessageGroupSend.MessageEntity>(saveJson);
            ReturnCode rt = bll.Save(entity);
            // After a successful save (positive Code) of a kind-4 record under access ID "1", the
            // record is synced using rt.Code as its ID. The sync result is discarded, so the
            // client sees only the save result.
            if (Session["DBAccessID"].ToString() == "1" && rt.Code > 0 && entity.MessageGroupKind == "4")
            {
                bll.SyncMessageGroup(rt.Code, entity);
            }
            // The JSON is passed through JScript escape, so client script must unescape it; the
            // template and keyword methods below return plain JSON.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(rt));

        }

        /// <summary>
        /// 获取短信类型
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetTemplate(string type)
        {
            // Convert.ToInt16 throws on non-numeric input or on values outside ±32767, and turns a
            // null string into 0.
            DataTable dt = bll.GetTemplateByType(System.Convert.ToInt16(type));
            // DataTableConverter writes the rows as an array of objects keyed by column name.
            string JSON = Newtonsoft.Json.JsonConvert.SerializeObject(dt, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.DataTableConverter() });
            return JSON;
        }

        /// <summary>
        /// 获取模板内容
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetTemplateContent(string ID)
        {
            // Template IDs above 32767 make Convert.ToInt16 throw an overflow error before any
            // lookup happens.
            DataTable dt = bll.GetTemplateByID(System.Convert.ToInt16(ID));
            string JSON = Newtonsoft.Json.JsonConvert.SerializeObject(dt, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.DataTableConverter() });
            return JSON;
        }

        /// <summary>
        /// 判断变量是否被占用
        /// </summary>
        /// <param name="TemplateID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string IsUsing(string TemplateID)
        {
            // Returns the template row for the ID as plain JSON, exactly like GetTemplateContent.
            DataTable dt = bll.GetTemplateByID(System.Convert.ToInt16(TemplateID));
            string JSON = Newtonsoft.Json.JsonConvert.SerializeObject(dt, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.DataTableConverter() });
            return JSON;
        }

        /// <summary>
        /// 获取变量
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetKeyWords()
        {
            // The keyword rows go back as unescaped JSON.
            DataTable dt = bll.GetKeyWords();
            string JSON = Newtonsoft.Json.JsonConvert.SerializeObject(dt, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.DataTableConverter() });
            return JSON;
        }

        /// <summary>
        /// 获取分期的
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetMessageGroupDataByKind(string MessageKind, long ID)
        {
            // Passes the kind and ID straight to the service and returns the rows as plain JSON.
            DataTable dt = bll.GetMessageGroupDataByKind(MessageKind, ID);
            string JSON = Newtonsoft.Json.JsonConvert.SerializeObject(dt, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.DataTableConverter() });
            return JSON;
        }

        /// <summary>
        /// 同步短信组
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string SyncMessageGroup(long ID, string saveJson)
        {
            // The record is reloaded so the permission check uses stored values rather than the
            // posted JSON.
            DataTable dtCheck = bll.GetByID(ID);
            // Refuses unless all of these hold: the session access ID is "1", the record exists,
            // its status is "4", and the current user created it. These are the same conditions
            // under which GetData shows btnSync.
            if (Session["DBAccessID"].ToString() != "1" || dtCheck == null || dtCheck.Rows.Count == 0
                || dtCheck.Rows[0]["MessageGroupStatus"].ToString() != "4" || SystemUsers.UserID.ToString() != dtCheck.Rows[0]["CreateUserID"].ToString())
            {
                // The refusal mirrors the Code/Summary fields of ReturnCode, so the client can
                // read both replies the same way.
                return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(new { Code = -1, Summary = "无权同步该短信组！" }));
            }
            ServiceLib.MessageGroupSend.MessageEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceLib.MessageGroupSend.MessageEntity>(saveJson);
            ParameterList argParam = new ParameterList();
            // Each parameter is bound to the matching placeholder in the UPDATE below; the sizes
            // given are 8 for BigInt and DateTime and 500 for the text columns.
            argParam.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, (object)ID);
            argParam.addParameter("@FlowLayerID", SqlDbType.Int, 100, (object)entity.WorkFlowType);
            argParam.addParameter("@TemplateID", SqlDbType.BigInt, 8, (object)entity.TemplateID);
            argParam.addParameter("@MessageContent", SqlDbType.NVarChar, 500, (object)entity.MessageContent);
            argParam.addParameter("@MessageGroupSendTime", SqlDbType.DateTime, 8, (object)entity.MessageGroupSendTime);
            argParam.addParameter("@Remark", SqlDbType.NVarChar, 500, (object)entity.Remark);

            // Only the flow layer, template, content, send time and remark are overwritten, plus
            // the UpdateDate stamp; the customer and charge filters stay as they are.
            string _strSqlMessageUpdate = "UPDATE CRM_MessageGroup SET FlowLayerID=@FlowLayerID,TemplateID=@TemplateID,MessageContent=@MessageContent,MessageGroupSendTime=@MessageGroupSendTime,Remark=@Remark,UpdateDate=GetDate() WHERE ID=@MessageGroupID ";

            ReturnCode rt = BelleRia.DataSource.Execute(_strSqlMessageUpdate, argParam);
            // A positive Code counts as success. For kind 4 the service's own sync result replaces
            // rt, so its Summary is what the client sees.
            if (rt.Code > 0)
            {
                if (entity.MessageGroupKind == "4")  //分期类短信后续处理
                {
                    rt = bll.SyncMessageGroup(ID, entity);
                }
                else
                {
                    rt.Summary = "同步成功！";
                }
            }
            else
            {
                // A failed UPDATE skips the kind-4 follow-up entirely.
                rt.Summary = "主库数据保存失败！";
            }
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(rt));
        }

        #endregion

        #region 方法


        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="id"></param>
        private void GetData(long id)
        {
            // The user ID is kept as a string because it is compared with the CreateUserID column
            // as text.
            string UserID = SystemUsers.UserID.ToString();
            string strParkChargeDateBegin = string.Empty;
            string strParkChargeDateEnd = string.Empty;
            string strShouldChargeDateBegin = string.Empty;
            string strShouldChargeDateEnd = string.Empty;
            string strCalcBegin = string.Empty;
            string strCalcEnd = string.Empty;
            string strMessageSendTime = string.Empty;

            // If the record is not found, nothing on the form changes and SetMessageGroupType is
            // not called.
            DataTable dt = bll.GetByID(id);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The back button appears only when an existing record has loaded.
                btnBack.Visible = true;
                DataRow dr = dt.Rows[0];
                PrimaryID = long.Parse(dr["ID"].ToString());
                MessageGroupCode = dr["MessageGroupCode"].ToString();
                // From here on, the stored kind drives all logic, including the access check at
                // the end of Page_Load, whatever the query string said.
                MessageGroupKind = dr["MessageGroupKind"].ToString();
                if (MessageGroupKind == "4" || MessageGroupKind == "6" || MessageGroupKind == "7")
                {   //分期提交按钮逻辑
                    // Sync is offered only to the creator, under access ID "1", for a record in
                    // status "4".
                    if (DBAccessID == "1" && dr["MessageGroupStatus"].ToString() == "4" && UserID == dr["CreateUserID"].ToString())
                    {
                        btnSync.Visible = true;
                    }
                    btnSubmit.Visible = true;
                    btnMsgAdd.Visible = false;
                }
                // Editing is limited to drafts (status "0") owned by the current user. This check
                // also hides the Submit button shown just above.
                if (dr["MessageGroupStatus"].ToString() != "0" || UserID != dr["CreateUserID"].ToString())  //只有数据为保存草稿且为本人的情况 才能修改
                {
                    btnMsgAdd.Visible = false;
                    btnSaveDraft.Visible = false;
                    btnSubmit.Visible = false;
                }
                rdoWorkFlowType.SelectedIndex = rdoWorkFlowType.Items.IndexOf(rdoWorkFlowType.Items.FindByValue(dr["FlowLayerID"].ToString()));
                // Runs after MessageGroupKind has been set from the record, so the label reflects
                // the stored kind.
                SetMessageGroupType();
                // Records that are not drafts show the template name as fixed text, except in the
                // syncable case, which keeps the drop-down so the template can still be changed.
                if (dr["MessageGroupStatus"].ToString() != "0")  //不属于草稿状态短信  模板信息不能修改
                {
                    if (DBAccessID == "1" && (MessageGroupKind == "4" || MessageGroupKind == "6" || MessageGroupKind == "7") && dr["MessageGroupStatus"].ToString() == "4" && UserID == dr["CreateUserID"].ToString())  //分期类短信要绑定数据
                    {
                        BindMessageTemplate(id, long.Parse(dr["TemplateID"].ToString()));  //绑定下拉框
                        sltMsgTemplete.SelectedIndex = sltMsgTemplete.Items.IndexOf(sltMsgTemplete.Items.FindByValue(dr["TemplateID"].ToString())); // 获取选中状态信息
                    }
                    else
                    {
                        spanMsgTemplete.InnerText = dr["TemplateName"].ToString();
                        sltMsgTemplete.Visible = false;
                    }
                }
                else
                {
                    BindMessageTemplate(id, long.Parse(dr["TemplateID"].ToString()));  //绑定下拉框
                    sltMsgTemplete.SelectedIndex = sltMsgTemplete.Items.IndexOf(sltMsgTemplete.Items.FindByValue(dr["TemplateID"].ToString())); // 获取选中状态信息
                }
                txtContent.Value = dr["MessageContent"].ToString();


                // All customer types are enabled first so every stored value can be checked. The
                // kind rule then disables items again, and those items keep their checked state.
                // For example, "1,3" checks the items with values "1" and "3"; a value with no
                // matching item is skipped.
                if (!string.IsNullOrEmpty(dr["CustomerType"].ToString()))
                {
                    foreach (ListItem ite in chkCustomerType.Items)
                    {
                        ite.Enabled = true;
                    }
                    string strCustomerType = dr["CustomerType"].ToString();
                    string[] arrCustomerType = strCustomerType.Split(',');
                    for (int j = 0; j < arrCustomerType.Length; j++)
                    {
                        for (int i = 0; i < chkCustomerType.Items.Count; i++)
                        {
                            if (arrCustomerType[j].ToString() == chkCustomerType.Items[i].Value)
                            {
                                chkCustomerType.Items[i].Selected = true;
                                break;
                            }
                        }
                    }
                    if (MessageGroupKind != "1")
                    {
                        chkCustomerType.Items.FindByValue("8").Enabled = false;
                        if (MessageGroupKind == "3" || MessageGroupKind == "4" || MessageGroupKind == "5")
                            chkCustomerType.Items.FindByValue("2").Enabled = false;
                    }
                }
                // Tag items are matched the same way but are not re-enabled first.
                if (!string.IsNullOrEmpty(dr["CustomerTag"].ToString()))
                {
                    string strCustomerTag = dr["CustomerTag"].ToString();
                    string[] arrCustomerTag = strCustomerTag.Split(',');
                    for (int j = 0; j < arrCustomerTag.Length; j++)
                    {
                        for (int i = 0; i < chkCustomerTag.Items.Count; i++)
                        {
                            if (arrCustomerTag[j].ToString() == chkCustomerTag.Items[i].Value)
                            {
                                chkCustomerTag.Items[i].Selected = true;
                                break;
                            }
                        }
                    }
                }
                // Dates are shown as yyyy-MM-dd, and 1900-01-01 is treated as no date and shown
                // blank; the same rule applies to each date range below.
                if (!string.IsNullOrEmpty(dr["ParkChargeDateBegin"].ToString())) strParkChargeDateBegin = DateTime.Parse(dr["ParkChargeDateBegin"].ToString()).ToString("yyyy-MM-dd");
                txtParkChargeDateBegin.Value = string.Equals(strParkChargeDateBegin, "1900-01-01") == true ? string.Empty : strParkChargeDateBegin;

                if (!string.IsNullOrEmpty(dr["ParkChargeDateEnd"].ToString())) strParkChargeDateEnd = DateTime.Parse(dr["ParkChargeDateEnd"].ToString()).ToString("yyyy-MM-dd");
                txtParkChargeDateEnd.Value = string.Equals(strParkChargeDateEnd, "1900-01-01") == true ? string.Empty : strParkChargeDateEnd;

                // Package kinds are all enabled, then the stored comma-separated values are
                // checked.
                if (!string.IsNullOrEmpty(dr["PackageKind"].ToString()))
                {
                    foreach (ListItem ite in chkPackageKind.Items)
                    {
                        ite.Enabled = true;
                    }
                    string strPackageKind = dr["PackageKind"].ToString();
                    string[] arrPackageKind = strPackageKind.Split(',');
                    for (int j = 0; j < arrPackageKind.Length; j++)
                    {
                        for (int i = 0; i < chkPackageKind.Items.Count; i++)
                        {
                            if (arrPackageKind[j].ToString() == chkPackageKind.Items[i].Value)
                            {
                                chkPackageKind.Items[i].Selected = true;
                                break;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(dr["ShouldChargeDateBegin"].ToString())) strShouldChargeDateBegin = DateTime.Parse(dr["ShouldChargeDateBegin"].ToString()).ToString("yyyy-MM-dd");
                txtShouldChargeDateBegin.Value = string.Equals(strShouldChargeDateBegin, "1900-01-01") == true ? string.Empty : strShouldChargeDateBegin;

                if (!string.IsNullOrEmpty(dr["ShouldChargeDateEnd"].ToString())) strShouldChargeDateEnd = DateTime.Parse(dr["ShouldChargeDateEnd"].ToString()).ToString("yyyy-MM-dd");
                txtShouldChargeDateEnd.Value = string.Equals(strShouldChargeDateEnd, "1900-01-01") == true ? string.Empty : strShouldChargeDateEnd;

                if (!string.IsNullOrEmpty(dr["CalcBeginDate"].ToString())) strCalcBegin = DateTime.Parse(dr["CalcBeginDate"].ToString()).ToString("yyyy-MM-dd");
                txtCalcBegin.Value = string.Equals(strCalcBegin, "1900-01-01") == true ? string.Empty : strCalcBegin;

                if (!string.IsNullOrEmpty(dr["CalcEndDate"].ToString())) strCalcEnd = DateTime.Parse(dr["CalcEndDate"].ToString()).ToString("yyyy-MM-dd");
                txtCalcEnd.Value = string.Equals(strCalcEnd, "1900-01-01") == true ? string.Empty : strCalcEnd;

                // Matched against the combo items bound in Page_Load.
                if (!string.IsNullOrEmpty(dr["ChargeSubject"].ToString()))
                {
                    string strChargeSubject = dr["ChargeSubject"].ToString();
                    string[] arrChargeSubject = strChargeSubject.Split(',');
                    for (int j = 0; j < arrChargeSubject.Length; j++)
                    {
                        for (int i = 0; i < cboChargeSubject.Items.Count; i++)
                        {
                            if (arrChargeSubject[j].ToString() == cboChargeSubject.Items[i].Value.ToString())
                            {
                                cboChargeSubject.Items[i].Selected = true;
                                break;
                            }
                        }
                    }
                }
                // An amount equal to -1 (for example "-1.00") is shown blank, as is an empty
                // value; any other amount, such as "200", is shown as stored.
                if (!string.IsNullOrEmpty(dr["ChargeSumBegin"].ToString())) txtChargeSumBegin.Value = decimal.Parse(dr["ChargeSumBegin"].ToString()) == -1 ? string.Empty : dr["ChargeSumBegin"].ToString(); else txtChargeSumBegin.Value = string.Empty;
                if (!string.IsNullOrEmpty(dr["ChargeSumEnd"].ToString())) txtChargeSumEnd.Value = decimal.Parse(dr["ChargeSumEnd"].ToString()) == -1 ? string.Empty : dr["ChargeSumEnd"].ToString(); else txtChargeSumEnd.Value = string.Empty;

                rdoDelaySum.SelectedIndex = rdoDelaySum.Items.IndexOf(rdoDelaySum.Items.FindByValue(dr["IsIncludeDelaySum"].ToString()));
                // House names are HTML-decoded before display.
                txtHouseName.Value = HttpUtility.HtmlDecode(dr["HouseNames"].ToString());
                hidHouseID.Value = dr["HouseIDs"].ToString();
                if (MessageGroupKind == "5")
                    rdoControlNum.Enabled = true;
                // The stored repeat-control value replaces the default chosen in Page_Load.
                rdoControlNum.SelectedIndex = rdoControlNum.Items.IndexOf(rdoControlNum.Items.FindByValue(dr["IsRepeatControl"].ToString()));
                //设置分期类业务
                if (MessageGroupKind == "4" || MessageGroupKind == "6" || MessageGroupKind == "7")
                {
                    // Instalment kinds keep only the hour, so a stored 08:30 send time shows as
                    // "08"; the other kinds show the full date and minute.
                    if (!string.IsNullOrEmpty(dr["MessageGroupSendTime"].ToString())) strMessageSendTime = DateTime.Parse(dr["MessageGroupSendTime"].ToString()).ToString("HH");
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["MessageGroupSendTime"].ToString())) strMessageSendTime = DateTime.Parse(dr["MessageGroupSendTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                }
                txtMessageGroupSendTime.Value = strMessageSendTime;

                remark.Value = dr["Remark"].ToString();
            }

        }

        /// <summary>
        /// 加载短信类型字典
        /// </summary>
        private Dictionary<string, string> GetDicMessageGroupTypeList()
        {
            // Maps each kind code to a menu ID that SetMessageGroupType looks up in the MenuID
            // column of GetOpRoleList; a fresh dictionary is built on every call.
            return new Dictionary<string, string>() 
            {
                { "1", "70201205" },
                { "2", "70201210" },
                { "3", "70201215" },
                { "4", "70201220" },
                { "5", "70201225" },
                { "6", "70201230" },
                { "7", "70201235" },
                { "8", "70201240" }
            };
        }

        /// <summary>
        /// 设置短信类型
        /// </summary>
        private void SetMessageGroupType()
        {
            string OperateMenuID = string.Empty;
            // These rows supply the MenuID and MenuName pairs used to resolve the label.
            DataTable dt = bll.GetOpRoleList();
            if (dt != null && dt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(MessageGroupKind))
                {
                    // An unknown kind leaves OperateMenuID null, so the filter below becomes
                    // MenuID='' and matches no row.
                    GetDicMessageGroupTypeList().TryGetValue(MessageGroupKind, out OperateMenuID);
                    // DataTable.Select filter expression; the first matching row supplies the
                    // label.
                    DataRow[] drs = dt.Select("MenuID='" + OperateMenuID + "'");
                    if (drs != null && drs.Length > 0)
                    {
                        spanMessageGroupType.InnerHtml = drs[0]["MenuName"].ToString();
                    }
                    else
                    {
                        // When the kind cannot be resolved, the add and save-draft buttons are
                        // hidden, but Submit is left as it was.
                        spanMessageGroupType.InnerHtml = "未知类别";
                        btnMsgAdd.Visible = false;
                        btnSaveDraft.Visible = false;
                    }
                }
                else
                {
                    spanMessageGroupType.InnerHtml = "未知类别";
                    btnMsgAdd.Visible = false;
                    btnSaveDraft.Visible = false;
                }
            }
            else
            {
                spanMessageGroupType.InnerHtml = "未知类别";
                btnMsgAdd.Visible = false;
                btnSaveDraft.Visible = false;
            }
        }

        /// <summary>
        /// 绑定短信模板
        /// </summary>
        private void BindMessageTemplate(long id, long CurrentTemplateID)
        {
            DataTable dt;
            // An existing record's lookup includes its current template ID; a new record passes
            // "1" in that position.
            if (id > 0)
            {
                dt = bll.GetTemplateByMessageType(CurrentTemplateID, spanMessageGroupType.InnerText);
            }
            else
            {
                dt = bll.GetTemplateByMessageType("1", spanMessageGroupType.InnerText);//只有修改的情况下才传TemplateID
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Items are appended without clearing, so the list holds exactly one set only
                    // because each load calls this once.
                    sltMsgTemplete.Items.Add(new ListItem(dr["TemplateName"].ToString(), dr["ID"].ToString()));
                }
            }
        }

        #endregion

    }
}
