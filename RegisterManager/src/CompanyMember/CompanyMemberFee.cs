/*
 * Handles membership fee records in Register_CompanyMemberFee and the invoice courier records tied
 * to each fee. Reading queries Register_ExpressRecord directly by FeeID. Registering a shipment
 * hands every value to the stored procedure Register_CompanyMemberFee_SendInvoiceExp and returns
 * its ReturnCode.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 单位会员会费（表 Register_CompanyMemberFee；发票快递 Register_ExpressRecord）
    /// </summary>
    public class CompanyMemberFee : RegisterBase
    {
        public CompanyMemberFee()
            : base("Register_CompanyMemberFee")
        {
        }

        /// <summary>
        /// 会费的发票快递记录
        /// </summary>
        public DataTable GetExpressByFeeID(long feeID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@FeeID", SqlDbType.BigInt, 0, feeID);
            DataTable dt = new DataTable();
            // Orders by descending ID, so the most recently inserted shipment record comes first.
            DataSource.Query("Select A.* From Register_ExpressRecord A WITH(NOLOCK) Where A.FeeID=@FeeID Order By A.ID Desc", p, dt);
            return dt;
        }

        /// <summary>
        /// 登记会费发票的快递寄送（附件 fileID）
        /// </summary>
        public ReturnCode SendInvoiceExp(long feeID, long expressID, string remark, long memberID, DateTime expDate, long fileID, long userID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@FeeID", SqlDbType.BigInt, 0, feeID);
            p.addParameter("@ExpressID", SqlDbType.BigInt, 0, expressID);
            // A null remark becomes an empty string. All the other arguments are value types and
            // are passed as given.
            p.addParameter("@Remark", SqlDbType.NVarChar, 0, remark ?? "");
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, memberID);
            p.addParameter("@ExpDate", SqlDbType.DateTime, 0, expDate);
            p.addParameter("@FileID", SqlDbType.BigInt, 0, fileID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.RunProc("Register_CompanyMemberFee_SendInvoiceExp", p);
        }
    }
}
