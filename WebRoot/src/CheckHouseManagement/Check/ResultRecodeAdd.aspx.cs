/*
 * Adds or edits one problem record of a check result detail, together with its attached images and
 * recordings. Bind either loads an existing record or reserves new file group IDs, then fills the
 * detail, class and house fields. Save writes the record, adds a companion row for a new one, and
 * then AddRecord rebuilds one child row per attached file. Rows are linked by ipadId and
 * ipadParentId: a new main record's ipadId equals its own ID, and its companion and file rows
 * carry that value as ipadParentId, which is also what the delete in ResultAdd matches.
 */
using System;
using BelleRia.Ado;
using BelleRia.Base;
using NewSee.CheckHouseLib;
using System.Data;

namespace webroot.CheckHouseManagement.Check
{
    public class ResultRecodeAdd : BelleRia.Base.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidDetailID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidHouseID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidIpadId;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ID;
        protected System.Web.UI.HtmlControls.HtmlInputText txtClassName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidClassID;
        protected System.Web.UI.HtmlControls.HtmlInputText Position;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected System.Web.UI.HtmlControls.HtmlTextArea Remark;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ImageFileID;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ImageFileList;
        protected System.Web.UI.HtmlControls.HtmlInputHidden RecordFileID;
        protected System.Web.UI.HtmlControls.HtmlGenericControl RecordFileList;

