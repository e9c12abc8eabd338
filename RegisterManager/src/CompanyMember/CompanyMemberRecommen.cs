/*
 * Stores applications for council and standing council membership in
 * Register_CompanyMemberRecommen. SaveRecommen separates the ID from the other fields, stamps
 * UpdateDate, then updates or inserts. Submitting and uploading an attachment are single UPDATE
 * statements by ID.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 申请理事、常务理事会员（推荐表 Register_CompanyMemberRecommen）
    /// </summary>
    public class CompanyMemberRecommen : RegisterBase
    {
        public CompanyMemberRecommen()
            : base("Register_CompanyMemberRecommen")
        {
        }

        /// <summary>
        /// 保存申请：ht 中 ID 为空时新增，否则修改
        /// </summary>
        public ReturnCode SaveRecommen(Hashtable ht)
        {
            // Copies into a new Hashtable so the caller's table keeps its ID entry. The ID key is
            // matched in any letter case.
            Hashtable fields = new Hashtable();
            long id = 0;
            foreach (DictionaryEntry entry in ht)
            {
                if (entry.Key.ToString().Equals("ID", StringComparison.OrdinalIgnoreCase))
                {
                    id = PublicFuction.CNullToInt64(entry.Value);
                    continue;
                }
                fields[entry.Key] = entry.Value;
            }
            // UpdateDate is set from local time on both insert and update.
            fields["UpdateDate"] = DateTime.Now;
            if (id > 0)
            {
                return Update(fields, id);
            }
            // A zero or missing ID inserts, and the new key written into id is not returned.
            return Insert(fields, out id);
        }

        /// <summary>
        /// 提交申请（status 为新的状态，1 为已提交）
        /// </summary>
        public ReturnCode Recommen_Submit(long recommenID, int status)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, recommenID);
            p.addParameter("@Status", SqlDbType.Int, 0, status);
            // SubmitDate is stamped with the server time whatever status value is passed.
            return DataSource.Execute("Update Register_CompanyMemberRecommen Set Status=@Status,SubmitDate=getdate() Where ID=@ID", p);
        }

        /// <summary>
        /// 上传申请附件（会员只能改自己的申请）
        /// </summary>
        public ReturnCode Recommen_Upload(long recommenID, string recommenFile, long memberID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, recommenID);
            p.addParameter("@RecommenFile", SqlDbType.NVarChar, 0, recommenFile ?? "");
            p.addParameter("@MemberId", SqlDbType.BigInt, 0, memberID);
            // A memberID of 0 skips the ownership test. Otherwise only a row whose MemberId
            // matches is changed: for example, memberID 7 against a row owned by member 9 updates
            // nothing.
            return DataSource.Execute("Update Register_CompanyMemberRecommen Set RecommenFile=@RecommenFile,UpdateDate=getdate() Where ID=@ID And (@MemberId=0 Or MemberId=@MemberId)", p);
        }
    }
}
