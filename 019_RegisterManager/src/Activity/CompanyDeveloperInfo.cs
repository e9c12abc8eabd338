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
    /// (Register_CompanyDeveloperInfo)
    /// </summary>
    public class CompanyDeveloperInfo : RegisterBase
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
            p.addParameter("@ResourceID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(resourceID));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Register_CompanyDeveloperInfo A WITH(NOLOCK) Where A.ResourceID=@ResourceID", p, dt);
            return dt;
        }
    }
}
