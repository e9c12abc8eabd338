/*
 * Adds a resource row and its viewing permissions in one SQL batch. The field parameters and
 * Office_RelateUser inserts are built in C#, the batch runs through DataSource.Query, and the
 * ResourceID selected at its end is read back from the result table.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace HumanResourceLib.Recruitting
{
    /// <summary>
    /// 信息资源（新闻、公告、活动等，表 WEB_Resource）及其浏览权限（Office_RelateUser）
    /// </summary>
    public partial class Resource : BusinessBase
    {
        public Resource()
            : base("WEB_Resource")
        {
        }

        /// <summary>
        /// 新增资源：ht 为 WEB_Resource 的字段和值；Power 为浏览权限，PowerType（0所有人、1指定员工、2指定部门、3指定角色），
        /// PowerUser 为逗号分隔的员工/部门/角色ID（所有人为 0）。
        /// 未给出 ResourceID 时取新记录的 ID。ResourceID 返回新资源的 ResourceID
        /// </summary>
        public ReturnCode Add(Hashtable ht, Hashtable Power, out long ResourceID)
        {
            ResourceID = 0;
            ParameterList parameters = new ParameterList();
            StringBuilder names = new StringBuilder();
            StringBuilder values = new StringBuilder();
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                string name = "@F" + i++;
                names.Append(names.Length > 0 ? "," : "").Append("[" + entry.Key.ToString().Replace("]", "") + "]");
                values.Append(values.Length > 0 ? "," : "").Append(name);
                parameters.addParameter(name, entry.Value == null || "".Equals(entry.Value) ? (object)DBNull.Value : entry.Value);
            }
            StringBuilder sql = new StringBuilder();
            sql.Append("Begin Transaction \n");
            sql.Append("Insert Into WEB_Resource(" + names + ") Values(" + values + ") \n");
            sql.Append("Declare @ID bigint,@ResourceID bigint,@RID bigint \n");
            sql.Append("Select @ID=SCOPE_IDENTITY() \n");
            // Only the exact keys ResourceID and ResourceId are checked. Without either, the new
            // row's identity ID is copied into ResourceID so the permission rows can refer to it.
            if (!ht.ContainsKey("ResourceID") && !ht.ContainsKey("ResourceId"))
            {
                sql.Append("Update WEB_Resource Set ResourceID=@ID Where ID=@ID \n");
            }
            // ResourceID is read back in either case, so permission rows use the caller's value
            // when one was supplied.
            sql.Append("Select @ResourceID=ResourceID From WEB_Resource Where ID=@ID \n");
            sql.Append("Select @RID=IsNull(Max(RID),0)+1 From Office_RelateUser \n");

            //浏览权限
            string powerType = Power != null && Power["PowerType"] != null ? Power["PowerType"].ToString() : "0";
            // A null Power means PowerType 0 with no users, so no permission rows are inserted.
            string powerUser = Power != null && Power["PowerUser"] != null ? Power["PowerUser"].ToString() : "";
            parameters.addParameter("@PowerType", SqlDbType.VarChar, 0, powerType);
            int j = 0;
            foreach (string user in powerUser.Split(','))
            {
                if (user.Trim().Length == 0)
                {
                    continue;
                }
                string name = "@CID" + j++;
                parameters.addParameter(name, SqlDbType.VarChar, 0, user.Trim());
                // All rows share the single @RID taken before the loop, and blank items in
                // PowerUser are skipped.
                sql.Append("Insert Into Office_RelateUser(RID,TableName,RelateID,TypeID,CID) Values(@RID,'WEB_Resource',@ResourceID,@PowerType," + name + ") \n");
            }
            sql.Append("Select @ResourceID As ResourceID \n");
            sql.Append("Commit Transaction");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql.ToString(), parameters, dt);
            // ResourceID stays 0 when the batch reports a negative code or returns no row.
            if (rc.Code >= 0 && dt.Rows.Count > 0)
            {
                ResourceID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rc;
        }
    }
}