        /// <summary>
        /// Any Action other than Save, including none, renders the form through Bind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string Action = Request["Action"];
            switch (Action)
            {
                case "Save":
                    Save();
                    break;
                default:
                    Bind();
                    break;
            }
        }

        private void Bind()
        {
            // When an existing record is loaded, the detail ID from the request is replaced by the
            // record's own CheckResultDetailID.
            long detailid= PublicFuction.CNullToInt64(Request["detailid"]);
            long id = PublicFuction.CNullToInt64(Request["id"]);

            CCheckResultDetailRecodeBase baseModel = null;

            if (id != 0)
            {
                CCheckResultDetailRecode CCheckResultDetailRecode = new CCheckResultDetailRecode();
                baseModel = CCheckResultDetailRecode.QueryByID(id);
            }

            SystemFile systemFile = new SystemFile();
            //修改加载
            if (baseModel != null)
            {
                detailid = PublicFuction.CStrToInt64(baseModel.CheckResultDetailID);
                
                // Columns are reused: the record's Remark column holds the position text and
                // AssistName holds the remark shown in the Remark box.
                Position.Value = baseModel.Remark;
                
                // An existing record keeps its file group IDs, and GetEditList renders its current
                // files; a new record gets two fresh IDs from getFileId so files can be attached
                // before the record is saved.
                ImageFileID.Value = baseModel.ImageFileID.ToString();

                RecordFileID.Value = baseModel.RecordFileID.ToString();

                ImageFileList.InnerHtml = systemFile.GetEditList(baseModel.ImageFileID);
                RecordFileList.InnerHtml = systemFile.GetEditList(baseModel.RecordFileID);

                Content.Value = baseModel.Content;
                Remark.Value = baseModel.AssistName;
                hidIpadId.Value = baseModel.ipadId;
            }
            else
            {
                ImageFileID.Value = systemFile.getFileId().ToString();
                RecordFileID.Value = systemFile.getFileId().ToString();
            }

            //加载功能指标
            if (detailid != 0)
            {
                // The detail's class and its parent result's house are shown, so the record is
                // always tied to the detail named here.
                hidDetailID.Value=detailid.ToString();

                CCheckResultDetail CCheckResultDetail = new CCheckResultDetail();
                CCheckResultDetailBase ccheckResultDetailBase = CCheckResultDetail.LoadCheckResultDetail(detailid);

                txtClassName.Value = ccheckResultDetailBase.ClassName;
                hidClassID.Value = ccheckResultDetailBase.CheckClassID;
                long classID = PublicFuction.CStrToInt64(ccheckResultDetailBase.CheckClassID);

                CCheckResult CCheckResult = new CCheckResult();
                CCheckResultBase checkResultBase = CCheckResult.LoadCheckResult(PublicFuction.CNullToInt64(ccheckResultDetailBase.CheckResultID));

                //检查模板
                CCheckPlanDetail cCheckPlanDetail = new CCheckPlanDetail();
                long templateID = cCheckPlanDetail.GetTemplateIDByHouseID(PublicFuction.CNullToInt64(checkResultBase.HouseID), PublicFuction.CNullToInt64(checkResultBase.CheckPlanDetailID));
                hidHouseID.Value = checkResultBase.HouseID;
            }
        }

        private void Save()
        {
            CCheckResultDetailRecode CCheckResultDetail = new CCheckResultDetailRecode();
            // Type "4" marks a main problem record, the kind the ResultAdd grid lists; text fields
            // are URL-decoded and a missing ipadId becomes "0".
            CCheckResultDetailRecodeBase entity = new CCheckResultDetailRecodeBase()
            {
                ID=Request["ID"],
                CheckResultDetailID = Request["CheckResultDetailID"],
                Type = "4",
                Content = Server.UrlDecode(Request["Content"]),
                Remark = Server.UrlDecode(Request["Position"]),
                AssistName = Server.UrlDecode(Request["Remark"]),
                ImageFileID = PublicFuction.CNullToInt64(Request["ImageFileID"]),
                RecordFileID = PublicFuction.CNullToInt64(Request["RecordFileID"]),
                ipadId = Request["ipadId"] ?? "0",
                ipadParentId = "0",
                OrderID = "0",
                AssistID = "0",
                ipadLinkId = "0"
            };
            entity.CreateUserID=entity.UpdateUserID=BelleRia.Ado.SystemUsers.UserID.ToString();
            entity.CreateDate = entity.UpdateDate = DateTime.Now;
            string newID = entity.ID;
            // A non-empty ID updates the record in place; ipadId keeps the posted value.
            if (!string.IsNullOrEmpty(newID))
            {
                CCheckResultDetail.Update(entity);
            }
            else
            {
                // For a new record the identity from Add is written back as both ID and ipadId,
                // and the row is updated, so the record's ipadId points to itself.
                int id;
                CCheckResultDetail.Add(entity,out id);
                newID = id.ToString();

                entity.ipadId = newID;
                entity.ID = newID;
                CCheckResultDetail.Update(entity);
                // A second, type "0" row is then added under the new record, carrying the remark
                // as its Content; its ID overwrites id, but newID still holds the main record's ID
                // for the response.
                entity.ipadParentId = newID;
                entity.Type = "0";
                entity.Content = entity.AssistName;
                entity.AssistName = "";
                CCheckResultDetail.Add(entity,out id);

            }

            // For a new record, the entity passed here has ipadId equal to newID; on update it has
            // the posted ipadId.
            AddRecord(entity);

            Response.Clear();
            Response.Write(newID);
            Response.End();
        }

        /// <summary>
        /// Replaces the file child rows of a record: it deletes the existing type 1 and 2 rows
        /// under the record's ipadId, then adds one type 2 row per image and one type 1 row per
        /// recording, each holding the file name as Content. When ipadId is 0 nothing is deleted
        /// first. The same entity object is changed and reused for every row.
        /// </summary>
        private void AddRecord(CCheckResultDetailRecodeBase entity)
        {
            CCheckResultDetailRecode CCheckResultDetailRecode = new CCheckResultDetailRecode();
            SystemFile file = new SystemFile();
            DataTable imageDt = file.Query(" and FileID=" + entity.ImageFileID,"");
            DataTable audioDt = file.Query(" and FileID=" + entity.RecordFileID,"");
            string ipadID = entity.ipadId;
            if (PublicFuction.CNullToInt64(ipadID) != 0)
                CCheckResultDetailRecode.Delete("where Type in(1,2) and ipadParentId="+PublicFuction.CNullToInt64(ipadID));

            // ipadId is reset from the saved ipadID on each pass, because the previous pass
            // overwrote it with that child's own ID.
            foreach (DataRow row in imageDt.Rows)
            {
                entity.Type = "2";
                entity.ipadParentId = ipadID;
                entity.ipadId = ipadID;
                entity.Content = GetFileName(row);
                int id;
                CCheckResultDetailRecode.Add(entity,out id);
                entity.ipadId = id.ToString();
                entity.ID = id.ToString();
                // Add then Update gives each child row an ipadId equal to its own new ID, while
                // its ipadParentId stays the record's ipadId.
                CCheckResultDetailRecode.Update(entity);
            }
            foreach (DataRow row in audioDt.Rows)
            {
                entity.Type = "1";
                entity.ipadParentId = ipadID;
                entity.ipadId = ipadID;
                entity.Content = GetFileName(row);
                int id;
                CCheckResultDetailRecode.Add(entity,out id);
                entity.ipadId = id.ToString();
                entity.ID = id.ToString();
                CCheckResultDetailRecode.Update(entity);
            }
        }

        /// <summary>
        /// Returns the text after the last '/' of the URL column, e.g. "a/b/c.jpg" gives "c.jpg";
        /// with no '/' LastIndexOf gives -1 and the whole URL is returned.
        /// </summary>
        private string GetFileName(DataRow row)
        {
            string url=row["URL"].ToString();
            string fileName = url.Substring(url.LastIndexOf("/") + 1);

            return fileName;
        }
    }
}
