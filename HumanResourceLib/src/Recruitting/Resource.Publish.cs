/*
 * Further Resource operations built on two patterns. Edit, getMaxShedule and
 * GetInfoReleasePermissionByUserId run SQL through DataSource, while findByfldName and both find
 * overloads build a SELECT and pass it to the inherited submit. Edit assembles one transaction
 * text that updates the resource and replaces its Office_RelateUser rows, using the same insert
 * layout as Add.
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
    /// 信息资源：修改、按字段查询、发布权限、排序编码（信息发布、培训班页面调用）
    /// </summary>
    public partial class Resource
    {
        /// <summary>
        /// 修改资源：ht 为 WEB_Resource 的字段和值；Power 为浏览权限（同 Add），给出时先删后加 Office_RelateUser 中该资源的权限
        /// </summary>
        public ReturnCode Edit(Hashtable ht, Hashtable Power, long ID)
        {
            ParameterList parameters = new ParameterList();
            StringBuilder sets = new StringBuilder();
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                // Each field gets its own numbered parameter, and closing brackets are stripped
                // from the key so it stays inside its [..] quoting. Example: {Title:"A", Memo:""}
                // gives [Title]=@F0,[Memo]=@F1 with @F1 as DBNull, though field order follows
                // Hashtable enumeration.
                string name = "@F" + i++;
                sets.Append(sets.Length > 0 ? "," : "").Append("[" + entry.Key.ToString().Replace("]", "") + "]=" + name);
                parameters.addParameter(name, entry.Value == null || "".Equals(entry.Value) ? (object)DBNull.Value : entry.Value);
            }
            parameters.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            StringBuilder sql = new StringBuilder();
            sql.Append("Begin Transaction \n");
            // An empty ht skips the Update, leaving only the permission part of the batch.
            if (sets.Length > 0)
            {
                sql.Append("Update WEB_Resource Set " + sets + " Where ID=@ID \n");
            }
            if (Power != null)
            {
                sql.Append("Declare @ResourceID bigint,@RID bigint \n");
                sql.Append("Select @ResourceID=ResourceID From WEB_Resource Where ID=@ID \n");
                // Old permissions are deleted before the new ones are inserted, so an empty
                // PowerUser leaves the resource with no permission rows.
                sql.Append("Delete From Office_RelateUser Where TableName='WEB_Resource' And RelateID=@ResourceID \n");
                // RID is computed once, so every row inserted below shares the same RID value.
                sql.Append("Select @RID=IsNull(Max(RID),0)+1 From Office_RelateUser \n");
                string powerType = Power["PowerType"] != null ? Power["PowerType"].ToString() : "0";
                string powerUser = Power["PowerUser"] != null ? Power["PowerUser"].ToString() : "";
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
                    sql.Append("Insert Into Office_RelateUser(RID,TableName,RelateID,TypeID,CID) Values(@RID,'WEB_Resource',@ResourceID,@PowerType," + name + ") \n");
                }
            }
            sql.Append("Commit Transaction");
            return DataSource.Execute(sql.ToString(), parameters);
        }

        /// <summary>
        /// 按字段值查询资源，结果放入 Datatable
        /// </summary>
        public int findByfldName(string fldName, string value)
        {
            Parameters.addParameter("@Value", SqlDbType.NVarChar, 0, value ?? "");
            // Closing brackets are removed from fldName so it stays inside its [..] quoting; the
            // value itself goes through the @Value parameter.
            return submit("SELECT * FROM " + TableName + " WHERE [" + fldName.Replace("]", "") + "]=@Value");
        }

        /// <summary>
        /// 按条件查询资源列表，sTable 为页面给的查询表（空时为 WEB_Resource），别名 a，带开始日期 fStartData；结果放入 Datatable
        /// </summary>
        public int find(string Condition, string sTable)
        {
            // sTable is placed into the SQL exactly as given, so it must expose the a.StartDate
            // column the query selects.
            string table = string.IsNullOrEmpty(sTable) ? TableName : sTable;
            return submit("SELECT a.*, a.StartDate AS fStartData FROM " + table + " a WHERE 1=1 " + (Condition ?? ""));
        }

        /// <summary>
        /// 按条件（以 and 开头，别名 a）查询活动列表，带开始日期 fStartData 与状态 Status（正常 / 过期：LimitDay 0 不限，-999 关闭，n 天）
        /// </summary>
        public override ReturnCode find(string Condition)
        {
            ReturnCode rc = new ReturnCode();
            // LimitDay 0 is always 正常. A positive LimitDay stays 正常 until StartDate plus that many
            // days has passed: a resource started 10 days ago is 正常 with LimitDay 30 but 过期 with
            // 7. Negative values such as -999 fall to 过期.
            rc.Code = submit("SELECT a.*, a.StartDate AS fStartData, CASE WHEN a.LimitDay=0 OR (a.LimitDay>0 AND DATEADD(day,a.LimitDay,a.StartDate)>=GETDATE()) THEN '正常' ELSE '过期' END AS Status FROM " + TableName + " a WHERE 1=1 " + (Condition ?? ""));
            return rc;
        }

        /// <summary>
        /// 新的排序编码：已有最大编码加一
        /// </summary>
        public string getMaxShedule()
        {
            DataTable dt = new DataTable();
            // Only rows with a numeric LinkURL count. With none, the aggregate gives 0+1, so 1;
            // LinkURL values 3, 12 and abc give 13.
            DataSource.Query("Select IsNull(Max(Cast(LinkURL As bigint)),0)+1 From WEB_Resource WITH(NOLOCK) Where IsNumeric(LinkURL)=1", null, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "1";
        }

        /// <summary>
        /// 用户可设的信息发布显示选项（1滚动、2首页图片、3横幅、4置顶、5红色加粗、6新）：用户各角色 InfoReleasePermission 的并集，逗号分隔
        /// </summary>
        public string GetInfoReleasePermissionByUserId(long UserID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            DataSource.Query("Select R.InfoReleasePermission From System_RoleUser RU WITH(NOLOCK) Inner Join System_Roles R WITH(NOLOCK) On R.RoleID=RU.RoleID Where RU.UserID=@UserID", parameters, dt);
            StringBuilder permission = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                foreach (string item in PublicFuction.CNullToStr(row[0]).Split(','))
                {
                    string value = item.Trim();
                    // Wrapping both sides in commas matches whole items only, so 1 is not found
                    // inside 12. Example: roles holding 1,4 and 4, 6 give 1,4,6, in first-seen
                    // order.
                    if (value.Length > 0 && ("," + permission + ",").IndexOf("," + value + ",") < 0)
                    {
                        permission.Append(permission.Length > 0 ? "," : "").Append(value);
                    }
                }
            }
            return permission.ToString();
        }
    }
}
