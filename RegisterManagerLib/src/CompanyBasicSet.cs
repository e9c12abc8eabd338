/*
 * Reads and saves company scoring settings. GetByQuery appends a caller condition to a fixed
 * query, and Save turns a submitted field table into an update or an insert.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 企业评分基础设置（表 Register_CompanyBasicSet）
    /// </summary>
    public class CompanyBasicSet : RegisterBase
    {
        public CompanyBasicSet()
            : base("Register_CompanyBasicSet")
        {
        }

        /// <summary>
        /// 按条件查询（条件以 AND 开头，别名 A）
        /// </summary>
        public DataTable GetByQuery(string condition)
        {
            DataTable dt = new DataTable();
            // Where 1=1 lets the condition start with AND, and a null condition returns all rows
            // ordered by ID.
            DataSource.Query("Select A.* From Register_CompanyBasicSet A WITH(NOLOCK) Where 1=1 " + (condition ?? "") + " Order By A.ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 保存设置：ht 为页面提交的字段和值（键带或不带 @），有 ID 时修改，否则新增
        /// </summary>
        public ReturnCode Save(Hashtable ht)
        {
            Hashtable fields = new Hashtable();
            long id = 0;
            foreach (DictionaryEntry entry in ht)
            {
                // TrimStart removes every leading @, so "@Name" and "Name" both become Name. If
                // both are present, the one the Hashtable enumerates last wins. ID is matched
                // case-insensitively and kept out of the fields.
                string key = entry.Key.ToString().TrimStart('@');
                if (key.Equals("ID", StringComparison.OrdinalIgnoreCase))
                {
                    id = PublicFuction.CNullToInt64(entry.Value);
                    continue;
                }
                fields[key] = entry.Value;
            }
            // Only a positive ID updates; zero or a negative ID inserts a new row.
            if (id > 0)
            {
                return Update(fields, id);
            }
            return Insert(fields, out id);
        }
    }
}
