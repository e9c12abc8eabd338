/*
 * Database access for enterprise credit filings. It covers paged lists for pre-filings, review and
 * score release; review decisions; per-user review permissions; lookups of one filing and its
 * child tables; and an operation log insert. Paged lists go through PageParameters and RunPage,
 * which read rows from the procedure's first result table and the total count from the first cell
 * of its second. Review decisions share Audit, which sends an ID, a user ID and a remark to a
 * named procedure. Child lookups share ByKey, which filters one table on a BigInt key.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 企业信用信息填报（主表 Register_CreditInfoProject；预填报 Register_CreditInfoPre；审核权限 Register_CreditUserAuth；操作日志 Register_DevelopOperateLogs）
    /// </summary>
    public class CreditInfoProject : RegisterBase
    {
        public CreditInfoProject()
            : base("Register_CreditInfoProject")
        {
        }

        /// <summary>
        /// 预填报分页查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, ref int totalCount)
        {
            // This reads the pre-filing procedure, not the class's main table; totalCount is set
            // by RunPage.
            return PageQuery("Register_CreditInfoPre_GetByQuery", pageSize, currentPage, condition, ref totalCount);
        }

        /// <summary>
        /// 用户的信用审核权限（kind 为权限类别，"0" 为填报审核）
        /// </summary>
        public DataTable GetCreditUserAuth(string kind, string userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Kind", SqlDbType.NVarChar, 0, kind ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            DataTable dt = new DataTable();
            // A row is returned only when both the kind and the user match; a null kind is sent as
            // an empty string.
            DataSource.Query("Select A.* From Register_CreditUserAuth A WITH(NOLOCK) Where A.Kind=@Kind And A.UserID=@UserID", p, dt);
            return dt;
        }

        /// <summary>
        /// 填报审核列表分页查询（按审核权限 auditAuthCode 过滤）
        /// </summary>
        public DataTable GetCreditReportingByQuery(int pageSize, int currentPage, string condition, string auditAuthCode, string userID, ref int totalCount)
        {
            // This starts from the shared paging parameters and adds the reviewer's auth code and
            // user ID, so the procedure receives five parameters instead of three.
            ParameterList p = PageParameters(pageSize, currentPage, condition);
            p.addParameter("@AuditAuthCode", SqlDbType.NVarChar, 0, auditAuthCode ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            return RunPage("Register_CreditInfoProject_GetReportingByQuery", p, ref totalCount);
        }

        /// <summary>
        /// 信用分发布列表分页查询
        /// </summary>
        public DataTable GetCreditScoreReleaseByQuery(int pageSize, int currentPage, string condition, ref int totalCount)
        {
            return PageQuery("Register_CreditInfoProject_GetScoreReleaseByQuery", pageSize, currentPage, condition, ref totalCount);
        }

        /// <summary>
        /// 填报审核通过
        /// </summary>
        public ReturnCode ActityPass(string id, string userID, string remark)
        {
            // This overload sends no @FormData. The form-based ActityPass below calls the same
            // procedure with @FormData and an empty remark.
            return Audit("Register_CreditInfoProject_Pass", id, userID, remark);
        }

        /// <summary>
        /// 填报审核驳回
        /// </summary>
        public ReturnCode ActityReject(string id, string userID, string remark)
        {
            // Pass and reject differ only in the procedure name; both send the same ID, user and
            // remark.
            return Audit("Register_CreditInfoProject_Reject", id, userID, remark);
        }

        /// <summary>
        /// 按ID取预填报
        /// </summary>
        public DataTable GetCreditInfoPreById(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_CreditInfoPre A WITH(NOLOCK) Where A.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 预填报审核不通过
        /// </summary>
        public ReturnCode PreNoPass(string id, string userID, string remark)
        {
            return Audit("Register_CreditInfoPre_NoPass", id, userID, remark);
        }

        /// <summary>
        /// 记录企业填报的操作日志
        /// </summary>
        public ReturnCode AddDevelopOperateLogs(string userID, string id, ProjectLogType logType, string remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            p.addParameter("@ProjectID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@LogType", SqlDbType.Int, 0, (int)logType);
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, remark ?? "");
            // The id is stored as ProjectID, and logType is stored as its integer value (1 to 3).
            // CreateDate comes from the database server's clock, not the web server's.
            return DataSource.Execute("Insert Into Register_DevelopOperateLogs(UserID,ProjectID,LogType,Remark,CreateDate) Values(@UserID,@ProjectID,@LogType,@Remark,getdate())", p);
        }

        /// <summary>
        /// A null remark becomes an empty string. Any ID or user string is converted to Int64
        /// before it is sent.
        /// </summary>
        private static ReturnCode Audit(string procName, string id, string userID, string remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, remark ?? "");
            return DataSource.RunProc(procName, p);
        }

        private static ParameterList PageParameters(int pageSize, int currentPage, string condition)
        {
            ParameterList p = new ParameterList();
            // currentPage is passed as given. Whether pages count from 0 or 1 is left to the
            // procedure.
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // A null condition is sent as an empty string, declared with size 4000.
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            return p;
        }

        private static DataTable PageQuery(string procName, int pageSize, int currentPage, string condition, ref int totalCount)
        {
            return RunPage(procName, PageParameters(pageSize, currentPage, condition), ref totalCount);
        }

        /// <summary>
        /// Example: if the procedure returns two tables and the second starts with 57, totalCount
        /// becomes 57. With only one table, or an empty second table, it becomes 0. With no tables
        /// at all, an empty DataTable comes back. The ReturnCode from RunProc is not checked.
        /// </summary>
        private static DataTable RunPage(string procName, ParameterList p, ref int totalCount)
        {
            DataSet ds = new DataSet();
            DataSource.RunProc(procName, p, ds);
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 预填报审核通过
        /// </summary>
        public ReturnCode PrePass(string id, string userID)
        {
            // Pre-filing approval always records an empty remark.
            return Audit("Register_CreditInfoPre_Pass", id, userID, "");
        }

        /// <summary>
        /// 填报审核通过：form 为页面提交的各项审核结果（交给存储过程 Register_CreditInfoProject_Pass 的 @FormData，键=值&amp;…）
        /// </summary>
        public ReturnCode ActityPass(System.Collections.Specialized.NameValueCollection form, string id, string userID)
        {
            System.Text.StringBuilder data = new System.Text.StringBuilder();
            if (form != null)
            {
                foreach (string key in form.AllKeys)
                {
                    // Keys that are null or empty, and keys beginning with "__" (such as the
                    // hidden fields ASP.NET adds, like __VIEWSTATE), are left out of @FormData.
                    if (string.IsNullOrEmpty(key) || key.StartsWith("__"))
                    {
                        continue;
                    }
                    // Each key and value is URL-encoded and the pairs are joined with "&". For
                    // example, Score="9 1" becomes "Score=9+1". A key with several values yields
                    // them comma-joined, which is then encoded as "%2c". A null form produces an
                    // empty @FormData.
                    data.Append(data.Length > 0 ? "&" : "").Append(System.Web.HttpUtility.UrlEncode(key)).Append("=").Append(System.Web.HttpUtility.UrlEncode(form[key]));
                }
            }
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            // This overload has no remark argument, so the remark is always empty.
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, "");
            p.addParameter("@FormData", SqlDbType.NVarChar, 0, data.ToString());
            return DataSource.RunProc("Register_CreditInfoProject_Pass", p);
        }

        /// <summary>
        /// 会员的预填报
        /// </summary>
        public DataTable GetCreditInfoPreByMemberId(string memberID)
        {
            // Matches on MemberID rather than ID, so a member with several pre-filings gets
            // several rows, in ID order.
            return ByKey("Register_CreditInfoPre", "MemberID", memberID);
        }

        /// <summary>
        /// 按ID取填报信息
        /// </summary>
        public DataTable GetCreditInfoReportingInfoById(string id)
        {
            return ByKey("Register_CreditInfoProject", "ID", id);
        }

        /// <summary>
        /// 填报的从业经历
        /// </summary>
        public DataTable GetCreditInfoWorkByMainId(string mainID)
        {
            // The work-history, award and bad-record lookups all filter their child table on
            // MainID, the ID of the filing.
            return ByKey("Register_CreditInfoWork", "MainID", mainID);
        }

        /// <summary>
        /// 填报的获奖情况
        /// </summary>
        public DataTable GetCreditInfoAwardByMainId(string mainID)
        {
            return ByKey("Register_CreditInfoAward", "MainID", mainID);
        }

        /// <summary>
        /// 填报的不良信用记录
        /// </summary>
        public DataTable GetBadCreditByMainId(string mainID)
        {
            return ByKey("Register_CreditInfoBad", "MainID", mainID);
        }

        /// <summary>
        /// The table and column names are placed into the SQL text, and only the value is a
        /// parameter, converted to Int64. Each table passed here needs an ID column because results
        /// are ordered by it.
        /// </summary>
        private static DataTable ByKey(string table, string keyField, string value)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Key", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(value));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From " + table + " A WITH(NOLOCK) Where A." + keyField + "=@Key Order By A.ID", p, dt);
            return dt;
        }
    }
}
