/*
 * Maintains member certificates in Register_MemberCertificate. Queries join the member's name and
 * the certificate type name from parameter type 10604501. One certificate can be issued to many
 * members in a single transactional batch, or a row can be edited in full. Inserts and updates
 * share the parameters built by Values, which also stamps the current user.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员证书（表 Register_MemberCertificate，证书类别参数 10604501）
    /// </summary>
    public class MemberCertificate : RegisterBase
    {
        public MemberCertificate()
            : base("Register_MemberCertificate")
        {
        }

        /// <summary>
        /// 查询会员证书
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Defaults the order to newest certificate first.
            return Query(Condition, " A.ID Desc ");
        }

        /// <summary>
        /// 查询会员证书（指定排序）
        /// </summary>
        public DataTable Query(string Condition, string OrderBy)
        {
            // OrderBy is placed after "Order By" as raw SQL and must be a valid sort list. Left
            // joins keep certificates whose member or type is missing.
            string sql = "Select A.*,B.MemberID As B_MemberID,B.MemberName,P.ParamValueName As CertificateTypeName \n"
                       + "From Register_MemberCertificate A WITH(NOLOCK) \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID=10604501 And P.ParamValueID=A.CertificateType \n"
                       + "Where 1=1 " + Condition + " \nOrder By " + OrderBy;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 给多个会员添加同一证书
        /// </summary>
        public ReturnCode InsertMore(long[] MemberIDs, string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            // All members share one parameter set. Only the member ID differs between statements,
            // and it is written into the SQL as a number.
            ParameterList p = Values(CertificateName, CertificateID, CertificateType, CertifyingAuthority, EffectBeginDate, EffectEndDate, Remark);
            StringBuilder sql = new StringBuilder("Begin Transaction\n");
            foreach (long memberID in MemberIDs)
            {
                // IDs of zero or below are skipped. If every ID is skipped, or the array is empty,
                // the batch holds only Begin/Commit and inserts nothing.
                if (memberID <= 0) continue;
                sql.Append("Insert Into Register_MemberCertificate(MemberID,CertificateName,CertificateID,CertificateType,CertifyingAuthority,EffectBeginDate,EffectEndDate,Remark,UserID) \n");
                sql.Append("Values(" + memberID + ",@CertificateName,@CertificateID,@CertificateType,@CertifyingAuthority,@EffectBeginDate,@EffectEndDate,@Remark,@UserID)\n");
            }
            // All inserts run in one batch between Begin and Commit Transaction.
            sql.Append("Commit Transaction");
            return DataSource.Execute(sql.ToString(), p);
        }

        /// <summary>
        /// 修改会员证书
        /// </summary>
        public ReturnCode Update(string ID, string MemberID, string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            ParameterList p = Values(CertificateName, CertificateID, CertificateType, CertifyingAuthority, EffectBeginDate, EffectEndDate, Remark);
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MemberID));
            // Every column is overwritten, including MemberID and UserID, which is set to the
            // current user. Arguments left null reach the database as given.
            return DataSource.Execute("Update Register_MemberCertificate Set MemberID=@MemberID,CertificateName=@CertificateName,CertificateID=@CertificateID,CertificateType=@CertificateType,"
                + "CertifyingAuthority=@CertifyingAuthority,EffectBeginDate=@EffectBeginDate,EffectEndDate=@EffectEndDate,Remark=@Remark,UserID=@UserID Where ID=@ID", p);
        }

        /// <summary>
        /// 删除会员证书，编号用逗号分隔
        /// </summary>
        public ReturnCode DeleteMore(string IDCollection)
        {
            return Delete(IDCollection);
        }

        private static ParameterList Values(string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CertificateName", SqlDbType.NVarChar, 200, CertificateName);
            p.addParameter("@CertificateID", SqlDbType.NVarChar, 100, CertificateID);
            p.addParameter("@CertificateType", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CertificateType));
            p.addParameter("@CertifyingAuthority", SqlDbType.NVarChar, 200, CertifyingAuthority);
            p.addParameter("@EffectBeginDate", SqlDbType.DateTime, 0, RegisterValue.Date(EffectBeginDate));
            p.addParameter("@EffectEndDate", SqlDbType.DateTime, 0, RegisterValue.Date(EffectEndDate));
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return p;
        }
    }
}
