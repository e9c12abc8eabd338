/*
 * Reads, inserts and updates the per-category rows of CheckHouse_CheckResultDetail and rolls their
 * outcome up into the parent CheckHouse_CheckResult. Entities carry IDs as strings, which are
 * converted to bigint parameters on write and back to text on read. After Add or Update changes a
 * detail's Result, SetParentResult must be called so the parent reflects the stored details: the
 * parent fails if any detail is '0' and passes otherwise.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace NewSee.CheckHouseLib
{
    /// <summary>
    /// 验房检查结果明细（表CheckHouse_CheckResultDetail：检查结果下每个检查类别的结果）
    /// </summary>
    public class CCheckResultDetailBase
    {
        public string ID { get; set; }
        /// <summary>明细ID（同ID）</summary>
        public string DetailID { get; set; }
        /// <summary>检查结果ID</summary>
        public string CheckResultID { get; set; }
        /// <summary>检查类别ID</summary>
        public string CheckClassID { get; set; }
        /// <summary>检查类别名称</summary>
        public string ClassName { get; set; }
        /// <summary>检查结果：1合格，0不合格</summary>
        public string Result { get; set; }
        public string Remark { get; set; }
        /// <summary>1 网页录入</summary>
        public int Import { get; set; }
        /// <summary>
        /// The creation fields are written only by Add; Update leaves them as stored.
        /// </summary>
        public string CreateUserID { get; set; }
        public DateTime CreateDate { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    public class CCheckResultDetail
    {
        /// <summary>
        /// 加载检查结果明细
        /// </summary>
        public CCheckResultDetailBase LoadCheckResultDetail(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select A.ID,A.CheckResultID,A.CheckClassID,A.Result,A.Remark,A.Import,A.CreateUserID,A.CreateDate,A.UpdateUserID,A.UpdateDate,");
            // The category name comes from a correlated subquery and is NULL when the category row
            // is missing.
            sb.AppendLine("(select ClassName from CheckHouse_CheckClass with(nolock) where CheckHouse_CheckClass.ID=A.CheckClassID) as ClassName");
            sb.AppendLine("from CheckHouse_CheckResultDetail A with(nolock) where A.ID=@ID");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // DetailID is filled from the same ID column as ID.
            DataRow row = dt.Rows[0];
            return new CCheckResultDetailBase()
            {
                ID = PublicFuction.CNullToStr(row["ID"]),
                DetailID = PublicFuction.CNullToStr(row["ID"]),
                CheckResultID = PublicFuction.CNullToStr(row["CheckResultID"]),
                CheckClassID = PublicFuction.CNullToStr(row["CheckClassID"]),
                ClassName = PublicFuction.CNullToStr(row["ClassName"]),
                Result = PublicFuction.CNullToStr(row["Result"]),
                Remark = PublicFuction.CNullToStr(row["Remark"]),
                Import = PublicFuction.CNullToInt(row["Import"]),
                CreateUserID = PublicFuction.CNullToStr(row["CreateUserID"]),
                CreateDate = PublicFuction.CNullToDate(row["CreateDate"]),
                UpdateUserID = PublicFuction.CNullToStr(row["UpdateUserID"]),
                UpdateDate = PublicFuction.CNullToDate(row["UpdateDate"])
            };
        }

        /// <summary>
        /// 新增检查结果明细
        /// </summary>
        /// <param name="id">新增记录编号</param>
        public ReturnCode Add(CCheckResultDetailBase entity, out int id)
        {
            ParameterList pl = new ParameterList();
            // The entity's string IDs are converted to bigint parameters.
            pl.addParameter("@CheckResultID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CheckResultID));
            pl.addParameter("@CheckClassID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CheckClassID));
            pl.addParameter("@Result", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(entity.Result));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Remark));
            pl.addParameter("@Import", SqlDbType.Int, 4, entity.Import);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CreateUserID));
            // The caller must set both dates, because DateTime's default value lies below the
            // range SQL Server datetime accepts.
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, entity.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, entity.UpdateDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into CheckHouse_CheckResultDetail(CheckResultID,CheckClassID,Result,Remark,Import,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@CheckResultID,@CheckClassID,@Result,@Remark,@Import,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY in the same batch returns the identity this insert created, and it
            // comes back as the result table's only row.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), pl, dt);
            // id is 0 when no row comes back, and the identity is converted to int.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改检查结果明细
        /// </summary>
        public ReturnCode Update(CCheckResultDetailBase entity)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.ID));
            pl.addParameter("@CheckClassID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CheckClassID));
            pl.addParameter("@Result", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(entity.Result));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Remark));
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, entity.UpdateDate);
            StringBuilder sb = new StringBuilder();
            // CheckResultID, Import and the creation fields are not in the SET list, so Update
            // cannot move a detail to another result.
            sb.AppendLine("Update CheckHouse_CheckResultDetail set CheckClassID=@CheckClassID,Result=@Result,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");
            return DataSource.Execute(sb.ToString(), pl);
        }

        /// <summary>
        /// 更新检查结果的结果：明细中有不合格（0）时为不合格，否则为合格（1）
        /// </summary>
        public ReturnCode SetParentResult(CCheckResultDetailBase entity)
        {
            ParameterList pl = new ParameterList();
            // Only CheckResultID, UpdateUserID and UpdateDate are read from the entity.
            pl.addParameter("@CheckResultID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CheckResultID));
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, entity.UpdateDate);
            StringBuilder sb = new StringBuilder();
            // Example: details with Result '1', '0', '1' set the parent to '0', while all '1' or
            // no details at all set it to '1'. Any value other than '0' counts as passing.
            sb.AppendLine("Update CheckHouse_CheckResult set Result=case when exists(select 1 from CheckHouse_CheckResultDetail with(nolock) where CheckResultID=@CheckResultID and Result='0') then '0' else '1' end,");
            sb.AppendLine("UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@CheckResultID");
            return DataSource.Execute(sb.ToString(), pl);
        }
    }
}
