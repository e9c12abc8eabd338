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
            DataSource.Query("Select A.* From Register_CreditUserAuth A WITH(NOLOCK) Where A.Kind=@Kind And A.UserID=@UserID", p, dt);
            return dt;
        }

        /// <summary>
        /// 填报审核列表分页查询（按审核权限 auditAuthCode 过滤）
        /// </summary>
        public DataTable GetCreditReportingByQuery(int pageSize, int currentPage, string condition, string auditAuthCode, string userID, ref int totalCount)
        {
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
            return Audit("Register_CreditInfoProject_Pass", id, userID, remark);
        }

        /// <summary>
        /// 填报审核驳回
        /// </summary>
        public ReturnCode ActityReject(string id, string userID, string remark)
        {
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
            return DataSource.Execute("Insert Into Register_DevelopOperateLogs(UserID,ProjectID,LogType,Remark,CreateDate) Values(@UserID,@ProjectID,@LogType,@Remark,getdate())", p);
        }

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
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            return p;
        }

        private static DataTable PageQuery(string procName, int pageSize, int currentPage, string condition, ref int totalCount)
        {
            return RunPage(procName, PageParameters(pageSize, currentPage, condition), ref totalCount);
        }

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
            return Audit("Register_CreditInfoPre_Pass", id, userID, "");
        }
    }
}
