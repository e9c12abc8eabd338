/*
 * Database access for developer (company) credit records. It offers a direct query by resource ID,
 * two procedures for the tax bill, and four yearly report procedures. The four report methods pass
 * only a procedure name to YearData, which builds the same user and year parameters and returns
 * every result set the procedure produces in one DataSet. The class keeps no state of its own; the
 * table name is handed to the base constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 开发商（企业）信用信息（表 Register_CompanyDeveloperInfo）
    /// </summary>
    public partial class CompanyDeveloperInfo : RegisterBase
    {
        public CompanyDeveloperInfo()
            : base("Register_CompanyDeveloperInfo")
        {
        }

        /// <summary>
        /// 申报资源对应的开发商（企业）信息
        /// </summary>
        public DataTable GetByResourceId(string resourceID)
        {
            ParameterList p = new ParameterList();
            // The resource ID arrives as a string and is converted to Int64 to match the BigInt
            // parameter.
            p.addParameter("@ResourceID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(resourceID));
            DataTable dt = new DataTable();
            // WITH(NOLOCK) reads without taking shared locks, so rows from writes that are not yet
            // committed can appear in the result.
            DataSource.Query("Select A.* From Register_CompanyDeveloperInfo A WITH(NOLOCK) Where A.ResourceID=@ResourceID", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存开发商项目税费清单并计算总税费（页面给的参数交给存储过程 Register_CompanyDeveloperInfo_SaveBill，结果放入 output）
        /// </summary>
        public ReturnCode SaveBill(ParameterList p, DataSet output)
        {
            // The caller's ParameterList goes to the procedure unchanged, so the page must supply
            // every parameter the procedure expects; result sets are written into the caller's
            // output DataSet.
            return DataSource.RunProc("Register_CompanyDeveloperInfo_SaveBill", p, output);
        }

        /// <summary>
        /// 删除开发商项目税费清单
        /// </summary>
        public ReturnCode DelBill(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // Only the ReturnCode comes back; no result set is read.
            return DataSource.RunProc("Register_CompanyDeveloperInfo_DelBill", p);
        }

        /// <summary>
        /// 企业信用汇总数据（年度，按用户权限）
        /// </summary>
        public DataSet GetTotalData(string userID, string year)
        {
            return YearData("Register_CompanyDeveloperInfo_GetTotalData", userID, year);
        }

        /// <summary>
        /// 企业信用填报情况（年度，按用户权限）
        /// </summary>
        public DataSet GetWriteData(string userID, string year)
        {
            return YearData("Register_CompanyDeveloperInfo_GetWriteData", userID, year);
        }

        /// <summary>
        /// 企业项目数据（年度，按用户权限）
        /// </summary>
        public DataSet GetProjectsData(string userID, string year)
        {
            return YearData("Register_CompanyDeveloperInfo_GetProjectsData", userID, year);
        }

        /// <summary>
        /// 企业信用排名（年度，按用户权限）
        /// </summary>
        public DataSet GetCreditRankData(string userID, string year)
        {
            return YearData("Register_CompanyDeveloperInfo_GetCreditRankData", userID, year);
        }

        /// <summary>
        /// A null year is sent as an empty string. The ReturnCode from RunProc is not passed back,
        /// so callers see only the tables that were filled.
        /// </summary>
        private static DataSet YearData(string procName, string userID, string year)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            p.addParameter("@Year", SqlDbType.NVarChar, 0, year ?? "");
            DataSet ds = new DataSet();
            DataSource.RunProc(procName, p, ds);
            return ds;
        }
    }
}
