/*
 * Serves one page for a single check result item, switching on the Action request value. It can
 * fill the form for adding or editing a result detail, save a detail and return its ID, list a
 * detail's problem records as XML rows, or delete a problem record. Bind loads the detail first,
 * because its CheckResultID decides which parent check result and template get loaded. Save, Grid
 * and Delete each clear the response, write plain text or XML and end it, so only Bind lets the
 * page render normally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelleRia.Base;
using NewSee.CheckHouseLib;
using System.Text;

namespace webroot.CheckHouseManagement.Check
{
    /// <summary>
    /// Page whose protected fields are bound to controls in the markup; every request goes through
    /// Page_Load, which dispatches on Action.
    /// </summary>
    public class ResultAdd : BelleRia.Base.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCheckResultID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtRoomName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidRoomID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtPlanName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidPlanID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCheckTemplate;
        protected System.Web.UI.HtmlControls.HtmlInputText txtClassName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidClassID;
        protected System.Web.UI.WebControls.RadioButtonList rblResult;
        protected System.Web.UI.HtmlControls.HtmlInputText txtResult;

        protected void Page_Load(object sender, EventArgs e)
        {
            BelleRia.Base.Authorization CAuthorization = new BelleRia.Base.Authorization("25152010");

            // Action may come from the query string or the form; any other value, including a
            // missing one, falls through to Bind and renders the page.
            string Action = Request["Action"];
            switch (Action)
            {
                case "Save":
                    Save();
                    break;
                case "Delete":
                    Delete();
                    break;
                case "Grid":
                    Grid();
                    break;
                default:
                    Bind();
                    break;
            }
        }

        private void Bind()
        {
            // id names the detail to edit and is treated as a new detail when it converts to 0;
            // cid names the parent check result and is only used as sent when no detail is loaded.
            long id = PublicFuction.CNullToInt64(Request["id"]);
            string resultId = Request["cid"];
            long templateID = 0;
            //修改明细页
            CCheckResultDetailBase baseModel = null;
            // In edit mode the stored detail's CheckResultID replaces the cid from the request, so
            // the header fields match the detail's own parent.
            if (id != 0)
            {
                CCheckResultDetail checkResultDetail = new CCheckResultDetail();
                baseModel = checkResultDetail.LoadCheckResultDetail(id);
                if (baseModel != null)
                {
                    resultId = baseModel.CheckResultID;
                    hidID.Value = baseModel.DetailID;
                }
            }
            //加载功能指标
            if (!string.IsNullOrEmpty(resultId))
            {
                CCheckResult CCheckResult = new CCheckResult();
                CCheckResultBase checkResultBase = CCheckResult.LoadCheckResult(PublicFuction.CNullToInt64(resultId));

                txtRoomName.Value = checkResultBase.HouseName;
                txtPlanName.Value = checkResultBase.Title;
                hidPlanID.Value = checkResultBase.CheckPlanDetailID;
                hidRoomID.Value = checkResultBase.HouseID;
                hidCheckResultID.Value = resultId;

                CCheckPlanDetail cCheckPlanDetail = new CCheckPlanDetail();
                // The template is found from the house and plan detail pair of the parent result,
                // and its ID is kept in a hidden field.
                templateID = cCheckPlanDetail.GetTemplateIDByHouseID(PublicFuction.CNullToInt64(checkResultBase.HouseID), PublicFuction.CNullToInt64(checkResultBase.CheckPlanDetailID));
                hidCheckTemplate.Value = templateID.ToString();
            }
            //修改加载
            if (baseModel != null)
            {
                txtClassName.Value = baseModel.ClassName;
                hidClassID.Value = baseModel.CheckClassID;
                long ID = PublicFuction.CNullToInt64( baseModel.CheckClassID);
                CCheckClass CCheckClass = new CCheckClass();
                CCheckClassBase entity = CCheckClass.LoadCheckClass(PublicFuction.CNullToInt64(baseModel.CheckClassID));
                if (entity != null)
                {
                    // Class type 0 answers through the radio list, selected by the stored Result;
                    // any other type hides the list, shows the text box and puts the stored Remark
                    // in it.
                    if (entity.Type == 0)
                    {
                        rblResult.SelectedValue = baseModel.Result;
                    }
                    else
                    {
                        rblResult.Style.Add("display", "none");
                        txtResult.Style.Remove("display");
                        txtResult.Value = baseModel.Remark;
                    }
                }
            }
        }

        private void Save()
        {
            CCheckResultDetail CCheckResultDetail = new CCheckResultDetail();
            // Remark goes through UrlDecode, so the client is expected to send it URL-encoded; ID
            // is empty for a new detail.
            CCheckResultDetailBase entity = new CCheckResultDetailBase()
            {
                CheckResultID=Request["cid"],
                CheckClassID=Request["ClassID"],
                Result = Request["Result"],
                Remark = Server.UrlDecode(Request["Remark"]),
                ID=Request["ID"]
            };

            entity.CreateUserID = entity.UpdateUserID = BelleRia.Ado.SystemUsers.UserID.ToString();
            entity.CreateDate = entity.UpdateDate = DateTime.Now;
            string newID = entity.ID;
            // A non-empty ID updates the existing detail; otherwise the detail is added with
            // Import set to 1, and the identity returned by Add becomes the response.
            if (!string.IsNullOrEmpty(newID))
            {
                CCheckResultDetail.Update(entity);
            }
            else
            {
                entity.Import = 1;
                int id;
                CCheckResultDetail.Add(entity,out id);
                newID = id.ToString();
            }

            //更新检查结果结果项状态流程节点
            CCheckResultDetail.SetParentResult(entity);

            Response.Clear();
            // The bare ID is the whole response; End stops the rest of the page lifecycle.
            Response.Write(newID);
            Response.End();
        }

        private void Grid()
        {
            // PageSize defaults to 100 when not positive; CurrentPage arrives 1-based and is
            // shifted to 0-based and clamped, e.g. 3 becomes 2 and 0 becomes 0.
            int PageSize = PublicFuction.CStrToInt(Request["PageSize"]);
            int CurrentPage = PublicFuction.CStrToInt(Request["CurrentPage"]);
            string id = Request["id"];

            PageSize = PageSize > 0 ? PageSize : 100;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            CCheckResultDetailRecode CCheckResultDetailRecode = new CCheckResultDetailRecode();
            // Fetches every type '4' record of the detail with no page slicing, so Count is the
            // full total and every record becomes an Item.
            List<CCheckResultDetailRecodeBase> list = CCheckResultDetailRecode.List(" where type='4' and CheckResultDetailID=" + PublicFuction.CNullToInt64(id));

            #region 组织XML
            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.AppendLine("<TABLE>");
            xmlBuilder.AppendLine("     <Count>" + list.Count() + "</Count>");
            xmlBuilder.AppendLine("     <PageSize>" + PageSize + "</PageSize>");
            xmlBuilder.AppendLine("     <CurrentPage>" + CurrentPage + "</CurrentPage>");
            int order = 0;
            foreach (var item in list)
            {
                order++;
                xmlBuilder.AppendLine("     <Item>");
                xmlBuilder.AppendLine("         <Order CLASS=\"Col0\">");
                // Row numbers are offset by the page: with PageSize 100 and CurrentPage 2 after
                // shifting, the first item shows 201.
                xmlBuilder.AppendLine("             <![CDATA[\n" + (PageSize * CurrentPage + order) + "\n]]>");
                xmlBuilder.AppendLine("         </Order>");
                xmlBuilder.AppendLine("         <Position>");
                // The record ID is converted to a number before it is placed in the inline script,
                // and the text fields are HtmlEncoded inside the CDATA.
                xmlBuilder.AppendLine("             <![CDATA[\n<a href='###' onclick='parent.HouseCheckIndex.EditProbleRecode(" + PublicFuction.CNullToInt64(item.ID) + ");'>" + System.Web.HttpUtility.HtmlEncode(item.Remark) + "</a>\n]]>");
                xmlBuilder.AppendLine("         </Position>");
                xmlBuilder.AppendLine("         <Content>");
                xmlBuilder.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(item.Content) + "\n]]>");
                xmlBuilder.AppendLine("         </Content>");
                xmlBuilder.AppendLine("         <Remark>");
                xmlBuilder.AppendLine("             <![CDATA[\n" + System.Web.HttpUtility.HtmlEncode(item.AssistName) + "\n]]>");
                xmlBuilder.AppendLine("         </Remark>");
                xmlBuilder.AppendLine("         <Action>");
                // The delete link passes both the record ID and its ipadId, so Delete can also
                // remove rows that point to it through ipadParentId.
                xmlBuilder.AppendLine("             <![CDATA[\n<a href='###' onclick='parent.HouseCheckIndex.EditProbleRecode(" + PublicFuction.CNullToInt64(item.ID) + ");'>查看</a><a href='###' onclick='deleteResult(" + PublicFuction.CNullToInt64(item.ID) + "," + PublicFuction.CNullToInt64(item.ipadId) + ")'>删除</a>\n]]>");
                xmlBuilder.AppendLine("         </Action>");
                xmlBuilder.AppendLine("     </Item>");
            }
            xmlBuilder.AppendLine("</TABLE>");            
            #endregion

            Response.Clear();
            Response.Write(xmlBuilder.ToString());
            Response.End();
        }

        private void Delete()
        {
            long ID=PublicFuction.CNullToInt64(Request["ID"]);
            long ipadID = PublicFuction.CNullToInt64(Request["IpadID"]);
            CCheckResultDetailRecode CCheckResultDetailRecode = new CCheckResultDetailRecode();
            // With a non-zero IpadID the filter also matches child rows: ID 5 and IpadID 9 give
            // "where (ID = 5 or ipadParentId=9)"; with IpadID 0 only the row with ID 5 is matched.
            bool result = CCheckResultDetailRecode.Delete("where (ID = "+ID+(ipadID != 0 ? " or ipadParentId="+ipadID : "")+")");

            Response.Clear();
            // Writes "1" when Delete reports success and "0" otherwise.
            Response.Write(result?"1":"0");
            Response.End();
        }
    }
}
