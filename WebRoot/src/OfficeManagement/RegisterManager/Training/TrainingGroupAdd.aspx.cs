/*
 * An ASP.NET page for adding training groups. On first load it fills the category dropdown and,
 * when a TermID query value is given, selects that term's category. The rest of the work runs
 * through AjaxPro methods, which are registered on every load. The client fetches the terms of a
 * category and the groups of a term, then saves or deletes groups through the shared TrainingGroup
 * object. Save and Delete return escaped JSON of the result code, while the fetch methods return
 * plain JSON built from data tables.
 */
namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using AjaxPro;
    using BelleRia;
    using BelleRia.Base;
    using Microsoft.JScript;
    using Newtonsoft.Json;
    using global::RegisterManager.Training;
    using RegisterManagerLib.Training;

    public class TrainingGroupAdd : BasePage
    {
        protected HtmlForm form1;

        protected HtmlInputButton btnSave;

        protected HtmlSelect sltTrainingCate;

        protected HtmlSelect sltTerm;

        /// <summary>
        /// 分组
        /// </summary>
        TrainingGroup bllTrainingGroup = new TrainingGroup();

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(TrainingGroupAdd));

            if (!IsPostBack)
            {
                BindCate();

                long termID = 0;
                // TryParse leaves termID at 0 when the query value is missing or not numeric, so
                // no category is selected.
                long.TryParse(Request.QueryString["TermID"], out termID);
                if (termID > 0)
                {
                    InitData(termID);
                }
            }
        }

        /// <summary>
        /// 班次类别
        /// </summary>
        private void BindCate()
        {
            Category cateLogic = new Category();
            DataTable dt = cateLogic.GetAllCategory();
            sltTrainingCate.DataSource = dt;
            sltTrainingCate.DataTextField = "TrainingName";
            sltTrainingCate.DataValueField = "ID";
            sltTrainingCate.DataBind();
        }

        /// <summary>
        /// 班次信息
        /// </summary>
        /// <param name="termID"></param>
        private void InitData(long termID)
        {
            Term termLogic = new Term();
            DataSet dsT = termLogic.GetTermByID(termID.ToString());
            // An unknown term returns no rows, and the dropdown then keeps its bound default.
            if (dsT.Tables.Count > 0 && dsT.Tables[0].Rows.Count > 0)
            {
                sltTrainingCate.Value = dsT.Tables[0].Rows[0]["TrainingCategoryID"].ToString();
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(long termID, string saveStr, long userID)
        {
            // The userID sent by the client is replaced by the session's UserID, so the client
            // argument has no effect.
            userID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            var code = bllTrainingGroup.Save(termID, saveStr, userID);
            // The JSON is passed through escape, so the client must unescape it before parsing.
            return GlobalObject.escape(JsonConvert.SerializeObject(code));
        }

        /// <summary>
        /// 获取班次json
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetTermJson(long cateID)
        {
            Term logicTerm = new Term();
            DataSet ds = logicTerm.GetTermByCateID(cateID.ToString());
            // Only the first table of the result is converted, so the query must return at least
            // one table.
            return PublicFunction.Data2Json(ds.Tables[0]);
        }

        /// <summary>
        /// 获取分组json
        /// </summary>
        /// <param name="termID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetGroupJson(long termID)
        {
            int totalCount = 0;
            // Filters by term through an appended condition string and sorts by OrderID, then
            // GroupName. The out total is not used.
            DataTable dt = bllTrainingGroup.GetByQuery(99, 0, " and A.TermID=" + termID, " A.OrderID,A.GroupName", out totalCount);
            return PublicFunction.Data2Json(dt);
        }

        /// <summary>
        /// 删除班次分组
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(long id)
        {
            var code = bllTrainingGroup.Delete(id);
            return GlobalObject.escape(JsonConvert.SerializeObject(code));
        }

    }
}
