/*
 * Exposes Register_Study_Centre through the base operations, adding a ref-style paging wrapper and
 * a save that chooses insert or update from the ID entry.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager
{
    /// <summary>
    /// 学习中心（表 Register_Study_Centre：type、Title、Introduction、StartDate、ValidDays、IsDownload、MemberType、FileID 视频、AnnexFileID 附件）
    /// </summary>
    public class Study_Centre : RegisterBase
    {
        public Study_Centre()
            : base("Register_Study_Centre")
        {
        }

        /// <summary>
        /// 分页查询（页码从0开始）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, ref int totalCount)
        {
            int count;
            // Passing count as out selects the base out overload rather than this ref method, so
            // the call does not recurse.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out count);
            totalCount = count;
            return dt;
        }

        /// <summary>
        /// 按ID取学习中心记录
        /// </summary>
        public DataTable GetStudyCenterById(string id)
        {
            return Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 保存：ID 为空或0时新增，否则修改
        /// </summary>
        public ReturnCode SaveStudyCenter(Hashtable ht)
        {
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            // Clone is shallow but gives a separate table, so removing ID leaves the caller's
            // Hashtable unchanged.
            Hashtable fields = (Hashtable)ht.Clone();
            fields.Remove("ID");
            if (id > 0)
            {
                ReturnCode rc = Update(fields, id);
                // Any non-negative update result becomes 1, and a negative code passes through
                // unchanged.
                if (rc.Code >= 0) rc.Code = 1;
                return rc;
            }
            long newID;
            ReturnCode rcAdd = Insert(fields, out newID);
            // Insert reports 1 only when a positive new ID came back. For example, Code 0 with
            // newID 0 stays 0.
            if (rcAdd.Code >= 0) rcAdd.Code = newID > 0 ? 1 : rcAdd.Code;
            return rcAdd;
        }

        /// <summary>
        /// 删除，ID 逗号分隔
        /// </summary>
        public ReturnCode Del(string id)
        {
            return Delete(id);
        }
    }
}
