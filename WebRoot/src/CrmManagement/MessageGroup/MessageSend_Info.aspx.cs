/*
 * Loads one saved message group on the first request and copies its stored settings into the
 * page's controls: radio lists, comma-separated checkbox selections, date ranges, amount bounds,
 * the house selection, the send time and the remark. Page_Load reads DBAccessID and id from the
 * query string, binds the charge-subject combo, then calls GetData only for a positive id.
 * SetMessageGroupType runs after that because it relies on the MessageGroupKind value GetData
 * sets. That kind is mapped through a fixed dictionary to a menu ID, and its menu name from the
 * role list is shown, with a fixed unknown-category label as the fallback.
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
using System.Collections.Generic;
using ServiceLib;
using ServiceLib.MessageGroupSend;
using Newtonsoft.Json;
using System.Web.Configuration;
using System.Security.Cryptography;
using BelleRia.Base;
using log4net;

namespace WebRoot.CrmManagement.MessageGroup
{
    /// <summary>
    /// DBAccessID, MessageGroupKind and PrimaryID pass values from Page_Load through GetData into
    /// SetMessageGroupType within one request; they are field values of the page instance and are
    /// not kept across postbacks.
    /// </summary>
    public class MessageSend_Info : BasePage
    {
        ServiceLib.MessageGroupSend.MessageNew bll = new MessageNew();
        protected string DBAccessID = "";
        protected string MessageGroupKind = "";
        protected long PrimaryID = 0;
        protected HtmlForm form1;
        protected HtmlGenericControl spanMessageGroupType;
        protected RadioButtonList rdoWorkFlowType;
        protected HtmlInputText txtMsgCode;
        protected HtmlGenericControl spanMsgTemplete;
        protected HtmlInputHidden hidTempletType;
        protected HtmlTextArea txtContent;
        protected HtmlInputText txtMessageGroupSendTime;
        protected CheckBoxList chkCustomerType;
        protected CheckBoxList chkCustomerTag;
        protected HtmlInputText txtParkChargeDateBegin;
        protected HtmlInputText txtParkChargeDateEnd;
        protected CheckBoxList chkPackageKind;
        protected CheckBoxList chkProfession;
        protected HtmlInputText txtShouldChargeDateBegin;
        protected HtmlInputText txtShouldChargeDateEnd;
        protected HtmlInputText txtCalcBegin;
        protected HtmlInputText txtCalcEnd;
        protected Obtelix.Web.Control.ObtelixComboBox cboChargeSubject;
        protected HtmlInputText txtChargeSumBegin;
        protected HtmlInputText txtChargeSumEnd;
        protected RadioButtonList rdoDelaySum;
        protected HtmlTextArea txtHouseName;
        protected HtmlInputHidden hidHouseID;
        protected RadioButtonList rdoControlNum;
        protected HtmlInputText remark;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MessageSend_Info));

            if (!IsPostBack)
            {
                // A missing DBAccessID defaults to "1"; this page reads it from the query string,
                // whereas the detail grid reads it from session.
                DBAccessID = Request.QueryString["DBAccessID"] == null ? "1" : Request.QueryString["DBAccessID"].ToString();
                // A missing or non-numeric id leaves PrimaryID at 0, so no record is loaded and
                // the controls keep their defaults.
                long.TryParse(Request.QueryString["id"], out PrimaryID);
                // The combo is bound before GetData runs so its items already exist when the
                // stored charge subjects are marked selected.
                cboChargeSubject.BindDataToControl(bll.GetChargeSubjectList(DBAccessID), "ID", "ChargeItemName", "-1");
                if (PrimaryID > 0)
                {
                    GetData(PrimaryID);
                }
                // This also runs when no record was loaded; MessageGroupKind is then empty and the
                // unknown-category label is shown.
                SetMessageGroupType();
            }
        }

        private void GetData(long id)
        {
            string _ParkChargeDateBegin = string.Empty;
            string _ParkChargeDateEnd = string.Empty;
            string _ShouldChargeDateBegin = string.Empty;
            string _ShouldChargeDateEnd = string.Empty;
            string _CalcBeginDate = string.Empty;
            string _CalcEndDate = string.Empty;
            string _messageGroupSendTime = string.Empty;
            // GetByID uses the DBAccessID that Page_Load set; if no row comes back, nothing on the
            // page is changed.
            DataTable table = bll.GetByID(DBAccessID, id);
            if (table != null && table.Rows.Count > 0)
            {
                DataRow dr = table.Rows[0];
                PrimaryID = long.Parse(dr["ID"].ToString());

                //单选按钮list赋值，需要判断是否有项存在，否则选中时会出现异常
                rdoWorkFlowType.SelectedIndex = rdoWorkFlowType.Items.IndexOf(rdoWorkFlowType.Items.FindByValue(dr["FlowLayerID"].ToString()));

                // The kind is kept in a field because it also decides the send-time format below
                // and the label chosen in SetMessageGroupType.
                MessageGroupKind = dr["MessageGroupKind"].ToString();
                //消息模板
                spanMsgTemplete.InnerText = dr["TemplateName"].ToString();
                //发送内容
                txtContent.Value = dr["MessageContent"].ToString();
                //客户类型
                if (!string.IsNullOrEmpty(dr["CustomerType"].ToString()))
                {
                    // Stored values are comma-separated, and each one selects the first checkbox
                    // with exactly that value; values with no matching item are ignored, and a
                    // space after a comma prevents a match.
                    string[] strResult = dr["CustomerType"].ToString().Split(',');
                    for (int i = 0; i < strResult.Length; i++)
                    {
                        for (int j = 0; j < chkCustomerType.Items.Count; j++)
                        {
                            if (strResult[i].ToString() == chkCustomerType.Items[j].Value)
                            {
                                chkCustomerType.Items[j].Selected = true;
                                break;
                            }
                        }
                    }
                }
                //客户标签
                if (!string.IsNullOrEmpty(dr["CustomerTag"].ToString()))
                {
                    // Tags follow the same exact-match, first-hit rule as customer types.
                    string[] strResult = dr["CustomerTag"].ToString().Split(',');
                    for (int i = 0; i < strResult.Length; i++)
                    {
                        for (int j = 0; j < chkCustomerTag.Items.Count; j++)
                        {
                            if (strResult[i].ToString() == chkCustomerTag.Items[j].Value)
                            {
                                chkCustomerTag.Items[j].Selected = true;
                                break;
                            }
                        }
                    }
                }
                #region 条件列表
                #region 费用信息
                //收费时间(开始)
                if (!string.IsNullOrEmpty(dr["ParkChargeDateBegin"].ToString()))
                    _ParkChargeDateBegin = DateTime.Parse(dr["ParkChargeDateBegin"].ToString()).ToString("yyyy-MM-dd");
                // A null column gives an empty string and leaves the box empty; other values are
                // cut to yyyy-MM-dd, and the placeholder date compared here is treated as unset
                // and also shown empty.
                this.txtParkChargeDateBegin.Value = string.Equals(_ParkChargeDateBegin, "1900-01-01") ? string.Empty : _ParkChargeDateBegin;



                //收费时间(结束)
                if (!string.IsNullOrEmpty(dr["ParkChargeDateEnd"].ToString()))
                    _ParkChargeDateEnd = DateTime.Parse(dr["ParkChargeDateEnd"].ToString()).ToString("yyyy-MM-dd");
                // The end bound uses the same placeholder-date rule as the begin bound.
                this.txtParkChargeDateEnd.Value = string.Equals(_ParkChargeDateEnd, "1900-01-01") ? string.Empty : _ParkChargeDateEnd;

                //包间种类
                if (!string.IsNullOrEmpty(dr["PackageKind"].ToString()))
                {
                    // Items are enabled only when the record carries package kinds; otherwise
                    // their enabled state is left unchanged.
                    foreach (ListItem item in chkPackageKind.Items)
                    {
                        item.Enabled = true;
                    }
                    string[] strResult = dr["PackageKind"].ToString().Split(',');
                    for (int i = 0; i < strResult.Length; i++)
                    {
                        for (int j = 0; j < chkPackageKind.Items.Count; j++)
                        {
                            if (strResult[i].ToString() == chkPackageKind.Items[j].Value)
                            {
                                chkPackageKind.Items[j].Selected = true;
                                break;
                            }
                        }
                    }
                }

                //应收时间(开始)
                if (!string.IsNullOrEmpty(dr["ShouldChargeDateBegin"].ToString()))
                    _ShouldChargeDateBegin = DateTime.Parse(dr["ShouldChargeDateBegin"].ToString()).ToString("yyyy-MM-dd");
                // The should-charge and calc ranges below repeat the same parse, format and
                // placeholder-blanking pattern.
                txtShouldChargeDateBegin.Value = string.Equals(_ShouldChargeDateBegin, "1900-01-01") ? string.Empty : _ShouldChargeDateBegin;

                //应收时间(结束)
                if (!string.IsNullOrEmpty(dr["ShouldChargeDateEnd"].ToString()))
                    _ShouldChargeDateEnd = DateTime.Parse(dr["ShouldChargeDateEnd"].ToString()).ToString("yyyy-MM-dd");
                txtShouldChargeDateEnd.Value = string.Equals(_ShouldChargeDateEnd, "1900-01-01") ? string.Empty : _ShouldChargeDateEnd;

                //计费开始时间
                if (!string.IsNullOrEmpty(dr["CalcBeginDate"].ToString()))
                    _CalcBeginDate = DateTime.Parse(dr["CalcBeginDate"].ToString()).ToString("yyyy-MM-dd");
                this.txtCalcBegin.Value = string.Equals(_CalcBeginDate, "1900-01-01") ? string.Empty : _CalcBeginDate;

                //计费结束时间
                if (!string.IsNullOrEmpty(dr["CalcEndDate"].ToString()))
                    _CalcEndDate = DateTime.Parse(dr["CalcEndDate"].ToString()).ToString("yyyy-MM-dd");
                this.txtCalcEnd.Value = string.Equals(_CalcEndDate, "1900-01-01") ? string.Empty : _CalcEndDate;

                //收费项目
                if (!string.IsNullOrEmpty(dr["ChargeSubject"].ToString()))
                {
                    string[] strResult = dr["ChargeSubject"].ToString().Split(',');
                    for (int i = 0; i < strResult.Length; i++)
                    {
                        // The combo is reached through ListControl to use its Items, and every
                        // stored ID that matches is marked selected, so several subjects can be
                        // selected at once.
                        for (int j = 0; j < ((ListControl)cboChargeSubject).Items.Count; j++)
                        {
                            if (strResult[i].ToString() == ((ListControl)cboChargeSubject).Items[j].Value)
                            {
                                ((ListControl)cboChargeSubject).Items[j].Selected = true;
                                break;
                            }
                        }
                    }
                }

                //费用金额(开始)
                if (!string.IsNullOrEmpty(dr["ChargeSumBegin"].ToString()))
                    txtChargeSumBegin.Value = decimal.Parse(dr["ChargeSumBegin"].ToString()) == -1 ? string.Empty : dr["ChargeSumBegin"].ToString();
                else
                    txtChargeSumBegin.Value = string.Empty;
                //费用金额(结束)
                if (!string.IsNullOrEmpty(dr["ChargeSumEnd"].ToString()))
                    txtChargeSumEnd.Value = decimal.Parse(dr["ChargeSumEnd"].ToString()) == -1 ? string.Empty : dr["ChargeSumEnd"].ToString();
                else
                    txtChargeSumEnd.Value = string.Empty;
                // When no item has the stored value, FindByValue returns null, IndexOf gives -1,
                // and setting SelectedIndex to -1 clears the selection instead of throwing.
                rdoDelaySum.SelectedIndex = rdoDelaySum.Items.IndexOf(rdoDelaySum.Items.FindByValue(dr["IsIncludeDelaySum"].ToString()));


                //楼盘楼栋房号
                txtHouseName.Value = HttpUtility.HtmlDecode(dr["HouseNames"].ToString());
                // House IDs are copied raw into the hidden field, while the house names above are
                // HTML-decoded before display.
                hidHouseID.Value = dr["HouseIDs"].ToString();
                #endregion
                #endregion


                // The repeat-control radio uses the same lookup, where a missing value clears the
                // selection.
                rdoControlNum.SelectedIndex = rdoControlNum.Items.IndexOf(rdoControlNum.Items.FindByValue(dr["IsRepeatControl"].ToString()));

                // Kinds 4, 6 and 7 keep only the hour, so a stored 14:30 shows as "14"; every
                // other kind shows the full date with hours and minutes.
                if (MessageGroupKind == "4" || MessageGroupKind == "6" || MessageGroupKind == "7")
                {
                    if (!string.IsNullOrEmpty(dr["MessageGroupSendTime"].ToString()))
                        _messageGroupSendTime = DateTime.Parse(dr["MessageGroupSendTime"].ToString()).ToString("HH");
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["MessageGroupSendTime"].ToString()))
                        _messageGroupSendTime = DateTime.Parse(dr["MessageGroupSendTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                }
                txtMessageGroupSendTime.Value = _messageGroupSendTime;
                // The remark is copied as stored, and a null column gives an empty box.
                remark.Value = dr["Remark"].ToString();
            }
        }
        /// <summary>
        /// 消息组类型字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetDicMessageGroupTypeList()
        {
            // Each group kind from "1" to "8" maps to a menu ID string, and a new dictionary is
            // built on every call.
            Dictionary<string, string> dic = new Dictionary<string, string> { 
                { "1", "70201205" },
                { "2", "70201210" },
                { "3", "70201215" },
                { "4", "70201220" },
                { "5", "70201225" },
                { "6", "70201230" },
                { "7", "70201235" },
                { "8", "70201240" }
            };
            return dic;
        }
        /// <summary>
        /// 绑定消息分组类型并设置选中项
        /// </summary>
        private void SetMessageGroupType()
        {
            // opRoleID ends up holding the menu ID used to look up the matching row in the role
            // list.
            string opRoleID = string.Empty;
            // The role list is fetched even when the kind is empty; an empty or null list alone
            // leads to the unknown-category label.
            DataTable dtblOpRoleList = bll.GetOpRoleList(DBAccessID);           //获取功能角色及其所包含的功能列表
            if (dtblOpRoleList != null && dtblOpRoleList.Rows.Count > 0)
            { //将消息类型（MessageGroupKind）转成权限菜单名
            //若持久化消息类型（MessageGroupKind）为空则字段赋值为空，否则获取对应权限菜单名
                if (!string.IsNullOrEmpty(MessageGroupKind))
                {
                    // For a kind not in the dictionary, TryGetValue sets opRoleID to null, the
                    // filter below becomes MenuID='' and normally finds no row.
                    GetDicMessageGroupTypeList().TryGetValue(MessageGroupKind, out opRoleID);
                    // Only the first matching row's MenuName is used if several rows share the
                    // menu ID.
                    DataRow[] drOpRole = dtblOpRoleList.Select("MenuID='" + opRoleID + "'");
                    if (drOpRole != null && drOpRole.Length > 0)
                    {
                        spanMessageGroupType.InnerHtml = drOpRole[0]["MenuName"].ToString();
                    }
                    else
                    { //功能角色所包含功能权限菜单项为空时，消息分组类型设为“未知类别”
                        // The kind was set but no role row carries its menu ID.
                        spanMessageGroupType.InnerHtml = "未知类别";
                    }
                }
                else
                {   //持久化消息类型（MessageGroupKind）为空时，消息分组类型设为“未知类别”
                    spanMessageGroupType.InnerHtml = "未知类别";
                }
            }
            else
            {
                // This covers a role list that is null or empty.
                spanMessageGroupType.InnerHtml = "未知类别";
            }
        }
    }
}
