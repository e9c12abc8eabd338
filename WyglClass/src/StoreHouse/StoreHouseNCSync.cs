/*
 * Reads a bill's NC return-log entries, newest first, for display, replacing the return-reason
 * code with its parameter name when one exists.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 单据同步NC：NC退单日志（页面 NcReturnLogList 调用）
    /// </summary>
    public partial class StoreHouseNCSync
    {
        /// <summary>
        /// 得到单据的NC退单日志
        /// </summary>
        /// <param name="BillID">单据ID</param>
        /// <param name="BillType">单据类型</param>
        /// <returns>RePerson,Phone,Email,ReTime,ReNatureName,StepReasonName,ReDetails</returns>
        public DataTable getNCReturnLog(string BillID, string BillType)
        {
            //退单原因：参数类型 1020200011
            string strSql = @"select a.RePerson,a.Phone,a.Email,a.ReTime,a.ReNature as ReNatureName,
                                isnull(p.ParamValueName,a.StepReason) as StepReasonName,a.ReDetails
                              from SH_NCReturnLog a with(nolock)
                              left join System_ParamValue p with(nolock) on p.ParamValue=a.StepReason and p.ParamTypeID='1020200011'
                              where a.BillID=@BillID and a.BillType=@BillType
                              order by a.ReTime desc";
            ParameterList pl = new ParameterList();
            // BillID is converted to a 64-bit number before binding, and BillType is bound as text
            // of up to 50 characters.
            pl.addParameter("@BillID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BillID));
            pl.addParameter("@BillType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillType));
            DataTable dt = new DataTable();
            // Because of the left join and ISNULL, entries whose StepReason has no parameter value
            // of type 1020200011 still appear, showing the raw reason code.
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
    }
}
