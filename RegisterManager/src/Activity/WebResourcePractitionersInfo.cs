/*
 * Database access for practitioner filings. It offers a batch review update, a paged entity list,
 * export and quarterly report procedures, and the site root URL. Audit writes one status, the
 * reviewer, the server time and a remark to every ID in the list. GetListByQuery maps each paged
 * row into an entity the same way WebResourceActivity does. GetHurl reads the current HTTP
 * request, and WebResourceActivity also uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员信息申报（表 Register_WebResourcePractitionersInfo）
    /// </summary>
    public class WebResourcePractitionersInfo : RegisterBase
    {
        public WebResourcePractitionersInfo()
            : base("Register_WebResourcePractitionersInfo")
        {
        }

        /// <summary>
        /// 审核（通过或驳回）：ids 为申报ID（逗号分隔），status 为 WebResourcePractitionersInfoEntity.EnumStatus
        /// </summary>
        public ReturnCode Audit(string ids, byte status, long userID, string checkerReason)
        {
            ParameterList p = new ParameterList();
            // The byte status is sent as TinyInt. This table's column is Status, capitalised,
            // unlike the activity table.
            p.addParameter("@Status", SqlDbType.TinyInt, 0, status);
            p.addParameter("@CheckerUserID", SqlDbType.BigInt, 0, userID);
            p.addParameter("@AuditRemark", SqlDbType.NVarChar, 0, checkerReason ?? "");
            // The current status is not checked, so each listed ID gets the new status, the
            // reviewer, the server time and the remark.
            return DataSource.Execute("Update Register_WebResourcePractitionersInfo Set Status=@Status,CheckerUserID=@CheckerUserID,CheckerDate=getdate(),AuditRemark=@AuditRemark Where ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<WebResourcePractitionersInfoEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes straight from GetByQuery, and the rows map to entities one by one.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<WebResourcePractitionersInfoEntity> list = new List<WebResourcePractitionersInfoEntity>();
            foreach (DataRow row in dt.Rows)
            {
                WebResourcePractitionersInfoEntity entity = new WebResourcePractitionersInfoEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 站点根地址（申报附件、链接用），如 http://host/app/
        /// </summary>
        public string GetHurl()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return "";
            }
            // A null ApplicationPath is treated as "/".
            string app = context.Request.ApplicationPath ?? "/";
            // GetLeftPart(Authority) gives the scheme, host and any non-default port. An
            // application path of "/app" becomes "/app/", while "/" stays as it is, so the result
            // always ends with "/".
            return context.Request.Url.GetLeftPart(UriPartial.Authority) + (app.EndsWith("/") ? app : app + "/");
        }

        /// <summary>
        /// 各会员最新一次申报（导出 Excel）
        /// </summary>
        public DataTable GetDataNewListByQuery_DataTable()
        {
            DataTable dt = new DataTable();
            // No ParameterList is passed (null), and the ReturnCode is not checked; callers get
            // only the filled table.
            DataSource.RunProc("Register_WebResourcePractitionersInfo_GetNewList", null, dt);
            return dt;
        }

        /// <summary>
        /// 从业人员季度调查表
        /// </summary>
        public DataTable GetQuarterData()
        {
            DataTable dt = new DataTable();
            // Like the export list, this runs a procedure with no parameters and returns its first
            // table.
            DataSource.RunProc("Register_WebResourcePractitionersInfo_GetQuarterData", null, dt);
            return dt;
        }
    }
}
