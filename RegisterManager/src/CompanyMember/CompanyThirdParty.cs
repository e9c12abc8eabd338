/*
 * Audits and manages third-party partner data across two tables: company details on the base table
 * and business entries on Register_CompanyThirdPartyBusiness. Both audit methods use one private
 * helper that differs only in its target table. The business paged query calls the procedure named
 * after the table plus "_GetByQuery" and reads the total from a second result set. Shelving and
 * deleting are direct statements on the business table.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 第三方合作单位（表 Register_CompanyThirdParty：单位信息；表 Register_CompanyThirdPartyBusiness：业务信息，Status 0未提交/1待审核/2审核通过/3审核不通过，ShowStatus 0下架/1上架）
    /// </summary>
    public class CompanyThirdParty : RegisterBase
    {
        /// <summary>
        /// Used both in SQL text and to build the procedure name
        /// Register_CompanyThirdPartyBusiness_GetByQuery.
        /// </summary>
        private const string BusinessTable = "Register_CompanyThirdPartyBusiness";

        public CompanyThirdParty()
            : base("Register_CompanyThirdParty")
        {
        }

        /// <summary>
        /// 单位信息（变更）审核：写审核状态、审核意见、审核人及时间
        /// </summary>
        public ReturnCode ThirdPartyInfoyAudit(string id, int auditStatus, string remark, string userId)
        {
            return Audit(TableName, id, auditStatus, remark, userId);
        }

        /// <summary>
        /// 业务信息审核：写审核状态、审核意见、审核人及时间
        /// </summary>
        public ReturnCode ThirdPartyBusinessAudit(string id, int auditStatus, string remark, string userId)
        {
            return Audit(BusinessTable, id, auditStatus, remark, userId);
        }

        /// <summary>
        /// 业务信息分页查询（按用户的审核权限；页码从0开始）
        /// </summary>
        public DataTable ThirdPartyBusinessGetByQuery(int pageSize, int currentPage, string condition, string userID, ref int totalCount)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            DataSet ds = new DataSet();
            DataSource.RunProc(BusinessTable + "_GetByQuery", p, ds);
            // Same count rule as the star-rating query: the first cell of the second table, or 0
            // when that table is absent or empty.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 业务信息上架(1)/下架(0)
        /// </summary>
        public ReturnCode ThirdPartyBusinessShelves(long id, int status)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ShowStatus", SqlDbType.Int, 0, status);
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // The status integer is written as given, with no range check.
            return DataSource.Execute("Update " + BusinessTable + " Set ShowStatus=@ShowStatus Where ID=@ID", p);
        }

        /// <summary>
        /// 删除业务信息
        /// </summary>
        public ReturnCode ThirdPartyBusinessDelete(long id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            // Deletes by ID alone, whatever the row's Status or ShowStatus.
            return DataSource.Execute("Delete From " + BusinessTable + " Where ID=@ID", p);
        }

        /// <summary>
        /// The table name is concatenated into the SQL, and both callers pass only TableName or
        /// BusinessTable. The remark parameter is sized at 1000, and AuditDate uses the server
        /// time.
        /// </summary>
        private static ReturnCode Audit(string table, string id, int auditStatus, string remark, string userId)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Status", SqlDbType.Int, 0, auditStatus);
            p.addParameter("@AuditRemark", SqlDbType.NVarChar, 1000, remark ?? "");
            p.addParameter("@AuditUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userId));
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            return DataSource.Execute("Update " + table + " Set Status=@Status,AuditRemark=@AuditRemark,AuditUserID=@AuditUserID,AuditDate=getdate() Where ID=@ID", p);
        }
    }
}
