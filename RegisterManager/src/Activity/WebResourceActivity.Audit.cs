/*
 * Queries and two-stage review for activity filings. Listing maps each row of the paged query into
 * a WebResourceActivityEntity, and GetEntity reuses it as a one-row page filtered on ID. Both
 * review stages go through SetAudit, which writes the status, reviewer, server time and remark
 * into that stage's own columns for every listed ID. CancelAudit undoes one stage, but only while
 * the row still has the status the caller passes. The two write-back methods hand a filing ID to a
 * stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 活动申报的查询与审核：初审（CheckerUserID、CheckerDate、AuditRemark）、资料审核即终审（EndCheckerUserID、EndCheckerDate、EndAuditRemark）；
    /// 状态见 WebResourceActivityEntity.status
    /// </summary>
    public partial class WebResourceActivity
    {
        /// <summary>
        /// 站点根地址（申报附件、链接用）
        /// </summary>
        public string GetHurl()
        {
            // A new WebResourcePractitionersInfo is created just to reuse its GetHurl; outside an
            // HTTP request this returns an empty string.
            return new WebResourcePractitionersInfo().GetHurl();
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表（存储过程 Register_WebResourceActivity_GetByQuery，别名 A）
        /// </summary>
        public List<WebResourceActivityEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is taken directly from GetByQuery; each row becomes one entity, in the
            // order the query returns.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<WebResourceActivityEntity> list = new List<WebResourceActivityEntity>();
            foreach (DataRow row in dt.Rows)
            {
                WebResourceActivityEntity entity = new WebResourceActivityEntity();
                NSEntityBase.Fill(entity, row);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 按ID取申报实体（含会员名称、申报标题、审核人姓名），不存在时返回空实体
        /// </summary>
        public WebResourceActivityEntity GetEntity(long id)
        {
            int totalCount;
            // This asks for page size 1 at page index 0. Because id is a long, the condition holds
            // only digits, e.g. id 42 gives " and A.ID=42". If no row is found, a new entity with
            // default property values is returned.
            List<WebResourceActivityEntity> list = GetListByQuery(1, 0, " and A.ID=" + id, "", out totalCount);
            return list.Count > 0 ? list[0] : new WebResourceActivityEntity();
        }

        /// <summary>
        /// 初审：ids 逗号分隔，status 3 待资料审核（通过）、4 初审未通过
        /// </summary>
        public ReturnCode Audit(string ids, int status, string remark, long userID)
        {
            // The first review writes CheckerUserID, CheckerDate and AuditRemark; the final review
            // below writes the End… columns instead.
            return SetAudit(ids, status, remark, userID, "CheckerUserID", "CheckerDate", "AuditRemark");
        }

        /// <summary>
        /// 资料审核（终审）：ids 逗号分隔，status 5 审核通过、6 资料审核未通过
        /// </summary>
        public ReturnCode AuditEnd(string ids, int status, string remark, long userID)
        {
            return SetAudit(ids, status, remark, userID, "EndCheckerUserID", "EndCheckerDate", "EndAuditRemark");
        }

        /// <summary>
        /// The column names come only from Audit and AuditEnd, and IdList turns the ids string into
        /// the IN list. The update does not look at the row's current status, so every listed row
        /// is overwritten.
        /// </summary>
        private ReturnCode SetAudit(string ids, int status, string remark, long userID, string userField, string dateField, string remarkField)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Status", SqlDbType.Int, 0, status);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, remark ?? "");
            return DataSource.Execute("Update " + TableName + " Set status=@Status," + userField + "=@UserID," + dateField + "=getdate()," + remarkField + "=@Remark Where ID In(" + IdList(ids) + ")", p);
        }

        /// <summary>
        /// 取消审核：status 为当前状态；初审结果（3、4）回到已上报待初审（2），终审结果（5、6）回到待资料审核（3）
        /// </summary>
        public ReturnCode CancelAudit(int id, int status)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            p.addParameter("@Status", SqlDbType.Int, 0, status);
            // Any status of 5 or more is treated as a final-review result. Example:
            // CancelAudit(10, 6) sets row 10 back to 3 and clears the End… columns. Statuses below
            // 5 take the second branch and go back to 2.
            if (status >= 5)
            {
                // The "status=@Status" condition means nothing is updated if the row's status has
                // changed since the caller read it.
                return DataSource.Execute("Update " + TableName + " Set status=3,EndCheckerUserID=Null,EndCheckerDate=Null,EndAuditRemark=Null Where ID=@ID And status=@Status", p);
            }
            return DataSource.Execute("Update " + TableName + " Set status=2,CheckerUserID=Null,CheckerDate=Null,AuditRemark=Null Where ID=@ID And status=@Status", p);
        }

        /// <summary>
        /// 终审通过后把申报的企业信息写回会员资料（存储过程 Register_WebResourceActivity_AuditMemberInfo）
        /// </summary>
        public ReturnCode AuditMemberInfo(string id)
        {
            return RunWithId("Register_WebResourceActivity_AuditMemberInfo", id);
        }

        /// <summary>
        /// 终审通过后把申报的企业信息写回会员资料，CompanyID 27 的写法（存储过程 Register_WebResourceActivity_AuditRalvarioInfo）
        /// </summary>
        public ReturnCode AuditRalvarioInfo(string id)
        {
            return RunWithId("Register_WebResourceActivity_AuditRalvarioInfo", id);
        }

        /// <summary>
        /// The ID string is converted to Int64. Only the procedure's ReturnCode comes back.
        /// </summary>
        private static ReturnCode RunWithId(string procName, string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            return DataSource.RunProc(procName, p);
        }
    }
}
