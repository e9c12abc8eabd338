/*
 * Code-behind for an ASP.NET page that adds or edits a training-class record, together with
 * AjaxPro endpoints that client script calls. On the first request, Page_Load either fills the
 * form from a Resource record chosen by the "id" query value or resets it to defaults. It also
 * hides the save button when permission code "101000" does not grant adding. Save writes an
 * EWebResource through EntityFactory, choosing insert or update by the id it is given. Grid and
 * Delete work on RegisterManagerLib.TrainingClass: Grid turns one page of query rows into tagged
 * markup, and Delete builds a comma-separated id list for batch deletion. Each AJAX method builds
 * its own objects and returns a string encoded with GlobalObject.escape.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Grove.ORM;
using AjaxPro;
using HumanResourceLib.Recruitting;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Entities;
using System.Text;
using RegisterManagerLib;
using Microsoft.JScript;

namespace WebRoot.OfficeManagement.RegisterManager
{
    /// <summary>
    /// 培训班 / 更新培训班班级
    /// </summary>
    public partial class TrainingClassAdd : BasePage
    {
        #region 全局变量
        /// <summary>
        /// 资源业务对象
        /// </summary>
        Resource rs = new Resource();

        /// <summary>
        /// 实体主键
        /// </summary>
        private long KeyID
        {
            // Re-reads the query string on every access. TryParse leaves 0 when "id" is missing or
            // not numeric, so "?id=abc" yields 0 and the page treats it as a new record.
            get
            {
                long id = 0;
                long.TryParse(Request.QueryString["id"], out id);
                return id;
            }
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">事件添加者</param>
        /// <param name="e">事件参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Makes this page's AjaxMethod members callable from client script. DepartmentTree is
            // registered too, so its AJAX methods are also reachable from this page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(TrainingClassAdd));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.SystemManager.system.DepartmentTree));

            // The same permission code is checked again inside Save and Delete. Hiding the button
            // only changes the page, not what the AJAX methods allow.
            Authorization auth = new Authorization("101000");

            ////判断是否允许操作
            if (!auth.Add)
            {
                btnSave.Visible = false;
            }

            // Fields are filled only on the first request, so posted-back values are not
            // overwritten.
            if (!IsPostBack)
            {
                this.ViewState["userID"] = getSession("userid").ToString();
                // A positive id means edit mode; 0 means a new record.
                if (KeyID > 0)
                {
                    //设置值
                    setData();
                }
                else
                {
                    //重置值
                    clearData();
                }
            }
        }
        #endregion

        #region 清除值
        /// <summary>
        /// 清除值
        /// </summary>
        protected override void clearData()
        {
            Content.Value = "";

            //时间不能为空初始值
            txtPublicDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            // Each date box starts at today's date, in the same yyyy-MM-dd format that setData
            // writes.
            txtStartDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            txtCourseStartDate.Value = DateTime.Now.ToString("yyyy-MM-dd");

            //文档有效期
            SystemParamValue sp = new SystemParamValue();

            System.Data.DataTable dt = sp.queryParam(70208005L);
        }
        #endregion

        #region 设置相关数据
        /// <summary>
        /// 设置相关数据
        /// </summary>
        protected override void setData()
        {
            // Repeats the caller's check, so setData does nothing when called without a valid id.
            if (KeyID > 0)
            {
                // findById loads the row into rs.Datatable, which the fieldByName calls below read
                // from.
                rs.findById(KeyID.ToString());

                // When no row matches, the fields are left unchanged and clearData is not called.
                if (rs.Datatable != null && rs.Datatable.Rows.Count > 0)
                {
                    // The hidden fields carry the keys back to the client. Save needs resourceId
                    // to update an existing record.
                    hidID.Value = KeyID.ToString();
                    hidResourceId.Value = PublicFuction.CNullToStr(rs.fieldByName("ResourceId"));
                    //文档内容
                    FCKeditor1.Value = PublicFuction.CNullToStr(rs.fieldByName("content"));

                    //资讯标题
                    txtTitle.Text = PublicFuction.CNullToStr(rs.fieldByName("title"));
                    //培训开始日期
                    txtCourseStartDate.Value = PublicFuction.CNullToDate(rs.fieldByName("CourseStartDate")).ToString("yyyy-MM-dd");
                    //培训结束日期
                    txtStartDate.Value = PublicFuction.CNullToDate(rs.fieldByName("StartDate")).ToString("yyyy-MM-dd");
                    //发布日期
                    txtPublicDate.Value = PublicFuction.CNullToDate(rs.fieldByName("PublicDate")).ToString("yyyy-MM-dd");

                    // Unlike the other fields, LimitDay is converted with ToString directly rather
                    // than through CNullToStr.
                    txtValidDays.Text = rs.fieldByName("LimitDay").ToString();
                    //发布来源
                    txtFromBy.Text = PublicFuction.CNullToStr(rs.fieldByName("fromBy"));
                }
            }
        }
        #endregion

        /// <summary>
        /// 保存更新班级
        /// </summary>
        /// <param name="id">主键</param>
        /// <param name="resourceId">资源编号</param>
        /// <param name="userId">创建人</param>
        /// <param name="title">培训班名称</param>
        /// <param name="content">内容</param>
        /// <param name="pucblicDate">发布日期</param>
        /// <param name="courseStartDate">培训开始日期</param>
        /// <param name="fromBy">发布来源</param>
        /// <param name="startDate">培训结束日期</param>
        /// <param name="limitDay">有效天数</param>
        /// <param name="fileId">附件编号</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public String Save(string id, string resourceId, string userId, string title, string content, string pucblicDate, string courseStartDate, string fromBy, string startDate, string limitDay,string fileId)
        {
            // Stays empty when the permission check fails, so the caller gets an escaped empty
            // string instead of an id.
            string result = "";

            Authorization auth = new Authorization("101000");
            // Rechecked here because the AJAX method can be called whatever the button's
            // visibility is.
            if (!auth.Add)
            {
                return GlobalObject.escape(result);
            }

            EntityFactory factory = new EntityFactory(SysConfig.ConnectionString);
            try
            {
                EWebResource entity = new EWebResource();
                // An id that converts to 0 means a new record and leads to the insert branch
                // below.
                entity.ID = PublicFuction.CStrToInt64(id);
                entity.TypeId = 1;
                entity.State = 1;
                entity.KindId = "10600101";
                entity.Title = title;
                entity.Content = content;
                // The creator comes from the session and not from the userId argument.
                entity.CreateBy = getSession("userid").ToString();
                entity.CreateDate = System.DateTime.Now;
                entity.PublicDate = PublicFuction.CStrToDate(pucblicDate);
                entity.StartDate = PublicFuction.CStrToDate(startDate);
                entity.LimitDay = PublicFuction.CStrToInt(limitDay);
                entity.FromBy = fromBy;
                entity.CourseStartDate = PublicFuction.CStrToDate(courseStartDate);
                entity.Hits = 0;
                // long.Parse throws on an empty or non-numeric fileId. The catch below turns that
                // into the returned message.
                entity.FileId = long.Parse(fileId);

                // On update, the resourceId the client sent is kept. On insert, the next business
                // id is the current maximum plus one, for example 57 becomes 58.
                if (entity.ID > 0)
                {
                    entity.ResourceId = PublicFuction.CStrToInt64(resourceId);
                    factory.Update(entity);
                }
                else
                {
                    entity.ResourceId = rs.getMaxBusinessId() + 1;
                    factory.Insert(entity);
                }
                // A successful save returns the resource id followed by "$", for example "58$".
                result = entity.ResourceId + "$";
            }
            catch (Exception ex)
            {
                // The exception text is passed through GetReplacedMessage before it goes back to
                // the client.
                result = new PublicFrame().GetReplacedMessage(ex.Message);
            }

            // GlobalObject.escape encodes the string the way the JavaScript escape function does.
            return GlobalObject.escape(result);
        }

        #region 绑定表格
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public String Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder result = new StringBuilder();

            // A page size of 0 or less falls back to 20. The client's page number is 1-based, so
            // it is made 0-based and clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

            RegisterManagerLib.TrainingClass tc = new RegisterManagerLib.TrainingClass();
            System.Data.DataTable dt = tc.Query(PublicFrame.FormatCondition(Condition));
            // A null table still produces the full envelope, with Count 0 and no Item elements.
            if (dt == null)
            {
                result.Append("<TABLE>");
                result.Append("<Count>0</Count>");
                result.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                result.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                result.Append("</TABLE>");
                return GlobalObject.escape(result.ToString());
            }

            // Worked case: 45 rows, PageSize 20, client page 5 (index 4) gives start 80. temp is
            // 45 - 45 % 20 = 40, so start is clamped to 40 and end is min(60, 45) = 45, giving
            // rows 40 to 44.
            int start = CurrentPage * PageSize;
            int temp = dt.Rows.Count - dt.Rows.Count % PageSize;
            start = start > temp ? temp : start;
            int end = ((start + PageSize) > dt.Rows.Count) ? dt.Rows.Count : (start + PageSize);

            result.Append("<TABLE>");
            result.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            result.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            // The reported CurrentPage is the 0-based index before clamping, not the page that was
            // actually returned.
            result.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");

            for (int i = start; i < end; i++)
            {
                result.Append("<Item>");
                // The CID attribute and the checkbox named CID both carry the row's ID.
                result.Append("<ID CLASS=\"Col0\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                result.Append("<![CDATA[");
                result.Append("\n<input type=checkbox value='" + dt.Rows[i]["ID"].ToString()
                        + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");
                result.Append("\n]]></ID>");

                result.Append("<ID CLASS=\"Col0\" >");
                result.Append("<![CDATA[");
                // The row number is the position in the whole result, i + 1, so it keeps counting
                // across pages.
                result.Append("\n" + (i + 1).ToString());
                result.Append("\n]]></ID>");

                //班级名称
                result.Append("<TrainingClassName><![CDATA[");
                result.Append("\n");
                // Text columns are HTML-encoded before being placed in CDATA. Dates are formatted
                // instead, and the price columns are appended as they are.
                result.Append(HttpUtility.HtmlEncode(dt.Rows[i]["TrainingClassName"].ToString()));
                result.Append("\n]]></TrainingClassName>");

                //培训地点
                result.Append("<StudyPlace><![CDATA[");
                result.Append("\n");
                result.Append(HttpUtility.HtmlEncode(dt.Rows[i]["StudyPlace"].ToString()));
                result.Append("\n]]></StudyPlace>");

                //申请日期        
                result.Append("<StudyDate><![CDATA[");
                result.Append("\n");
                result.Append(PublicFuction.CNullToDate(dt.Rows[i]["StudyDate"]).ToString("yyyy-MM-dd"));
                result.Append("\n]]></StudyDate>");

                //课时
                result.Append("<ClassHour><![CDATA[");
                result.Append("\n");
                result.Append(HttpUtility.HtmlEncode(dt.Rows[i]["ClassHour"].ToString()));
                result.Append("\n]]></ClassHour>");

                //报名费
                result.Append("<Price><![CDATA[");
                result.Append("\n");
                result.Append(dt.Rows[i]["Price"].ToString());
                result.Append("\n]]></Price>");

                //优惠价
                result.Append("<DiscountPrice><![CDATA[");
                result.Append("\n");
                result.Append(dt.Rows[i]["DiscountPrice"].ToString());
                result.Append("\n]]></DiscountPrice>");

                //报名日期        
                result.Append("<RegisterBeginDate><![CDATA[");
                result.Append("\n");
                result.Append(PublicFuction.CNullToDate(dt.Rows[i]["RegisterBeginDate"]).ToString("yyyy-MM-dd"));
                result.Append("\n]]></RegisterBeginDate>");

                //报名截止日期        
                result.Append("<RegisterEndDate><![CDATA[");
                result.Append("\n");
                result.Append(PublicFuction.CNullToDate(dt.Rows[i]["RegisterEndDate"]).ToString("yyyy-MM-dd"));
                result.Append("\n]]></RegisterEndDate>");

                //培训开始日期        
                result.Append("<TrainingBeginDate><![CDATA[");
                result.Append("\n");
                result.Append(PublicFuction.CNullToDate(dt.Rows[i]["TrainingBeginDate"]).ToString("yyyy-MM-dd"));
                result.Append("\n]]></TrainingBeginDate>");

                //培训结束日期        
                result.Append("<TrainingEndDate><![CDATA[");
                result.Append("\n");
                result.Append(PublicFuction.CNullToDate(dt.Rows[i]["TrainingEndDate"]).ToString("yyyy-MM-dd"));
                result.Append("\n]]></TrainingEndDate>");

                //操作
                result.Append("<Action CLASS=\"ColC\"><![CDATA[");
                result.Append("\n");

                // The edit link passes the row ID to the client-side doEdit function.
                result.Append("<a href=\"javascript:doEdit(" + dt.Rows[i]["ID"].ToString() + ");\" >修改</a>");

                result.Append("\n]]></Action>");

                result.Append("</Item>");
            }

            result.Append("</TABLE>");

            return GlobalObject.escape(result.ToString());
        }
        #endregion

        #region 批量删除培训班
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public String Delete(string IDList)
        {
            // Unlike Save, which returns an empty result, a missing delete permission raises an
            // exception.
            if (!new Authorization("101000").Delete)
                throw new UnauthorizedAccessException();
            // A null IDList makes Split throw a NullReferenceException.
            string[] arrIDList = IDList.Split(',');
            // Seeded with -1 so the list is never empty. For example, "3,,7" becomes "-1,3,7",
            // because empty entries are skipped.
            string _ids = "-1";

            foreach (string id in arrIDList)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    _ids += "," + PublicFuction.CStrToInt64(id);
                }
            }

            if (arrIDList.Length >= 1)
            {
                RegisterManagerLib.TrainingClass tc = new RegisterManagerLib.TrainingClass();

                // DeleteMore receives the comma-separated list, and its result is escaped like the
                // other AJAX returns.
                return GlobalObject.escape(tc.DeleteMore(_ids));
            }
            else
                return "-1";
        }
        #endregion
    }
}
